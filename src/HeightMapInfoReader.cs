using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace Aoob2
{
    /// <summary>
    /// Custom content type reader for HeightMapInfo content type.
    /// Used for loading instances from .xnb files (content manager).
    /// </summary>
    public class HeightMapInfoReader : ContentTypeReader<HeightMapInfo>
    {
        /// <summary>
        /// Reads a float scale, then two Int32 dimensions, then length × width floats row by row.
        /// This order must match the data in the .xnb file.
        /// </summary>
        protected override HeightMapInfo Read(ContentReader input, HeightMapInfo existingInstance)
        {
            // Read all necessary information.
            float terrainScale = input.ReadSingle();
            int length = input.ReadInt32(); // equals the width (terrain is assumed to be squared)
            int width = input.ReadInt32();
            float[,] heights = new float[length, width]; // the actual heights
            for (int i = 0; i < length; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    heights[i, j] = input.ReadSingle();
                }
            }
            // existingInstance is ignored, so every load returns a new object.
            return (new HeightMapInfo(heights, terrainScale));
        }
    }
}
