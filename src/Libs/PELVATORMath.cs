/*
 * Static numeric helpers for truncating toward zero at a given number of decimals, computing the
 * toe angle from two widths, parsing a dotted degree-minute-second string and converting radians
 * to degrees.
 */
using System;

namespace DalbeTix.Libs
{
    public class PELVATORMath
    {
        public static double ToRoundDown(double dValue, int iDigits)
        {
            double dCoef = System.Math.Pow(10, iDigits);

            // The rounding direction depends on the sign, so both signs truncate toward zero:
            // 1.239 with 2 digits gives 1.23, and -1.239 gives -1.23.
            return dValue > 0 ? System.Math.Floor(dValue * dCoef) / dCoef :
                                System.Math.Ceiling(dValue * dCoef) / dCoef;
        }

        public static decimal CalcToe(decimal frontLength, decimal rearLength)
        {
            return (decimal)RadianToDegree(Math.Atan2((double)(frontLength - rearLength), 558));
        }

        /// <summary>
        /// DMS形式の文字列を整数の10進数に変換
        /// </summary>
        /// <returns></returns>
        public static double ParseDmsToDegree(string value)
        {
            // 値のパース
            string[] decResults = value.Split('.');

            return double.Parse(decResults[0]) + double.Parse(decResults[1]) / Math.Pow(60, 1) + double.Parse(string.Format("{0}.{1}", decResults[2], decResults[3]), System.Globalization.CultureInfo.InvariantCulture) / Math.Pow(60, 2);
        }

        public static double RadianToDegree(double angle)
        {
            return angle * (180.0 / Math.PI);
        }
    }
}
