/*
 * A templated ContentControl that opens and closes its content element by driving that element's
 * Height or Width between zero and a remembered expanded length. The constructor makes the
 * template apply at initialization. OnApplyTemplate then finds the content, check box, title and
 * thumb parts, seeds the remembered length from InitialLength and sets the starting state.
 * Checking or unchecking the box expands or collapses the content, either with a short storyboard
 * or by setting the size directly, and then updates IsCollapsed. A drag handler resizes the open
 * content and stores the new length for the next expand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;

namespace TalteNix.Presentation.Controls {
	[TemplatePart(Name = "PART_Title", Type = typeof(FrameworkElement))]
	[TemplatePart(Name = "PART_Panel", Type = typeof(FrameworkElement))]
	[TemplatePart(Name = "PART_Thumb", Type = typeof(Thumb))]
	[TemplatePart(Name = "PART_CheckBox", Type = typeof(CheckBox))]
	public partial class AnimatedExpanderControl : ContentControl {
		#region Fields and dependency properties

		/// <summary>
		/// Registered under the name "InitialLength" with a default of DefaultLength;
		/// OnApplyTemplate copies it into expandedSize.
		/// </summary>
		public static readonly DependencyProperty InitialExpandedLengthProperty;

		/// <summary>
		/// Selects Height for Up and Down and Width for Left and Right, and fixes the sign a drag
		/// delta is applied with.
		/// </summary>
		public static readonly DependencyProperty ExpansionDirectionProperty;

		/// <summary>
		/// Defaults to true, so the content starts at length 0 unless this is set to false before
		/// the template is applied.
		/// </summary>
		public static readonly DependencyProperty IsCollapsedProperty;

		public static readonly DependencyProperty AnimationEnabledProperty;

		public static readonly DependencyProperty TitleProperty;

		private const double DefaultLength = 120;
		/// <summary>
		/// Milliseconds: it is passed as the milliseconds argument of TimeSpan, giving a 150 ms
		/// animation.
		/// </summary>
		private const int AnimationDuration = 150;
		/// <summary>
		/// Last open length: the drag handler writes it, the expand animation runs to it and the
		/// collapse animation starts from it.
		/// </summary>
		private double expandedSize;
		/// <summary>
		/// Element shown by the PART_Content presenter whose Height or Width is changed; while it
		/// is null, size changes are skipped.
		/// </summary>
		private FrameworkElement actualContent;

		private CheckBox checkBox;
		private Thumb thumb;
		private TextBlock title;
		#endregion

		#region Static constructor

		static AnimatedExpanderControl()
		{
			AnimatedExpanderControl.InitialExpandedLengthProperty = DependencyProperty.Register("InitialLength",
				typeof(double),
				typeof(AnimatedExpanderControl),
				new FrameworkPropertyMetadata(DefaultLength));

			AnimatedExpanderControl.ExpansionDirectionProperty = DependencyProperty.Register("ExpansionDirection",
				typeof(ExpandDirection),
				typeof(AnimatedExpanderControl),
				new FrameworkPropertyMetadata(ExpandDirection.Up));

			AnimatedExpanderControl.IsCollapsedProperty = DependencyProperty.Register("IsCollapsed",
				typeof(bool),
				typeof(AnimatedExpanderControl),
				new FrameworkPropertyMetadata(true));

			AnimatedExpanderControl.AnimationEnabledProperty = DependencyProperty.Register("AnimationEnabled",
				typeof(bool),
				typeof(AnimatedExpanderControl),
				new FrameworkPropertyMetadata(true));

			AnimatedExpanderControl.TitleProperty = DependencyProperty.Register("Title",
				typeof(string),
				typeof(AnimatedExpanderControl),
				new FrameworkPropertyMetadata(string.Empty));

			// Overriding the default style key makes WPF look up the theme style and template for
			// this type instead of ContentControl's.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AnimatedExpanderControl),
				new FrameworkPropertyMetadata(typeof(AnimatedExpanderControl)));
		}
		#endregion

		#region Constructor

		/// <summary>
		/// The Initialized handler is attached before InitializeComponent so it is in place before
		/// loading can finish initialization.
		/// </summary>
		public AnimatedExpanderControl()
		{
			this.Initialized += new EventHandler(this.AnimatedExpanderControl_Initialized);
			this.InitializeComponent();
		}
		#endregion

		#region Custom members

		/// <devdoc> 
		///     Property wrapper around TitleProperty.</devdoc>
		public string Title {
			get {
				return (string)this.GetValue(AnimatedExpanderControl.TitleProperty);
			}
			set {
				this.SetValue(AnimatedExpanderControl.TitleProperty, value);
			}
		}

		/// <devdoc> 
		///     Property wrapper around ExpansionDirection.</devdoc>
		public ExpandDirection ExpansionDirection {
			get {
				return (ExpandDirection)this.GetValue(AnimatedExpanderControl.ExpansionDirectionProperty);
			}
			set {
				this.SetValue(AnimatedExpanderControl.ExpansionDirectionProperty, value);
			}
		}

		/// <devdoc> 
		///     Property wrapper around InitialExpandedLengthProperty.</devdoc>
		public double InitialLength {
			get {
				return (double)this.GetValue(AnimatedExpanderControl.InitialExpandedLengthProperty);
			}
			set {
				this.SetValue(AnimatedExpanderControl.InitialExpandedLengthProperty, value);
			}
		}

		/// <devdoc> 
		///     Property wrapper around IsCollapsedProperty.</devdoc>
		public bool IsCollapsed {
			get {
				return (bool)this.GetValue(AnimatedExpanderControl.IsCollapsedProperty);
			}
			set {
				this.SetValue(AnimatedExpanderControl.IsCollapsedProperty, value);
			}
		}

		/// <devdoc> 
		///     Property wrapper around AnimationEnabledProperty.</devdoc>
		public bool AnimationEnabled {
			get {
				return (bool)this.GetValue(AnimatedExpanderControl.AnimationEnabledProperty);
			}
			set {
				this.SetValue(AnimatedExpanderControl.AnimationEnabledProperty, value);
			}
		}

		/// <devdoc> 
		///     Property wrapper around ExpandedSize.</devdoc>
		public double ExpandedSizeISize {
			// Public getter with a private setter, so only this control's handlers change the
			// remembered length.
			get {
				return this.expandedSize;
			}
			private set {
				this.expandedSize = value;
			}
		}

		/// <devdoc> 
		///     Property wrapper around ActualContent.</devdoc>
		public FrameworkElement ActualContent {
			get {
				return this.actualContent;
			}
			set {
				this.actualContent = value;
			}
		}

		/// <devdoc> 
		///     Property wrapper around Title.</devdoc>
		public TextBlock TitlePART {
			get {
				return this.title;
			}
			private set {
				this.title = value;
			}
		}

		/// <devdoc> 
		///     Property wrapper around CheckBox.</devdoc>
		public CheckBox CheckBoxPART {
			get {
				return this.checkBox;
			}
			private set {
				this.checkBox = value;
			}
		}

		/// <devdoc> 
		///     Property wrapper around Thumb.</devdoc>
		public Thumb ThumbPART {
			get {
				return this.thumb;
			}
			private set {
				this.thumb = value;
			}
		}
		#endregion

		#region Overridden methods

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
	 
			// Nothing past base.OnApplyTemplate runs unless PART_Content is a ContentPresenter
			// with non-null Content; content that is not a FrameworkElement leaves ActualContent
			// null.
			if (this.Template.FindName("PART_Content", this) is
				ContentPresenter contentPresenter && contentPresenter.Content != null) {
				this.ActualContent = 
					contentPresenter.Content as FrameworkElement;
				this.DetermineLengthDepPropToChange(out DependencyProperty lengthDP);

				// Every template application resets the remembered length to InitialLength,
				// replacing any length set by dragging.
				this.ExpandedSizeISize = this.InitialLength;

				if (this.Template.FindName("PART_Thumb", this) is Thumb thumbTemp) {
					this.ThumbPART = thumbTemp;
				}

				if (this.Template.FindName("PART_Title", this) is TextBlock titleTemp) {
					this.TitlePART = titleTemp;
				}

				if (this.Template.FindName("PART_CheckBox", this) is CheckBox cbTemp) {
					this.CheckBoxPART = cbTemp;
					cbTemp.Checked += this.BottomCB_Checked;
					cbTemp.Unchecked += this.BottomCB_UnChecked;

					// A collapsed start sets length 0 directly, with no animation. Otherwise
					// flipping IsChecked from unchecked to checked raises Checked, and
					// BottomCB_Checked opens the content to InitialLength and sets IsCollapsed to
					// false.
					if (this.IsCollapsed == true) {
						this.ActualContent?.SetValue(lengthDP, 0.0);
					} else {
						cbTemp.IsChecked = !cbTemp.IsChecked;
					}
				}
			}
		}
		#endregion

		#region Event handlers
		private void AnimatedExpanderControl_Initialized(object sender, EventArgs e)
		{
			// Applies the template at initialization rather than waiting for the first layout
			// pass, so the parts are located early.
			this.ApplyTemplate();
		}

		private void BottomCB_Checked(object sender, RoutedEventArgs e)
		{
			this.DetermineLengthDepPropToChange(out DependencyProperty lengthDP);
			if (this.AnimationEnabled == true) {
				this.ExpandWithAnimation(lengthDP);
			} else {
				this.ActualContent?.SetValue(lengthDP,
					this.ExpandedSizeISize);
			}

			// IsCollapsed changes as soon as the expand starts, not when the animation ends.
			this.IsCollapsed = false;
		}

		private void BottomCB_UnChecked(object sender, RoutedEventArgs e)
		{
			this.DetermineLengthDepPropToChange(out DependencyProperty lengthDP);
			if (this.AnimationEnabled == true) {
				this.CollapseWithAnimation(lengthDP);
			} else {
				this.ActualContent?.SetValue(lengthDP, 0.0);	
			}
			this.IsCollapsed = true;
		}

		/// <summary>
		/// New length = current length plus or minus the delta, signed so that dragging away from
		/// the anchored side grows the content. For Up, Height 120 with VerticalChange -10 gives
		/// 130.
		/// </summary>
		private void GridSplitter_DragDelta(object sender,
			DragDeltaEventArgs e)
		{
			if (this.ActualContent != null) {
				switch (this.ExpansionDirection) {
				case ExpandDirection.Up:
					this.ExpandedSizeISize = this.ActualContent.Height - e.VerticalChange;
					// Clamped to 0..MaxHeight; MaxHeight defaults to infinity, so unless it is set
					// only the lower bound applies.
					this.CheckExpandedValue(this.ActualContent.MaxHeight);
					this.ActualContent.Height = this.ExpandedSizeISize;
					break;
				case ExpandDirection.Right:
					this.ExpandedSizeISize = this.ActualContent.Width + e.HorizontalChange;
					this.CheckExpandedValue(this.ActualContent.MaxWidth);
					this.ActualContent.Width = this.ExpandedSizeISize;
					break;
				case ExpandDirection.Down:
					this.ExpandedSizeISize = this.ActualContent.Height + e.VerticalChange;
					this.CheckExpandedValue(this.ActualContent.MaxHeight);
					this.ActualContent.Height = this.ExpandedSizeISize;
					break;
				case ExpandDirection.Left:
					this.ExpandedSizeISize = this.ActualContent.Width - e.HorizontalChange;
					this.CheckExpandedValue(this.ActualContent.MaxWidth);
					this.ActualContent.Width = this.ExpandedSizeISize;
					break;
				}
			}
		}

		/// <summary>
		/// Lower bound first, then upper: -5 becomes 0, and 300 with a maximum of 250 becomes 250.
		/// </summary>
		private void CheckExpandedValue(double maxLength)
		{
			if (this.ExpandedSizeISize < 0)
				this.ExpandedSizeISize = 0;
			if (this.ExpandedSizeISize > maxLength)
				this.ExpandedSizeISize = maxLength;
		}
		#endregion

		/// <summary>
		/// Animates from 0 to the remembered length over AnimationDuration; Sb_Completed shows the
		/// title again when it ends.
		/// </summary>
		private void ExpandWithAnimation(DependencyProperty actualContentLengthDepProp)
		{
			var sb = new Storyboard();

			DoubleAnimation lengthAnimation = new DoubleAnimation() {
				From = 0, To = this.ExpandedSizeISize,
				Duration = new Duration
					(new TimeSpan(0, 0,
						  0, 0,
						  AnimatedExpanderControl.AnimationDuration))
			};

			sb.Children.Add(lengthAnimation);
			// Stop releases the animated value once the storyboard ends, so the local value
			// written in its Completed handler takes effect and later direct sets and drags are
			// not overridden.
			sb.FillBehavior = FillBehavior.Stop;

			sb.Completed += Sb_Completed;

			BeginChangeSizeAnimation(sb, lengthAnimation, 
				actualContentLengthDepProp);
		}

		/// <summary>
		/// Makes the title visible again after an expand, reversing the hiding done by
		/// CollapseWithAnimation.
		/// </summary>
		private void Sb_Completed(object sender, EventArgs e)
		{
			if (title != null)
				title.Visibility = Visibility.Visible;
		}

		private void CollapseWithAnimation(DependencyProperty actualContentLengthDepProp)
		{
			var sb = new Storyboard();
			DoubleAnimation lengthAnimation = new DoubleAnimation();
			// The title is hidden both before and after the storyboard starts, and the collapse
			// starts from the remembered length rather than the current size.
			if (title != null)
				title.Visibility=Visibility.Collapsed;
			lengthAnimation.From = this.ExpandedSizeISize;			
			lengthAnimation.To = 0;
			lengthAnimation.Duration =
				new Duration(
					new TimeSpan(0, 0,
						0, 0,
						AnimatedExpanderControl.AnimationDuration));

			sb.Children.Add(lengthAnimation);
			sb.FillBehavior = FillBehavior.Stop;

			this.BeginChangeSizeAnimation(sb, lengthAnimation, 
				actualContentLengthDepProp);

			if (title != null)
				title.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Targets the property by its name ("Height" or "Width") on ActualContent, which is passed
		/// to Begin. A Completed handler then stores the animation's end value as a local value.
		/// With no content, nothing is animated.
		/// </summary>
		private void BeginChangeSizeAnimation(Storyboard sb, DoubleAnimation lengthAnimation, DependencyProperty actualContentLengthDepProp)
		{
			Storyboard.SetTargetProperty(lengthAnimation,
				new PropertyPath(actualContentLengthDepProp.Name));
			if (ActualContent != null) {
				sb.Completed += (object a, EventArgs c) => {
					
					// Both callers set To, so To.Value is always present here.
					ActualContent.SetValue(actualContentLengthDepProp,
						lengthAnimation.To.Value);
				};

				//Плавное сужение/расширение панели.
				sb.Begin(this.ActualContent);
			}
		}

		/// <summary>
		/// Height is the fallback for any ExpandDirection value outside the four named ones.
		/// </summary>
		private void DetermineLengthDepPropToChange(out DependencyProperty actualContentLengthDepProp)
		{
			actualContentLengthDepProp = FrameworkElement.HeightProperty;
			if (this.ExpansionDirection.Equals(
				(ExpandDirection.Up)) ||
				this.ExpansionDirection.Equals(
				(ExpandDirection.Down))) {
				actualContentLengthDepProp = 
					FrameworkElement.HeightProperty;
			}
			else if (this.ExpansionDirection.Equals(
				(ExpandDirection.Left)) ||
				this.ExpansionDirection.Equals(
				(ExpandDirection.Right))) {
				actualContentLengthDepProp = 
					FrameworkElement.WidthProperty;
			}
		}

	}
}
