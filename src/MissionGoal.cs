/*
 * A game component that marks a goal point. Each Update adds its model, already translated to the
 * goal position, to the shared G.positionedModels list. CheckGoal reports whether a given position
 * lies within the goal radius.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
    class MissionGoal : GameComponent
    {
        Vector3 position;
        G.PositionedModel pm;
        private bool endOnMissionComplete;

        public bool EndOnMissionComplete
        {
            get { return endOnMissionComplete; }
        }

        /// <summary>
        /// Distance in world units within which CheckGoal counts a position as reaching the goal.
        /// </summary>
        int radius = 4;


        public MissionGoal(Model model, Vector3 position, bool endOnMissionComplete) : base(G.game)
        {
            this.position = position;
            this.pm = new G.PositionedModel(model, Matrix.CreateTranslation(position));
            this.endOnMissionComplete = endOnMissionComplete;
        }

        public override void Update(GameTime gameTime)
        {
            
            G.positionedModels.Add(pm);

            base.Update(gameTime);
        }

        public bool CheckGoal(Vector3 position)
        {
            // The comparison is strict: with radius 4, an offset of (4,0,0) returns false and
            // (3.9,0,0) returns true.
            if ((this.position - position).Length() < radius)
            {
                return true;
            }
            return false;
        }
    }
}
