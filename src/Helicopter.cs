/*
 * Animates a helicopter that descends, waits on the ground, lifts off taking every person with it,
 * then climbs away and ends the mission. Each unpaused Update spins the rotors and advances a
 * four-state machine that moves the position. It then appends the body and both rotor models, with
 * fresh world matrices, to G.positionedModels. Each person removed at takeoff triggers a random
 * weapon crate thrown from the helicopter's position. Once high enough, the helicopter sets
 * G.round.missionOver and removes itself from the game components.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using JigLibX.Geometry;
using JigLibX.Collision;
using JigLibX.Math;
using JigLibX.Utils;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
    class Helicopter : GameComponent
    {
        G.PositionedModel fuselage;
        G.PositionedModel rotor;
        G.PositionedModel tailRotor;

        /// <summary>
        /// state starts at landing, the enum's default value.
        /// </summary>
        enum State { landing, landed, takingOff, flyingAway };
        State state;
        int timeOnGround;
        float rotorRotation;
        /// <summary>
        /// This is where the descent starts; Y is lowered each update until it reaches 7 or below.
        /// </summary>
        Vector3 position = new Vector3(-103f,110f,-102f);
        /// <summary>
        /// This is the climb step per update; it is not changed while landing and grows by 0.01
        /// every update from takeoff on.
        /// </summary>
        float speed = 0.1f;
        /// <summary>
        /// The tail rotor hub sits at this offset from the body origin and is added to position
        /// before translating.
        /// </summary>
        Vector3 tailRotorOffset = new Vector3(12f, 3.5f, 0f);

        public Helicopter(Game game) : base(game)
        {
            fuselage = new G.PositionedModel(G.LoadModel("Models\\Levels\\level\\heli_body_01"), Matrix.Identity);
            rotor = new G.PositionedModel(G.LoadModel("Models\\Levels\\level\\heli_main_rotor_01"), Matrix.Identity);
            tailRotor = new G.PositionedModel(G.LoadModel("Models\\Levels\\level\\heli_rear_rotor_01"), Matrix.Identity);

            timeOnGround = 0;
        }

        public override void Update(GameTime gameTime)
        {
            // While paused nothing moves and no models are queued.
            if (G.gamePaused == false)
            {
                // The rotors turn half a radian per update, and both rotors share this angle.
                rotorRotation += 0.5f;
                switch (state)
                {
                    case State.landing:
                        G.camera.cameraDistance = 60f;
                        // The drop shrinks as Y falls: at 110 it is 0.1 + 1.0 = 1.1 per update, at
                        // 10 it is 0.1, and near 7 it is about 0.07, so the helicopter eases in
                        // and stops just at or below 7.
                        position.Y -= (0.1f + (position.Y - 10) / 100);
                        if (position.Y <= 7)
                        {
                            state = State.landed;
                        }
                        break;
                    case State.landed:
                        // Because of the pre-increment, the 100th landed update switches to
                        // takeoff.
                        if(++timeOnGround >= 100)
                        {
                            state = State.takingOff;
                        }
                        break;
                    case State.takingOff:
                        speed += 0.01f;
                        // The first takeoff step is 0.11, so from a landing height such as 6.98, Y
                        // reaches about 7.09 in one update. That one update passes both checks
                        // below.
                        position.Y += speed;
                        if (position.Y >= 7)
                        {
                            state = State.flyingAway;
                        }
                        if (position.Y <= 7.1)
                        {
                            G.camera.cameraDistance = 14f;
                            // Collecting persons into a separate list first lets them be removed
                            // from G.game.Components without altering the collection being
                            // enumerated.
                            List<PersonObject> pList = new List<PersonObject>();
                            foreach (GameComponent gameComponent in G.game.Components)
                            {
                                if (gameComponent is PersonObject)
                                {
                                    pList.Add((PersonObject)gameComponent);
                                }
                            }
                            foreach (PersonObject p in pList)
                            {
                                // The physics body is disabled before removal so it stops taking
                                // part in the simulation.
                                p.PhysicsBody.DisableBody();
                                G.game.Components.Remove(p);
                                PersonObject.count--;
                                TossRandomWeapon();
                            }
                            // The count drops once per person removed and is then set to zero.
                            PersonObject.count = 0;
                        }
                        break;
                    case State.flyingAway:
                        speed += 0.01f;
                        position.Y += speed;
                        position.X -= speed;
                        position.Z -= speed;
                        // The helicopter climbs and drifts diagonally with growing speed until Y
                        // reaches 1400; the camera distance then returns from the 60 used while
                        // landing to 14.
                        if (position.Y >= 1400)
                        {
                            G.round.missionOver = true;
                            G.game.Components.Remove(this);
                            G.camera.cameraDistance = 14f;
                        }
                        break;
                }

                fuselage.world = Matrix.CreateTranslation(position);
                rotor.world = Matrix.CreateRotationY(rotorRotation) * Matrix.CreateTranslation(position);
                tailRotor.world = Matrix.CreateRotationZ(rotorRotation) * Matrix.CreateTranslation(position + tailRotorOffset);

                // The three models are appended on every unpaused update with the world matrices
                // just computed.
                G.positionedModels.Add(fuselage);
                G.positionedModels.Add(rotor);
                G.positionedModels.Add(tailRotor);
            }
            base.Update(gameTime);
        }

        private void TossRandomWeapon()
        {
            PickUpObject weaponCrate;
            // Next(0, 12) yields 0 to 11 with equal chance. Values 1 to 11 pick the matching model
            // index, and 0 falls to the default airStrike at index 12, so each crate has a 1 in 12
            // chance.
            switch (G.random.Next(0, 12))
            {
                case 1:
                    weaponCrate = new PickUpObject(G.game, position, G.weaponModels[1], G.weaponChoices.uzi);
                    break;
                case 2:
                    weaponCrate = new PickUpObject(G.game, position, G.weaponModels[2], G.weaponChoices.shotgun);
                    break;
                case 3:
                    weaponCrate = new PickUpObject(G.game, position, G.weaponModels[3], G.weaponChoices.ak47);
                    break;
                case 4:
                    weaponCrate = new PickUpObject(G.game, position, G.weaponModels[4], G.weaponChoices.clusterBomb);
                    break;
                case 5:
                    weaponCrate = new PickUpObject(G.game, position, G.weaponModels[5], G.weaponChoices.magnum);
                    break;
                case 6:
                    weaponCrate = new PickUpObject(G.game, position, G.weaponModels[6], G.weaponChoices.rpg);
                    break;
                case 7:
                    weaponCrate = new PickUpObject(G.game, position, G.weaponModels[7], G.weaponChoices.flameThrower);
                    break;
                case 8:
                    weaponCrate = new PickUpObject(G.game, position, G.weaponModels[8], G.weaponChoices.assaultRifle);
                    break;
                case 9:
                    weaponCrate = new PickUpObject(G.game, position, G.weaponModels[9], G.weaponChoices.plasmaHandGun);
                    break;
                case 10:
                    weaponCrate = new PickUpObject(G.game, position, G.weaponModels[10], G.weaponChoices.plasmaRifle);
                    break;
                case 11:
                    weaponCrate = new PickUpObject(G.game, position, G.weaponModels[11], G.weaponChoices.minigun);
                    break;
                default:
                    weaponCrate = new PickUpObject(G.game, position, G.weaponModels[12], G.weaponChoices.airStrike);
                    break;
            }

            G.Beacons.Add(weaponCrate);
            // Forward is -Z in XNA, so the base velocity is (0, 20, 10); the sideways term adds
            // -10 to 9 along X.
            weaponCrate.PhysicsBody.Velocity = 10f * (2f * Vector3.Up - Vector3.Forward)
                                         + (float)G.random.Next(-10, 10) * Vector3.Right;
            G.game.Components.Add(weaponCrate);
        }
    }
}
