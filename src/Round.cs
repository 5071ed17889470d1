/*
 * Runs the fortify phase before each wave and prepares each wave's content. SetUpNextRound picks
 * zombie counts, strength, message and mission objects from G.levelNumber and the round number,
 * and sets the shared static gameMode to construction. While this component is registered, Update
 * counts ticks whenever any ship is playing; once the fortify time passes, it removes the
 * component and switches to combat. Draw shows the message and the countdown. EndRound clears the
 * finished wave and sets up the next one, but a chopper or hospital mission must first reach
 * missionOver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX;
using JigLibX.Physics;

namespace Aoob2
{
    /// <summary>
    /// The round consists of a fortify delay where the round message is shown.
    /// </summary>
    /// 
    public class Round : Microsoft.Xna.Framework.DrawableGameComponent
    {
        public enum GameMode { combat, construction, fpsCombat, waiting };
        /// <summary>
        /// Chosen in SetUpNextRound, Default unless a chopper or hospital mission is created, and
        /// read by EndRound to pick the end sequence.
        /// </summary>
        MissionType missionType;
        /// <summary>
        /// Static, so one mode is shared game-wide and can be read without an instance; it is set
        /// to construction on each round setup and to combat when the fortify delay runs out.
        /// </summary>
        public static GameMode gameMode = GameMode.combat;
        /// <summary>
        /// Counts Update calls made while at least one ship is playing; Draw divides it by 60 for
        /// whole elapsed seconds, so the countdown pauses while nobody plays.
        /// </summary>
        int ticks = 0;
        #region fields

        /// <summary>
        /// Set per round by SetUpNextRound and the mission helpers; level 0 assigns nothing, so
        /// both keep their previous values there.
        /// </summary>
        public int zombiesLeftToSpawn;
        public int zombiesOnScreenAtOnce = 0;

        private SpriteBatch spriteBatch;
        private SpriteFont roundMessageFont, spriteFont2;
        /// <summary>
        /// Starts true, so a Default round ends on the first EndRound call; the chopper and
        /// hospital setups set it false.
        /// </summary>
        public bool missionOver = true;
        /// <summary>
        /// Kept across rounds: setups that don't assign it, such as every level 2 round, keep
        /// showing the previous text.
        /// </summary>
        string roundMessage = "";
        private Texture2D xToBuild;

        public int zombieStrength = 1;
        private Texture2D blankTexture;

        /// <summary>
        /// Starts at 0 and SetUpNextRound raises it before choosing content, so the constructor's
        /// call makes the first round 1.
        /// </summary>
        int roundNumber = 0;

        /// <summary>
        /// Recomputed in each Update; Draw uses it to choose colours and countdown text.
        /// </summary>
        bool someoneIsPlaying;

        /// <summary>
        /// Set by Update and cleared at the end of Draw, so Draw paints only on frames that had an
        /// Update.
        /// </summary>
        bool updating;
        /// <summary>
        /// Guards EndRound so that an unfinished mission's end sequence starts once; the mission
        /// setups reset it to true.
        /// </summary>
        bool firstTime = true;
        string msg;
        /// <summary>
        /// Fortify length in seconds at 60 ticks each; reset to 3 each round and raised to 30 for
        /// level 3 rounds 1 and 2.
        /// </summary>
        int timeToFortify = 3;
        /// <summary>
        /// Half-transparent black, alpha 128 of 255, drawn behind the round message.
        /// </summary>
        Color boxColor = new Color(0, 0, 0, 128);
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="game"></param>
        public Round(Game game)
            : base(game)
        {

            // These shared counters are reset again inside SetUpNextRound, which also raises
            // roundNumber from 0 to 1.
            G.roundDelay = 0;
            G.zombieCount = 0;
            RexObject.count = 0;
            SetUpNextRound();


            // Registering the component makes the game run its Update and Draw each frame until
            // Update removes it.
            G.game.Components.Add(this);

        }

        /// <summary>
        /// Jumps ticks to 55/60 of the delay, leaving about 5/60 before Update's removal check
        /// passes; with timeToFortify 30, ticks becomes 1650 and about 150 playing updates remain.
        /// If ticks is already at or past that point, nothing changes.
        /// </summary>
        public void SkipFortify()
        {
            //some delay is ok, but not the full
            //delay.  Skipped already?  Skip more.
            if (ticks < timeToFortify * 55)
            {
                ticks = timeToFortify * 55;
            }
        }

        /// <summary>
        /// A chopper mission adds a Helicopter component, a hospital mission is marked over at
        /// once, and Default does nothing.
        /// </summary>
        private void StartEndSequence(MissionType missionType)
        {
            switch (missionType)
            {
                case MissionType.Chopper:
                    Helicopter h = new Helicopter(G.game);
                    G.game.Components.Add(h);

                    break;
                case MissionType.Hospital:
                    missionOver = true;
                    break;
                case MissionType.Default:

                    break;
            }
        }


        /// <summary>
        /// If a mission is still running, the first call only starts its end sequence, and later
        /// calls return until missionOver is true; a hospital mission therefore ends on the second
        /// call, because its end sequence sets missionOver.
        /// </summary>
        public void EndRound()
        {
            if (!missionOver)
            {
                if (firstTime)
                {
                    
                    firstTime = false;
                    StartEndSequence(missionType);
                }

                return;
            }

            
            //Rebuild the beacon list from the upgrade objects still in the game
            G.Beacons.Clear();
            // Only upgrade objects still registered as components become beacons, so a wheel
            // already installed and removed from Components drops out.
            foreach (GameComponent g in G.game.Components)
            {
                if (g is WheelUpgradeObject || g is TurretUpgradeObject)
                {
                    G.Beacons.Add((PhysicObject)g);
                }
            }

            //remove fortifications
            List<Fortification> fortificationsToRemove = new List<Fortification>();
            // Only the three turret fortification kinds survive into the next round; every other
            // kind is removed from each player's ship.
            foreach (PlayerObject po in G.playerObjects)
            {
                // Matches are gathered first and removed afterwards, because removing from a List
                // inside its foreach throws InvalidOperationException.
                foreach (Fortification f in G.world.ships[po.owner].fortifications)
                {
                    if (f is TurretFortification == false
                            && f is FlameTurretFortification == false
                            && f is RocketTurretFortification == false)
                        fortificationsToRemove.Add(f);
                }

                foreach (Fortification f in fortificationsToRemove)
                {
                    G.world.ships[po.owner].fortifications.Remove(f);
                }
            }

            // also kill all zombies.

            List<GameComponent> gcs = new List<GameComponent>();

            // Targets are cleared so that no turret keeps aiming at a zombie removed below.
            foreach (TurretObject t in G.activeTurrets)
            {
                t.target = null;
            }
            
            // Zombies are collected first for the same reason: G.game.Components must not change
            // while it is being enumerated.
            foreach (GameComponent gc in G.game.Components)
            {
                if (gc is ZombieObject)
                {
                    gcs.Add(gc);
                }
            }

            // Each zombie's body is disabled, taking it out of the physics simulation, before its
            // component is dropped from the game.
            foreach (GameComponent gc in gcs)
            {
                if (gc is ZombieObject)
                {
                    ((ZombieObject)gc).PhysicsBody.DisableBody();
                    G.game.Components.Remove(gc);
                }
            }

            // Every PersonObject, such as the chopper mission's people, is removed the same way,
            // and the count is then forced to 0.
            List<PersonObject> pos = new List<PersonObject>();
            foreach (GameComponent gc in G.game.Components)
            {
                if (gc is PersonObject)
                {
                    pos.Add((PersonObject)gc);
                }
            }


            foreach (PersonObject p in pos)
            {
                p.PhysicsBody.DisableBody();
                G.game.Components.Remove(p);
                PersonObject.count--;
            }

            //if the help isn't dead, it'll mess with the new round.
            PersonObject.count = 0; //just in case
            


            

            // The next round's number, content and message are set before the wave-cleared screen
            // is pushed.
            SetUpNextRound();

            G.screenManager.AddScreen(new WaveClearedScreen());

        }


        /// <summary>
        /// Loads the fonts and the two textures that Draw uses; the blank texture is stretched into
        /// the message backdrop.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(this.GraphicsDevice);
            roundMessageFont = G.game.Content.Load<SpriteFont>("Fonts/roundMsgFont");
            spriteFont2 = G.game.Content.Load<SpriteFont>("Fonts/Font2");
            xToBuild = G.game.Content.Load<Texture2D>("Textures/xtobuild");
            blankTexture = G.game.Content.Load<Texture2D>("Textures/blank");
            base.LoadContent();
        }


        /// <summary>
        /// Property for getting and setting current round
        /// </summary>
        public int RoundNumber
        {
            get { return roundNumber; }
            set { roundNumber = value; }
        }

        public override void Update(GameTime gameTime)
        {

            updating = true;

            someoneIsPlaying = false;
            // A single playing ship is enough to run the fortify clock.
            foreach (Ship ship in G.world.ships)
            {
                if (ship.Playing)
                    someoneIsPlaying = true;
            }


            if (someoneIsPlaying)
            {
                // Post-increment: the comparison sees the old ticks value, so with timeToFortify 3
                // it first passes when ticks reads 181, on the 182nd playing update, about three
                // seconds at 60 updates per second.
                if (ticks++ > 60 * this.timeToFortify)
                {
                    // Removing itself stops further Update and Draw calls for the overlay, and
                    // combat starts.
                    G.game.Components.Remove(this);
                    gameMode = GameMode.combat;
                }
            }
            
            base.Update(gameTime);
        }



        public override void Draw(GameTime gameTime)
        {
            if (updating == true)
            {
                float scale;
                Color drawColor;
                Viewport v = GraphicsDevice.Viewport;
                Vector2 positionOnScreen = new Vector2(v.Width / 2, GraphicsDevice.Viewport.Height / 2);
                

                msg = roundMessage;
          

                if (someoneIsPlaying)
                {
                    // Remaining whole seconds come from integer division: with timeToFortify 30
                    // and ticks 1500, 30 - 25 = 5, so the red countdown begins. With the default 3
                    // seconds, this branch always applies during construction.
                    if (timeToFortify - ticks / 60 <= 5 && gameMode == GameMode.construction)
                    {
                        scale = 1.0f;
                        drawColor = new Color(1.0f, 0f, 0f, .6f);
                        // The countdown goes on its own line under any round message.
                        if (roundMessage != "")
                            msg = roundMessage + "\n\r" + (timeToFortify - ticks / 60).ToString() + " seconds";
                        else
                            msg = (timeToFortify - ticks / 60).ToString() + " seconds";
                    }
                    else
                    {
                        scale = 1.0f;
                        drawColor = new Color(1.0f, 1.0f, 1.0f, .4f);
                        // Above five seconds in construction, the round message is replaced
                        // entirely by the fortify prompt.
                        if (gameMode == GameMode.construction)
                        {
                            msg = (timeToFortify - ticks / 60).ToString() + " seconds to fortify defenses.";
                        }
                    }


                }
                else
                {
                    // With nobody playing, the unchanged round message is drawn in fully opaque
                    // white while ticks stays frozen.
                    scale = 1.0f;
                    drawColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                }

                // Measured only after msg is final, because the backdrop and centering depend on
                // it; multi-line text measures as the whole block.
                Vector2 size = roundMessageFont.MeasureString(msg) * scale;



                spriteBatch.Begin();

                Vector2 pos = positionOnScreen;
                // Centres the text horizontally and puts its top at 18% of the viewport height; a
                // 1280x720 viewport with a 400-pixel-wide message gives x 440 and y 129.6.
                pos.X = positionOnScreen.X - size.X / 2;
                pos.Y = GraphicsDevice.Viewport.Height * .18f;
                // The backdrop extends 10 pixels past the text on each side and matches its
                // height.
                Rectangle r = new Rectangle((int)pos.X - 10, (int)pos.Y, (int)size.X + 20, (int)size.Y);
                spriteBatch.Draw(blankTexture, r, boxColor);

                spriteBatch.DrawString(roundMessageFont, msg, pos,
                                            drawColor, 0.0f,
                                            Vector2.Zero, scale, SpriteEffects.None, 0.0f);

                //draw the "X" key to build
                if (gameMode == GameMode.construction && someoneIsPlaying && timeToFortify - ticks / 60 > 5)
                {
                    // Shown beneath the text only in construction with more than five seconds
                    // left, so it never appears with the default 3-second delay.
                    pos.X = positionOnScreen.X - xToBuild.Width / 2;
                    pos.Y = pos.Y + size.Y;
                    spriteBatch.Draw(xToBuild, pos, Color.Black);
                }


                spriteBatch.End();
            }

            updating = false;
            base.Draw(gameTime);

        }




        /// <summary>
        /// Set values for creation of next round
        /// </summary>
        private void SetUpNextRound()
        {
            // Every round starts from these defaults, and the level switch below overrides what it
            // needs.
            missionType = MissionType.Default;
            roundNumber++;
            timeToFortify = 3;
            ticks = 0;
            G.zombieCount = 0;
            RexObject.count = 0;
            G.roundDelay = 0;
            gameMode = GameMode.construction;

            //set mission logic
            switch (G.levelNumber)
            {
                // Level 0 sets nothing, so zombie counts, strength and message carry over
                // unchanged.
                case 0:

                    break;
                case 1:
                    // Strength grows by about two thirds per round, truncated toward zero: round 5
                    // gives 2 + (int)1.98 = 3 and round 8 gives 2 + (int)3.96 = 5; round 1
                    // overrides it to 1.
                    zombieStrength = 2 + (int)(.66f * (roundNumber - 2));
                    switch (roundNumber)
                    {
                        //set round
                        case 0:
                            break;

                        //wheel round
                        case 1:
                            {
                                
                                // Wheel round: a disabled car with wheels to recover, plus a
                                // gatling turret piece at one of the random hiding spots.
                                PutDisabledCarInGame();
                                
                                TurretUpgradeObject g;
                                g = new TurretUpgradeObject(G.game,
                                                .25f,               //radius
                                                1.5f,               //length
                                                FindWheelHidingSpot(),           //position
                                                G.gatlingModel
                                                );
                                G.game.Components.Add(g);

                                G.dinosAttackPlayers = true;

                                this.zombiesOnScreenAtOnce = 20;
                                this.zombiesLeftToSpawn = 20;
                                this.zombieStrength = 1;

                                break;
                            }
                        default:

                            // Next(0, 4) yields 0 to 3, so a chopper mission and a hospital
                            // mission each come up one time in four, and a plain wave the other
                            // half.
                            int randomMission = G.random.Next(0, 4);
                            switch (randomMission)
                            {
                                case 0:
                                    CreateChopperMission();
                                    
                                    break;

                                case 1:
                                    CreateHospitalMission();

                                    break;

                                default:
                                    G.dinosAttackPlayers = true;
                                    
                                    // At least 20 on screen: round 4 gives 10 + 10 = 20 and round
                                    // 15 gives 25, with 20 + roundNumber left to spawn.
                                    this.zombiesOnScreenAtOnce = 10 + Math.Max(10, roundNumber);
                                    this.zombiesLeftToSpawn = 20 + roundNumber;
                                    this.roundMessage = "";

                                    break;
                            }

                            break;
                    }
                    break;
                case 2:

                    // Level 2 rounds use fixed counts and strength 1, and set no message.
                    G.dinosAttackPlayers = true;

                    //for now this is fix count (they don't come out all at once)
                    this.zombiesOnScreenAtOnce = 10;
                    this.zombiesLeftToSpawn = 20;
                    this.zombieStrength = 1;

                    // Clearing the list first makes the count check pass every time, so each level
                    // 2 round setup adds a new enabled car.
                    G.carObjects.Clear();

                    if (G.carObjects.Count == 0)
                    {
                        CarObject c = new CarObject(G.game,
                                           G.carModel, G.wheelModel,
                                           true, true,
                                           60f, 5f, 4.7f, 5f, .2f, .5f, .05f, .45f, .3f,
                                           1,      //left back wheels
                                           520f,   //top speed
                                           G.physicSystem.Gravity.Length(),
                                           0, 0
                                           );
                        
                        c.Car.EnableCar();
                        // With AllowFreezing false, JigLibX does not put the chassis to sleep when
                        // it comes to rest.
                        c.Car.Chassis.Body.AllowFreezing = false;

                        G.game.Components.Add(c);

                        G.carObjects.Add(c);
                    }

                    break;

                case 3: //COMBINE LEVEL
                    switch (roundNumber)
                    {
                        //set round
                        case 0:


                            break;
                        case 1:

                            // The 30-second fortify phase means Draw shows the build-key image
                            // until five seconds remain.
                            timeToFortify = 30;

                            gameMode = GameMode.construction;

                            this.zombiesOnScreenAtOnce = 8;
                            this.zombiesLeftToSpawn =  10;
                            this.zombieStrength = 1;
                            this.roundMessage = "Defend yourself!";

                            break;

                        case 2:

                            timeToFortify = 30;

                            gameMode = GameMode.construction;

                            this.zombiesOnScreenAtOnce = 8;
                            this.zombiesLeftToSpawn = 10;
                            this.zombieStrength = 1;
                            roundMessage = "Build some stuff!";

                            break;
                        case 3: //CHOPPER ESCAPE
                            CreateChopperMission();
                            
                            break;

                        case 4: //GET WHEELS, AS PER FLYING GROUND ROUND ON LEVEL ONE
                            // Repeats the level 1 wheel hunt with the spawn count scaled by player
                            // count: two players give 40.
                            G.dinosAttackPlayers = true;

                            //sometimes they get in the way
                            G.carObjects.Clear();
                            PutDisabledCarInGame();

                            zombiesOnScreenAtOnce = 10;
                            zombiesLeftToSpawn = 20 * G.playerObjects.Count;
                            zombieStrength = 2;
                            roundMessage = "Find the wheels\n\rand return them\n\r to the car.";

                            break;
                        case 5: //GET GUN, LEVEL 1 STYLE                        
                            {
                                TurretUpgradeObject g;
                                // The gun piece sits at a fixed position rather than a random
                                // hiding spot; two players face 50 zombies at strength 3.
                                g = new TurretUpgradeObject(G.game,
                                                .25f,               //radius
                                                1.5f,               //length
                                                new Vector3(40, 50.0f, 4),           //position
                                                G.gatlingModel
                                                );
                                G.game.Components.Add(g);
                                
                                this.zombiesOnScreenAtOnce = 15;
                                this.zombiesLeftToSpawn = 25 * G.playerObjects.Count;
                                this.zombieStrength = 3;
                                this.roundMessage = "Find the mingun.\n\rInstall it\n\ron the car";

                                break;
                            }
                        case 6:
                            {

                                // A goal using the car model and an object bound to it form a
                                // fetch-and-deliver task; the object is only constructed here and
                                // not added to Components.
                                MissionGoal mg = new MissionGoal(G.carModel, new Vector3(20f, 0, 20f), true);
                                G.game.Components.Add(mg);
                                new Aoob2.MissionObject(G.game, G.medicalSuppliesModel, new Vector3(1f, 1f, 1f),
                                    Matrix.Identity, new Vector3(0, 0, 20), mg);

                                this.zombiesOnScreenAtOnce = 15;
                                this.zombiesLeftToSpawn = 25 * G.playerObjects.Count;
                                this.zombieStrength = 3;
                                this.roundMessage = "Find the generator\n\rand bring it\n\r to the car";

                                break;

                            }
                        default:
                            this.zombiesOnScreenAtOnce = 20;
                            // The spawn count uses the strength before it is raised: after round 6
                            // strength is 3, so round 7 with two players spawns (5 + 15) * 2 = 40
                            // zombies, and the increment sets that wave's strength to 4.
                            this.zombiesLeftToSpawn = (5 + (5 * zombieStrength)) * G.playerObjects.Count;
                            this.zombieStrength++;
                            this.roundMessage = "Defend yourself!";

                            break;
                    }
                    break;
            }
        }


        /// <summary>
        /// Zombies stop targeting players, and setting missionOver false and firstTime true makes
        /// EndRound start the helicopter once before the round can end.
        /// </summary>
        private void CreateChopperMission()
        {
            missionType = MissionType.Chopper;
            G.dinosAttackPlayers = false;
            missionOver = false;
            firstTime = true;
            this.zombiesOnScreenAtOnce = 10 + Math.Max(10, roundNumber);
            this.zombiesLeftToSpawn = 20 + roundNumber;
            // One random scale shared by all three people: x and z in [1, 2), y in [1.5, 2.5).
            Vector3 scale = new Vector3(1 + (float)G.random.NextDouble(), 1.5f + (float)G.random.NextDouble(), 1 + (float)G.random.NextDouble());

            PersonObject.count = 0;
            PersonObject p;
            // Three people stand 1.6 units apart along x at the helipad.
            p = new PersonObject(G.game, G.personModels[0], scale, Matrix.Identity,
                 new Vector3(-101.4f, 6.4f, -102.0f));
            G.game.Components.Add(p);
            p = new PersonObject(G.game, G.personModels[0], scale, Matrix.Identity,
                 new Vector3(-103.0f, 6.4f, -102.0f));
            G.game.Components.Add(p);
            p = new PersonObject(G.game, G.personModels[0], scale, Matrix.Identity,
                 new Vector3(-104.6f, 6.4f, -102.0f));
            G.game.Components.Add(p);

            roundMessage = "Protect the people\n\rat the helipad\n\runtil the chopper\n\rarrives.!";
        }

        /// <summary>
        /// The supplies must reach the crate goal at a fixed position; setting missionOver false
        /// makes EndRound wait for its end sequence.
        /// </summary>
        private void CreateHospitalMission()
        {
            missionType = MissionType.Hospital;
            
            Vector3 medicalSuppliesInitialPos;

            // Each of the two start positions is chosen with equal chance.
            int r = G.random.Next(0, 2);
            if (r == 0)
            {
                medicalSuppliesInitialPos = new Vector3(-104, 5, -104);
                
            }
            else
            {
                medicalSuppliesInitialPos = new Vector3(129f, 1.0f, -126);
            }

            G.dinosAttackPlayers = false;
            missionOver = false;
            firstTime = true;

            this.zombiesOnScreenAtOnce = 10 + Math.Max(10, roundNumber);
            this.zombiesLeftToSpawn = 20 + roundNumber;

            MissionGoal mg = new MissionGoal(G.crateModel, new Vector3(29, 0, 87), false);
            G.game.Components.Add(mg);
            new Aoob2.MissionObject(G.game, G.medicalSuppliesModel, new Vector3(1f, 1f, 1f),
                Matrix.Identity, medicalSuppliesInitialPos, mg);

            this.roundMessage = "Find and deliver\n\rthe medical supplies\n\rto the hospital\n\r";
        }

        //puts a disabled car in the world
        //places wheels around the world, too.
        private void PutDisabledCarInGame()
        {

            // The car sits at a fixed position, and each wheel keeps a reference to it so that a
            // carried wheel can be installed when brought near.
            DisabledCarObject d;
            d = new DisabledCarObject(G.game, G.carModel,
                                        Matrix.Identity,
                                        new Vector3(27, 0, 15));
                                        

            G.game.Components.Add(d);

            FindWheelHidingSpot();                                        

            WheelUpgradeObject w;
            // Three wheels take independent random spots, so two may share one; the second wheel
            // always goes to (3, 0, -14).
            w = new WheelUpgradeObject(G.game,
                        .5f,               //radius
                        1f,               //length
                        FindWheelHidingSpot(),           //position
                        G.wheelModel,
                        d
                        );
            G.game.Components.Add(w);

            w = new WheelUpgradeObject(G.game,
                        .5f,               //radius
                        1f,               //length
                        new Vector3(3, 0, -14),           //position
                        G.wheelModel,
                        d
                        );
            G.game.Components.Add(w);

            w = new WheelUpgradeObject(G.game,
                        .5f,               //radius
                        1f,               //length
                        FindWheelHidingSpot(),           //position
                        G.wheelModel,
                        d
                        );
            G.game.Components.Add(w);

            w = new WheelUpgradeObject(G.game,
                        .5f,               //radius
                        1f,               //length
                        FindWheelHidingSpot(),           //position
                        G.wheelModel,
                        d
                        );
            G.game.Components.Add(w);
        }

        private Vector3 FindWheelHidingSpot()
        {
            // Next(0, 24) returns 0 to 23: values 0 to 22 match a case and 23 falls through to the
            // final return, giving 24 equally likely spots, all at height 0.
            switch (G.random.Next(0, 24))
            {
                case 0: return new Vector3(60, 0, 4);

                case 1: return new Vector3(54, 0, -18);

                case 2: return new Vector3(22, 0, 60);

                case 3: return new Vector3(-52, 0, 7);

                case 4: return new Vector3(34, 0, 14);

                case 5: return new Vector3(67, 0, 13);

                case 6: return new Vector3(-10, 0, -37);

                case 7: return new Vector3(-24, 0, -40);

                case 8: return new Vector3(46, 0, 46);

                case 9: return new Vector3(-22, 0, 4);

                case 10: return new Vector3(12, 0, 45);

                case 11: return new Vector3(56, 0, 59);

                case 12: return new Vector3(72, 0, 23);

                case 13: return new Vector3(56, 0, -18);

                case 14: return new Vector3(37, 0, -27);

                case 15: return new Vector3(17, 0, -20);

                case 16: return new Vector3(3, 0, 74);

                case 17: return new Vector3(-30, 0, 19);

                case 18: return new Vector3(129, 0, 108);

                case 19: return new Vector3(93, 0, 108);

                case 20: return new Vector3(38, 0, 57);

                case 21: return new Vector3(-16, 0, 85);

                case 22: return new Vector3(-51, 0, 58);
            }

            return new Vector3(-42, 0, 4);
        }
    }
}
