// Replacement for netDxf's AciColor and Transparency (netDxf is not served by the package registry).
namespace netDxf
{
    /// <summary>
    /// A colour of the AutoCAD Color Index.
    /// </summary>
    public class AciColor
    {
        private AciColor(short index)
        {
            Index = index;
        }

        internal short Index { get; }

        public static AciColor Red => new AciColor(1);
        public static AciColor Yellow => new AciColor(2);
        public static AciColor Cyan => new AciColor(4);
        public static AciColor Default => new AciColor(7);
        public static AciColor DarkGray => new AciColor(8);

        public static AciColor FromCadIndex(short index)
        {
            return new AciColor(index);
        }
    }

    /// <summary>
    /// A transparency in percent, 0 (opaque) to 90.
    /// </summary>
    public class Transparency
    {
        private Transparency(short value)
        {
            Value = value;
        }

        internal short Value { get; }

        public static Transparency FromCadIndex(short value)
        {
            return new Transparency(value);
        }
    }
}
