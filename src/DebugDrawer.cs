/*
 * Accumulates debug line shapes into one vertex list and draws that list as a single line strip
 * using the camera's view and projection. Callers add shapes through the DrawShape overloads
 * during the frame. Draw renders the list and then clears it, so shapes must be submitted again
 * every frame. Between consecutive shapes, a pair of zero-alpha black vertices bridges the last
 * point of one shape to the first of the next.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;
using JigLibX.Vehicles;
using JigLibX.Utils;




namespace Aoob2
{
    /// <summary>
    /// Collects line vertices from DrawShape calls during a frame and draws them as one line strip,
    /// then empties the buffer.
    /// </summary>
    public class DebugDrawer : DrawableGameComponent
    {
        private BasicEffect basicEffect;
        /// <summary>
        /// Every vertex submitted since the last draw, with shapes joined end to end.
        /// </summary>
        private List<VertexPositionColor> vertexData;
        
        public DebugDrawer(Game game) : base(game)
        {
            vertexData = new List<VertexPositionColor>();
        }

        protected override void LoadContent()
        {


            base.LoadContent();
        }

        public override void Initialize()
        {
            base.Initialize();

            // Create and sets up the effect 
            basicEffect = new BasicEffect(GraphicsDevice);

            
        }

        public override void Draw(GameTime gameTime)
        {
            // Nothing is drawn when no vertices are queued or the component is disabled.
            if (vertexData.Count == 0 || !Enabled)
            {
                return;
            }

             // Get the camera settings 
            basicEffect.AmbientLightColor = Vector3.One;
           
            basicEffect.View = G.camera.View;
            basicEffect.Projection = G.camera.Projection;
            basicEffect.VertexColorEnabled = true;
            foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
            {
                pass.Apply(); 
               
                // The shapes are joined into one strip, so Count-1 lines.
                GraphicsDevice.DrawUserPrimitives( 
                    PrimitiveType.LineStrip, 
                    vertexData.ToArray(), 
                    0, 
                    vertexData.Count-1);
            }
            // Clearing here makes each frame's drawing hold only that frame's shapes.
            vertexData.Clear();
            base.Draw(gameTime);
        }

        public void DrawShape(List<Vector3> shape, Color color)
        {
            // Add a null jump 
            if (vertexData.Count > 0)
            {
                // A 3-point shape followed by a 2-point shape makes 3 + 2 + 2 = 7 vertices, drawn
                // as 6 segments. The two extra vertices repeat the first shape's last point and
                // the second shape's first point with zero alpha.
                Vector3 lastV = vertexData[vertexData.Count - 1].Position;
                vertexData.Add( 
                    new VertexPositionColor(lastV, new Color(0, 0, 0, 0)));
                vertexData.Add( 
                    new VertexPositionColor(shape[0], new Color(0, 0, 0, 0)));
            }

            foreach (Vector3 v in shape)
            {
                vertexData.Add(new VertexPositionColor(v, color));
            }
        }
        public void DrawShape(List<Vector3> shape, Color color, bool closed)
        {

            DrawShape(shape, color);

            // Re-adding the first point closes the outline; shape must hold at least one point
            // since shape[0] is read.
            Vector3 firstV = shape[0];

            vertexData.Add(new VertexPositionColor(firstV, color));
        }
        
        
        public void DrawShape(List<VertexPositionColor> shape)
        {
            // Add a null jump 
            if (vertexData.Count > 0)
            {
                Vector3 lastV = vertexData[vertexData.Count - 1].Position;
                vertexData.Add(new VertexPositionColor(lastV, new Color(0, 0, 0, 0)));
                vertexData.Add(new VertexPositionColor(shape[0].Position, new Color(0, 0, 0, 0)));
            }

            foreach (VertexPositionColor v in shape)
            {
                vertexData.Add(v);
            }
        }

        /// <summary>
        /// Same joining as the List overload, taking an array.
        /// </summary>
        public void DrawShape(VertexPositionColor[] shape)
        {
            // Add a null jump 
            if (vertexData.Count > 0)
            {
                Vector3 lastV = vertexData[vertexData.Count - 1].Position;
                vertexData.Add(new VertexPositionColor(lastV, new Color(0, 0, 0, 0)));
                vertexData.Add(new VertexPositionColor(shape[0].Position, new Color(0, 0, 0, 0)));
            }

            foreach (VertexPositionColor v in shape)
            {
                vertexData.Add(v);
            }
        }

        public void DrawShape(List<VertexPositionColor> shape, bool closed)
        {
            DrawShape(shape);
            // Repeats the first vertex, with its own colour, to close the loop.
            VertexPositionColor firstV = shape[0];
            vertexData.Add(firstV);
        }
    }
}
