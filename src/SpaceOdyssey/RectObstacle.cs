/*
 * Rectangular obstacle textured as a square rock, sized by the base from two positions and a
 * height.
 */
using XNACS1Lib;
using Microsoft.Xna.Framework;

namespace SpaceOdyssey
{
    public class RectObstacle : XNACS1Rectangle
    {
        public RectObstacle(Vector2 posA, Vector2 posB, float height):base(posA, posB, height, "mars_rock_square")
        {
        }
    }
}
