/*
 * Shows a circle with the "astro" texture that follows a rider, placed ahead along the rider's
 * velocity and turned to the rider's rotation.
 */
using System;
using XNACS1Lib;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceOdyssey
{
    public class FakeRider : XNACS1Circle
    {
        public FakeRider()
        {
            Radius = 2.5f;
            Center = new Vector2(50, 30);
            Color col = new Color();
            // Alpha 0 makes both fill colors fully transparent, so only the texture is meant to
            // show.
            col.A = 0;
            CenterColor = col;
            OutsideColor = col;
            Texture = "astro";

        }

        public void Update(float move, Vector2 rVelocity, Vector2 rCenter, float rRotateAngle)
        {
            rVelocity.Normalize();
            // The offset length is move/3: velocity (3,4) with move 6 becomes (0.6,0.8)*2 =
            // (1.2,1.6) added to rCenter.
            rVelocity *= move/3;
           
            Center = rVelocity + rCenter;
            RotateAngle = rRotateAngle;
        }
    }
}
