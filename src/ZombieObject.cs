/*
 * A physics-driven enemy that turns toward its target ship's player and pushes itself forward with
 * impulses while touching something. Each Update first checks whether it is stuck, then walks its
 * contacts. Solid objects make it pick a spread-out heading or jump, other zombies force a short
 * spread-out, and players take damage; bullets, splashes, missiles and cars hurt it or score for
 * their owners. Steering state is shared through spreadOutTime, spreadOutDirection, walkingAround
 * and recentlyJumped, which TurnTowardsTarget and GetSpreadOutDirection count down and reset.
 * KillZombie keeps G.zombieCount in step with the zombies still in the game components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Physics;
using JigLibX.Vehicles;

namespace Aoob2
{
    public class ZombieObject : PhysicObject
    {
        protected int startingHealth = 10000;
        protected const int liklyNotToJump = 1000;
        /// <summary>
        /// This is used as radians per millisecond of elapsed time: a 16 ms update at zombie
        /// strength 0 allows a turn of 16 × 0.006 = 0.096 rad.
        /// </summary>
        protected const float rotationRadiansPerSecond = 3.0f / 500.0f;

        /// <summary>
        /// -1 means no car has hit this zombie; otherwise it is the ship index credited for hard
        /// impacts.
        /// </summary>
        public int LastHitByPlayer = -1;
        protected int walkingAround = 0;
        protected int recentlyAttacked = 0;
        protected int recentlyJumped = 0;

        protected Vector3 backwardVector = new Vector3(0.0f, 0.0f, 1.0f);

        protected Vector3 downComponent;
        protected float rotation;

        protected int currentFrame = 0;
        protected float timeSinceLastFrame = 0.0f;
        protected float millisecondsPerFrame = 50.0f;

        /// <summary>
        /// Index into G.world.ships; it is re-picked from 0 to 3 whenever that ship is not playing.
        /// </summary>
        public int target;
        protected int attackFrameStart;
        protected int damage = 0;
        public bool onFire = false;

        private int cyclesStuck = 0;

        protected Vector2 wantedForward;
        private Vector3 impulse;
        /// <summary>
        /// Milliseconds left on a spread-out. While it is above 1200, steering follows
        /// spreadOutDirection instead of the target, and -1 ends it at once.
        /// </summary>
        protected int spreadOutTime = 0;
        protected Vector2 spreadOutDirection = Vector2.Zero;

        /// <summary>
        /// Starts true so no damage lands before the first Update clears it; after that,
        /// DamageZombie accepts one hit per Update.
        /// </summary>
        private bool tookDamage = true;

        public void BurnZombie()
        {
            onFire = true;
        }

        public void DamageZombie(int amount, bool throwChunks)
        {
            // A second hit in the same update is ignored, though bullet contacts still add score
            // and consume the bullet.
            if (!tookDamage)
            {
                G.world.AudioManager.PlayFire("bodyHit");
                tookDamage = true;
                damage += amount;
                for (int i = 0; i < 10; i++)
                {
                    G.bloodParticles.AddParticle(PhysicsBody.Position, 0.5f * PhysicsBody.Velocity);
                }
                if (throwChunks)
                {
                    // Chunks are thrown on 3 of 10 draws; start both gates this and rotates which
                    // chunk model comes first.
                    int start = G.random.Next(0, 10);

                    if (start < 3)
                    {
                        // One fewer chunk than there are models is spawned here, while BombZombie
                        // spawns one per model.
                        for (int i = 0; i < G.chunkModels.Count - 1; i++)
                        {
                            ChunkObject chunk = new ChunkObject(G.game, G.chunkModels[(start + i) % G.chunkModels.Count],
                                0.35f * Vector3.One, Matrix.Identity, PhysicsBody.Position);
                            if (G.random.Next(0, 10) < 1)
                            {
                                // Vector3.Left is (-1, 0, 0), so the first chunk gets -5 on X, the
                                // second none and the third +5. Each also gets twice the vector
                                // from the zombie to the camera, plus 4 upward.
                                chunk.PhysicsBody.Velocity = 5.0f * Vector3.Left * (1 - i) +
                                    2.0f * (G.camera.Position - PhysicsBody.Position + 2.0f * Vector3.Up);
                            }
                            else
                            {
                                // Otherwise, X and Z are drawn from -25 to 24 and Y from 0 to 29.
                                chunk.PhysicsBody.Velocity = new Vector3((float)(G.random.Next(0, 50) - 25),
                                    (float)(G.random.Next(0, 30)), (float)(G.random.Next(0, 50) - 25));
                            }
                            chunk.PhysicsBody.AngularVelocity = new Vector3(2.0f, 2.0f, 10.0f);
                            G.game.Components.Add(chunk);
                        }
                    }
                }
                if (damage >= startingHealth)
                {
                    KillZombie();
                }
            }
        }

        public virtual void KillZombie()
        {
            // Turrets aimed at this zombie are released first, so none keeps a removed target.
            foreach (TurretObject turret in G.activeTurrets)
            {
                if (turret.target == this)
                {
                    turret.target = null;
                }
            }

            // The Contains guard makes repeat kills harmless: the body is disabled and the count
            // lowered only once.
            if (G.game.Components.Contains(this))
            {
                PhysicsBody.DisableBody();
                G.game.Components.Remove(this);
                G.zombieCount--;
                if (G.Beacons.Contains(this))
                    G.Beacons.Remove(this);
            }
        }

        public void BombZombie()
        {
            // Unlike DamageZombie, this ignores tookDamage and always ends in KillZombie, which
            // for a rex only adds damage.
            G.bloodParticles.AddParticle(PhysicsBody.Position, 0.5f * PhysicsBody.Velocity);
            G.smokeParticles.AddParticle(PhysicsBody.Position, Vector3.Zero);
            for (int i = 0; i < 20; i++)
            {
                G.fireParticles.AddParticle(PhysicsBody.Position 
                    + new Vector3(random.Next(0, 6) - 3, random.Next(0, 3), random.Next(0, 6) - 3), Vector3.Zero);
            }

            int start = G.random.Next(0, 10);

            if (start < 3)
            {
                for (int i = 0; i < G.chunkModels.Count; i++)
                {
                    ChunkObject chunk = new ChunkObject(G.game, G.chunkModels[(start + i) % G.chunkModels.Count], 
                        0.35f * Vector3.One, Matrix.Identity, PhysicsBody.Position);
                    if (G.random.Next(0, 10) < 3)
                    {
                        chunk.PhysicsBody.Velocity = 5.0f * Vector3.Left * (1 - i) +
                            2.0f * (G.camera.Position - PhysicsBody.Position + 2.0f * Vector3.Up);
                    }
                    else
                    {
                        chunk.PhysicsBody.Velocity = new Vector3((float)(G.random.Next(0, 50) - 25),
                            (float)(G.random.Next(0, 30)), (float)(G.random.Next(0, 50) - 25));
                    }
                    chunk.PhysicsBody.AngularVelocity = new Vector3(2.0f, 2.0f, 10.0f);
                    G.game.Components.Add(chunk);
                }
            }
            KillZombie();
        }

        public ZombieObject(int target, Game game, Model model, Vector3 sideLengths, Matrix orientation, Vector3 position)
            : base(game, model)
        {
            // Counted at construction; KillZombie lowers the count when the zombie leaves the
            // components.
            G.zombieCount++;

            body = new Body();
            body.owner = this;
            collision = new CollisionSkin(body);
            // The box's corner is half the width and depth back and at y 0, so the box rises from
            // the body origin with a height of sideLengths.Y plus 1.5.
            collision.AddPrimitive(new Box(
                new Vector3(-0.5f * sideLengths.X, 0.0f, -0.5f * sideLengths.Z),
                orientation,
                sideLengths + 1.5f * Vector3.Up), new MaterialProperties(0.8f, 0.8f, 0.7f));
            body.CollisionSkin = collision;

            Vector3 com = SetMass(1.0f);
            body.MoveTo(position, Matrix.Identity);
            collision.ApplyLocalTransform(new JigLibX.Math.Transform(-com, Matrix.Identity));
            body.EnableBody();

            scale = sideLengths;
            this.target = target;
            modelTexture = modelTexture;
        }

        protected virtual void TurnTowardsTarget(GameTime gameTime)
        {
            // When the target ship is not playing, a random ship from 0 to 3 is picked; it may
            // also be out of play and is checked again next call.
            if (!G.world.ships[target].Playing)
                target = random.Next(0, 4);

            Vector2 forward = new Vector2((float)Math.Sin(rotation), -(float)Math.Cos(rotation));
            Vector2 right = new Vector2(-forward.Y, forward.X);
            // recentlyJumped counts calls to this method and stops at -1.
            if (recentlyJumped >= 0)
                recentlyJumped--;

            if (spreadOutTime >= 0)
                spreadOutTime -= (int)gameTime.ElapsedGameTime.TotalMilliseconds;

            // spreadOutTime keeps dropping by the elapsed milliseconds until negative. A 1240 set
            // on touching another zombie runs 1224, 1208, then 1192 at 16 ms steps, so the
            // sidestep heading lasts about two updates.
            if (spreadOutTime <= 1200)
            {
                if (G.dinosAttackPlayers || PersonObject.count <= 0)
                {
                    wantedForward = new Vector2(this.PhysicsBody.Position.X - G.world.ships[target].playerObject.PhysicsBody.Position.X,
                        this.PhysicsBody.Position.Z - G.world.ships[target].playerObject.PhysicsBody.Position.Z);
                }
                else
                {
                    wantedForward = new Vector2(PhysicsBody.Position.X + 103.0f, 
                        this.PhysicsBody.Position.Z + 102.0f);
                }
                wantedForward.Normalize();
            }
            else
            {
                wantedForward = spreadOutDirection;
            }
            // Acos gives the unsigned angle from 0 to pi; the sign comes from which side of the
            // right vector the wanted heading lies on.
            float angleDifference = (float)Math.Acos(Vector2.Dot(wantedForward, forward));
            float directionToSign = Vector2.Dot(wantedForward, right) > 0 ? 1.0f : -1.0f;
            if (angleDifference > 0)
            {
                // Between 0 and 1200 ms of a spread-out, the turn back toward the target runs at a
                // quarter of the full rate.
                if (spreadOutTime > 0 && spreadOutTime < 1200)
                {
                    // Math.Min caps the step at the remaining angle, on either side.
                    rotation += 0.25f * directionToSign * Math.Min(angleDifference,
                        gameTime.ElapsedGameTime.Milliseconds * rotationRadiansPerSecond * (10 + G.round.zombieStrength) / 10.0f);
                }
                else
                {
                    rotation += directionToSign * Math.Min(angleDifference,
                        gameTime.ElapsedGameTime.Milliseconds * rotationRadiansPerSecond * (10 + G.round.zombieStrength) / 10.0f);
                }
            }
            PhysicsBody.Orientation = Matrix.CreateRotationY(-rotation);
        }

        protected void MoveTowardsTarget()
        {
            // The body is woken on each call so a resting body still responds to the impulse.
            PhysicsBody.SetActive();
            // Impulse is applied only while touching something, so an airborne zombie cannot steer
            // itself. Its size is (1 + strength / 10) × mass / 5, for example 0.3 for mass 1 at
            // strength 5.
            if (G.playerObjects.Count > 0 && CollisionCount > 0)
            {
                impulse = Vector3.Transform(Vector3.Backward, PhysicsBody.Orientation);
                impulse *= (1.0f + G.round.zombieStrength / 10.0f) * PhysicsBody.Mass / 5.0f;
                PhysicsBody.ApplyWorldImpulse(impulse);
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Above a speed of 5 the body loses 1% per update and counts as moving.
            if (PhysicsBody.Velocity.Length() > 5.0f)
            {
                PhysicsBody.Velocity *= 0.99f;
                cyclesStuck = 0;
            }
            else
            {
                // Below 0.5 the stuck counter rises; between 0.5 and 5 it decays by one per
                // update.
                if (PhysicsBody.Velocity.Length() < 0.5)
                {
                    cyclesStuck++;
                    // After 400 slow updates, a zombie chasing a playing ship is blown up and
                    // added back to the round's spawn count, but only when DropOffChopper.Count is
                    // zero; with a target that is not playing, the counter restarts.
                    if (cyclesStuck >= 400)
                    {
                        if (G.world.ships[target].Playing)
                        {
                            if (DropOffChopper.Count == 0)
                            {
                                G.round.zombiesLeftToSpawn++;
                                BombZombie();
                            }
                        }
                        else
                        {
                            cyclesStuck = 0;
                        }
                    }
                }
                else if (cyclesStuck > 0)
                {
                    cyclesStuck--;
                }
            }
            // Cleared before the contacts are read, so this update's contacts can deal damage
            // once.
            tookDamage = false;
            foreach (CollisionInfo info in collision.Collisions)
            {
                    if (info.SkinInfo.Skin1 != null && info.SkinInfo.Skin1.Owner != null && info.SkinInfo.Skin0.Owner != null)
                    {
                    if (info.SkinInfo.Skin1 == PhysicsSkin)
                        otherSkin = info.SkinInfo.Skin0;
                    else
                        otherSkin = info.SkinInfo.Skin1;

                    if (otherSkin.Owner.owner is SolidObject)
                    {
                            if (walkingAround <= 0)
                            {
                                // Contacts whose DirToBody0 has a Y above 0.5 are ignored here.
                                if (info.DirToBody0.Y <= 0.5f)
                                {
                                    if (recentlyJumped <= 0)
                                    {
                                        // Six in ten draws, and every draw for a rex, choose a
                                        // spread-out heading, though not while recentlyAttacked is
                                        // positive. The rest jump with a mass-scaled impulse and
                                        // block further jumps for 40 calls of TurnTowardsTarget.
                                        if (G.random.Next(0, 10) < 6 || this is RexObject)
                                        {
                                            if (recentlyAttacked <= 0)
                                                spreadOutDirection = GetSpreadOutDirection(rotation);
                                        }
                                        else
                                        {
                                            PhysicsBody.ApplyWorldImpulse(4.0f * Vector3.Up * PhysicsBody.Mass);
                                            recentlyJumped = 40;
                                            spreadOutTime = -1;
                                        }
                                    }
                                    else
                                    {
                                        // During the jump cooldown, a solid contact still adds a
                                        // small upward push that is not scaled by mass.
                                        PhysicsBody.ApplyWorldImpulse(4.0f * Vector3.Up);
                                        spreadOutTime = -1;
                                    }

                                }
                            }
                            else
                            {
                                walkingAround -= (int)gameTime.ElapsedGameTime.TotalMilliseconds;
                            }
                        }
                        else if (otherSkin.Owner.owner is ZombieObject)
                        {
                            // GetSpreadOutDirection may set 2400, but 1240 overrides it, keeping
                            // the sidestep from another zombie brief.
                            spreadOutDirection = GetSpreadOutDirection(rotation);
                            spreadOutTime = 1240;
                        }
                        else if (otherSkin.Owner.owner is PlayerObject)
                        {
                            if (G.world.ships[((PlayerObject)otherSkin.Owner.owner).owner].Playing)
                            {
                                // The player's ship loses 100 × zombie strength for every update
                                // the contact lasts.
                                G.world.ships[((PlayerObject)otherSkin.Owner.owner).owner].Damage(100 * G.round.zombieStrength);
                                if (this is RaptorObject && recentlyAttacked <= 0)
                                {
                                    // A raptor jumps to its attack frame, sets recentlyAttacked to
                                    // 10 and is lifted two units.
                                    currentFrame = attackFrameStart;
                                    recentlyAttacked = 10;
                                    recentlyJumped = 40;
                                    PhysicsBody.MoveTo(PhysicsBody.Position + 2.0f * Vector3.Up, Matrix.Identity);
                                }
                                // A rex grabs only a player not already held by a rex, and a
                                // recentlyAttacked of 100 keeps it from grabbing again until that
                                // counts down.
                                if (this is RexObject && recentlyAttacked <= 0 && !((PlayerObject)otherSkin.Owner.owner).gettingAttackedByRex)
                                {
                                    currentFrame = attackFrameStart;
                                    recentlyAttacked = 100;
                                    ((PlayerObject)otherSkin.Owner.owner).GetAttackedByRex(this);
                                    ((RexObject)this).playerInMouth = (PlayerObject)otherSkin.Owner.owner;
                                }
                            }
                        }
                        else if (otherSkin.Owner.owner is BulletObject)
                        {
                            // Integer division: a bullet with damage 1000 adds 5 points, and one
                            // below 200 adds none.
                            G.world.ships[((BulletObject)otherSkin.Owner.owner).owner].PlayerScore += ((BulletObject)otherSkin.Owner.owner).damageAmount / 200;
                            DamageZombie(((BulletObject)otherSkin.Owner.owner).damageAmount, true);
                            // A magnum bullet gets back its velocity from before the collision and
                            // is moved two units along it, so it carries on through; other bullets
                            // are destroyed.
                            if (otherSkin.Owner.owner is MagnumBulletObject)
                            {
                                ((MagnumBulletObject)otherSkin.Owner.owner).PhysicsBody.Velocity = 
                                    ((MagnumBulletObject)otherSkin.Owner.owner).PhysicsBody.OldVelocity;
                                Vector3 bulletDirection = ((MagnumBulletObject)otherSkin.Owner.owner).PhysicsBody.Velocity;
                                bulletDirection.Normalize();
                                ((MagnumBulletObject)otherSkin.Owner.owner).PhysicsBody.Position += 2.0f * bulletDirection;
                            }
                            else
                                ((BulletObject)otherSkin.Owner.owner).DestroyBullet();
                        }
                        else if (otherSkin.Owner.owner is SplashObject)
                        {
                            G.world.ships[((SplashObject)otherSkin.Owner.owner).owner].PlayerScore += 50;
                            BombZombie();
                        }
                        else if (otherSkin.Owner.owner is MissileObject)
                        {
                            G.world.ships[((MissileObject)otherSkin.Owner.owner).owner].PlayerScore += 50;
                            BombZombie();
                        }
                        else if (otherSkin.Owner is ChassisBody)
                        {
                            // The owner is cast to CarObject because the skin owner is a
                            // ChassisBody.
                            LastHitByPlayer = ((CarObject)otherSkin.Owner.owner).owner;
                            // Only an occupied car whose KnockTurretOffCar returns true is thrown
                            // with impulses and covered in smoke and fire.
                            if (((CarObject)otherSkin.Owner.owner).occupied && ((CarObject)otherSkin.Owner.owner).KnockTurretOffCar())
                            {
                                ((CarObject)otherSkin.Owner.owner).PhysicsBody.ApplyBodyAngImpulse(
                                    new Vector3(900.0f, 900.0f, 900.0f));
                                ((CarObject)otherSkin.Owner.owner).PhysicsBody.ApplyBodyImpulse(
                                    new Vector3(0.0f, 900.0f, 0.0f));
                                for (int i = 0; i < 10; i++)
                                {
                                    G.smokeParticles.AddParticle(PhysicsBody.Position, Vector3.Up);
                                    G.fireParticles.AddParticle(PhysicsBody.Position, Vector3.Up);
                                }
                            }
                        }
                    }
            }
            // A change of velocity over 25 in one step while in contact counts as a crash. A
            // change of 30 deals 1500 damage if the zombie was not already hit this update, and
            // gives the last car driver 3 points.
            if ((PhysicsBody.Velocity - PhysicsBody.OldVelocity).Length() > 25.0f && CollisionCount > 0)
            {
                DamageZombie((int)((PhysicsBody.Velocity - PhysicsBody.OldVelocity).Length() * 50.0f), true);
                if (LastHitByPlayer != -1)
                {
                    G.world.ships[LastHitByPlayer].PlayerScore +=
                        (int)((PhysicsBody.Velocity - PhysicsBody.OldVelocity).Length() / 10.0f);
                }
            }

            // Next(0, 200) <= strength passes strength + 1 times in 200, for example 2.5% per
            // update at strength 4.
            if (this is DiloObject && ZombieObject.random.Next(0, 200) <= G.round.zombieStrength && !onFire)
            {
                Vomit();
            }

            // On 1 in 50 updates, each free turret within 50 units has a 1 in 10 chance to take
            // this zombie as its target.
            if (ZombieObject.random.Next(0, 50) < 1)
            {
                foreach (TurretObject turret in G.activeTurrets)
                {
                    if (ZombieObject.random.Next(0, 10) < 1 && turret.target == null)
                    {
                        if ((turret.PhysicsBody.Position - PhysicsBody.Position).Length() < 50.0f)
                        {
                            turret.target = this;
                        }
                    }
                }
            }

            // A sudden switch from falling faster than 1 to rising faster than 20 is cut to a
            // tenth, and forces are cleared, damping a hard bounce.
            if (PhysicsBody.Velocity.Y > 20.0f && PhysicsBody.OldVelocity.Y < -1.0f)
            {
                PhysicsBody.Velocity *= 0.1f;
                PhysicsBody.ClearForces();
            }
            base.Update(gameTime);
        }

        private Vector2 GetSpreadOutDirection(float rotation)
        {
            // A new heading is chosen only when no spread-out is running; otherwise the current
            // one is returned, but walkingAround is reset to 240 either way.
            if (spreadOutTime <= 0)
            {
                // The base is (-sin, cos), the reverse of the forward vector used by
                // TurnTowardsTarget, jittered by up to ±1 on each axis before normalizing.
                Vector2 tempSpreadOutDirection = new Vector2(-(float)Math.Sin(rotation) +
                    2 * ((float)G.random.NextDouble() - 0.5f), (float)Math.Cos(rotation) +
                    2 * ((float)G.random.NextDouble() - 0.5f));

                tempSpreadOutDirection.Normalize();
                spreadOutTime = 2400;
                spreadOutDirection = tempSpreadOutDirection;
            }
            walkingAround = 240;
            return spreadOutDirection;
        }

        public virtual void Vomit()
        {
            if (G.world.ships[target].Playing)
            {
                // Only a target player within 16 units, while this zombie is touching something,
                // makes it stop and jump to frame 12.
                if ((G.world.ships[target].playerObject.PhysicsBody.Position - PhysicsBody.Position).Length() < 16 &&
                    PhysicsBody.CollisionSkin.Collisions.Count > 0)
                {
                    PhysicsBody.Velocity = Vector3.Zero;
                    currentFrame = 12;
                }
            }
        }
    }
}
