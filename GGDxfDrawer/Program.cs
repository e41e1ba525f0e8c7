/*
 * Command-line entry point that reads one measurement CSV and writes one DXF drawing into a save
 * directory. Main needs exactly three arguments and picks one of five Draw methods from the first
 * one. Each Draw method reads a data set, names the file from the data set's Name plus a
 * type-specific suffix, sets up a drawer, and calls Draw last.
 */
using Dorlevel.GGDxfDrawerLib;
using Dorlevel.GGDxfDrawerLib.Clino;
using Dorlevel.GGDxfDrawerLib.Dist;
using Dorlevel.GGDxfDrawerLib.Inclino;
using Dorlevel.GGDxfDrawerLib.Stra;
using System;
using System.IO;
using System.Text;

namespace Dorlevel.GGDxfDrawer
{
	public class Program
	{
		private static void Main(string[] args)
		{
			// Makes code-page encodings available to later file reading; on .NET Core, asking for
			// such an encoding without this throws.
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

			// Any other argument count prints the usage line and exits without writing a file.
			if (args.Length != 3)
			{
				Console.WriteLine("usage: GGDxfDrawer [clino|aaa|bbb|ccc] [計測データファイルパス] [保存ディレクトリパス]");
				return;
			}

			var type = args[0];
			var inputFilePath = args[1];
			var saveDirPath = args[2];
			// Matching ignores case and surrounding spaces, so " Dist " selects DrawDist; an
			// unknown type returns silently with no message.
			switch (type.ToLower().Trim())
			{
				case "clino":
					DrawClino(inputFilePath, saveDirPath);
					break;

				case "incl":
					DrawIncl(inputFilePath, saveDirPath);
					break;

				case "dist":
					DrawDist(inputFilePath, saveDirPath);
					break;

				case "stra":
					DrawStra(inputFilePath, saveDirPath);
					break;

				case "gps":
					DrawGps(inputFilePath, saveDirPath);
					break;

				default:
					return;
			}
		}


		public static void DrawStra(string inputFilePath, string saveDirPath)
		{
			var dataSet = StraDataSet.ReadCsv(inputFilePath);

			var savePath = Path.Combine(saveDirPath, dataSet.Name + "-多層移動計.dxf");

			var drawer = new StraDxfDrawer(dataSet);
			// The XY scale is the ratio of the paper length to the data value, e.g. 10 / 50 gives
			// 0.2.
			drawer.ScaleXY = dataSet.ScaleXYPaper / dataSet.ScaleXYValue;
			// Depth per metre is divided by 1000 to get the vertical drawing scale.
			drawer.ScaleZ = dataSet.DepthPerMeter / 1000;

			drawer.DrawDepth = Length.FromM(dataSet.DrawDepth);
			drawer.MajorUnitZ = Length.FromM(dataSet.MajorUnitDepth);
			drawer.MinorUnitZ = Length.FromM(dataSet.MinorUnitDepth);

			// Draw is called only after every property is set, so the drawing uses these values.
			drawer.Draw(savePath);
		}

		public static void DrawDist(string inputFilePath, string saveDirPath)
		{
			var dataSet = DistDataSet.ReadCsv(inputFilePath);

			var savePath = Path.Combine(saveDirPath, dataSet.Name + "-パイプ式歪計.dxf");

			var drawer = new DistDxfDrawer(dataSet);
			drawer.ScaleXY = dataSet.ScaleXYPaper / dataSet.ScaleXYValue;
			drawer.ScaleZ = dataSet.DepthPerMeter / 1000;

			drawer.DrawDepth = Length.FromM(dataSet.DrawDepth);
			drawer.MajorUnitZ = Length.FromM(dataSet.MajorUnitDepth);
			drawer.MinorUnitZ = Length.FromM(dataSet.MinorUnitDepth);

			drawer.Draw(savePath);
		}

		public static void DrawIncl(string inputFilePath, string saveDirPath)
		{
			var dataSet = InclinoDataSet.ReadCsv(inputFilePath);

			var savePath = Path.Combine(saveDirPath, dataSet.Name + "-孔内傾斜計.dxf");

			var drawer = new InclinoDxfDrawer(dataSet);
			drawer.ScaleXY = dataSet.ScaleXYPaper / dataSet.ScaleXYValue;
			drawer.ScaleZ = dataSet.DepthPerMeter / 1000;

			drawer.DrawDepth = Length.FromM(dataSet.DrawDepth);
			drawer.MajorUnitZ = Length.FromM(dataSet.MajorUnitDepth);
			drawer.MinorUnitZ = Length.FromM(dataSet.MinorUnitDepth);

			drawer.Draw(savePath);
		}

		public static void DrawGps(string inputFilePath, string saveDirPath)
		{
			var dataSet = GpsDataSet.ReadCsv(inputFilePath);

			var savePath = Path.Combine(saveDirPath, dataSet.Name + "-GPS.dxf");

			var drawer = new GpsDxfDrawer(dataSet);
			// GPS takes no scale or depth settings from its data set; it uses metres and a fixed
			// value of 1 for all of them.
			drawer.LengthUnit = LengthUnit.M;
			drawer.ScaleXY = 1;
			drawer.ScaleZ = 1;

			drawer.DrawDepth = Length.FromM(1);
			drawer.MajorUnitZ = Length.FromM(1);
			drawer.MinorUnitZ = Length.FromM(1);

			drawer.Draw(savePath);
		}

		public static void DrawClino(string inputFilePath, string saveDirPath)
		{
			var dataSet = ClinoCsvReader.ReadGGraphClinoCsv(inputFilePath);

			var savePath = Path.Combine(saveDirPath, dataSet.Name + "-クリノポール.dxf");

			// No scale or depth properties are set here, so the clino drawer keeps whatever its
			// constructor sets.
			var drawer = new ClinoDxfDrawer(dataSet);
			drawer.Draw(savePath);
		}
	}
}
