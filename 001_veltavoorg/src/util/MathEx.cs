/*
 * Rounds a number to a given count of significant digits and derives precision values of the form
 * 1 - 10^-n.
 */
using System;

namespace _veltavo.org.util
{
    /// <summary>
    /// This class should hold some help functions and other Math stuff.
    /// </summary>
    public class MathEx
    {
        public static double RoundSignificantDigits(double value, int digits)
        {
            // Scale is the power of ten of the leading digit. For 12345 and 3 digits: Log10 is
            // 4.09, floor 4, scale 10000, 1.2345 rounds to 1.23, and the result is 12300. Zero or
            // negative values make Log10 negative infinity or NaN, and the result NaN.
            double scale = System.Math.Pow(10, System.Math.Floor(System.Math.Log10(value)));
            return System.Math.Round(value / scale, digits - 1) * scale;
        }

        public static double CalculatePrecisionOfSignificanc(double significanc)
        {
            // For 3 this gives 1 - 0.001 = 0.999.
            double zerovalue = System.Math.Pow(10, -significanc);
            return 1 - zerovalue;
        }

        public static double CalculatePrecisionOf(double number)
        {
            double nZero = System.Math.Log10(number);
            // 10^-Log10(n) equals 1/n, so 1000 gives 1 - 0.001 = 0.999.
            nZero =System.Math.Pow(10,-nZero);
            return 1 - nZero;
        }
    }
}
