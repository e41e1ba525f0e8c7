// Replacement for System.Windows.Media.Media3D.Matrix3D (WPF's PresentationCore, not on Linux .NET).
namespace System.Windows.Media.Media3D
{
    /// <summary>
    /// An affine transform of row vectors: p * M = x * Row1 + y * Row2 + z * Row3 + Offset.
    /// The diagonal is held less one, so that a default Matrix3D is the identity, as in WPF.
    /// </summary>
    public struct Matrix3D
    {
        private Vector3D row1;
        private Vector3D row2;
        private Vector3D row3;
        private Vector3D offset;

        public static Matrix3D Identity => new Matrix3D();

        private Vector3D Row1 => row1 + new Vector3D(1, 0, 0);
        private Vector3D Row2 => row2 + new Vector3D(0, 1, 0);
        private Vector3D Row3 => row3 + new Vector3D(0, 0, 1);

        /// <summary>
        /// Appends the rotation to what the matrix already does.
        /// </summary>
        public void Rotate(Quaternion quaternion)
        {
            row1 = quaternion.Rotate(Row1) + new Vector3D(-1, 0, 0);
            row2 = quaternion.Rotate(Row2) + new Vector3D(0, -1, 0);
            row3 = quaternion.Rotate(Row3) + new Vector3D(0, 0, -1);
            offset = quaternion.Rotate(offset);
        }

        /// <summary>
        /// Appends the translation to what the matrix already does.
        /// </summary>
        public void Translate(Vector3D offset)
        {
            this.offset += offset;
        }

        public Vector3D Transform(Vector3D vector)
        {
            return Row1 * vector.X + Row2 * vector.Y + Row3 * vector.Z;
        }

        public Point3D Transform(Point3D point)
        {
            var result = Transform(new Vector3D(point.X, point.Y, point.Z)) + offset;
            return new Point3D(result.X, result.Y, result.Z);
        }

        public void Transform(Point3D[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = Transform(points[i]);
            }
        }
    }
}
