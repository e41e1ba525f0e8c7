/*
 * Runs the built program with dotnet in a child process, with the type, the CSV path and the
 * output folder as arguments. It then checks the single DXF file the program writes, read back
 * through DxfFile. The tests cover the usage text and an unknown type, the depth drawings of incl,
 * dist and stra through one shared check, the gps rings and moves, and the clino pole with its
 * azimuth, scale and missing records. Input variants are made from the CSVs under Data by
 * replacing whole lines and saving them as Shift_JIS in a fresh temporary folder, so the Data
 * files are never changed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Dorlevel.GGDxfDrawer;
using Xunit;

namespace GGDxfDrawer.Tests
{
    /// <summary>
    /// The program's jobs, started with the three arguments a user types.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// The depth drawings name one layer per measurement time in this format. These two are the
        /// first and last layers that AssertDepthDrawing checks.
        /// </summary>
        private const string FirstLayer = "2026年01月10日 09時00分";
        private const string LastLayer = "2026年02月10日 09時30分";

        private static string DataPath(string name)
        {
            // Data is looked up beside the test assembly, not in the working directory.
            return Path.Combine(AppContext.BaseDirectory, "Data", name);
        }

        /// <summary>
        /// Starts the program in a process of its own, as a user does, and returns what it printed.
        /// </summary>
        private static string Start(params string[] args)
        {
            // Only standard output is redirected. It is read to the end before WaitForExit, so a
            // full pipe cannot stall the child.
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            // The Program type's assembly is the program's own DLL, and it is passed to dotnet as
            // the file to run.
            start.ArgumentList.Add(typeof(Program).Assembly.Location);
            foreach (var arg in args)
            {
                start.ArgumentList.Add(arg);
            }
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Every run must exit with 0, including the usage and unknown type runs.
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        private static DxfFile Run(string type, string csvPath, string expectedFile)
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            Start(type, csvPath, folder);
            // The folder is new, so exactly one file with the expected name must appear in it.
            Assert.Equal(new[] { expectedFile }, Directory.GetFiles(folder).Select(Path.GetFileName));
            return DxfFile.Read(Path.Combine(folder, expectedFile));
        }

        /// <summary>
        /// A shipped CSV with its lines from the first index on replaced, written as Shift_JIS.
        /// </summary>
        private static string Variant(string name, int first, params string[] replacements)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var encoding = Encoding.GetEncoding("Shift_JIS");
            var lines = File.ReadAllLines(DataPath(name), encoding);
            // CopyTo overwrites lines from index first onward and keeps the line count. It throws
            // if the replacements would run past the last line.
            replacements.CopyTo(lines, first);
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, name);
            File.WriteAllLines(path, lines, encoding);
            return path;
        }

        /// <summary>
        /// The clino CSV with other azimuth, scale and count lines.
        /// </summary>
        private static string ClinoVariant(string azimuth = "30", string scale = "0,1", string counts = "3,0")
        {
            // Index 2 means the third, fourth and fifth lines of clino.csv are replaced, in the
            // order azimuth, scale, counts.
            return Variant("clino.csv", 2, azimuth, scale, counts);
        }

        [Fact]
        public void Usage_is_printed_and_an_unknown_type_writes_nothing()
        {
            // With only two arguments the program prints its usage, and the exit code is still 0.
            Assert.StartsWith("usage: GGDxfDrawer", Start("clino", DataPath("clino.csv")));

            var folder = Directory.CreateTempSubdirectory().FullName;
            // An unknown type with a valid CSV creates no file in the folder.
            Start("unknown", DataPath("stra.csv"), folder);
            Assert.Empty(Directory.GetFiles(folder));
        }

        /// <summary>
        /// incl, dist and stra: layers, axis, eight vertical lines every 45 degrees, the depth label,
        /// only the last time stamp visible, and its lines from the axis and polyline through the points.
        /// </summary>
        private static void AssertDepthDrawing(DxfFile dxf, double radius, double[][] lastPoints)
        {
            Assert.Equal("4", dxf.Header("$INSUNITS"));
            var layers = dxf.Layers;
            // Group 62 is the layer colour index: 2 for text and 8 for the axis. A negative 62
            // marks a layer that is off, so -7 is colour 7 hidden, and only the last time stamp
            // shows.
            Assert.Equal("2", layers["テキスト"][62]);
            Assert.Equal("8", layers["軸"][62]);
            // Group 1071 holds the transparency as flag 0x02000000 with alpha 153. By the DXF rule
            // alpha = 255 × (100 − percent) / 100, this is 40 percent.
            Assert.Equal((0x02000000 | 153).ToString(), layers["軸"][1071]);
            Assert.Equal("-7", layers[FirstLayer][62]);
            Assert.Equal("7", layers[LastLayer][62]);

            var axis = dxf.Entities("LINE", "軸");
            // The first line on the axis layer ends straight below the origin, at a depth of 1000.
            DxfFile.AssertPoint(new double[] { 0, 0, -1000 }, axis[0].Point(11));
            // Both axis circles must have the radius given for the instrument.
            Assert.Equal(new[] { radius, radius }, dxf.Entities("CIRCLE", "軸").Select(c => c.Number(40)));
            // The vertical guide lines are picked as lines from z 0 to z −1000 that do not start
            // at x "0". This excludes the central axis line, which starts at the origin.
            var vertical = axis.Where(l => l.Number(30) == 0 && l.Number(31) == -1000 && l[10] != "0").ToList();
            Assert.Equal(8, vertical.Count);
            for (int i = 0; i < 8; i++)
            {
                var angle = i * Math.PI / 4;
                // Vertical i starts on the circle at i × 45 degrees. For example, radius 100 and i
                // = 1 give (70.71, 70.71, 0).
                DxfFile.AssertPoint(new[] { radius * Math.Cos(angle), radius * Math.Sin(angle), 0 }, vertical[i].Point(10));
            }
            // The depth label "5.0M" sits at z −500, halfway down the axis.
            Assert.Contains(dxf.Records, r => r.Type == "MTEXT" && r[1] == "5.0M" && r.Number(30) == -500);

            var lines = dxf.Entities("LINE", LastLayer);
            var polyline = dxf.Vertexes(dxf.Entities("POLYLINE", LastLayer).Single());
            Assert.Equal(lastPoints.Length, lines.Count);
            for (int i = 0; i < lastPoints.Length; i++)
            {
                // Each line of the last time stamp runs from the axis at the point's own depth out
                // to the point. The polyline passes through the same points in the same order.
                DxfFile.AssertPoint(new[] { 0, 0, lastPoints[i][2] }, lines[i].Point(10));
                DxfFile.AssertPoint(lastPoints[i], lines[i].Point(11));
                DxfFile.AssertPoint(lastPoints[i], polyline[i]);
            }
        }

        [Fact]
        public void Incl_draws_the_inclinometer()
        {
            var dxf = Run("incl", DataPath("incl.csv"), "孔内傾斜計B-孔内傾斜計.dxf");
            // The incl drawing has radius 100 and two points: one moved 40 in Y at depth 100, and
            // one moved 70 in X at depth 500.
            AssertDepthDrawing(dxf, 100, new[] { new double[] { 0, 40, -100 }, new double[] { 70, 0, -500 } });
            // Both label checks sit at 1.02 times the radius: 102 for radius 100 here, and 408 for
            // radius 400 with dist.
            Assert.Contains(dxf.Records, r => r.Type == "MTEXT" && r[1] == "X0" && r.Number(10) == 102);
        }

        [Fact]
        public void Dist_draws_the_pipe_strain_gauge()
        {
            var dxf = Run("dist", DataPath("dist.csv"), "パイプ式歪計C-パイプ式歪計.dxf");
            AssertDepthDrawing(dxf, 400, new[] { new double[] { 350, 0, -100 }, new double[] { 0, 0, -500 } });
            Assert.Contains(dxf.Records, r => r.Type == "MTEXT" && r[1] == "XN" && r.Number(10) == 408);
        }

        [Fact]
        public void Stra_draws_the_multi_layer_movement_meter()
        {
            var dxf = Run("stra", DataPath("stra.csv"), "多層移動計A-多層移動計.dxf");
            // For stra, all three points move along X only, by 60, 150 and 250, at depths 100, 300
            // and 500.
            AssertDepthDrawing(dxf, 300, new[] { new double[] { 60, 0, -100 }, new double[] { 150, 0, -300 }, new double[] { 250, 0, -500 } });
        }

        [Theory]
        [InlineData(1, "1,-25", 300)]
        [InlineData(0, "", 0)]
        public void Stra_sizes_the_axis_by_the_largest_value_either_side(int count, string values, double radius)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var csv = Path.Combine(Directory.CreateTempSubdirectory().FullName, "stra.csv");
            // The file holds five lines: the name with the value count and style, a settings line,
            // a time stamp line, the value line, and "5,5". With one value line "1,-25", the
            // expected radius is 300, so the larger side is −25. With no values, the axis radius
            // is 0.
            File.WriteAllLines(csv, new[] { $"多層移動計N,{count},2", "10,100,1,10,5,1", "2026/01/10 09:00,2,1", values, "5,5" }, Encoding.GetEncoding("Shift_JIS"));
            var dxf = Run("stra", csv, "多層移動計N-多層移動計.dxf");
            Assert.Equal(new[] { radius, radius }, dxf.Entities("CIRCLE", "軸").Select(c => c.Number(40)));
        }

        [Fact]
        public void Gps_draws_each_move_from_the_first_measurement()
        {
            var dxf = Run("gps", DataPath("gps.csv"), "GPS観測点D-GPS.dxf");
            // $INSUNITS 6 is metres, unlike the millimetres of the depth drawings.
            Assert.Equal("6", dxf.Header("$INSUNITS"));
            // The radii are rounded to six places because the written doubles can carry error. The
            // expected rings are five, spaced 0.02 apart.
            Assert.Equal(new[] { 0.02, 0.04, 0.06, 0.08, 0.1 }, dxf.Entities("CIRCLE", "軸").Select(c => Math.Round(c.Number(40), 6)));
            // The ring labels come first, with two decimals, then "(m)", then the four compass
            // labels. In each, \H0.6x; sets the following Latin letter to 0.6 times the text
            // height.
            Assert.Equal(new[] { "0.02", "0.04", "0.06", "0.08", "0.10", "(m)", @"南{\H0.6x;S}", @"北{\H0.6x;N}", @"西{\H0.6x;W}", @"東{\H0.6x;E}" },
                dxf.Entities("MTEXT", "テキスト").Select(t => t[1]));

            // Each measurement gets a layer named by its time. The second measurement's line
            // starts at the origin, which stands for the first measurement, and each later line
            // starts where the previous one ended.
            var second = dxf.Entities("LINE", "2026年02月01日 00時00分").Single();
            var third = dxf.Entities("LINE", "2026年03月01日 00時00分").Single();
            DxfFile.AssertPoint(new double[] { 0, 0, 0 }, second.Point(10));
            DxfFile.AssertPoint(new[] { 0.03, -0.01, -0.01 }, second.Point(11));
            DxfFile.AssertPoint(second.Point(11), third.Point(10));
            DxfFile.AssertPoint(new[] { 0.05, -0.05, -0.02 }, third.Point(11));
        }

        [Theory]
        [InlineData("2,1", new[] { 1.0, 2.0 }, new[] { "1", "2" })]
        [InlineData("0.3,0.1", new[] { 0.1, 0.2, 0.3 }, new[] { "0.1", "0.2", "0.3", "(m)" })]
        public void Gps_labels_each_ring_with_the_radius(string ringLine, double[] radii, string[] labels)
        {
            // Index 3 is the ring line. In these cases, rings go from the second value up to the
            // first in steps of the second value: "2,1" gives 1 and 2, and "0.3,0.1" gives 0.1,
            // 0.2 and 0.3. Take compares only the ring labels, and "(m)" where it is listed.
            var dxf = Run("gps", Variant("gps.csv", 3, ringLine), "GPS観測点D-GPS.dxf");
            Assert.Equal(radii, dxf.Entities("CIRCLE", "軸").Select(c => Math.Round(c.Number(40), 6)));
            Assert.Equal(labels, dxf.Entities("MTEXT", "テキスト").Select(t => t[1]).Take(labels.Length));
        }

        private static readonly double[] Location = { -12345.6, 34567.8, 120.5 };

        /// <summary>
        /// A point of the pole's frame, rotated by the azimuth (30 degrees) and moved to the location.
        /// </summary>
        private static double[] OnSite(double x, double y, double z, double azimuth = 30)
        {
            // The maths angle is the negative azimuth, so the pole frame turns clockwise in plan.
            // For example, (1, 0, 0) at 30 degrees lands at (0.866, −0.5) from the location.
            var a = -azimuth * Math.PI / 180;
            return new[] { Location[0] + x * Math.Cos(a) - y * Math.Sin(a), Location[1] + x * Math.Sin(a) + y * Math.Cos(a), Location[2] + z };
        }

        [Fact]
        public void Clino_draws_the_pole_turned_by_the_azimuth_at_the_location()
        {
            var dxf = Run("clino", DataPath("clino.csv"), "クリノポールE-クリノポール.dxf");
            // AC1018 is the DXF version string of AutoCAD 2004, and $INSUNITS 6 means metres.
            Assert.Equal("AC1018", dxf.Header("$ACADVER"));
            Assert.Equal("6", dxf.Header("$INSUNITS"));
            // The layers are expected in this order, as they appear in the file, and each has the
            // colour at the same position in the next assert.
            Assert.Equal(new[] { "0", "軸", "円周", "計測値", "ガイド線", "方位", "基準計測値" }, dxf.Layers.Keys);
            Assert.Equal(new[] { "7", "2", "2", "1", "16", "8", "11" }, dxf.Layers.Values.Select(l => l[62]));

            Assert.Equal(new[] { "N", "E", "S", "W" }, dxf.Entities("MTEXT", "方位").Select(t => t[1]));
            // The north line points straight up in Y by 1.3 and is not turned by the azimuth.
            DxfFile.AssertPoint(new[] { Location[0], Location[1] + 1.3, Location[2] }, dxf.Entities("LINE", "方位")[0].Point(11));
            // The first axis line ends at the pole frame's (1, 0, 0), which is turned by 30
            // degrees.
            DxfFile.AssertPoint(OnSite(1, 0, 0), dxf.Entities("LINE", "軸")[0].Point(11));
            Assert.Equal(new[] { "Y-", "Y+", "X-", "X+" }, dxf.Entities("MTEXT", "軸").Select(t => t[1]));

            var circle = dxf.Vertexes(dxf.Entities("POLYLINE", "円周").Single());
            // The pole circle has 361 vertexes, each 1 in plan from the location.
            Assert.Equal(361, circle.Count);
            Assert.All(circle, p => Assert.Equal(1, Math.Sqrt(Math.Pow(p[0] - Location[0], 2) + Math.Pow(p[1] - Location[1], 2)), 6));

            var roll = 10 * Math.PI / 180;
            var pitch = 20 * Math.PI / 180;
            // The first point stands upright at (0, 0, 1). The second tilts by the roll about X to
            // (0, −0.174, 0.985). The third tilts by the pitch about Y to (−0.342, 0, 0.940). All
            // are then placed on site.
            var expected = new[] { OnSite(0, 0, 1), OnSite(0, -Math.Sin(roll), Math.Cos(roll)), OnSite(-Math.Sin(pitch), 0, Math.Cos(pitch)) };
            var measured = dxf.Vertexes(dxf.Entities("POLYLINE", "計測値").Single());
            for (int i = 0; i < 3; i++)
            {
                DxfFile.AssertPoint(expected[i], measured[i]);
            }
            // The origin record's line runs from the location to the first measured point. The two
            // guide lines end at the roll and pitch points.
            var originLine = dxf.Entities("LINE", "基準計測値").Single();
            DxfFile.AssertPoint(Location, originLine.Point(10));
            DxfFile.AssertPoint(expected[0], originLine.Point(11));
            var guides = dxf.Entities("LINE", "ガイド線");
            DxfFile.AssertPoint(expected[1], guides[0].Point(11));
            DxfFile.AssertPoint(expected[2], guides[1].Point(11));
        }

        [Theory]
        [InlineData("0,2", 2, 10)]
        [InlineData("1,2", 1, 20)]
        public void Clino_scales_the_pole_length_or_the_angles(string scaleLine, double poleLength, double rollDegrees)
        {
            // In these cases the scale line's first field picks what is scaled and the second
            // gives the factor. "0,2" doubles the pole length to 2 and keeps the roll at 10
            // degrees. "1,2" keeps length 1 and doubles the roll to 20 degrees.
            var dxf = Run("clino", ClinoVariant(scale: scaleLine), "クリノポールE-クリノポール.dxf");
            var circle = dxf.Vertexes(dxf.Entities("POLYLINE", "円周").Single());
            DxfFile.AssertPoint(OnSite(poleLength, 0, 0), circle[0]);

            var roll = rollDegrees * Math.PI / 180;
            var measured = dxf.Vertexes(dxf.Entities("POLYLINE", "計測値").Single());
            // The second measured point is the roll tilt at the scaled length, checked in the
            // pole's turned frame.
            DxfFile.AssertPoint(OnSite(0, -poleLength * Math.Sin(roll), poleLength * Math.Cos(roll)), measured[1]);
        }

        [Fact]
        public void Clino_without_azimuth_or_origin_record_draws_no_azimuth_axes_and_guides_only()
        {
            // The azimuth −9999 and the counts "3,-1" leave no azimuth lines or labels and no
            // origin layer, but three guide lines are drawn.
            var dxf = Run("clino", ClinoVariant(azimuth: "-9999", counts: "3,-1"), "クリノポールE-クリノポール.dxf");

            Assert.Empty(dxf.Entities("LINE", "方位"));
            Assert.Empty(dxf.Entities("MTEXT", "方位"));
            Assert.False(dxf.Layers.ContainsKey("基準計測値"));
            Assert.Equal(3, dxf.Entities("LINE", "ガイド線").Count);
            // The axis is then drawn as if the azimuth were 0, so (1, 0, 0) is not turned.
            DxfFile.AssertPoint(OnSite(1, 0, 0, azimuth: 0), dxf.Entities("LINE", "軸")[0].Point(11));
            // Group 50 is the MTEXT rotation, so every axis label is written unrotated.
            Assert.All(dxf.Entities("MTEXT", "軸"), t => Assert.Equal("0", t[50]));
        }
    }
}
