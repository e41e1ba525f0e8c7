/*
 * Holds one instrument's GPS series and parses it from a Shift_JIS CSV file. ReadCsv reads a
 * header line with the name and the record count, then two lines of four axis captions each, then
 * a line with the maximum value and the scale interval. After that it reads exactly that many
 * records, each a timestamp and three coordinates. Location and MeasureFontSize are left for the
 * caller to set.
 */
using System;
using System.IO;
using System.Windows.Media.Media3D;
using System.Collections.Generic;
using System.Text;

namespace Dorlevel.GGDxfDrawerLib.Inclino {
    public class GpsDataSet {
        
        #region プロパティ

        /// <summary>
        /// 座標
        /// </summary>
        public Location Location { get; set; }

        /// <summary>
        /// 計測器名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 軸の文字(大)
        /// </summary>
        public List<string> AxisLargeText { get; set; }

        /// <summary>
        /// 軸の文字(小)
        /// </summary>
        public List<string> AxisSmallText { get; set; }

        /// <summary>
        /// 計測データ
        /// </summary>
        public List<GpsMeasureDatum> DataSource { get; set; }

        /// <summary>
        /// 値の最大値
        /// </summary>
        public double MaxValue { get; set; }

        /// <summary>
        /// 計測値の目盛り刻み幅（Ｘ方向）
        /// </summary>
        public double IntervalMeasure { get; set; }

        /// <summary>
        /// 計測値の文字の大きさ（Ｘ方向）
        /// </summary>
        public double MeasureFontSize { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// A new instance starts with empty lists rather than null.
        /// </summary>
        public GpsDataSet() {
            DataSource = new List<GpsMeasureDatum>();
            AxisLargeText = new List<string>();
            AxisSmallText = new List<string>();
        }

        #endregion
        
        public static GpsDataSet ReadCsv(string filePath) {

            using (StreamReader sr = new StreamReader(filePath, Encoding.GetEncoding("Shift_JIS"))) {

                GpsDataSet dataSet = new GpsDataSet();
                // ファイル名
                var basicInfoLine = sr.ReadLine().Split(',');
                dataSet.Name = basicInfoLine[0];
                // Only this count decides how many record lines are read. Extra lines are ignored,
                // and in a shorter file ReadLine returns null, so Split throws.
                var dataCount = Convert.ToInt32(basicInfoLine[1]);

                var axisTexts = sr.ReadLine().Split(',');
                // Captions are reordered from file positions 0, 1, 2, 3 to 2, 0, 3, 1: the line
                // A,B,C,D becomes C, A, D, B.
                dataSet.AxisLargeText = new List<string>(){axisTexts[2], axisTexts[0], axisTexts[3], axisTexts[1]};

                var axisSubTexts = sr.ReadLine().Split(',');
                dataSet.AxisSmallText = new List<string>() { axisSubTexts[2], axisSubTexts[0], axisSubTexts[3], axisSubTexts[1] };

                var valueInfo = sr.ReadLine().Split(',');
                dataSet.MaxValue = Convert.ToDouble(valueInfo[0]);
                dataSet.IntervalMeasure = Convert.ToDouble(valueInfo[1]);

                for (int i = 0; i < dataCount; i++) {

                    var dataInfo = sr.ReadLine().Split(',');

                    // Convert parses dates and numbers using the current culture.
                    var timestamp = Convert.ToDateTime(dataInfo[0]);
                    
                    var measureValue = new Point3D(Convert.ToDouble(dataInfo[1]), Convert.ToDouble(dataInfo[2]), Convert.ToDouble(dataInfo[3]));
                    var measureData = new GpsMeasureDatum(timestamp, measureValue);
                    dataSet.DataSource.Add(measureData);
                }
                return dataSet;
            }
        }
    }
}
