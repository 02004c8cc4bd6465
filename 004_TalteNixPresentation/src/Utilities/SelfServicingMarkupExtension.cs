using System;
using System.Windows.Markup;

namespace TalteNix.Presentation.Utilities
{
    /// <summary>
    /// A markup extension that provides itself, so a converter can be written inline in XAML
    /// ({local:MarkerPositionConverter}) without a resource.
    /// </summary>
    public abstract class SelfServicingMarkupExtension : MarkupExtension
    {
        /// <inheritdoc />
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
