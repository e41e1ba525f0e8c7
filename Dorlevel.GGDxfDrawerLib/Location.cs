namespace Dorlevel.GGDxfDrawerLib {
    /// <summary>
    /// Location
    /// </summary>
    public struct Location {
        /// <summary>
        /// 座標系ゾーン番号
        /// </summary>
        public int ZoneNo { get; set; }

        /// <summary>
        /// X座標値
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Y座標値
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// 標高値
        /// </summary>
        public double Elevation { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="zoneNo">座標系ゾーン番号</param>
        /// <param name="x">x座標</param>
        /// <param name="y">y座標</param>
        public Location(int zoneNo, double x, double y) {
            // Without a height argument, Elevation is set to 0, so the point sits at elevation 0
            // rather than being marked unset. A default Location also has ZoneNo 0.
            this.ZoneNo = zoneNo;
            this.X = x;
            this.Y = y;
            this.Elevation = 0;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="zoneNo">座標系ゾーン番号</param>
        /// <param name="x">x座標</param>
        /// <param name="y">y座標</param>
        /// <param name="elevation">標高値</param>
        public Location(int zoneNo, double x, double y, double elevation) {
            this.ZoneNo = zoneNo;
            this.X = x;
            this.Y = y;
            // The elevation is stored as given, with no unit conversion.
            this.Elevation = elevation;
        }
    }
}
