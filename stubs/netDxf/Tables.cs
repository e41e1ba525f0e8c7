// Replacement for netDxf.Tables (netDxf is not served by the package registry).
namespace netDxf.Tables
{
    public class Layer
    {
        /// <summary>
        /// netDxf rejects an empty or invalid layer name, but this stub accepts any name.
        /// </summary>
        public Layer(string name)
        {
            Name = name;
            Color = AciColor.Default;
            IsVisible = true;
        }

        public string Name { get; }
        public AciColor Color { get; set; }
        public Transparency Transparency { get; set; }
        public bool IsVisible { get; set; }
    }

    public class TextStyle
    {
        public TextStyle(string name, string fontFile)
        {
            Name = name;
            FontFile = fontFile;
        }

        public string Name { get; }
        public string FontFile { get; }
    }
}
