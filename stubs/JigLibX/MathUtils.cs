// Stand-in for JigLibX.Math.Transform and JigLibX.Utils.Array2D of the customised JigLibX physics
// library: a rigid pose and a grid of heights.
using Microsoft.Xna.Framework;

namespace JigLibX.Math
{
    public struct Transform
    {
        public Vector3 Position;
        public Matrix Orientation;

        public Transform(Vector3 position, Matrix orientation)
        {
            Position = position;
            Orientation = orientation;
        }
    }
}

namespace JigLibX.Utils
{
    public class Array2D
    {
        internal float[,] values;

        public Array2D(int nx, int nz)
        {
            values = new float[nx, nz];
        }

        internal int Nx { get { return values.GetLength(0); } }
        internal int Nz { get { return values.GetLength(1); } }

        public void SetAt(int i, int j, float value)
        {
            values[i, j] = value;
        }
    }
}
