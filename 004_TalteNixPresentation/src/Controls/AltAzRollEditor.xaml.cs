/*
 * Holds an orientation as dependency properties: Inclination, Azimuth and Roll, plus the three
 * components NormalX, NormalY and NormalZ, so that the XAML part and outside bindings can read and
 * write them. Two commands take a string parameter, parse it as a number and write it into
 * Inclination or Azimuth, which lets elements in the markup set a preset angle. None of the
 * properties has a change callback or coercion, so any double is stored as given, including
 * negative values or values above 360.
 */
using System.Windows;
using System.Windows.Controls;
using TalteNix.Wpf.Light.Mvvm;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// Interaction logic for AltAzRollEditor.xaml
    /// </summary>

    public partial class AltAzRollEditor : UserControl
    {
        public static readonly DependencyProperty InclinationProperty =
            DependencyProperty.Register("Inclination",
                                        typeof(double),
                                        typeof(AltAzRollEditor),
                                        new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Roll starts at 90 while the other angle properties start at 0, so a control that never
        /// sets Roll reports 90.
        /// </summary>
        public static readonly DependencyProperty RollProperty =
            DependencyProperty.Register("Roll",
                                        typeof(double),
                                        typeof(AltAzRollEditor),
                                        new FrameworkPropertyMetadata(90.0));

        public static readonly DependencyProperty AzimuthProperty =
            DependencyProperty.Register("Azimuth",
                                        typeof(double),
                                        typeof(AltAzRollEditor),
                                        new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// Both commands are assigned in the constructor after InitializeComponent and are never
        /// replaced. Their setters are private and raise no change notification.
        /// </summary>
        public INotifyCommand SetInclinationCommand { get; private set; }
        public INotifyCommand SetAzimuthCommand { get; private set; }

        public double Roll
        {
            get { return (double)GetValue(RollProperty); }
            set { SetValue(RollProperty, value); }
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

        /// <summary>
        /// The three normal components default to 0, so until something writes them the vector
        /// reads (0, 0, 0).
        /// </summary>
        public static readonly DependencyProperty NormalXProperty =
            DependencyProperty.Register(nameof(NormalX),
                                        typeof(double),
                                        typeof(AltAzRollEditor),
                                        new FrameworkPropertyMetadata(0d));

        public static readonly DependencyProperty NormalYProperty =
            DependencyProperty.Register(nameof(NormalY),
                                        typeof(double),
                                        typeof(AltAzRollEditor),
                                        new FrameworkPropertyMetadata(0d));

        public static readonly DependencyProperty NormalZProperty =
            DependencyProperty.Register(nameof(NormalZ),
                                        typeof(double),
                                        typeof(AltAzRollEditor),
                                        new FrameworkPropertyMetadata(0d));

        public double NormalX
        {
            get => (double)GetValue(NormalXProperty);
            set => SetValue(NormalXProperty, value);
        }

        public double NormalY
        {
            get => (double)GetValue(NormalYProperty);
            set => SetValue(NormalYProperty, value);
        }

        public double NormalZ
        {
            get => (double)GetValue(NormalZProperty);
            set => SetValue(NormalZProperty, value);
        }

        public AltAzRollEditor()
        {
            InitializeComponent();

            SetAzimuthCommand = Command.CreateSyncParam<string>(SetAzimuth_Executed);
            SetInclinationCommand = Command.CreateSyncParam<string>(SetInclination_Executed);
        }

        /// <summary>
        /// double.TryParse without a culture argument follows the current culture, so the same
        /// parameter text can parse differently, or fail, depending on the user's decimal
        /// separator. A null or non-numeric parameter leaves Inclination unchanged.
        /// </summary>
        private void SetInclination_Executed(string parameter)
        {
            double result = default;
            if (double.TryParse(parameter, out result))
                Inclination = result;
        }

        /// <summary>
        /// Parses the same way as the inclination command; on failure Azimuth keeps its old value.
        /// </summary>
        private void SetAzimuth_Executed(string parameter)
        {
            double result = default;
            if (double.TryParse(parameter, out result))
                Azimuth = result;
        }
    }
}
