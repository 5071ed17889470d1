/*
 * Keeps a named, counted stock of one block model for a ship. Each Place call spends one unit and
 * adds an immovable, double-scaled solid at the given position to the game components. The count
 * starts at 40 and can be read or set through Qty, and ToString returns the name.
 * BlockFortification adds nothing to the base.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
    public class Fortification
    {
        protected Ship owner;
        protected Model model;
        protected int qty;
        protected string name;

        public Fortification(Ship owner, Model model, string name)
        { 
            this.owner = owner;
            this.model = model;
            this.name = name;
            qty = 40;
        }

        public virtual void Place(Vector3 Position)
        {
            qty--;

            SolidObject blockFortification = new SolidObject(G.game, model, new Vector3(2f, 2f, 2f),
                                            Matrix.Identity, Position);


            // Immovable keeps the physics engine from moving the block when other bodies collide
            // with it.
            blockFortification.PhysicsBody.Immovable = true;

            G.game.Components.Add(blockFortification);
        }

        public override string ToString()
        {
            return name;
        }

        public Model Model
        {
            get { return model; }
        }

        public int Qty
        {
            get { return qty; }
            set { qty = value; }
        }
    }

    public class BlockFortification : Fortification
    {
        public BlockFortification(Ship owner, Model model, string name) : base(owner, model,name)
        {
            
        }

    }
}
