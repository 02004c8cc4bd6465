/*
 * A user control that exposes X and Y as double dependency properties, both defaulting to 0, for
 * its XAML to bind to and edit; the code-behind only registers them and loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalteNix.Presentation.Controls {
	/// <summary>
	/// Interaction logic for Coord2DEditor.xaml
	/// </summary>
	public partial class Coord2DEditor : UserControl {
		#region Fields and dependency properties
		/// <summary>
		/// Registered without coerce or change callbacks, so any double, including NaN, is stored
		/// exactly as given.
		/// </summary>
		public static readonly DependencyProperty XProperty =
			DependencyProperty.Register("X",
				typeof(double), typeof(Coord2DEditor),
				new FrameworkPropertyMetadata(0.0));

		public static readonly DependencyProperty YProperty =
			DependencyProperty.Register("Y",
				typeof(double), typeof(Coord2DEditor),
				new FrameworkPropertyMetadata(0.0));
		#endregion

		#region Constructor

		public Coord2DEditor()
		{
			InitializeComponent();
		} 
		#endregion


		#region Custom members
		/// <devdoc> 
		///     Property wrapper around XProperty.</devdoc>
		public double X {
			get {
				return (double)GetValue(Coord2DEditor.XProperty);
			}
			set {
				SetValue(Coord2DEditor.XProperty, value);
			}
		}

		/// <devdoc> 
		///     Property wrapper around YProperty.</devdoc>
		public double Y {
			get {
				return (double)GetValue(Coord2DEditor.YProperty);
			}
			set {
				SetValue(Coord2DEditor.YProperty, value);
			}
		} 
		#endregion
	}
}
