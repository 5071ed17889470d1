/*
 * Holds the game's shared state as static fields: loaded models and textures, lists of live
 * objects, settings, lighting and shadow values. LoadModels loads the assets once. It sends every
 * model through LoadModel, which records each mesh's original BasicEffect texture in modelTextures
 * and then replaces every mesh part's effect with the single Lambert effect held in material.
 * DrawModel later sets that shared effect's technique and parameters mesh by mesh, and puts the
 * recorded texture back as colorMap. SpawnZombie picks a playing target and a dinosaur type for
 * the current round, and UpdateLight turns the light direction by the angles in light.rotation.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Aoob2;
using Microsoft.Xna.Framework.GamerServices;
using JigLibX.Physics;

namespace Aoob2
{
    /// <summary>
    /// Static fields and helpers that the rest of the game reads and writes directly. game and
    /// modelTextures must be set before LoadModels or LoadModel runs, since both are used there
    /// without checks.
    /// </summary>
    public class G
    {
        /// <summary>
        /// Shared bullet speed constant of 50; the units depend on how callers scale it per update.
        /// </summary>
        public const int bulletSpeed = 50;
        /// <summary>
        /// Physics system shared with code that uses JigLibX; it is only declared here and must be
        /// assigned elsewhere before use.
        /// </summary>
        public static PhysicsSystem physicSystem;

        // Create PositionedModel so we can store the world matrix too.
        public class PositionedModel
        {
            public Model model;
            public Matrix world;
            /// <summary>
            /// Optional override texture. When it is null, DrawModel uses the texture that
            /// LoadModel recorded for each mesh; when it is set, this one texture goes to every
            /// mesh of the model.
            /// </summary>
            public Texture2D specialTexture;
            
            /// <summary>
            /// Builds a model that draws with one override texture on all of its meshes instead of
            /// the per-mesh textures.
            /// </summary>
            public PositionedModel(Model model, Matrix world, Texture2D tex)
            {
                this.model = model;
                this.world = world;
                specialTexture = tex;
            }

            /// <summary>
            /// Leaves specialTexture null, so DrawModel falls back to the texture recorded for each
            /// mesh in modelTextures.
            /// </summary>
            public PositionedModel(Model model, Matrix world)
            {
                this.model = model;
                this.world = world;
                specialTexture = null;
            }
        }

        /// <summary>
        /// LoadModels creates this as four empty slots; the array holds no models until other code
        /// fills the entries.
        /// </summary>
        public static PositionedModel[] levelModel;

        /// <summary>
        /// Four sea copies that LoadModels creates from the same asset, each with its own world
        /// matrix.
        /// </summary>
        public static PositionedModel ocean1;
        public static PositionedModel ocean2;
        public static PositionedModel ocean3;
        public static PositionedModel ocean4;

        /// <summary>
        /// Flag other code reads to leave the game for the main menu.
        /// </summary>
        public static bool exitToMainMenu = false;

        /// <summary>
        /// Models placed in the world, each with its own transform, for drawing through DrawModel.
        /// </summary>
        public static List<PositionedModel> positionedModels = new List<PositionedModel>(); 
        public static List<CarObject> carObjects = new List<CarObject>();

        /// <summary>
        /// Index of the current level.
        /// </summary>
        public static int levelNumber = 0;
        public static bool dinosAttackPlayers = true;

        //display messages to the players between rounds
        public static string messageToAll = null;
        /// <summary>
        /// Counter paired with messageToAll; what counts down or up depends on the code that reads
        /// it.
        /// </summary>
        public static int messageToAllTimer = 0;

        /// <summary>
        /// Graphics device shared by rendering code.
        /// </summary>
        public static GraphicsDevice device;
        /// <summary>
        /// Main game object. LoadModel reads its ContentManager, and SpawnZombie adds spawned
        /// zombies to its Components so they get updated and drawn.
        /// </summary>
        public static AOoBGGame game;

        /// <summary>
        /// DrawModel reads the view and projection from this camera unless
        /// displaySceneFromLightSource is set, so it must exist before the first draw.
        /// </summary>
        public static Camera camera;
        public static DebugDrawer debugDrawer;

        /// <summary>
        /// Viewport for a picture-in-picture view, kept apart from the full-screen defaultViewport
        /// so code can switch between them.
        /// </summary>
        public static Viewport PIPViewport;
        public static Viewport defaultViewport;

        public static Model sphere;
        public static Model beaconModel;
        public static Model carModel;
        public static Model wheelModel;
        public static Model cinderBlockModel;
        public static Texture2D cinderBlockTexture;
        public static Model driverModel;
        public static Model truckModel;
        public static Model firstAidKitModel;
        public static Model medicalSuppliesModel;
        public static Model crateModel;
        public static Texture2D flameCrateImg;
        public static Texture2D missileCrateImg;
        /// <summary>
        /// Set twice in LoadModels; the value left is the second asset loaded.
        /// </summary>
        public static Model physicsLevelModel;

        public static ScreenManager screenManager;

        public static bool gamePaused = false;

        /// <summary>
        /// BasicEffect created in LoadModels; models drawn through DrawModel don't use it, because
        /// their parts are switched to the Lambert effect.
        /// </summary>
        public static BasicEffect MyEffect;
        public static EffectTechnique technique;
        public static BoundingSphere modelBounds;

        /// <summary>
        /// Maps a mesh's GetHashCode value to the texture its BasicEffect carried at load time.
        /// LoadModel writes the entries and DrawModel reads them. A mesh that never got an entry
        /// makes the DrawModel lookup throw when it has no specialTexture.
        /// </summary>
        public static Dictionary<int, Texture2D> modelTextures;

        /// <summary>
        /// Current round. SpawnZombie reads RoundNumber to decide whether a rex may appear, and
        /// lowers zombiesLeftToSpawn for each zombie it creates.
        /// </summary>
        public static Round round;
        public static World world;
        public static int zombieCount = 0;
        /// <summary>
        /// One shared random generator, so every spawn draw comes from the same sequence.
        /// </summary>
        public static System.Random random = new System.Random();

        //sounds
        public static SoundLevel musicLevel = SoundLevel.Mid;
        /// <summary>
        /// Sound effects volume setting; the SoundLevel enum values are 0, 10, 50 and 100.
        /// </summary>
        public static SoundLevel soundLevel = SoundLevel.Mid;
        public static bool music = true;
        /// <summary>
        /// Static struct field, so LoadModels and InitializeMaterial assign its members in place.
        /// Until those run, effect is null and the colors are zero vectors.
        /// </summary>
        private static Material material;

        //active emitters
        public static List<TurretObject> activeTurrets = new List<TurretObject>();

        //how long to delay the end of the round
        public static int roundDelay = 0;

        //1st or 3rd person view
        public static bool firstPerson = false;

        //particle systems
        public static ParticleSystem plasmaParticles;
        /// <summary>
        /// Particle systems shared by the objects that emit blood, dirt, fire, smoke and other
        /// effects; they are declared here and created elsewhere.
        /// </summary>
        public static ParticleSystem zombieVomitParticles;
        public static ParticleSystem dirtParticles;
        public static ParticleSystem bloodParticles;
        public static ParticleSystem structureParticles;
        public static ParticleSystem fireParticles;
        public static ParticleSystem smokeParticles;

        //shadow map stuff
        public enum ShadowTechnique
        { 
            /// <summary>
            /// DrawModel maps each value to a technique name in the Lambert effect, and
            /// GetShadowMappingTechnique maps it to a display label.
            /// </summary>
            None = 0,
            ShadowMapping = 1,
            ShadowMappingWith2x2PercentageCloserFiltering = 2,
            ShadowMappingWith3x3PercentageCloserFiltering = 3
        }

        /// <summary>
        /// Volume settings; each member's number is its level value, from Off at 0 up to High at
        /// 100.
        /// </summary>
        public enum SoundLevel
        {
            Off = 0,
            Low = 10,
            Mid = 50,
            High = 100
        }

        /// <summary>
        /// The values handGun 13 through carrying 16 match the list positions where LoadModels adds
        /// the pose models to player1Models: hand_gun_pose at 13, assault_pose at 14, missile_pose
        /// at 15 and carrying_pose at 16.
        /// </summary>
        public enum WeaponStance
        {
            handGun = 13,
            rifle = 14,
            missleLauncher = 15,
            carrying = 16,
            onBike = 17,
            driving = 18
        }

        /// <summary>
        /// Weapon selection ids numbered 0 to 16 with no gaps; their order differs from the order
        /// of weaponModels.
        /// </summary>
        public enum weaponChoices
        {
            uzi = 0,
            shotgun = 1,
            flameThrower = 2,
            ak47 = 3,
            magnum = 4,
            assaultRifle = 5,
            rpg = 6,
            plasmaHandGun = 7,
            healthPack = 8,
            m240 = 9,
            flameTurret = 10,
            machinegunTurret = 11,
            missileTurret = 12,
            minigun = 13,
            clusterBomb = 14,
            plasmaRifle = 15,
            airStrike = 16
        }

        /// <summary>
        /// Starts at None. DrawModel still sends the shadow map parameters even in that case, as
        /// long as displayShadows is true.
        /// </summary>
        public static ShadowTechnique shadowTechnique = ShadowTechnique.None;
        /// <summary>
        /// Must be assigned before DrawModel runs, because DrawModel reads its matrices, depth bias
        /// and texture on every mesh while displayShadows is true.
        /// </summary>
        public static ShadowMap shadowMap;
        /// <summary>
        /// Directional light data. rotation holds angles in degrees that UpdateLight reads.
        /// direction and color go to the shader. The view and projection matrices replace the
        /// camera's only when displaySceneFromLightSource is set.
        /// </summary>
        public struct DirectionalLight
        {
            public Vector2 rotation;
            public Vector3 direction;
            public Vector4 color;
            public Matrix viewMatrix;
            public Matrix projectionMatrix;
        }

        /// <summary>
        /// The one light used by DrawModel and changed by UpdateLight.
        /// </summary>
        public static DirectionalLight light;

        // GUN/Bullet parts
        public static Model missileModel;
        public static Model gatlingModel;
        public static Model smallLaserBeamModel;
        public static Model flameTurretModel;
        public static Model rocketTurretModel;
        public static Model turretStandModel;
        /// <summary>
        /// Turret models set in LoadModels; genericTurretModel and rocketTurretModel both load the
        /// rocketturret asset.
        /// </summary>
        public static Model genericTurretModel;

         // List of Models - Assets
        public static List<Model> dograptorModels = new System.Collections.Generic.List<Microsoft.Xna.Framework.Graphics.Model>();
        /// <summary>
        /// Declared here but not filled by LoadModels.
        /// </summary>
        public static System.Collections.Generic.List<Microsoft.Xna.Framework.Graphics.Model> zombie6Models = new System.Collections.Generic.List<Microsoft.Xna.Framework.Graphics.Model>();
        public static List<Model> chunkModels = new List<Model>();
        /// <summary>
        /// Player objects currently in the game.
        /// </summary>
        public static List<PlayerObject> playerObjects = new List<PlayerObject>();
        /// <summary>
        /// Player animation models filled in LoadModels in a fixed order. Positions 0 to 11 are leg
        /// frames and 12 is idle legs; positions 13 to 16 are the poses that WeaponStance values
        /// index.
        /// </summary>
        public static List<Model> player1Models = new List<Model>();
        public static List<Texture2D> playerTextures = new List<Texture2D>();
        public static List<Texture2D> raptorTextures = new System.Collections.Generic.List<Microsoft.Xna.Framework.Graphics.Texture2D>(); 
        public static List<Texture2D> diloTextures = new List<Texture2D>();
        public static List<Texture2D> rexTextures = new List<Texture2D>();
        /// <summary>
        /// Weapon models, stored by position in the order LoadModels adds them: handgun at 0 up to
        /// m240 at 13.
        /// </summary>
        public static List<Model> weaponModels = new System.Collections.Generic.List<Microsoft.Xna.Framework.Graphics.Model>();
        public static List<Model> brachioModels = new System.Collections.Generic.List<Microsoft.Xna.Framework.Graphics.Model>();
        /// <summary>
        /// 32 raptor frames: run frames at 0 to 20, attack frames at 21 to 31.
        /// </summary>
        public static List<Model> raptorModels = new System.Collections.Generic.List<Microsoft.Xna.Framework.Graphics.Model>();
        public static List<Model> diloModels = new System.Collections.Generic.List<Microsoft.Xna.Framework.Graphics.Model>();
        /// <summary>
        /// 104 rex frames: walk at 0 to 24, eat at 25 to 49, and the 18 swing frames repeated three
        /// times at 50 to 103.
        /// </summary>
        public static List<Model> rexModels = new System.Collections.Generic.List<Microsoft.Xna.Framework.Graphics.Model>();
        public static List<Model> personModels = new System.Collections.Generic.List<Microsoft.Xna.Framework.Graphics.Model>();
        public static List<Model> zombie3Models = new System.Collections.Generic.List<Microsoft.Xna.Framework.Graphics.Model>();
        public static List<Model> boxModels = new System.Collections.Generic.List<Microsoft.Xna.Framework.Graphics.Model>();
        public static List<Model> hardHatModels = new System.Collections.Generic.List<Microsoft.Xna.Framework.Graphics.Model>();
        /// <summary>
        /// Beacon physics objects kept in a list for other code to go through.
        /// </summary>
        public static List<PhysicObject> Beacons = new List<PhysicObject>();

        /// <summary>
        /// Spawns one dinosaur at the given position and adds it to the game components, aimed at a
        /// random playing ship. It lowers round.zombiesLeftToSpawn only when something is actually
        /// created. Requires world, round and the monster model lists to be loaded.
        /// </summary>
        public static void SpawnZombie(Vector3 position)
        {
            int zombieChosen = 0;
            // Picks a target index from 0 to 3, so world.ships must have at least four entries.
            int target = random.Next(0, 4);

            // Draws again until it hits a ship whose Playing is true. The loop only ends if at
            // least one of the four ships is playing.
            while (!(G.world.ships[target].Playing))
            {
                target = random.Next(0,4);
            }

            // Random size per axis: X and Z fall in [1, 2) and Y in [1.5, 2.5), so each spawned
            // dinosaur differs a little in shape.
            Vector3 size = new Vector3(1 + (float)random.NextDouble(), 
                1.5f + (float)random.NextDouble(), 
                1 + (float)random.NextDouble());

            // Every third round the rex can show up too.
            zombieChosen = random.Next(0, round.RoundNumber % 3 == 0 ? 3 : 2);

            // In a round where RoundNumber % 3 == 0 (for example round 6), Next(0, 3) gives 0, 1
            // or 2, so a rex is possible. In round 4 it is Next(0, 2), which gives only raptor (0)
            // or dilo (1).
            switch (zombieChosen)
            {
                case 0:
                    ZombieObject z1 = new RaptorObject(target, game,
                        raptorModels[0], size, Matrix.Identity, position);
                    G.game.Components.Add(z1);
                    // Wraps the new zombie in a spawn point object; what that object does depends
                    // on its constructor.
                    ZombieSpawnPoint z1s = new ZombieSpawnPoint(z1);
                    round.zombiesLeftToSpawn--;
                    break;

                case 1:
                    ZombieObject z2 = new DiloObject(target, game,
                        diloModels[0], size, Matrix.Identity, position);
                    G.game.Components.Add(z2);
                    ZombieSpawnPoint z2s = new ZombieSpawnPoint(z2);
                    round.zombiesLeftToSpawn--;
                    break;

                case 2:
                    // Allows at most one rex at a time. If one already exists, this call spawns
                    // nothing and zombiesLeftToSpawn stays the same, so the caller's count of
                    // spawns still left is unchanged.
                    if (RexObject.count < 1)
                    { 
                        // Moves only the rex back 4 units along Z from the requested position
                        // before creating it.
                        position.Z -= 4;
                        ZombieObject z3 = new RexObject(target, game, rexModels[0], 
                            size, Matrix.Identity, position);
                        
                        G.game.Components.Add(z3);
                        ZombieSpawnPoint z3s = new ZombieSpawnPoint(z3);
                        round.zombiesLeftToSpawn--;
                    }
                    break;
            }
        }

        /// <summary>
        /// Loads every shared asset into the static fields and lists. The Lambert effect must be
        /// loaded into material.effect before any LoadModel call, because LoadModel puts that
        /// effect on every mesh part it processes. List order matters, because callers pick frames
        /// and models by index.
        /// </summary>
        public static void LoadModels(ContentManager content)
        {
            // Create a global effect.
            MyEffect = new BasicEffect(game.GraphicsDevice);

            // Create a material. This will be used to initialize the
            // custom effect.
            material.effect = game.Content.Load<Effect>(@"Effects\Lambert");

            // Loaded straight from the content manager instead of through LoadModel, so these
            // level models keep their own effects and record no textures.
            physicsLevelModel = game.Content.Load<Model>(@"Models\levels\level\collision_test_01");
            physicsLevelModel = game.Content.Load<Model>(@"Models\levels\level\ground_plants");

            beaconModel = content.Load<Model>(@"Models\beacon");


            // Matrix.Identity times the translation is just the translation, which moves the sea
            // 90 units down. ContentManager caches by asset name, so all four seas share one Model
            // instance and differ only in their world matrices.
            ocean1 = new PositionedModel(G.LoadModel(@"Models\Levels\level\sea1"), Matrix.Identity * Matrix.CreateTranslation((Vector3.Down * 90)));
            ocean2 = new PositionedModel(G.LoadModel(@"Models\Levels\level\sea1"), Matrix.Identity * Matrix.CreateTranslation((Vector3.Down * 90)));
            ocean3 = new PositionedModel(G.LoadModel(@"Models\Levels\level\sea1"), Matrix.Identity * Matrix.CreateTranslation((Vector3.Down * 90)));
            // Setting M22 to 0.625 scales the Y axis of ocean3's world matrix. The translation row
            // is untouched, so the copy still sits 90 units down but is flattened to 62.5% height.
            ocean3.world.M22 = .625f;
            ocean4 = new PositionedModel(G.LoadModel(@"Models\Levels\level\sea1"), Matrix.Identity * Matrix.CreateTranslation((Vector3.Down * 90)));
            carModel = G.LoadModel(@"Models\Cars\2seater_buggy_01");
            wheelModel = G.LoadModel(@"Models\Cars\buggy_01_wheel");
            truckModel = G.LoadModel(@"Models\Cars\icecream_truck_01m");
            driverModel = G.LoadModel(@"Models\Player\character_2_seater");
            cinderBlockModel = G.LoadModel(@"Models\Cars\cinderblock");
            firstAidKitModel = G.LoadModel(@"Models\Weapons\firstAidKit");
            medicalSuppliesModel = G.LoadModel(@"Models\Weapons\medicalSupplies");
            crateModel = G.LoadModel(@"Models\blocks\crate");
            // Loaded as textures only, to be given to crateModel through
            // PositionedModel.specialTexture.
            missileCrateImg = game.Content.Load<Texture2D>(@"Models\blocks\missile_crate");
            flameCrateImg = game.Content.Load<Texture2D>(@"Models\blocks\flame_crate");

            // Player input for billboard
            playerTextures.Add(content.Load<Texture2D>(@"Models\Player\character_01"));
            // Four player textures, one list entry per character image, indexed 0 to 3.
            playerTextures.Add(content.Load<Texture2D>(@"Models\Player\character_02"));
            playerTextures.Add(content.Load<Texture2D>(@"Models\Player\character_03"));
            playerTextures.Add(content.Load<Texture2D>(@"Models\Player\character_04"));

            sphere = G.LoadModel(@"Models\player3\bullet");

            // Four empty slots; no PositionedModel is placed in them here.
            levelModel = new G.PositionedModel[4];

            // Guns Stuff
            gatlingModel = LoadModel(@"Models\\player3\\gatling");
            weaponModels.Add(LoadModel(@"Models\\Weapons\\handgun"));
            weaponModels.Add(LoadModel(@"Models\\Weapons\\uzi"));
            weaponModels.Add(LoadModel(@"Models\\Weapons\\shot_gun"));
            weaponModels.Add(LoadModel(@"Models\\Weapons\\AK47"));
            weaponModels.Add(LoadModel(@"Models\\player3\\cluster_gunm"));
            weaponModels.Add(LoadModel(@"Models\\Weapons\\magnum"));
            weaponModels.Add(LoadModel(@"Models\\Weapons\\rpg"));
            weaponModels.Add(LoadModel(@"Models\\Weapons\\flamethrower"));
            weaponModels.Add(LoadModel(@"Models\\Weapons\\assault_rifle"));
            weaponModels.Add(LoadModel(@"Models\\Weapons\\plasma_gun"));
            weaponModels.Add(LoadModel(@"Models\\Weapons\\plasmarifle"));
            weaponModels.Add(LoadModel(@"Models\\Weapons\\minigun"));
            weaponModels.Add(LoadModel(@"Models\\Weapons\\airstrike"));
            weaponModels.Add(LoadModel(@"Models\\Weapons\\m240"));

            missileModel = LoadModel(@"Models\\player3\\rpg_bullet");
            smallLaserBeamModel = LoadModel(@"Models\\player3\\smalllaserbeam");
            turretStandModel = LoadModel(@"Models\\player3\\turretstand");
            genericTurretModel = LoadModel(@"Models\\player3\\rocketturret");

            // Player
            flameTurretModel = LoadModel(@"Models\\player3\\flameturret");
            rocketTurretModel = LoadModel(@"Models\\player3\\rocketturret");
            // Adds legs_01 to legs_08 at indices 0 to 7. The "0" prefix in the string only works
            // for single-digit i.
            for (int i = 1; i <= 8; i++)
            {
                string s = "Models\\Player\\legs_0" + i;
                player1Models.Add(LoadModel(s));
            }
            // Adds legs_10 to legs_13 at indices 8 to 11. There is no legs_09, so index 8 holds
            // legs_10.
            for (int i = 10; i <= 13; i++)
            {
                string s = "Models\\Player\\legs_" + i;
                player1Models.Add(LoadModel(s));
            }

            // idle_legs goes to index 12, and the four poses after it go to 13 to 16, lining up
            // with the WeaponStance values.
            player1Models.Add(LoadModel(@"Models\\Player\\idle_legs"));
            player1Models.Add(LoadModel(@"Models\\Player\\hand_gun_pose"));
            player1Models.Add(LoadModel(@"Models\\Player\\assault_pose"));
            player1Models.Add(LoadModel(@"Models\\Player\\missile_pose"));
            player1Models.Add(LoadModel(@"Models\\Player\carrying_pose"));

            // Monsters
            raptorTextures.Add(content.Load<Texture2D>(@"Models\Raptor\raptor"));

            // Run frames fill indices 0 to 20 in order. SpawnZombie passes raptorModels[0] as the
            // starting model.
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_01"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_02"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_03"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_04"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_05"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_06"));

            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_07"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_08"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_09"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_10"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_11"));

            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_12"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_13"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_14"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_15"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_16"));

            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_17"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_18"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_19"));

            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_20"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_run_20"));
            
            // Attack frames use the odd-numbered assets 01 to 21 and fill indices 21 to 31.
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_attack_01"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_attack_03"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_attack_05"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_attack_07"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_attack_09"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_attack_11"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_attack_13"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_attack_15"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_attack_17"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_attack_19"));
            raptorModels.Add(LoadModel(@"Models\\Raptor\\raptor_attack_21"));

            // Twenty brachio frames at indices 0 to 19; the first asset's file name is spelled
            // differently from the rest.
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brach_01"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_02"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_03"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_04"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_05"));

            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_06"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_07"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_08"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_09"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_10"));

            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_11"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_12"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_13"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_14"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_15"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_16"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_17"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_18"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_19"));
            brachioModels.Add(LoadModel(@"Models\\Brachio\\brachio_20"));

            // Dilosaurus
            diloTextures.Add(content.Load<Texture2D>(@"Models\Dilo\dilo"));

            // Walk frames at indices 0 to 11. SpawnZombie passes diloModels[0] when creating a
            // dilo.
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_walk_01"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_walk_02"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_walk_03"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_walk_04"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_walk_05"));

            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_walk_06"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_walk_07"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_walk_08"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_walk_09"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_walk_10"));

            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_walk_11"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_walk_12"));

            // Spit frames follow at indices 12 to 23.
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_spit_01"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_spit_02"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_spit_03"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_spit_04"));

            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_spit_05"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_spit_06"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_spit_07"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_spit_08"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_spit_09"));

            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_spit_10"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_spit_11"));
            diloModels.Add(LoadModel(@"Models\\Dilo\\dilo_spit_12"));

            // T-Rex
            rexTextures.Add(content.Load<Texture2D>(@"Models\rex\trex_01"));

            // Walk frames at indices 0 to 24. SpawnZombie passes rexModels[0] for a new rex.
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_01"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_02"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_03"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_04"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_05"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_06"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_07"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_08"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_09"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_10"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_11"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_12"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_13"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_14"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_15"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_16"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_17"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_18"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_19"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_20"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_21"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_22"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_23"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_24"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_walk_25"));

            // Eat frames at indices 25 to 49.
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_01"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_02"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_03"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_04"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_05"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_06"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_07"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_08"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_09"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_10"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_11"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_12"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_13"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_14"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_15"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_16"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_17"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_18"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_19"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_20"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_21"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_22"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_23"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_24"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_eat_25"));
           
            // Swing frames 01 to 18 at indices 50 to 67.
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_01"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_02"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_03"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_04"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_05"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_06"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_07"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_08"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_09"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_10"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_11"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_12"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_13"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_14"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_15"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_16"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_17"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_18"));
            // The swing sequence starts again here and is added twice more, at 68 to 85 and 86 to
            // 103. Every swing index reuses one of the same 18 cached models.
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_01"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_02"));
            
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_03"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_04"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_05"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_06"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_07"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_08"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_09"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_10"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_11"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_12"));
            
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_13"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_14"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_15"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_16"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_17"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_18"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_01"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_02"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_03"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_04"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_05"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_06"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_07"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_08"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_09"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_10"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_11"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_12"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_13"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_14"));

            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_15"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_16"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_17"));
            rexModels.Add(LoadModel(@"Models\\rex\\trex_swing_18"));

            // survivor people models
            personModels.Add(LoadModel(@"Models\\survivour_01\\survivour_01"));
            // Fifteen survivor frames at indices 0 to 14.
            personModels.Add(LoadModel(@"Models\\survivour_01\\survivour_02"));
            personModels.Add(LoadModel(@"Models\\survivour_01\\survivour_03"));
            personModels.Add(LoadModel(@"Models\\survivour_01\\survivour_04"));
            personModels.Add(LoadModel(@"Models\\survivour_01\\survivour_05"));
            personModels.Add(LoadModel(@"Models\\survivour_01\\survivour_06"));
            personModels.Add(LoadModel(@"Models\\survivour_01\\survivour_07"));
            personModels.Add(LoadModel(@"Models\\survivour_01\\survivour_08"));
            personModels.Add(LoadModel(@"Models\\survivour_01\\survivour_09"));
            personModels.Add(LoadModel(@"Models\\survivour_01\\survivour_10"));
            personModels.Add(LoadModel(@"Models\\survivour_01\\survivour_11"));
            personModels.Add(LoadModel(@"Models\\survivour_01\\survivour_12"));
            personModels.Add(LoadModel(@"Models\\survivour_01\\survivour_13"));
            personModels.Add(LoadModel(@"Models\\survivour_01\\survivour_14"));
            personModels.Add(LoadModel(@"Models\\survivour_01\\survivour_15"));

            // Zombies
            chunkModels.Add(LoadModel(@"Models\\Zombies\\heart"));
            // Three gib models: heart at 0, eyeball at 1, chunks1 at 2.
            chunkModels.Add(LoadModel(@"Models\\Zombies\\eyeball"));
            chunkModels.Add(LoadModel(@"Models\\Zombies\\chunks1"));

            // Blocks
            boxModels.Add(LoadModel(@"Models\\Blocks\\redBrickBlock"));
        }

        /// <summary>
        /// Sets the material colors that DrawModel sends as materialAmbient and materialDiffuse:
        /// 0.2 gray ambient and 0.8 gray diffuse, both with alpha 1. It must run before drawing, or
        /// both colors stay zero.
        /// </summary>
        public static void InitializeMaterial()
        {
            material.ambient = new Vector4(0.2f, 0.2f, 0.2f, 1);
            material.diffuse = new Vector4(0.8f, 0.8f, 0.8f, 1);
        }

        /// <summary>
        /// Effect and colors used by the custom lighting effect.
        /// </summary>
        private struct Material
        {
            /// <summary>
            /// One Effect instance that LoadModel puts on every mesh part of every model it loads,
            /// so all of them share the same parameter state.
            /// </summary>
            public Effect effect;
            public Vector4 ambient;
            public Vector4 diffuse;
        }

        /// <summary>
        /// Same effect swap as the public LoadModel, and it also returns a bounding sphere merged
        /// from all meshes. The merge starts from a default sphere of radius 0 at the origin, so
        /// the result also contains the origin.
        /// </summary>
        private static void LoadModel(string assetName, out Model model, out BoundingSphere bounds)
        {
            model = game.Content.Load<Model>(assetName);

            bounds = new BoundingSphere();

            // Calculate bounds and store texture.
            foreach (ModelMesh mesh in model.Meshes)
            {
                // Each merge grows bounds to contain the mesh's sphere. For example, spheres of
                // radius 1 at the origin and at (4,0,0) merge into radius 3 centered at (2,0,0).
                bounds = BoundingSphere.CreateMerged(bounds,
                    mesh.BoundingSphere);

                // Loop through all effects.
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    // Store textures of model before we set the custom effect.
                    BasicEffect beffects = part.Effect as BasicEffect;
                    if (beffects != null)
                        modelTextures[mesh.GetHashCode()] = beffects.Texture;

                    // Now apply the new effect.
                    part.Effect = material.effect;
                }
            }
        
        }

        /// <summary>
        /// Loads a model and sets every mesh part to the shared Lambert effect. Before the switch,
        /// it saves each part's BasicEffect texture in modelTextures under the mesh's hash code, so
        /// DrawModel can restore it as colorMap. Returns the same model object it changed.
        /// </summary>
        public static Model LoadModel(string assetName)
        {
            Model model;

            // ContentManager returns the cached instance for an asset name it already loaded, so a
            // second call changes the same Model object again.
            model = G.game.Content.Load<Model>(assetName);

            foreach (ModelMesh mesh in model.Meshes)
            {
                // Loop through all effects.
                foreach (ModelMeshPart part in mesh.MeshParts)
                {                    
                    // Store textures of model before we set the custom effect.
                    BasicEffect beffects = part.Effect as BasicEffect;
                    // On a repeat load, the parts already use the Lambert effect, so this check
                    // fails and the texture recorded the first time stays. If a mesh has several
                    // parts with a BasicEffect, the last part's texture replaces the earlier ones
                    // under the shared key.
                    if (beffects != null)
                        modelTextures[mesh.GetHashCode()] = beffects.Texture;
                    
                    // Now apply the new effect.
                    part.Effect = material.effect;
                }
            }
            return model;
        }

        /// <summary>
        /// Returns a readable label for the current shadowTechnique. Any value outside the four
        /// named members also gives "No shadows".
        /// </summary>
        private string GetShadowMappingTechnique()
        {
            switch (shadowTechnique)
            {
                case ShadowTechnique.None:
                    return "No shadows";

                case ShadowTechnique.ShadowMapping:
                    return "Shadow mapping";

                case ShadowTechnique.ShadowMappingWith2x2PercentageCloserFiltering:
                    return "Shadow mapping with 2x2 PCF";

                case ShadowTechnique.ShadowMappingWith3x3PercentageCloserFiltering:
                    return "Shadow mapping with 3x3 PCF";

                default:
                    return "No shadows";
            }
        }

        /// <summary>
        /// Always true in the code here, so DrawModel always takes the shadow branch and needs
        /// shadowMap to be set.
        /// </summary>
        private static bool displayShadows = true;

        /// <summary>
        /// When true, DrawModel renders from the light's view and projection instead of the
        /// camera's; it is false here.
        /// </summary>
        private static bool displaySceneFromLightSource = false;

        /// <summary>
        /// Draws a positioned model with the shared Lambert effect. For each mesh it chooses the
        /// technique, then sets the shadow, world, view, projection, light, material and texture
        /// parameters, and then draws. The effect instance is shared by all loaded models, so every
        /// value must be set again right before each mesh.Draw, or the previous mesh's values would
        /// be used.
        /// </summary>
        public static void DrawModel(PositionedModel pm)
        {
            // Draw the model
            foreach (ModelMesh mesh in pm.model.Meshes)
            {
                // With the shared effect, the same Effect object can come up once per part;
                // setting it again gives the same values, so this is harmless.
                foreach (Effect eff in mesh.Effects)
                {
                    if (!displayShadows)
                    {
                        // The technique names must exist in the Lambert effect file, or the lookup
                        // returns null and the assignment fails.
                        eff.CurrentTechnique = eff.Techniques["Lambert"];
                    }
                    else
                    {
                        // Choose technique to draw model.
                        switch (shadowTechnique)
                        {
                            case ShadowTechnique.None:
                                eff.CurrentTechnique = eff.Techniques["Lambert"];
                                break;

                            case ShadowTechnique.ShadowMapping:
                                eff.CurrentTechnique = eff.Techniques["LambertWithShadows"];
                                break;

                            case ShadowTechnique.ShadowMappingWith2x2PercentageCloserFiltering:
                                eff.CurrentTechnique = eff.Techniques["LambertWithShadows2x2PCF"];
                                // Only the percentage-closer filtering techniques read texelSize,
                                // so it is sent only in these two cases.
                                eff.Parameters["texelSize"].SetValue(shadowMap.TexelSize);
                                break;

                            case ShadowTechnique.ShadowMappingWith3x3PercentageCloserFiltering:
                                eff.CurrentTechnique = eff.Techniques["LambertWithShadows3x3PCF"];
                                eff.Parameters["texelSize"].SetValue(shadowMap.TexelSize);
                                break;
                        }

                        // Set effect params for shadow mapping.
                        eff.Parameters["lightViewProjection"].SetValue(shadowMap.LightViewProjectionMatrix);
                        // These four shadow parameters are sent for every technique, None
                        // included, so shadowMap must be non-null whenever displayShadows is true.
                        eff.Parameters["textureScaleBias"].SetValue(shadowMap.TextureScaleBiasMatrix);
                        eff.Parameters["depthBias"].SetValue(shadowMap.DepthBias);
                        eff.Parameters["shadowMap"].SetValue(shadowMap.ShadowMapTexture);
                    }

                    // We need to apply the world matrix too.
                    eff.Parameters["world"].SetValue(pm.world);

                    if (displaySceneFromLightSource)
                    {
                        // Shows the scene as the light sees it, using the matrices stored in the
                        // light struct.
                        eff.Parameters["view"].SetValue(light.viewMatrix);
                        eff.Parameters["projection"].SetValue(light.projectionMatrix);
                    }
                    else
                    {
                        // Normal path, which uses the camera's current view and projection.
                        eff.Parameters["view"].SetValue(G.camera.View);
                        eff.Parameters["projection"].SetValue(G.camera. Projection);
                    }
                    

                    // Set light source position for Blinn and Phong shading.
                    eff.Parameters["lightDir"].SetValue(light.direction);

                    // Set light color.
                    eff.Parameters["lightColor"].SetValue(light.color);

                    // Set material aka ambient color.
                    eff.Parameters["materialAmbient"].SetValue(material.ambient);
                    // Both colors come from InitializeMaterial; without that call they are zero
                    // vectors.
                    eff.Parameters["materialDiffuse"].SetValue(material.diffuse);

                    // Uses the mesh's recorded texture unless the positioned model gives an
                    // override. That lookup throws if the mesh never got a modelTextures entry.
                    if (pm.specialTexture == null)
                    {
                      
                        eff.Parameters["colorMap"].SetValue(modelTextures[mesh.GetHashCode()]);
                    }
                    else
                    {
             
                        eff.Parameters["colorMap"].SetValue(pm.specialTexture);
                    }
                }
                // Draws this mesh with the parameters set above, before the loop moves on to
                // overwrite them for the next mesh.
                mesh.Draw();
            }
        }

        /// <summary>
        /// Turns light.direction by the angles in light.rotation (degrees): first a yaw about Y,
        /// then a pitch about X, and then normalizes it. It rotates the direction it already has,
        /// so each call adds the rotation again. For example, rotation.Y = 90 turns (1,0,0) into
        /// (0,0,-1) on the first call and (-1,0,0) on the second.
        /// </summary>
        public static void UpdateLight()
        {
            Quaternion rotation = Quaternion.Identity;
            Quaternion deltaRotation = Quaternion.Identity;

            float angle_y_rad = MathHelper.ToRadians(light.rotation.Y);
            float angle_x_rad = MathHelper.ToRadians(light.rotation.X);

            // Rotate direction around y and x axis.
            if (angle_y_rad != 0)
            {
                // With rotation still the identity, this concatenation leaves rotation equal to
                // the yaw alone.
                deltaRotation = Quaternion.CreateFromAxisAngle(Vector3.UnitY, angle_y_rad);
                Quaternion.Concatenate(ref deltaRotation, ref rotation, out rotation);
            }
            // Skipping zero angles keeps rotation as the identity. With both angles at 0, the
            // direction is only normalized.
            if (angle_x_rad != 0)
            {
                deltaRotation = Quaternion.CreateFromAxisAngle(Vector3.UnitX, angle_x_rad);
                // Quaternion.Concatenate applies its first argument and then its second, so the
                // result is the yaw followed by the pitch about X.
                Quaternion.Concatenate(ref rotation, ref deltaRotation, out rotation);
            }

            light.direction = Vector3.Transform(light.direction, rotation);
            // Normalizing keeps the direction at unit length for the shader's lightDir after
            // repeated rotations.
            light.direction.Normalize();
        }
    }
}
