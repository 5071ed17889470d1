#region Using Statements
using JigLibX.Geometry;
using JigLibX.Collision;
using JigLibX.Physics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Aoob2 {
    /// <summary>
    /// Subclasses must create body and collision before SetMass, Update, WorldMatrix or
    /// DrawCollisionSkin run, since all of them dereference these fields.
    /// </summary>
    public abstract class PhysicObject: GameComponent {
        protected int condition=5000;

        public int Condition {
            get {
                return condition;
            }
            set {
                condition = value;
            }
        }

        public int CollisionCount {
            get {
                return collision.Collisions.Count;
            }
        }

        protected CollisionSkin otherSkin;

        protected Vector3 scale=Vector3.One;

        public Microsoft.Xna.Framework.Graphics.Model Model {
            get { return model; }
            set { model = value; }
        }

        public virtual Matrix WorldMatrix {
            get {
                // The translation comes before the scale, so the drop is scaled as well: with
                // scale.Y = 2 the model sits 1.5 units lower.
                return Matrix.CreateTranslation(0.75f*Vector3.Down) * // so the models stand on the ground
                    Matrix.CreateScale(scale) *
                    body.Orientation *
                    Matrix.CreateTranslation(body.Position);
            }
        }

        public override void Update( GameTime gameTime ) {
            if (model != null) {
                // A new PositionedModel is queued every frame. Setting model to null is enough to
                // keep the object from being drawn.
                pm = new G.PositionedModel(model, WorldMatrix, modelTexture);
                G.positionedModels.Add(pm);
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Runs the base update without queueing a model for drawing.
        /// </summary>
        public void QuickUpdate( GameTime gameTime ) { base.Update(gameTime); }

        protected JigLibX.Physics.Body body;
        public CollisionSkin collision;

        public Body PhysicsBody { get { return body; } }
        public CollisionSkin PhysicsSkin { get { return collision; } }

        public Texture2D modelTexture;
        protected Model model;
        protected Matrix worldMatrix;
        protected Vector3 color;
        protected Matrix[] boneTransforms;
        protected int boneCount;

        public G.PositionedModel pm;

        protected static System.Random random=new System.Random();

        public PhysicObject( Game game, Model model ): base(game) {
            this.model=model;
            // Each channel is 0..254, so after dividing by 255 the colour lies in 0..~0.996.
            color=new Vector3((float)random.Next(255),(float)random.Next(255),(float)random.Next(255));
            color/=255f; //normalize
        }

        /* Common tasks in both child objects are setting 
         * the mass and inertia matrix - return the 
         * other transform. It is still useful to move 
         * this body within the world coordinates. Then the
         * skin is moved to the center of mass. Rendering 
         * still uses the skin.Collisions.GetTransform() matrix. 
         */
        protected Vector3 SetMass( float mass ) {
            // The mass argument is a density, so the real mass depends on the skin's volume.
            // body.Mass receives that computed mass, not the argument.
            JigLibX.Geometry.PrimitiveProperties primitiveProperties = new JigLibX.Geometry.PrimitiveProperties(
                JigLibX.Geometry.PrimitiveProperties.MassDistributionEnum.Solid, 
                JigLibX.Geometry.PrimitiveProperties.MassTypeEnum.Density, mass);

            float computedMass; Vector3 com; Matrix it, itCoM;
            // The skin must already hold its primitives here, or the mass and centre of mass come
            // from an empty skin.
            collision.GetMassProperties(primitiveProperties, out computedMass, out com, out it, out itCoM);

            body.BodyInertia = itCoM;
            body.Mass = computedMass;

            // if you subtract com from the skin, the body 
            // will rotate relative to the object's original centerOfMass
            return com;
        }

        #region Debug Methods

        // shows a wireframe of the collisionSkin
        protected VertexPositionColor[] wf;

        public virtual void DrawCollisionSkin() {
            wf = collision.GetLocalSkinWireframe();
            if(body.CollisionSkin != null)
                body.TransformWireframe(wf);
            G.debugDrawer.DrawShape(wf);
        }

        #endregion

    }
}
