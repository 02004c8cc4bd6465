/*
 * Loads a unit catalogue once, from an embedded UnitConversions.xml resource, into a singleton
 * that holds categories keyed by name. Construction reads each Category element, builds a
 * UnitCategory, and fills it with Unit objects whose factors and extra symbols come from child
 * elements. Lookups then search the cached categories through UnitCategory's case-insensitive
 * indexer, either across all categories or within one. GetCategoriesForUnit instead rereads the
 * resource and defers to UnitConverter.IsValidUnit for each category name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalteNix.Core.Configuration;
using CuttingEdge.Conditions;
using System.IO;
using System.Reflection;

namespace TalteNix.Core.Units
{
    /// <summary>
    /// Class UnitConversionLibrary.  Library for Unit Conversions
    /// </summary>
    internal sealed class UnitConversionLibrary
    {
        /// <summary>
        /// The static initializer builds this eagerly, so the resource is parsed the first time the
        /// type is used. An exception thrown by the constructor surfaces as a type initialization
        /// failure on that access and on every later one.
        /// </summary>
        static readonly UnitConversionLibrary InternalInstance = new UnitConversionLibrary();

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitConversionLibrary"/> class.
        /// </summary>
        private UnitConversionLibrary()
        {
            Categories = new Dictionary<string, UnitCategory>();

            // GetManifestResourceStream(Type, string) scopes the resource name by this type's
            // namespace, so the XML must be embedded under that namespace.
            using (Stream xmlFileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(GetType(), "UnitConversions.xml"))
            {
                var fileHandler = XmlFileHandler.FromStream(xmlFileStream, false, "Configuration");
                // Each returned path becomes the base for the ReadValue calls and for the nested
                // Unit lookup below.
                string[] categoriesInFile = fileHandler.GetPaths("UnitConversions/Category", "Name");

                // A file with no categories fails here instead of yielding an empty library.
                Condition.Ensures(categoriesInFile, "categoriesInFile").IsLongerOrEqual(1);

                foreach (string category in categoriesInFile)
                {
                    string categoryName = fileHandler.ReadValue(category, "Name", string.Empty);
                    string defaultUnit = fileHandler.ReadValue(category, "Default", string.Empty);

                    // A missing Name or Default reads as the empty-string fallback, and these
                    // checks reject it.
                    Condition.Ensures(categoryName, "categoryName").IsNotNullOrEmpty();
                    Condition.Ensures(defaultUnit, "defaultUnit").IsNotNullOrEmpty();

                    var unitCategoryToAdd = new UnitCategory { Name = categoryName, DefaultUnit = defaultUnit };
                    PopulateUnitsInCategoryFromFile(fileHandler, category, unitCategoryToAdd);
                    // Categories are keyed by their exact name, so category lookups are
                    // case-sensitive, unlike unit lookups. A repeated category name throws from
                    // Dictionary.Add.
                    Categories.Add(categoryName, unitCategoryToAdd);
                }
            }
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static UnitConversionLibrary Instance => InternalInstance;

        /// <summary>
        /// Gets or sets the categories.
        /// </summary>
        /// <value>The categories.</value>
        public Dictionary<string, UnitCategory> Categories { get; set; }

        /// <summary>
        /// Gets the categories for unit.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <returns>IList&lt;System.String&gt;.</returns>
        public IList<string> GetCategoriesForUnit(string unit)
        {
            // Opens and parses the resource again rather than reading Categories, so each call
            // repeats the XML work.
            using (Stream xmlFileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(GetType(), "UnitConversions.xml"))
            {
                var result = new List<string>();

                var fileHandler = XmlFileHandler.FromStream(xmlFileStream, false, "Configuration");
                var categoriesInFile = fileHandler.GetPaths("UnitConversions/Category", "Name");

                foreach (var category in categoriesInFile)
                {
                    var categoryName = fileHandler.ReadValue(category, "Name", string.Empty);

                    // IsValidUnit goes back to this singleton's per-category GetUnitFromLibrary,
                    // so a unit counts when it matches either a symbol or a unit name in the
                    // cached category.
                    if (UnitConverter.IsValidUnit(categoryName, unit))
                    {
                        result.Add(categoryName);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the unit.
        /// </summary>
        /// <param name="originalUnit">The original unit.</param>
        /// <param name="throwOnError">if set to <c>true</c> [throw on error].</param>
        /// <returns>Unit.</returns>
        internal Unit GetUnitFromLibrary(string originalUnit, bool throwOnError)
        {
            Condition.Requires(originalUnit, nameof(originalUnit)).IsNotNullOrEmpty();

            // Returns the first category in the dictionary's enumeration order whose indexer
            // matches. A symbol present in two categories therefore resolves to only one of them,
            // while GetUnitsFromLibrary returns both.
            foreach (var category in Categories.Values)
            {
                if (category[originalUnit] != null)
                {
                    return category[originalUnit];
                }
            }

            if (throwOnError)
            {
                throw new ArgumentException("The unit (" + originalUnit + ") was not found in any category.");
            }

            return null;
        }

        /// <summary>
        /// Gets the units from library.
        /// </summary>
        /// <param name="originalUnit">The original unit.</param>
        /// <param name="throwOnError">if set to <c>true</c> [throw on error].</param>
        /// <returns>Unit.</returns>
        internal List<Unit> GetUnitsFromLibrary(string originalUnit, bool throwOnError)
        {
            Condition.Requires(originalUnit, nameof(originalUnit)).IsNotNullOrEmpty();

            var result = new List<Unit>();
            foreach (var category in Categories.Values)
            {
                if (category[originalUnit] != null)
                {
                    result.Add(category[originalUnit]);
                }
            }

            // When throwOnError is false, an unknown unit yields an empty list rather than null.
            if (result.Count == 0  && throwOnError)
            {
                throw new ArgumentException($"The unit ({originalUnit}) was not found in any category.");
            }

            return result;
        }

        /// <summary>
        /// Gets the unit from library.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="originalUnit">The original unit.</param>
        /// <param name="throwOnError">if set to <c>true</c> [throw on error].</param>
        /// <returns>Unit.</returns>
        /// <exception cref="System.ArgumentException">The unit (" + originalUnit + ") was not found in any category.</exception>
        internal Unit GetUnitFromLibrary(string category, string originalUnit, bool throwOnError)
        {
            Condition.Requires(originalUnit, nameof(originalUnit)).IsNotNullOrEmpty();

            // An unknown category throws only when throwOnError is true. Otherwise the check below
            // returns null.
            if (throwOnError)
            {
                if (!Categories.ContainsKey(category))
                {
                    throw new ArgumentException("The category (" + category + ") was not found.");
                }
            }

            if (!Categories.ContainsKey(category))
            {
                return null;
            }

            var categoryToUse = Categories[category];
            if (categoryToUse[originalUnit] != null)
            {
                return categoryToUse[originalUnit];
            }

            // The message says "any category" even though only the named category was searched.
            if (throwOnError)
            {
                throw new ArgumentException("The unit (" + originalUnit + ") was not found in any category.");
            }

            return null;
        }

        /// <summary>
        /// Each Unit element becomes a Unit. An absent Multiply defaults to 1, and absent PreAdd
        /// and PostAdd default to 0, so a unit that lists none of them has identity factors.
        /// </summary>
        private void PopulateUnitsInCategoryFromFile(XmlFileHandler fileHandler, string categoryInFile, UnitCategory unitCategoryToAdd)
        {
            string[] unitsInCategoryInFile = fileHandler.GetPaths(categoryInFile + "/Unit", "Name");

            foreach (string unitInCategoryInFile in unitsInCategoryInFile)
            {
                var name = fileHandler.ReadValue(unitInCategoryInFile, "Name", string.Empty);
                var defaultSymbol = fileHandler.ReadValue(unitInCategoryInFile, "DefaultSymbol", string.Empty);
                var multiply = fileHandler.ReadValue(unitInCategoryInFile, "Multiply", 1.0);
                var postAdd = fileHandler.ReadValue(unitInCategoryInFile, "PostAdd", 0.0);
                var preAdd = fileHandler.ReadValue(unitInCategoryInFile, "PreAdd", 0.0);

                var unitToAdd = new Unit(unitCategoryToAdd)
                {
                    Name = name,
                    DefaultSymbol = defaultSymbol,
                    Multiply = multiply,
                    PostAdd = postAdd,
                    PreAdd = preAdd
                };

                // Extra symbols come from Symbol children keyed by ID. An ID that reads as empty
                // is still added, because AddSymbol rejects only null.
                string[] symbolsInFile = fileHandler.GetPaths(unitInCategoryInFile + "/Symbol", "ID");
                foreach (string symbolInFile in symbolsInFile)
                {
                    var symbol = fileHandler.ReadValue(symbolInFile, "ID", string.Empty);
                    unitToAdd.AddSymbol(symbol);
                }

                // AddUnit registers the extra symbols and then DefaultSymbol, lowercased, and
                // throws on any clash, which aborts the whole load. A repeated unit name with
                // equal factors is accepted without being stored twice.
                unitCategoryToAdd.AddUnit(unitToAdd);
            }
        }
    }
}
