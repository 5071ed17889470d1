using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;

namespace Aoob2.Pipeline
{
    /// <summary>
    /// Imports a .box file as a blank placeholder model: a unit cube centred on the origin with
    /// positions, normals and texture coordinates, and a BasicMaterialContent whose texture is
    /// the PNG file of the same name beside the .box file. The file's own text is not read. The
    /// default ModelProcessor turns it into a Model whose parts have a textured BasicEffect.
    /// </summary>
    [ContentImporter(".box", DisplayName = "Placeholder Box - Aoob2", DefaultProcessor = "ModelProcessor")]
    public class PlaceholderModelImporter : ContentImporter<NodeContent>
    {
        public override NodeContent Import(string filename, ContentImporterContext context)
        {
            var material = new BasicMaterialContent();
            material.Texture = new ExternalReference<TextureContent>(Path.ChangeExtension(filename, ".png"));

            MeshBuilder builder = MeshBuilder.StartMesh(Path.GetFileNameWithoutExtension(filename));
            int normalChannel = builder.CreateVertexChannel<Vector3>(VertexChannelNames.Normal());
            int uvChannel = builder.CreateVertexChannel<Vector2>(VertexChannelNames.TextureCoordinate(0));
            builder.SetMaterial(material);

            // Four corners per face, all created before the triangles, as MeshBuilder requires.
            // Seen from outside, the corners of a face go clockwise: the front face of XNA's
            // default CullCounterClockwise rasterizer state.
            Vector3[] normals = { Vector3.Right, Vector3.Left, Vector3.Up, Vector3.Down, Vector3.Backward, Vector3.Forward };
            Vector2[] uvs = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
            foreach (Vector3 normal in normals)
            {
                Vector3 side = new Vector3(normal.Y, normal.Z, normal.X);
                Vector3 up = Vector3.Cross(normal, side);
                foreach (Vector2 uv in uvs)
                    builder.CreatePosition((normal + (uv.X * 2 - 1) * side - (uv.Y * 2 - 1) * up) * 0.5f);
            }
            for (int face = 0; face < normals.Length; face++)
            {
                foreach (int i in new[] { 0, 1, 2, 0, 2, 3 })
                {
                    builder.SetVertexChannelData(normalChannel, normals[face]);
                    builder.SetVertexChannelData(uvChannel, uvs[i]);
                    builder.AddTriangleVertex(face * 4 + i);
                }
            }

            MeshContent mesh = builder.FinishMesh();
            mesh.Identity = new ContentIdentity(filename);
            return mesh;
        }
    }
}
