/*
 * One timed STRA reading: its points, built by StraDataSet with the slide in X and the millimeter
 * depth in Z, plus a reference flag that defaults to false.
 */
using System;
using System.Windows.Media.Media3D;

namespace Dorlevel.GGDxfDrawerLib.Stra {
    public class StraMeasureDatum {
        public bool IsReferenceData { get; set; }
        public DateTime TimeStamp { get; set; }
        public Point3D[] MeasureValues { get; set; }
        public StraMeasureDatum(DateTime timeStamp, Point3D[] measureValues, bool isReferenceData = false) {
            this.TimeStamp = timeStamp;
            this.MeasureValues = measureValues;
            this.IsReferenceData = isReferenceData;
        }
    }
}
