/*
 * Maps values of T to and from strings through a fixed table of pairs. The lookup subclass
 * searches that table in order, takes the first matching pair, and falls back to the pair at a
 * chosen index when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalteNix.Core.Serialization
{
    public abstract class StringRepresentationConverter<T>
    {
        public abstract T ConvertFromString(string valueAsString);

        public abstract string ConvertToString(T value);
    }

    public class StringRepresentationLookupConverter<T> : StringRepresentationConverter<T>
    {
        /// <summary>
        /// The default pair is read once here, so an empty table or an index outside it fails at
        /// construction. For example, indexOfDefaultElement 2 makes entry 2 the fallback in both
        /// directions.
        /// </summary>
        protected StringRepresentationLookupConverter(KeyValuePair<T, string>[] lookupTable, int indexOfDefaultElement = 0)
        {
            LookupTable = lookupTable;

            DefaultValueWhenMissing = lookupTable[indexOfDefaultElement].Key;
            DefaultStringWhenMissing = lookupTable[indexOfDefaultElement].Value;
        }

        private KeyValuePair<T, string>[] LookupTable { get; set; }

        private T DefaultValueWhenMissing { get; set; }
        private string DefaultStringWhenMissing { get; set; }

        public override T ConvertFromString(string valueAsString)
        {
            // All first confirms that no string matches, then First returns the key of the
            // earliest match, so with duplicate strings the first entry wins.
            return LookupTable.All(kvp => kvp.Value != valueAsString) ? DefaultValueWhenMissing
                                                                      : LookupTable.First(kvp => kvp.Value == valueAsString).Key;
        }

        public override string ConvertToString(T value)
        {
            return LookupTable.All(kvp => !kvp.Key.Equals(value)) ? DefaultStringWhenMissing
                                                                  : LookupTable.First(kvp => kvp.Key.Equals(value)).Value;
        }
    }
}
