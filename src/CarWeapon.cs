/*
 * Serves as the base for weapons mounted on a car. It holds the firing cooldown, the turret's yaw
 * and the model drawn with the car. UpdateWorld places that model at a fixed mount point on the
 * car's roof, and subclasses supply the Fire and Update behaviour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Aoob2
{
    class CarWeapon
    {
        protected G.PositionedModel pm;

        /// <summary>
        /// Yaw of the turret in radians, relative to the car.
        /// </summary>
        protected float rotation = 0f;
        protected CarObject carObject;
        protected float timeToNextFire;
        protected Vector2 direction = Vector2.Zero;
        protected float fireDelay = 0.25f;
        protected int damageAmount = 1000;

        public CarWeapon(CarObject carObject)
        {
            this.carObject = carObject;

            this.pm = new G.PositionedModel(G.gatlingModel, Matrix.Identity);
        }

        /// <summary>
        /// The base weapon does nothing; subclasses override it to aim and fire.
        /// </summary>
        public virtual void Fire(Vector2 rightStick)
        {

        }

        public virtual void Update(float elapsedTime)
        {
        }

        protected void UpdateWorld()
        {
            // The model is yawed, moved to the mount point (-0.75, 2.25, 0) in car space, then
            // turned and moved with the car body.
            pm.world = Matrix.CreateRotationY(rotation) * Matrix.CreateTranslation(new Vector3(-0.75f, 2.25f, 0f)) * carObject.PhysicsBody.Orientation * Matrix.CreateTranslation(carObject.PhysicsBody.Position);
        }
    }
}
