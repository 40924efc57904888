using System;

namespace DalbeTix.Libs
{
    /// <summary>
    /// GeoAngle.
    /// </summary>
    public class GeoAngle
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:Geo.GeoAngle"/> is negative.
        /// </summary>
        /// <value><c>true</c> if is negative; otherwise, <c>false</c>.</value>
        public bool IsNegative { get; set; }

        /// <summary>
        /// Gets or sets the degrees.
        /// </summary>
        /// <value>The degrees.</value>
        public int Degrees { get; set; }

        /// <summary>
        /// Gets or sets the minutes.
        /// </summary>
        /// <value>The minutes.</value>
        public int Minutes { get; set; }

        /// <summary>
        /// Gets or sets the seconds.
        /// </summary>
        /// <value>The seconds.</value>
        public int Seconds { get; set; }

        /// <summary>
        /// Gets or sets the milliseconds.
        /// </summary>
        /// <value>The milliseconds.</value>
        public int Milliseconds { get; set; }

        /// <summary>
        /// Froms the double.
        /// </summary>
        /// <param name="angleInDegrees">Angle in degrees.</param>
        public static GeoAngle FromDouble(double angleInDegrees)
        {
            // Normalises into [-180, 180]. For example, 190 becomes -170 and -190 becomes 170,
            // while exactly 180 or -180 is kept.
            while (angleInDegrees < -180)
            {
                angleInDegrees += 360;
            }

            while (angleInDegrees > 180)
            {
                angleInDegrees -= 360;
            }

            var geoAngle = new GeoAngle();
            // The sign is held separately so every field below is non-negative. For example, -0.5
            // gives IsNegative true, Degrees 0 and Minutes 30.
            geoAngle.IsNegative = (angleInDegrees < 0);

            angleInDegrees = Math.Abs(angleInDegrees);
            geoAngle.Degrees = (int)Math.Floor(angleInDegrees);
            // Holds the fraction of a degree, from 0 up to but not including 1.
            double doubleMinutes = angleInDegrees - geoAngle.Degrees;

            // Truncates to whole seconds. For example, 12.3456° has fraction 0.3456, which is 1244
            // seconds, so Minutes is 20 and Seconds is 44; the leftover 0.16 s becomes 160 ms.
            var fullSeconds = (int)Math.Floor(3600 * doubleMinutes);
            geoAngle.Seconds = fullSeconds % 60;
            geoAngle.Minutes = (int)Math.Floor((double)fullSeconds / 60);

            double doubleSeconds = (doubleMinutes * 3600) - fullSeconds;
            geoAngle.Milliseconds = (int)(1000 * doubleSeconds);

            return geoAngle;
        }

        /// <summary>
        /// ToString.
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            string strDisp = string.Empty;
            if ( this.IsNegative)
            {
                strDisp = $"-{this.Degrees.ToString()}";
            }
            else
            {
                strDisp = this.Degrees.ToString();
            }
            // Shows degrees and two-digit minutes only; seconds are dropped, not rounded. The sign
            // is prefixed separately, so -0.5 prints as "-0° 30'".
            return string.Format("{0}° {1:00}'", strDisp, this.Minutes);
        }

        public string ToString2()
        {
            var deg = this.IsNegative ? $"-{this.Degrees}" : this.Degrees.ToString();
            // The sign, degrees, a dot, then unpadded minutes; for example, 12° 5' gives "12.5" and
            // -0.5 gives "-0.30".
            return string.Format("{0}.{1:0}", deg, this.Minutes);
        }

        public string ToString(string format)
        {
            switch (format)
            {
                case "NS":
                    // The sign turns into a hemisphere letter and Degrees stays unsigned. Any
                    // format other than NS or WE throws.
                    return string.Format("{0}° {1:00}' {2:00}\".{3:000} {4}", this.Degrees, this.Minutes, this.Seconds, this.Milliseconds, this.IsNegative ? 'S' : 'N');
                case "WE":
                    return string.Format("{0}° {1:00}' {2:00}\".{3:000} {4}", this.Degrees, this.Minutes, this.Seconds, this.Milliseconds, this.IsNegative ? 'W' : 'E');
                default:
                    throw new NotImplementedException();
            }
        }

        public static double RadianToDegree(double radian)
        {
            // For example, π/2 gives 90.
            return radian * (180.0 / Math.PI);
        }

        /// <summary>
        /// 10進数度をD.M.S形式へ変換
        /// </summary>
        /// <returns></returns>
        public static (int, int, decimal) DegreeToDMS(double degree)
        {
            // 整数:度に分
            int intDegree = (int)degree;
            // 小数点以下を算出して分に変換
            decimal decMinutes = ((decimal)degree - intDegree) * 60;
            // 分の整数分
            int intMinutes = (int)decMinutes;
            // 小数点以下を算出して秒に変換
            decimal decSeconds = (decMinutes - intMinutes) * 60;
            // Truncates toward zero, so negative input gives all-negative parts: -1.5 returns (-1,
            // -30, 0). NaN or a value outside the decimal range throws on the decimal cast.
            return (intDegree, intMinutes, decSeconds);
        }
    }
}
