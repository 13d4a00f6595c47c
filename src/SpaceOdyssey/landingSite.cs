/*
 * Rectangle whose center and outline colors are black with alpha 1 of 255, which makes it almost
 * fully transparent while it keeps its position and size.
 */
using XNACS1Lib;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceOdyssey
{
    class landingSite:XNACS1Rectangle
    {
        public landingSite(Vector2 pos, float width, float height):base(pos, width, height)
        {
            Color color = new Color();
            color.A = 1;
            CenterColor = color;
            OutsideColor = color;
            
        }
    }
}
