/*
 * Creates an infinite upward-facing ground plane at distance d for the physics world, with an
 * identity world matrix. On each update it also adds the level's models to the shared draw list.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using JigLibX.Geometry;
using JigLibX.Collision;
using JigLibX.Physics;

namespace Aoob2
{
    /// <summary>
    /// This is a game component that implements IUpdateable.
    /// </summary>
    public class PlaneObject : PhysicObject
    {
        public PlaneObject(Game game, Model model, float d)
            : base(game, null)
        {
            this.body = new Body();
            // The skin has no owning body, so the plane never moves; it is registered directly
            // with the current collision system.
            collision = new CollisionSkin(null);
            collision.AddPrimitive(               
               new JigLibX.Geometry.Plane(Vector3.Up, d), new MaterialProperties(0.2f, 0.7f, 0.6f));            
            
            
            PhysicsSystem.CurrentPhysicsSystem.CollisionSystem.AddCollisionSkin(this.collision);
        }

        public override Matrix WorldMatrix
        {
            get { return Matrix.Identity; }
        }

        public override void Update(GameTime gameTime)
        {
            // On every update, each level model is appended to G.positionedModels.
            foreach (G.PositionedModel g in G.levelModel)
                G.positionedModels.Add(g);
            base.Update(gameTime);
        }
    }
}
