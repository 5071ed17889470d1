using Microsoft.Xna.Framework.Content;

using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Physics;
using JigLibX.Math;
using JigLibX.Utils;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Aoob2
{
    /// <summary>
    /// A game component representing a heightmap.
    /// </summary>
    public class HeightmapObject : PhysicObject
    {
        Vector3 pos = Vector3.Zero;
        

        public HeightmapObject(Game game, Model model, Vector2 shift)
            : base(game, model)
        {
            // Create the rendering information for the model.
            pm = new G.PositionedModel(model, Matrix.Identity);

            // Create the physics body and collision skin.
            body = new Body();
            // The skin has no body, so the terrain is static collision only.
            collision = new CollisionSkin(null);

            // Extract the necessary heightmap data from the Tag property.
            HeightMapInfo info = model.Tag as HeightMapInfo;
            Array2D heights = new Array2D(info.heights.GetLength(0), info.heights.GetLength(1));
            for (int i = 0; i < info.heights.GetLength(0); i++)
            {
                for (int j = 0; j < info.heights.GetLength(1); j++)
                {
                    // Heights are multiplied by the same terrainScale that is used as grid spacing
                    // below. A stored height of 2 with a scale of 4 becomes 8.
                    heights.SetAt(i, j, info.heights[i, j] * info.terrainScale);
                }
            }
            body.MoveTo(new Vector3(shift.X, 0.0f, shift.Y), Matrix.Identity);
            // The grid origin is placed at shift, and the spacing is terrainScale along both X and
            // Z.
            collision.AddPrimitive(new Heightmap(heights, shift.X, shift.Y, info.terrainScale, info.terrainScale),
                new MaterialProperties(0.7f, 0.7f, 0.6f));

            // Make sure the physics engine is aware of this object's existence.
            PhysicsSystem.CurrentPhysicsSystem.CollisionSystem.AddCollisionSkin(collision);
        }

        
        public override Matrix WorldMatrix
        {
            get { return Matrix.Identity; }
        }

        public override void Update(GameTime gameTime)
        {
            // On every Update, all level models are queued for drawing again.
            foreach (G.PositionedModel pm in G.levelModel)
            {
                G.positionedModels.Add(pm);
            }
            base.Update(gameTime);
        }


    }
}
