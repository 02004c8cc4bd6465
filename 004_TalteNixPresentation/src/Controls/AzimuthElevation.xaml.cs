using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TalteNix.Presentation.Controls {
	/// <summary>
	/// Interaction logic for AzimuthElevation.xaml
	/// </summary>
	public partial class AzimuthElevation : UserControl {

		#region Fields and dependency properties
		/// <summary>
		/// Bound TwoWay to the inner dial in XAML, so drags write here and assignments rotate the
		/// dial.
		/// </summary>
		public static readonly DependencyProperty AzimuthProperty =
			DependencyProperty.Register("Azimuth",
				typeof(double), typeof(AzimuthElevation),
				new FrameworkPropertyMetadata(0.0));

		/// <summary>
		/// Plain storage with no change callback. Setting it triggers no update inside this
		/// control.
		/// </summary>
		public static readonly DependencyProperty ElevationProperty =
			DependencyProperty.Register("Elevation",
				typeof(double), typeof(AzimuthElevation),
				new FrameworkPropertyMetadata(0.0));

		public static readonly DependencyProperty FocalDistanceProperty =
			DependencyProperty.Register("FocalDistance",
				typeof(double), typeof(AzimuthElevation),
				new FrameworkPropertyMetadata(0.0));

		/// <summary>
		/// Center of Focus X.
		/// </summary>
		public static readonly DependencyProperty CenterOfFocusXProperty =
			DependencyProperty.Register("CenterOfFocusX",
				typeof(double), typeof(AzimuthElevation),
				new FrameworkPropertyMetadata(0.0));

		/// <summary>
		/// Center of Focus Y.
		/// </summary>
		public static readonly DependencyProperty CenterOfFocusYProperty =
			DependencyProperty.Register("CenterOfFocusY",
				typeof(double), typeof(AzimuthElevation),
				new FrameworkPropertyMetadata(0.0));

		/// <summary>
		/// Center of Focus Z.
		/// </summary>
		public static readonly DependencyProperty CenterOfFocusZProperty =
			DependencyProperty.Register("CenterOfFocusZ",
				typeof(double), typeof(AzimuthElevation),
				new FrameworkPropertyMetadata(0.0));

		/// <summary> 
		///     Пользовательская команда на задание значения азимута. Вместо (double) e.Parameter можно
		/// использовать AzimuthElevation.AzimuthProperty (DP). </summary>
		public static RoutedUICommand SetAzimuthCommand { get; } =
			new RoutedUICommand("Set Azimuth", "SetAzimuthCommand",
				typeof(AzimuthElevation));

		/// <summary> 
		///     Пользовательская команда на задание значения угла возвышения. Вместо (double) e.Parameter
		/// можно использовать AzimuthElevation.ElevationProperty (DP).</summary>
		public static RoutedUICommand SetElevationCommand { get; } =
			new RoutedUICommand("Set Elevation", "SetElevationCommand",
				typeof(AzimuthElevation)); 
		#endregion

		#region Constructor

		/// <summary>
		/// The XAML command bindings route SetAzimuthCommand and SetElevationCommand to the
		/// handlers below. They fire only for commands targeted at this control or one of its
		/// descendants.
		/// </summary>
		public AzimuthElevation()
		{
			InitializeComponent();
		} 
		#endregion

		#region Custom members
		/// <devdoc> 
		///     Property wrapper around AzimuthProperty.</devdoc>
		public double Azimuth {
			get {
				return (double)GetValue(AzimuthElevation.AzimuthProperty);
			}
			set {
				SetValue(AzimuthElevation.AzimuthProperty, value);
			}
		}

		/// <devdoc> 
		///     Property wrapper around ElevationProperty.</devdoc>
		public double Elevation {
			get {
				return (double)GetValue(AzimuthElevation.ElevationProperty);
			}
			set {
				SetValue(AzimuthElevation.ElevationProperty, value);
			}
		}

		/// <devdoc> 
		///     Property wrapper around FocalDistanceProperty.</devdoc>
		public double FocalDistance {
			get {
				return (double)GetValue(AzimuthElevation.FocalDistanceProperty);
			}
			set {
				SetValue(AzimuthElevation.FocalDistanceProperty, value);
			}
		}

		/// <devdoc> 
		///     Property wrapper around CenterOfFocusXProperty.</devdoc>
		public double CenterOfFocusX {
			get {
				return (double)GetValue(AzimuthElevation.CenterOfFocusXProperty);
			}
			set {
				SetValue(AzimuthElevation.CenterOfFocusXProperty, value);
			}
		}

		/// <devdoc> 
		///     Property wrapper around CenterOfFocusYProperty.</devdoc>
		public double CenterOfFocusY {
			get {
				return (double)GetValue(AzimuthElevation.CenterOfFocusYProperty);
			}
			set {
				SetValue(AzimuthElevation.CenterOfFocusYProperty, value);
			}
		}

		/// <devdoc> 
		///     Property wrapper around CenterOfFocusZProperty.</devdoc>
		public double CenterOfFocusZ {
			get {
				return (double)GetValue(AzimuthElevation.CenterOfFocusZProperty);
			}
			set {
				SetValue(AzimuthElevation.CenterOfFocusZProperty, value);
			}
		} 
		#endregion

		#region Event handlers

		/// <summary>
		/// The parameter is parsed from its string form, so a boxed double and a numeric string
		/// both work. Null or non-numeric input leaves Azimuth unchanged. Parsing uses the current
		/// culture, as double.ToString does.
		/// </summary>
		private void SetAzimuth_Executed(object sender,
			ExecutedRoutedEventArgs e)
		{
			if (Double.TryParse(e.Parameter?.ToString(), out double val)) {
				this.Azimuth = val;
			}
		}

		/// <summary>
		/// Same parsing rules as SetAzimuth_Executed, applied to Elevation.
		/// </summary>
		private void SetElevation_Executed(object sender,
			ExecutedRoutedEventArgs e)
		{
			if (Double.TryParse(e.Parameter?.ToString(), out double val)) {
				this.Elevation = val;
			}
		} 
		#endregion
	}
}
