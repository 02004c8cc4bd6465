using System.Collections.Generic;
using TalteNix.Colors;
using TalteNix.Core.Extensions;
using TalteNix.Core.Math;
using TalteNix.Notification;
using Xunit;
using static TalteNix.Colors.Interpolation;
using Convert = TalteNix.Colors.Convert;

namespace Security.Tests.Core
{
    public class SharedLibraryTests
    {
        [Fact]
        public void HsvAndRgbConvertBothWays()
        {
            // Hue is in degrees, and 360 gives the same colour as 0. Alpha 0.5 becomes 128.
            Assert.Equal(new RgbColor(255, 255, 0, 0), Convert.HSVToRGB(new HsvColor(1, 0, 1, 1)));
            Assert.Equal(new RgbColor(128, 0, 255, 255), Convert.HSVToRGB(new HsvColor(0.5, 180, 1, 1)));
            Assert.Equal(Convert.HSVToRGB(new HsvColor(1, 0, 1, 1)), Convert.HSVToRGB(new HsvColor(1, 360, 1, 1)));
            Assert.Equal(new HsvColor(1, 240, 1, 1), Convert.RGBToHSV(new RgbColor(255, 0, 0, 255)));
            // With saturation 0, hue comes back as 0. Value goes through a byte: 0.5 gives 128,
            // and 128/255 ≈ 0.502, hence two decimals.
            var grey = Convert.RGBToHSV(Convert.HSVToRGB(new HsvColor(1, 0, 0, 0.5)));
            Assert.Equal((1.0, 0.0, 0.0), (grey.Alpha, grey.Hue, grey.Sat));
            Assert.Equal(0.5, grey.Val, 2);
            // Out-of-range parts clamp: -1 becomes 0 and 2 becomes 255.
            Assert.Equal(new RgbColor(255, 128, 0, 255), new DoubleColor(1, 0.5, -1, 2).asRgbColor());
        }

        [Fact]
        public void BlendsKeepTheirEndsAndTakeHueLinearly()
        {
            var blue = new HsvColor(1, 240, 1, 1);
            var red = new HsvColor(1, 0, 1, 1);
            // The ends are exact in any colour space.
            Assert.Equal(Convert.HSVToRGB(blue), BlendHSV(blue, red, 0, ColorSpace.Hsv));
            Assert.Equal(Convert.HSVToRGB(red), BlendHSV(blue, red, 1, ColorSpace.Oklab));
            // Hue is linear with no wrap: halfway from 240 to 0 is 120 (green), not 300.
            Assert.Equal(new RgbColor(255, 0, 255, 0), BlendHSV(blue, red, 0.5, ColorSpace.Hsv));
            // An Oklab midpoint of black and white is near 100, not 128, so only a range is
            // asserted.
            var grey = BlendRGB(new RgbColor(255, 0, 0, 0), new RgbColor(255, 255, 255, 255), 0.5, ColorSpace.Oklab);
            Assert.Equal(grey.Red, grey.Blue);
            Assert.InRange(grey.Red, (byte)95, (byte)105);
        }

        [Fact]
        public void ColormapMovesDataPositionsThroughTheShiftPoints()
        {
            var ranges = new[]
            {
                new HueRange(new HsvColor(1, 240, 1, 1), new HsvColor(1, 120, 1, 1)),
                new HueRange(new HsvColor(1, 120, 1, 1), new HsvColor(1, 0, 1, 1)),
            };
            var map = new HsvLegacyColormap(ranges, ColorSpace.Hsv);
            var breakAtTenth = new[] { new ColorShiftPoint(ParametricCoord1D.NewU(0.1), ParametricCoord1D.NewU(0.5)) };

            // With no shift points, u 0.5 is the joint of the two ranges, which is ranges[1].Min.
            Assert.Equal(Convert.HSVToRGB(ranges[1].Min), ColormapToImage.CreateColor(ParametricCoord1D.NewU(0.5), new ColorShiftPoint[0], map));
            Assert.Equal(Convert.HSVToRGB(ranges[1].Min), ColormapToImage.CreateColor(ParametricCoord1D.NewU(0.1), breakAtTenth, map));
            // The shift point maps data 0.1 to 0.5, so 0.05 maps to 0.25, halfway through the
            // first range: hue 240 − 60 = 180.
            Assert.Equal(Convert.HSVToRGB(new HsvColor(1, 180, 1, 1)), ColormapToImage.CreateColor(ParametricCoord1D.NewU(0.05), breakAtTenth, map));
            Assert.Equal(Convert.HSVToRGB(ranges[1].Max), ColormapToImage.CreateColor(ParametricCoord1D.NewU(1), breakAtTenth, map));
        }

