/*
 * Creates an invisible circle of radius 3 centered at the given position.
 */
using XNACS1Lib;
using Microsoft.Xna.Framework;

namespace SpaceOdyssey
{
    public class Wheel: XNACS1Circle
    {
        public Wheel(Vector2 pos)
        {
            Center = pos;
            Radius = 3;
            Visible = false;
        }
    }
}
