/*
 * Runs the whole game as a per-frame state machine. UpdateWorld reads the GameState field each
 * frame and routes control through the splash menu, a transition screen, level start, play, and
 * the crash, win and restart branches. InitNextLevel builds a level's scenery and obstacles.
 * playing() advances the rover, the fuel gauge and the win and crash checks. deleteAllObjects
 * tears the drawn objects down between screens. The two fuel gauge rectangles must exist before
 * InitNextLevel runs, and the startFirstLevel branch creates them when they are missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using XNACS1Lib;



namespace SpaceOdyssey
{
    // This class inherits all its default properties from the XNACS1Base class
    public class SpaceOdyssey : XNACS1Base
    {
            
        // Game State Enum
        private enum GameState
        {
            /// <summary>
            /// UpdateWorld branches on these values. Crashed, Playing, Won, loadNextLevel and
            /// restartLevel are handled once a rover exists, while splash, transition and
            /// startFirstLevel are the menu and level-loading screens.
            /// </summary>
            Crashed,
            Playing,
            Won,
            loadNextLevel,
            restartLevel,
            gameDone,
            splash,
            transition,
            startFirstLevel,
            Lost
        };


        // Concerning start game function
        public const float GRAVITY = -.55f;
        /// <summary>
        /// Menu buttons and the cursor circle are created lazily on the splash screen and removed
        /// from the draw set when the transition starts.
        /// </summary>
        private XNACS1Rectangle newGame;
        private XNACS1Rectangle exitGame;
        private XNACS1Circle userControl;
        /// <summary>
        /// Full-screen scenery tiles for the current level; deleteAllObjects empties this list but
        /// keeps the list object itself.
        /// </summary>
        private List<XNACS1Rectangle> ForeGround;
        private String bgMusic;

        // Level Objects
        private Rover hero = null;
        private Points ground = null;
        private RectObstacle ob1 = null;
        private RectObstacle fuelTank = null;

        private CircObstacle ob2 = null;

        private List<RectObstacle> rectList = null;
        private List<CircObstacle> circList = null;

  
        // GAMESTATE VAR
        GameState state;
        /// <summary>
        /// Banner with the menu instructions, made visible on the splash screen and hidden once a
        /// new game is chosen.
        /// </summary>
        XNACS1Rectangle whiteBackround;
        /// <summary>
        /// Result of ground.HoverPos for the rover, fed back into hero.Update on the next call.
        /// </summary>
        int hitGround;
        /// <summary>
        /// Rover X from the previous frame, used to undo a backward slide on steep slopes.
        /// </summary>
        float LastCenterXPos = 0.0f;
        /// <summary>
        /// View width passed to SetWorldCoordinate when scrolling; every level sets it to 100.
        /// </summary>
        float mWorldWidth;
        /// <summary>
        /// Fuel left over at the end of a level, drained into the gauge during the win animation
        /// and reset to 3 afterwards.
        /// </summary>
        float fuel = 3.0f;
        TransitionScreen trans = null;
        int Level = 0;
        Metor metor;
        List<Metor> meteorList = null;
        /// <summary>
        /// Frames until the next meteor spawns. InitNextLevel sets it to 120, and playing() lowers
        /// it by one each frame.
        /// </summary>
        int counter;
        /// <summary>
        /// Set by InitNextLevel and cleared on a win, so playing() runs the rover, win and crash
        /// logic only while a level is active.
        /// </summary>
        bool startLevel = false;
        /// <summary>
        /// Becomes true when hero.Update reports the tank is empty, which stops scrolling and rover
        /// updates until X is pressed.
        /// </summary>
        bool outOfFuel = false;
        /// <summary>
        /// Fuel gauge pair: the maroon bar shows full capacity and the red bar drawn over it shows
        /// the current amount. Both survive deleteAllObjects and are removed only on the splash
        /// screen.
        /// </summary>
        public XNACS1Rectangle full_fule_gague = null;
        public XNACS1Rectangle cur_fuel = null;
        /// <summary>
        /// Status banner for crash and out-of-fuel messages, recreated by InitNextLevel and hidden
        /// by deleteAllObjects.
        /// </summary>
        public XNACS1Rectangle messageBox = null;

        // New Game Stiff
        protected override void InitializeWorld()
        {
            // The view starts at the origin with a width of 100 world units, the same frame
            // deleteAllObjects restores before each level.
            World.SetWorldCoordinate(new Vector2(0, 0), 100);
            PlayBackgroundAudio("Level3_BGMusic", 2.0f);

            // The game always opens on the menu; UpdateWorld builds the menu buttons on its first
            // frame.
            state = GameState.splash;

            // Sits one unit below the top edge and is 2 units tall, so the banner spans exactly
            // the top strip of the view.
            whiteBackround = new XNACS1Rectangle(new Vector2(25, World.WorldMax.Y - 1), 60, 2);
            whiteBackround.CenterColor = Color.White;
            whiteBackround.OutsideColor = Color.White;
            whiteBackround.Label = "Move circle over the option you want and press A.";

            // intialize the foregrounds
            ForeGround = new List<XNACS1Rectangle>();

        }

        // Loads level differently ( sets levels) based on level passed in
        protected void InitNextLevel(int level)
        {
            // Must only be called after the gauge rectangles exist; UpdateWorld creates them in
            // the startFirstLevel branch before the first call.
            state = GameState.Playing;
            startLevel = true;
            full_fule_gague.TopOfAutoDrawSet();
            cur_fuel.TopOfAutoDrawSet();
            cur_fuel.Center = new Vector2(World.WorldMax.X - 15, World.WorldMax.Y - 5);
            full_fule_gague.Center = new Vector2(World.WorldMax.X - 15, World.WorldMax.Y - 5);
            // Shifts the red bar left so its left edge lines up with the maroon bar; with widths
            // 20 and 12 the offset is 10 - 6 = 4, so both left edges sit 10 units left of the
            // maroon center.
            cur_fuel.CenterX -= (full_fule_gague.Width / 2 - (cur_fuel.Width / 2));
            // make message box
            messageBox = new XNACS1Rectangle(new Vector2(0, 0), 50, 5);
            messageBox.OutsideColor = Color.Black;
            messageBox.CenterColor = Color.Aqua;
            messageBox.Visible = true;
            // Delays the first meteor by 120 frames of play.
            counter = 120;  // to intially start the meteors

            //initialize a hero Object for LEVEL 1 no matter what level you go to
            hero = new Rover();
            hero.CenterY = 15;
            // The ground file is picked by the argument, while the switch below reads the Level
            // field; every call in this class passes Level, so the two agree.
            ground = new Points("points" + level.ToString() + ".txt");


            outOfFuel = false;

            XNACS1Rectangle foregroundGrid;
            XNACS1Rectangle foregroundGrid2;
            XNACS1Rectangle foregroundGrid3;
            XNACS1Rectangle foregroundGrid4;
            XNACS1Rectangle foregroundGrid5;
            XNACS1Rectangle foregroundGrid6;
            XNACS1Rectangle foregroundGrid7;

            Vector2 points1;
            Vector2 points2;

            // Each case lays 100-unit tiles whose centers are 100 apart at height 28.125, so they
            // run edge to edge from y 0 to 56.25. Level 1 covers x 0 to 700, and levels 2 and 3
            // cover x 0 to 900.
            switch (Level)
            {
                case 1:
                    World.SetBackgroundTexture("stars2");
                    // LEVEL 1
                    foregroundGrid = new XNACS1Rectangle(new Vector2(50, 28.125f), 100, 56.25f, "L1G1");
                    foregroundGrid2 = new XNACS1Rectangle(new Vector2(150, 28.125f), 100, 56.25f, "L1G2");
                    foregroundGrid3 = new XNACS1Rectangle(new Vector2(250, 28.125f), 100, 56.25f, "L1G3");
                    foregroundGrid4 = new XNACS1Rectangle(new Vector2(350, 28.125f), 100, 56.25f, "L1G4");
                    foregroundGrid5 = new XNACS1Rectangle(new Vector2(450, 28.125f), 100, 56.25f, "L1G5");
                    foregroundGrid6 = new XNACS1Rectangle(new Vector2(550, 28.125f), 100, 56.25f, "L1G6");
                    foregroundGrid7 = new XNACS1Rectangle(new Vector2(650, 28.125f), 100, 56.25f, "L1G7");


                    ForeGround.Add(foregroundGrid);
                    ForeGround.Add(foregroundGrid2);
                    ForeGround.Add(foregroundGrid3);
                    ForeGround.Add(foregroundGrid4);
                    ForeGround.Add(foregroundGrid5);
                    ForeGround.Add(foregroundGrid6);
                    ForeGround.Add(foregroundGrid7);

                    bgMusic = "Level1_BGMusic";

                    // Level 1 obstacles, rect & circ lists

                    // initialize obstacle
                    points1 = new Vector2(230, 10.1f);
                    points2 = new Vector2(245, 10);

                    rectList = new List<RectObstacle>();
                    circList = new List<CircObstacle>();

                    // Each obstacle is built from two points and a third number. All rectangle and
                    // circle obstacles go into rectList or circList, which are handed to
                    // hero.Update every frame.
                    ob1 = new RectObstacle(points1, points2, 5);
                    rectList.Add(ob1);
                    points1 = new Vector2(305, 11);
                    points2 = new Vector2(345, 11.5f);
                    ob1 = new RectObstacle(points1, points2, 6);
                    rectList.Add(ob1);
                    points1 = new Vector2(315, 16.2f);
                    points2 = new Vector2(335, 16.3f);
                    ob1 = new RectObstacle(points1, points2, 6);
                    rectList.Add(ob1);
                    points1 = new Vector2(431, 19);
                    points2 = new Vector2(461, 9);
                    ob1 = new RectObstacle(points1, points2, 6);
                    rectList.Add(ob1);

                    ob2 = new CircObstacle(new Vector2(488, 10), 3f);
                    circList.Add(ob2);

                    // fuel
                    points1 = new Vector2(645, 18);
                    points2 = new Vector2(645, 25);
                    // The fuel tank is the goal. playing() declares a win once the rover is within
                    // 10 units of its X, which for level 1 means a rover X of 635 or more.
                    fuelTank = new RectObstacle(points1, points2, 10);
                    fuelTank.Texture = "fuel";
                    // Turns the tank texture by 270 degrees from the angle the constructor gave
                    // it.
                    fuelTank.RotateAngle += 270;

                    // Resets the ground contact value and the scroll width for the new level; the
                    // other cases do the same.
                    hitGround = 0;
                    mWorldWidth = 100;

                    meteorList = new List<Metor>();

                    break;

                case 2:
                    bgMusic = "Level2_BGMusic";
                    // LEVEL 2
                    World.SetBackgroundTexture("stars");
                    XNACS1Rectangle foregroundGrid21 = new XNACS1Rectangle(new Vector2(50, 28.125f), 100, 56.25f, "L2G1");
                    XNACS1Rectangle foregroundGrid22 = new XNACS1Rectangle(new Vector2(150, 28.125f), 100, 56.25f, "L2G2");
                    XNACS1Rectangle foregroundGrid23 = new XNACS1Rectangle(new Vector2(250, 28.125f), 100, 56.25f, "L2G3");
                    XNACS1Rectangle foregroundGrid24 = new XNACS1Rectangle(new Vector2(350, 28.125f), 100, 56.25f, "L2G4");
                    XNACS1Rectangle foregroundGrid25 = new XNACS1Rectangle(new Vector2(450, 28.125f), 100, 56.25f, "L2G5");
                    XNACS1Rectangle foregroundGrid26 = new XNACS1Rectangle(new Vector2(550, 28.125f), 100, 56.25f, "L2G6");
                    XNACS1Rectangle foregroundGrid27 = new XNACS1Rectangle(new Vector2(650, 28.125f), 100, 56.25f, "L2G7");
                    XNACS1Rectangle foregroundGrid28 = new XNACS1Rectangle(new Vector2(750, 28.125f), 100, 56.25f, "L2G8");
                    XNACS1Rectangle foregroundGrid29 = new XNACS1Rectangle(new Vector2(850, 28.125f), 100, 56.25f, "L2G9");

                    ForeGround.Add(foregroundGrid21);
                    ForeGround.Add(foregroundGrid22);
                    ForeGround.Add(foregroundGrid23);
                    ForeGround.Add(foregroundGrid24);
                    ForeGround.Add(foregroundGrid25);
                    ForeGround.Add(foregroundGrid26);
                    ForeGround.Add(foregroundGrid27);
                    ForeGround.Add(foregroundGrid28);
                    ForeGround.Add(foregroundGrid29);


                    // level 2 obstacles
                    rectList = new List<RectObstacle>();
                    circList = new List<CircObstacle>();

                    // circle obstacle
                    ob2 = new CircObstacle(new Vector2(118, 5), 1.5f);
                    // Level 2 starts with two circle obstacles, and later meteors that land are
                    // added to the same list.
                    circList.Add(ob2);
                    ob2 = new CircObstacle(new Vector2(155, 12), 3f);
                    circList.Add(ob2);

                    // rectangle obstacles
                    points1 = new Vector2(205, 23);
                    points2 = new Vector2(219, 23);
                    ob1 = new RectObstacle(points1, points2, 4);
                    rectList.Add(ob1);
                    points1 = new Vector2(229, 23);
                    points2 = new Vector2(260, 24);
                    ob1 = new RectObstacle(points1, points2, 6);
                    rectList.Add(ob1);
                    points1 = new Vector2(326, 6);
                    points2 = new Vector2(366, 27);
                    ob1 = new RectObstacle(points1, points2, 6);
                    rectList.Add(ob1);
                    points1 = new Vector2(429, 13);
                    points2 = new Vector2(438, 13.1f);
                    ob1 = new RectObstacle(points1, points2, 4);
                    rectList.Add(ob1);
                    points1 = new Vector2(573, 16);
                    points2 = new Vector2(590, 16.1f);
                    ob1 = new RectObstacle(points1, points2, 4);
                    rectList.Add(ob1);


                    meteorList = new List<Metor>();

                    // add fuel tank
                    points1 = new Vector2(870, 18);
                    points2 = new Vector2(870, 25);
                    fuelTank = new RectObstacle(points1, points2, 10);

                    fuelTank.Texture = "fuel";
                    fuelTank.RotateAngle += 270;

                    hitGround = 0;
                    mWorldWidth = 100;
                    break;

                case 3:
                    bgMusic = "Level3_BGMusic";
                    // LEVEL 3
                    World.SetBackgroundTexture("stars3");
                    XNACS1Rectangle foregroundGrid31 = new XNACS1Rectangle(new Vector2(50, 28.125f), 100, 56.25f, "L3G1");
                    XNACS1Rectangle foregroundGrid32 = new XNACS1Rectangle(new Vector2(150, 28.125f), 100, 56.25f, "L3G2");
                    XNACS1Rectangle foregroundGrid33 = new XNACS1Rectangle(new Vector2(250, 28.125f), 100, 56.25f, "L3G3");
                    XNACS1Rectangle foregroundGrid34 = new XNACS1Rectangle(new Vector2(350, 28.125f), 100, 56.25f, "L3G4");
                    XNACS1Rectangle foregroundGrid35 = new XNACS1Rectangle(new Vector2(450, 28.125f), 100, 56.25f, "L3G5");
                    XNACS1Rectangle foregroundGrid36 = new XNACS1Rectangle(new Vector2(550, 28.125f), 100, 56.25f, "L3G6");
                    XNACS1Rectangle foregroundGrid37 = new XNACS1Rectangle(new Vector2(650, 28.125f), 100, 56.25f, "L3G7");
                    XNACS1Rectangle foregroundGrid38 = new XNACS1Rectangle(new Vector2(750, 28.125f), 100, 56.25f, "L3G8");
                    XNACS1Rectangle foregroundGrid39 = new XNACS1Rectangle(new Vector2(850, 28.125f), 100, 56.25f, "L3G9");
                    ForeGround.Add(foregroundGrid31);
                    ForeGround.Add(foregroundGrid32);
                    ForeGround.Add(foregroundGrid33);
                    ForeGround.Add(foregroundGrid34);
                    ForeGround.Add(foregroundGrid35);
                    ForeGround.Add(foregroundGrid36);
                    ForeGround.Add(foregroundGrid37);
                    ForeGround.Add(foregroundGrid38);
                    ForeGround.Add(foregroundGrid39);
                    // Level 3 has no fixed obstacles; its lists start empty and fill only with
                    // meteors that land, which spawn more often on this level.
                    rectList = new List<RectObstacle>();
                    circList = new List<CircObstacle>();

                    meteorList = new List<Metor>();

                    // add fuel tank
                    points1 = new Vector2(845, 13);
                    points2 = new Vector2(845, 20);
                    fuelTank = new RectObstacle(points1, points2, 10);

                    fuelTank.Texture = "fuel";
                    fuelTank.RotateAngle += 270;

                    hitGround = 0;
                    mWorldWidth = 100;
                    break;

            }

            // Level music starts only after the whole layout is built, replacing the menu track.
            PlayBackgroundAudio(bgMusic, 1.0f);

        }

        // Overriden update function
        protected override void UpdateWorld()
        {
            // On the splash screen Back quits the game. Elsewhere the next check sends Back to the
            // menu after tearing the level down.
            if (state == GameState.splash && GamePad.ButtonBackClicked())
                this.Exit();

            // Clearing every object here keeps the old level from drawing behind the menu.
            if (GamePad.ButtonBackClicked()) // f1
            {
                deleteAllObjects();
                PlayBackgroundAudio("Level3_BGMusic", 2.0f);

                state = GameState.splash;
            }

            if (state == GameState.splash)
            {

                // Gauges are dropped on the menu so that startFirstLevel sees them missing and
                // restarts from level 1.
                whiteBackround.Visible = true;

                if (cur_fuel != null)
                {
                    cur_fuel.RemoveFromAutoDrawSet();
                    cur_fuel = null;
                }
                if (full_fule_gague != null)
                {
                    full_fule_gague.RemoveFromAutoDrawSet();
                    full_fule_gague = null;
                }

                World.SetBackgroundTexture("triton_close");

                // main menu
                if (newGame == null)
                    newGame = new XNACS1Rectangle(new Vector2(World.WorldDimension.X / 2, World.WorldDimension.Y / 2 + 10), 25, 5);

                if (exitGame == null)
                    exitGame = new XNACS1Rectangle(new Vector2(World.WorldDimension.X / 2, World.WorldDimension.Y / 2), 25, 5);

                if (userControl == null)
                    userControl = new XNACS1Circle(new Vector2(10, 10), 1.5f);

                // Raising the buttons and cursor each frame keeps them drawn above the splash
                // background.
                newGame.TopOfAutoDrawSet();
                newGame.Label = "Start New Game";
                newGame.CenterColor = Color.Aqua;
                newGame.OutsideColor = Color.Black;

                exitGame.TopOfAutoDrawSet();
                exitGame.Label = "Exit Game";
                exitGame.CenterColor = Color.Aqua;
                exitGame.OutsideColor = Color.Black;

                userControl.TopOfAutoDrawSet();
                // The left thumbstick moves the cursor by its raw offset each frame, and the clamp
                // at the end of this branch keeps it inside the view.
                userControl.Center += GamePad.ThumbSticks.Left;
                userControl.CenterColor = Color.Black;
                userControl.OutsideColor = Color.Blue;

                // A choice needs both overlap with a button and an A press in the same frame.
                if (userControl.Collided(newGame) && GamePad.ButtonAClicked())
                {
                    whiteBackround.Visible = false;
                    state = GameState.transition;
                }
                if (userControl.Collided(exitGame) && GamePad.ButtonAClicked())
                {
                    Exit();
                }

                World.ClampAtWorldBound(userControl);
            }
            else if(state == GameState.transition)
            {
                // prelevelscreens
                PlayBackgroundAudio("Level3_BGMusic", 0.0f);

                bool done = false;

                // make "play game" and "exit game" invisible
                if (newGame != null)
                {
                    newGame.RemoveFromAutoDrawSet();
                    newGame = null;
                    exitGame.RemoveFromAutoDrawSet();
                    exitGame = null;
                    userControl.RemoveFromAutoDrawSet();
                    userControl = null;
                }

                // The first frame in this state creates the screen for the current Level, and
                // later frames update it until it reports completion.
                if (trans == null)
                    trans = new TransitionScreen(Level);
                else
                    done = trans.update(Level);

                if (done)
                {
                    trans = null;

                    // After level 3 is won, Level has been raised to 4, so the last transition
                    // returns to the menu with Level reset to 0.
                    if (Level > 3)
                    {
                        state = GameState.splash;
                        Level = 0;
                    } 
                    else
                        state = GameState.startFirstLevel;
                }
            }
            else if (state == GameState.startFirstLevel)
            {
                // delete first foreground
                deleteAllObjects();

                // initialize foreground and fuel gague stuff
                if (cur_fuel == null || full_fule_gague == null)
                {
                    // The gauges are missing only when coming from the menu. In that case Level is
                    // forced to 1; after a win the gauges still exist, so the raised Level is
                    // kept.
                    full_fule_gague = new XNACS1Rectangle(new Vector2(World.WorldMax.X - 15, World.WorldMax.Y - 5), 20, 3);
                    cur_fuel = new XNACS1Rectangle(new Vector2(World.WorldMax.X - 15, World.WorldMax.Y - 5), 20, 3);

                    full_fule_gague.CenterColor = Color.Maroon;
                    full_fule_gague.OutsideColor = Color.Maroon;
                    cur_fuel.OutsideColor = Color.Red;
                    cur_fuel.CenterColor = Color.Red;

                    Level = 1;
                }
                

                // initialize the next level to start
                InitNextLevel(Level);
            }


            // Meteor spawning and collision run in every state except the menu while a rover
            // exists, including the crash and win states. The counter only counts down inside
            // playing().
            if (state != GameState.splash && hero != null)
            {
                // meteors
                if (counter <= 0)
                {
                    // Level 3 drops a meteor every 40 frames at a random X within 20 units of the
                    // rover, with extra speed. Other levels drop one every 120 frames 35 units
                    // ahead of the rover, both from the top of the view.
                    if (Level == 3)
                    {
                        metor = new Metor(new Vector2(RandomFloat(hero.CenterX - 20, hero.CenterX + 20), World.WorldMax.Y), RandomFloat(1, 3), 1, Level, fuelTank.CenterX);
                        metor.Speed += 0.5f;
                        meteorList.Add(metor);
                        counter = 40;
                    } else
                    {
                        counter = 120;
                        metor = new Metor(new Vector2(hero.CenterX + 35, World.WorldMax.Y), RandomFloat(1, 3), 1, Level, fuelTank.CenterX);
                        meteorList.Add(metor);
                    }
                }

                // AABB Collision for meteors
                for (int i = 0; i < meteorList.Count(); i++)
                    if (hero.Collided(meteorList[i]) && !hero.Collided(fuelTank))
                    {
                        // A meteor touching the rover halts where it is and sets Crashed, unless
                        // the rover is already touching the fuel tank, in which case the hit is
                        // ignored.
                        meteorList[i].ShouldTravel = false;
                        meteorList[i].Speed = 0;
                        state = GameState.Crashed;
                    }


                // the i loop is necessary as metors will collide by the 3rd iteration
                for (int i = 0; i < meteorList.Count(); i++)
                {
                    if (meteorList.Count() > 0)
                    {
                        // A meteor that reaches the ground stops, sinks 1.5 units and moves from
                        // the falling list into circList, so from then on the rover meets it as a
                        // circle obstacle.
                        bool hitDaGround = ground.HoverPos2(meteorList[i], ground.AllGroundPoints);
                        if (hitDaGround)
                        {
                            PlayACue("hithard");
                            meteorList[i].Speed = 0;
                            meteorList[i].ShouldTravel = false;
                            meteorList[i].CenterY -= 1.5f;
                            meteorList[i].theMState = Metor.MState.Ground;
                            circList.Add(meteorList[i]);
                            meteorList[i] = null;
                            meteorList.RemoveAt(i);
                        }

                        // remove collided meteors
                        if (i < meteorList.Count)
                        {
                            // The bounds check above is needed because the landing removal may
                            // have shortened the list past i. Any meteor overlapping meteor i is
                            // erased from the draw set and the list.
                            for (int j = 1; j < meteorList.Count(); j++)
                                if (i != j && meteorList[i].Collided(meteorList[j]))
                                {
                                    meteorList[j].RemoveFromAutoDrawSet();
                                    meteorList.RemoveAt(j);
                                }
                        }
                    }
                }

                // switch on the state

                switch (state)
                {
                    // Shows the crash banner once at the bottom center of the view, then switches
                    // to restartLevel, which waits for X.
                    case GameState.Crashed:
                        messageBox.CenterX = hero.CenterX;
                        // Placing the center half a banner height above the view's bottom edge
                        // lines the banner up with that edge.
                        messageBox.CenterY = World.WorldMin.Y + messageBox.Height / 2;
                        messageBox.TopOfAutoDrawSet();
                        messageBox.Label = "You CRASHED! Press X to restart. ";
                        messageBox.Visible = true;
                        state = GameState.restartLevel;
                        break;

                    // playing() lowers the meteor counter, so spawning pauses in every other
                    // state.
                    case GameState.Playing:
                        playing();
                        break;
                    case GameState.Won:
                    
                        // hide the ground point dots

                        for (int i = 0; i < ground.AllGroundPoints.Count(); i++)
                        {
                            // Ground point markers are hidden rather than removed;
                            // deleteAllObjects removes them once the drain below finishes.
                            if (ground.AllGroundPoints.ElementAt(i).Circ != null)
                                ground.AllGroundPoints.ElementAt(i).Circ.Visible = false;
                        }
                      
                        startLevel = false;

                        // remaining fuel
                        if (fuel > 0 && cur_fuel.Width < full_fule_gague.Width)
                        {
                            // Each frame moves 0.05 of leftover fuel into the red bar and moves
                            // its center by half that amount, which keeps its left edge fixed.
                            // With 3 units left this takes at most 60 frames, and it stops early
                            // if the bar reaches full width.
                            cur_fuel.Width += 0.05f;
                            fuel -= 0.05f;
                            cur_fuel.CenterX += 0.025f;
                        }
                        else
                        {
                            // After the drain the level is torn down and fuel is reset to 3 for
                            // the next level.
                            deleteAllObjects();
                            fuel = 3;
                            // increment level and go to the transition screen
                            if (trans == null)
                            {
                                // deleteAllObjects has just cleared trans, so this branch runs:
                                // Level goes up and the transition screen for the new level plays
                                // before startFirstLevel loads it.
                                Level++;
                                state = GameState.transition;
                            } else
                            {
                                if (Level > 3)
                                    state = GameState.splash;
                            }
                          
                        }

                        break;
                }

                // Reloads the current Level from scratch, tearing down the old objects first so
                // nothing from the last attempt stays drawn.
                if (state == GameState.loadNextLevel)
                {
                    deleteAllObjects();
                    InitNextLevel(Level);

                } else if (state == GameState.restartLevel)
                {
                    // The crash banner stays up until X is pressed. Then the same Level is
                    // rebuilt, and fuel, rover and obstacles start over.
                    if (GamePad.ButtonXClicked())
                    {
                        deleteAllObjects();

                        messageBox.Visible = false;
                        InitNextLevel(Level);
                    }
                }
            } // end else start screen is visible
        } // End UpdateWorld

        /// <summary>
        /// Advances one frame of play. It lowers the meteor counter, checks win and tip-over,
        /// scrolls the view, keeps the gauges pinned to the screen and steps the rover until it
        /// runs out of fuel.
        /// </summary>
        private void playing()
        {
            // playing logic
            counter--;   // for the meteors
            // Inactive between a win and the next InitNextLevel, so the rover freezes during the
            // fuel drain.
            if (startLevel)
            {
                // winning point
                if (hero.CenterX + 10 >= fuelTank.CenterX)
                {
                    // The win sets the state but the rest of this method still runs for this
                    // frame.
                    state = GameState.Won;
                    PlayBackgroundAudio("Level3_BGMusic", 0.0f);
                    PlayACue("ywwowoo");
                }

                // crashing
                if (!(hero.RotateAngle < 75 && hero.RotateAngle > -75))
                {
                    // Outside the range -75 to 75 the rover keeps tipping by 10 degrees and sinks
                    // 0.55 units a frame until it reaches 180 or -180, which counts as a crash;
                    // from 80 it takes 10 frames to reach 180. An angle of exactly 75 or -75
                    // enters neither inner branch.
                    if (hero.RotateAngle > 75)
                    {
                        if (hero.RotateAngle >= 180)
                        {
                            state = GameState.Crashed;
                            PlayACue("hithard");
                            
                        }
                        else
                        {
                            // GRAVITY is negative, so adding it lowers the rover while it tips
                            // over.
                            hero.CenterY += GRAVITY;
                            hero.RotateAngle += 10;
                        }
                    }
                    // This mirrors the branch above for tipping the other way.
                    if (hero.RotateAngle < -75)
                    {
                        if (hero.RotateAngle <= -180)
                        {
                            state = GameState.Crashed;
                            PlayACue("hithard");
                            
                        }
                        else
                        {
                            hero.CenterY += GRAVITY;
                            hero.RotateAngle -= 10;
                        }
                    }

                }

                // this is for scrolling the world visually
                if (state == GameState.Playing && !outOfFuel)
                {
                    // The ground query and scrolling stop once the state has left Playing or fuel
                    // is gone, so the view stays still behind the crash or fuel banner.
                    hitGround = ground.HoverPos(hero);
                    ScrollWorld(hero.Center);
                }

                // ScrollWorld may have moved the view, so both gauge bars are re-pinned to the
                // top-right corner, and the red bar is left-aligned again as in InitNextLevel.
                cur_fuel.Center = new Vector2(World.WorldMax.X - 15, World.WorldMax.Y - 5);
                full_fule_gague.Center = new Vector2(World.WorldMax.X - 15, World.WorldMax.Y - 5);
                cur_fuel.CenterX -= (full_fule_gague.Width / 2 - (cur_fuel.Width / 2));

                if (outOfFuel == false)
                {
                    // The rover gets every obstacle list, the latest ground contact and the red
                    // bar, and returns true when it has no fuel left.
                    outOfFuel = hero.Update(rectList, circList, meteorList, hitGround, cur_fuel);
                    // Fixes backwards slide on slope.
                    if (ground.HeroSlopeM(hero) < -1.5f)
                    {
                        // When going downhill, the slope fix no longer pushes the rover uphill
                        if (hero.getFakeVelocity() < 0)
                        {
                            hero.CenterX = LastCenterXPos;
                        }
                    }
                    // Recorded after the slope check, so on the next frame LastCenterXPos holds
                    // the position this frame ended at.
                    LastCenterXPos = hero.CenterX;
                } else
                {
                    // restart game if out of fuel, basically let's start over
                    if (GamePad.ButtonXClicked())
                    {
                        // Running out of fuel restarts the whole game from the menu, unlike a
                        // crash, which only reloads the level.
                        messageBox.Visible = false;
                        deleteAllObjects();
                        PlayBackgroundAudio("Level3_BGMusic", 2.0f);
                        Level = 0;
                        state = GameState.splash;

                    } else
                    {
                        // Until X is pressed the banner is re-placed every frame under the rover
                        // at the bottom of the view.
                        messageBox.CenterX = hero.CenterX;
                        messageBox.CenterY = World.WorldMin.Y + messageBox.Height / 2;
                        messageBox.Label = "You ran out of FUEL! Press X to start over!";
                        messageBox.TopOfAutoDrawSet();
                        messageBox.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the view only when the given point leaves a dead zone. Horizontally the zone spans
        /// 40% to 65% of the view width, and vertically it spans 10% to 90% of the height. Gauge X
        /// positions move by the same amount.
        /// </summary>
        void ScrollWorld(Vector2 pos)
        {
            Vector2 windowPos = World.WorldMin;
            // Positions are converted to offsets from the view's lower-left corner, so the
            // thresholds below are fractions of the current view size.
            float heroPos_windowX = pos.X - World.WorldMin.X;
            // Example with the view at x 0 and width 100: a point at 70 gives 70 - 65 = 5, so the
            // view and gauges shift right by 5. A point at 30 gives 30 - 40 = -10 for the
            // right-side check below, so they shift left by 10.
            float heroPos_windowX_L = heroPos_windowX - 0.65f * World.WorldDimension.X; //window left  
            float heroPos_windowX_R = heroPos_windowX - 0.40f * World.WorldDimension.X; // window right
            float heroPos_windowY = pos.Y - World.WorldMin.Y;
            float heroPos_windowY_Top = heroPos_windowY - 0.9f * World.WorldDimension.Y;
            float heroPos_windowY_Bottom = heroPos_windowY - 0.1f * World.WorldDimension.Y;

            // Only one horizontal shift applies per call, and the shift just brings the point back
            // to the edge of the zone.
            if (heroPos_windowX_L > 0)
            {
                windowPos.X = windowPos.X + heroPos_windowX_L;
                full_fule_gague.CenterX += heroPos_windowX_L;
                cur_fuel.CenterX += heroPos_windowX_L;
            }
            else if (heroPos_windowX_R < 0)
            {
                windowPos.X = windowPos.X + heroPos_windowX_R;
                full_fule_gague.CenterX += heroPos_windowX_R;
                cur_fuel.CenterX += heroPos_windowX_R;
            }
            // Vertical shifts move only the view, not the gauges.
            if (heroPos_windowY_Top > 0)
                windowPos.Y = windowPos.Y + heroPos_windowY_Top;
            else if (heroPos_windowY_Bottom < 0)
                windowPos.Y = windowPos.Y + heroPos_windowY_Bottom;

            // The view keeps the fixed mWorldWidth, so only its lower-left corner changes.
            World.SetWorldCoordinate(windowPos, mWorldWidth);
        }

        /// <summary>
        /// Removes every level and menu object from the draw set and drops the references, so a new
        /// screen starts empty. The object lists are cleared but kept, and the fuel gauges are left
        /// in place.
        /// </summary>
        private void deleteAllObjects()
        {
            // delete everything on the current screen

            //*** REMOVING HERO, PATH, Metor LISTS RECTS CIRCS
            if (rectList != null)
            {
                // Each object must leave the auto-draw set, or it would keep drawing after the
                // list is cleared.
                for (int i = 0; i < rectList.Count; i++)
                {
                    rectList[i].RemoveFromAutoDrawSet();
                    rectList[i] = null;
                }
                rectList.Clear();
            }

            if (circList != null)
            {
                for (int i = 0; i < circList.Count; i++)
                {
                    circList[i].RemoveFromAutoDrawSet();
                    circList[i] = null;
                }
                circList.Clear();
            }

            if (meteorList != null)
            {
                for (int i = 0; i < meteorList.Count; i++)
                {
                    meteorList[i].RemoveFromAutoDrawSet();
                    meteorList[i] = null;
                }
                meteorList.Clear();
            }

            // Only the ground marker circles are drawn objects; once they are removed, ground is
            // dropped, and InitNextLevel loads a fresh one.
            if (ground != null)
            {
                for (int i = 0; i < ground.AllGroundPoints.Count; i++)
                {
                    if (ground.AllGroundPoints.ElementAt(i).Circ != null)
                    {
                        ground.AllGroundPoints.ElementAt(i).Circ.RemoveFromAutoDrawSet();
                        ground.AllGroundPoints.ElementAt(i).Circ = null;
                    }

                }
                // The per-frame meteor block in UpdateWorld relies on hero being null.
                ground = null;
            }

            // Nulling hero disables the per-frame meteor and state logic in UpdateWorld until
            // InitNextLevel builds a new rover.
            if (hero != null)
            {
                hero.RemoveFromAutoDrawSet();
                // Both wheels and the rider are drawn separately from the rover body, so each is
                // removed on its own.
                hero.getWheel(1).RemoveFromAutoDrawSet();
                hero.getWheel(2).RemoveFromAutoDrawSet();

                if (hero.fakeRider != null)
                {
                    hero.fakeRider.RemoveFromAutoDrawSet();
                    hero.fakeRider = null;
                }
                hero = null;
            }

            if (fuelTank != null)
            {
                fuelTank.RemoveFromAutoDrawSet();
                fuelTank = null;
            }

            // Clearing trans makes the next transition state build a fresh screen for the current
            // Level.
            trans = null;

            World.SetBackgroundTexture("");


            if (newGame != null)
            {
                newGame.RemoveFromAutoDrawSet();
                newGame = null;
            }
            if (exitGame != null)
            {
                exitGame.RemoveFromAutoDrawSet();
                exitGame = null;

            }

            // Tiles leave the draw set before the list is emptied; the final Clear leaves
            // ForeGround empty for the next level to fill.
            for (int i = 0; i < ForeGround.Count; i++)
            {
                ForeGround[i].RemoveFromAutoDrawSet();
                ForeGround[i] = null;
            }
            for (int i = 0; i < ForeGround.Count; i++)
            {
                ForeGround.RemoveAt(i);
            }
            ForeGround.Clear();


            // so message box resets on all levels
            World.SetWorldCoordinate(new Vector2(0, 0), 100);

            // The banner is only hidden because InitNextLevel replaces it; it may be null before
            // the first level loads.
            if(messageBox != null)
                messageBox.Visible = false;

        }

    } // END CLASS
} // END NAMESPACE
