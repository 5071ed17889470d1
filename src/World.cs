/*
 * Sets up a playable scene and keeps it running. The constructor creates four ships, the actor
 * collection, a camera component and one car object placed in the scene, and stores the World in
 * G.world. StartNewGame refills the actor collection with a new WorldActor followed by the four
 * existing ships, and Update advances each actor by index once per frame, then calls Collect.
 * LoadContent chooses level geometry by number, and for level 1 turns a table of authored
 * triangular faces into immovable boxes through SetUpCollisionModel1, CreateBoxFromFace and
 * CreateBox. Construct the World before calling Update, since Update reads G.camera and the actor
 * collection, which only the constructor creates.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
namespace Aoob2
{
    /// <summary>
    /// Holds the ships and the actor list for one session and creates the level's physical pieces
    /// as game components. Most of what it builds for the scene is handed to G.game.Components or
    /// G.carObjects and not kept in a field here. The exceptions are the ships, the actor
    /// collection and the last plane object. So this class does not own the lifetime of the
    /// components it adds, and nothing in it removes them.
    /// </summary>
    public class World
    {
        private const float initialPowerUpDelay = 10f;
        private const float powerUpDelay = 20f;
        private AudioManager audioManager;
        /// <summary>
        /// Holds exactly four entries, created once in the constructor in the order PlayerIndex.One
        /// to PlayerIndex.Four. The array is public, and StartNewGame re-adds whatever instances it
        /// holds at that moment, so replacing an element here changes which ship the next game
        /// uses.
        /// </summary>
        public Ship[] ships;
        /// <summary>
        /// Update walks this collection every frame. It is created in the constructor, and nothing
        /// is added to it until StartNewGame runs.
        /// </summary>
        private CollectCollection<Actor> actors;
        private Random random = new Random();

        public AudioManager AudioManager
        {
            get { return audioManager; }
            set { audioManager = value; }
        }

        /// <summary>
        /// Exposes the actors field, which Update iterates and StartNewGame clears and refills.
        /// There is no setter, so the field is assigned only in the constructor. Anything a caller
        /// adds through this collection stays until the next StartNewGame clears it.
        /// </summary>
        public CollectCollection<Actor> Actors
        {
            get { return actors; }
        }

        /// <summary>
        /// Builds the parts of a session that last across games. It replaces G.camera and G.world,
        /// empties G.carObjects and adds one new car. Building a second World adds another camera
        /// component and another car component to G.game.Components, because nothing here removes
        /// the earlier ones.
        /// </summary>
        public World(Vector2 dimensions)
        {
            // The ships are constructed before actors is assigned. Each Ship constructor therefore
            // receives a World whose Actors property still returns null. Keep that order in mind
            // if a Ship constructor is changed to use the collection.
            ships = new Ship[4];
            ships[0] = new Ship(this, PlayerIndex.One);
            ships[1] = new Ship(this, PlayerIndex.Two);
            ships[2] = new Ship(this, PlayerIndex.Three);
            ships[3] = new Ship(this, PlayerIndex.Four);
            // The collection receives this World, and it stays empty until StartNewGame fills it.
            actors = new CollectCollection<Actor>(this);
            // A new Camera built from G.game replaces G.camera and is registered as a game
            // component. Update writes to G.camera on every frame, so this assignment must happen
            // before the first Update.
            G.camera = new Camera(G.game);
            G.game.Components.Add(G.camera);
            // G.world points at this instance only after the camera exists, so code that reads
            // G.world from here on also finds G.camera set. The ships, created above, were built
            // before G.world referred to this World.
            G.world = this;
            // Clearing first means G.carObjects holds exactly one entry after each World is built:
            // the truck below. Any entry left by an earlier World is removed.
            G.carObjects.Clear();
            // Built from G.truckModel and G.wheelModel, with the numeric tuning values passed as
            // they stand. The only derived argument is the length of G.physicSystem.Gravity.
            // Changing the physics system's gravity before this line changes the value the car
            // receives.
            CarObject tc = new CarObject(G.game, G.truckModel, G.wheelModel, true, true, 45.0f, 5f, 4.7f, 5f, 0.2f, 0.5f, 0.05f, 0.45f, 0.3f, 1, 520.0f, G.physicSystem.Gravity.Length(), 0, 1);
            // Places the car body at x -13, y 0, z -36 with no rotation (Matrix.Identity). This
            // happens before the car is enabled and before it is added as a component.
            tc.PhysicsBody.MoveTo(new Vector3(-13.0f, 0, -36.0f), Matrix.Identity);
            G.carObjects.Add(tc);
            // The car is enabled and its chassis body's AllowFreezing is turned off before the car
            // is added to G.game.Components. So the component is fully configured by the time the
            // game's component list holds it.
            tc.Car.EnableCar();
            tc.Car.Chassis.Body.AllowFreezing = false;
            G.game.Components.Add(tc);
        }
        /// <summary>
        /// Resets the actor list for a new round. It clears every actor first, then adds a newly
        /// made WorldActor and after it ships[0] to ships[3]. Update visits actors by index, so the
        /// WorldActor's place ahead of the ships sets the order of their updates. The ships are the
        /// same objects the constructor made, not new ones, so their state carries into the new
        /// game unless their own code resets it.
        /// </summary>
        public void StartNewGame()
        {
            actors.Clear();
            // A fresh WorldActor is made on each call. The previous one left the collection with
            // the Clear above and is not reused.
            WorldActor WA = new WorldActor(this);
            actors.Add(WA);
            // Loops to ships.Length, which is 4 as set in the constructor. The same Ship objects
            // go back into the collection each time this method runs.
            for (int i = 0; i < ships.Length; i++)
            {
                actors.Add(ships[i]);
            }
        }
        /// <summary>
        /// Advances the session by elapsedTime, which is passed on unchanged to each actor, so its
        /// units are whatever the caller uses. The camera target is reset first, then each actor is
        /// updated by index. Collect is called once, after every index has been visited.
        /// </summary>
        public void Update(float elapsedTime)
        {


            // The target is set to the origin at the start of every frame. Any target an actor
            // sets during its own Update replaces this value for the rest of the frame, and it is
            // reset again on the next call.
            G.camera.Target = Vector3.Zero;

            // actors.Count is read again on each pass, so the loop bound follows any change to the
            // count made during an actor's Update.
            for (int i = 0; i < actors.Count; i++)
                actors[i].Update(elapsedTime);
            // Runs once per frame and only after the loop has finished, so it never runs between
            // two actors' updates.
            actors.Collect();
        }


        /// <summary>
        /// Holds the PlaneObject created by level 1 or by the default level. Level 2 creates none
        /// and leaves this field as it was. After loading level 2 it may therefore still refer to a
        /// plane from an earlier LoadContent call, or be null.
        /// </summary>
        PlaneObject planeObj;
        /// <summary>
        /// Loads the level to play
        /// </summary>
        public void LoadContent(int levelNumber)
        {
            // The number is stored in G.levelNumber before the switch. So it keeps the requested
            // number even when the default branch loads the fallback level.
            G.levelNumber = levelNumber;
            // Only 1 and 2 have their own branches; every other value, including 0 and negatives,
            // falls to default. Each branch replaces G.levelModel with a new array. Components
            // added by an earlier call stay in G.game.Components, since nothing here removes them.
            switch (levelNumber)
            {
                // Level 1 combines a plane, five visible parts, the boxes built from the face
                // table, and a triangle mesh loaded from a separate collision model.
                case 1:
                    {
                        planeObj = new PlaneObject(G.game, null, 0f);
                        G.game.Components.Add(planeObj);
                        // A new five-slot array replaces any earlier G.levelModel. Every part is
                        // given Matrix.Identity, so any placement of the parts comes from their
                        // model data alone.
                        G.levelModel = new G.PositionedModel[5];

                        // Each part is loaded through G.LoadModel. Slots 0 to 4 take the models at
                        // paths ending 1 to 5, in that order.
                        G.levelModel[0] = new G.PositionedModel(
        G.LoadModel("Models\\Levels\\level\\1"),
        Matrix.Identity);

                        G.levelModel[1] = new G.PositionedModel(
G.LoadModel("Models\\Levels\\level\\2"),
Matrix.Identity);

                        G.levelModel[2] = new G.PositionedModel(
G.LoadModel("Models\\Levels\\level\\3"),
Matrix.Identity);

                        G.levelModel[3] = new G.PositionedModel(
G.LoadModel("Models\\Levels\\level\\4"),
Matrix.Identity);

                        G.levelModel[4] = new G.PositionedModel(
G.LoadModel("Models\\Levels\\level\\5"),
Matrix.Identity);
                                                                               
                                               

                        // Builds the boxes from the face table before the triangle mesh is
                        // created. Both sets of collision objects therefore reach
                        // G.game.Components in that order: boxes first, mesh last.
                        SetUpCollisionModel1();

                        // The collision mesh is loaded directly through G.game.Content.Load rather
                        // than G.LoadModel. It is placed with Matrix.Identity and Vector3.Zero as
                        // passed, with no scaling of its own, unlike the face boxes.
                        TriangleMeshObject triMesh = new TriangleMeshObject(G.game,
                        G.game.Content.Load<Model>("Models\\Levels\\level\\collision_complex"),
                        Matrix.Identity, Vector3.Zero);
                        G.game.Components.Add(triMesh);


                        break;
                    }
                // Level 2 uses a heightmap and creates no PlaneObject, face boxes or triangle
                // mesh. planeObj keeps whatever it held before.
                case 2:
                    {
                        Model heightMapModel = G.game.Content.Load<Model>("Heightmaps\\volcano");
                        // The loaded heightmap model is passed to the HeightmapObject constructor,
                        // and then HO.Model is set to null. HO therefore holds no reference to it
                        // afterwards. G.levelModel gets a separate model loaded through
                        // G.LoadModel.
                        HeightmapObject HO = new HeightmapObject(G.game, heightMapModel, Vector2.Zero);
                        HO.Model = null;
                        G.game.Components.Add(HO);
                        G.levelModel = new G.PositionedModel[1];
                        // Matrix.CreateTranslation with a zero vector gives the identity matrix.
                        // So this model sits at the origin, just like the level 1 parts.
                        G.levelModel[0] = new G.PositionedModel(G.LoadModel("Heightmaps\\volcanoModel"), Matrix.CreateTranslation(new Vector3(0, 0, 0)));
                        // pm is the volcano model, assigned once the new array holds it.
                        HO.pm = G.levelModel[0];
                        break;

                    }
                // Any level number other than 1 or 2 loads one part and a plane, with no collision
                // boxes and no triangle mesh. G.levelModel then has one slot instead of five.
                default:
                    {
                        planeObj = new PlaneObject(G.game, null, 0f);
                        G.game.Components.Add(planeObj);
                        G.levelModel = new G.PositionedModel[1];
                       
                        // Loaded through G.LoadModel into a one-slot array. Code that walks
                        // G.levelModel sees one entry here, against five for level 1.
                        G.levelModel[0] = new G.PositionedModel(
                        G.LoadModel("Models\\Levels\\level\\e1"),                        
                        Matrix.Identity);
                        break;
                    }
            }
        }

        /// <summary>
        /// Builds the level-1 collision boxes, one per face. Each block gives the face's centre and
        /// its three corners in the level's authored space. CreateBoxFromFace rotates and scales these points,
        /// so they should be copied from the model as authored, not in game space.
        /// </summary>
        private void SetUpCollisionModel1()
        {

            //These Funcitions are being called to generate box from each face polygon

            Vector3 center;
            // center and v1 to v3 are overwritten before each CreateBoxFromFace call. Every block
            // must set all four, or the call would reuse a point left over from the block before
            // it.
            Vector3 v1;
            Vector3 v2;
            Vector3 v3;

            // CreateBoxFromFace turns this first block into center (-24.594, 0.955, 18.665), v1
            // (-28.141, 0, 22.234), v2 (-21.046, 0, 15.097) and v3 (-28.141, 0, 15.097). The v1-v2
            // edge is longest (about 10.06), so the legs are v3-v1 (length 7.136) and v2-v3
            // (length 7.096). sideZ comes out as (0, 1.910, 0). After the 1.1 enlargement the box
            // is about 7.85 by 7.80 by 2.10.
            center = new Vector3(245.9369f, 9.552479f, -186.6548f);
            v1 = new Vector3(281.4146f, 0.0f, -222.3356f);
            v2 = new Vector3(210.4593f, 0.0f, -150.974f);
            v3 = new Vector3(281.4146f, 0.0f, -150.9738f);
            CreateBoxFromFace(center, v1, v2, v3);
            // The centre lies straight over the midpoint of the v1-v2 edge. Its x is (297.5894 +
            // 387.6039) / 2 = 342.5966, and its z is about (101.765 + 11.36893) / 2 = 56.567. So
            // sideZ points straight up and the box stands level on its face.
            center = new Vector3(342.5966f, 21.3043f, 56.56694f);
            v1 = new Vector3(297.5894f, 0.0f, 101.765f);
            v2 = new Vector3(387.6039f, 0.0f, 11.36893f);
            v3 = new Vector3(297.5894f, 0.0f, 11.36893f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(651.4114f, 21.3043f, 125.2534f);
            v1 = new Vector3(606.4041f, 0.0f, 170.4514f);
            v2 = new Vector3(696.4187f, 0.0f, 80.05537f);
            v3 = new Vector3(606.4041f, 0.0f, 80.05537f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(812.959f, 21.3043f, 125.2534f);
            v1 = new Vector3(767.9518f, 0.0f, 170.4514f);
            v2 = new Vector3(857.9664f, 0.0f, 80.05537f);
            v3 = new Vector3(767.9518f, 0.0f, 80.05537f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1038.662f, 26.27649f, 157.547f);
            v1 = new Vector3(988.7101f, 0.0f, 207.7101f);
            v2 = new Vector3(1088.613f, 0.0f, 107.3838f);
            v3 = new Vector3(988.7101f, 0.0f, 107.3838f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1205.059f, 26.27649f, -8.098038f);
            v1 = new Vector3(1155.108f, 0.0f, 42.0651f);
            v2 = new Vector3(1255.011f, 0.0f, -58.26117f);
            v3 = new Vector3(1155.108f, 0.0f, -58.26117f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(429.2537f, 26.27649f, -456.8469f);
            v1 = new Vector3(379.3022f, 0.0f, -406.6837f);
            v2 = new Vector3(479.2052f, 0.0f, -507.01f);
            v3 = new Vector3(379.3022f, 0.0f, -507.01f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(249.4344f, 26.20304f, -456.8469f);
            v1 = new Vector3(17.85252f, 0.0f, -392.8036f);
            v2 = new Vector3(481.0162f, 0.0f, -520.8901f);
            v3 = new Vector3(17.85252f, 0.0f, -520.8901f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-291.5278f, 26.27649f, -851.3523f);
            v1 = new Vector3(-339.5479f, 0.0f, -811.9296f);
            v2 = new Vector3(-243.5078f, 0.0f, -890.775f);
            v3 = new Vector3(-339.5479f, 0.0f, -890.775f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-126.6956f, 26.27649f, -1006.387f);
            v1 = new Vector3(-176.6471f, 0.0f, -956.2242f);
            v2 = new Vector3(-76.74416f, 0.0f, -1056.55f);
            v3 = new Vector3(-176.6471f, 0.0f, -1056.55f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-787.3458f, 26.27649f, -974.1077f);
            v1 = new Vector3(-936.9425f, 0.0f, -936.1891f);
            v2 = new Vector3(-637.7491f, 0.0f, -1012.026f);
            v3 = new Vector3(-936.9425f, 0.0f, -1012.026f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(469.7336f, 37.51543f, 683.7833f);
            v1 = new Vector3(502.0433f, 0.0f, 651.321f);
            v2 = new Vector3(437.4239f, 0.0f, 716.2454f);
            v3 = new Vector3(502.0433f, 0.0f, 716.2454f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-1151.359f, 33.83968f, -1010.378f);
            v1 = new Vector3(-1123.145f, 0.0f, -1038.726f);
            v2 = new Vector3(-1179.574f, 0.0f, -982.0295f);
            v3 = new Vector3(-1123.145f, 0.0f, -982.0295f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-230.8543f, 21.3043f, 557.7953f);
            v1 = new Vector3(-275.8616f, 0.0f, 602.9933f);
            v2 = new Vector3(-185.847f, 0.0f, 512.5974f);
            v3 = new Vector3(-275.8616f, 0.0f, 512.5974f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-538.0375f, 21.3043f, 836.552f);
            v1 = new Vector3(-583.0448f, 0.0f, 881.75f);
            v2 = new Vector3(-493.0302f, 0.0f, 791.354f);
            v3 = new Vector3(-583.0448f, 0.0f, 791.354f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-1256.321f, 21.3043f, 217.7482f);
            v1 = new Vector3(-1301.329f, 0.0f, 262.9462f);
            v2 = new Vector3(-1211.314f, 0.0f, 172.5501f);
            v3 = new Vector3(-1301.329f, 0.0f, 172.5501f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-1256.321f, 21.3043f, 56.61884f);
            v1 = new Vector3(-1301.329f, 0.0f, 101.8168f);
            v2 = new Vector3(-1211.314f, 0.0f, 11.42082f);
            v3 = new Vector3(-1301.329f, 0.0f, 11.42082f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1269.819f, 21.3043f, -583.4588f);
            v1 = new Vector3(1224.812f, 0.0f, -538.2608f);
            v2 = new Vector3(1314.827f, 0.0f, -628.6568f);
            v3 = new Vector3(1224.812f, 0.0f, -628.6568f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1131.767f, 21.3043f, -275.0706f);
            v1 = new Vector3(1086.76f, 0.0f, -229.8726f);
            v2 = new Vector3(1176.775f, 0.0f, -320.2687f);
            v3 = new Vector3(1086.76f, 0.0f, -320.2687f);
            CreateBoxFromFace(center, v1, v2, v3);
            // v3 takes v2's x and v1's z, so the right angle is still at v3. The v1-v2 edge (about
            // 41.0 in authored units) is longest. The legs are v3-v1, 20.8 along x, and v2-v3,
            // 35.3 along z.
            center = new Vector3(1320.647f, 13.82629f, 345.9249f);
            v1 = new Vector3(1331.052f, 0.0f, 363.5868f);
            v2 = new Vector3(1310.242f, 0.0f, 328.263f);
            v3 = new Vector3(1310.242f, 0.0f, 363.5868f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-1160.503f, 37.71128f, 764.5182f);
            v1 = new Vector3(-1132.503f, 0.0f, 736.7141f);
            v2 = new Vector3(-1188.504f, 0.0f, 792.3224f);
            v3 = new Vector3(-1132.503f, 0.0f, 792.3224f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(97.29164f, 8.026384f, 513.4468f);
            v1 = new Vector3(200.5509f, 0.0f, 464.6979f);
            v2 = new Vector3(-5.967674f, 0.0f, 562.1956f);
            v3 = new Vector3(200.5509f, 0.0f, 562.1956f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(594.6602f, 13.34013f, 1252.097f);
            v1 = new Vector3(697.9196f, 0.0f, 1181.034f);
            v2 = new Vector3(491.401f, 0.0f, 1323.159f);
            v3 = new Vector3(697.9196f, 0.0f, 1323.159f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(469.8669f, 22.8376f, 701.9912f);
            v1 = new Vector3(499.5096f, 0.0f, 691.342f);
            v2 = new Vector3(440.2242f, 0.0f, 712.6404f);
            v3 = new Vector3(499.5096f, 0.0f, 712.6404f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(750.4676f, 42.29267f, -456.8469f);
            v1 = new Vector3(670.0695f, 0.0f, -376.108f);
            v2 = new Vector3(830.8658f, 0.0f, -537.5857f);
            v3 = new Vector3(670.0695f, 0.0f, -537.5857f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(732.2511f, 21.3043f, 119.0861f);
            v1 = new Vector3(696.985f, 0.0f, 146.6653f);
            v2 = new Vector3(767.5172f, 0.0f, 91.50686f);
            v3 = new Vector3(696.985f, 0.0f, 91.50686f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-1249.927f, 21.3043f, 137.11f);
            v1 = new Vector3(-1277.506f, 0.0f, 101.844f);
            v2 = new Vector3(-1222.348f, 0.0f, 172.3761f);
            v3 = new Vector3(-1222.348f, 0.0f, 101.844f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-1081.176f, 15.40703f, 93.06278f);
            v1 = new Vector3(-1104.245f, 2.0E-06f, 102.9304f);
            v2 = new Vector3(-1058.107f, 6.0E-06f, 83.19515f);
            v3 = new Vector3(-1104.245f, 2.0E-06f, 83.19514f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-1256.095f, 21.3043f, 56.2703f);
            v1 = new Vector3(-1301.293f, 0.0f, 11.26299f);
            v2 = new Vector3(-1210.897f, 0.0f, 101.2776f);
            v3 = new Vector3(-1210.897f, 0.0f, 11.263f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-1256.095f, 21.3043f, 217.818f);
            v1 = new Vector3(-1301.293f, 0.0f, 172.8107f);
            v2 = new Vector3(-1210.897f, 0.0f, 262.8253f);
            v3 = new Vector3(-1210.897f, 0.0f, 172.8107f);
            CreateBoxFromFace(center, v1, v2, v3);
            // v1 sits at y 92.49042 while v2 and v3 are at 1.829426, so this face is tilted. v1-v2
            // is still longest (about 278 in authored units), so sideX = v3 - v1 runs down the
            // slope. CreateBox uses sideX as its forward axis, so the box is turned to follow the
            // slope rather than lying level.
            center = new Vector3(-1130.323f, 48.07974f, -481.1109f);
            v1 = new Vector3(-1172.841f, 92.49042f, -356.2315f);
            v2 = new Vector3(-1087.805f, 1.829426f, -605.3206f);
            v3 = new Vector3(-1172.841f, 1.829426f, -605.3206f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-1139.239f, 45.78183f, -345.036f);
            v1 = new Vector3(-1187.204f, 0.0f, -335.6101f);
            v2 = new Vector3(-1091.274f, 0.0f, -354.4619f);
            v3 = new Vector3(-1187.204f, 0.0f, -354.4619f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-1183.032f, 46.05386f, -460.463f);
            v1 = new Vector3(-1192.507f, 90.13669f, -355.4468f);
            v2 = new Vector3(-1173.556f, 0.172497f, -564.706f);
            v3 = new Vector3(-1192.507f, 0.172497f, -564.706f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-169.1037f, 25.91875f, -843.7943f);
            v1 = new Vector3(-242.8471f, 0.0f, -812.1954f);
            v2 = new Vector3(-95.36029f, 0.0f, -875.3933f);
            v3 = new Vector3(-242.8471f, 0.0f, -875.3933f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-126.8996f, 26.10056f, -915.7207f);
            v1 = new Vector3(-95.30064f, 0.0f, -875.8179f);
            v2 = new Vector3(-158.4985f, 0.0f, -955.6235f);
            v3 = new Vector3(-158.4985f, 0.0f, -875.8179f);
            CreateBoxFromFace(center, v1, v2, v3);
            // The v1-v2 edge here spans about 2679 authored units and is longest. The centre's x
            // and z equal that edge's midpoint. The legs are v3-v1 (152.1 along z) and v2-v3
            // (2674.6 along x). After the 0.1 scale and the 1.1 enlargement the box is about 16.7
            // by 294.2. sideZ is (0, 2 × 42.257, 0), about 93.0 high after enlargement. The three
            // blocks that follow share the centre height 422.5704.
            center = new Vector3(-4.262695f, 422.5704f, -1336.074f);
            v1 = new Vector3(-1341.585f, 0.0f, -1260.011f);
            v2 = new Vector3(1333.06f, 0.0f, -1412.137f);
            v3 = new Vector3(-1341.585f, 0.0f, -1412.137f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-4.262695f, 422.5704f, 1403.384f);
            v1 = new Vector3(-1341.585f, 0.0f, 1479.446f);
            v2 = new Vector3(1333.06f, 0.0f, 1327.321f);
            v3 = new Vector3(-1341.585f, 0.0f, 1327.321f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1408.021f, 422.5704f, 27.73083f);
            v1 = new Vector3(1331.958f, 0.0f, -1427.029f);
            v2 = new Vector3(1484.083f, 0.0f, 1482.491f);
            v3 = new Vector3(1484.083f, 0.0f, -1427.029f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-1416.608f, 422.5704f, 27.73083f);
            v1 = new Vector3(-1492.67f, 0.0f, -1427.029f);
            v2 = new Vector3(-1340.545f, 0.0f, 1482.491f);
            v3 = new Vector3(-1340.545f, 0.0f, -1427.029f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1163.273f, 29.69424f, 154.8008f);
            v1 = new Vector3(1089.53f, 0.0f, 186.3997f);
            v2 = new Vector3(1237.017f, 0.0f, 123.2019f);
            v3 = new Vector3(1089.53f, 0.0f, 123.2019f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1205.477f, 29.69424f, 82.87444f);
            v1 = new Vector3(1237.076f, 0.0f, 122.7773f);
            v2 = new Vector3(1173.879f, 0.0f, 42.97163f);
            v3 = new Vector3(1173.879f, 0.0f, 122.7773f);
            CreateBoxFromFace(center, v1, v2, v3);
            // v3 shares no coordinate with v1 or v2, so this face is not aligned with the x and z
            // axes. v1-v2 (about 127.6) is still longest. The legs v3-v1 = (38.203, 0, -81.927)
            // and v2-v3 = (81.581, 0, 38.042) have a dot product of about zero. So the corner at
            // v3 is a right angle and the box comes out turned in the x-z plane.
            center = new Vector3(1174.719f, 21.3043f, 447.5701f);
            v1 = new Vector3(1114.827f, 0.0f, 469.5125f);
            v2 = new Vector3(1234.611f, 0.0f, 425.6277f);
            v3 = new Vector3(1153.03f, 0.0f, 387.5859f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-37.00777f, 25.96109f, 1068.517f);
            v1 = new Vector3(-54.81832f, 0.0f, 1050.707f);
            v2 = new Vector3(-19.19723f, 0.0f, 1086.328f);
            v3 = new Vector3(-19.19722f, 0.0f, 1050.707f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(230.3848f, 25.96109f, 1068.517f);
            v1 = new Vector3(212.5742f, 0.0f, 1086.328f);
            v2 = new Vector3(248.1953f, 0.0f, 1050.707f);
            v3 = new Vector3(212.5742f, 0.0f, 1050.707f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-372.0071f, 27.05448f, 1021.915f);
            v1 = new Vector3(-389.8177f, 0.0f, 1039.725f);
            v2 = new Vector3(-354.1966f, 0.0f, 1004.104f);
            v3 = new Vector3(-389.8177f, 0.0f, 1004.104f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-739.666f, 38.7103f, 973.969f);
            v1 = new Vector3(-717.0306f, 0.0f, 951.3336f);
            v2 = new Vector3(-762.3015f, 0.0f, 996.6044f);
            v3 = new Vector3(-717.0306f, 0.0f, 996.6044f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(725.6771f, 23.59428f, 880.4034f);
            v1 = new Vector3(709.2428f, 0.0f, 863.9691f);
            v2 = new Vector3(742.1115f, 0.0f, 896.8377f);
            v3 = new Vector3(742.1115f, 0.0f, 863.9691f);
            CreateBoxFromFace(center, v1, v2, v3);
            // All three corners sit at y 16.88656, and the centre is 7.51464 higher. sideZ is
            // therefore 2 × 0.751464 ≈ 1.503 after scaling, or 1.653 after enlargement, and the
            // box rests on a raised face rather than at ground level.
            center = new Vector3(98.23211f, 24.4012f, 471.7334f);
            v1 = new Vector3(92.19572f, 16.88656f, 466.0891f);
            v2 = new Vector3(104.2685f, 16.88656f, 477.3776f);
            v3 = new Vector3(104.2685f, 16.88656f, 466.0891f);
            CreateBoxFromFace(center, v1, v2, v3);
            // The corners lie slightly below zero (y -0.133386). Nothing in CreateBoxFromFace
            // clamps heights, so negative values pass through with only the mirroring and the 0.1
            // scale applied.
            center = new Vector3(-841.4569f, 7.381258f, -216.9742f);
            v1 = new Vector3(-847.4933f, -0.133386f, -222.6185f);
            v2 = new Vector3(-835.4206f, -0.133386f, -211.33f);
            v3 = new Vector3(-835.4206f, -0.133386f, -222.6185f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1147.241f, 9.102065f, -12.20631f);
            v1 = new Vector3(1140.937f, 0.0f, -57.21477f);
            v2 = new Vector3(1153.544f, 0.0f, 32.80214f);
            v3 = new Vector3(1153.544f, 0.0f, -57.21477f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1206.197f, 13.82629f, -74.16632f);
            v1 = new Vector3(1188.535f, 0.0f, -63.76151f);
            v2 = new Vector3(1223.859f, 0.0f, -84.57114f);
            v3 = new Vector3(1188.535f, 0.0f, -84.57114f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(323.2334f, 13.82629f, 1313.97f);
            v1 = new Vector3(305.5715f, 0.0f, 1324.375f);
            v2 = new Vector3(340.8953f, 0.0f, 1303.565f);
            v3 = new Vector3(305.5715f, 0.0f, 1303.565f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-332.4431f, 7.381258f, -1106.718f);
            v1 = new Vector3(-338.4794f, -0.133386f, -1112.362f);
            v2 = new Vector3(-326.4067f, -0.133386f, -1101.074f);
            v3 = new Vector3(-326.4067f, -0.133386f, -1112.362f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-836.3892f, 26.44165f, 1294.714f);
            v1 = new Vector3(-903.3375f, 0.165161f, 1325.942f);
            v2 = new Vector3(-769.4408f, 0.165161f, 1263.487f);
            v3 = new Vector3(-903.3375f, 0.165161f, 1263.487f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(397.2998f, 28.1279f, -885.8525f);
            v1 = new Vector3(516.632f, 0.0f, -994.0469f);
            v2 = new Vector3(277.9675f, 0.0f, -777.6583f);
            v3 = new Vector3(516.632f, 0.0f, -777.6583f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(395.5739f, 8.430401f, -1012.531f);
            v1 = new Vector3(468.049f, 0.0f, -1030.81f);
            v2 = new Vector3(323.0988f, 0.0f, -994.2509f);
            v3 = new Vector3(468.049f, 0.0f, -994.251f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(307.6509f, 8.830026f, -1012.531f);
            v1 = new Vector3(322.1974f, 16.89141f, -1030.81f);
            v2 = new Vector3(293.3963f, 0.2631f, -994.2509f);
            v3 = new Vector3(322.1974f, 16.89141f, -994.251f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(482.9906f, 8.408069f, -1013.369f);
            v1 = new Vector3(468.2207f, 16.05246f, -995.0894f);
            v2 = new Vector3(497.483f, 0.250032f, -1031.649f);
            v3 = new Vector3(468.2207f, 16.05246f, -1031.649f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(682.2698f, 8.408069f, 1162.207f);
            v1 = new Vector3(667.5f, 16.05246f, 1180.486f);
            v2 = new Vector3(696.7623f, 0.250032f, 1143.927f);
            v3 = new Vector3(667.5f, 16.05246f, 1143.927f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(506.9302f, 8.830026f, 1162.301f);
            v1 = new Vector3(521.4767f, 16.89141f, 1144.021f);
            v2 = new Vector3(492.6756f, 0.2631f, 1180.581f);
            v3 = new Vector3(521.4767f, 16.89141f, 1180.581f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(594.8531f, 8.430401f, 1162.301f);
            v1 = new Vector3(667.3282f, 0.0f, 1144.021f);
            v2 = new Vector3(522.3781f, 0.0f, 1180.581f);
            v3 = new Vector3(667.3282f, 0.0f, 1180.581f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-1162.895f, 22.5354f, 878.8385f);
            v1 = new Vector3(-1157.89f, 0.0f, 794.3547f);
            v2 = new Vector3(-1167.899f, 0.0f, 963.3225f);
            v3 = new Vector3(-1157.89f, 0.0f, 963.3225f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-855.7432f, 21.2628f, 973.1168f);
            v1 = new Vector3(-850.7386f, 0.0f, 925.6075f);
            v2 = new Vector3(-860.7477f, 0.0f, 1020.626f);
            v3 = new Vector3(-850.7386f, 0.0f, 1020.626f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-855.7432f, 26.27649f, 824.8496f);
            v1 = new Vector3(-850.7386f, 0.0f, 803.3477f);
            v2 = new Vector3(-860.7477f, 0.0f, 846.3515f);
            v3 = new Vector3(-850.7386f, 0.0f, 846.3515f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-870.5613f, 16.00236f, 782.8953f);
            v1 = new Vector3(-891.0958f, 0.767203f, 789.8717f);
            v2 = new Vector3(-849.6343f, 30.69355f, 775.9188f);
            v3 = new Vector3(-891.0958f, 0.767203f, 775.9188f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-841.6126f, 30.65701f, 782.971f);
            v1 = new Vector3(-849.1167f, 30.05586f, 789.6489f);
            v2 = new Vector3(-834.1085f, 30.05586f, 776.2931f);
            v3 = new Vector3(-849.1167f, 30.05586f, 776.2931f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-841.3311f, 36.82185f, 797.1538f);
            v1 = new Vector3(-848.3074f, 31.47336f, 790.1002f);
            v2 = new Vector3(-834.3546f, 41.6208f, 804.5922f);
            v3 = new Vector3(-834.3545f, 31.47336f, 790.1002f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-842.1525f, 41.53102f, 825.428f);
            v1 = new Vector3(-849.6566f, 40.92987f, 845.9086f);
            v2 = new Vector3(-834.6484f, 40.92987f, 804.9474f);
            v3 = new Vector3(-849.6566f, 40.92987f, 804.9474f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-880.0371f, 23.54581f, 852.7257f);
            v1 = new Vector3(-827.5801f, 0.0f, 846.9368f);
            v2 = new Vector3(-932.494f, 0.0f, 858.5146f);
            v3 = new Vector3(-827.5801f, 0.0f, 858.5146f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-880.0371f, 23.59941f, 919.3822f);
            v1 = new Vector3(-827.5801f, 0.0f, 913.5933f);
            v2 = new Vector3(-932.494f, 0.0f, 925.1711f);
            v3 = new Vector3(-827.5801f, 0.0f, 925.1711f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-822.496f, 9.898559f, -465.7242f);
            v1 = new Vector3(-821.6521f, 17.46507f, -520.4753f);
            v2 = new Vector3(-863.8953f, 2.332059f, -429.8844f);
            v3 = new Vector3(-821.6521f, 2.332111f, -520.4753f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-661.6138f, 41.53102f, -399.031f);
            v1 = new Vector3(-641.1332f, 40.92987f, -391.5269f);
            v2 = new Vector3(-682.0944f, 40.92987f, -406.5352f);
            v3 = new Vector3(-682.0944f, 40.92987f, -391.5269f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-885.611f, 37.87644f, -194.0186f);
            v1 = new Vector3(-913.6116f, 0.165161f, -166.2143f);
            v2 = new Vector3(-857.6105f, 0.165161f, -221.8227f);
            v3 = new Vector3(-913.6116f, 0.165161f, -221.8227f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-689.9746f, 36.82185f, -399.8526f);
            v1 = new Vector3(-697.0282f, 31.47336f, -392.8761f);
            v2 = new Vector3(-682.5361f, 41.6208f, -406.8291f);
            v3 = new Vector3(-697.0282f, 31.47336f, -406.8291f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-704.1573f, 30.65701f, -399.571f);
            v1 = new Vector3(-697.4794f, 30.05586f, -392.0669f);
            v2 = new Vector3(-710.8353f, 30.05586f, -407.0751f);
            v3 = new Vector3(-710.8353f, 30.05586f, -392.0669f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-681.9485f, 22.59273f, -385.4404f);
            v1 = new Vector3(-724.9216f, 0.0f, -390.445f);
            v2 = new Vector3(-638.9753f, 0.0f, -380.4359f);
            v3 = new Vector3(-638.9753f, 0.0f, -390.445f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-704.0447f, 16.00236f, -428.1589f);
            v1 = new Vector3(-711.0212f, 0.7672f, -448.6933f);
            v2 = new Vector3(-697.0682f, 30.69355f, -407.2319f);
            v3 = new Vector3(-697.0683f, 0.7672f, -448.6933f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-632.6011f, 26.27649f, -352.7353f);
            v1 = new Vector3(-638.3901f, 0.0f, -396.3602f);
            v2 = new Vector3(-626.8122f, 0.0f, -309.1104f);
            v3 = new Vector3(-626.8122f, 0.0f, -396.3602f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-963.1526f, 21.58677f, -276.0256f);
            v1 = new Vector3(-968.1572f, 0.0f, -199.8901f);
            v2 = new Vector3(-958.1481f, 0.0f, -352.161f);
            v3 = new Vector3(-968.1572f, 0.0f, -352.161f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-941.3575f, 22.35094f, -194.3517f);
            v1 = new Vector3(-968.3226f, 0.0f, -199.3562f);
            v2 = new Vector3(-914.3923f, 0.0f, -189.3471f);
            v3 = new Vector3(-914.3923f, 0.0f, -199.3562f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-979.6707f, 16.00236f, -209.4568f);
            v1 = new Vector3(-986.6472f, 0.7672f, -229.9912f);
            v2 = new Vector3(-972.6942f, 30.69355f, -188.5298f);
            v3 = new Vector3(-972.6942f, 0.7672f, -229.9912f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-979.7833f, 30.65701f, -180.8689f);
            v1 = new Vector3(-973.1053f, 30.05586f, -173.3648f);
            v2 = new Vector3(-986.4612f, 30.05586f, -188.373f);
            v3 = new Vector3(-986.4612f, 30.05586f, -173.3648f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-965.6005f, 36.82185f, -181.1505f);
            v1 = new Vector3(-972.6541f, 31.47336f, -174.1741f);
            v2 = new Vector3(-958.162f, 41.6208f, -188.127f);
            v3 = new Vector3(-972.6541f, 31.47336f, -188.127f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-936.075f, 41.53102f, -180.329f);
            v1 = new Vector3(-957.7203f, 40.92987f, -187.8331f);
            v2 = new Vector3(-914.4297f, 40.92987f, -172.8249f);
            v3 = new Vector3(-914.4297f, 40.92987f, -187.8331f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1045.788f, 23.02693f, -1053.837f);
            v1 = new Vector3(1039.999f, 0.0f, -1095.144f);
            v2 = new Vector3(1051.577f, 0.0f, -1012.529f);
            v3 = new Vector3(1051.577f, 0.0f, -1095.144f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1103.116f, 20.60847f, -1001.235f);
            v1 = new Vector3(1097.327f, 0.0f, -1108.031f);
            v2 = new Vector3(1108.905f, 0.0f, -894.4401f);
            v3 = new Vector3(1108.905f, 0.0f, -1108.031f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1073.762f, 41.53102f, -1123.962f);
            v1 = new Vector3(1053.282f, 40.92987f, -1131.466f);
            v2 = new Vector3(1094.243f, 40.92987f, -1116.458f);
            v3 = new Vector3(1094.243f, 40.92987f, -1131.466f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1102.432f, 37.87644f, -866.0712f);
            v1 = new Vector3(1074.432f, 0.165161f, -838.267f);
            v2 = new Vector3(1130.433f, 0.165161f, -893.8754f);
            v3 = new Vector3(1074.432f, 0.165161f, -893.8754f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1102.123f, 36.82185f, -1123.14f);
            v1 = new Vector3(1109.177f, 31.47336f, -1130.117f);
            v2 = new Vector3(1094.685f, 41.6208f, -1116.164f);
            v3 = new Vector3(1109.177f, 31.47336f, -1116.164f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1116.306f, 30.65701f, -1123.422f);
            v1 = new Vector3(1109.628f, 30.05586f, -1130.926f);
            v2 = new Vector3(1122.984f, 30.05586f, -1115.918f);
            v3 = new Vector3(1122.984f, 30.05586f, -1130.926f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(684.6821f, 21.62153f, -787.6758f);
            v1 = new Vector3(641.6222f, 0.0f, -792.6804f);
            v2 = new Vector3(727.7421f, 0.0f, -782.6713f);
            v3 = new Vector3(727.7421f, 0.0f, -792.6804f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(963.0768f, 20.92867f, -1101.13f);
            v1 = new Vector3(933.5178f, 0.0f, -1106.135f);
            v2 = new Vector3(992.636f, 0.0f, -1096.126f);
            v3 = new Vector3(992.636f, 0.0f, -1106.135f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1116.193f, 16.00236f, -1094.834f);
            v1 = new Vector3(1123.17f, 0.7672f, -1074.3f);
            v2 = new Vector3(1109.217f, 30.69355f, -1115.761f);
            v3 = new Vector3(1109.217f, 0.7672f, -1074.3f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(989.8359f, 23.18143f, -1053.837f);
            v1 = new Vector3(984.0469f, 0.0f, -1095.144f);
            v2 = new Vector3(995.6248f, 0.0f, -1012.529f);
            v3 = new Vector3(995.6248f, 0.0f, -1095.144f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(947.2264f, 35.66267f, 1028.038f);
            v1 = new Vector3(953.9044f, 35.06152f, 1035.542f);
            v2 = new Vector3(940.5485f, 35.06152f, 1020.534f);
            v3 = new Vector3(940.5485f, 35.06152f, 1035.542f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(961.4092f, 41.82751f, 1027.756f);
            v1 = new Vector3(954.3557f, 36.47902f, 1034.733f);
            v2 = new Vector3(968.8477f, 46.62646f, 1020.78f);
            v3 = new Vector3(954.3557f, 36.47902f, 1020.78f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(990.9348f, 46.53669f, 1028.578f);
            v1 = new Vector3(969.2894f, 45.93553f, 1021.074f);
            v2 = new Vector3(1012.58f, 45.93553f, 1036.082f);
            v3 = new Vector3(1012.58f, 45.93553f, 1021.074f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1025.019f, 19.69596f, 1160.141f);
            v1 = new Vector3(1149.25f, 0.0f, 1158.38f);
            v2 = new Vector3(900.7872f, 0.0f, 1161.902f);
            v3 = new Vector3(1149.25f, 0.0f, 1161.902f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1035.327f, 10.00003f, 1030.173f);
            v1 = new Vector3(1087.612f, 0.0f, 975.9421f);
            v2 = new Vector3(983.0413f, 0.0f, 1084.404f);
            v3 = new Vector3(1087.612f, 0.0f, 1084.404f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1035.225f, 27.20296f, 1030.027f);
            v1 = new Vector3(1097.303f, 20.60612f, 965.8807f);
            v2 = new Vector3(973.1469f, 20.60612f, 1094.174f);
            v3 = new Vector3(1097.303f, 20.60612f, 1094.174f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1035.308f, 41.52682f, 1031.946f);
            v1 = new Vector3(1080.065f, 34.33568f, 985.697f);
            v2 = new Vector3(990.5513f, 34.33568f, 1078.194f);
            v3 = new Vector3(1080.065f, 34.33568f, 1078.194f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(947.5442f, 18.25117f, 995.4712f);
            v1 = new Vector3(938.9979f, 35.15182f, 1020.141f);
            v2 = new Vector3(956.0905f, 0.849394f, 971.1522f);
            v3 = new Vector3(938.9979f, 0.849394f, 971.1522f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1211.146f, 10.24482f, -584.6597f);
            v1 = new Vector3(1220.184f, 0.0f, -567.5149f);
            v2 = new Vector3(1202.107f, 0.0f, -601.8044f);
            v3 = new Vector3(1202.107f, 0.0f, -567.5149f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-458.5684f, 19.89236f, 32.40201f);
            v1 = new Vector3(-452.7794f, 0.0f, 58.72203f);
            v2 = new Vector3(-464.3573f, 0.0f, 6.081985f);
            v3 = new Vector3(-464.3573f, 0.0f, 58.72203f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-332.6855f, 23.44462f, 293.7171f);
            v1 = new Vector3(-326.8966f, 0.0f, 331.3932f);
            v2 = new Vector3(-338.4745f, 0.0f, 256.041f);
            v3 = new Vector3(-338.4745f, 0.0f, 331.3932f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-457.4985f, 34.15247f, 87.98306f);
            v1 = new Vector3(-429.6942f, 0.0f, 115.9836f);
            v2 = new Vector3(-485.3026f, 0.0f, 59.9825f);
            v3 = new Vector3(-485.3026f, 0.0f, 115.9836f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-457.808f, 41.53102f, 47.39482f);
            v1 = new Vector3(-437.3274f, 40.92987f, 54.89893f);
            v2 = new Vector3(-478.2885f, 40.92987f, 39.89071f);
            v3 = new Vector3(-478.2885f, 40.92987f, 54.89893f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-486.0821f, 36.82185f, 46.57336f);
            v1 = new Vector3(-493.1358f, 31.47336f, 53.54982f);
            v2 = new Vector3(-478.6437f, 41.6208f, 39.59689f);
            v3 = new Vector3(-493.1358f, 31.47336f, 39.59688f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-431.8007f, 21.55005f, 338.8319f);
            v1 = new Vector3(-399.6909f, 0.0f, 343.8364f);
            v2 = new Vector3(-463.9104f, 0.0f, 333.8273f);
            v3 = new Vector3(-463.9104f, 0.0f, 343.8364f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-500.3407f, 16.00236f, 75.80372f);
            v1 = new Vector3(-493.3642f, 0.767203f, 96.33813f);
            v2 = new Vector3(-507.3171f, 30.69355f, 54.87669f);
            v3 = new Vector3(-507.3171f, 0.767203f, 96.33812f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-500.2649f, 30.65701f, 46.85497f);
            v1 = new Vector3(-493.587f, 30.05586f, 54.35908f);
            v2 = new Vector3(-506.9428f, 30.05586f, 39.35086f);
            v3 = new Vector3(-506.9428f, 30.05586f, 54.35908f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-405.1046f, 23.75668f, 293.7171f);
            v1 = new Vector3(-399.3156f, 0.0f, 331.3932f);
            v2 = new Vector3(-410.8935f, 0.0f, 256.041f);
            v3 = new Vector3(-410.8935f, 0.0f, 331.3932f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(97.8573f, 8.430401f, 445.6865f);
            v1 = new Vector3(170.3324f, 0.0f, 427.4068f);
            v2 = new Vector3(25.3822f, 0.0f, 463.9662f);
            v3 = new Vector3(170.3324f, 0.0f, 463.9661f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(185.274f, 8.408069f, 445.5919f);
            v1 = new Vector3(170.5041f, 16.05246f, 463.8716f);
            v2 = new Vector3(199.7664f, 0.250032f, 427.3122f);
            v3 = new Vector3(170.5041f, 16.05246f, 427.3123f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(9.934326f, 8.830026f, 445.6865f);
            v1 = new Vector3(24.4808f, 16.89141f, 427.4068f);
            v2 = new Vector3(-4.320268f, 0.2631f, 463.9662f);
            v3 = new Vector3(24.4808f, 16.89141f, 463.9661f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(501.5641f, 22.51265f, 417.2635f);
            v1 = new Vector3(507.7144f, 0.0f, 439.0295f);
            v2 = new Vector3(495.4138f, 0.0f, 395.4975f);
            v3 = new Vector3(495.4138f, 0.0f, 439.0295f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(554.8469f, 23.18143f, 433.8566f);
            v1 = new Vector3(549.0579f, 0.0f, 395.8257f);
            v2 = new Vector3(560.6358f, 0.0f, 471.8874f);
            v3 = new Vector3(560.6358f, 0.0f, 395.8257f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(613.8412f, 23.02693f, 433.8566f);
            v1 = new Vector3(608.0523f, 0.0f, 395.8257f);
            v2 = new Vector3(619.6302f, 0.0f, 471.8874f);
            v3 = new Vector3(619.6302f, 0.0f, 395.8257f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(487.0014f, 16.00236f, 403.1763f);
            v1 = new Vector3(493.9779f, 0.7672f, 423.7107f);
            v2 = new Vector3(480.0249f, 30.69355f, 382.2493f);
            v3 = new Vector3(480.0249f, 0.7672f, 423.7107f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(501.7047f, 36.82185f, 374.0484f);
            v1 = new Vector3(494.651f, 31.47336f, 381.0249f);
            v2 = new Vector3(509.1431f, 41.6208f, 367.0719f);
            v3 = new Vector3(494.651f, 31.47336f, 367.0719f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(530.0655f, 41.53102f, 374.8699f);
            v1 = new Vector3(550.5461f, 40.92987f, 382.3741f);
            v2 = new Vector3(509.5849f, 40.92987f, 367.3658f);
            v3 = new Vector3(509.5849f, 40.92987f, 382.3741f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(487.1141f, 30.65701f, 374.5884f);
            v1 = new Vector3(480.4362f, 30.05586f, 367.0843f);
            v2 = new Vector3(493.792f, 30.05586f, 382.0926f);
            v3 = new Vector3(493.792f, 30.05586f, 367.0843f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(69.18053f, 8.430401f, 799.3961f);
            v1 = new Vector3(165.2913f, 0.0f, 781.1165f);
            v2 = new Vector3(-26.93027f, 0.0f, 817.6758f);
            v3 = new Vector3(165.2913f, 0.0f, 817.6757f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-48.48525f, 8.617785f, 799.9556f);
            v1 = new Vector3(-69.48267f, -0.187728f, 816.8861f);
            v2 = new Vector3(-27.18469f, 16.66235f, 783.025f);
            v3 = new Vector3(-69.48267f, -0.187728f, 783.025f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(186.8368f, 8.617785f, 799.9556f);
            v1 = new Vector3(207.8342f, -0.187728f, 783.025f);
            v2 = new Vector3(165.5363f, 16.66235f, 816.8861f);
            v3 = new Vector3(207.8342f, -0.187728f, 816.8861f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(186.8368f, 8.617785f, 864.462f);
            v1 = new Vector3(207.8342f, -0.187728f, 847.5315f);
            v2 = new Vector3(165.5363f, 16.66235f, 881.3926f);
            v3 = new Vector3(207.8342f, -0.187728f, 881.3926f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(69.18053f, 8.430401f, 863.9026f);
            v1 = new Vector3(165.2913f, 0.0f, 845.6229f);
            v2 = new Vector3(-26.93027f, 0.0f, 882.1823f);
            v3 = new Vector3(165.2913f, 0.0f, 882.1822f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-48.48525f, 8.617785f, 864.462f);
            v1 = new Vector3(-69.48267f, -0.187728f, 881.3926f);
            v2 = new Vector3(-27.18469f, 16.66235f, 847.5315f);
            v3 = new Vector3(-69.48267f, -0.187728f, 847.5315f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(71.25618f, 17.01023f, 831.9712f);
            v1 = new Vector3(151.8109f, 7.23085f, 823.579f);
            v2 = new Vector3(-9.298553f, 7.23085f, 840.3635f);
            v3 = new Vector3(151.8109f, 7.23085f, 840.3635f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-89.20033f, 15.26159f, 847.1367f);
            v1 = new Vector3(-64.81745f, 8.292534f, 833.4023f);
            v2 = new Vector3(-114.3543f, 13.10545f, 861.0777f);
            v3 = new Vector3(-61.21695f, 8.292534f, 846.8395f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-36.41148f, 13.11564f, 835.0723f);
            v1 = new Vector3(-12.79378f, 8.397638f, 823.9333f);
            v2 = new Vector3(-60.01711f, 8.674639f, 846.35f);
            v3 = new Vector3(-10.3873f, 8.608178f, 837.6332f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-142.6061f, 24.16969f, 864.7819f);
            v1 = new Vector3(-121.0459f, 13.55094f, 848.8406f);
            v2 = new Vector3(-166.484f, 25.92752f, 880.8593f);
            v3 = new Vector3(-116.3769f, 12.53003f, 861.9052f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-215.484f, 45.73932f, 896.1148f);
            v1 = new Vector3(-173.144f, 25.55972f, 869.8101f);
            v2 = new Vector3(-260.4906f, 57.19283f, 923.2266f);
            v3 = new Vector3(-167.7073f, 25.08192f, 882.6061f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(206.8655f, 29.03555f, 831.477f);
            v1 = new Vector3(260.9542f, 38.58318f, 823.4026f);
            v2 = new Vector3(155.1355f, 10.63787f, 839.6917f);
            v3 = new Vector3(260.8795f, 38.82245f, 839.7626f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(307.1263f, 76.13879f, 838.8081f);
            v1 = new Vector3(355.3682f, 103.6082f, 839.111f);
            v2 = new Vector3(264.0234f, 41.15982f, 839.5556f);
            v3 = new Vector3(352.3769f, 103.8112f, 855.1958f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-299.3318f, 139.2143f, 910.8389f);
            v1 = new Vector3(-150.5924f, 115.9238f, 962.3346f);
            v2 = new Vector3(-448.6815f, 153.4892f, 857.8428f);
            v3 = new Vector3(-155.9248f, 114.1661f, 975.0626f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-86.18503f, 114.204f, 1016.816f);
            v1 = new Vector3(-15.78532f, 105.839f, 1054.097f);
            v2 = new Vector3(-156.2158f, 113.5563f, 977.9421f);
            v3 = new Vector3(-23.45681f, 103.5146f, 1065.466f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-558.0543f, 181.3194f, 849.4166f);
            v1 = new Vector3(-450.3111f, 154.0993f, 847.2341f);
            v2 = new Vector3(-667.6768f, 199.6577f, 850.38f);
            v3 = new Vector3(-451.3521f, 152.4291f, 861.0054f);
            CreateBoxFromFace(center, v1, v2, v3);
            // The centre is straight over the v1-v2 midpoint (95.8361, 1268.6115) and 128.8961
            // above corners at y 0. The legs are both 46.585. The result is a column about 5.12 by
            // 5.12 and 28.36 high (2 × 12.88961 × 1.1).
            center = new Vector3(95.83612f, 128.8961f, 1268.611f);
            v1 = new Vector3(72.54372f, 0.0f, 1245.319f);
            v2 = new Vector3(119.1285f, 0.0f, 1291.904f);
            v3 = new Vector3(119.1285f, 0.0f, 1245.319f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(69.18053f, 48.00313f, 869.6724f);
            v1 = new Vector3(165.2913f, 44.89539f, 857.3683f);
            v2 = new Vector3(-26.93027f, 49.21947f, 882.3045f);
            v3 = new Vector3(165.2913f, 49.21947f, 882.3045f);
            CreateBoxFromFace(center, v1, v2, v3);
            // The corners span about 91.4 in y and almost nothing in z, so this face is nearly
            // vertical. sideX = v3 - v1 points almost straight up. The centre is only 0.96
            // authored units in z from the v1-v2 midpoint. The box comes out as a thin slab about
            // 10.05 by 17.45 and only 0.21 thick.
            center = new Vector3(68.79395f, 47.56908f, 885.2678f);
            v1 = new Vector3(148.1166f, 1.875889f, 886.3895f);
            v2 = new Vector3(-10.52873f, 93.2692f, 886.0657f);
            v3 = new Vector3(148.1166f, 93.26904f, 886.0657f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-234.4501f, 37.87986f, 819.8491f);
            v1 = new Vector3(-262.2644f, 0.165161f, 792.3672f);
            v2 = new Vector3(-206.6358f, 0.165161f, 847.3309f);
            v3 = new Vector3(-206.6358f, 0.165161f, 792.3672f);
            CreateBoxFromFace(center, v1, v2, v3);
            // This block has the same x and z centre as the first block (245.9369, -186.6548). Its
            // corners are at y 19.2704 and its centre at 40.77798. So it yields a second, smaller
            // box that sits over the first and overlaps its top slightly, rather than a copy of
            // it.
            center = new Vector3(245.9369f, 40.77798f, -186.6548f);
            v1 = new Vector3(259.5319f, 19.2704f, -200.3276f);
            v2 = new Vector3(232.342f, 19.2704f, -172.9819f);
            v3 = new Vector3(259.5319f, 19.2704f, -172.9819f);
            CreateBoxFromFace(center, v1, v2, v3);
            // The corners share no coordinates and v1-v2 (about 55.7) is longest. The legs v3-v1 =
            // (13.90, 0, -51.86) and v2-v3 = (14.41, 0, 3.86) have a dot product of about zero, so
            // the right angle is again at v3. If a face's corners were not at a right angle,
            // CreateWorld would keep sideX's direction and rebuild the second axis at a right
            // angle to it. The box sizes would still be the unadjusted edge lengths.
            center = new Vector3(869.1945f, 15.40703f, -41.47905f);
            v1 = new Vector3(855.0413f, 0.0f, -17.47831f);
            v2 = new Vector3(883.3477f, 0.0f, -65.47978f);
            v3 = new Vector3(868.9378f, 0.0f, -69.3409f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(597.9546f, 15.40703f, -41.47905f);
            v1 = new Vector3(597.6979f, 0.0f, -13.6172f);
            v2 = new Vector3(598.2112f, 0.0f, -69.3409f);
            v3 = new Vector3(583.8014f, 0.0f, -65.47978f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-728.1262f, 13.82629f, 1313.97f);
            v1 = new Vector3(-745.7881f, 0.0f, 1324.375f);
            v2 = new Vector3(-710.4644f, 0.0f, 1303.565f);
            v3 = new Vector3(-745.7881f, 0.0f, 1303.565f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-1081.913f, 15.40703f, 280.091f);
            v1 = new Vector3(-1100.968f, 0.0f, 264.7694f);
            v2 = new Vector3(-1062.858f, 0.0f, 295.4126f);
            v3 = new Vector3(-1057.75f, 0.0f, 276.3497f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(528.1771f, 22.83759f, 389.9184f);
            v1 = new Vector3(560.5291f, 0.0f, 385.1369f);
            v2 = new Vector3(495.8252f, 0.0f, 394.7f);
            v3 = new Vector3(560.5291f, 0.0f, 394.7f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-963.1526f, 21.58677f, -624.2772f);
            v1 = new Vector3(-968.1572f, 0.0f, -567.8287f);
            v2 = new Vector3(-958.1481f, 0.0f, -680.7258f);
            v3 = new Vector3(-968.1572f, 0.0f, -680.7258f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1068.7f, 20.92867f, -1101.13f);
            v1 = new Vector3(1040.966f, 0.0f, -1106.135f);
            v2 = new Vector3(1096.434f, 0.0f, -1096.126f);
            v3 = new Vector3(1096.434f, 0.0f, -1106.135f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(78.7297f, 7.316922f, -187.4028f);
            v1 = new Vector3(56.01447f, 0.61959f, -161.7269f);
            v2 = new Vector3(101.7503f, 12.87448f, -213.0788f);
            v3 = new Vector3(56.01447f, 0.61959f, -213.0788f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(124.9085f, 20.18195f, -187.4028f);
            v1 = new Vector3(102.1933f, 13.48462f, -161.7269f);
            v2 = new Vector3(147.9291f, 25.73951f, -213.0788f);
            v3 = new Vector3(102.1933f, 13.48462f, -213.0788f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(190.7991f, 46.69023f, -187.4028f);
            v1 = new Vector3(148.6607f, 26.3898f, -161.7269f);
            v2 = new Vector3(233.4361f, 65.92123f, -213.0788f);
            v3 = new Vector3(148.6607f, 26.3898f, -213.0788f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-554.6876f, 7.316922f, -735.2942f);
            v1 = new Vector3(-577.4028f, 0.61959f, -709.6183f);
            v2 = new Vector3(-531.6669f, 12.87448f, -760.9701f);
            v3 = new Vector3(-577.4028f, 0.61959f, -760.9701f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-239.4402f, 7.316923f, 730.5521f);
            v1 = new Vector3(-216.725f, 0.619591f, 704.8762f);
            v2 = new Vector3(-262.4609f, 12.87448f, 756.228f);
            v3 = new Vector3(-216.725f, 0.619591f, 756.228f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-456.3234f, 71.96168f, 87.98306f);
            v1 = new Vector3(-420.9698f, 68.95393f, 123.5864f);
            v2 = new Vector3(-491.677f, 68.95393f, 52.37975f);
            v3 = new Vector3(-491.677f, 68.95393f, 123.5864f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-43.92212f, 4.297801f, 100.0053f);
            v1 = new Vector3(-45.62941f, -0.077665f, 91.91951f);
            v2 = new Vector3(-42.21482f, -0.077665f, 108.0912f);
            v3 = new Vector3(-35.73999f, -0.077665f, 98.84416f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(117.0215f, 7.381258f, 135.2466f);
            v1 = new Vector3(122.6657f, -0.133386f, 129.2102f);
            v2 = new Vector3(111.3772f, -0.133386f, 141.283f);
            v3 = new Vector3(122.6657f, -0.133386f, 141.283f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(18.77896f, 9.898553f, -67.44003f);
            v1 = new Vector3(73.53002f, 17.46505f, -66.59605f);
            v2 = new Vector3(-17.06087f, 2.332058f, -108.8393f);
            v3 = new Vector3(73.53002f, 2.332099f, -66.59605f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(156.2738f, 41.53102f, 122.7508f);
            v1 = new Vector3(148.7697f, 40.92987f, 143.2313f);
            v2 = new Vector3(163.7779f, 40.92987f, 102.2702f);
            v3 = new Vector3(148.7697f, 40.92987f, 102.2702f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-176.3601f, 34.13903f, 93.01006f);
            v1 = new Vector3(-204.1643f, 0.148864f, 65.00949f);
            v2 = new Vector3(-148.5559f, 0.148864f, 121.0106f);
            v3 = new Vector3(-148.5559f, 0.148864f, 65.00949f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(157.0954f, 36.82185f, 94.38998f);
            v1 = new Vector3(150.1189f, 31.47336f, 87.33636f);
            v2 = new Vector3(164.0718f, 41.6208f, 101.8284f);
            v3 = new Vector3(164.0718f, 31.47336f, 87.33636f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(156.8138f, 30.65701f, 80.20719f);
            v1 = new Vector3(149.3096f, 30.05586f, 86.88509f);
            v2 = new Vector3(164.3179f, 30.05586f, 73.5293f);
            v3 = new Vector3(149.3096f, 30.05586f, 73.5293f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(142.6832f, 22.59273f, 102.4161f);
            v1 = new Vector3(147.6878f, 0.0f, 59.443f);
            v2 = new Vector3(137.6786f, 0.0f, 145.3892f);
            v3 = new Vector3(147.6877f, 0.0f, 145.3892f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(185.4017f, 16.00236f, 80.3198f);
            v1 = new Vector3(205.9361f, 0.7672f, 73.34334f);
            v2 = new Vector3(164.4746f, 30.69355f, 87.29628f);
            v3 = new Vector3(205.9361f, 0.7672f, 87.29628f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(109.9781f, 26.27649f, 151.7634f);
            v1 = new Vector3(153.603f, 0.0f, 145.9745f);
            v2 = new Vector3(66.35312f, 0.0f, 157.5524f);
            v3 = new Vector3(153.603f, 0.0f, 157.5524f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-176.027f, 22.35094f, 37.2636f);
            v1 = new Vector3(-171.0224f, 0.0f, 10.29842f);
            v2 = new Vector3(-181.0315f, 0.0f, 64.22877f);
            v3 = new Vector3(-171.0224f, 0.0f, 64.22875f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-160.9218f, 16.00236f, -1.049591f);
            v1 = new Vector3(-140.3874f, 0.7672f, -8.026075f);
            v2 = new Vector3(-181.8488f, 30.69355f, 5.926893f);
            v3 = new Vector3(-140.3874f, 0.7672f, 5.926867f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-189.5098f, 30.65701f, -1.16217f);
            v1 = new Vector3(-197.0139f, 30.05586f, 5.51573f);
            v2 = new Vector3(-182.0056f, 30.05586f, -7.840071f);
            v3 = new Vector3(-197.0139f, 30.05586f, -7.840063f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-189.2281f, 36.82185f, 13.02062f);
            v1 = new Vector3(-196.2046f, 31.47336f, 5.96699f);
            v2 = new Vector3(-182.2517f, 41.6208f, 20.45904f);
            v3 = new Vector3(-182.2517f, 31.47336f, 5.966985f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-190.0497f, 41.53102f, 42.54606f);
            v1 = new Vector3(-182.5456f, 40.92987f, 20.9008f);
            v2 = new Vector3(-197.5538f, 40.92987f, 64.19132f);
            v3 = new Vector3(-182.5455f, 40.92987f, 64.19131f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-74.35275f, 9.17527f, 306.806f);
            v1 = new Vector3(-53.1456f, -1.364773f, 281.13f);
            v2 = new Vector3(-96.05859f, 18.64589f, 332.4819f);
            v3 = new Vector3(-53.14559f, -1.364774f, 332.4819f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-606.4189f, 7.94705f, 599.1593f);
            v1 = new Vector3(-624.2338f, 13.03116f, 638.7119f);
            v2 = new Vector3(-589.5038f, 0.390485f, 559.6068f);
            v3 = new Vector3(-624.2338f, 13.03116f, 559.6068f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-642.3462f, 7.94705f, 599.1593f);
            v1 = new Vector3(-659.2612f, 0.390483f, 638.7119f);
            v2 = new Vector3(-624.5313f, 13.03116f, 559.6068f);
            v3 = new Vector3(-659.2612f, 0.390483f, 559.6068f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-149.369f, 22.35094f, 15.926f);
            v1 = new Vector3(-170.6033f, 0.0f, 10.92146f);
            v2 = new Vector3(-128.1348f, 0.0f, 20.93053f);
            v3 = new Vector3(-128.1348f, 0.0f, 10.92144f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-176.3601f, 71.62457f, 93.01005f);
            v1 = new Vector3(-211.6965f, 68.18118f, 57.42416f);
            v2 = new Vector3(-141.0237f, 68.18118f, 128.5959f);
            v3 = new Vector3(-141.0238f, 68.18118f, 57.42413f);
            CreateBoxFromFace(center, v1, v2, v3);
            // This block shares its x-z centre (-1151.359, -1010.378) with an earlier block whose
            // centre is 33.83968 high. All corners are at y 68.38958 and the centre is 3.35114
            // above them. That gives a thin box at that height: sideZ = 2 × 0.335114 ≈ 0.670, or
            // 0.737 after enlargement.
            center = new Vector3(-1151.359f, 71.74072f, -1010.378f);
            v1 = new Vector3(-1116.047f, 68.38958f, -1045.857f);
            v2 = new Vector3(-1186.672f, 68.38958f, -974.8985f);
            v3 = new Vector3(-1116.047f, 68.38958f, -974.8985f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-805.6558f, 62.43619f, -1022.034f);
            v1 = new Vector3(-822.5709f, 54.87963f, -992.8181f);
            v2 = new Vector3(-787.8409f, 67.52029f, -1051.25f);
            v3 = new Vector3(-822.5709f, 54.87963f, -1051.25f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-769.7286f, 62.43619f, -1022.034f);
            v1 = new Vector3(-787.5436f, 67.52029f, -992.8181f);
            v2 = new Vector3(-752.8136f, 54.87963f, -1051.25f);
            v3 = new Vector3(-787.5436f, 67.52029f, -1051.25f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-275.8732f, 64.67732f, -919.1351f);
            v1 = new Vector3(-293.6881f, 69.76143f, -901.4417f);
            v2 = new Vector3(-258.9581f, 57.12077f, -936.8287f);
            v3 = new Vector3(-293.6881f, 69.76143f, -936.8287f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-311.8004f, 64.67732f, -919.1351f);
            v1 = new Vector3(-328.7155f, 57.12076f, -901.4417f);
            v2 = new Vector3(-293.9855f, 69.76143f, -936.8287f);
            v3 = new Vector3(-328.7155f, 57.12076f, -936.8287f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-268.4247f, 20.15924f, -942.2479f);
            v1 = new Vector3(-274.1544f, 0.531982f, -927.855f);
            v2 = new Vector3(-262.695f, 0.531982f, -956.6409f);
            v3 = new Vector3(-280.5832f, 0.531982f, -951.8477f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-787.3417f, 63.49982f, -967.2971f);
            v1 = new Vector3(-828.5936f, 70.68238f, -990.8775f);
            v2 = new Vector3(-746.0896f, 53.84482f, -944.6166f);
            v3 = new Vector3(-746.0896f, 70.68238f, -990.8775f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(216.1977f, 60.02777f, -579.8581f);
            v1 = new Vector3(192.972f, 46.448f, -549.4581f);
            v2 = new Vector3(240.6388f, 71.27394f, -610.2581f);
            v3 = new Vector3(192.972f, 46.448f, -610.2581f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(265.5102f, 59.75484f, -579.8581f);
            v1 = new Vector3(241.2001f, 71.28146f, -549.4581f);
            v2 = new Vector3(288.5781f, 45.90874f, -610.2581f);
            v3 = new Vector3(241.2001f, 71.28146f, -610.2581f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(774.7593f, 66.31703f, -573.025f);
            v1 = new Vector3(750.4491f, 77.84366f, -539.6774f);
            v2 = new Vector3(797.8271f, 52.47095f, -606.3727f);
            v3 = new Vector3(750.4491f, 77.84366f, -606.3727f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(725.4467f, 66.58994f, -573.025f);
            v1 = new Vector3(702.221f, 53.01017f, -539.6774f);
            v2 = new Vector3(749.8878f, 77.83611f, -606.3727f);
            v3 = new Vector3(702.221f, 53.01017f, -606.3727f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1055.917f, 65.54482f, 79.85133f);
            v1 = new Vector3(1038.39f, 73.85529f, 101.0522f);
            v2 = new Vector3(1072.549f, 55.56206f, 58.65046f);
            v3 = new Vector3(1038.39f, 73.85529f, 58.65046f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1020.364f, 65.74158f, 79.85133f);
            v1 = new Vector3(1003.619f, 55.95084f, 101.0522f);
            v2 = new Vector3(1037.986f, 73.84985f, 58.65046f);
            v3 = new Vector3(1003.619f, 55.95084f, 58.65046f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-1242.397f, 60.22204f, 136.6624f);
            v1 = new Vector3(-1260.807f, 58.54501f, 94.39456f);
            v2 = new Vector3(-1223.988f, 58.54501f, 178.9302f);
            v3 = new Vector3(-1223.988f, 58.54501f, 94.39458f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(732.2491f, 60.22204f, 112.3433f);
            v1 = new Vector3(689.9813f, 58.54501f, 130.753f);
            v2 = new Vector3(774.5169f, 58.54501f, 93.93358f);
            v3 = new Vector3(689.9813f, 58.54501f, 93.93358f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1154.043f, 65.71265f, 154.6575f);
            v1 = new Vector3(1094.321f, 60.51086f, 164.4242f);
            v2 = new Vector3(1213.765f, 60.51086f, 144.8909f);
            v3 = new Vector3(1094.321f, 60.51086f, 144.8909f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(1204.236f, 65.71265f, 95.10327f);
            v1 = new Vector3(1194.47f, 60.51086f, 46.58075f);
            v2 = new Vector3(1214.003f, 60.51086f, 143.6258f);
            v3 = new Vector3(1214.003f, 60.51086f, 46.58077f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(543.9307f, 21.62153f, 681.6381f);
            v1 = new Vector3(500.8708f, 0.0f, 676.6335f);
            v2 = new Vector3(586.9906f, 0.0f, 686.6426f);
            v3 = new Vector3(586.9907f, 0.0f, 676.6334f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(472.4124f, 7.316923f, 623.5274f);
            v1 = new Vector3(495.1276f, 0.619591f, 597.8515f);
            v2 = new Vector3(449.3918f, 12.87448f, 649.2033f);
            v3 = new Vector3(495.1277f, 0.619591f, 649.2033f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-171.0229f, 7.94705f, -287.5009f);
            v1 = new Vector3(-188.8379f, 13.03116f, -247.9483f);
            v2 = new Vector3(-154.1079f, 0.390485f, -327.0534f);
            v3 = new Vector3(-188.8379f, 13.03116f, -327.0534f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-206.9502f, 7.94705f, -287.5009f);
            v1 = new Vector3(-223.8653f, 0.390483f, -247.9483f);
            v2 = new Vector3(-189.1353f, 13.03116f, -327.0534f);
            v3 = new Vector3(-223.8653f, 0.390483f, -327.0534f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-461.1014f, 8.450952f, -37.03065f);
            v1 = new Vector3(-483.1465f, -0.200657f, -11.35473f);
            v2 = new Vector3(-438.6527f, 15.99374f, -62.70657f);
            v3 = new Vector3(-483.1465f, -0.200658f, -62.70657f);
            CreateBoxFromFace(center, v1, v2, v3);
            center = new Vector3(-885.6109f, 30.22541f, -235.6797f);
            v1 = new Vector3(-906.3113f, 2.796322f, -241.8323f);
            v2 = new Vector3(-864.9108f, 5.258698f, -248.5977f);
            v3 = new Vector3(-906.3113f, 5.258697f, -248.5977f);
            // Here the centre is about 26.2 above the v1-v2 midpoint, and 9.5 from it along z. So
            // sideZ leans rather than pointing straight up. CreateBox uses only sideZ's length, so
            // the lean affects the box's depth but not its orientation.
            CreateBoxFromFace(center, v1, v2, v3);
        }

        /// <summary>
        /// Turns one right-triangle face into an immovable box. The centre and corners are first
        /// mirrored in x and z and scaled by 0.1. The corner opposite the longest edge is taken as
        /// the right angle, and its two edges give the box's width and length. Twice the offset
        /// from the longest edge's midpoint to the centre gives its depth. The midpoint of a right
        /// triangle's hypotenuse is the centre of the rectangle its legs span, so the box's
        /// footprint is that rectangle and the face is one half of it.
        /// </summary>
        public void CreateBoxFromFace(Vector3 center, Vector3 v1, Vector3 v2, Vector3 v3)
        {
            // A half-turn about Y negates x and z and leaves y unchanged: cos π is -1, and sin π
            // is only float rounding, about -8.7e-8.
            Matrix transform = Matrix.CreateRotationY(MathHelper.Pi);
            // Multiplying a Matrix by 0.1f scales all sixteen elements, M44 included.
            // Vector3.Transform reads only the rotation rows and the M41 to M43 translation, which
            // stay zero. So the net effect is a uniform 0.1 scale after the half-turn: (245.9369,
            // 9.552479, -186.6548) becomes about (-24.594, 0.955, 18.665).
            transform *= 0.1f;
            // All four points get the same transform, which keeps their layout and right angles
            // and only shrinks every length by a factor of ten. The edge comparison below
            // therefore picks the same edge as it would on the authored values.
            center = Vector3.Transform(center, transform);
            v1 = Vector3.Transform(v1, transform);
            v2 = Vector3.Transform(v2, transform);
            v3 = Vector3.Transform(v3, transform);

            // Stays 0 when neither the first nor the second length equals the maximum. That
            // selects the default case, where the v3-v1 edge is longest.
            int longestEdge = 0;
            // lengths[0] is edge v1-v2, lengths[1] is v2-v3 and lengths[2] is v3-v1. Each switch
            // case below treats the corner opposite its longest edge as the right angle.
            float[] lengths = new float[3];
            lengths[0] = (v1 - v2).Length();
            lengths[1] = (v2 - v3).Length();
            lengths[2] = (v3 - v1).Length();

            // sideX and sideY are the two legs that meet at the right-angle corner, and sideZ is
            // the depth vector. Every switch branch assigns all three, which C# requires before
            // the length check can read them.
            Vector3 sideX, sideY, sideZ;
            // The exact == tests match because FindMax returns one of the array's own values
            // unchanged. On a tie the earlier edge wins. For example, if v1-v2 and v2-v3 both
            // measure 5 and v3-v1 measures 3, case 1 is chosen.
            float max = FindMax(lengths);
            if (lengths[0] == max)
                longestEdge = 1;
            else if (lengths[1] == max)
                longestEdge = 2;

            switch (longestEdge)
            {
                // Right angle at v3: the legs are v3-v1 and v2-v3, and the centre offset is
                // measured from the midpoint of v1-v2. Every face checked in the level-1 table
                // lands here.
                case 1:
                    sideX = v3 - v1;
                    sideY = v2 - v3;
                    // sideZ is twice the vector from the longest edge's midpoint to the centre. A
                    // box centred on center with that depth therefore has its lower side level
                    // with the midpoint, when the centre sits straight over it. In the first block
                    // this is 2 × (0, 0.955, 0) = (0, 1.910, 0).
                    sideZ = 2f * (center - (v1 + v2) / 2f);
                    break;
                // Right angle at v1. Take transformed corners v1 (0,0,0), v2 (30,0,0) and v3
                // (0,0,40). The lengths are 30, 50 and 40, so this case runs with sideX =
                // (-30,0,0) and sideY = (0,0,40). The offset is taken from the v2-v3 midpoint
                // (15,0,20).
                case 2:
                    sideX = v1 - v2;
                    sideY = v3 - v1;
                    sideZ = 2f * (center - (v2 + v3) / 2f);
                    break;
                // Right angle at v2. This case is reached only when v3-v1 is strictly longer than
                // both other edges. For example, v1 (0,0,40), v2 (0,0,0) and v3 (30,0,0) give
                // lengths 40, 30 and 50. Then sideX = (0,0,40) and sideY = (-30,0,0).
                default:
                    sideX = v1 - v2;
                    sideY = v2 - v3;
                    sideZ = 2f * (center - (v3 + v1) / 2f);
                    break;
            }

            // All three sides must be nonzero. A centre exactly at the longest edge's midpoint
            // gives sideZ = 0, so that face adds no box. Repeated corners do the same: with v1
            // equal to v3, case 1 is chosen and sideX is zero. The comparison is exact, so only
            // true zeros are skipped and a very thin face still makes a box.
            if (sideX.Length() != 0f && sideY.Length() != 0f && sideZ.Length() != 0f)
            {
                // The 1.1 factor enlarges all three sides by 10 percent about the same centre.
                // Each box therefore reaches 5 percent of each side past its face on every edge.
                // In the first block the lower side drops from 0 to about -0.096.
                float scale = 1.1f;
                CreateBox(center, sideX * scale, sideY * scale, sideZ * scale);
            }
        }
        
        /// <summary>
        /// Creates one immovable SolidObject centred at center, with its axes taken from vx and vy.
        /// vz contributes only its length, so its direction is discarded and the third axis is
        /// always the cross product of vx and vy. vx and vy must be nonzero and not parallel,
        /// because Matrix.CreateWorld normalises their cross product. In CreateBoxFromFace they are
        /// the two legs of a right angle, so they are never parallel.
        /// </summary>
        public void CreateBox(Vector3 center, Vector3 vx, Vector3 vy, Vector3 vz)
        {
            // A factor of 1 keeps the sizes from CreateBoxFromFace unchanged. Any other value would scale the
            // position and the size of every box together.
            float SCALE = 1.0f;

            center *= SCALE;
            vx *= SCALE;
            vy *= SCALE;
            vz *= SCALE;


            // With a zero position, CreateWorld gives a pure rotation. Its Right row is
            // normalize(vx × vy), its Up row is that axis crossed with the normalised vx, and its
            // Backward row is -normalize(vx). So vx lies along local -Z, and vy is rebuilt at a
            // right angle to it if the two were not exactly perpendicular. The position is passed
            // separately as center.
            Matrix orientation = Matrix.CreateWorld(Vector3.Zero, vx, vy);
            // The lengths are ordered to line up with the X, Y and Z rows of orientation. X is the
            // face normal (vx × vy) and gets the depth |vz|. Y follows vy and gets |vy|. Z lies
            // along vx and gets |vx|. For the first block that is about (2.10, 7.80, 7.85).
            SolidObject box = new SolidObject(G.game,
                                              null,
                                              new Vector3(vz.Length(), vy.Length(), vx.Length()),
                                              orientation,
                                              center);
            box.PhysicsBody.Immovable = true;
            // Each accepted face becomes its own component in G.game.Components, and no field of
            // this class keeps a reference to the box.
            G.game.Components.Add(box);
        }


        /// <summary>
        /// Returns the largest of len[0], len[1] and len[2] by comparing each against a running
        /// maximum. It reads exactly three elements: a shorter array throws
        /// IndexOutOfRangeException, and extra elements are ignored. The value returned is one of
        /// the inputs, unchanged, which is what the == checks in CreateBoxFromFace rely on.
        /// </summary>
        public float FindMax(float[] len)
        {
            float max = len[0];
            // The strict > keeps the earlier element on a tie. For example, {5, 5, 3} returns
            // len[0]'s value. Equal floats are the same number, so this affects only which element
            // supplies the result, not the result itself.
            if (len[1] > max) max = len[1];
            if (len[2] > max) max = len[2];

            return max;
        }
    }
}
