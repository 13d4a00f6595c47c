// A replacement of XNACS1Lib's primitives, written for this game on MonoGame:
// only the members that the game calls, not the original library.
using System;
using Microsoft.Xna.Framework;

namespace XNACS1Lib
{
    // A shape that draws itself while it is in the auto-draw set, travels by its velocity and collides.
    // Its front direction is the unit vector at RotateAngle (degrees, counter-clockwise).
    public abstract class XNACS1Primitive
    {
        public Vector2 Center { get; set; }
        public float RotateAngle { get; set; }
        public float Speed { get; set; } = 1;
        public bool ShouldTravel { get; set; }
        public bool Visible { get; set; } = true;
        public string Texture { get; set; }
        public string Label { get; set; }
        public Color CenterColor { get; set; } = Color.White;
        public Color OutsideColor { get; set; } = Color.Black;

        protected XNACS1Primitive()
        {
            XNACS1Base.AutoDrawSet.Add(this);
        }

        internal abstract Vector2 Size { get; }

        public float CenterX
        {
            get { return Center.X; }
            set { Center = new Vector2(value, Center.Y); }
        }

        public float CenterY
        {
            get { return Center.Y; }
            set { Center = new Vector2(Center.X, value); }
        }

        public Vector2 VelocityDirection
        {
            get
            {
                double angle = MathHelper.ToRadians(RotateAngle);
                return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
            }
            set { RotateAngle = MathHelper.ToDegrees((float)Math.Atan2(value.Y, value.X)); }
        }

        public Vector2 Velocity
        {
            get { return VelocityDirection * Speed; }
            set
            {
                if (value != Vector2.Zero)
                    VelocityDirection = value;
                Speed = value.Length();
            }
        }

        // Half the size of the axis-aligned box that holds the shape as turned.
        internal virtual Vector2 HalfBox
        {
            get
            {
                Vector2 front = VelocityDirection, half = Size / 2;
                return new Vector2(Math.Abs(front.X) * half.X + Math.Abs(front.Y) * half.Y,
                                   Math.Abs(front.Y) * half.X + Math.Abs(front.X) * half.Y);
            }
        }

        public Vector2 MinBound { get { return Center - HalfBox; } }

        public bool Collided(XNACS1Primitive other)
        {
            Vector2 apart = other.Center - Center, reach = HalfBox + other.HalfBox;
            return Math.Abs(apart.X) < reach.X && Math.Abs(apart.Y) < reach.Y;
        }

        public bool LeftOf(XNACS1Primitive other) { return CenterX < other.CenterX; }
        public bool RightOf(XNACS1Primitive other) { return CenterX > other.CenterX; }

        public void TopOfAutoDrawSet()
        {
            XNACS1Base.AutoDrawSet.Remove(this);
            XNACS1Base.AutoDrawSet.Add(this);
        }

        public void RemoveFromAutoDrawSet()
        {
            XNACS1Base.AutoDrawSet.Remove(this);
        }

        public static float RandomFloat(float min, float max)
        {
            return XNACS1Base.RandomFloat(min, max);
        }
    }

    public class XNACS1Rectangle : XNACS1Primitive
    {
        public float Width { get; set; }
        public float Height { get; set; }

        public XNACS1Rectangle() { }

        public XNACS1Rectangle(Vector2 center, float width, float height)
        {
            Center = center;
            Width = width;
            Height = height;
        }

        public XNACS1Rectangle(Vector2 center, float width, float height, string texture) : this(center, width, height)
        {
            Texture = texture;
        }

        // The box from a to b, as wide as they are apart and turned along a to b.
        public XNACS1Rectangle(Vector2 a, Vector2 b, float height, string texture) : this((a + b) / 2, Vector2.Distance(a, b), height, texture)
        {
            VelocityDirection = b - a;
        }

        internal override Vector2 Size { get { return new Vector2(Width, Height); } }
    }

    public class XNACS1Circle : XNACS1Primitive
    {
        public float Radius { get; set; }

        public XNACS1Circle() { }

        public XNACS1Circle(Vector2 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        internal override Vector2 Size { get { return new Vector2(2 * Radius); } }
        internal override Vector2 HalfBox { get { return new Vector2(Radius); } }
    }
}
