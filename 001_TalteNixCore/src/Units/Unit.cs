using System;
using System.Collections.Generic;
using CuttingEdge.Conditions;

namespace TalteNix.Core.Units
{
    /// <summary>
    /// Class Unit is the basic Unit class.  Represents a unit as well as conversions between this and other units.
    /// </summary>
    public class Unit : IUnit
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Unit"/> class.
        /// </summary>
        /// <param name="category">The category.</param>
        public Unit(UnitCategory category)
        {
            // Every unit must belong to a category, because compatibility is decided only by
            // comparing category references.
            Condition.Requires(category, nameof(category)).IsNotNull();

            Category = category;
            // Starts empty so that AddSymbol and UnitCategory.AddUnit can always enumerate it
            // without a null check.
            Symbols = new List<string>();
        }

        /// <summary>
        /// The English name of the unit
        /// EXAMPLE:  Millimeter
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// The canonical symbol for the unit.
        /// EXAMPLE:  mm
        /// </summary>
        /// <value>The default symbol.</value>
        public string DefaultSymbol { get; set; }

        /// <summary>
        /// Convert the value to the correct value by adding this first, then convert.
        /// EXAMPLE:  If the value you want to convert from is F, the value to use for the conversion
        /// C = (F-32) * 5/9
        /// Then PreAdd is -32.
        /// </summary>
        /// <value>The pre add.</value>
        public double PreAdd { get; set; }

        /// <summary>
        /// Convert the value to the correct value by adding this value after conversion
        /// EXAMPLE:  If the value you want to convert from is F, the value to use for the conversion
        /// C = F * 5/9 + 32
        /// Then PostAdd is 32.
        /// </summary>
        /// <value>The post add.</value>
        public double PostAdd { get; set; }

        /// <summary>
        /// Convert the value to the correct by multiplying by this value.
        /// EXAMPLE:  If the value you want to convert from is F, the value to use for the conversion
        /// C = F * 5/9 + 32
        /// Then Multiply = 5/9.
        /// </summary>
        /// <value>The multiply.</value>
        public double Multiply { get; set; }

        /// <summary>
        /// Gets the symbols.
        /// </summary>
        /// <value>The symbols.</value>
        public List<string> Symbols { get; private set; }

        /// <summary>
        /// Gets the symbols.
        /// </summary>
        /// <value>The symbols.</value>
        IEnumerable<string> IUnit.Symbols
        {
            get { return Symbols; }
        }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        private UnitCategory Category { get; set; }

        /// <summary>
        /// How to handle converting between unit types (absolute pressure vs. gauge pressure, etc.).  This should be overridden by classes that
        /// have special needs for conversion
        /// </summary>
        /// <value>The <see cref="System.String"/>.</value>
        /// <param name="symbol">The symbol.</param>
        /// <returns>System.String.</returns>
        public string this[string symbol] => Symbols[Symbols.IndexOf(symbol)];

        /// <summary>
        /// Return true if the units passed in are compatible with each other.
        /// </summary>
        /// <param name="unit1">The unit1.</param>
        /// <param name="unit2">The unit2.</param>
        /// <returns><c>true</c> if compatible, <c>false</c> otherwise.</returns>
        public static bool UnitsCompatible(Unit unit1, Unit unit2)
        {
            Condition.Requires(unit1, nameof(unit1)).IsNotNull();
            Condition.Requires(unit2, nameof(unit2)).IsNotNull();
            // Compares category references, not names. Two categories that share a name but are
            // separate instances count as incompatible.
            return (unit1.Category == unit2.Category);
        }

        /// <summary>
        /// Simply returns the name typically used for display purposes.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Add another symbol for use in unit conversion.  Note:  the library is case-insensitive, so symbols are only valid
        /// when they are unique ignoring case.
        /// </summary>
        /// <param name="symbol">The symbol.</param>
        public void AddSymbol(string symbol)
        {
            Condition.Requires(symbol, nameof(symbol)).IsNotNull();

            // Duplicates are not checked here. Case-insensitive uniqueness is enforced only when
            // the unit is passed to UnitCategory.AddUnit.
            Symbols.Add(symbol);
        }

