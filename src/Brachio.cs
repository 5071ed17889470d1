using System;
namespace Aoob2
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Basic animated model, animates a list of static models
    /// </summary>
    class Brachio : GameComponent
    {
        #region Members

        //List of models
        List<Model> models;

        //Index for the current model
        int currentFrame = 0;

        //Time between frames
        protected float millisecondsPerFrame = 50;

        //Position updates for each model
        Vector3 position = new Vector3(-140, 3.8f, -140);

        //Time since last frame, used for counting when to update to the next model
        float timeSinceLastFrame = 0;


        /// <summary>
        /// The four legs of a square route, walked in the order right, down, left, up.
        /// </summary>
        private enum BrachioState { right, down, left, up };

        //Current movement state for movement

        BrachioState state;

        float orientation;

        /// <summary>
        /// Counts the instances constructed so far. Only the first three get their own start corner
        /// and direction. Any later instance keeps the default start, the right state and
        /// orientation 0.
        /// </summary>
        public static int count;

        #endregion

        /// <summary>
        /// Main constructor
        /// </summary>
        /// <param name="game">Used for updating in the game loop</param>
        /// <param name="models">List of models, used for animation</param>
        public Brachio(Game game, List<Model> models)
            : base(game)
        {

            this.models = models;

            // Post-increment, so the first instance takes case 0.
            switch (count++)
            {
                case 0:
                    position = new Vector3(-140, 3.8f, -140);
                    state = BrachioState.right;
                    break;
                case 1:
                    position = new Vector3(140, 3.8f, 140);
                    state = BrachioState.left;
                    orientation = (float)Math.PI;
                    break;
                case 2:
                    position = new Vector3(-140, 3.8f, 0);
                    state = BrachioState.up;
                    orientation = (float)Math.PI / 2;
                    break;

            }

        }

        /// <summary>
        /// Used to update the animated model
        /// </summary>
        /// <param name="gameTime">Used to update the current model index every x milliseconds</param>
        public override void Update(GameTime gameTime)
        {
            // Milliseconds is only the millisecond component of the elapsed time (0–999),
            // truncated to whole milliseconds.
            timeSinceLastFrame += gameTime.ElapsedGameTime.Milliseconds;

            //Update the frame period
            if (timeSinceLastFrame > millisecondsPerFrame)
            {
                // Cycles through the models and wraps to the first after the last.
                if (++currentFrame >= models.Count)
                {
                    currentFrame = 0;
                }

                // Resetting to zero discards leftover time, so steps are at least 50 ms apart.
                // Each leg covers 280 units, which at 0.25 per step is 1120 steps, or at least 56
                // s.
                timeSinceLastFrame = 0;

                //update position of the model, (mmm hack)
                switch (state)
                {
                    case BrachioState.right:
                        position.X += 0.25f;

                        // The turn happens only after passing the edge, so each corner overshoots
                        // by up to 0.25.
                        if (position.X > 140)
                        {
                            state = BrachioState.down;
                            orientation = -(float)Math.PI / 2;
                        }
                        break;
                    case BrachioState.down:
                        position.Z += 0.25f;

                        if (position.Z > 140)
                        {
                            state = BrachioState.left;
                            orientation = (float)Math.PI;
                        }
                        break;
                    case BrachioState.left:
                        position.X -= 0.25f;

                        if (position.X < -140)
                        {
                            state = BrachioState.up;
                            orientation = (float)Math.PI / 2;
                        }
                        break;
                    case BrachioState.up:
                        position.Z -= 0.25f;

                        if (position.Z < -140)
                        {
                            state = BrachioState.right;
                            orientation = 0;
                        }
                        break;
                }
            }
            // Queued on every Update, not only on animation steps. The rotation is applied before
            // the translation, so the model turns in place.
            G.positionedModels.Add(new G.PositionedModel(models[currentFrame], Matrix.CreateRotationY(orientation) * Matrix.CreateTranslation(position)));



            base.Update(gameTime);
        }
    }
}
