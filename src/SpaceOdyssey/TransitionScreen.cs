/*
 * Runs the rocket hop between levels on a solar-system map. The constructor builds four landing
 * sites, puts the rocket on the site before the target and aims it there, and marks the target
 * with a small detect circle. update returns false until the rocket has touched that circle and
 * then shrunk below 1 by 1, then returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XNACS1Lib;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;




namespace SpaceOdyssey
{
    class TransitionScreen
    {
        Rockett rocket;
        landingSite Pos;
        List<landingSite> LandingList;

        XNACS1Circle detect;

        bool canChange;
        bool small;

        int Level;
        public TransitionScreen(int level)
        {
            // Maps the level to a site index: levels 0 and 1 both give 0, and level 3 gives 2.
            if (level != 0)
                
                    Level = level-1;
            else
                Level = level;

            small = true;
            XNACS1Base.World.SetWorldCoordinate(new Vector2(0, 0), 100);
            XNACS1Base.World.SetBackgroundTexture("solarsystemplanets");

            LandingList = new List<landingSite>();

            Pos = new landingSite(new Vector2(42, 38), 2, 3);
            detect = new XNACS1Circle(Pos.Center, 0.5f);
            Color colora = new Color();
            // Alpha 1 leaves the marker almost fully transparent, though it is still drawn on top.
            colora.A = 1;
            detect.CenterColor = colora;
            detect.OutsideColor = colora;

            LandingList.Add(Pos);

            Pos = new landingSite(new Vector2(55, 23), 2, 3);
            LandingList.Add(Pos);

            Pos = new landingSite(new Vector2(67, 10), 2, 3);
            LandingList.Add(Pos);

            Pos = new landingSite(new Vector2(22, 45), 2, 3);
            LandingList.Add(Pos);

            canChange = true;
            XNACS1Base.PlayACue("Rocket_Away");

            // Clamps the index to the last site, so level 9 becomes 8 and then 3.
            if (Level <= LandingList.Count() - 1)
            { }
            else
            {
                Level = LandingList.Count() - 1;
            }

            detect.TopOfAutoDrawSet();

            // The rocket starts on the previous site: index 2 starts at (55,23) and aims at
            // (67,10), while index 0 uses a fixed point.
            if (Level != 0)
                rocket = new Rockett(LandingList[Level-1].Center);
            else
                rocket = new Rockett(new Vector2(25, 33));
                

            rocket.RotateRockett(LandingList[Level], false);
            detect.Center = LandingList[Level].Center;

        }


        public bool update(int level)
        {
            if (Level > LandingList.Count())
            {
                Level = LandingList.Count();
            }
            

            rocket.changePic();
            // When finished, the size is reset to 12 by 6 and the rocket is no longer drawn.
            if (rocket.Width < 1 && rocket.Height < 1)
            {
                small = true;
                rocket.Height = 6;
                rocket.Width = 12;
                rocket.RemoveFromAutoDrawSet();
                return true;
            }

            // From a 12 by 6 size, the width drops below 1 after 27 shrinking calls, since
            // 12/1.1^27 ≈ 0.92.
            if (!small)
            {
                rocket.Width /= 1.1f;
                rocket.Height /= 1.1f;
            }
            
            if (rocket.Collided(detect))
            {
                // Checking small makes the re-aim happen only once; after that, collisions just
                // let the shrinking continue.
                if (small)
                {
                    rocket.RotateRockett(LandingList[Level], false);
                    small = false;
                    detect.Center = LandingList[Level].Center;

                    if (Level > LandingList.Count())
                    {
                        Level = LandingList.Count();
                    }
                }
            }
            return false;
        }
    }
}
