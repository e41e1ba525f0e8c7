/*
 * Parses a Shift_JIS comma-separated file into an InclinoDataSet: a name, six drawing settings and
 * one InclinoMeasureDatum per time block. ReadCsv reads a header (name, block count, style code)
 * and a settings row. Each block then follows as a row of timestamp, point count and reference
 * flag, plus that many point rows. ReadCsv does not set Location.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Media.Media3D;

namespace Dorlevel.GGDxfDrawerLib.Inclino
{
    /// <summary>
    /// 引数なしのコンストラクターから生成し、csvを読み込んでフィールドに格納するとイメージ
    /// </summary>
    public class InclinoDataSet
    {
        public Location Location { get; set; }
        public string Name { get; set; }
        public List<InclinoMeasureDatum> DataSource { get; set; }

        public double DepthPerMeter { get; set; }
        public double ScaleXYValue { get; set; }
        public double ScaleXYPaper { get; set; }
        public double MajorUnitDepth { get; set; }
        public double MinorUnitDepth { get; set; }
        public double DrawDepth { get; set; }
        public InclinoDataSet()
        {
            this.DataSource = new List<InclinoMeasureDatum>();
        }

        /// <summary>
        /// The block and point counts in the file drive the reads. A shorter file makes ReadLine
        /// return null and Split throw, and extra trailing lines are left unread. Values are parsed
        /// with the current culture, and a malformed cell throws FormatException.
        /// </summary>
        public static InclinoDataSet ReadCsv(string filePath)
        {
            using (StreamReader reader = new StreamReader(filePath, Encoding.GetEncoding("Shift_JIS")))
            {
                InclinoDataSet dataSet = new InclinoDataSet();

                string[] splitted_str;
                splitted_str = reader.ReadLine().Split(',');
                dataSet.Name = splitted_str[0];

                int timeCount = Convert.ToInt32(splitted_str[1]);
                // The style code is cast without a range check. It decides which columns of each
                // point row feed X and Y.
                DrawingStyle drawingStyle = (DrawingStyle)Convert.ToInt32(splitted_str[2]);

                string[] splitted_str2 = reader.ReadLine().Split(',');
                // The settings row is in the order DrawDepth, DepthPerMeter, ScaleXYValue,
                // ScaleXYPaper, MajorUnitDepth, MinorUnitDepth, so it needs at least six columns.
                dataSet.DrawDepth = Convert.ToDouble(splitted_str2[0]);
                dataSet.DepthPerMeter = Convert.ToDouble(splitted_str2[1]);

                dataSet.ScaleXYValue = Convert.ToDouble(splitted_str2[2]);
                dataSet.ScaleXYPaper = Convert.ToDouble(splitted_str2[3]);

                dataSet.MajorUnitDepth = Convert.ToDouble(splitted_str2[4]);
                dataSet.MinorUnitDepth = Convert.ToDouble(splitted_str2[5]);

                for (int i = 0; i < timeCount; i++) {
                    var line1 = reader.ReadLine().Split(',');
                    DateTime time_record = Convert.ToDateTime(line1[0]);
                    int pointNumber = Convert.ToInt32(line1[1]);
                    bool isReferenceData = Convert.ToInt32(line1[2]) == 1;

                    // Points keep file order, one per depth row. InclinoDxfDrawer.DrawData later
                    // joins them into a polyline in this same order.
                    Point3D[] point = new Point3D[pointNumber];
                    for (int j = 0; j < pointNumber; j++) {
                        var linePoint = reader.ReadLine().Split(',');
                        // The depth column is scaled by 1000, so 12.5 becomes Z = 12500.
                        // InclinoDxfDrawer negates it so that depth runs downward.
                        double z = Convert.ToDouble(linePoint[0]) * 1000;

                        double x = 0;
                        double y = 0;

                        switch (drawingStyle) {
                            case DrawingStyle.XOnly:
                                // Empty cells leave the coordinate at 0. XOnly and YOnly both read
                                // column 1 and differ only in which axis receives the value.
                                if (linePoint[1].Trim() != "") {
                                    x = Convert.ToDouble(linePoint[1]);
                                }
                                break;

                            case DrawingStyle.YOnly:
                                if (linePoint[1].Trim() != "") {
                                    y = Convert.ToDouble(linePoint[1]);
                                }

                                break;

                            case DrawingStyle.XandY:
                                if (linePoint[1].Trim() != "") {
                                    x = Convert.ToDouble(linePoint[1]);
                                }
                                // XandY needs a third cell on every point row, even a blank one,
                                // or the indexing throws.
                                if (linePoint[2].Trim() != "") {
                                    y = Convert.ToDouble(linePoint[2]);
                                }
                                break;
                            default:
                                break;
                        }
                        point[j] = new Point3D(x, y, z);
                    }

                    // The reference flag is true only when the cell holds 1.
                    InclinoMeasureDatum datum = new InclinoMeasureDatum(
                        time_record,
                        point,
                        isReferenceData: isReferenceData
                        );

                    dataSet.DataSource.Add(datum);
                }
                return dataSet;
            }
        }
    }
}
