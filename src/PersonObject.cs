/*
 * A person in the physics world that cycles through animation frames and dies in a spray of blood
 * and flesh chunks when a zombie touches it or it drops below height 1.2. The constructor builds
 * an immovable box body, and Update advances the frame, then scans collisions. On death it
 * disables the body, leaves the game components and lowers the shared count. WorldMatrix places
 * the current frame model.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using JigLibX.Collision;
using JigLibX.Physics;
using JigLibX.Geometry;
using JigLibX.Math;

namespace Aoob2
{
    public class PersonObject : PhysicObject
    {
        protected const int liklyNotToJump = 1000;
        protected const float rotationRadiansPerSecond = 0.006f;
        protected Vector3 backwardVector = new Vector3(0, 0, 1);
        protected int recentlyAttacked;
        protected int recentlyJumped;
        protected Vector3 downComponent;

        protected float rotation;
        protected int currentFrame = 0;
        protected float timeSinceLastFrame = 0;
        protected float millisecondsPerFrame = 50;
        protected int target;
        protected int damage;
        /// <summary>
        /// Number of live persons: each constructor adds one and each death removes one.
        /// </summary>
        public static int count;
        public PersonObject(Game game, Model model, Vector3 sideLengths,
            Matrix orientation, Vector3 position)
            : base(game, model)
        {
            body = new Body();
            body.owner = this;

            collision = new CollisionSkin(body);
            // The box corner sits at (-x/2, 0, -z/2), so it is centred on X and Z and rises from
            // the origin; multiplying by Vector3.Up adds 1.5 to height only, so sides (1,2,1) give
            // a (1,3.5,1) box.
            collision.AddPrimitive(new Box(
                new Vector3(-.5f * sideLengths.X, 0, -.5f * sideLengths.Z),
                orientation, sideLengths + new Vector3(1.5f, 1.5f, 1.5f) * Vector3.Up), 
                new MaterialProperties(0.8f, 0.8f, 0.7f));

            body.CollisionSkin = collision;

            Vector3 com = SetMass(1);

            body.MoveTo(position, Matrix.Identity);

            // Moves the skin by minus the centre of mass that SetMass returned; the mass itself is
            // overwritten with 5 a few lines later.
            collision.ApplyLocalTransform(new Transform(-com, Matrix.Identity));
            body.EnableBody();
            body.Immovable = true;
            this.scale = sideLengths;
            this.PhysicsBody.Mass = 5;
            modelTexture = modelTexture;
            count++;
        }
        public override void Update(GameTime gameTime)
        {
            this.timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;

            // Frames advance once more than 50 ms have built up, and the leftover is dropped: at
            // 16 ms per tick the sum goes 16, 32, 48, 64, so every fourth tick shows the next
            // model, wrapping to 0 after the last of G.personModels.
            if (timeSinceLastFrame > millisecondsPerFrame)
            {
                currentFrame++;
                if (currentFrame >= G.personModels.Count)
                    currentFrame = 0;
                timeSinceLastFrame = 0;
            }
            foreach (CollisionInfo info in collision.Collisions)
            {
                // Contacts whose second skin or either owner is missing are skipped, since
                // otherSkin.Owner is read below.
                if (info.SkinInfo.Skin1 != null && info.SkinInfo.Skin1.Owner != null && info.SkinInfo.Skin0.Owner != null)
                {
                    // Whichever skin is not this person's is the one it touched.
                    if (info.SkinInfo.Skin1 == this.PhysicsSkin)
                        this.otherSkin = info.SkinInfo.Skin0;
                    else
                        this.otherSkin = info.SkinInfo.Skin1;

                    if (otherSkin.Owner.owner is ZombieObject)
                    {
                        // On death by zombie, the body stops simulating, the object leaves the
                        // component list and count drops by one, before the effects spawn at its
                        // last position.
                        PhysicsBody.DisableBody();
                        G.game.Components.Remove(this);
                        PersonObject.count--;

                        // make a bunch of blood particles
                        for (int i = 0; i < 10; i++)
                        {
                            G.bloodParticles.AddParticle(PhysicsBody.Position, 
                                PhysicsBody.Velocity / 2);
                        }

                        // and a bunch of flesh chunks
                        int randomNumber = G.random.Next(0, 10);
                        if (randomNumber < 12)
                            for (int i = 0; i < G.chunkModels.Count; i++)
                            {
                                // Chunk models are taken in turn from a random start, so with 5
                                // models and randomNumber 3 the order is 3, 4, 0, 1, 2, and each
                                // model is used once.
                                ChunkObject chunk = new ChunkObject(
                                    G.game, G.chunkModels[(randomNumber + i) % G.chunkModels.Count],
                                    new Vector3(0.35f, 0.35f, 0.35f), Matrix.Identity,
                                    this.PhysicsBody.Position);
                                // About one chunk in ten flies at twice the vector to the camera
                                // raised by 2, plus 5 × (1 − i) along Left. The rest get random X
                                // and Z in -25..24 and Y in 0..29.
                                if (G.random.Next(0, 10) < 1)
                                    chunk.PhysicsBody.Velocity = 5 * Vector3.Left * (1 - i) + 2*(G.camera.Position - this.PhysicsBody.Position + 2 * Vector3.Up);
                                else
                                    chunk.PhysicsBody.Velocity = new Vector3(
                                        G.random.Next(0, 50) - 25, G.random.Next(0, 30), G.random.Next(0, 50) - 25);
                                chunk.PhysicsBody.AngularVelocity = new Vector3(
                                    2, 2, 10);
                                G.game.Components.Add(chunk);
                            }
                        // Returning here skips the frame model swap and base.Update for the
                        // removed person.
                        return;
                    }
                }
            }
            // Falling below Y 1.2 kills the person the same way, but without returning, so the
            // model swap and base update still run this tick.
            if (PhysicsBody.Position.Y < 1.2f)
            {
                G.game.Components.Remove(this);
                PhysicsBody.DisableBody();
                PersonObject.count--;

                // make a bunch of blood particles
                for (int i = 0; i < 10; i++)
                {
                    G.bloodParticles.AddParticle(PhysicsBody.Position,
                        PhysicsBody.Velocity / 2);
                }

                // and a bunch of flesh chunks
                int randomNumber = G.random.Next(0, 10);
                if (randomNumber < 12)
                    for (int i = 0; i < G.chunkModels.Count; i++)
                    {
                        ChunkObject chunk = new ChunkObject(
                            G.game, G.chunkModels[(randomNumber + i) % G.chunkModels.Count],
                            new Vector3(0.35f, 0.35f, 0.35f), Matrix.Identity,
                            this.PhysicsBody.Position);
                        if (G.random.Next(0, 10) < 1)
                            chunk.PhysicsBody.Velocity = 5 * Vector3.Left * (1 - i) + 2 * (G.camera.Position - this.PhysicsBody.Position + 2 * Vector3.Up);
                        else
                            chunk.PhysicsBody.Velocity = new Vector3(
                                G.random.Next(0, 50) - 25, G.random.Next(0, 30), G.random.Next(0, 50) - 25);
                        chunk.PhysicsBody.AngularVelocity = new Vector3(
                            2, 2, 10);
                        G.game.Components.Add(chunk);
                    }
            }
            model = G.personModels[currentFrame];
            base.Update(gameTime);
        }

        public override Matrix WorldMatrix
        {
            get
            {
                // Scale is applied first, then orientation, then translation, matching XNA's
                // row-vector order.
                return Matrix.CreateScale(scale) * body.Orientation *
                    Matrix.CreateTranslation(body.Position);
            }
        }
    }
}
