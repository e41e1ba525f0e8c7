/*
 * Pairs one timestamp with a single Point3D, unlike the per-depth point array kept by
 * InclinoMeasureDatum.
 */
using System;
using System.Windows.Media.Media3D;

namespace Dorlevel.GGDxfDrawerLib.Inclino
{
    /// <summary>
    /// 現状のGpsDrawerは，座標列を引く簡単なことしかしていない。
    /// </summary>
    public class GpsMeasureDatum
    {
        public DateTime TimeStamp { get; set; }

        //変位
        public Point3D Points { get; set; }

        public GpsMeasureDatum(DateTime timeStamp, Point3D points)
        {
            TimeStamp = timeStamp;
            this.Points = points;
        }
    }
}
