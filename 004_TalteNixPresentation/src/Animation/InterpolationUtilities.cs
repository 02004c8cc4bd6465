/*
 * Blends two numbers between a start and an end time using step, linear, cosine-eased or geometric
 * (log) curves. A clamped 0–1 percentage front end picks one curve by ValueInterpolationType. Each
 * time-based function turns valueTime into a ratio of the elapsed span, (valueTime − lowTime) /
 * (highTime − lowTime). The log variants mix the bounds by powers instead of weighted sums.
 */
using System;

namespace TalteNix.Presentation.Animation
{
    public static class InterpolationUtilities
    {
        /// <summary>
        /// Inclusive at both ends: WithinRange(0, 1, 1) is true.
        /// </summary>
        public static bool WithinRange(double low, double high, double value)
        {
            return value >= low && value <= high;
        }

        /// <summary>
        /// Maps a position from 0.0 to 1.0 to Pi to 2 * Pi, which has the forms cos(x) + 1.
        /// </summary>
        public static double CreateCosinePosition(double position)
        {
            //Ensure position is in range
            position = Math.Min(1.0, Math.Max(position, 0.0));

            //The actual mapping
            double cosPosition = 0.5 + Math.Cos(Math.PI + Math.PI * position) / 2.0;

            // Worked values: 0 gives 0, 0.5 gives 0.5 and 1 gives 1, with slow change near both
            // ends.
            return cosPosition;
        }

        public static double InterpolateDoublePercentage(ValueInterpolationType method, double startValue, double endValue,
            double percentage)
        {
            percentage = Math.Max(0.0, Math.Min(1.0, percentage));
            // The default acts as a step: the start value until the percentage passes 0.9999, then
            // the end value. Step and any value not matched below, such as Any or combined flags,
            // keep this result.
            var outputValue = percentage > 0.9999 ? endValue : startValue;

            switch (method)
            {
                case ValueInterpolationType.Linear:
                    // Times 0 and 1 make the percentage itself the ratio: 0.25 between 10 and 20
                    // gives 12.5.
                    outputValue = InterpolateDoubleLinear(startValue, endValue, 0.0, 1.0, percentage);
                    break;
                case ValueInterpolationType.Cosine:
                    outputValue = InterpolateDoubleCosine(startValue, endValue, 0.0, 1.0, percentage);
                    break;
                case ValueInterpolationType.CosineLog:
                    outputValue = InterpolateDoubleCosineLog(startValue, endValue, 0.0, 1.0, percentage);
                    break;
                case ValueInterpolationType.LinearLog:
                    outputValue = InterpolateDoubleLinearLog(startValue, endValue, 0.0, 1.0, percentage);
                    break;
            }

            return outputValue;
        }

        /// <summary>
        /// Returns highBound only once the ratio passes 0.999, a looser threshold than the 0.9999
        /// used in InterpolateDoublePercentage. lowTime and highTime must differ, since their gap
        /// is the divisor.
        /// </summary>
        public static double InterpolateDoubleStep(double lowBound, double highBound, double lowTime, double highTime,
            double valueTime)
        {
            double lowDistance = valueTime - lowTime;
            double highDistance = highTime - valueTime;
            double valueRatio = lowDistance / (lowDistance + highDistance);
            return valueRatio > 0.999 ? highBound : lowBound;
        }

        /// <summary>
        /// Not clamped, so times outside the span extrapolate: a ratio of 1.5 from 0 to 10 gives
        /// 15.
        /// </summary>
        public static double InterpolateDoubleLinear(double lowBound, double highBound, double lowTime, double highTime,
            double valueTime)
        {
            double lowDistance = valueTime - lowTime;
            double highDistance = highTime - valueTime;
            double valueRatio = lowDistance / (lowDistance + highDistance);
            return valueRatio * highBound + (1.0 - valueRatio) * lowBound;
        }

        /// <summary>
        /// Geometric blend lowBound^(1−r) × highBound^r: from 10 to 1000 at r = 0.5 gives 100. A
        /// negative bound with a fractional exponent makes Math.Pow return NaN.
        /// </summary>
        public static double InterpolateDoubleLinearLog(double lowBound, double highBound, double lowTime, double highTime,
            double valueTime)
        {
            double lowDistance = valueTime - lowTime;
            double highDistance = highTime - valueTime;
            double valueRatio = lowDistance / (lowDistance + highDistance);
            return Math.Pow(highBound, valueRatio) * Math.Pow(lowBound, 1.0 - valueRatio);
        }

        public static double InterpolateDoubleCosine(double lowBound, double highBound, double lowTime, double highTime,
            double valueTime)
        {
            // Same S-curve as CreateCosinePosition but without clamping. r = 0.5 gives the
            // midpoint, while r = 2 returns to lowBound, since cos(2π) = 1.
            double totalDistance = highTime - lowTime;
            double valueRatio = (valueTime - lowTime) / totalDistance;
            double cosineRatio = (1.0 - Math.Cos(valueRatio * Math.PI)) / 2.0;
            return lowBound * (1.0 - cosineRatio) + highBound * cosineRatio;
        }

        public static double InterpolateDoubleCosineLog(double lowBound, double highBound, double lowTime, double highTime,
            double valueTime)
        {
            double lowDistance = valueTime - lowTime;
            double highDistance = highTime - valueTime;
            double linearRatio = lowDistance / (lowDistance + highDistance);
            // Unlike the other time-based functions, this one has its ratio clamped by
            // CreateCosinePosition, so times past the span hold at the bounds.
            double valueRatio = CreateCosinePosition(linearRatio);
            return Math.Pow(highBound, valueRatio) * Math.Pow(lowBound, 1.0 - valueRatio);
        }
    }
}
