/*
 * Turns a model's geometry into a triangle-mesh collision skin that has no owner body. The
 * constructor calls ExtractData to gather the vertices of every mesh part, moved by their bone
 * transforms, together with their triangles. It then rotates and offsets each vertex into world
 * space, builds the mesh and registers the skin directly with the collision system. Drawing uses
 * WorldMatrix, which combines the scale with the body's orientation and position.
 */
using System;
using System.Collections.Generic;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Aoob2
{
    class TriangleMeshObject : PhysicObject
    {

        private TriangleMesh triangleMesh;

        public TriangleMeshObject(Game game, Model model, Matrix orientation, Vector3 position)
            : base(game, null)
        {
            this.modelTexture = modelTexture;

            body = new Body();
            body.Position = position;
            body.Orientation = orientation;
            // The skin is created without a body and is added straight to the collision system
            // below, so it is not moved by the body.
            collision = new CollisionSkin(null);


            triangleMesh = new TriangleMesh();
            List<Vector3> collisionVertices = new List<Vector3>();
            List<TriangleVertexIndices> collisionIndices = new List<TriangleVertexIndices>();

            ExtractData(collisionVertices, collisionIndices, model);
            List<Vector3> transformedCollisionVertices = new List<Vector3>();
            Vector3 transformedPoint;
            foreach (Vector3 collisionPoint in collisionVertices)
            {
                // Scaling by 1 leaves the size unchanged, so each vertex is only rotated by
                // orientation and then shifted by position, baking the placement into the mesh.
                transformedPoint = Vector3.Transform(
                    collisionPoint, Matrix.CreateScale(1) * orientation);

                transformedPoint += position;

                transformedCollisionVertices.Add(transformedPoint);
            }
            triangleMesh.CreateMesh(transformedCollisionVertices, collisionIndices, 4, 1.0f);
            collision.AddPrimitive(triangleMesh, new MaterialProperties(0.8f, 0.7f, 0.6f));
            PhysicsSystem.CurrentPhysicsSystem.CollisionSystem.AddCollisionSkin(collision);
        }

        /// <summary>
        /// Appends the vertices and triangles of every part of every mesh to the two lists, so the
        /// lists can already hold data from earlier calls.
        /// </summary>
        public void ExtractData(List<Vector3> vertices, List<TriangleVertexIndices> indices, Model model)
        {
            Matrix[] boneTransforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                // Taken once per mesh, before any of its parts are added, and added to every index
                // of that mesh's parts.
                int startVertex = vertices.Count;

                // We want to get the mesh's vertices transformed into the world
                // space. To do that, we need a matrix which transforms them into
                // the model space, followed the world matrix.
                Matrix transform = boneTransforms[mesh.ParentBone.Index];
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    Vector3[] partVertices = new Vector3[part.NumVertices];

                    // Passing the stride makes GetData step over whole vertices and take the first
                    // Vector3 of each one.
                    int stride = part.VertexBuffer.VertexDeclaration.VertexStride;

                    // Get vertex data.
                    part.VertexBuffer.GetData(
                        part.VertexOffset * stride, partVertices, 0,
                        part.NumVertices, stride);

                    // Transform vertices into world space.
                    for (int i = 0; i != partVertices.Length; ++i)
                    {
                        // Each vertex is moved by its parent bone's absolute transform.
                        Vector3.Transform(ref partVertices[i],
                            ref transform, out partVertices[i]);
                    }

                    // Add vertices to the result list.
                    vertices.AddRange(partVertices);

                    // Only 16-bit indices can be read here; any other index size throws.
                    if (part.IndexBuffer.IndexElementSize != IndexElementSize.SixteenBits)
                        throw new Exception(string.Format(
                            "Model uses 32-bit indices, which are not supported."));

                    // Get index data.
                    short[] partIndices = new short[part.PrimitiveCount * 3];
                    // StartIndex is multiplied by 2 because each 16-bit index takes two bytes.
                    part.IndexBuffer.GetData(
                        part.StartIndex * 2, partIndices, 0, part.PrimitiveCount * 3);

                    // Construct triangle list.
                    TriangleVertexIndices[] triangles = new TriangleVertexIndices[part.PrimitiveCount];
                    for (int i = 0; i != triangles.Length; ++i)
                    {
                        // The index order is reversed, flipping the winding: a source triangle (a,
                        // b, c) is stored as (c, b, a).
                        triangles[i].I0 = partIndices[i * 3 + 2] + startVertex;
                        triangles[i].I1 = partIndices[i * 3 + 1] + startVertex;
                        triangles[i].I2 = partIndices[i * 3] + startVertex;
                    }

                    // Add triangles to the result list.
                    indices.AddRange(triangles);
                }
            }
        }

        /// <summary>
        /// Applies the scale, then the body's orientation, then its position.
        /// </summary>
        public override Matrix WorldMatrix
        {
            get { return Matrix.CreateScale(scale) *
                body.Orientation * Matrix.CreateTranslation(body.Position); }
        }

        
    }
}
