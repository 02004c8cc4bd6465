using System.Windows;
using System.Windows.Controls;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// Interaction logic for VariableSliderControl.xaml
    /// </summary>
    public partial class VariableSliderControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VariableSliderControl"/> class.
        /// </summary>
        public VariableSliderControl()
        {
            InitializeComponent();
        }
    }
}
