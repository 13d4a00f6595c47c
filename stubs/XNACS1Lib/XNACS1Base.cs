// A replacement of XNACS1Lib's XNACS1Base, World and GamePad, written for this game on MonoGame:
// only the members that the game calls, not the original library.
using System;
using System.Collections.Generic;
using System.IO;
using FontStashSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace XNACS1Lib
{
    public abstract class XNACS1Base : Game
    {
        const int WindowWidth = 1280, WindowHeight = 720;
        static readonly string ContentFolder = Path.Combine(AppContext.BaseDirectory, "Content");
        static readonly Random random = new Random();
        static readonly Dictionary<string, SoundEffect> sounds = new Dictionary<string, SoundEffect>();
        static SoundEffectInstance backgroundAudio;
        static string backgroundAudioName;

        public static XNACS1World World { get; private set; }
        public static XNACS1GamePad GamePad { get; private set; }
        internal static List<XNACS1Primitive> AutoDrawSet { get; private set; }

        readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        SpriteBatch spriteBatch;
        Texture2D pixel, disk;
        SpriteFontBase font;

        protected XNACS1Base()
        {
            new GraphicsDeviceManager(this) { PreferredBackBufferWidth = WindowWidth, PreferredBackBufferHeight = WindowHeight };
            World = new XNACS1World((float)WindowHeight / WindowWidth);
            GamePad = new XNACS1GamePad();
            AutoDrawSet = new List<XNACS1Primitive>();
        }

        protected abstract void InitializeWorld();
        protected abstract void UpdateWorld();

        public static float RandomFloat(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        public static void PlayACue(string name)
        {
            Sound(name).Play();
        }

        // Loops one background sound; the same name again only changes its volume.
        public static void PlayBackgroundAudio(string name, float volume)
        {
            if (name != backgroundAudioName)
            {
                backgroundAudio?.Dispose();
                backgroundAudio = Sound(name).CreateInstance();
                backgroundAudio.IsLooped = true;
                backgroundAudio.Play();
                backgroundAudioName = name;
            }
            backgroundAudio.Volume = MathHelper.Clamp(volume, 0, 1);
        }

        static SoundEffect Sound(string name)
        {
            if (!sounds.TryGetValue(name, out SoundEffect sound))
                sounds[name] = sound = SoundEffect.FromFile(Path.Combine(ContentFolder, name + ".wav"));
            return sound;
        }

        // Loads what drawing needs, then lets the game set up its world, once.
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            pixel = new Texture2D(GraphicsDevice, 1, 1);
            pixel.SetData(new[] { Color.White });
            disk = new Texture2D(GraphicsDevice, 64, 64);
            Color[] dots = new Color[64 * 64];
            for (int i = 0; i < dots.Length; i++)
                dots[i] = new Vector2(i % 64 - 31.5f, i / 64 - 31.5f).Length() <= 32 ? Color.White : Color.Transparent;
            disk.SetData(dots);
            FontSystem fonts = new FontSystem();
            fonts.AddFont(File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf"));
            font = fonts.GetFont(22);
            InitializeWorld();
        }

        protected override void Update(GameTime gameTime)
        {
            UpdateFrame(Microsoft.Xna.Framework.Input.GamePad.GetState(PlayerIndex.One), Keyboard.GetState());
            base.Update(gameTime);
        }

        // One frame: feeds the pad, lets the game update its world, then moves every travelling primitive.
        protected void UpdateFrame(GamePadState pad, KeyboardState keys)
        {
            GamePad.Update(pad, keys);
            UpdateWorld();
            foreach (XNACS1Primitive primitive in AutoDrawSet)
                if (primitive.ShouldTravel)
                    primitive.Center += primitive.Velocity;
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            float scale = GraphicsDevice.Viewport.Width / World.WorldDimension.X;
            spriteBatch.Begin();
            if (!string.IsNullOrEmpty(World.BackgroundTexture))
                spriteBatch.Draw(Image(World.BackgroundTexture), GraphicsDevice.Viewport.Bounds, Color.White);
            foreach (XNACS1Primitive primitive in AutoDrawSet)
            {
                if (!primitive.Visible)
                    continue;
                Vector2 at = new Vector2(primitive.CenterX - World.WorldMin.X, World.WorldMax.Y - primitive.CenterY) * scale;
                Vector2 size = primitive.Size * scale;
                float turn = -MathHelper.ToRadians(primitive.RotateAngle);
                if (!string.IsNullOrEmpty(primitive.Texture))
                    DrawShape(Image(primitive.Texture), at, size, turn, Color.White);
                else
                {
                    Texture2D shape = primitive is XNACS1Circle ? disk : pixel;
                    DrawShape(shape, at, size, turn, primitive.OutsideColor);
                    DrawShape(shape, at, size - new Vector2(4), turn, primitive.CenterColor);
                }
                if (!string.IsNullOrEmpty(primitive.Label))
                    spriteBatch.DrawString(font, primitive.Label, at - font.MeasureString(primitive.Label) / 2, Color.Black);
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }

        void DrawShape(Texture2D texture, Vector2 at, Vector2 size, float turn, Color color)
        {
            Vector2 texels = new Vector2(texture.Width, texture.Height);
            spriteBatch.Draw(texture, at, null, color, turn, texels / 2, size / texels, SpriteEffects.None, 0);
        }

        Texture2D Image(string name)
        {
            if (!textures.TryGetValue(name, out Texture2D texture))
                textures[name] = texture = Texture2D.FromFile(GraphicsDevice, Path.Combine(ContentFolder, name + ".png"));
            return texture;
        }
    }

    // The visible part of the world: y points up, the height follows the window's aspect.
    public class XNACS1World
    {
        readonly float aspect;
        internal string BackgroundTexture { get; private set; }
        public Vector2 WorldMin { get; private set; }
        public Vector2 WorldDimension { get; private set; }
        public Vector2 WorldMax { get { return WorldMin + WorldDimension; } }

        internal XNACS1World(float aspect)
        {
            this.aspect = aspect;
            SetWorldCoordinate(Vector2.Zero, 100);
        }

        public void SetWorldCoordinate(Vector2 lowerLeft, float width)
        {
            WorldMin = lowerLeft;
            WorldDimension = new Vector2(width, width * aspect);
        }

        public void SetBackgroundTexture(string name)
        {
            BackgroundTexture = name;
        }

        public void ClampAtWorldBound(XNACS1Primitive primitive)
        {
            Vector2 half = primitive.HalfBox;
            primitive.Center = Vector2.Clamp(primitive.Center, WorldMin + half, WorldMax - half);
        }
    }

    // Player one's pad, with the keyboard standing in: A and X are the buttons, F1 is Back,
    // the arrow keys are the left stick and I, J, K, L the right stick.
    public class XNACS1GamePad
    {
        bool aDown, xDown, backDown, aClicked, xClicked, backClicked;
        public GamePadThumbSticks ThumbSticks { get; private set; }

        public bool ButtonAClicked() { return aClicked; }
        public bool ButtonXClicked() { return xClicked; }
        public bool ButtonBackClicked() { return backClicked; }

        public void Update(GamePadState pad, KeyboardState keys)
        {
            aClicked = Clicked(pad.Buttons.A == ButtonState.Pressed || keys.IsKeyDown(Keys.A), ref aDown);
            xClicked = Clicked(pad.Buttons.X == ButtonState.Pressed || keys.IsKeyDown(Keys.X), ref xDown);
            backClicked = Clicked(pad.Buttons.Back == ButtonState.Pressed || keys.IsKeyDown(Keys.F1), ref backDown);
            ThumbSticks = new GamePadThumbSticks(
                Stick(pad.ThumbSticks.Left, keys, Keys.Left, Keys.Right, Keys.Down, Keys.Up),
                Stick(pad.ThumbSticks.Right, keys, Keys.J, Keys.L, Keys.K, Keys.I));
        }

        static bool Clicked(bool down, ref bool wasDown)
        {
            bool clicked = down && !wasDown;
            wasDown = down;
            return clicked;
        }

        static Vector2 Stick(Vector2 stick, KeyboardState keys, Keys left, Keys right, Keys down, Keys up)
        {
            stick.X += (keys.IsKeyDown(right) ? 1 : 0) - (keys.IsKeyDown(left) ? 1 : 0);
            stick.Y += (keys.IsKeyDown(up) ? 1 : 0) - (keys.IsKeyDown(down) ? 1 : 0);
            return Vector2.Clamp(stick, -Vector2.One, Vector2.One);
        }
    }
}
