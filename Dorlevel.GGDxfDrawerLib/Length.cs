/*
 * Stores a length as a single double in millimeters. CM and M read and write it through factors of
 * 10 and 1000, and the From methods scale their input the same way. Every operator works on the
 * millimeter value and returns a new Length. Empty is a NaN millimeter value, and arithmetic keeps
 * it NaN, so IsEmpty still reports it.
 */
using System;

namespace Dorlevel.GGDxfDrawerLib {
    /// <summary>
    /// Length
    /// </summary>
    [Serializable]
    public struct Length {
        public static Length Empty {
            get { return FromMM(double.NaN); }
        }

        public bool IsEmpty {
            get { return double.IsNaN(Value); }
        }

        /// <summary>
        /// Length 構造体を初期化します。
        /// </summary>
        /// <param name="mm">長さ【mm単位】</param>
        public Length(double mm) {
            this.Value = mm;
        }

        /// <summary>
        /// The value is in millimeters and is a public field, so it can be changed in place.
        /// </summary>
        public double Value;

        public double MM {
            get { return this.Value; }
            set { this.Value = value; }
        }

        public double CM {
            // The float literals are exactly 10 and 1000, and the math runs in double: 2500 mm
            // reads as 250 cm or 2.5 m.
            get { return this.Value / 10f; }
            set { this.Value = value * 10f; }
        }

        public double M {
            get { return this.Value / 1000f; }
            set { this.Value = value * 1000f; }
        }

        /// <summary>
        /// Returns the length in the chosen unit, and any unlisted unit gives millimeters. Example:
        /// FromM(1.5).GetValue(LengthUnit.CM) is 150.
        /// </summary>
        public double GetValue(LengthUnit unit) {
            switch (unit) {
                case LengthUnit.MM: return this.MM;
                case LengthUnit.CM: return this.CM;
                case LengthUnit.M: return this.M;
                default: return this.MM;
            }
        }

        public static Length FromMM(double value) {
            return new Length(value);
        }

        public static Length FromCM(double value) {
            return new Length(value * 10);
        }

        public static Length FromM(double value) {
            return new Length(value * 1000);
        }

        public static Length operator +(Length value1, Length value2) {
            return new Length(value1.MM + value2.MM);
        }

        public static Length operator -(Length value1, Length value2) {
            return new Length(value1.MM - value2.MM);
        }

        /// <summary>
        /// The result's Value is the product or quotient of the two raw millimeter numbers: 20 mm /
        /// 4 mm gives Value 5.
        /// </summary>
        public static Length operator *(Length value1, Length value2) {
            return new Length(value1.MM * value2.MM);
        }

        public static Length operator /(Length value1, Length value2) {
            return new Length(value1.MM / value2.MM);
        }

        public static Length operator *(Length value1, int value2) {
            return new Length(value1.MM * value2);
        }

        public static Length operator *(Length value1, float value2) {
            return new Length(value1.MM * value2);
        }

        public static Length operator *(Length value1, double value2) {
            return new Length(value1.MM * value2);
        }

        public static Length operator /(Length value1, int value2) {
            return new Length(value1.MM / value2);
        }

        public static Length operator /(Length value1, float value2) {
            return new Length(value1.MM / value2);
        }

        public static Length operator /(Length value1, double value2) {
            return new Length(value1.MM / value2);
        }
    }
}
