/*
 * Holds one measurement time: a timestamp, the points in row order and whether the set is flagged
 * as reference data.
 */
using System;
using System.Windows.Media.Media3D;

namespace Dorlevel.GGDxfDrawerLib.Inclino
{
    /// <summary>
    /// 傾斜計測において、計測日ごとの区切っているデータ
    /// csv1行で代入
    /// </summary>
    public class InclinoMeasureDatum
    {
        //出力のとき。初期値の0でformしない。計算ずみの値を出すため
        //とりあえず、誤差だか台風だかで煽られたとき用
        public bool IsReferenceData { get; set; }
        public DateTime TimeStamp { get; set; }
        public Point3D[] Points  { get; set; }

        //コンストラクター
        public InclinoMeasureDatum(DateTime timeStamp, Point3D[] points, bool isReferenceData=false)
        {
            TimeStamp = timeStamp;
            this.Points = points;
            // isReferenceData defaults to false when omitted. InclinoDataSet.ReadCsv always passes
            // it explicitly.
            this.IsReferenceData = isReferenceData;
        }
    }
}
