/*
 * Animates a helicopter that descends onto the level, waits on the ground, then respawns every
 * dead but still playing ship's player beside it. It removes all PersonObjects as it lifts off,
 * then climbs away and ends the mission. Update drives a four-state machine and moves the camera
 * out while landing and back in afterwards. On each unpaused call it also rebuilds the three part
 * matrices and adds the parts to G.positionedModels. The static Count goes up in the constructor
 * and down when the chopper removes itself.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using JigLibX.Physics;
using JigLibX.Geometry;
using JigLibX.Collision;

namespace Aoob2
{
    class DropOffChopper : Microsoft.Xna.Framework.GameComponent
    {
        public static int Count = 0;
        enum State { landing, landed, takingOff, flyingAway };
        
        /// <summary>
        /// Starts as landing, the enum's first and default value.
        /// </summary>
        State state;
        G.PositionedModel fuselage;
        G.PositionedModel rotor;
        G.PositionedModel tailRotor;
        /// <summary>
        /// Spawn point, 60 units above the landing spot.
        /// </summary>
        Vector3 position = new Vector3(1, 60, 1);
        float speed = .1f;
        int timeOnGround = 0;
        float rotorRotation = 0;

        /// <summary>
        /// Tail rotor pivot, relative to the fuselage position.
        /// </summary>
        Vector3 tailRotorOffset = new Vector3(12, 3.5f, 0);


        public DropOffChopper(Game game, Ship ship)
            : base(game)
        {
            Count++;
            fuselage = new G.PositionedModel(G.LoadModel(@"Models\Levels\level\heli_body_01"), Matrix.Identity);
            rotor = new G.PositionedModel(G.LoadModel(@"Models\Levels\level\heli_main_rotor_01"), Matrix.Identity);
            tailRotor = new G.PositionedModel(G.LoadModel(@"Models\Levels\level\heli_rear_rotor_01"), Matrix.Identity);
            timeOnGround = 0;                
        }
        public override void Update(GameTime gameTime)
        {
            if (G.gamePaused == false)
            {
                // Rotors turn 0.5 radians per unpaused update in every state.
                rotorRotation += .5f;

                switch (state)
                {
                    case State.landing:
                         G.camera.cameraDistance = 60 ;
                        // The descent slows near the ground. At Y 60 the step is 0.2 + 0.5 = 0.7;
                        // at Y 20 it is 0.3; below Y 10 it falls under 0.2 until Y reaches 7.
                        position.Y -= .2f + (position.Y - 10) / 100;
                        if (position.Y <= 7)
                            state = State.landed;
                        break;

                    case State.landed:
                        timeOnGround++;
                        // Waits 100 landed updates before lifting off.
                        if (timeOnGround >= 100)
                        {
                            state = State.takingOff;         
                            // Because i starts at -1 and is post-incremented, respawned players
                            // are placed at X 0, 1, 2 and so on, at height 7.
                            int i=-1;
                            foreach (Ship s in G.world.ships)
                                if (s.Dead && s.Playing) {
                                    s.Dead = false;
                                    G.playerObjects.Add(s.playerObject);
                                    // The body is disabled while its position is set and
                                    // re-enabled only after the object is back in Components.
                                    s.playerObject.PhysicsBody.DisableBody();
                                    s.playerObject.PhysicsBody.Position = new Vector3(1+i++, 7, 1);
                                    G.game.Components.Add(s.playerObject);
                                    s.playerObject.PhysicsBody.EnableBody();
                                }

                        }
                        break;

                    case State.takingOff:
                        // Speed grows by 0.01 every update, so the climb accelerates. From the
                        // initial 0.1, the first step is 0.11.
                        speed += .01f;
                        position.Y += speed;
                        if (position.Y >= 7)
                            state = State.flyingAway;
                        
                        //Toss them out
                        if (position.Y <= 7.1)
                        {
                            // This runs only while the chopper is within 0.1 of landing height.
                            // For example, landed at 6.95, one 0.11 step gives 7.06: that switches
                            // to flyingAway yet still removes people in the same update.
                            G.camera.cameraDistance = 14;
                            // People are collected first, so Components is not modified while
                            // being enumerated.
                            List<PersonObject> people = new List<PersonObject>();

                            foreach (GameComponent p in G.game.Components)
                                if( p is PersonObject)
                                    people.Add((PersonObject)p);
                            foreach (PersonObject p in people)
                            {
                                p.PhysicsBody.DisableBody();
                                G.game.Components.Remove(p);
                                // The static PersonObject.count is decremented once for each
                                // removed person.
                                PersonObject.count--;
                                TossPlayersOut();
                            }

                        }

                        break;

                    case State.flyingAway:
                        // It keeps accelerating and drifts diagonally toward negative X and Z
                        // while climbing.
                        speed += .01f;
                        position.Y += speed;
                        position.X -= speed;
                        position.Z -= speed;
                        // Reaching 1400 ends the round, removes the chopper and restores the
                        // normal camera distance.
                        if (position.Y >= 1400)
                        {
                            G.round.missionOver = true;

                            G.game.Components.Remove(this); Count--;
                           
                            G.camera.cameraDistance = 14;
                          
                        }
                        break;

                    default:
                        break;
                }

                // update world matrixes
                fuselage.world = Matrix.CreateTranslation(position);
                // The fuselage is only translated. The main rotor spins about Y, and the tail
                // rotor spins about Z at its offset.
                rotor.world = Matrix.CreateRotationY(rotorRotation) *
                    Matrix.CreateTranslation(position);
                tailRotor.world = Matrix.CreateRotationZ(rotorRotation) *
                    Matrix.CreateTranslation(position + tailRotorOffset);

                // Nothing is registered while the game is paused.
                G.positionedModels.Add(fuselage);
                G.positionedModels.Add(rotor);
                G.positionedModels.Add(tailRotor);
            }

            base.Update(gameTime);
        }

        void TossPlayersOut()
        {    }

    }
}
