/*
 * Plays the whole game through TestGame: each test builds a fresh game, steps it with UpdateFrame
 * while holding keys that the stub pad reads as buttons and sticks, and reads the game's private
 * fields by reflection. A button counts as clicked only on the frame it goes down. So a one-frame
 * press of A, X or F1 after frames without that key is one click, and a second click needs a frame
 * between the presses. Each new game replaces the static World, GamePad and draw set that all the
 * tests share, and parallel test runs are turned off for the assembly.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SpaceOdyssey.Tests
{
    // One test for each job of the game, played through the keys as a player plays it.
    public class GameTests
    {
        [Fact]
        public void StartNewGameFliesTheRocketThenStartsLevelOne()
        {
            var game = new TestGame();
            game.Frames(30, Keys.Right, Keys.Up);
            // One frame with only A: the keys held before did not include A, so this frame is a
            // click, and the menu hands over to the rocket's flight.
            game.Frames(1, Keys.A);
            Assert.Equal("transition", game.State);
            // Counts the flight frames, capped at a thousand, so a flight that never ends fails
            // the range check below instead of looping forever.
            int flight = 0;
            for (; flight < 1000 && game.State == "transition"; flight++)
                game.Frames(1);
            game.Frames(1);

            Assert.InRange(flight, 30, 999);
            Assert.Equal("Playing", game.State);
            Assert.Equal(1, game.Level);
            Assert.NotNull(game.Hero);
            // The ground holds one point for each line of the level's file.
            Assert.Equal(File.ReadAllLines("points1.txt").Length, game.Get<Points>("ground").AllGroundPoints.Count);
            Assert.Equal(4, game.Rocks.Count);
            Assert.Single(game.Boulders);
            // A new level starts with the gauge 20 wide, compared to one decimal place.
            Assert.Equal(20, game.cur_fuel.Width, 1);
        }

        [Fact]
        public void ExitGameAndF1EndTheGameFromTheMenuAndF1InALevelGoesBackToIt()
        {
            var menu = new TestGame();
            menu.Frames(30, Keys.Right);
            // Eighteen frames of Up after thirty of Right leave the cursor on Exit Game, where the
            // first test held Up together with Right.
            menu.Frames(18, Keys.Up);
            // Checked before A, so the exit is shown to come from the click and not from moving
            // the cursor.
            Assert.False(TestGame.Private<bool>(menu, "_shouldExit"));
            menu.Frames(1, Keys.A);
            Assert.True(TestGame.Private<bool>(menu, "_shouldExit"));

            var level = new TestGame();
            level.StartNewGame();
            // In a level, F1 goes back to the menu and drops the rover but leaves the game
            // running.
            level.Frames(1, Keys.F1);
            Assert.False(TestGame.Private<bool>(level, "_shouldExit"));
            Assert.Equal("splash", level.State);
            Assert.Null(level.Hero);
            // A frame without F1 lets the key go up; if it were still held from the last frame,
            // the next F1 would not count as a click.
            level.Frames(1);
            level.Frames(1, Keys.F1);
            Assert.True(TestGame.Private<bool>(level, "_shouldExit"));
        }

        [Fact]
        public void HeldRightTheRoverFallsToTheGroundAndDrivesOn()
        {
            var game = new TestGame();
            game.StartNewGame();
            Rover hero = game.Hero;
            float startY = hero.CenterY;
            game.Frames(60, Keys.Right);

            Assert.Equal(3, game.Get<int>("hitGround"));
            // The rover has come down from where the level placed it and settles with its centre
            // between 11 and 12.5.
            Assert.InRange(hero.CenterY, 11, 12.5f);
            Assert.True(hero.CenterY < startY);
            Assert.InRange(hero.CenterX, 120, 150);
            // The world's left edge has moved past 0, so the view follows the rover, and driving
            // has burned fuel from the starting 20.
            Assert.True(SpaceOdyssey.World.WorldMin.X > 0);
            Assert.True(game.cur_fuel.Width < 19.7f);
        }

        [Fact]
        public void TheRightStickMovesTheAstronautAlongTheRover()
        {
            var game = new TestGame();
            game.StartNewGame();
            Rover hero = game.Hero;
            // Twenty idle frames let the rover settle before the stick moves the astronaut.
            game.Frames(20);
            // L pushes the right stick right: after five frames the rider is 2 to 3 ahead of the
            // rover's centre, and eight frames of J carry it to 2 to 3 behind.
            game.Frames(5, Keys.L);
            Assert.InRange(hero.fakeRider.CenterX - hero.CenterX, 2, 3);
            game.Frames(8, Keys.J);
            Assert.InRange(hero.fakeRider.CenterX - hero.CenterX, -3, -2);
            // Once the stick is let go, the rider is back exactly on the rover's centre within ten
            // frames.
            game.Frames(10);
            Assert.Equal(hero.Center, hero.fakeRider.Center);
        }

        [Fact]
        public void RocksTurnAndHoldTheRoverInsteadOfLettingItThrough()
        {
            var game = new TestGame();
            game.StartNewGame();
            Rover hero = game.Hero;
            RectObstacle rock = game.Rocks[0];
            game.Frames(200, Keys.Right);
            // After 200 frames of Right, the rover's front edge is still short of the rock's
            // centre, and its nose is tilted up 5 to 20 degrees instead of passing.
            Assert.True(hero.CenterX + hero.Width / 2 < rock.CenterX);
            Assert.InRange(hero.RotateAngle, 5, 20);


            game = new TestGame();
            game.StartNewGame();
            hero = game.Hero;
            game.Frames(20);
            // After twenty frames, the rover's centre height serves as the level the boulder is
            // placed against.
            float groundY = hero.CenterY;
            // A boulder of radius 2, 15 ahead, with its top 3 below the rover's centre: climbing
            // it must lift the rover more than 0.5 and tilt it past 10 degrees.
            game.Boulders.Add(new CircObstacle(new Vector2(hero.CenterX + 15, groundY - 5), 2));
            float highest = 0, steepest = 0;
            for (int i = 0; i < 40; i++)
            {
                game.Frames(1, Keys.Right);
                highest = Math.Max(highest, hero.CenterY - groundY);
                steepest = Math.Max(steepest, hero.RotateAngle);
            }
            Assert.True(highest > 0.5f);
            Assert.True(steepest > 10);
        }

        [Fact]
        public void MeteorsLandAsRocksAndOneThatHitsCrashesTheRover()
        {
            var game = new TestGame();
            game.StartNewGame();
            // No meteor falls in the first 119 frames; the 120th brings exactly one.
            game.Frames(119);
            Assert.Empty(game.Meteors);
            game.Frames(1);
            Metor meteor = Assert.Single(game.Meteors);
            // When it lands, it leaves the meteor list, joins the boulders in its Ground state and
            // stops travelling.
            game.Until(() => game.Meteors.Count == 0);
            Assert.Contains(meteor, game.Boulders);
            Assert.Equal(Metor.MState.Ground, meteor.theMState);
            Assert.False(meteor.ShouldTravel);

            // The last of three meteors lands first.
            float x = game.Hero.CenterX + 30;
            game.Meteors.Add(new Metor(new Vector2(x, 50), 1, 1, 1, 645));
            game.Meteors.Add(new Metor(new Vector2(x + 20, 50), 1, 1, 1, 645));
            // Placed at height 0, it lands on the very next frame while the two from height 50 are
            // still falling.
            Metor low = new Metor(new Vector2(x + 40, 0), 1, 1, 1, 645);
            game.Meteors.Add(low);
            game.Frames(1);
            Assert.Contains(low, game.Boulders);
            Assert.Equal(2, game.Meteors.Count);
            // The other two land first, so the wait below sees a newly spawned meteor.
            game.Until(() => game.Meteors.Count == 0);

            game.Until(() => game.Meteors.Count > 0);
            // Putting the rover on a falling meteor's centre makes them collide on the next frame.
            game.Hero.Center = game.Meteors[0].Center;
            game.Frames(1);
            Assert.Equal("restartLevel", game.State);
            Assert.Equal("You CRASHED! Press X to restart. ", game.messageBox.Label);
            Assert.True(game.messageBox.Visible);

            // X restarts the same level with the rover back at x 50.
            game.Frames(1, Keys.X);
            Assert.Equal("Playing", game.State);
            Assert.Equal(1, game.Level);
            Assert.Equal(50, game.Hero.CenterX);
        }

        [Fact]
        public void ARoverTurnedOverCrashesAndOneTippingKeepsFalling()
        {
            // Turned fully over, with either sign, the rover crashes within two frames.
            foreach (float angle in new[] { 180f, -180f })
            {
                var game = new TestGame();
                game.StartNewGame();
                game.Hero.RotateAngle = angle;
                game.Frames(2);
                Assert.Equal("restartLevel", game.State);
            }
            var tipping = new TestGame();
            tipping.StartNewGame();
            // At 100 degrees the rover is past upright but not over; a frame later the game is
            // still playing and the rover has tipped on beyond 105.
            tipping.Hero.RotateAngle = 100;
            tipping.Frames(1);
            Assert.Equal("Playing", tipping.State);
            Assert.True(tipping.Hero.RotateAngle > 105);
        }

        [Fact]
        public void AnEmptyGaugeEndsTheGameAndXGoesBackToTheMenu()
        {
            var game = new TestGame();
            game.StartNewGame();
            // The gauge is so nearly empty that two frames of driving run it out.
            game.cur_fuel.Width = 0.04f;
            game.Frames(2, Keys.Right);
            Assert.Equal("You ran out of FUEL! Press X to start over!", game.messageBox.Label);
            Assert.True(game.messageBox.Visible);

            // X and then one more frame lead back to the menu at level 0, with no rover and the
            // menu's label reset.
            game.Frames(1, Keys.X);
            game.Frames(1);
            Assert.Equal("splash", game.State);
            Assert.Equal(0, game.Level);
            Assert.Null(game.Hero);
            Assert.Equal("Start New Game", game.Get<XNACS1Lib.XNACS1Rectangle>("newGame").Label);
        }

        [Fact]
        public void ReachingTheFuelTankRefillsAndLeadsThroughThreeLevelsBackToTheMenu()
        {
            var game = new TestGame();
            game.StartNewGame();
            // Starting from a gauge of 10, reaching the tank leaves about 13 once the Won state
            // ends.
            game.cur_fuel.Width = 10;
            game.ReachFuelTank();
            // One frame after the rover is put 10 short of the tank, the level is won.
            Assert.Equal("Won", game.State);
            game.Until(() => game.State != "Won");
            Assert.InRange(game.cur_fuel.Width, 12.9f, 13.1f);
            Assert.Equal("transition", game.State);

            game.Until(() => game.State == "Playing");
            Assert.Equal(2, game.Level);
            Assert.Equal(File.ReadAllLines("points2.txt").Length, game.Get<Points>("ground").AllGroundPoints.Count);
            Assert.Equal(5, game.Rocks.Count);
            // Level two has 5 rocks and 2 boulders, against level one's 4 and 1.
            Assert.Equal(2, game.Boulders.Count);

            game.ReachFuelTank();
            game.Until(() => game.State == "Playing");
            Assert.Equal(3, game.Level);

            // Winning level three ends the game and returns to the menu at level 0.
            game.ReachFuelTank();
            game.Until(() => game.State == "splash");
            Assert.Equal("splash", game.State);
            Assert.Equal(0, game.Level);
        }
    }
}
