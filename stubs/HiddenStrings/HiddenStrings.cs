// Stand-in for the obfuscator's hidden-string table, whose encoded strings are not decoded here:
// the one lookup returns only the id as digits. The other names the code calls it by forward to it.
using System.Globalization;

namespace StringTable
{
    internal static class cBoK8qndvTaQ6j6QOTLT
    {
        internal static string Fd8nd4h5X5l(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}

namespace Text.Formatting
{
    internal static class IntFormatter
    {
        internal static string Format(int id)
        {
            return Localization.StringLookup.Get(id);
        }

        internal static string GetString(int id)
        {
            return Localization.StringLookup.Get(id);
        }

        internal static string FSwu2l1HUPA(int id)
        {
            return Localization.StringLookup.Get(id);
        }
    }
}

namespace App.Text
{
    internal static class NumberText
    {
        internal static string FormatInt(int id)
        {
            return Localization.StringLookup.Get(id);
        }
    }
}
