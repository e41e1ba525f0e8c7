// Replacement for netDxf.Units (netDxf is not served by the package registry).
namespace netDxf.Units
{
    /// <summary>
    /// The drawing units, by their $INSUNITS value.
    /// </summary>
    public enum DrawingUnits
    {
        Millimeters = 4,
        Centimeters = 5,
        Meters = 6,
    }
}
