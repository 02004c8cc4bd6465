/*
 * Holds a 3D coordinate as three double dependency properties, X, Y and Z, each defaulting to
 * zero, which bindings can target.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// Interaction logic for CompactCoord3DEditor.xaml
    /// </summary>
    public partial class CompactCoord3DEditor : UserControl
    {
        /// <summary>
        /// The default is cast to double because the registered type is double, and an int 0 would
        /// make registration fail. Without metadata flags, bindings to these properties are one-way
        /// unless TwoWay is set.
        /// </summary>
        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y", typeof(double), typeof(CompactCoord3DEditor), new FrameworkPropertyMetadata((double)0));
 
        public static readonly DependencyProperty XProperty =
         DependencyProperty.Register("X", typeof(double), typeof(CompactCoord3DEditor), new FrameworkPropertyMetadata((double)0));

        public static readonly DependencyProperty ZProperty =
         DependencyProperty.Register("Z", typeof(double), typeof(CompactCoord3DEditor), new FrameworkPropertyMetadata((double)0));

        public CompactCoord3DEditor()
        {
            InitializeComponent();
        }

        public double X
        {
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        public double Y
        {
            get { return (double)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        public double Z
        {
            get { return (double)GetValue(ZProperty); }
            set { SetValue(ZProperty, value); }
        }
    }
}
