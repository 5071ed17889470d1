using Microsoft.Xna.Framework;

namespace Aoob2
{
    /// <summary>
    /// Something that lives in a World and is updated by it every frame. An actor starts dead:
    /// it is only brought into play by Spawn.
    /// </summary>
    public abstract class Actor
    {
        protected World world;
        public float life;
        protected bool dead = true;
        protected float rotation;
        protected Vector2 velocity;
        protected float radius;
        protected float mass;
        protected Color color = Color.White;

        protected Actor(World world)
        {
            this.world = world;
        }

        public World World
        {
            get { return world; }
        }

        public bool Dead
        {
            get { return dead; }
            set { dead = value; }
        }

        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public Color Color
        {
            get { return color; }
        }

        /// <summary>
        /// Called by the World once per frame with the elapsed time.
        /// </summary>
        public virtual void Update(float elapsedTime)
        {
        }

        /// <summary>
        /// Takes the damage from life and dies once life drops below 0. Returns whether the hit
        /// was taken.
        /// </summary>
        public virtual bool Damage(float damageAmount)
        {
            life -= damageAmount;
            if (life < 0)
                Die();
            return true;
        }

        public virtual void Die()
        {
            dead = true;
        }

        public virtual void Spawn(bool findSpawnPoint)
        {
            dead = false;
        }
    }
}
