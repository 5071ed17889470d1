/*
 * Fires a fan of five missiles from a player, and drops itself back into the world as a pickup
 * crate. Fire runs only when the inherited cooldown has run out and gettingAttackedByRex is false.
 * It then resets the cooldown, adds each missile to the game components as a physics body moving
 * at 50 units per second, and plays the fire cue once per volley. DropMe spawns a crate that uses
 * weapon model 4, the same index the constructor sets.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using JigLibX.Geometry;
using JigLibX.Collision;
using JigLibX.Math;
using JigLibX.Utils;

namespace Aoob2
{
    class ClusterBombWeapon : Weapon
    {
        const float mineSpawnDistance = 8f;

        public ClusterBombWeapon(Ship owner) : base(owner)
        {
            // The icon region is a 64 by 64 cell starting at (128, 64).
            iconRectangle = new Rectangle(128, 64, 64, 64);
            // Index 4 matches G.weaponModels[4], which DropMe uses and which the clusterBomb case
            // of the helicopter's crate toss also uses.
            weaponIndex = 4;
            weaponStance = G.WeaponStance.rifle;
            weaponName = "ClusterBomb";
            // There is a 1.2 second gap between volleys, copied into timeToNextFire on each shot.
            fireDelay = 1.2f;
            fireCueName = "shotgun";
        }

        public override void Fire(PlayerObject playerObject)
        {
            // Both conditions must hold; otherwise the call does nothing and the cooldown is left
            // as it is.
            if (timeToNextFire <= 0 && playerObject.gettingAttackedByRex == false)
            {
                // timeToNextFire is in seconds.
                timeToNextFire = fireDelay;

                // use jigLibX physics to spawn a missile out a bit and upward a little.
                Vector3 shottyStart = playerObject.PhysicsBody.Position;
                Vector3 shottyVelocityNormal = Vector3.Backward;
                // The aim starts as local +Z (Vector3.Backward), is tilted by the ship's pitch
                // about X, and is then turned by the body orientation. All five shots reuse this
                // world-space vector and rotate it further.
                shottyVelocityNormal = Vector3.Transform(shottyVelocityNormal,
                                                                            Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch) *
                                                                            playerObject.PhysicsBody.Orientation);
                // The first shot starts one unit along the aim and 1.4 units up; the other four
                // start 1.2 units up.
                shottyStart = shottyStart + shottyVelocityNormal +
                                1.4f * Vector3.Up;


                MissileObject missileObject;

                // Only this first missile takes the aimed orientation; the four side shots are
                // built with Matrix.Identity.
                missileObject = new MissileObject(playerObject.owner, G.game, G.sphere,
                                                                            new Vector3(0.5f, 0.5f, 0.5f),
                                                                        Matrix.CreateRotationX(G.world.ships[playerObject.owner].pitch) *
                                                                        playerObject.PhysicsBody.Orientation, shottyStart, damageAmount);

                // Only rotations touch the unit start vector, so it stays unit length and every
                // missile moves at 50 units per second.
                missileObject.PhysicsBody.Velocity = 50f * shottyVelocityNormal;
                // With gravity off, each missile flies in a straight line from its launch
                // velocity.
                missileObject.PhysicsBody.ApplyGravity = false;
                missileObject.PhysicsBody.Mass = 0.001f;

                G.game.Components.Add(missileObject);


                // Go right
                shottyVelocityNormal = Vector3.Transform(shottyVelocityNormal, Matrix.CreateRotationY(0.1f));

                // Each later shot rotates the previous direction about world Y rather than the
                // first one. The yaw offsets run 0, +0.1, +0.2, then -0.2, then -0.1 radians,
                // which gives a fan of five.
                shottyStart = playerObject.PhysicsBody.Position + shottyVelocityNormal
                                + 1.2f * Vector3.Up;

                missileObject = new MissileObject(playerObject.owner, G.game, G.sphere,
                                                                           new Vector3(0.5f, 0.5f, 0.5f),
                                                                           Matrix.Identity, shottyStart, damageAmount);

                missileObject.PhysicsBody.Velocity = 50f * shottyVelocityNormal;
                missileObject.PhysicsBody.ApplyGravity = false;
                missileObject.PhysicsBody.Mass = 0.001f;

                G.game.Components.Add(missileObject);

                // go some more right
                shottyVelocityNormal = Vector3.Transform(shottyVelocityNormal, Matrix.CreateRotationY(0.1f));

                shottyStart = playerObject.PhysicsBody.Position + shottyVelocityNormal
                                + 1.2f * Vector3.Up;

                missileObject = new MissileObject(playerObject.owner, G.game, G.sphere,
                                                                           new Vector3(0.5f, 0.5f, 0.5f),
                                                                           Matrix.Identity, shottyStart, damageAmount);

                missileObject.PhysicsBody.Velocity = 50f * shottyVelocityNormal;
                missileObject.PhysicsBody.ApplyGravity = false;
                missileObject.PhysicsBody.Mass = 0.001f;

                G.game.Components.Add(missileObject);


                // Go left,and someMore left
                shottyVelocityNormal = Vector3.Transform(shottyVelocityNormal, Matrix.CreateRotationY(-0.4f));

                // Turning back by 0.4 from +0.2 lands at -0.2, on the far side of the centre shot.
                shottyStart = playerObject.PhysicsBody.Position + shottyVelocityNormal
                                + 1.2f * Vector3.Up;


                missileObject = new MissileObject(playerObject.owner, G.game, G.sphere,
                                                                           new Vector3(0.5f, 0.5f, 0.5f),
                                                                           Matrix.Identity, shottyStart, damageAmount);

                missileObject.PhysicsBody.Velocity = 50f * shottyVelocityNormal;
                missileObject.PhysicsBody.ApplyGravity = false;
                missileObject.PhysicsBody.Mass = 0.001f;

                G.game.Components.Add(missileObject);

                // and back good.
                shottyVelocityNormal = Vector3.Transform(shottyVelocityNormal, Matrix.CreateRotationY(0.1f));

                shottyStart = playerObject.PhysicsBody.Position + shottyVelocityNormal
                                 + 1.2f * Vector3.Up;

                missileObject = new MissileObject(playerObject.owner, G.game, G.sphere,
                                                                           new Vector3(0.5f, 0.5f, 0.5f),
                                                                           Matrix.Identity, shottyStart, damageAmount);

                missileObject.PhysicsBody.Velocity = 50f * shottyVelocityNormal;
                missileObject.PhysicsBody.ApplyGravity = false;
                missileObject.PhysicsBody.Mass = 0.001f;

                G.game.Components.Add(missileObject);


                // The cue plays once after all five missiles and is skipped when the name is null
                // or empty.
                if (!String.IsNullOrEmpty(fireCueName))
                    owner.World.AudioManager.PlayFire(fireCueName);

            }
        }


        public override void DropMe(PlayerObject playerObject)
        {
            // The crate appears one unit up and two units along the player's local +Z, with both
            // offsets turned by the body orientation.
            PickUpObject rocketCrate = new PickUpObject(G.game, playerObject.PhysicsBody.Position + Vector3.Transform(new Vector3(0f,1f, 2f), playerObject.PhysicsBody.Orientation),
                G.weaponModels[4], G.weaponChoices.clusterBomb);
            // The launch velocity is local (0, 6, 9), turned by the same orientation as the spawn
            // offset.
            rocketCrate.PhysicsBody.Velocity = Vector3.Transform(new Vector3(0f, 5+1f, 5+4f), playerObject.PhysicsBody.Orientation);

            G.game.Components.Add(rocketCrate);
        }

    }
}
