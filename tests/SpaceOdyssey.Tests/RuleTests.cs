/*
 * Checks single rules apart from play: where a TransitionScreen's rocket starts and its target
 * circle sits for each level, when the ground's HoverPos2 lands a circle, which states the rover
 * passes through against a rock, and how HoverPos sets the rover from its wheels. Each test first
 * builds a TestGame and then drops it, because a primitive's constructor adds itself to the static
 * draw set, and only a game's constructor creates that set. Grounds are given as text with one x
 * and y pair per line.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using XNACS1Lib;
using Xunit;

namespace SpaceOdyssey.Tests
{
    // The rules that the jobs rest on.
    public class RuleTests
    {
        // A level's ground read from the given points, as the game reads its level files.
        static Points Ground(string points)
        {
            // Points takes a file path, so the text goes through a temporary file.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, points);
            return new Points(file);
        }

        [Theory]
        [InlineData(0, 25, 33, 42, 38)]
        [InlineData(2, 42, 38, 55, 23)]
        [InlineData(4, 67, 10, 22, 45)]
        [InlineData(7, 67, 10, 22, 45)]
        public void TheRocketFliesFromTheLastLandingSiteToTheNext(int level, float fromX, float fromY, float toX, float toY)
        {
            new TestGame();
            // In these cases the rocket starts where an earlier flight ended: level 2 starts at
            // 42, 38, the target of level 0's flight.
            var screen = new TransitionScreen(level);
            Assert.Equal(new Vector2(fromX, fromY), TestGame.Private<XNACS1Rectangle>(screen, "rocket").Center);
            Assert.Equal(new Vector2(toX, toY), TestGame.Private<XNACS1Circle>(screen, "detect").Center);
        }

        [Fact]
        public void AMeteorLandsOnlyWhenItReachesTheGround()
        {
            new TestGame();
            var ground = Ground("0 4\n10 4\n20 9\n");

            var high = new XNACS1Circle(new Vector2(30, 20), 1);
            // A circle far above the ground is reported as not landed and is left at its height.
            Assert.False(ground.HoverPos2(high, ground.AllGroundPoints));
            Assert.Equal(20, high.CenterY);

            var onSlope = new XNACS1Circle(new Vector2(30, 7), 1);
            // A circle low enough is reported as landed and moved onto the ground; the third
            // argument compares to three decimal places.
            Assert.True(ground.HoverPos2(onSlope, ground.AllGroundPoints));
            Assert.Equal(8, onSlope.CenterY, 3);

            var onFlat = new XNACS1Circle(new Vector2(10, 4), 2);
            Assert.True(ground.HoverPos2(onFlat, ground.AllGroundPoints));
            Assert.Equal(7.6f, onFlat.CenterY, 3);
        }

        [Fact]
        public void TheRoverGoesFromARocksSideOntoItsTopAndBackToTheGround()
        {
            new TestGame();
            var ground = new Points("points1.txt");
            // The rover starts at x 200 on level one's ground, short of a rock that runs from x
            // 230 to 245 and is 5 high.
            var rover = new Rover { CenterX = 200, CenterY = 12 };
            var rocks = new List<RectObstacle> { new RectObstacle(new Vector2(230, 10.1f), new Vector2(245, 10), 5) };
            var gauge = new XNACS1Rectangle(Vector2.Zero, 20, 3);
            var states = new List<string>();
            for (int i = 0; i < 300 && rover.CenterX < 270; i++)
            {
                // Right is held throughout; after sixty steps J is held as well, pushing the right
                // stick left.
                Keys[] keys = i < 60 ? new[] { Keys.Right } : new[] { Keys.Right, Keys.J };
                // No frame loop runs here, so the pad is fed directly, with a default pad state
                // and only the keys.
                XNACS1Base.GamePad.Update(default, new KeyboardState(keys));
                // HoverPos runs as an argument before Update on each step, so the rover is set
                // against the ground first.
                rover.Update(rocks, new List<CircObstacle>(), new List<Metor>(), ground.HoverPos(rover), gauge);
                string state = TestGame.Private<object>(rover, "state").ToString();
                // Only changes are recorded, so the list is the sequence of distinct states,
                // checked in full below.
                if (states.Count == 0 || states[states.Count - 1] != state)
                    states.Add(state);
            }
            Assert.Equal(new[] { "MovingFlat", "CollidingSide", "CollidingTop", "CollidingSide", "MovingFlat" }, states);

            // The top of a rock spans the rock's own width, not the rover's.
            var wide = new RectObstacle(new Vector2(300, 10), new Vector2(340, 10), 6);
            Assert.True(new Rover { CenterX = 312 }.inRockbounds(wide));
            var narrow = new RectObstacle(new Vector2(317, 10), new Vector2(323, 10), 6);
            Assert.False(new Rover { CenterX = 325 }.inRockbounds(narrow));
        }

        [Fact]
        public void AWheelRestsOnTheGroundUnderItAndIsPushedOutOfIt()
        {
            new TestGame();
            var ground = Ground("0 5\n25 5\n50 15\n");

            // The rear wheel high over the flat, the front wheel 2 above the slope, where the ground is at 8.
            var rover = new Rover { Center = new Vector2(55, 20) };
            rover.getWheel(1).Center = new Vector2(40, 20);
            rover.getWheel(2).Center = new Vector2(60, 10);
            // HoverPos reports wheel 2 and moves the rover's own centre, here from 20 to 21.
            Assert.Equal(2, ground.HoverPos(rover));
            Assert.Equal(21, rover.CenterY, 3);

            // The front wheel sunk 1 below the slope.
            rover.CenterY = 20;
            rover.getWheel(2).Center = new Vector2(60, 7);
            Assert.Equal(2, ground.HoverPos(rover));
            // With the front wheel sunk instead of hovering, wheel 2 is again the one reported,
            // and the rover's centre goes from 20 to 10.
            Assert.Equal(10, rover.CenterY, 3);
        }
    }
}
