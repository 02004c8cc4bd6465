/*
 * Hosts an azimuth and inclination editor whose state lives in five double dependency properties,
 * all defaulting to 0.0: Inclination, Azimuth, NormalX, NormalY and NormalZ. Two routed commands,
 * shared by every instance, carry a new Inclination or Azimuth as their parameter. The two
 * Executed handlers parse that parameter and assign the matching property, and bound elements then
 * pick up the change. The Normal components are stored separately, and nothing in this class
 * recomputes them when the angles change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// Interaction logic for AzimuthInclinationCompactEditor.xaml
    /// </summary>
    public partial class AzimuthInclinationCompactEditor : UserControl
    {
        /// <summary>
        /// Created once per type and exposed through the static getters below, so every instance
        /// and any markup that references the command share the same object.
        /// </summary>
        private static readonly RoutedUICommand setInclincationCommand = new RoutedUICommand("Set Inclination", "SetInclinationCommand", typeof(AzimuthInclinationCompactEditor));
        private static readonly RoutedUICommand setAzimuthCommand = new RoutedUICommand("Set Azimuth", "SetAzimuthCommand", typeof(AzimuthInclinationCompactEditor));

        /// <summary>
        /// The default is the double literal 0.0 because an int 0 would not match the registered
        /// type, and registration would then fail. No metadata flags are set, so bindings to this
        /// property are one-way unless TwoWay is requested.
        /// </summary>
        public static readonly DependencyProperty InclinationProperty =
            DependencyProperty.Register("Inclination", typeof(Double), typeof(AzimuthInclinationCompactEditor), new FrameworkPropertyMetadata(0.0));

        public static readonly DependencyProperty AzimuthProperty =
            DependencyProperty.Register("Azimuth", typeof(Double), typeof(AzimuthInclinationCompactEditor), new FrameworkPropertyMetadata(0.0));

        public static readonly DependencyProperty NormalXProperty =
          DependencyProperty.Register("NormalX", typeof(Double), typeof(AzimuthInclinationCompactEditor), new FrameworkPropertyMetadata(0.0));

        public static readonly DependencyProperty NormalYProperty =
         DependencyProperty.Register("NormalY", typeof(Double), typeof(AzimuthInclinationCompactEditor), new FrameworkPropertyMetadata(0.0));

        public static readonly DependencyProperty NormalZProperty =
        DependencyProperty.Register("NormalZ", typeof(Double), typeof(AzimuthInclinationCompactEditor), new FrameworkPropertyMetadata(0.0));

        public AzimuthInclinationCompactEditor()
        {
            InitializeComponent();
        }

        public static RoutedUICommand SetInclinationCommand
        {
            get { return setInclincationCommand; }
        }

        public static RoutedUICommand SetAzimuthCommand
        {
            get { return setAzimuthCommand; }
        }

        public double Inclination
        {
            get { return (double)GetValue(InclinationProperty); }
            set { SetValue(InclinationProperty, value); }
        }

        public double Azimuth
        {
            get { return (double)GetValue(AzimuthProperty); }
            set { SetValue(AzimuthProperty, value); }
        }

        public double NormalX
        {
            get { return (double)GetValue(NormalXProperty); }
            set { SetValue(NormalXProperty, value); }
        }

        public double NormalY
        {
            get { return (double)GetValue(NormalYProperty); }
            set { SetValue(NormalYProperty, value); }
        }

        public double NormalZ
        {
            get { return (double)GetValue(NormalZProperty); }
            set { SetValue(NormalZProperty, value); }
        }

        private void SetInclination_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            double newValue;
            // Parses the parameter's text in the current culture. A null parameter or unparseable
            // text such as "abc" leaves Inclination unchanged, while "12.5" sets it to 12.5 under
            // a culture that uses a period as the decimal separator.
            if (e.Parameter != null && double.TryParse(e.Parameter.ToString(), out newValue))
                Inclination = newValue;
        }

        private void SetAzimuth_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Same rule for Azimuth: a failed parse is ignored without error, and the parsed value
            // is neither wrapped nor range-checked.
            double newValue;
            if (e.Parameter != null && double.TryParse(e.Parameter.ToString(), out newValue))
                Azimuth = newValue;
        }
    }
}
