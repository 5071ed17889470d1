/*
 * Renders a directional-light shadow map into a square render target. Update fits an orthographic
 * light camera around the corners of the viewer's frustum. Begin binds the target and clears it to
 * white. Draw or DrawWithMultipleModels swaps each mesh part's effect for the loaded shadow
 * effect, renders with the CreateShadowMap technique, then puts the part's own effect back. End
 * unbinds the target and exposes it as ShadowMapTexture. The draws read the light view-projection
 * that Update builds, and End only acts after Begin has stored a device, so the order is Update,
 * Begin, draws, End.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Aoob2
{
    public class ShadowMap
    {
        #region Fields

        /// <summary>
        /// Width and height of the square target unless the constructor is given a size; TexelSize
        /// is its reciprocal.
        /// </summary>
        private const int DEFAULT_SHADOWMAP_SIZE = 2048;
        /// <summary>
        /// Starting value of the DepthBias property, which callers can overwrite.
        /// </summary>
        private const float DEFAULT_DEPTH_BIAS = 0.001f;

        private int size;
        private float depthBias;

        private Vector3 lightDir;
        private Matrix lightViewMatrix;
        private Matrix lightProjectionMatrix;
        private Matrix lightViewProjectionMatrix;
        /// <summary>
        /// Maps light clip coordinates to shadow-map texture coordinates; built once from size by
        /// CreateTextureScaleBiasMatrix.
        /// </summary>
        private Matrix textureMatrix;
        
        private RenderTarget2D renderTarget;
        /// <summary>
        /// Stays null until the first End that follows a Begin with a non-null device.
        /// </summary>
        private Texture2D shadowMapTexture;
        
        /// <summary>
        /// Device stored by Begin and cleared by End; while it is non-null a shadow pass is in
        /// progress.
        /// </summary>
        private GraphicsDevice graphics;
        private Effect effect;
        
        /// <summary>
        /// Holds each mesh part's own effect so it can be put back after drawing with the shadow
        /// effect.
        /// </summary>
        private Dictionary<ModelMeshPart, Effect> originalEffects;

        #endregion

        #region Properties

        public int Size
        {
            get { return size; }
        }

        public float DepthBias
        {
            get { return depthBias; }
            set { depthBias = value; }
        }

        public Vector3 LightDirection
        {
            get { return lightDir; }
        }

        public Matrix LightViewMatrix
        {
            get { return lightViewMatrix; }
        }

        public Matrix LightViewProjectionMatrix
        {
            get { return lightViewProjectionMatrix; }
        }

        public Matrix LightProjectionMatrix
        {
            get { return lightProjectionMatrix; }
        }

        public RenderTarget2D ShadowMapRenderTarget
        {
            get { return renderTarget; }
        }

        public Effect ShadowMapEffect
        {
            get { return effect; }
        }

        public Texture2D ShadowMapTexture
        {
            get { return shadowMapTexture; }
        }

        public float TexelSize
        {
            // For the default size of 2048 this is about 0.000488.
            get { return 1.0f / (float)size; }
        }

        public Matrix TextureScaleBiasMatrix
        {
            get { return textureMatrix; }
        }

        #endregion

        #region Ctors
        
        public ShadowMap(GraphicsDevice graphicsDevice, ContentManager content)
            : this(graphicsDevice, content, DEFAULT_SHADOWMAP_SIZE)
        {

        }

        /// <summary>
        /// size has to be set before Init and CreateTextureScaleBiasMatrix run, because the render
        /// target dimensions and the half-texel offset are both taken from it.
        /// </summary>
        public ShadowMap(GraphicsDevice graphicsDevice, ContentManager content, 
            int shadowMapSize)
        {
            size = shadowMapSize;
            depthBias = DEFAULT_DEPTH_BIAS;

            lightDir = Vector3.Forward;
            lightViewMatrix = Matrix.Identity;
            lightProjectionMatrix = Matrix.Identity;
            lightViewProjectionMatrix = Matrix.Identity;

            originalEffects = new Dictionary<ModelMeshPart, Effect>();

            Init(graphicsDevice, content);
            CreateTextureScaleBiasMatrix();
        }

        #endregion

        #region Methods

        /// <summary>
        /// A null device changes no render target and leaves End with nothing to undo.
        /// </summary>
        public void Begin(GraphicsDevice graphicsDevice)
        {
            graphics = graphicsDevice;
            if (graphics != null)
            {
                graphics.SetRenderTarget(renderTarget);
                graphics.Clear(Color.White);
            }
        }

        /// <summary>
        /// Clears the saved effects, then for each mesh swaps in the shadow effect, sets world and
        /// lightViewProjection, draws, and restores the originals before moving to the next mesh.
        /// </summary>
        public void Draw(Model model, Matrix world)
        {
            // note: modifies render state for rendering shadow map by replacing effects;
            // caller should save / restore device state if needed for final scene rendering

            originalEffects.Clear();
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    originalEffects[part] = part.Effect;
                    part.Effect = effect;
                }
                // Every part now shares the single shadow effect, so these parameters are set on
                // that one effect.
                foreach (Effect meshEffect in mesh.Effects)
                {
                    // render mesh using shadow map shader
                    meshEffect.CurrentTechnique = meshEffect.Techniques["CreateShadowMap"];
                    meshEffect.Parameters["world"].SetValue(world);
                    meshEffect.Parameters["lightViewProjection"].SetValue(lightViewProjectionMatrix);
                }
                mesh.Draw();
                // Restoring after each mesh leaves the model ready for normal rendering once the
                // shadow pass is over.
                foreach (KeyValuePair<ModelMeshPart, Effect> kvp in originalEffects)
                {
                    kvp.Key.Effect = kvp.Value;
                }
                originalEffects.Clear();
            }
        }

        /// <summary>
        /// shadowMapTexture is assigned only here; a RenderTarget2D is a Texture2D, so the target
        /// itself becomes the readable map.
        /// </summary>
        public void End()
        {
            if (graphics != null)
            {
                graphics.SetRenderTarget(null);
                graphics = null;
                shadowMapTexture = renderTarget;
            }
        }

        /// <summary>
        /// The light camera looks at the mean of the eight frustum corners from a point placed
        /// distance units back along lightDir, so the whole view frustum lies in front of it.
        /// </summary>
        public void Update(Vector3 lightDir, Matrix viewProjection)
        {
            this.lightDir = lightDir;
            // corners of view frustum in world space
            BoundingFrustum frustum = new BoundingFrustum(viewProjection);
            Vector3[] corners = frustum.GetCorners();

            // get center of corners
            Vector3 center = Vector3.Zero;
            foreach (Vector3 v in corners)
            {
                center += v;
            }
            center /= corners.Length;

            // calculate distance of near plane to far plane
            float distance = System.Math.Abs(frustum.Near.D) + System.Math.Abs(frustum.Far.D);

            // calculate light view matrix via center of view frustum and light direction
            // target = the world space coordinate to look at
            // up = up vector in world space to determine the orientation of the view matrix
            lightViewMatrix = Matrix.CreateLookAt(center - lightDir * distance, center, Vector3.Up);

            // transform view frustum from world space into light space
            Vector3[] corners2 = new Vector3[corners.Length];
            // These light-space corners define the box that the orthographic projection below must
            // enclose; Z is negated because the view space looks down -Z.
            Vector3.Transform(corners, ref lightViewMatrix, corners2);

            // calculate minimum and maximum extent
            BoundingBox range = BoundingBox.CreateFromPoints(corners2);

            // calculate light projection matrix
            lightProjectionMatrix = Matrix.CreateOrthographicOffCenter(
                range.Min.X, range.Max.X, range.Min.Y, range.Max.Y,
                 -range.Max.Z, -range.Min.Z);

            // transform from world space to light space and further to shadow map space
            lightViewProjectionMatrix = lightViewMatrix * lightProjectionMatrix;
        }

        /// <summary>
        /// DrawWithMultipleModels never clears the saved effects itself, so callers use this to
        /// reset them between passes.
        /// </summary>
        public void ClearOriginalEffects()
        {
            originalEffects.Clear();
        }
        /// <summary>
        /// Works like Draw, except the saved effects accumulate across calls until
        /// ClearOriginalEffects; each mesh's restore loop rewrites every part saved so far,
        /// including parts of models drawn earlier.
        /// </summary>
        public void DrawWithMultipleModels(Model model, Matrix world)
        {
            // note: modifies render state for rendering shadow map by replacing effects;
            // caller should save / restore device state if needed for final scene rendering

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    originalEffects[part] = part.Effect;
                    part.Effect = effect;
                }
                foreach (Effect meshEffect in mesh.Effects)
                {
                    // render mesh using shadow map shader
                    meshEffect.CurrentTechnique = meshEffect.Techniques["CreateShadowMap"];
                    meshEffect.Parameters["world"].SetValue(world);
                    meshEffect.Parameters["lightViewProjection"].SetValue(lightViewProjectionMatrix);
                }
                mesh.Draw();
                foreach (KeyValuePair<ModelMeshPart, Effect> kvp in originalEffects)
                {
                    kvp.Key.Effect = kvp.Value;
                }
            }
        }
        /// <summary>
        /// Sends clip x and y from -1..1 to texture u and v in 0..1, flipping y because v grows
        /// downward, and adds half a texel. For size 2048, halfTexel = 0.5 + 0.5/2048 ≈ 0.500244,
        /// so clip (-1, 1) maps to about (0.000244, 0.000244).
        /// </summary>
        private void CreateTextureScaleBiasMatrix()
        {
            float halfTexel = 0.5f + (0.5f / size);
            textureMatrix = new Matrix(
                0.5f, 0.0f, 0.0f, 0.0f,
                0.0f, -0.5f, 0.0f, 0.0f,
                0.0f, 0.0f, 0.0f, 0.0f,
                halfTexel, halfTexel, 0.0f, 1.0f);
        }

        private void Init(GraphicsDevice graphicsDevice, ContentManager content)
        {
            // Mipmapped, in the back-buffer format, with a 24-bit depth and 8-bit stencil buffer
            // so casters are depth-tested while they render into it.
            renderTarget = new RenderTarget2D(graphicsDevice, size, size,
                true, graphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.Depth24Stencil8);

            // Names are tried in order and the first that loads is kept.
            string[] effectSearchList = new[] {
                "ShadowMapping",
                "Effects\\ShadowMapping",
                "Shaders\\ShadowMapping" };

            // find and load the shadow map effect
            foreach (string name in effectSearchList)
            {
                try
                {
                    effect = content.Load<Effect>(name);
                }
                catch (ContentLoadException)
                {
                    // A failed load moves on to the next name; a successful one falls through to
                    // break.
                    continue;
                }
                break;
            }

            // effect is still null here only when every name threw ContentLoadException; any other
            // exception from Load propagates out of the loop.
            if (effect == null)
            {
                throw new ContentLoadException("Failed to load ShadowMapping.fx");
            }
        }
        #endregion

    }

 }
