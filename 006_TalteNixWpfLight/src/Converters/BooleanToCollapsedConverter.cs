/*
 * A BooleanConverter preset that hides the element (Collapsed) when the value is true and shows it
 * otherwise.
 */
using System.Windows;

namespace TalteNix.Wpf.Light.Converters
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class BooleanToCollapsedConverter : BooleanConverter
    {
        public BooleanToCollapsedConverter() : base(Visibility.Collapsed, Visibility.Visible)
        {
        }
    }
}
