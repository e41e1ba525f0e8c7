/*
 * Calls the library directly rather than the program: the clino CSV reader, the axis drawing of
 * ClinoDxfDrawer, its arc vertex helper, the Angle and Length value types, and the incl and dist
 * readers for each drawing style. Input files are written to fresh temporary folders, and the DXF
 * output is read back through DxfFile. Most tests check only the values they assert, with no
 * shared state between them.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Dorlevel.GGDxfDrawerLib;
using Dorlevel.GGDxfDrawerLib.Clino;
using Dorlevel.GGDxfDrawerLib.Dist;
using Dorlevel.GGDxfDrawerLib.Inclino;
using Xunit;

namespace GGDxfDrawer.Tests
{
    /// <summary>
    /// The library's own public calls, and the readers' branches.
    /// </summary>
    public class LibraryTests
    {
        private static string TempFile(string name, string text, Encoding encoding)
        {
            // Each call makes its own temporary subdirectory, so no two tests write the same file.
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, name);
            File.WriteAllText(path, text, encoding);
            return path;
        }

        [Fact]
        public void ReadOyoCloudCsv_skips_the_header_and_distOffset_1_rows()
        {
            // This input covers the header line, a distOffset 0 row, a distOffset 1 row filled
            // with 9s, and a row with spaces around its fields. The asserts expect the first and
            // last rows only, with the spaces tolerated.
            var path = TempFile("oyo.csv",
                "time,id,distOffset,x,y,temperature\n" +
                "2026/01/01 00:00,7,0,1.5,-2.5,20.1\n" +
                "2026/01/01 01:00,7,1,9,9,9\n" +
                "2026/01/01 02:00, 7, 0, 0.25, 3, -1.5\n", Encoding.UTF8);

            var records = ClinoCsvReader.ReadOyoCloudCsv(path);

            Assert.Equal(new[] { new DateTime(2026, 1, 1, 0, 0, 0), new DateTime(2026, 1, 1, 2, 0, 0) }, records.Select(r => r.TimeStamp));
            Assert.Equal(new[] { 1.5, 0.25 }, records.Select(r => r.X.Degrees));
            Assert.Equal(new[] { -2.5, 3.0 }, records.Select(r => r.Y.Degrees));
            Assert.Equal(new[] { 20.1, -1.5 }, records.Select(r => r.Temperature));
        }

        [Fact]
        public void DrawDxf_draws_eight_1000mm_lines_every_45_degrees()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "axis.dxf");

            new ClinoDxfDrawer(new ClinoData()).DrawDxf(path);

            var dxf = DxfFile.Read(path);
            // "4" is the $INSUNITS value for millimetres, as DrawingUnits.Millimeters shows.
            Assert.Equal("4", dxf.Header("$INSUNITS"));
            var lines = dxf.Entities("LINE", "0");
            Assert.Equal(8, lines.Count);
            // Line i runs from the origin at i × 45 degrees. For example, i = 2 ends at (1000 cos
            // 90°, 1000 sin 90°, 0), that is (0, 1000, 0) within six places.
            for (int i = 0; i < 8; i++)
            {
                var angle = i * Math.PI / 4;
                DxfFile.AssertPoint(new double[] { 0, 0, 0 }, lines[i].Point(10));
                DxfFile.AssertPoint(new[] { 1000 * Math.Cos(angle), 1000 * Math.Sin(angle), 0 }, lines[i].Point(11));
            }
        }

        [Fact]
        public void GetArcVertexes_runs_from_the_start_angle_to_the_end_angle()
        {
            // With radius 2 and a 45 degree step from 90 to 180 degrees, both ends are included:
            // vertexes at 90, 135 and 180 degrees, which are (0, 2), (−√2, √2) and (−2, 0).
            var vertexes = ClinoDxfDrawer.GetArcVertexes(2, Angle.FromDegrees(90), Angle.FromDegrees(180), Angle.FromDegrees(45));

            Assert.Equal(3, vertexes.Length);
            DxfFile.AssertPoint(new double[] { 0, 2, 0 }, new[] { vertexes[0].X, vertexes[0].Y, vertexes[0].Z });
            DxfFile.AssertPoint(new[] { -Math.Sqrt(2), Math.Sqrt(2), 0 }, new[] { vertexes[1].X, vertexes[1].Y, vertexes[1].Z });
            DxfFile.AssertPoint(new double[] { -2, 0, 0 }, new[] { vertexes[2].X, vertexes[2].Y, vertexes[2].Z });
        }

        [Fact]
        public void Angle_converts_normalizes_and_compares()
        {
            Assert.Equal(Math.PI, Angle.FromDegrees(180).Radians, 12);
            Assert.Equal(90, Angle.FromRadians(Math.PI / 2).Degrees, 12);
            // Normalize brings an angle into one turn: −90 becomes 270 and 370 becomes 10. A
            // radian angle stays in radians, as the next two asserts show.
            Assert.Equal(270, Angle.Normalize(Angle.FromDegrees(-90)).Degrees, 12);
            Assert.Equal(10, Angle.Normalize(Angle.FromDegrees(370)).Degrees, 12);
            Assert.Equal(1.5 * Math.PI, Angle.Normalize(Angle.FromRadians(-Math.PI / 2)).Radians, 12);
            Assert.Equal(AngleUnit.Radians, Angle.Normalize(Angle.FromRadians(-Math.PI / 2)).Unit);

            // These asserts pin X as the cotangent: X = 1 gives 45 degrees, 30 degrees gives X =
            // √3, and setting X to 0 gives 90 degrees.
            Assert.Equal(45, Angle.FromX(1).Degrees, 12);
            Assert.Equal(Math.Sqrt(3), Angle.FromDegrees(30).X, 12);
            var angle = Angle.FromDegrees(0);
            angle.X = 0;
            Assert.Equal(90, angle.Degrees, 12);

            angle = Angle.FromDegrees(90);
            // Changing the Unit keeps the angle itself: 90 degrees reads as π/2 radians
            // afterwards.
            angle.Unit = AngleUnit.Radians;
            Assert.Equal(Math.PI / 2, angle.Radians, 12);

            // Operands in different units combine by their angle: 60° + π/6 rad is 90°, or π/2.
            // Both == and < compare across units, since 1 rad is about 57.3 degrees.
            Assert.Equal(Math.PI / 2, (Angle.FromDegrees(60) + Angle.FromRadians(Math.PI / 6)).Radians, 12);
            Assert.Equal(-30, (Angle.FromDegrees(30) - Angle.FromDegrees(60)).Degrees, 12);
            Assert.Equal(Angle.FromDegrees(30), Angle.FromDegrees(10) * 3);
            Assert.Equal(Angle.FromDegrees(5), Angle.FromDegrees(10) / 2);
            Assert.True(Angle.FromDegrees(10) < Angle.FromRadians(1));
            Assert.True(Angle.FromDegrees(90) > Angle.FromRadians(1));
            Assert.True(Angle.FromDegrees(180) == Angle.FromRadians(Math.PI));
            Assert.True(Angle.Empty.IsEmpty);
        }

        [Fact]
        public void Length_converts_between_units()
        {
            var length = Length.FromM(1.5);
            // 1.5 m gives exactly 1500 mm. The centimetre values are compared to nine places
            // because they may carry rounding error.
            Assert.Equal(1500, length.MM);
            Assert.Equal(150, length.CM, 9);
            Assert.Equal(150, length.GetValue(LengthUnit.CM), 9);
            Assert.Equal(1.5, length.GetValue(LengthUnit.M), 9);
            Assert.Equal(20, Length.FromCM(2).MM);
            // Setting M replaces the whole length: 2 m then reads as 2000 mm.
            length.M = 2;
            Assert.Equal(2000, length.GetValue(LengthUnit.MM));

            Assert.Equal(1510, (Length.FromM(1.5) + Length.FromCM(1)).MM, 9);
            Assert.Equal(1490, (Length.FromM(1.5) - Length.FromCM(1)).MM, 9);
            Assert.Equal(3000, (Length.FromM(1.5) * 2).MM, 9);
            Assert.Equal(750, (Length.FromM(1.5) / 2.0).MM, 9);
            Assert.True(Length.Empty.IsEmpty);
        }

        /// <summary>
        /// The incl and dist readers take the values that the drawing style names, and leave an empty field 0.
        /// </summary>
        [Theory]
        [InlineData(0, "7,8", 0, 0)]
        [InlineData(1, "7", 7, 0)]
        [InlineData(1, " ", 0, 0)]
        [InlineData(2, "7", 0, 7)]
        [InlineData(3, "7,8", 7, 8)]
        [InlineData(3, ",8", 0, 8)]
        [InlineData(3, "7,", 7, 0)]
        public void Readers_take_the_values_of_the_drawing_style(int style, string values, double x, double y)
        {
            // The cases map the style to the fields it takes. Style 0 takes none, style 1 takes
            // the value as X, style 2 takes the same single value as Y, and style 3 takes X then
            // Y. The line's first field, 2.5, always comes out as Z = 2500.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // The file is written in Shift_JIS, the encoding the readers are given here. The
            // provider registration above is needed before GetEncoding can find it on .NET.
            var path = TempFile("data.csv", $"計測器,1,{style}\n10,100,1,10,5,1\n2026/01/10 09:00,1,0\n2.5,{values}\n", Encoding.GetEncoding("Shift_JIS"));

            var incl = InclinoDataSet.ReadCsv(path).DataSource.Single().Points.Single();
            var dist = DistDataSet.ReadCsv(path).DataSource.Single().Points.Single();

            foreach (var point in new[] { incl, dist })
            {
                // Both readers must turn the same file into the same point.
                Assert.Equal(new[] { x, y, 2500 }, new[] { point.X, point.Y, point.Z });
            }
        }
    }
}
