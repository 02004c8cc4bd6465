/*
 * Contract for a value that can be animated as text: it names the interpolation modes it accepts
 * as flags, reads and sets itself as a string, and blends two strings by a percentage.
 */
using System;

namespace TalteNix.Presentation.Animation
{
    [Flags]
    public enum ValueInterpolationType
    {
        Step = 1,
        Linear = 2,
        LinearLog = 4,
        Cosine = 8,
        CosineLog = 16,
        Any = 31
    }

    public interface IInterpolationValue
    {
        ValueInterpolationType AllowedInterpolationTypes { get; }
        ValueInterpolationType DefaultInterpolationType { get; }

        string DisplayName { get; }

        int Priority { get; }

        string GetCurrentValue();

        string InterpolateValue(string start, string end, double percentage, ValueInterpolationType method);

        void SetValue(string value);
    }
}
