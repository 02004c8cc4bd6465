/*
 * Provides a window for editing dip and direction, whose values live in five double dependency
 * properties defaulting to 0.0: Dip, Direction, NormalX, NormalY and NormalZ. Two routed commands,
 * shared by all instances, carry a new Dip or Direction as their parameter. The Executed handlers
 * parse that parameter and assign the property, and bound elements pick up the change. The Normal
 * components are plain stored values, and nothing in this class derives them from Dip or
 * Direction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// Interaction logic for DipDirectionAdvancedEditor.xaml
    /// </summary>
    public partial class DipDirectionAdvancedEditor : Window
    {
        /// <summary>
        /// Static, so one command object serves every window; the public static getters expose it
        /// to markup and callers.
        /// </summary>
        private static readonly RoutedUICommand setDipCommand = new RoutedUICommand("Set Dip", "SetDipCommand", typeof(DipDirectionAdvancedEditor));
        private static readonly RoutedUICommand setDirectionCommand = new RoutedUICommand("Set Direction", "SetDirectionCommand", typeof(DipDirectionAdvancedEditor));

        /// <summary>
        /// The default is 0.0 rather than 0 so that its type equals the registered double, which
        /// registration requires. Bindings to this property are one-way unless TwoWay is set.
        /// </summary>
        public static readonly DependencyProperty DipProperty =
            DependencyProperty.Register("Dip", typeof(Double), typeof(DipDirectionAdvancedEditor), new FrameworkPropertyMetadata(0.0));

        public static readonly DependencyProperty DirectionProperty =
            DependencyProperty.Register("Direction", typeof(Double), typeof(DipDirectionAdvancedEditor), new FrameworkPropertyMetadata(0.0));

        public static readonly DependencyProperty NormalXProperty =
                  DependencyProperty.Register("NormalX", typeof(Double), typeof(DipDirectionAdvancedEditor), new FrameworkPropertyMetadata(0.0));

        public static readonly DependencyProperty NormalYProperty =
         DependencyProperty.Register("NormalY", typeof(Double), typeof(DipDirectionAdvancedEditor), new FrameworkPropertyMetadata(0.0));

        public static readonly DependencyProperty NormalZProperty =
        DependencyProperty.Register("NormalZ", typeof(Double), typeof(DipDirectionAdvancedEditor), new FrameworkPropertyMetadata(0.0));


        public DipDirectionAdvancedEditor()
        {
            InitializeComponent();
        }

        public static RoutedUICommand SetDipCommand
        {
            get { return setDipCommand; }
        }

        public static RoutedUICommand SetDirectionCommand
        {
            get { return setDirectionCommand; }
        }

        public double Dip
        {
            get { return (double)GetValue(DipProperty); }
            set { SetValue(DipProperty, value); }
        }

        public double Direction
        {
            get { return (double)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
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

        private void SetDip_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            double newValue;
            // double.TryParse uses the current culture, so "7.5" gives 7.5 under a culture with a
            // period decimal separator. A null parameter or text that fails to parse leaves Dip as
            // it was.
            if (e.Parameter != null && double.TryParse(e.Parameter.ToString(),out newValue))
                Dip = newValue;
        }

        private void SetDirection_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            double newValue;
            // Direction follows the same rule, and its value is not wrapped or range-checked.
            if (e.Parameter != null && double.TryParse(e.Parameter.ToString(), out newValue))
                Direction = newValue;
        }
    }
}
