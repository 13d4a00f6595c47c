/*
 * Textured rectangle that steers toward a target rectangle and alternates between two ship images.
 * RotateRockett turns it by the angle between its last heading and the direction to the target,
 * then sets its velocity. changePic swaps the texture once every three calls.
 */
using System;
using Microsoft.Xna.Framework;
using XNACS1Lib;
namespace SpaceOdyssey
{
    class Rockett : XNACS1Rectangle
    {
        private bool full;
        private int counter;
        public bool textSet;
        private Vector2 previous;
        private Vector2 holder;
        public Rockett(Vector2 pos)
        {
            Center = pos;
            
            Width = 12f;
            Height = 6f;
            Texture = "ship_verticle";
            full = false;
            counter = 3;
            ShouldTravel = true;
            textSet = false;
            previous = new Vector2(1, 0);
            holder = new Vector2();
        }
        /// <summary>
        /// counter starts at 3 and drops on each call, so the fourth call and every third call
        /// after it swap the texture.
        /// </summary>
        public void changePic()
        {
            if (!full && counter == 0)
            {
                Texture = "ship_motion_vert";
                full = true;
                counter = 3;
            }
            else if (counter == 0)
            {
                Texture = "ship_verticle";
                full = false;
                counter = 3;
            }
            counter--;
        }
        public void RotateRockett(XNACS1Rectangle firstPos, bool change)
        {
            previous.Normalize();
            holder = firstPos.Center-Center;
            float magnitude = holder.Length();
            holder/= magnitude;
            Vector3 vA = new Vector3(previous, 0);
            Vector3 vB = new Vector3(holder, 0);
            Vector3 crossResult = Vector3.Cross(vA, vB);
            // The sign of the cross product's Z picks the turn direction, and clamping the dot
            // product keeps Acos from returning NaN through rounding; a zero Z leaves the angle
            // unchanged.
            if (crossResult.Z > 0)
            {
                RotateAngle += MathHelper.ToDegrees((float)Math.Acos(MathHelper.Clamp(Vector2.Dot(previous, holder), -1f, 1f)));
            }
            else if(crossResult.Z<0)
            {
                RotateAngle -= MathHelper.ToDegrees((float)Math.Acos(MathHelper.Clamp(Vector2.Dot(previous, holder), -1f, 1f)));
            }
            // Speed is 1% of the remaining distance, so a target 50 units away gives a velocity of
            // length 0.5; this velocity becomes the heading, normalized on the next call.
            Velocity = (holder * (magnitude/100));
            previous = Velocity;
        }

    }
}