        /// <summary>
        /// Return true if the unit passed in is compatible with this one
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <returns><c>true</c> if compatible unit, <c>false</c> otherwise.</returns>
        public bool UnitsCompatible(Unit unit)
        {
            Condition.Requires(unit, nameof(unit)).IsNotNull();

            return Category == unit.Category;
        }
    }

    /// <summary>
    /// UnitCategory class
    /// </summary>
    public class UnitCategory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitCategory"/> class.
        /// </summary>
        public UnitCategory()
        {
            // Both dictionaries are keyed by lower-cased text, so lookups through the indexer
            // ignore case.
            Units = new Dictionary<string, Unit>();
            Symbols = new Dictionary<string, Unit>();
        }

        /// <summary>
        /// Gets or sets the name of the Category
        /// EXAMPLE:  Distance
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the default unit for the category when nothing else is given.
        /// EXAMPLE:  mm
        /// </summary>
        /// <value>The default unit.</value>
        public string DefaultUnit { get; set; }

        /// <summary>
        /// Gets or sets the units.
        /// </summary>
        /// <value>The units possible to convert between.</value>
        public Dictionary<string, Unit> Units { get; set; }

        /// <summary>
        /// Gets or sets the symbols.
        /// </summary>
        /// <value>The symbols.</value>
        private Dictionary<string, Unit> Symbols { get; set; }

        /// <summary>
        /// Gets the <see cref="Unit"/> with the specified unit name.
        /// How to handle converting between unit types (absolute pressure vs. gauge pressure, etc.).
        /// This should be overridden by classes that have special needs for conversion.
        /// </summary>
        /// <value>The <see cref="Unit"/>.</value>
        /// <param name="unitName">Name of the unit.</param>
        /// <returns>The unit.</returns>
        public Unit this[string unitName]
        {
            get
            {
                // Symbols are tried before unit names. A symbol that equals another unit's
                // lower-cased name therefore wins. A null unitName throws on ToLower, and a miss
                // in both dictionaries returns null.
                if (!Symbols.TryGetValue(unitName.ToLower(), out Unit result))
                {
                    Units.TryGetValue(unitName.ToLower(), out result);
                }

                return result;
            }
        }

        /// <summary>
        /// Simply returns the name typically used for display purposes.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Adds the unit.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <exception cref="ArgumentException">The symbol ({0}) already exists in the category ({1}).  Can't add unit or symbol. - exceptionMessage</exception>
        public void AddUnit(Unit unit)
        {
            Condition.Requires(unit, nameof(unit)).IsNotNull();

            // Extra symbols are registered first and the default symbol after them. A default
            // symbol that repeats one of the unit's own extra symbols is therefore rejected as a
            // duplicate.
            foreach (var symbol in unit.Symbols)
            {
                if (!Symbols.ContainsKey(symbol.ToLower()))
                {
                    Symbols.Add(symbol.ToLower(), unit);
                }
                else
                {
                    throw new ArgumentException($"The symbol ({symbol}) already exists in the category ({this}).");
                }
            }

            // DefaultSymbol must be non-null, or ToLower throws.
            if (!Symbols.ContainsKey(unit.DefaultSymbol.ToLower()))
            {
                Symbols.Add(unit.DefaultSymbol.ToLower(), unit);
            }
            else
            {
                throw new ArgumentException($"The symbol ({unit.DefaultSymbol}) already exists in the category ({this}).");
            }

            if (!Units.ContainsKey(unit.Name.ToLower()))
            {
                Units.Add(unit.Name.ToLower(), unit);
            }
            else
            {
                // A unit name seen again with identical factors is accepted without replacing the
                // stored unit, but the symbols registered above still point at the new instance.
                var currentUnit = Units[unit.Name.ToLower()];

                if (currentUnit.Multiply != unit.Multiply 
                    || currentUnit.PreAdd != unit.PreAdd
                    || currentUnit.PostAdd != unit.PostAdd)
                {
                    throw new ArgumentException($"The symbol ({unit.Name}) already exists in the category ({this}), but has different conversion factors.");
                }
            }
        }
    }
}
