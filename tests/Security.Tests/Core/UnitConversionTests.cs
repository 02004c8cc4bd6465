using System;
using System.Linq;
using TalteNix.Core.Units;
using Xunit;

namespace Security.Tests.Core
{
    public class UnitConversionTests
    {
        [Fact]
        public void ConvertsBetweenUnitsOfACategoryBySymbolOrName()
        {
            // The last argument compares to nine decimal places, because a factor-based conversion
            // need not be exact in binary floating point.
            Assert.Equal(1.5, new UnitConverter("mm", "m").Convert(1500), 9);
            Assert.Equal(2.54, new UnitConverter("Distance", "inch", "cm").Convert(1), 9);
            // A plural, lower-case name still resolves to the unit's canonical Name.
            Assert.Equal("Millimeter", new UnitConverter("millimeters", "km").From.Name);
        }

        [Fact]
        public void TemperatureConversionAppliesTheOffsets()
        {
            // Fahrenheit to Celsius needs the offset as well as the scale: (212 − 32) × 5/9 = 100.
            Assert.Equal(100, new UnitConverter("F", "C").Convert(212), 9);
            Assert.Equal(212, new UnitConverter("C", "F").Convert(100), 9);
            // 0 K is −273.15 °C, and −273.15 × 9/5 + 32 = −459.67 °F.
            Assert.Equal(-459.67, new UnitConverter("K", "degF").Convert(0), 9);
        }

        [Fact]
        public void TheSameUnitPassesTheValueThrough()
        {
            // No tolerance here: a unit converted to itself, by symbol or by name, must return the
            // value exactly.
            Assert.Equal(7.25, new UnitConverter("m", "meters").Convert(7.25));
        }

        [Fact]
        public void UnknownUnitsCategoriesAndIncompatibleUnitsAreRefused()
        {
            // An unknown unit or category is an ArgumentException; units of different categories
            // are a UnitConversionException; a NaN value is out of range.
            Assert.Throws<ArgumentException>(() => new UnitConverter("furlong", "m"));
            Assert.Throws<ArgumentException>(() => new UnitConverter("Volume", "m", "mm"));
            Assert.Throws<UnitConversionException>(() => new UnitConverter("m", "C"));
            Assert.Throws<ArgumentOutOfRangeException>(() => new UnitConverter("m", "mm").Convert(double.NaN));
        }

        [Fact]
        public void CatalogueAnswersQueries()
        {
            // Symbol lookup ignores case, and the empty string is no unit.
            Assert.True(UnitConverter.IsValidUnit("FT"));
            Assert.False(UnitConverter.IsValidUnit(""));
            Assert.True(UnitConverter.IsValidUnit("Temperature", "Kelvin"));
            Assert.False(UnitConverter.IsValidUnit("Temperature", "mm"));
            Assert.True(UnitConverter.IsValidConversion("mi", "km"));
            Assert.False(UnitConverter.IsValidConversion("mi", "deg"));
            Assert.Equal(new[] { "Celsius", "Fahrenheit", "Kelvin" }, UnitConverter.GetValidUnitsForCategory("Temperature").Select(u => u.Name).OrderBy(n => n));
            // An unknown category throws KeyNotFoundException instead of giving an empty list.
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => UnitConverter.GetValidUnitsForCategory("Volume"));
            Assert.Equal(new[] { "Angle" }, UnitConversionLibrary.Instance.GetCategoriesForUnit("rad"));
        }
    }
}
