/*
 * Drives the game's view and projection matrices from the players' positions. Each enabled Update
 * reads keyboard input, then builds the view in one of two ways. In first-person mode it sits
 * behind the first player object; otherwise it uses a target and an offset that track every entry
 * in G.playerObjects. The offset is stretched or shrunk gradually each frame, scaled by zoom and
 * capped, and the far plane follows its length. Any setter of a projection input rebuilds the
 * projection at once.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Aoob2
{
	public class Camera : GameComponent
	{
        private Matrix view;
        private Matrix projection;

        private int widthOver2;
        private int heightOver2;
        private float aspectRatio;

        /// <summary>
        /// Direction and distance from the target to the camera before zoom is applied; keys and
        /// UpdateView resize it every frame.
        /// </summary>
        public Vector3 offset = new Vector3(0, 20, 30);
        private Vector3 position = new Vector3(0, 50, 75);

        private float fieldOfView = MathHelper.PiOver4;
        private float nearPlaneDistance = 4.0f;
        private float farPlaneDistance = 1000f;

        public float cameraDistance = 14f;

        public Vector3 target = Vector3.Zero;

        bool toggleDebugDrawer;
        KeyboardState oldKeyboardState;

        public float zoom = 1.0f;

        float maxDistance;

        /// <summary>
        /// Offset length below which UpdateView lengthens the offset each frame.
        /// </summary>
        float minDistance = 200f;
        
        
        public Camera(Game game) : base(game)
        {
                     
            this.widthOver2 = game.Window.ClientBounds.Width / 2;
            this.heightOver2 = game.Window.ClientBounds.Height / 2;
            this.aspectRatio = (float)game.Window.ClientBounds.Width / (float)game.Window.ClientBounds.Height;

            UpdateProjection();

            Mouse.SetPosition(widthOver2, heightOver2);
         }

        public Matrix View
        {
            get 
	        {
                return view;
	        }
            
        }

        public Matrix Projection
        {
            get 
	        { 
		 
                return projection;
	        }
            set
            {
                projection = value;
            }
        }

        public Matrix ViewProjection
        {
            get 
	        { 
		 
                return view * projection;
	        }
        }

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public float FieldOfView
        {
            get { return fieldOfView; }
            set
            {
                fieldOfView = value;
                UpdateProjection();
            }
        }

        public float AspectRatio
        {
            get { return aspectRatio; }
            set
            {
                aspectRatio = value;
                UpdateProjection();
            }
        }

        public float NearPlaneDistance
        {
            get { return nearPlaneDistance; }
            set
            {
                nearPlaneDistance = value;
                UpdateProjection();
            }
        }

        public float FarPlaneDistance
        {
            get { return farPlaneDistance; }
            set
            {
                farPlaneDistance = value;
                UpdateProjection();
            }
        }

        public Vector3 Target
        {
            get { return target; }
            set { target = value; }
        }

        public override void Update(GameTime gameTime)
        {
            if (Enabled)
            {
                // TimeSpan ticks are 100 ns, so dividing by 10,000,000 gives seconds; at 60
                // updates per second the scaled amount passed on is about 0.83.
                double deltaTime = gameTime.ElapsedGameTime.Ticks / 10000000.0;


                if (G.firstPerson)
                {
                    ProcessInput((float)deltaTime * 50.0f);
                    UpdateFPSView();
                }
                else
                {
                    ProcessInput((float)deltaTime*50.0f);

                    UpdateView();
                }
                base.Update(gameTime);
            }
        }

        private void ProcessInput(float amountOfMovement)
        {
            KeyboardState keyboardState = Keyboard.GetState();

            // Comparing with the previous state toggles only on the frame C goes down, not on
            // every frame it is held.
            if (keyboardState.IsKeyDown(Keys.C) && !oldKeyboardState.IsKeyDown(Keys.C))
            {
                if (toggleDebugDrawer)
                {
                    toggleDebugDrawer = false;
                }
                else
                {
                    toggleDebugDrawer = true;
                }
            }

            G.debugDrawer.Enabled = toggleDebugDrawer;
            
            if (keyboardState.IsKeyDown(Keys.S))
            {
                // S and W change the offset by 2% per frame while held, S moving the camera away
                // and W closer.
                offset *= 1.02f; 
            }
            if (keyboardState.IsKeyDown(Keys.W))
            {
                offset /= 1.02f; 
            }

            oldKeyboardState = keyboardState;
        }

        private void UpdateProjection()
        {
            projection = Matrix.CreatePerspectiveFieldOfView(
                       fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance);
        }

        /// <summary>
        /// Steps zoom by a factor of 0.75 and undoes any step that leaves roughly 1 to 10. Stepping
        /// in from zoom 1 gives 0.75, which is below 1 and is divided back to 1. Stepping out from
        /// 1 goes 1.33, 1.78 and so on up to 9.99, and the next step, 13.3, is undone.
        /// </summary>
        public void ChangeMinDistance(bool in_Out)
        {
            if (in_Out)
            {
                zoom *= .75f;
                if (zoom < 1.0f)
                {
                    zoom /= .75f;
                }
            }
            else
            {
                zoom /= .75f;
                if (zoom > 10.0f)
                {
                    zoom *= .75f;
                }
            }
        }

        private void UpdateView()
        {
            // Sentinels that any player coordinate within ±10000 replaces on the first comparison.
            float maxZ=-10000f;
            float minZ=10000f;
            float maxX=-10000f;
            float minX=10000f;

            target = Vector3.Zero;

            maxDistance = cameraDistance;

            if (G.playerObjects.Count > 1)
            {
                for (int i = 0; i < G.playerObjects.Count; i++)
                {
                    maxZ = Math.Max(G.playerObjects[i].PhysicsBody.Position.Z, maxZ);
                    minZ = Math.Min(G.playerObjects[i].PhysicsBody.Position.Z, minZ);

                    maxX = Math.Max(G.playerObjects[i].PhysicsBody.Position.X, maxX);
                    minX = Math.Min(G.playerObjects[i].PhysicsBody.Position.X, minX);
                }


                target = new Vector3((maxX + minX) / 2f, 0f, (maxZ + minZ) / 2f);

                for (int i = 0; i < G.playerObjects.Count; i++)
                {
                    // Z spread counts half as much as X spread. With players at x = 0 and x = 40
                    // and equal z, target.X is 20 and the largest gap is 20, above the default 14;
                    // doubling gives 40.
                    maxDistance = Math.Max(Math.Abs(G.playerObjects[i].PhysicsBody.Position.X - target.X), maxDistance);
                    maxDistance = Math.Max(.5f * Math.Abs(G.playerObjects[i].PhysicsBody.Position.Z - target.Z), maxDistance);
                }
                maxDistance *= 2f;
            }
            else if (G.playerObjects.Count == 1)
            {
                target = G.playerObjects[0].PhysicsBody.Position;
                maxDistance = cameraDistance;
            }

            // The offset eases toward range rather than jumping. It shrinks 0.2% per frame while
            // longer than 1.5 × maxDistance (60 in the example above), and grows by 1.002004,
            // about the reciprocal of 0.998, while shorter than minDistance.
            if (offset.Length() > maxDistance*1.5f)
            {
                offset *= .998f;
            }
            else if (offset.Length() < minDistance)
            {
                offset *= 1.002004f;
            }

            // Caps the camera's actual distance, offset length times zoom, at 200 while keeping
            // the direction.
            if (offset.Length()*zoom > 200f)
            {
                offset.Normalize();
                offset *= 200f/zoom;
            }

            if (G.playerObjects.Count > 1)
            {
                // Moves the look-at point to 15% of the Z span in from the largest Z; players
                // spanning z 0 to 100 give 85.
                target.Z = maxZ - .15f * (maxZ - minZ);
            }

            position =target + offset*zoom;

            // Far plane grows with the distance: offset length 36 at zoom 1 gives max(180, 120) =
            // 180.
            farPlaneDistance = zoom * Math.Max(5f * offset.Length(), 120f);
            UpdateProjection();

            view = Matrix.CreateLookAt(position, target, Vector3.Up);
        }

        private void UpdateFPSView()
        {
            nearPlaneDistance = 2f;
            farPlaneDistance = 200f;
            UpdateProjection();

            if (G.playerObjects.Count > 0)
            {
                // The eye sits 5 units up and 10 units along the rotated Forward from the player,
                // and looks at the point 10 units along the rotated Backward, so the line of sight
                // passes over the player. The turn angle is the owning ship's Rotation negated
                // plus π.
                view = Matrix.CreateLookAt(G.playerObjects[0].PhysicsBody.Position + 5f * Vector3.Up + Vector3.Transform(10f * Vector3.Forward, Matrix.CreateRotationY(-G.world.ships[G.playerObjects[0].owner].Rotation + (float)Math.PI)), G.playerObjects[0].PhysicsBody.Position + Vector3.Transform(10f * Vector3.Backward, Matrix.CreateRotationY(-G.world.ships[G.playerObjects[0].owner].Rotation + (float)Math.PI)), Vector3.Up);
                target = G.playerObjects[0].PhysicsBody.Position;
            }
        }
	}
}