        private class Clock : NotifyPropertyChangedBase
        {
            private readonly ChangeNotifier<double> time;

            public Clock()
            {
                time = ChangeNotifierFactory.Create(() => Time, 1.5);
                // Every change to Time also raises IsRunning.
                ChangeNotifierFactory.AddNotificationsTriggeredByProperty(() => Time, () => IsRunning);
            }

            public double Time { get => time; set => time.Set(value); }

            public bool IsRunning => time > 0;

            public void Touch() => ChangeNotifierFactory.RaisePropertyChanged(nameof(IsRunning));
        }

        [Fact]
        public void ChangeNotifiersRaiseTheirPropertyAndItsDependents()
        {
            var clock = new Clock();
            var raised = new List<string>();
            clock.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            Assert.Equal(1.5, clock.Time);
            clock.Time = 2;
            clock.Time = 2;
            clock.Touch();
            // The second set to the same value raises nothing. The final IsRunning comes from
            // Touch alone.
            Assert.Equal(new[] { "Time", "IsRunning", "IsRunning" }, raised);
        }

        [Fact]
        public void PrecisionHelpersRoundAndCountDigits()
        {
            // The tolerance is relative: 1e-4 / 1e6 = 1e-10, which is below 1e-9.
            Assert.True(PrecisionUtilities.AlmostEqualRelative(1e6, 1e6 + 1e-4, 1e-9));
            Assert.False(PrecisionUtilities.AlmostEqualRelative(1, 1.001, 1e-9));
            // ToString() is used because the decimal separator follows the current culture.
            Assert.Equal(1.235.ToString(), PrecisionUtilities.RoundDoubleToString(1.23456789, 4, 12));
            // Integer digits are never dropped for the precision: 12345.678 gives 12346, not
            // 12350.
            Assert.Equal("12346", PrecisionUtilities.RoundDoubleToString(12345.678, 4, 12));
            Assert.Equal("7", PrecisionUtilities.RoundDoubleToString(7.0, 4, 12));
            // The fraction is scaled by 100 and rounded to 2 places: 0.12345 gives 12.35 %.
            Assert.Equal(12.35.ToString() + " %", PrecisionUtilities.RoundDoubleToPercentage(0.12345, 0, 2));
            Assert.Equal(1, PrecisionUtilities.NumberDecimalPlaces(12.5));
            Assert.Equal(5, PrecisionUtilities.NumberDecimalPlaces(1e-5));
            // A difference within the tolerance counts as whole: 7.0000000001 needs 0 places,
            // while 0.125 needs 3.
            Assert.Equal(0, PrecisionUtilities.RequiredPrecision(7.0000000001, 1e-9));
            Assert.Equal(3, PrecisionUtilities.RequiredPrecision(0.125, 1e-9));
        }

        [Fact]
        public void TimelineSnapAndClamp()
        {
            // The bound is inclusive of the tolerance: a gap of 0.02 passes and 0.03 does not.
            Assert.True(DoubleUtilities.IsClose(2.0, 2.02, 0.025));
            Assert.False(DoubleUtilities.IsClose(2.0, 2.03, 0.025));
            Assert.Equal(60, 75.5.Clamp(0, 60));
            Assert.Equal(0, (-1.0).Clamp(0, 60));
        }
    }
}
