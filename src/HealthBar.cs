/*
 * Draws a health bar, a strip of hearts for lives left and a weapon icon, all cut from one texture
 * and drawn in a single Begin/End pass of its own SpriteBatch. Update turns life and lives into
 * the fill's horizontal scale, the heart strip's width and the fill color. Draw only reads those
 * fields, so new values show only after Update has run.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
namespace Aoob2 {
    public class HealthBar {
        private Texture2D tex;
        private Vector2 pos;
        private SpriteBatch spriteBatch;
        private Rectangle sourceFrame;
        private Rectangle sourceFill;
        private Rectangle heartSource;
        public Vector2 frameWidth;
        public Vector2 fillWidth;
        public Vector2 heartFrame;
        public Vector2 offset;
        /// <summary>
        /// Moves the whole group 24 pixels below the position given to Draw.
        /// </summary>
        Vector2 downShift = new Vector2(0, 24);
        Color color;
        public void ChangeColor(Color color) {
            this.color = color;
        }
        public HealthBar(Game game) {
            this.pos = new Vector2(20, 20);
            this.tex = game.Content.Load<Texture2D>("hbar");
            this.spriteBatch = new SpriteBatch(G.screenManager.GraphicsDevice);
            this.sourceFrame = new Rectangle(0, 0, 64, 16);
            this.sourceFill = new Rectangle(64, 0, 64, 16);
            this.frameWidth = new Vector2(2, 1.0f);
            this.fillWidth = new Vector2(2, 1.0f);
            this.heartFrame = new Vector2(4, 1.0f);
            this.heartSource = new Rectangle(0, 16, 64,32);
            color = Color.Green;
        }
        /// <summary>
        /// With pos (100,100), the frame and fill land at (100,124), hearts at (100,142) and the
        /// weapon icon at (28,78). The fill is drawn second so it covers the frame.
        /// </summary>
        public void Draw(Vector2 pos, Rectangle weaponRectangle) {
            pos += downShift;
            this.spriteBatch.Begin();
            this.spriteBatch.Draw(tex, pos, sourceFrame, Color.White,0, Vector2.Zero,frameWidth, SpriteEffects.None, 1);
            this.spriteBatch.Draw(tex, pos, sourceFill, color,0, Vector2.Zero, fillWidth, SpriteEffects.None, 1);
            pos.Y += 18;
            this.spriteBatch.Draw(tex, pos, heartSource, Color.Red);
            pos.Y -= 64;
            pos.X -= 72;
            this.spriteBatch.Draw(tex, pos, weaponRectangle, Color.White); 
            this.spriteBatch.End();
        }
        public void Update(float life, int lives) {
            // Each life after the first adds one 16-pixel heart: 3 lives give width 32, and 1 life
            // gives 0.
            heartSource.Width = (16) * (lives - 1);
            
            // Full life, 10000, fills the 128-pixel bar (scale 2); 5000 gives scale 1, 64 pixels.
            // Life above 10000 overflows the frame.
            fillWidth.X =  life / 5000;

            color = Color.Green;
            // Life 2000 gives scale 0.4, so the fill is yellow. Red starts below 1250 and green
            // from 2500.
            if(fillWidth.X < 0.25){
                color = Color.Red;
            } else if (fillWidth.X < 0.50) {
                color = Color.Yellow;
            } else {
                color = Color.Green;

            } 
        }
    }
}
