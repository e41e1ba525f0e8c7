/*
 * Holds one timestamped clinometer reading: two tilt angles and a temperature. The constructor
 * leaves Disable at its default of 0.
 */
using System;

namespace Dorlevel.GGDxfDrawerLib.Clino
{
    public class ClinoMeasureRecord
    {
        public Angle X { get; set; }
        public Angle Y { get; set; }
        public DateTime TimeStamp { get; set; }
        public int Disable { get; set; }
        public double Temperature { get; set; }

        public ClinoMeasureRecord(DateTime timeStamp, Angle x, Angle y, double temperature)
        {
            TimeStamp = timeStamp;
            X = x;
            Y = y;
            Temperature = temperature;
        }
    }
}
