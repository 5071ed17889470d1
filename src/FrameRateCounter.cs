using System;
using Microsoft.Xna.Framework;

namespace Aoob2
{
    /// <summary>
    /// Counts the frames drawn in each second of game time.
    /// </summary>
    public class FrameRateCounter : DrawableGameComponent
    {
        int frameCounter;
        TimeSpan elapsedTime = TimeSpan.Zero;

        public FrameRateCounter(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// The frames drawn during the last whole second.
        /// </summary>
        public int FrameRate { get; private set; }

        public override void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;
            if (elapsedTime >= TimeSpan.FromSeconds(1))
            {
                elapsedTime -= TimeSpan.FromSeconds(1);
                FrameRate = frameCounter;
                frameCounter = 0;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            frameCounter++;
        }
    }
}
