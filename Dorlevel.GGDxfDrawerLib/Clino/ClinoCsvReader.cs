/*
 * Parses clinometer measurement CSV files into angle records. ReadGGraphClinoCsv reads a fixed
 * Shift_JIS layout of five header lines. These fill the name, location, azimuth, draw scale and
 * origin index of a ClinoData, followed by exactly as many record lines as the header declares.
 * ReadOyoCloudCsv reads a header row followed by any number of data rows and returns only the
 * records, with no location or azimuth. Both convert the tilt columns from degrees into Angle
 * values and parse numbers and dates with the current culture, so a malformed field throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Dorlevel.GGDxfDrawerLib.Clino
{
    public static class ClinoCsvReader
    {
        /// <summary>
        /// Line order: name; system number,X,Y,H; azimuth in degrees; scale type,scale; record
        /// count,origin index; then the records as timestamp,x,y,temperature. A file shorter than
        /// the declared count makes ReadLine return null and the Split call throw.
        /// </summary>
        public static ClinoData ReadGGraphClinoCsv(string filePath)
        {
            ClinoData clinoData = new ClinoData();
            List<ClinoMeasureRecord> records = new List<ClinoMeasureRecord>();
            using (var sr = new StreamReader(filePath, Encoding.GetEncoding("Shift_JIS")))
            {
                var name = sr.ReadLine();
                clinoData.Name = name;

                var locationData = sr.ReadLine().Split(',');
                var systemNumber = int.Parse(locationData[0]);
                var locationX = double.Parse(locationData[1]);
                var locationY = double.Parse(locationData[2]);
                var locationH = double.Parse(locationData[3]);
                clinoData.Location = new Location(systemNumber, locationX, locationY, locationH);

                var azimuthData = double.Parse(sr.ReadLine());
                clinoData.Azimuth = Angle.FromDegrees(azimuthData);

                var drawScaleData = sr.ReadLine().Split(',');
                var drawScaleType = int.Parse(drawScaleData[0]);
                var drawScale = double.Parse(drawScaleData[1]);
                // An enum cast keeps any integer, including one with no named DrawScaleType
                // member.
                clinoData.DrawScaleType = (DrawScaleType)drawScaleType;
                clinoData.DrawScale = drawScale;

                var recordData = sr.ReadLine().Split(',');
                var measureCounter = int.Parse(recordData[0]);
                var indexOfOrigin = int.Parse(recordData[1]);
                clinoData.OriginRecordIndex = indexOfOrigin;

                for (int index = 0; index < measureCounter; index++)
                {
                    recordData = sr.ReadLine().Split(',');
                    DateTime timeStamp = DateTime.Parse(recordData[0].Trim(' '));
                    var x = double.Parse(recordData[1].Trim(' '));
                    var y = double.Parse(recordData[2].Trim(' '));
                    var temperature = double.Parse(recordData[3].Trim(' '));
                    ClinoMeasureRecord record = new ClinoMeasureRecord(timeStamp, Angle.FromDegrees(x), Angle.FromDegrees(y), temperature);
                    records.Add(record);
                }
                clinoData.MeasureRecords = records;

                return clinoData;
            }
        }

        /// <summary>
        /// Expects a header line, then rows of timestamp, an ignored column, a flag, x and y tilt
        /// in degrees, and temperature. Rows whose flag column equals 1 are dropped. The file is
        /// read with StreamReader's default UTF-8 decoding and byte-order-mark detection.
        /// </summary>
        public static List<ClinoMeasureRecord> ReadOyoCloudCsv(string filePath)
        {
            List<ClinoMeasureRecord> records = new List<ClinoMeasureRecord>();
            using (var sr = new StreamReader(filePath))
            {
                var cnt = 0;
                while (!sr.EndOfStream)
                {
                    var line = sr.ReadLine();
                    // cnt only records whether the header has been consumed, so the first line is
                    // skipped whatever it contains.
                    if (cnt == 0)
                    {
                        cnt++;
                        continue;
                    }

                    var buff = line.Split(',');
                    DateTime timeStamp = DateTime.Parse(buff[0].Trim(' '));
                    var distoffset = int.Parse(buff[2].Trim(' '));
                    if (distoffset == 1)
                        continue;
                    var x = double.Parse(buff[3].Trim(' '));
                    var y = double.Parse(buff[4].Trim(' '));
                    var temperature = double.Parse(buff[5].Trim(' '));
                    ClinoMeasureRecord record = new ClinoMeasureRecord(timeStamp, Angle.FromDegrees(x), Angle.FromDegrees(y), temperature);
                    records.Add(record);
                    cnt++;
                }
            }
            return records;
        }
    }
}
