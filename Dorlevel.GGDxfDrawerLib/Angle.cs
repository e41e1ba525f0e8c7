/*
 * Represents an angle as a raw number tagged with its unit, and converts to radians or degrees on
 * demand instead of storing both. Sums, differences and every comparison go through the Radians
 * property, so operands in mixed units combine correctly. Scaling and division keep the operand's
 * own unit. Empty is a NaN value, which IsEmpty detects and which arithmetic carries through every
 * operator. X and FromX describe an angle by its cotangent, and Atan2 keeps the result strictly
 * between 0 and π.
 */
using System;

namespace Dorlevel.GGDxfDrawerLib {

    /// <summary>
    /// Angle
    /// </summary>
    [Serializable]
    public struct Angle {
        
        /// <summary>
        /// NaN marks the empty angle; detect it with IsEmpty rather than by comparison.
        /// </summary>
        public static readonly Angle Empty = new Angle(double.NaN, AngleUnit.Radians);

        /// <summary>
        /// The raw magnitude only means something together with unit; the Unit setter rescales it
        /// so the pair keeps the same angle.
        /// </summary>
        private double value;
        
        private AngleUnit unit;

        /// <summary>
        /// 角度構造体を初期化します。
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="unit">単位</param>
        public Angle(double value, AngleUnit unit) {
            this.value = value;
            this.unit = unit;
        }

        /// <summary>
        /// Wraps the angle into [0, 360) degrees or [0, 2π) radians and keeps its unit. C# % keeps
        /// the dividend's sign, so a negative remainder is shifted up by one full turn. Example:
        /// -90 degrees gives -90 % 360 = -90, then 360 + -90 = 270; 725 degrees gives 5.
        /// </summary>
        public static Angle Normalize(Angle value) {
            Angle newAngle;
            if (value.unit == AngleUnit.Radians) {
                var newValue = value.value % (Math.PI * 2);
                if (newValue < 0) {
                    newValue = (Math.PI * 2) + newValue;
                }
                newAngle = Angle.FromRadians(newValue);
            }
            else {
                var newValue = value.value % 360;
                if (newValue < 0) {
                    newValue = 360 + newValue;
                }
                newAngle = Angle.FromDegrees(newValue);
            }

            return newAngle;
        }

        /// <summary>
        /// Radians
        /// </summary>
        public static Angle FromRadians(double value) {
            return new Angle(value, AngleUnit.Radians);
        }

        /// <summary>
        /// Degrees
        /// </summary>
        public static Angle FromDegrees(double value) {
            return new Angle(value, AngleUnit.Degrees);
        }

        /// <summary>
        /// 指定したX値からAngleを作成する
        /// </summary>
        public static Angle FromX(double x) {
            // With y fixed at 1, Atan2 returns the angle whose cotangent is x, always inside (0,
            // π): x 1 gives π/4, x 0 gives π/2, and x -1 gives 3π/4.
            return new Angle(Math.Atan2(1, x), AngleUnit.Radians);
        }

        /// <summary>
        /// Degrees to Radians
        /// </summary>
        public static double ToRadians(double degree) {
            return (degree / (180 / Math.PI));
        }

        /// <summary>
        /// Radians to Degrees
        /// </summary>
        public static double ToDegrees(double radians) {
            return (radians / (Math.PI / 180));
        }

        /// <summary>
        /// EmptyかどうかBool値で返します
        /// </summary>
        public bool IsEmpty {
            get { return double.IsNaN(value); }
        }

        public AngleUnit Unit {
            get { return unit; }
            // The new unit is assigned first, so the conversion goes toward it and the angle
            // itself stays the same. Example: 180 degrees switched to Radians stores π. Setting
            // the current unit again does nothing.
            set {
                if (unit != value) {
                    unit = value; 
                    if (unit == AngleUnit.Radians) {
                        this.value = ToRad(this.value);
                    } else {
                        this.value = ToDeg(this.value);
                    }
                }
            }
        }

        public double Radians {
            get {
                if (unit == AngleUnit.Radians) {
                    return value;
                }
                else {
                    return ToRad(value);
                }
            }
            set {
                this.value = value;
                unit = AngleUnit.Radians;
            }
        }

        public double Degrees {
            get {
                if (unit == AngleUnit.Degrees) {
                    return value;
                }
                else {
                    return ToDeg(value);
                }
            }
            set {
                this.value = value;
                unit = AngleUnit.Degrees;
            }
        }

        /// <summary>
        /// 角度のx値を取得します（1/Tan(角度)）
        /// </summary>
        public double X {
            get {
                // This is the cotangent, the inverse of FromX within (0, π). Radians 0 gives 1/0,
                // which is infinity.
                return (1 / Math.Tan(Radians));
            }
            set {
                Radians = Math.Atan2(1, value);
            }
        }
        
        #region Operators

        public static Angle operator +(Angle value1, Angle value2) {
            // The result is always in radians, whatever the operands' units: 90 degrees + π/2
            // radians gives π radians.
            return FromRadians(value1.Radians + value2.Radians);
        }

        public static Angle operator -(Angle value1, Angle value2) {
            return FromRadians(value1.Radians - value2.Radians);
        }
        public static Angle operator *(Angle value, double factor) {
            // Scales the stored number in its own unit, so 90 degrees * 2 gives 180 degrees.
            return new Angle(value.value * factor, value.unit);
        }
        public static Angle operator *(Angle value, float factor) {
            return new Angle(value.value * factor, value.unit);
        }
        public static Angle operator *(Angle value, int factor) {
            return new Angle(value.value * factor, value.unit);
        }
        public static Angle operator /(Angle value, double factor) {
            return new Angle(value.value / factor, value.unit);
        }
        public static Angle operator /(Angle value, float factor) {
            return new Angle(value.value / factor, value.unit);
        }
        public static Angle operator /(Angle value, int factor) {
            return new Angle(value.value / factor, value.unit);
        }
        public static bool operator <(Angle value1, Angle value2) {
            // Ordering compares radians, so 90 degrees < 2 radians holds (π/2 ≈ 1.571).
            return value1.Radians < value2.Radians;
        }
        public static bool operator >(Angle value1, Angle value2) {
            return value1.Radians > value2.Radians;
        }
        public static bool operator ==(Angle value1, Angle value2) {
            return value1.Equals(value2);
        }
        public static bool operator !=(Angle value1, Angle value2) {
            return !value1.Equals(value2);
        }

        /// <summary>
        /// 角度を度からラジアンに変換します。
        /// </summary>
        /// <param name="degree">角度</param>
        /// <returns></returns>
        private double ToRad(double degree) {
            return (degree / (180 / Math.PI));
        }

        /// <summary>
        /// 角度をラジアンから度に変換します。
        /// </summary>
        /// <param name="radians">ラジアン</param>
        /// <returns></returns>
        private double ToDeg(double radians) {
            return (radians / (Math.PI / 180));
        }
        #endregion

        #region override

        public override int GetHashCode() {
            // Hashes the radian value that Equals compares, so angles that are equal in different
            // units hash alike.
            return Radians.GetHashCode();
        }

        public override bool Equals(object obj) {
            if (obj == null) return false;
            if (!(obj is Angle)) return false;
            return Equals((Angle)obj);
        }

        public bool Equals(Angle value) {
            // This is an exact double comparison of the radian values with no tolerance, and the
            // stored unit is ignored.
            if (value.Radians != Radians) return false;
            return true;
        }

        public static bool Equals(Angle value1, Angle value2){
            return value1.Equals(value2);
        }

        #endregion

    }
}
