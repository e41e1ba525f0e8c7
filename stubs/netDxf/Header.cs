// Replacement for netDxf.Header (netDxf is not served by the package registry).
using netDxf.Units;

namespace netDxf.Header
{
    public enum DxfVersion
    {
        AutoCad2004,
        AutoCad2010,
    }

    public class HeaderVariables
    {
        public DrawingUnits InsUnits { get; set; }
    }
}
