/*
 * Holds a STRA measurement series with its drawing settings and parses it from a Shift_JIS CSV
 * file. ReadCsv reads a header line with the name and counts, then a line of six settings. For
 * each datum it then reads a line with the timestamp, point count and flag, followed by that many
 * point lines. Each point becomes a Point3D with the slide value in X, zero in Y and the depth in
 * millimeters in Z, which is how StraDxfDrawer reads them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Media.Media3D;

namespace Dorlevel.GGDxfDrawerLib.Stra {
    public class StraDataSet {
        public string Name { get; set; }

        /// <summary>
        /// 計測結果一覧
        /// </summary>
        public List<StraMeasureDatum> DataSource { get; set; }

        /// <summary>
        /// 図化する深度(m)
        /// </summary>
        public double DrawDepth { get; set; }

        /// <summary>
        /// 1m毎の描画深度(mm)
        /// </summary>
        public double DepthPerMeter { get; set; }

        /// <summary>
        /// 図の拡大率
        /// </summary>
        public double ScaleXYValue { get; set; }

        public double ScaleXYPaper { get; set; }

        /// <summary>
        /// 大きい単位（半径方向）
        /// </summary>
        public double MajorUnitDepth { get; set; }

        /// <summary>
        /// 小さい単位（半径方向）
        /// </summary>
        public double MinorUnitDepth { get; set; }

        #region コンストラクタ

        public StraDataSet() {
            DataSource = new List<StraMeasureDatum>();
        }

        #endregion

        public static StraDataSet ReadCsv(string filePath) {

            using (StreamReader sr = new StreamReader(filePath, Encoding.GetEncoding("Shift_JIS"))) {

                StraDataSet dataSet = new StraDataSet();

                // ファイル名
                var basicInfoLine = sr.ReadLine().Split(',');
                dataSet.Name = basicInfoLine[0];
                // Only dataCount controls the outer loop; each datum's own count decides how many
                // point lines follow it.
                int dataCount = Convert.ToInt32(basicInfoLine[1]);
                int pointCount = Convert.ToInt32(basicInfoLine[2]);


                // Settings are read by position, in the order of the properties above. A line with
                // fewer than six fields throws IndexOutOfRangeException.
                var environmentalValue = sr.ReadLine().Split(',');
                dataSet.DrawDepth = Convert.ToDouble(environmentalValue[0]);
                dataSet.DepthPerMeter = Convert.ToDouble(environmentalValue[1]);
                dataSet.ScaleXYValue = Convert.ToDouble(environmentalValue[2]);
                dataSet.ScaleXYPaper = Convert.ToDouble(environmentalValue[3]);
                dataSet.MajorUnitDepth = Convert.ToDouble(environmentalValue[4]);
                dataSet.MinorUnitDepth = Convert.ToDouble(environmentalValue[5]);

                for (int i = 0; i < dataCount; i++) {

                    var dataInfo = sr.ReadLine().Split(',');

                    var timestamp = Convert.ToDateTime(dataInfo[0]);
                    var count = Convert.ToInt32(dataInfo[1]);
                    // Only the exact value 1 sets this flag, which becomes the datum's reference
                    // marker.
                    var isSiteData = Convert.ToInt32(dataInfo[2]) == 1;

                    var measureValue = new Point3D[count];
                    for (int j = 0; j < count; j++) {

                        var pointInfo = sr.ReadLine().Split(',');

                        var depth = Convert.ToDouble(pointInfo[0]) * 1000;
                        var slideValue = Convert.ToDouble(pointInfo[1]);

                        measureValue[j] = new Point3D(slideValue, 0, depth);
                    }
                    var measureData = new StraMeasureDatum(timestamp, measureValue, isSiteData);
                    dataSet.DataSource.Add(measureData);
                }
                return dataSet;
            }
        }
    }
}
