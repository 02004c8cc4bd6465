/*
 * Edits a 3D coordinate through the double dependency properties X, Y and Z, each defaulting to
 * zero, plus a string header.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// Interaction logic for Coord3DEditor.xaml
    /// </summary>
    public partial class Coord3DEditor : UserControl
    {
        /// <summary>
        /// The default is cast to double to match the registered type, which registration requires.
        /// Bindings to these properties are one-way unless TwoWay is requested.
        /// </summary>
        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y", typeof(double), typeof(Coord3DEditor), new FrameworkPropertyMetadata((double)0));

        /// <summary>
        /// The property is registered as Header but wrapped by HeaderText, so bindings and styles
        /// that address the dependency property must use the name Header. No default is supplied,
        /// so it starts as null.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
           DependencyProperty.Register("Header", typeof(string), typeof(Coord3DEditor), new FrameworkPropertyMetadata());

        public static readonly DependencyProperty XProperty =
         DependencyProperty.Register("X", typeof(double), typeof(Coord3DEditor), new FrameworkPropertyMetadata((double)0));

        public static readonly DependencyProperty ZProperty =
         DependencyProperty.Register("Z", typeof(double), typeof(Coord3DEditor), new FrameworkPropertyMetadata((double)0));

        public Coord3DEditor()
        {
            InitializeComponent();
        }

        public string HeaderText
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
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
