/*
 * Holds one clinometer installation and its readings. The constructor defaults PoleLength to 1 m
 * and starts an empty record list, so drawing still works when a reader never sets them.
 */
using System.Collections.Generic;

namespace Dorlevel.GGDxfDrawerLib.Clino
{
    public class ClinoData
    {
        public string Name { get; set; }
        public Location Location { get; set; }
        public Angle Azimuth { get; set; }
        public Length PoleLength { get; set; }
        public DrawScaleType DrawScaleType { get; set; }
        public double DrawScale { get; set; }
        public int OriginRecordIndex { get; set; }
        public List<ClinoMeasureRecord> MeasureRecords { get; set; }

        public ClinoData()
        {
            PoleLength = Length.FromM(1);
            MeasureRecords = new List<ClinoMeasureRecord>();
        }
    }
}
