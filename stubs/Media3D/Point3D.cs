// Replacement for System.Windows.Media.Media3D.Point3D (WPF's PresentationCore, not on Linux .NET).
namespace System.Windows.Media.Media3D
{
    public struct Point3D
    {
        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }
}
