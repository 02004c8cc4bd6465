using System;

namespace TalteNix.Core.Units
{
    /// <summary>
    /// Thrown when two units cannot be converted into each other.
    /// </summary>
    public class UnitConversionException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitConversionException"/> class.
        /// </summary>
        public UnitConversionException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitConversionException"/> class for the two units.
        /// </summary>
        public UnitConversionException(string message, Unit from, Unit to)
            : base($"{message} ({from} to {to})")
        {
        }
    }
}
