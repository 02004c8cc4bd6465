/*
 * A user control with a dial the user rotates by dragging a thumb. The drag handler turns the
 * angle from the control's center to the mouse into a dial rotation, and stores that rotation plus
 * 90 degrees as Roll. A change to Roll made outside a drag turns the dial to Roll minus 90. Every
 * change is raised through ValueChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TalteNix.Presentation.Controls {
	/// <summary>
	/// Interaction logic for CompactRollDial.xaml
	/// </summary>
	public partial class CompactRollDial : UserControl {

		#region Fields and dependency properties
		/// <summary>
		/// Default 0; the coerce callback passes values through, and the change callback redraws
		/// the dial.
		/// </summary>
		public static readonly DependencyProperty RollProperty =
			DependencyProperty.Register("Roll", typeof(double), typeof(CompactRollDial),
			new UIPropertyMetadata(0.0, OnValueChanged, CoerceValue));
		#endregion

		#region Constructor
		public CompactRollDial()
		{
			this.InitializeComponent();
		} 
		#endregion

		#region Custom members

		/// <devdoc> 
		///     Property wrapper around RollProperty.</devdoc>
		public Double Roll {
			get { return (double) GetValue(RollProperty); }
			set { SetValue(RollProperty, value); }
		}
		#endregion

		#region Event handlers

		private void Button_DragDelta(object sender, DragDeltaEventArgs e)
		{
			// Atan2 gets the x offset first, so the angle is measured from the downward y axis:
			// mouse right of center gives rotation 0 and Roll 90, mouse below gives Roll 180.
			double rollTemp = 90 - Math.Atan2((Mouse.GetPosition(this).X -
				(this.ActualWidth / 2)),
				(Mouse.GetPosition(this).Y - (this.ActualHeight / 2))) *
				(180 / Math.PI);

			if (rollTemp > 360) {
				rollTemp -= 360;
			}
			else if (rollTemp < 0) {
				rollTemp += 360;
			}

			this.dial.RenderTransform = new RotateTransform(rollTemp);
			rollTemp += 90;

			if (rollTemp > 360) {
				rollTemp -= 360;
			}
			else if (rollTemp < 0) {
				rollTemp += 360;
			}

			// The resulting OnValueChanged skips redrawing while RightThumb is dragging.
			this.Roll = rollTemp;
		}
		#endregion

		#region Value module members

		public static object CoerceValue(DependencyObject d, object baseValue)
		{
			return ((CompactRollDial) d).CoerceValue(baseValue);
		}

		protected virtual object CoerceValue(object baseValue)
		{
			// Returns the value unchanged; subclasses can override this to clamp.
			return (double) baseValue;
		}

		protected virtual void OnValueChanged(DependencyPropertyChangedEventArgs e)
		{
			if (this.ValueChanged != null)
				this.ValueChanged(this, e);

			if (this.RightThumb.IsDragging == false) {
				// Undoes the +90 offset: Roll 30 gives -60, wrapped to 300.
				double rollTemp = this.Roll - 90;

				if (rollTemp > 360) {
					rollTemp -= 360;
				}
				else if (rollTemp < 0) {
					rollTemp += 360;
				}

				this.dial.RenderTransform = new RotateTransform(rollTemp);
			}
		}

		private static void OnValueChanged(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			((CompactRollDial) d).OnValueChanged(e);
		}

		public event PropertyChangedCallback ValueChanged;
		#endregion
	}
}
