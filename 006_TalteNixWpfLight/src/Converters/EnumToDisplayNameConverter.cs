/*
 * Converts enum values into EnumDisplayName objects and display strings back into enum values. It
 * uses two dictionaries that are built on first use from the enum's public static fields. Each
 * member's text comes from a matching OverriddenDisplayEntries item, or else from its member name.
 * Members marked excluded are left out of both maps. Type and the overrides must be set before the
 * first Convert, ConvertBack or DisplayNames read, because the maps are never rebuilt after that.
 */
using System;
using System.Windows.Data;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Globalization;
using System.Windows.Markup;

namespace TalteNix.Wpf.Light.Converters
{
    [ContentProperty("OverriddenDisplayEntries")]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class EnumToDisplayNameConverter : IValueConverter
    {
        /// <summary>
        /// Keyed by the boxed enum value and filled only by Initialize.
        /// </summary>
        private Dictionary<object, string>? displayValues;

        /// <summary>
        /// Keyed by display text, so two members given the same text make Initialize throw on Add.
        /// </summary>
        private Dictionary<string, object>? reverseValues;
        private readonly List<EnumDisplayName> overriddenDisplayEntries = new List<EnumDisplayName>();

        public EnumToDisplayNameConverter()
        {
        }

        /// <summary>
        /// Lets code build the converter with its enum type already set; the parameterless
        /// constructor leaves Type null until XAML sets it.
        /// </summary>
        public EnumToDisplayNameConverter(Type type)
        {
            Type = type;
        }

        private Type? type;
        private bool initialized;

        public Type? Type
        {
            get
            {
                return type;
            }
            set
            {
                // Null is rejected too, so once Type is set it cannot be cleared.
                if (value == null || !value.IsEnum)
                    throw new ArgumentException("Parameter is not an enum type", nameof(value));
                type = value;
            }
        }

        public List<EnumDisplayName> OverriddenDisplayEntries => overriddenDisplayEntries;

        public IEnumerable<EnumDisplayName> DisplayNames
        {
            get
            {
                if (!initialized)
                {
                    Initialize();
                }

                // Select is lazy, so each enumeration creates new EnumDisplayName objects, and
                // excluded members never appear.
                return DisplayValuesRequired.Select(kvp =>
                    new EnumDisplayName
                    {
                        DisplayString = kvp.Value,
                        EnumValue = kvp.Key,
                    });
            }
        }

        private Dictionary<object, string> DisplayValuesRequired =>
            displayValues ?? throw new InvalidOperationException("The converter has not been initialized.");

        private Dictionary<string, object> ReverseValuesRequired =>
            reverseValues ?? throw new InvalidOperationException("The converter has not been initialized.");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!initialized)
            {
                Initialize();
            }

            // The indexer throws for any value not in the map, such as an excluded member or a
            // boxed int instead of the enum type.
            return new EnumDisplayName
            {
                DisplayString = DisplayValuesRequired[value],
                EnumValue = value
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!initialized)
            {
                Initialize();
            }

            // The lookup goes through ToString, so the value can be a plain string or an
            // EnumDisplayName, whose ToString returns its DisplayString.
            var key = value.ToString() ?? throw new InvalidOperationException("The value has no string representation.");
            return ReverseValuesRequired[key];
        }

        private string? GetDisplayStringValue(object enumValue)
        {
            // Entries are matched by the string form of the value, so an entry whose EnumValue is
            // the text "Red" from XAML matches Color.Red. Find takes the first match, so later
            // duplicates are ignored.
            if (OverriddenDisplayEntries.Any())
            {
                var enumString = enumValue.ToString();
                var overridenEntry = OverriddenDisplayEntries.Find(delegate (EnumDisplayName entry)
                {
                    var entryString = (entry.EnumValue ?? throw new InvalidOperationException("The enum display entry has no value.")).ToString();
                    return enumString == entryString;
                });
                if (overridenEntry != null)
                {
                    // Returning null here makes Initialize skip the member entirely.
                    return overridenEntry.ExcludeFromDisplay ? null : overridenEntry.DisplayString;
                }
            }
            // For a defined value, GetName yields the member name, for example "Red".
            return type == null ? null : Enum.GetName(type, enumValue);
        }

        private void Initialize()
        {
            initialized = true;
            displayValues = new Dictionary<object, string>();
            reverseValues = new Dictionary<string, object>();
            // An enum's public static fields are exactly its members; the instance field that
            // holds the underlying value is left out by these flags.
            var fields = (type ?? throw new InvalidOperationException("The converter has no enum type.")).GetFields(BindingFlags.Static | BindingFlags.Public);
            foreach (var memberField in fields)
            {
                // Reading a static field passes null as the instance and yields the boxed enum
                // value.
                var enumValue = memberField.GetValue(null);
                var displayValue = GetDisplayStringValue(enumValue!);
                if (displayValue != null)
                {
                    // An enum with two members of the same value, such as A = 1 and B = 1, yields
                    // the same key twice, and this Add throws.
                    displayValues.Add(enumValue!, displayValue);
                    reverseValues.Add(displayValue, enumValue!);
                }
            }
        }
    }
}
