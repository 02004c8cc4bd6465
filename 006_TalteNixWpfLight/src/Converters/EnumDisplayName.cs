/*
 * Pairs an enum value with its display text. ToString returns that text so item controls show it,
 * and ExcludeFromDisplay drops the value from the converter's lists.
 */
namespace TalteNix.Wpf.Light.Converters
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class EnumDisplayName
    {
        public object? EnumValue { get; set; }

        public string? DisplayString { get; set; }
        public bool ExcludeFromDisplay { get; set; }

        public override string? ToString()
        {
            return DisplayString;
        }
    }
}
