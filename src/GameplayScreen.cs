/*
 * Runs one level of the game as a screen. The constructor creates the particle systems, three
 * Brachio components, and a new physics system and debug drawer, stores them in the shared G
 * fields, and registers them as game components. Initialize builds the World and starts the music
 * and a new game; LoadContent then loads the font and the level and creates the Round. Each Update
 * clears G.positionedModels and, while the screen is uncovered, advances the camera, shadow map,
 * particle cameras, world and physics. Draw renders a shadow pass and then the scene from those
 * models, followed by the particles, beacons and HUD. Pausing disables zombies, players, the round
 * and turrets, and UnloadContent removes the level's components and empties the shared lists.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using JigLibX.Physics;
using JigLibX.Math;

namespace Aoob2 {

	#region Classes

	/// <summary>
	/// This screen implements the actual game logic.
	/// </summary>
	class GameplayScreen : GameScreen
	{
		/// <summary>
		/// Centre of the viewport, used to centre the shared broadcast message on screen.
		/// </summary>
		private Vector2 screenCenter;
		/// <summary>
		/// HUD anchor set to one fifth of the viewport width and one eighth of its height, using
		/// integer division; for 1280x720 this gives (256, 90).
		/// </summary>
		private Vector2 offset;
		private Rectangle dpadHorizontal = new Rectangle (0, 0, 32, 32);
		private int levelNumber;
		private ContentManager content;
		private SpriteBatch spriteBatch;
		private SpriteFont spriteFont;
		private World world;
		private AudioManager audio;
		private bool gameOver;
		KeyboardState currentKeyboardState;
		KeyboardState prevKeyboardState;

		/// <summary>
		/// Update the shadow mapping helper
		/// </summary>
		private void UpdateShadowMap()
		{
			Matrix viewProjection = G.camera.View * G.camera.Projection;
			G.shadowMap.Update (G.light.direction, viewProjection);
		}

		Vector3 shadowOffset = new Vector3 (1f, 200f, 1f);

		/// <summary>
		/// Grows by 0.1 radians on every DrawBeacons call, so the beacons spin at a rate tied to
		/// the frame rate.
		/// </summary>
		float beaconRotation;
		/// <summary>
		/// Pure yellow as an RGB vector, used for both the emissive and specular colour of the
		/// beacons.
		/// </summary>
		Vector3 yellow = new Vector3 (1f, 1f, 0f);

		/// <summary>
		/// Constructor.
		/// </summary>
		public GameplayScreen(int levelNumber)
		{
			// Update checks this flag every frame, so it is cleared here to stop an earlier
			// request from making the new level exit straight away.
			G.exitToMainMenu = false;
			this.levelNumber = levelNumber;
			// Each particle system is made invisible so the component loop does not draw it; Draw
			// calls it directly once the render states are set, after SetCamera has given it this
			// frame's matrices.
			G.plasmaParticles = new PlasmaParticleSystem (G.game, G.game.Content);
			G.plasmaParticles.Visible = false;
			G.dirtParticles = new DirtParticleSystem (G.game, G.game.Content);
			G.dirtParticles.Visible = false;
			G.zombieVomitParticles = new ZombieVomitParticleSystem (G.game, G.game.Content);
			G.zombieVomitParticles.Visible = false;
			G.structureParticles = new StructureParticleSystem (G.game, G.game.Content);
			G.structureParticles.Visible = false;
			G.bloodParticles = new BloodExplosionParticleSystem (G.game, G.game.Content);
			G.bloodParticles.Visible = false;
			G.fireParticles = new FireParticleSystem (G.game, G.game.Content);
			G.fireParticles.Visible = false;
			G.smokeParticles = new SmokePlumeParticleSystem (G.game, G.game.Content);
			G.smokeParticles.Visible = false;
			// Registering the systems as components still lets them receive Update every frame
			// while they stay invisible.
			G.game.Components.Add(G.plasmaParticles);
			G.game.Components.Add(G.dirtParticles);
			G.game.Components.Add(G.zombieVomitParticles);
			G.game.Components.Add(G.structureParticles);
			G.game.Components.Add(G.bloodParticles);
			G.game.Components.Add(G.fireParticles);
			G.game.Components.Add(G.smokeParticles);

			// The static counter is reset before three new Brachio components are registered.
			Brachio.count = 0;
			G.game.Components.Add (new Brachio (G.game, G.brachioModels));
			G.game.Components.Add (new Brachio (G.game, G.brachioModels));
			G.game.Components.Add (new Brachio (G.game, G.brachioModels));

			// Both fades take one second; Draw reads TransitionPosition and TransitionAlpha to dim
			// the back buffer during them.
			TransitionOnTime = TimeSpan.FromSeconds(1.0);
			TransitionOffTime = TimeSpan.FromSeconds(1.0);

			// Create a physics simulator
			G.physicSystem = new PhysicsSystem ();
			// Sweep-and-prune broadphase; freezing lets bodies at rest be put to sleep, and sweep
			// tests help catch fast bodies that move through thin geometry within one step.
			G.physicSystem.CollisionSystem = new JigLibX.Collision.CollisionSystemSAP ();
			G.physicSystem.EnableFreezing = true;
			G.physicSystem.SolverType = PhysicsSystem.Solver.Normal;
			G.physicSystem.CollisionSystem.UseSweepTests = true;

			// Create a debug drawer
			G.debugDrawer = new DebugDrawer(G.game);
			// Enabled also decides whether Draw outlines every PhysicObject's collision skin;
			// DrawOrder 3 places the drawer after components with a lower draw order.
			G.debugDrawer.Enabled = true;
			G.game.Components.Add (G.debugDrawer);
			G.debugDrawer.DrawOrder = 3;
		}

		/// <summary>
		/// Not an override, so it has to be called explicitly, and before LoadContent, because
		/// LoadContent uses world.
		/// </summary>
		public void Initialize() {
			offset = new Vector2 (G.device.Viewport.Width / 5, G.device.Viewport.Height / 8);
			screenCenter = new Vector2 (G.device.Viewport.Width / 2, G.device.Viewport.Height / 2);
			world = new World (new Vector2(ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height));
			// Needs an AudioManager registered as a game service; if there is none, audio is null
			// and PlayMusic throws.
			audio = (AudioManager)ScreenManager.Game.Services.GetService(typeof(AudioManager));
			world.AudioManager = audio;
			audio.PlayMusic("aoobg1");
			world.StartNewGame();
			gameOver = false;
		}

		/// <summary>
		/// Load game content
		/// </summary>
		public override void LoadContent()
		{
			// The content manager is created once and reused if LoadContent runs again;
			// UnloadContent releases everything loaded through it.
			if (content == null)
				content = new ContentManager(ScreenManager.Game.Services, "Content");

			spriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);
			spriteFont = content.Load<SpriteFont>("Fonts/retroSmall");

			world.LoadContent (levelNumber);
			// The Round is created only after the level content has loaded.
			G.round = new Round (G.game);
		}

		/// <summary>
		/// Unload game content
		/// </summary>
		public override void UnloadContent()
		{
			// first deactivate any physics bodies that the game components have become attached to
			System.Collections.Generic.List<GameComponent> gameComponentsToRemove = new System.Collections.Generic.List<GameComponent>();
			// Matches are gathered first and removed in a second loop, because changing Components
			// while enumerating it throws.
			foreach (GameComponent component in G.game.Components) {
				if (component is PhysicObject) {
					gameComponentsToRemove.Add (component);
				}
				if (component is Round) {
					gameComponentsToRemove.Add (component);
				}
				if (component is Camera) {
					gameComponentsToRemove.Add (component);
				}
				if (component is DebugDrawer) {
					gameComponentsToRemove.Add (component);
				}
				if (component is FrameRateCounter) {
					gameComponentsToRemove.Add (component);
				}
				if (component is TurretObject) {
					gameComponentsToRemove.Add (component);
				}
				if (component is PersonObject) {
					gameComponentsToRemove.Add (component);
				}
				if (component is Brachio) {
					gameComponentsToRemove.Add (component);
				}
				if (component is DropOffChopper) {
					gameComponentsToRemove.Add (component);
					// The static chopper count goes down once for each chopper removed.
					DropOffChopper.Count--;
				}
				if (component is ParticleSystem || component is Helicopter || component is MissionGoal) {
					gameComponentsToRemove.Add (component);
				}
			}
			foreach (GameComponent component in gameComponentsToRemove) {
				// The body is taken out of the simulation before its component is removed from the
				// game.
				if (component is PhysicObject) {
					((PhysicObject)component).PhysicsBody.DisableBody ();
				}
				G.game.Components.Remove (component);
			}
			// Shared lists are emptied so that the next level starts without this level's players
			// or beacons.
			G.playerObjects.Clear ();
			G.Beacons.Clear ();
			if (spriteBatch != null)
				{
				spriteBatch.Dispose();
				spriteBatch = null;
				}

			content.Unload();
		}

		/// <summary>
		/// Updates the state of the game. This method checks the GameScreen.
		/// IsActive property, so the game will stop updating when the pause menu is active,
		/// or if you tab away to a different application.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			// Cleared every frame, even while paused; Draw uses only what is added after this
			// point in the frame.
			G.positionedModels.Clear ();

			// Gracefully handle the user deciding to show the guide
			if (Guide.IsVisible) {
				// The guide is visible so if the game hasn't paused, we should manualy pause it and switch off
				// the noise and whistles
				if (!G.gamePaused) {
					// The pause screen is added only if the game is not already marked as paused,
					// so the guide does not stack menus; the same four component kinds are
					// disabled as in HandleInput.
					ScreenManager.AddScreen (new PauseMenuScreen ());
					foreach (GameComponent component in G.game.Components) {
						if (component is ZombieObject) {
							((ZombieObject)component).Enabled = false;
						}
						if (component is PlayerObject) {
							((PlayerObject)component).Enabled = false;
						}
						if (component is Round) {
							component.Enabled = false;
						}
						if (component is TurretObject) {
							component.Enabled = false;
						}
					}
				}
			}
			base.Update (gameTime, otherScreenHasFocus, coveredByOtherScreen);

				// When the screen is exiting the music stops; when another screen covers it or has
				// focus, vibration is cut and the ships are still processed.
				if (IsExiting) {
					audio.StopMusic ();
				} else if (otherScreenHasFocus || coveredByOtherScreen) {

					// Stop gamepad vibration while the game is paused
					for (int i = 0; i < 4; i++) {
						GamePad.SetVibration ((PlayerIndex)i, 0, 0);
					}

					if (!gameOver) {
						// then ya all have to go to sleep
						for (int i = 0; i < world.ships.Length; i++) {
							// TotalGameTime.Seconds is only the seconds part of the time (0 to
							// 59), not the total seconds elapsed.
							world.ships [i].ProcessInput (gameTime.TotalGameTime.Seconds, true);
						}
					}
				} else if (!gameOver) {
					// The camera updates first so that the shadow map and all particle systems use
					// this frame's view and projection.
					G.camera.Update(gameTime);

					UpdateShadowMap ();
					G.plasmaParticles.SetCamera (G.camera.View, G.camera.Projection);
					G.dirtParticles.SetCamera (G.camera.View, G.camera.Projection);
					G.zombieVomitParticles.SetCamera (G.camera.View, G.camera.Projection);
					G.structureParticles.SetCamera (G.camera.View, G.camera.Projection);
					G.bloodParticles.SetCamera (G.camera.View, G.camera.Projection);
					G.fireParticles.SetCamera (G.camera.View, G.camera.Projection);
					G.smokeParticles.SetCamera (G.camera.View, G.camera.Projection);
					world.Update ((float)gameTime.ElapsedGameTime.TotalSeconds);

					// Ticks count 100 ns units, so dividing by 1e7 gives seconds. Steps are capped
					// at 1/60 s: a 33 ms frame integrates only 0.0167 s, so on slow frames physics
					// runs slower than real time instead of taking one large step.
					float timeStep = (float)(gameTime.ElapsedGameTime.Ticks) / (float)1e7;
					if (timeStep < (1.0f / 60.0f)) {
						G.physicSystem.Integrate (timeStep);
					} else {
						G.physicSystem.Integrate (1.0f / 60.0f);
					}
				}
				// Checked even while the screen is covered, so a menu can ask to leave; the main
				// menu is pushed and this screen begins exiting.
				if (G.exitToMainMenu) {
					G.exitToMainMenu = false;
					IsExiting = true;
					ScreenManager.AddScreen (new MainMenuScreen ());
					return;
				}
		}

		/// <summary>
		/// Returns true if the given key is currently held down;
		/// false otherwise.
		/// </summary>
		private bool KeyHeld(Keys key)
		{
			// Reads the state that HandleInput captures at its start, so it reflects this frame
			// only when called after that capture.
			return currentKeyboardState.IsKeyDown(key);
		}

		/// <summary>
		/// Lets the game respond to player input. Unlike the Update method, 
		/// this will only be called when the gameplay screen is active.
		/// </summary>
		public override void HandleInput(InputState input)
		{
			// get the new keyboard state
			currentKeyboardState = Microsoft.Xna.Framework.Input.Keyboard.GetState();

			// adjust shadow bias up
			if (KeyHeld(Keys.Add))
			{
				// Changes by 0.001 on every call while the key is held, so the speed of the
				// adjustment follows the frame rate.
				G.shadowMap.DepthBias += 0.001f;
			}

			// adjust shadow bias down
			if (KeyHeld(Keys.Subtract))
			{
				G.shadowMap.DepthBias -= 0.001f;
				// The bias is clamped at zero; for example, 0.0005 minus 0.001 gives -0.0005,
				// which is reset to 0.
				if (G.shadowMap.DepthBias <= 0.0f) {
					G.shadowMap.DepthBias = 0.0f;
				}
			}

			// update the old keyboard state
			prevKeyboardState = currentKeyboardState;

			if (input == null) {
				throw new ArgumentNullException("input");
			}
			// Look up inputs for the active player profile.

			if (input.PauseGame) {
				// create the modal PauseMenuScreen
				ScreenManager.AddScreen (new PauseMenuScreen ());
				// could dom mute sound effects/music
				// but they are turned off automatically
				// since the game is no longer active.
				foreach (GameComponent component in G.game.Components) {
					// The same disabling as in the guide path in Update, so the world stays frozen
					// under the pause menu.
					if (component is ZombieObject) {
						((ZombieObject)component).Enabled = false;
					}
					if (component is PlayerObject) {
						((PlayerObject)component).Enabled = false;
					}
					if (component is Round) {
						component.Enabled = false;
					}
					if (component is TurretObject) {
						component.Enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// Draws the gameplay screen.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
			// States are set explicitly before the shadow pass because the HUD's SpriteBatch
			// drawing from the previous frame leaves blend, depth and sampler states changed.
			G.game.GraphicsDevice.BlendState = BlendState.Opaque;
			G.game.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
			G.game.GraphicsDevice.SamplerStates [0] = SamplerState.LinearWrap;
			// first draw the shadow map
			G.shadowMap.Begin (G.game.GraphicsDevice);
			// iterate over the meshes and draw
			foreach (G.PositionedModel positionedModel in G.positionedModels) {
				if (positionedModel.model != null) {
					G.shadowMap.Draw (positionedModel.model, positionedModel.world);
				}
			}
			G.shadowMap.End ();
			// After the shadow pass the target is cleared and the opaque states are restored for
			// the main scene.
			G.game.GraphicsDevice.Clear (Color.CornflowerBlue);
			G.game.GraphicsDevice.BlendState = BlendState.Opaque;
			G.game.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
			G.game.GraphicsDevice.SamplerStates [0] = SamplerState.LinearWrap;

			// The level mesh is drawn first, then the same positioned models as in the shadow
			// pass.
			DrawTheBushesLevel ();

			foreach (G.PositionedModel positionedModel in G.positionedModels) {
				if (positionedModel.model != null) {
					G.DrawModel (positionedModel);
				}
			}

			// Particles are drawn after all opaque geometry so they sit over it in the depth
			// buffer.
			G.plasmaParticles.Draw (gameTime);
			G.dirtParticles.Draw (gameTime);
			G.structureParticles.Draw (gameTime);
			G.zombieVomitParticles.Draw (gameTime);
			G.bloodParticles.Draw (gameTime);
			G.fireParticles.Draw (gameTime);
			G.smokeParticles.Draw (gameTime);
			G.dirtParticles.Draw (gameTime);
			// set render states for drawing images
			G.game.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
			G.game.GraphicsDevice.SamplerStates [0] = SamplerState.LinearWrap;
			// Alpha blending is switched on for the beacons only and set back to opaque right
			// after.
			G.game.GraphicsDevice.BlendState = BlendState.AlphaBlend;

			DrawBeacons ();

			G.game.GraphicsDevice.BlendState = BlendState.Opaque;

			// draw images that are not affected by the shadow map here
			bool neon = WorldRules.NeonEffect;
			DrawHud (elapsedTime);

			// TransitionPosition is above zero during a fade, so the back buffer darkens by the
			// inverse of the transition alpha.
			if (TransitionPosition > 0)
				ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
			// Draw debug shapes

			if (G.debugDrawer.Enabled) {
				// Debug outlines are drawn last, over the HUD, for every physics component.
				foreach (GameComponent component in G.game.Components) {
					if (component is PhysicObject) {
						((PhysicObject)component).DrawCollisionSkin ();
					}
				}
			}
		} //end draw

		/// <summary>
		/// The single beacon model is reused for each beacon by rewriting its effects before each
		/// mesh draw. Its world matrix spins it about Y and places it one unit below the body's
		/// position.
		/// </summary>
		void DrawBeacons() {
			beaconRotation += 0.1f;
			foreach (PhysicObject beacon in G.Beacons) {
				foreach (ModelMesh mesh in G.beaconModel.Meshes) {
					foreach (BasicEffect effect in mesh.Effects) {
						effect.EmissiveColor = yellow;
						effect.SpecularColor = yellow;
						effect.SpecularPower = 10000.0f;
						effect.World = Matrix.CreateRotationY (beaconRotation) * Matrix.CreateTranslation (beacon.PhysicsBody.Position + Vector3.Down);
						effect.View = G.camera.View;
						effect.Projection = G.camera.Projection;
					}
					mesh.Draw ();
				}
			}
		}

		void DrawShadowMap()
		{
			Rectangle destinationRectangle;
			destinationRectangle = new Rectangle();
			destinationRectangle.X = 0;
			// The shadow map texture is shown as a 128x128 square in the bottom-left corner of the
			// viewport.
			destinationRectangle.Y = G.game.GraphicsDevice.Viewport.Height - 128;
			destinationRectangle.Width = 128;
			destinationRectangle.Height = 128;
			spriteBatch.Begin();
			spriteBatch.Draw(G.shadowMap.ShadowMapTexture, destinationRectangle, Color.White);
			spriteBatch.End();
		}

		/// <summary>
		/// Each ship gets a corner slot by index, and its text is centred on an anchor: 0 at
		/// offset, 1 at 4·offset.X, 2 at 7·offset.Y, and 3 at both. For 1280x720, slot 3 is centred
		/// on (1024, 630). A ship with an index above 3 keeps the previous spritePosition.
		/// </summary>
		void DrawHud(float elapsedTime) {
			spriteBatch.Begin();
			Vector2 spritePosition = new Vector2 (128, 64);
			for (int i = 0; i < world.ships.Length; i++) {
				if (world.ships [i].Playing) {
					string txt = world.ships [i].GamerTag + ": " + world.ships [i].PlayerScore.ToString ();
					float scale = 1.0f;
					Vector2 dimensions = spriteFont.MeasureString (txt) * scale;
					switch (i) {
						case 0 : {
							spritePosition = offset - dimensions / 2.0f;
							break;
						}
						case 1 : {

							spritePosition.Y = offset.Y - dimensions.Y / 2.0f;
							spritePosition.X = offset.X * 4f - dimensions.X / 2.0f;
							break;
						}
						case 2 : {
							spritePosition.X = offset.X - dimensions.X / 2.0f;
							spritePosition.Y = offset.Y * 7f - dimensions.Y / 2.0f;
							break;
						}
						case 3 : {
							spritePosition.X = offset.X * 4f - dimensions.X / 2.0f;
							spritePosition.Y = offset.Y * 7f - dimensions.Y / 2.0f;
							break;
						}
					}
					spriteBatch.DrawString (spriteFont, txt, spritePosition, world.ships [i].Color);

					// The health bar is drawn at the same position as the score text.
					world.ships [i].healthBar.Draw (spritePosition, world.ships [i].Weapon ());

					// The broadcast is drawn at double size, centred, once per playing ship. The
					// timer therefore rises once for each playing ship per frame: with two ships
					// the message clears in about 61 frames instead of 122.
					if (G.messageToAll != null) {
						dimensions = spriteFont.MeasureString (G.messageToAll) * 2.0f * scale;
						spritePosition = screenCenter - dimensions / 2.0f;
						spriteBatch.DrawString (spriteFont, G.messageToAll, spritePosition, Color.Yellow, 0.0f, Vector2.Zero, 2.0f * scale, SpriteEffects.None, 1.0f);
						if(G.messageToAllTimer++ > 120) {
							G.messageToAll = null;
						}
					} else {
						G.messageToAllTimer = 0;
					}
				} else {
					string txt;
					// A ship that is not playing but still has lives is offered a join prompt;
					// otherwise it shows that its game is over.
					if (world.ships [i].lives > 0) {
						txt = "Press A to Join";
					} else {
						txt = "Game Over";
					}
					float scale = 1.0f;
					Vector2 txtSize = spriteFont.MeasureString (txt) * scale;
					switch (i) {
						case 0 : {
							spritePosition = offset - txtSize / 2.0f;
							break;
						}
						case 1 : {

							spritePosition.Y = offset.Y - txtSize.Y / 2.0f;
							spritePosition.X = offset.X * 4f - txtSize.X / 2.0f;
							break;
						}
						case 2 : {
							spritePosition.X = offset.X - txtSize.X / 2.0f;
							spritePosition.Y = offset.Y * 7f - txtSize.Y / 2.0f;
							break;
						}
						case 3 : {
							spritePosition.X = offset.X * 4f - txtSize.X / 2.0f;
							spritePosition.Y = offset.Y * 7f - txtSize.Y / 2.0f;
							break;
						}
					}
					spriteBatch.DrawString (spriteFont, txt, spritePosition, world.ships [i].Color);
				}
			}
			spriteBatch.End ();
		}

		/// <summary>
		/// Draws the level mesh alpha-blended with depth testing off and an identity world matrix,
		/// so it overlays whatever has been drawn already.
		/// </summary>
		void DrawThePhysicsLevel() {
			G.game.GraphicsDevice.BlendState = BlendState.AlphaBlend;
			DepthStencilState dss = new DepthStencilState();
			dss.DepthBufferEnable = false;
			G.game.GraphicsDevice.DepthStencilState = dss;
			foreach (ModelMesh mesh in G.physicsLevelModel.Meshes) {
				Matrix worldMatrix = Matrix.Identity;
				foreach (ModelMeshPart part in mesh.MeshParts) {
					BasicEffect effect = (BasicEffect)part.Effect;
					effect.World = worldMatrix;
					effect.View = G.camera.View;
					effect.Projection = G.camera.Projection;
				}
				mesh.Draw();
			}
		}

		/// <summary>
		/// Draws the level model with the current opaque and depth states at the origin. Every part
		/// effect is cast to BasicEffect, so a model with any other effect type throws.
		/// </summary>
		void DrawTheBushesLevel() {
			foreach (ModelMesh mesh in G.physicsLevelModel.Meshes) {
				Matrix worldMatrix = Matrix.Identity;
				foreach (ModelMeshPart part in mesh.MeshParts) {
					BasicEffect effect = (BasicEffect)part.Effect;
					effect.World = worldMatrix;
					effect.View = G.camera.View;
					effect.Projection = G.camera.Projection;
				}
				mesh.Draw();
			}
		}
	}
	#endregion Classes
}
