using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace TalteNix.Presentation.Controls.Ribbon
{
    /// <summary>
    /// A <see cref="Button" /> that acts like a true IsChecked toggle button when clicked.
    /// </summary>
    public class RibbonToggleButton : ActiproSoftware.Windows.Controls.Ribbon.Controls.Button
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonToggleButton" /> class.
        /// </summary>
        public RibbonToggleButton()
        {
            Click += this.OnClick;
        }

        private void OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            // Each click flips IsChecked, so the button holds its state between clicks rather than
            // acting as a momentary button.
            IsChecked = !IsChecked;
        }
    }
}
