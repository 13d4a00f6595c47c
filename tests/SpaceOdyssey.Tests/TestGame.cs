using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpaceOdyssey.Tests
{
    // The game as Program starts it, stepped one frame at a time with the keys that a player holds.
    public class TestGame : SpaceOdyssey
    {
        // Games stay referenced: a game's finalizer would close its window from another thread.
        static readonly List<TestGame> games = new List<TestGame>();

        public TestGame()
        {
            games.Add(this);
            // InitializeWorld without Run: there is no game loop, and frames are stepped only by
            // hand.
            InitializeWorld();
        }

        public void Frames(int count, params Keys[] keys)
        {
            for (int i = 0; i < count; i++)
                UpdateFrame(default, new KeyboardState(keys));
        }

        public T Get<T>(string field)
        {
            return Private<T>(this, field);
        }

        // A private field of the owner's class or of a class it derives from.
        public static T Private<T>(object owner, string name)
        {
            // GetField with NonPublic does not find private fields declared on a base class, so
            // each base type is searched in turn.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// The state is compared as text.
        /// </summary>
        public string State { get { return Get<object>("state").ToString(); } }
        public int Level { get { return Get<int>("Level"); } }
        public Rover Hero { get { return Get<Rover>("hero"); } }
        public List<RectObstacle> Rocks { get { return Get<List<RectObstacle>>("rectList"); } }
        public List<CircObstacle> Boulders { get { return Get<List<CircObstacle>>("circList"); } }
        public List<Metor> Meteors { get { return Get<List<Metor>>("meteorList"); } }

        // Steps until the condition holds, for a thousand frames at the most.
        public void Until(Func<bool> done, params Keys[] keys)
        {
            // After 1000 frames it returns without failing. The caller's next assert catches a
            // condition that never came.
            for (int i = 0; i < 1000 && !done(); i++)
                Frames(1, keys);
        }

        // From the menu: the cursor onto "Start New Game", A, then the rocket's flight until the level plays.
        public void StartNewGame()
        {
            Frames(30, Keys.Right, Keys.Up);
            Frames(1, Keys.A);
            Until(() => State == "Playing");
        }

        // Drives the rover straight onto the fuel tank of the level being played.
        public void ReachFuelTank()
        {
            // Ten left of the tank's center; one frame then reaches it.
            Hero.CenterX = Get<RectObstacle>("fuelTank").CenterX - 10;
            Frames(1);
        }
    }
}
