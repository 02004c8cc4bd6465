using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using TalteNix.Core.Units;
using CuttingEdge.Conditions;

namespace TalteNix.Core.Units
{
    /// <summary>
    /// Class UnitConverter.
    /// </summary>
    public class UnitConverter
    {
        /// <summary>
        /// The convert from.
        /// </summary>
        private readonly Unit from;

        /// <summary>
        /// The convert to.
        /// </summary>
        private readonly Unit to;

        /// <summary>
        /// The post conversion
        /// </summary>
        private readonly double postConversion;

        /// <summary>
        /// The are same units
        /// </summary>
        private readonly bool areSameUnits;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitConverter"/> class.
        /// </summary>
        /// <param name="originalUnit">The original unit.</param>
        /// <param name="targetUnit">The target unit.</param>
        public UnitConverter(string originalUnit, string targetUnit)
            : this(UnitConversionLibrary.Instance.GetUnitsFromLibrary(originalUnit, true), UnitConversionLibrary.Instance.GetUnitsFromLibrary(targetUnit, true))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitConverter"/> class.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="sourceUnit">The source unit.</param>
        /// <param name="targetUnit">The target unit.</param>
        public UnitConverter(string category, string sourceUnit, string targetUnit)
            : this(UnitConversionLibrary.Instance.GetUnitFromLibrary(category, sourceUnit, true), UnitConversionLibrary.Instance.GetUnitFromLibrary(category, targetUnit, true))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitConverter"/> class.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        /// <exception cref="UnitConversionException">The units are not compatible with each other.</exception>
        private UnitConverter(Unit from, Unit to)
        {
            this.from = from;
            this.to = to;

            // Reference equality. Two symbols of the same unit resolve to one instance, so Convert
            // becomes a pass-through.
            if (this.from == this.to)
            {
                areSameUnits = true;
                return;
            }
            areSameUnits = false;

            if (!Unit.UnitsCompatible(this.from, this.to))
            {
                throw new UnitConversionException("The units are not compatible with each other.", this.from, this.to);
            }

            // Precomputed offset used by Convert: from.PostAdd minus to.PostAdd.
            postConversion = this.from.PostAdd - this.to.PostAdd;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitConverter"/> class.
        /// </summary>
        /// <param name="possibleFrom">The possible from.</param>
        /// <param name="possibleTo">The possible to.</param>
        /// <exception cref="UnitConversionException">The are no units compatible with each other.</exception>
        private UnitConverter(List<Unit> possibleFrom, List<Unit> possibleTo)
        {
            bool compatibleFound = false;
            // There is no break, so the last compatible pair in list order wins when several
            // categories match.
            for (var i = 0; i < possibleFrom.Count; i++)
            {
                for (var j = 0; j < possibleTo.Count; j++)
                {
                    if (Unit.UnitsCompatible(possibleFrom[i], possibleTo[j]))
                    {
                        from = possibleFrom[i];
                        to = possibleTo[j];
                        compatibleFound = true;
                    }
                }
            }

            if (!compatibleFound)
            {
                throw new UnitConversionException("The are no units compatible with each other.");
            }

            // Reached only after a compatible pair was found, so from and to are non-null here.
            if (from == to)
            {
                areSameUnits = true;
                return;
            }
            areSameUnits = false;

            postConversion = from.PostAdd - to.PostAdd;
        }

        /// <summary>
        /// Gets the convert from.
        /// </summary>
        /// <value>The convert from.</value>
        public IUnit From => from;

        /// <summary>
        /// Gets the convert to.
        /// </summary>
        /// <value>The convert to.</value>
        public IUnit To => to;

        /// <summary>
        /// Gets the valid units for the category.
        /// </summary>
        /// <param name="categoryName">Name of the category.</param>
        /// <returns>IEnumerable&lt;Unit&gt;.</returns>
        public static IEnumerable<Unit> GetValidUnitsForCategory(string categoryName)
        {
            List<Unit> result = new List<Unit>();

            // Throws KeyNotFoundException for an unknown category name. The name match is
            // case-sensitive.
            foreach (var item in UnitConversionLibrary.Instance.Categories[categoryName].Units)
            {
                result.Add(item.Value);
            }

            return result;
        }

        /// <summary>
        /// Determines whether [is valid unit] [the specified unit name].
        /// </summary>
        /// <param name="unitName">Name of the unit.</param>
        /// <returns><c>true</c> if [is valid unit] [the specified unit name]; otherwise, <c>false</c>.</returns>
        public static bool IsValidUnit(string unitName)
        {
            if (string.IsNullOrEmpty(unitName))
            {
                return false;
            }

            // Searches every category. True means the text names or symbolizes some unit, not that
            // any particular conversion exists.
            return UnitConversionLibrary.Instance.GetUnitFromLibrary(unitName, false) != null;
        }

        /// <summary>
        /// Determines whether [is valid unit] [the specified unit name].
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="unitName">Name of the unit.</param>
        /// <returns><c>true</c> if [is valid unit] [the specified unit name]; otherwise, <c>false</c>.</returns>
        public static bool IsValidUnit(string category, string unitName)
        {
            if (string.IsNullOrEmpty(unitName) || string.IsNullOrEmpty(category))
            {
                return false;
            }

            return UnitConversionLibrary.Instance.GetUnitFromLibrary(category, unitName, false) != null;
        }

        /// <summary>
        /// Determines whether valid conversion exists between the two unit symbols provided
        /// </summary>
        /// <param name="sourceUnitName">Name of the source unit.</param>
        /// <param name="targetUnitName">Name of the target unit.</param>
        /// <returns><c>true</c> if [is valid conversion] [the specified source unit name]; otherwise, <c>false</c>.</returns>
        public static bool IsValidConversion(string sourceUnitName, string targetUnitName)
        {
            // Null or empty names fail the precondition inside GetUnitFromLibrary and throw rather
            // than returning false.
            var source = UnitConversionLibrary.Instance.GetUnitFromLibrary(sourceUnitName, false);
            var target = UnitConversionLibrary.Instance.GetUnitFromLibrary(targetUnitName, false);

            // Uses the first match per name only, so a name defined in several categories may be
            // reported as incompatible even where the string constructor would find a pair.
            return source != null && target != null && source.UnitsCompatible(target);
        }

        /// <summary>
        /// The convert.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Converts the double value.</returns>
        public double Convert(double value)
        {
            Condition.Requires(value, nameof(value)).IsNotNaN().IsNotInfinity();

            if (!areSameUnits)
            {
                // The value goes through a shared base: ((v + fromPre) * fromMul + fromPost -
                // toPost) / toMul - toPre. Example: from PreAdd -32, Multiply 5/9 to Multiply 1
                // with zero adds: 212 → (180 × 5/9) = 100.
                value = ((value + from.PreAdd) * from.Multiply + postConversion) / to.Multiply - to.PreAdd;

                // Guards against overflow, such as a huge value or a tiny to.Multiply. NaN is not
                // rejected here.
                Condition.Ensures(value, "value").IsNotEqualTo(double.PositiveInfinity).IsNotEqualTo(double.NegativeInfinity);
            }

            return value;
        }

        /// <summary>
        /// The convert.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Converts the Point3D value</returns>
        public Point3D Convert(Point3D value)
        {
            Condition.Requires(value.X, nameof(value.X)).IsNotNaN().IsNotInfinity();
            Condition.Requires(value.Y, nameof(value.Y)).IsNotNaN().IsNotInfinity();
            Condition.Requires(value.Z, nameof(value.Z)).IsNotNaN().IsNotInfinity();

            if (!areSameUnits)
            {
                var result = new Point3D();
                // Each coordinate is converted independently with the same formula as
                // Convert(double), including the offsets.
                result.X = ((value.X + from.PreAdd) * from.Multiply + postConversion) / to.Multiply - to.PreAdd;
                result.Y = ((value.Y + from.PreAdd) * from.Multiply + postConversion) / to.Multiply - to.PreAdd;
                result.Z = ((value.Z + from.PreAdd) * from.Multiply + postConversion) / to.Multiply - to.PreAdd;

                Condition.Ensures(result.X, "X").IsNotEqualTo(double.PositiveInfinity).IsNotEqualTo(double.NegativeInfinity);
                Condition.Ensures(result.Y, "Y").IsNotEqualTo(double.PositiveInfinity).IsNotEqualTo(double.NegativeInfinity);
                Condition.Ensures(result.Z, "Z").IsNotEqualTo(double.PositiveInfinity).IsNotEqualTo(double.NegativeInfinity);

                return result;
            }

            return value;
        }
    }
}
