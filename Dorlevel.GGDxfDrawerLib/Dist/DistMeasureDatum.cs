/*
 * Holds one measurement run: its timestamp, the array of 3D points it produced, and a
 * reference-data flag that is false unless given.
 */
using System;
using System.Windows.Media.Media3D;

namespace Dorlevel.GGDxfDrawerLib.Dist
{
    public class DistMeasureDatum
    {
        public bool IsReferenceData { get; set; }
        public DateTime TimeStamp { get; set; }
        public Point3D[] Points { get; set; }

        public DistMeasureDatum(DateTime timeStamp,
            Point3D[] points,
            bool isReferenceData = false)
        {
            TimeStamp = timeStamp;
            Points = points;
            IsReferenceData = isReferenceData;
        }
    }
}
