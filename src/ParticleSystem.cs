using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace Aoob2
{
    /// <summary>
    /// Draws up to MaxParticles particles of one kind, each a textured quad that the particle
    /// effect moves, turns, grows and fades on the graphics card from its birth time. Particles
    /// live in a ring: new ones go in after the newest, the oldest retire once their duration is
    /// over, and a particle added while the ring is full is dropped.
    /// </summary>
    public abstract class ParticleSystem : DrawableGameComponent
    {
        ParticleSettings settings = new ParticleSettings();
        ContentManager content;
        Effect effect;
        ParticleVertex[] vertices;
        short[] indices;
        Random random = new Random();

        /// <summary>
        /// The ring of live particles: the oldest is at first, and count follow it.
        /// </summary>
        int first;
        internal int count;
        float currentTime;

        protected ParticleSystem(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;
        }

        /// <summary>
        /// Each kind of particle sets its texture, numbers and colours here.
        /// </summary>
        protected abstract void InitializeSettings(ParticleSettings settings);

        public override void Initialize()
        {
            InitializeSettings(settings);

            vertices = new ParticleVertex[settings.MaxParticles * 4];
            indices = new short[settings.MaxParticles * 6];
            for (int i = 0; i < settings.MaxParticles; i++)
            {
                for (int corner = 0; corner < 4; corner++)
                    vertices[i * 4 + corner].Corner = new Short2(corner == 1 || corner == 2 ? 1 : -1, corner < 2 ? -1 : 1);

                indices[i * 6 + 0] = (short)(i * 4 + 0);
                indices[i * 6 + 1] = (short)(i * 4 + 1);
                indices[i * 6 + 2] = (short)(i * 4 + 2);
                indices[i * 6 + 3] = (short)(i * 4 + 0);
                indices[i * 6 + 4] = (short)(i * 4 + 2);
                indices[i * 6 + 5] = (short)(i * 4 + 3);
            }
            base.Initialize();
        }

        protected override void LoadContent()
        {
            effect = content.Load<Effect>("Effects/ParticleEffect").Clone();
            EffectParameterCollection parameters = effect.Parameters;
            parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            parameters["Gravity"].SetValue(settings.Gravity);
            parameters["EndVelocity"].SetValue(settings.EndVelocity);
            parameters["MinColor"].SetValue(settings.MinColor.ToVector4());
            parameters["MaxColor"].SetValue(settings.MaxColor.ToVector4());
            parameters["RotateSpeed"].SetValue(new Vector2(settings.MinRotateSpeed, settings.MaxRotateSpeed));
            parameters["StartSize"].SetValue(new Vector2(settings.MinStartSize, settings.MaxStartSize));
            parameters["EndSize"].SetValue(new Vector2(settings.MinEndSize, settings.MaxEndSize));
            parameters["Texture"].SetValue(content.Load<Texture2D>(settings.TextureName));
        }

        /// <summary>
        /// Moves the clock on and retires the particles whose longest possible life is over.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            float lifetime = (float)settings.Duration.TotalSeconds * (1 + settings.DurationRandomness);
            while (count > 0 && currentTime - vertices[first * 4].Time > lifetime)
            {
                first = (first + 1) % settings.MaxParticles;
                count--;
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Adds one particle at position. Its velocity is the emitter's velocity, scaled by
        /// EmitterVelocitySensitivity, plus a random horizontal push in a random direction and a
        /// random vertical one. When the ring is full the particle is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (count == settings.MaxParticles)
                return;

            velocity *= settings.EmitterVelocitySensitivity;
            float horizontalVelocity = MathHelper.Lerp(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity, (float)random.NextDouble());
            double horizontalAngle = random.NextDouble() * MathHelper.TwoPi;
            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);
            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity, settings.MaxVerticalVelocity, (float)random.NextDouble());

            Color randomValues = new Color((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256));

            int particle = (first + count) % settings.MaxParticles;
            for (int i = particle * 4; i < particle * 4 + 4; i++)
            {
                vertices[i].Position = position;
                vertices[i].Velocity = velocity;
                vertices[i].Random = randomValues;
                vertices[i].Time = currentTime;
            }
            count++;
        }

        public void SetCamera(Matrix view, Matrix projection)
        {
            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);
        }

        /// <summary>
        /// Draws the live particles with the settings' blend state, reading but not writing depth,
        /// so they show in front of and behind the models already drawn.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (count == 0)
                return;

            GraphicsDevice device = GraphicsDevice;
            effect.Parameters["ViewportScale"].SetValue(new Vector2(0.5f / device.Viewport.AspectRatio, -0.5f));
            effect.Parameters["CurrentTime"].SetValue(currentTime);
            device.BlendState = settings.BlendState;
            device.DepthStencilState = DepthStencilState.DepthRead;

            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                // The ring may wrap past the end of the array: then the newest particles are drawn
                // from its start.
                int end = Math.Min(first + count, settings.MaxParticles);
                DrawParticles(first, end - first);
                if (first + count > settings.MaxParticles)
                    DrawParticles(0, first + count - settings.MaxParticles);
            }
            device.DepthStencilState = DepthStencilState.Default;
            device.BlendState = BlendState.Opaque;
        }

        void DrawParticles(int start, int particles)
        {
            GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, start * 4, particles * 4,
                indices, 0, particles * 2, ParticleVertex.VertexDeclaration);
        }
    }
}
