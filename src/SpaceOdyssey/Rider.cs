/*
 * Circle with fully transparent colors, placed at a fixed distance from a point along a given
 * direction.
 */
using System;
using XNACS1Lib;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceOdyssey
{
    public class Rider: XNACS1Circle
    {
        public Rider()
        {
            
            Radius = 2;
            Center = new Vector2(50, 30);
            Color col = new Color();
            col.A = 0;
            CenterColor = col;
            OutsideColor = col;
        }

        /// <summary>
        /// rVelocity is a struct copy, so normalizing it leaves the caller's vector unchanged;
        /// direction (3, 4) with move 5 puts the center at rCenter + (3, 4).
        /// </summary>
        public void Update(float move, Vector2 rVelocity, Vector2 rCenter)
        {
            rVelocity.Normalize();
            rVelocity *= move;
            Center = rVelocity + rCenter ;
        }
    }
}
