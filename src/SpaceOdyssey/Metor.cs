/*
 * Defines rock-textured circular obstacles and a meteor built on them. A Metor starts Flying and
 * aims at a target at y = 0, offset right of its start by RandomFloat(20, 40). The target is
 * nudged out of listed x ranges and kept left of endX. The meteor then travels toward it at a
 * random speed and plays a fly-by sound cue when created.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNACS1Lib;

namespace SpaceOdyssey
{
    public class CircObstacle : XNACS1Circle
    {

        public CircObstacle(Vector2 pos, float radius)
        {
            Center = pos;
            Radius = radius;
            Texture = "mars_rock";
        }
    }
    public class Metor : CircObstacle
    {
        public enum MState { Ground = 1, Flying = 0 };
        Vector2 goTo;
        public MState theMState;

        public Metor(Vector2 POS, float radius, int hiLo, int level, float endX): base(POS, radius)
        {
            theMState = MState.Flying;
            goTo = new Vector2(POS.X+RandomFloat(20,40),0);


            // Moves the target right in 5-unit steps until it lies outside every listed open
            // interval, then left in 5-unit steps until it is below endX - 15; endX = 100 and x =
            // 90 give 85, then 80.
            while ((goTo.X > 205 && goTo.X < 210) || (goTo.X > 390 && goTo.X < 427) || (goTo.X > 546 && goTo.X < 556) || (goTo.X > 585 && goTo.X < 615) || (goTo.X > 722 && goTo.X < 830))

                goTo.X += 5;
            while (goTo.X >= endX-15)
                goTo.X -= 5;
                
            ShouldTravel = true;
            VelocityDirection = goTo - POS;
            Speed = RandomFloat(.5f, 1.5f);
            XNACS1Base.PlayACue("Missile_Metor_Pass_By2_SE");
        }

        public void Update(List<Metor> list)
        {
        }
    }
}
