/*
 * A user control with a dial the user rotates by dragging a thumb. The drag handler turns the
 * angle from the control's center to the mouse into a dial rotation, and stores that rotation plus
 * 90 degrees as Azimuth. A change to Azimuth made outside a drag rotates the dial to Azimuth minus
 * 90. Every change is also raised through ValueChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TalteNix.Presentation.Controls {
	/// <summary>
	/// Interaction logic for AzimuthDial.xaml
	/// </summary>
	public partial class AzimuthDial : UserControl {

		#region Fields and dependency properties
		/// <summary>
		/// Default 0; the coerce callback passes values through, and the change callback redraws
		/// the dial.
		/// </summary>
		public static readonly DependencyProperty AzimuthProperty =
			DependencyProperty.Register("Azimuth", typeof(double), typeof(AzimuthDial),
			new UIPropertyMetadata(0.0, OnValueChanged, CoerceValue));
		#endregion

		#region Constructor
		public AzimuthDial()
		{
			this.InitializeComponent();
		} 
		#endregion

		#region Custom members
		/// <devdoc> 
		///     Property wrapper around AzimuthProperty.</devdoc>
		public Double Azimuth {
			get { return (double)GetValue(AzimuthProperty); }
			set { SetValue(AzimuthProperty, value); }
		}
		#endregion

		#region Event handlers
		private void Button_DragDelta(object sender, DragDeltaEventArgs e)
		{
			// Atan2 takes the x offset first, so the angle is measured from the downward y axis.
			// With the mouse right of center the rotation is 0 and Azimuth 90; below gives 180,
			// left 270, above 360.
			double azimuthTemp = 90 - Math.Atan2((Mouse.GetPosition(this).X - (this.ActualWidth / 2)), (Mouse.GetPosition(this).Y - (this.ActualHeight / 2))) * (180 / Math.PI);
			if (azimuthTemp > 360) {
				azimuthTemp -= 360;
			} else if (azimuthTemp < 0) {
				azimuthTemp += 360;
			}
			// The dial gets the raw angle, while Azimuth is stored 90 degrees further on.
			this.dial.RenderTransform = new RotateTransform(azimuthTemp);
			azimuthTemp += 90;
			if (azimuthTemp > 360) {
				azimuthTemp -= 360;
			} else if (azimuthTemp < 0) {
				azimuthTemp += 360;
			}
			// The resulting OnValueChanged leaves the dial alone while Thumb is dragging.
			this.Azimuth = azimuthTemp;
		} 
		#endregion

		#region Value module members
		public static object CoerceValue(DependencyObject d, object baseValue)
		{
			return ((AzimuthDial) d).CoerceValue(baseValue);
		}

		/// <summary>
		/// Returns the value unchanged; subclasses can override this to clamp.
		/// </summary>
		protected virtual object CoerceValue(object baseValue)
		{
			return (double) baseValue;
		}

		protected virtual void OnValueChanged(DependencyPropertyChangedEventArgs e)
		{
			if (this.ValueChanged != null)
				this.ValueChanged(this, e);

			if (this.Thumb.IsDragging == false) {
				// Reverses the drag handler's +90: Azimuth 45 gives -45, wrapped to 315.
				double azimuthTemp = this.Azimuth - 90;

				if (azimuthTemp > 360) {
					azimuthTemp -= 360;
				}
				else if (azimuthTemp < 0) {
					azimuthTemp += 360;
				}

				this.dial.RenderTransform = new RotateTransform(azimuthTemp);
			}
		}

		private static void OnValueChanged(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			((AzimuthDial) d).OnValueChanged(e);
		}

		public event PropertyChangedCallback ValueChanged; 
		#endregion
	}
}
