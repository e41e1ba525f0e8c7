// Replacement for netDxf's DxfDocument (netDxf is not served by the package registry).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using netDxf.Collections;
using netDxf.Entities;
using netDxf.Header;
using netDxf.Tables;

namespace netDxf
{
    public class DxfDocument
    {
        private readonly DxfVersion version;

        /// <summary>
        /// Layers and TextStyles start empty here, whereas netDxf's constructor fills the document
        /// with default objects such as layer "0" and the "Standard" text style, so "Standard" is
        /// written only if a caller adds it.
        /// </summary>
        public DxfDocument(DxfVersion version)
        {
            this.version = version;
            DrawingVariables = new HeaderVariables();
            Layers = new Layers();
            Entities = new List<EntityObject>();
            TextStyles = new List<TextStyle>();
        }

        public HeaderVariables DrawingVariables { get; }
        public Layers Layers { get; }
        public List<EntityObject> Entities { get; }
        public List<TextStyle> TextStyles { get; }

        /// <summary>
        /// Writes the document as an ASCII DXF: UTF-8 for AutoCAD 2010, Shift_JIS (ANSI_932) for AutoCAD 2004.
        /// </summary>
        public void Save(string file)
        {
            // Unlike netDxf's Save, which returns a bool and also writes sections such as BLOCKS
            // and OBJECTS, this returns nothing and writes only HEADER, TABLES and ENTITIES.
            var body = new DxfWriter();
            WriteTables(body);
            body.Write(0, "SECTION");
            body.Write(2, "ENTITIES");
            foreach (var entity in Entities)
            {
                entity.Write(body);
            }
            body.Write(0, "ENDSEC");
            body.Write(0, "EOF");

            var header = new DxfWriter();
            header.Write(0, "SECTION");
            header.Write(2, "HEADER");
            header.Write(9, "$ACADVER");
            header.Write(1, version == DxfVersion.AutoCad2004 ? "AC1018" : "AC1024");
            Encoding encoding = new UTF8Encoding(false);
            if (version == DxfVersion.AutoCad2004)
            {
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                encoding = Encoding.GetEncoding("Shift_JIS");
                header.Write(9, "$DWGCODEPAGE");
                header.Write(3, "ANSI_932");
            }
            header.Write(9, "$HANDSEED");
            header.Write(5, body.NextHandle());
            header.Write(9, "$INSUNITS");
            header.Write(70, (int)DrawingVariables.InsUnits);
            header.Write(0, "ENDSEC");

            File.WriteAllText(file, header.ToString() + body, encoding);
        }

        /// <summary>
        /// Layer 0, the added layers and those the entities are drawn on; each text style once.
        /// </summary>
        private void WriteTables(DxfWriter dxf)
        {
            var layers = new[] { new Layer("0") }
                .Concat(Layers)
                .Concat(Entities.Select(entity => entity.Layer).Where(layer => layer != null))
                .DistinctBy(layer => layer.Name)
                .ToList();

            dxf.Write(0, "SECTION");
            dxf.Write(2, "TABLES");
            WriteTable(dxf, "LTYPE", "AcDbLinetypeTableRecord", new[] { "Continuous" }, name =>
            {
                dxf.Write(2, name);
                dxf.Write(70, 0);
                dxf.Write(3, "Solid line");
                dxf.Write(72, 65);
                dxf.Write(73, 0);
                dxf.Write(40, 0.0);
            });
            WriteTable(dxf, "LAYER", "AcDbLayerTableRecord", layers, layer =>
            {
                dxf.Write(2, layer.Name);
                dxf.Write(70, 0);
                dxf.Write(62, layer.IsVisible ? layer.Color.Index : -layer.Color.Index);
                dxf.Write(6, "Continuous");
                if (layer.Transparency != null)
                {
                    dxf.Write(1001, "AcCmTransparency");
                    dxf.Write(1071, 0x02000000 | 255 * (100 - layer.Transparency.Value) / 100);
                }
            });
            WriteTable(dxf, "STYLE", "AcDbTextStyleTableRecord", TextStyles.DistinctBy(style => style.Name).ToList(), style =>
            {
                dxf.Write(2, style.Name);
                dxf.Write(70, 0);
                dxf.Write(40, 0.0);
                dxf.Write(41, 1.0);
                dxf.Write(50, 0.0);
                dxf.Write(71, 0);
                dxf.Write(42, 2.5);
                dxf.Write(3, style.FontFile);
                dxf.Write(4, "");
            });
            WriteTable(dxf, "APPID", "AcDbRegAppTableRecord", new[] { "ACAD", "AcCmTransparency" }, name =>
            {
                dxf.Write(2, name);
                dxf.Write(70, 0);
            });
            dxf.Write(0, "ENDSEC");
        }

        private static void WriteTable<T>(DxfWriter dxf, string name, string subclass, IList<T> records, Action<T> writeRecord)
        {
            dxf.Write(0, "TABLE");
            dxf.Write(2, name);
            dxf.Write(5, dxf.NextHandle());
            dxf.Write(100, "AcDbSymbolTable");
            dxf.Write(70, records.Count);
            foreach (var record in records)
            {
                dxf.Write(0, name);
                dxf.Write(5, dxf.NextHandle());
                dxf.Write(100, "AcDbSymbolTableRecord");
                dxf.Write(100, subclass);
                writeRecord(record);
            }
            dxf.Write(0, "ENDTAB");
        }
    }

    /// <summary>
    /// Group code and value pairs of an ASCII DXF, with the handles given out so far.
    /// </summary>
    internal class DxfWriter
    {
        private readonly StringBuilder text = new StringBuilder();
        private int handle;

        internal string NextHandle()
        {
            handle++;
            return handle.ToString("X");
        }

        internal void Write(int code, string value)
        {
            text.Append(code.ToString().PadLeft(3)).Append("\r\n").Append(value).Append("\r\n");
        }

        internal void Write(int code, int value)
        {
            Write(code, value.ToString(CultureInfo.InvariantCulture));
        }

        internal void Write(int code, double value)
        {
            Write(code, value.ToString("R", CultureInfo.InvariantCulture));
        }

        internal void Write(int code, Vector3 point)
        {
            Write(code, point.X);
            Write(code + 10, point.Y);
            Write(code + 20, point.Z);
        }

        public override string ToString()
        {
            return text.ToString();
        }
    }
}
