using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace TalteNix.Presentation.Utilities
{
    /// <summary>
    /// Helpers for panels.
    /// </summary>
    public static class PanelExtensions
    {
        /// <summary>
        /// The direct children of the panel that are of type <typeparamref name="T"/>, in child order.
        /// </summary>
        public static IEnumerable<T> GetChildren<T>(this Panel panel)
        {
            return panel.Children.OfType<T>();
        }
    }
}
