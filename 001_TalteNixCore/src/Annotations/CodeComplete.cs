using System;

namespace TalteNix.Core.Annotations
{
    /// <summary>
    /// Suppresses the localization hints for the specific method, field, etc.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// Without an argument, localization is marked as required.
        /// </summary>
        public LocalizationRequiredAttribute()
            : this(true)
        {
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="required">Indicates if the value needs localization.</param>
        public LocalizationRequiredAttribute(bool required)
        {
            Required = required;
        }

        [UsedImplicitly]
        public bool Required { get; private set; }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. 
        ///                 </param>
        public override bool Equals(object obj)
        {
            var attribute = obj as LocalizationRequiredAttribute;
            // Equal when both instances carry the same Required flag, regardless of where they are
            // applied.
            return attribute != null && attribute.Required == Required;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current object.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Indicates that the marked method builds string by format pattern and (optional) arguments.
    /// Parameter, which contains format string, should be given in constructor.
    /// </summary>
    /// <example><code>
    /// [StringFormatMethod("message")]
    /// public void ShowError(string message, params object[] args)
    /// {
    ///   //do something
    /// }
    /// 
    /// public void Foo()
    /// {
    ///   ShowError("Failed: {0}"); // Waring: Non-existing argument in format string
    /// }
    /// </code>
    /// </example>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        /// <param name="formatParameterName">
        /// Specifies which parameter of an annotated method should be treated as format-string
        /// </param>
        public StringFormatMethodAttribute(string formatParameterName)
        {
            FormatParameterName = formatParameterName;
        }

        [UsedImplicitly]
        public string FormatParameterName { get; private set; }
    }
}
