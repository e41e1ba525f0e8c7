// Replacement for netDxf's Vector3 (netDxf is not served by the package registry).
namespace netDxf
{
    public struct Vector3
    {
        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static Vector3 operator +(Vector3 u, Vector3 v)
        {
            return new Vector3(u.X + v.X, u.Y + v.Y, u.Z + v.Z);
        }

        public static Vector3 operator *(Vector3 u, double a)
        {
            return new Vector3(u.X * a, u.Y * a, u.Z * a);
        }
    }
}
