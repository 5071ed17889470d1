using JigLibX.Collision;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace Aoob2
{
    /// <summary>
    /// Holds all information about a heightmap which needs to be accessible while running the game.
    /// </summary>
    public class HeightMapInfo
    {
        
        /// <summary>
        /// heights is indexed [i, j] in the order HeightMapInfoReader reads it. HeightmapObject
        /// uses terrainScale both as vertex spacing and as a height multiplier.
        /// </summary>
        public HeightMapInfo(float[,] heights, float terrainScale)
        {
            this.heights = heights;
            this.terrainScale = terrainScale;

        }

        #region Fields


        // The actual heightmap.
        public float[,] heights;

        // An adjustment factor, determining what the distance between two adjacent vertices in the heightmap is.
        public float terrainScale;


        // The adjusted physics material.
        MaterialProperties material = new MaterialProperties(0.8f, 0.7f, 0.6f);


        #endregion
    }
}
