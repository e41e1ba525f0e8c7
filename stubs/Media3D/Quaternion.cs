// Replacement for System.Windows.Media.Media3D.Quaternion (WPF's PresentationCore, not on Linux .NET).
namespace System.Windows.Media.Media3D
{
    public struct Quaternion
    {
        private readonly Vector3D axisPart;
        private readonly double w;

        /// <summary>
        /// A right-handed rotation of angleInDegrees about axisOfRotation.
        /// </summary>
        public Quaternion(Vector3D axisOfRotation, double angleInDegrees)
        {
            var halfAngle = angleInDegrees * Math.PI / 360;
            axisOfRotation.Normalize();
            axisPart = axisOfRotation * Math.Sin(halfAngle);
            w = Math.Cos(halfAngle);
        }

        /// <summary>
        /// Rotates the vector: v + 2w(u x v) + 2u x (u x v).
        /// </summary>
        internal Vector3D Rotate(Vector3D vector)
        {
            var uv = Vector3D.Cross(axisPart, vector);
            return vector + uv * (2 * w) + Vector3D.Cross(axisPart, uv) * 2;
        }
    }
}
