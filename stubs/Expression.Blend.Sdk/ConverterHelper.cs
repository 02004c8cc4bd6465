// Stand-in for the Expression Blend SDK samples' ConverterHelper (not served): ConvertToType, the only
// member 004 calls. It converts through the target type's TypeConverter, the value's own TypeConverter,
// or IConvertible, in the invariant culture that XAML values are written in; a value it cannot convert
// comes back as it is.
using System;
using System.ComponentModel;
using System.Globalization;

namespace Expression.Samples.Interactivity.DataHelpers
{
    public static class ConverterHelper
    {
        public static object ConvertToType(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }

            var targetConverter = TypeDescriptor.GetConverter(type);
            if (targetConverter.CanConvertFrom(value.GetType()))
            {
                return targetConverter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            }

            var sourceConverter = TypeDescriptor.GetConverter(value.GetType());
            if (sourceConverter.CanConvertTo(type))
            {
                return sourceConverter.ConvertTo(null, CultureInfo.InvariantCulture, value, type);
            }

            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }

            return value;
        }
    }
}
