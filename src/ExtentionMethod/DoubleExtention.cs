using DalbeTix.Libs;

namespace DalbeTix.ExtentionMethod
{
    /// <summary>
    /// Extension form of the rounding helpers in PELVATORMath.
    /// </summary>
    public static class DoubleExtention
    {
        public static double ToRoundDown(this double value, int digits)
        {
            return PELVATORMath.ToRoundDown(value, digits);
        }
    }
}
