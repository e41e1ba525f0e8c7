/*
 * Turns a DXF file written by the program back into records and gives the tests lookups over them:
 * header variables, layers by name, entities by type and layer, and the vertexes after a polyline.
 * Read first picks the text encoding, then walks the file two lines at a time as group code and
 * value, starting a new record at each group code 0. Every lookup takes the first match in file
 * order, and the LINQ First calls in it throw InvalidOperationException when nothing matches,
 * which fails the calling test. AssertPoint compares three coordinates to six decimal places.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace GGDxfDrawer.Tests
{
    /// <summary>
    /// One record of a DXF file: the group code / value pairs from one group code 0 to the next.
    /// </summary>
    public class DxfRecord
    {
        public string Type { get; set; }
        public List<KeyValuePair<int, string>> Groups { get; } = new List<KeyValuePair<int, string>>();

        /// <summary>
        /// When a code appears more than once in a record, only its first value is returned.
        /// </summary>
        public string this[int code] => Groups.First(g => g.Key == code).Value;
        public string Layer => this[8];

        public double Number(int code)
        {
            return double.Parse(this[code], CultureInfo.InvariantCulture);
        }

        public double[] Point(int code)
        {
            // DXF writes a point's Y and Z at the X code plus 10 and plus 20, so Point(10) reads
            // groups 10, 20 and 30, and Point(11) reads 11, 21 and 31.
            return new[] { Number(code), Number(code + 10), Number(code + 20) };
        }
    }

    /// <summary>
    /// Reads a written ASCII DXF back: Shift_JIS where $DWGCODEPAGE says ANSI_932, else UTF-8.
    /// </summary>
    public class DxfFile
    {
        public List<DxfRecord> Records { get; } = new List<DxfRecord>();

        public static DxfFile Read(string path)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // Latin-1 maps every byte to one character, so this search for the code page name
            // cannot fail on bytes that are invalid in UTF-8 or Shift_JIS.
            var encoding = File.ReadAllText(path, Encoding.Latin1).Contains("ANSI_932") ? Encoding.GetEncoding("Shift_JIS") : Encoding.UTF8;
            var lines = File.ReadAllLines(path, encoding);
            var file = new DxfFile();
            // A trailing odd line without a value is ignored.
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                var code = int.Parse(lines[i].Trim());
                if (code == 0)
                {
                    file.Records.Add(new DxfRecord { Type = lines[i + 1] });
                }
                // The group 0 pair itself is kept as the record's first group. A group before any
                // code 0 would make Last throw on the empty list.
                file.Records.Last().Groups.Add(new KeyValuePair<int, string>(code, lines[i + 1]));
            }
            return file;
        }

        public string Header(string name)
        {
            // In the HEADER section no group 0 comes between variables, so the whole section is
            // one record, and the group after the name, such as 70 after $INSUNITS, holds the
            // value.
            var header = Records.First(r => r.Groups.Any(g => g.Value == name));
            return header.Groups[header.Groups.FindIndex(g => g.Value == name) + 1].Value;
        }

        /// <summary>
        /// Group 2 is the layer name. ToDictionary throws if two LAYER records share a name.
        /// </summary>
        public Dictionary<string, DxfRecord> Layers => Records.Where(r => r.Type == "LAYER").ToDictionary(r => r[2]);

        public List<DxfRecord> Entities(string type, string layer)
        {
            return Records.Where(r => r.Type == type && r.Layer == layer).ToList();
        }

        public List<double[]> Vertexes(DxfRecord polyline)
        {
            // The VERTEX records directly after the POLYLINE record are taken, and TakeWhile stops
            // at the first record of another type, such as SEQEND.
            return Records.Skip(Records.IndexOf(polyline) + 1).TakeWhile(r => r.Type == "VERTEX").Select(r => r.Point(10)).ToList();
        }

        public static void AssertPoint(double[] expected, double[] actual)
        {
            for (int i = 0; i < 3; i++)
            {
                // With precision 6, both values are rounded to six decimal places before they are
                // compared.
                Assert.Equal(expected[i], actual[i], 6);
            }
        }
    }
}
