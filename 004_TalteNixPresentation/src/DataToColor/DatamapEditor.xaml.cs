/*
 * Provides a WPF control for editing a Datamap, plus the range and colour view models it edits.
 * DatamapEditor makes itself the DataContext for its XAML and turns copy and paste button clicks
 * into events that carry the ColorViewModel bound to the clicked button. DatamapRange holds one
 * value interval of its owning Datamap with a colour at each end. Changing an extent or an end
 * colour calls back into the owner, which may adjust neighbouring ranges, and can clear the
 * owner's IsDefault flag. ColorViewModel wraps an HsvColor, rebuilds it whenever one component
 * changes, and compares by component values.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using TalteNix.Colors;
using TalteNix.Core.Annotations;
using Convert = TalteNix.Colors.Convert;

namespace TalteNix.Presentation.DataToColor
{
    /// <summary>
    /// Interaction logic for DatamapEditor.xaml
    /// </summary>
    public partial class DatamapEditor : UserControl
    {
        /// <summary>
        /// Registered with a null default, so Datamap stays null until a caller or binding assigns
        /// one.
        /// </summary>
        public static DependencyProperty DatamapProperty =
            DependencyProperty.Register(nameof(Datamap), typeof(Datamap), typeof(DatamapEditor), new FrameworkPropertyMetadata(null));

        public DatamapEditor()
        {
            // Set before InitializeComponent so that bindings created while the XAML loads resolve
            // against this control's own properties.
            DataContext = this;
            InitializeComponent();
        }

        public event EventHandler<ColorViewModel> ColorCopied;
        public event EventHandler<ColorViewModel> ColorPasted;

        public Datamap Datamap
        {
            get => (Datamap)GetValue(DatamapProperty);
            set => SetValue(DatamapProperty, value);
        }

        protected virtual void OnColorCopied(ColorViewModel e)
        {
            // Copying to a local makes the null check and the call use the same delegate, even if
            // a handler is removed in between.
            var handler = ColorCopied;
            handler?.Invoke(this, e);
        }

        protected virtual void OnColorPasted(ColorViewModel e)
        {
            var handler = ColorPasted;
            handler?.Invoke(this, e);
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            // The sender must be a Button whose DataContext is a ColorViewModel; any other sender
            // or context throws InvalidCastException.
            var model = (ColorViewModel)((Button)sender).DataContext;
            OnColorCopied(model);
        }

        private void Paste_Click(object sender, RoutedEventArgs e)
        {
            var model = (ColorViewModel)((Button)sender).DataContext;
            OnColorPasted(model);
        }
    }

    /// <summary>
    /// Holds one interval of an owning Datamap, its two end colours, and the colour interpolation
    /// inside it.
    /// </summary>
    public sealed class DatamapRange : INotifyPropertyChanged
    {
        #region Fields

        private double minimum;
        private double maximum;
        private ColorViewModel minColor;
        private ColorViewModel maxColor;
        private readonly Datamap owner;
        private bool isFirstRange;
        private bool initializing;

        #endregion

        #region Constructor

        public DatamapRange(Datamap owner)
        {
            this.owner = owner;

            initializing = this.owner.Ranges.Count == 0;

            // No handler is attached yet, so this raises nothing and does not reach the owner's
            // CurrentRangeOnPropertyChanged.
            IsFirstValue = false;

            // Each colour assignment sets owner.IsDefault to false, so building any range clears
            // that flag on the owner.
            MinColor = new ColorViewModel();
            MaxColor = new ColorViewModel();

            // An edit to either end colour calls the owner's sync method, then raises a change
            // with an empty name, which WPF reads as every property changed.
            MinColor.PropertyChanged += (s, a) =>
            {
                this.owner.SyncPreviousRangeMax(this);
                RaisePropertyChanged(string.Empty);
            };

            MaxColor.PropertyChanged += (s, a) =>
            {
                this.owner.SyncNextRangeMin(this);
                RaisePropertyChanged(string.Empty);
            };

            initializing = false;
        }

        public DatamapRange(Datamap owner, double min, double max)
        {
            this.owner = owner;

            initializing = this.owner.Ranges.Count == 0;

            // Minimum is set before the colours exist. A min or max of 0 matches the field
            // default, so that setter returns early and skips the owner sync.
            Minimum = min;
            Maximum = max;

            IsFirstValue = false;

            MinColor = new ColorViewModel();
            MaxColor = new ColorViewModel();

            MinColor.PropertyChanged += (s, a) =>
            {
                this.owner.SyncPreviousRangeMax(this);
                RaisePropertyChanged(string.Empty);
            };

            MaxColor.PropertyChanged += (s, a) =>
            {
                this.owner.SyncNextRangeMin(this);
                RaisePropertyChanged(string.Empty);
            };

            initializing = false;
        }

        #endregion

        #region Public Properties

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsFirstValue
        {
            get => isFirstRange;
            set
            {
                isFirstRange = value;
                RaisePropertyChanged(nameof(IsFirstValue));
            }
        }

        public double Minimum
        {
            get => minimum;
            set
            {
                // double.Equals treats NaN as equal to NaN, so assigning NaN twice in a row is
                // ignored.
                if (value.Equals(minimum)) return;

                minimum = value;
                owner.SyncPreviousRangeMax(this);

                RaisePropertyChanged(nameof(Minimum));
            }
        }

        public double Maximum
        {
            get => maximum;
            set
            {
                if (value.Equals(maximum)) return;

                // Only a new Maximum clears the owner's IsDefault flag; a new Minimum does not.
                owner.IsDefault = false;

                maximum = value;
                owner.SyncNextRangeMin(this);

                RaisePropertyChanged(nameof(Maximum));
            }
        }

        public ColorViewModel MinColor
        {
            get => minColor;
            private set
            {
                minColor = value;

                owner.IsDefault = false;

                RaisePropertyChanged(nameof(MinColor));
            }
        }

        public ColorViewModel MaxColor
        {
            get => maxColor;
            private set
            {
                maxColor = value;

                owner.IsDefault = false;

                RaisePropertyChanged(nameof(MaxColor));
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// With maintainOwnerExtents, the bounds are clamped to the owner's data extents: DataMin
        /// 0, DataMax 100, min -5, max 120 gives Minimum 0 and Maximum 100. Minimum is set first,
        /// so its owner sync runs before the Maximum sync.
        /// </summary>
        public void UpdateExtents(double min, double max, bool maintainOwnerExtents = false)
        {
            if (maintainOwnerExtents)
            {
                Minimum = min < owner.DataMin ? owner.DataMin : min;
                Maximum = max > owner.DataMax ? owner.DataMax : max;
            }
            else
            {
                Minimum = min;
                Maximum = max;
            }
        }

        /// <summary>
        /// Finds where min and max sit on the generic scale, always linearly, and then places those
        /// relative positions on the owner's DataMin to DataMax scale, using log mode when
        /// owner.Log is set.
        /// </summary>
        public void UpdateExtentsGeneric(double min, double max, double genericMin, double genericMax)
        {
            var minRel = owner.GetRelativePosition(min, genericMin, genericMax, false);
            var maxRel = owner.GetRelativePosition(max, genericMin, genericMax, false);

            Minimum = owner.GetPositionFromRelative(minRel, owner.DataMin, owner.DataMax, owner.Log);
            Maximum = owner.GetPositionFromRelative(maxRel, owner.DataMin, owner.DataMax, owner.Log);
        }

        /// <summary>
        /// Both bounds are inclusive; outside them the result is null. rel runs from 0 at Minimum
        /// to 1 at Maximum. For 10 to 20 and a value of 15, linear gives 0.5. Log mode gives
        /// (1.1761 − 1) / (1.3010 − 1) ≈ 0.585, and expects all three numbers to be positive.
        /// </summary>
        public ColorViewModel InterpolateColorValue(double value)
        {
            if (value >= minimum && value <= Maximum)
            {
                var rel = owner.Log
                              ? (System.Math.Log10(value) - System.Math.Log10(minimum)) /
                                (System.Math.Log10(maximum) - System.Math.Log10(minimum))
                              : (value - Minimum) / (Maximum - Minimum);

                // Blends the two end colours in Oklab when the owner asks for a perceptual colour
                // space and in HSV otherwise, then converts the result back to HSV.
                return new ColorViewModel
                {
                    Color = Convert.RGBToHSV(
                        Interpolation.BlendHSV(MinColor.Color, MaxColor.Color, rel, owner.PerceptualColorspace
                                                                                        ? Interpolation.ColorSpace
                                                                                                       .Oklab
                                                                                        : Interpolation.ColorSpace
                                                                                                       .Hsv))
                };
            }
            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The owner's CurrentRangeOnPropertyChanged is called only while some handler is
        /// subscribed to PropertyChanged; with no subscribers the owner is not told either.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
                owner.CurrentRangeOnPropertyChanged(this, null);
            }
        }

        #endregion
    }

    /// <summary>
    /// Bindable HSV colour with alpha, editable one component at a time or as a whole.
    /// </summary>
    public sealed class ColorViewModel : INotifyPropertyChanged, IEquatable<ColorViewModel>
    {
        #region Fields

        private HsvColor color;

        #endregion

        #region Constructor

        public ColorViewModel()
        {
            // Starts opaque, with hue 0 and full saturation and value; the HsvColor arguments are
            // alpha, hue, saturation, value.
            color = new HsvColor(1.0d, 0.0d, 1.0d, 1.0d);
        }

        #endregion

        #region Public Properties

        public event PropertyChangedEventHandler PropertyChanged;

        public double Hue
        {
            get => color.Hue;
            set
            {
                // Each component setter builds a new HsvColor from the other three current
                // components. It raises both the component name and Color, so bindings to either
                // refresh.
                if (value.Equals(color.Hue)) return;

                color = new HsvColor(Alpha, value, Saturation, Value);

                RaisePropertyChanged(nameof(Hue));
                RaisePropertyChanged(nameof(Color));
            }
        }

        public double Value
        {
            get => color.Val;
            set
            {
                if (value.Equals(color.Val)) return;

                color = new HsvColor(Alpha, Hue, Saturation, value);

                RaisePropertyChanged(nameof(Value));
                RaisePropertyChanged(nameof(Color));
            }
        }

        public double Saturation
        {
            get => color.Sat;
            set
            {
                if (value.Equals(color.Sat)) return;

                color = new HsvColor(Alpha, Hue, value, Value);

                RaisePropertyChanged(nameof(Saturation));
                RaisePropertyChanged(nameof(Color));
            }
        }

        public double Alpha
        {
            get => color.Alpha;
            set
            {
                if (value.Equals(color.Alpha)) return;

                color = new HsvColor(value, Hue, Saturation, Value);

                RaisePropertyChanged(nameof(Alpha));
                RaisePropertyChanged(nameof(Color));
            }
        }

        public HsvColor Color
        {
            get => color;
            set
            {
                if (value.Equals(color)) return;

                color = value;

                RaisePropertyChanged(nameof(Color));
                // The empty name tells bindings on Hue, Saturation, Value and Alpha that they
                // changed too.
                RaisePropertyChanged(string.Empty);
            }
        }

        #endregion

        #region Operators

        public static bool operator ==(ColorViewModel left, ColorViewModel right)
        {
            // The static object.Equals returns early when an argument is null and otherwise calls
            // Equals(object). Because of that, the `other != null` test inside Equals does not
            // recurse.
            return Equals(left, right);
        }

        public static bool operator !=(ColorViewModel left, ColorViewModel right)
        {
            return !Equals(left, right);
        }

        public static System.Windows.Media.Color ToColorBlended(ColorViewModel one, ColorViewModel two, double perc)
        {
            var result = new ColorViewModel();
            result.BlendFrom(one, two, perc);
            return result.ToColor();
        }

        #endregion

        #region Public Methods

        public override bool Equals(object obj)
        {
            return Equals(obj as ColorViewModel);
        }

        /// <summary>
        /// Components are compared with exact ==, so two colours that differ only by rounding are
        /// unequal, and a NaN component never matches.
        /// </summary>
        public bool Equals(ColorViewModel other)
        {
            return other != null &&
                   (ReferenceEquals(other, this) ||
                    Hue == other.Hue && Saturation == other.Saturation && Value == other.Value &&
                    Alpha == other.Alpha);
        }

        public override int GetHashCode()
        {
            // Mixes the four components with the multiplier 397 and XOR, so component-equal
            // instances produce the same hash.
            return ((((color.Hue.GetHashCode() * 397) ^ color.Val.GetHashCode()) * 397) ^ color.Sat.GetHashCode()) *
                   397 ^ color.Alpha.GetHashCode();
        }

        /// <summary>
        /// Runs four setters in turn. A subscriber such as a DatamapRange can therefore see up to
        /// four intermediate colours and sync with its owner each time. A null other throws.
        /// </summary>
        public void CopyFrom(ColorViewModel other)
        {
            Hue = other.Hue;
            Saturation = other.Saturation;
            Value = other.Value;
            Alpha = other.Alpha;
        }

        /// <summary>
        /// Both inputs go through ToColor and then back to RGB before blending, and the result is
        /// split into the four components through their setters.
        /// </summary>
        public void BlendFrom(ColorViewModel one, ColorViewModel two, double percentage)
        {
            var o = one.ToColor();
            var t = two.ToColor();

            var rgbOne = Convert.MediaToRGB(o);
            var rgbTwo = Convert.MediaToRGB(t);

            // The blend always uses Oklab, whatever colour space the owner has selected. percentage
            // is the weight of one, as the callers pass it: 1 gives one and 0 gives two.
            var blended = Convert.RGBToHSV(Interpolation.BlendRGB(rgbTwo, rgbOne, percentage, Interpolation.ColorSpace.Oklab));

            Hue = blended.Hue;
            Saturation = blended.Sat;
            Value = blended.Val;
            Alpha = blended.Alpha;
        }

        public System.Windows.Media.Color ToColor()
        {
            // Converts HSV to RGB and then to a WPF Media colour, using the current components.
            return Convert.RGBToMedia(Convert.HSVToRGB(new HsvColor(Alpha, Hue, Saturation, Value)));
        }

        #endregion

        #region Private Methods

        [NotifyPropertyChangedInvocator]
        private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
