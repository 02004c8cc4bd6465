namespace TalteNix.Presentation.Controls
{
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Core.Math;
    using Math = System.Math;

    /// <summary>
    /// Interaction logic for PercentageTextBox.xaml
    /// </summary>
    public partial class PercentageTextBox
    {
        /// <summary>
        /// Define DependencyProperty for Value
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value",
                typeof(double),
                typeof(PercentageTextBox),
                new FrameworkPropertyMetadata
                {
                    DefaultValue = 0.0,
                    PropertyChangedCallback = OnValueChanged,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged,
                    BindsTwoWayByDefault = true
                });

        /// <summary>
        /// Define DependencyProperty for EnableRounding
        /// </summary>
        public static readonly DependencyProperty EnableRoundingProperty =
            DependencyProperty.Register("EnableRounding",
                typeof(bool),
                typeof(PercentageTextBox),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Define DependencyProperty for Enabled
        /// </summary>
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.Register("Enabled",
                typeof(bool),
                typeof(PercentageTextBox),
                new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Define DependencyProperty for Min
        /// </summary>
        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register("Min",
                typeof(double),
                typeof(PercentageTextBox),
                new FrameworkPropertyMetadata(double.MinValue));

        /// <summary>
        /// Define DependencyProperty for Max
        /// </summary>
        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register("Max",
                typeof(double),
                typeof(PercentageTextBox),
                new FrameworkPropertyMetadata(double.MaxValue));

        /// <summary>
        /// Define DependencyProperty for Max precision of the scalar entered
        /// </summary>
        public static readonly DependencyProperty MaxPrecisionProperty =
            DependencyProperty.Register("MaxPrecision",
                typeof(int),
                typeof(PercentageTextBox),
                new FrameworkPropertyMetadata(2));

        /// <summary>
        /// Define DependencyProperty for Min precision of the scalar entered
        /// </summary>
        public static readonly DependencyProperty MinPrecisionProperty =
            DependencyProperty.Register("MinPrecision",
                typeof(int),
                typeof(PercentageTextBox),
                new FrameworkPropertyMetadata(0));

        /// <summary>
        /// Define DependencyProperty for ScaleDecimalPointsProperty
        /// </summary>
        public static readonly DependencyProperty ScaleDecimalPointsProperty =
            DependencyProperty.Register("ScaleDecimalPoints",
                typeof(bool),
                typeof(PercentageTextBox),
                new PropertyMetadata(false, OnScalePropertiesChanged));


        /// <summary>
        /// Define DependencyProperty for NumberDecimalPoints
        /// </summary>
        public static readonly DependencyProperty NumberDecimalPointsProperty =
            DependencyProperty.Register("NumberDecimalPoints",
                typeof(int),
                typeof(PercentageTextBox),
                new PropertyMetadata(2, OnScalePropertiesChanged));

        /// <summary>
        /// Last value shown in the text box; it is written back to Value on unload and on lost
        /// focus.
        /// </summary>
        private double value;


        /// <summary>
        /// Initializes a new instance of the <see cref="PercentageTextBox"/> class.
        /// </summary>
        public PercentageTextBox()
        {
            this.InitializeComponent();
            // Shows the default value before any binding arrives; the 4 and 12 are the precision
            // limits passed to the rounding helper.
            this.text.Text = PrecisionUtilities.RoundDoubleToString((double) this.GetValue(ValueProperty), 4, 12);
            this.text.PreviewMouseDoubleClick += this.TextBox_OnPreviewMouseDoubleClick;
        }

        /// <summary>
        /// Gets or sets Min value
        /// </summary>
        public double Min
        {
            get => (double) this.GetValue(MinProperty);
            set => this.SetValue(MinProperty, value);
        }

        /// <summary>
        /// Gets or sets Max value
        /// </summary>
        public double Max
        {
            get => (double) this.GetValue(MaxProperty);
            set => this.SetValue(MaxProperty, value);
        }

        /// <summary>
        /// Gets or sets Max precision
        /// </summary>
        public int MaxPrecision
        {
            get => (int) this.GetValue(MaxPrecisionProperty);
            set => this.SetValue(MaxPrecisionProperty, value);
        }

        /// <summary>
        /// Gets or sets Min precision
        /// </summary>
        public int MinPrecision
        {
            get => (int) this.GetValue(MinPrecisionProperty);
            set => this.SetValue(MinPrecisionProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether decimal points should be scaled
        /// by value.
        /// </summary>
        public bool ScaleDecimalPoints
        {
            get => (bool) this.GetValue(ScaleDecimalPointsProperty);
            set => this.SetValue(ScaleDecimalPointsProperty, value);
        }

        /// <summary>
        /// Gets or sets the number of decimal points to display.
        /// </summary>
        public int NumberDecimalPoints
        {
            get => (int) this.GetValue(NumberDecimalPointsProperty);
            set => this.SetValue(NumberDecimalPointsProperty, value);
        }

        /// <summary>
        /// Gets the format string for the current view
        /// </summary>
        private string FormatString => $"P{this.GetNumberOfDecimalPoints()}";

        /// <summary>
        /// Gets or sets a value indicating whether rounding is enabled
        /// </summary>
        public bool EnableRounding
        {
            get => (bool) this.GetValue(EnableRoundingProperty);
            set => this.SetValue(EnableRoundingProperty, value);
        }

        /// <summary>
        /// Gets or sets Enabled
        /// </summary>
        public bool Enabled
        {
            get => (bool) this.GetValue(EnabledProperty);
            set => this.SetValue(EnabledProperty, value);
        }

        /// <summary>
        /// Gets or sets the current value
        /// </summary>
        public double Value
        {
            get => (double) this.GetValue(ValueProperty);
            set => this.SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Sets the value without pushing directly
        /// up to the underlying dependency property.
        /// </summary>
        /// <param name="value">The current value to set</param>
        public void SetCurrentValue(double value)
        {
            // Updates only the display and the cached value; Value is not written here, so this
            // call does not retrigger OnValueChanged.
            this.value = value;
            if (MaxPrecision != 0 && this.EnableRounding)
            {
                this.text.Text = value.ToString(this.FormatString, CultureInfo.CurrentUICulture.NumberFormat);
            }
            else
            {
                // With rounding off or MaxPrecision zero, the standard percent format is used,
                // e.g. 0.125 shows as "12.50 %".
                this.text.Text = value.ToString("P", CultureInfo.CurrentUICulture.NumberFormat);
            }
        }

        public void AcceptCurrentValue()
        {
            // This allows bindings to immediately update the source when the text is pushed. Otherwise
            // the binding will not update until the LostFocus event is triggered.
            this.PushTextToUnderlyingValue();
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PercentageTextBox textBox)
            {
                textBox.SetCurrentValue((double) e.NewValue);
            }
        }

        private static void OnScalePropertiesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is PercentageTextBox textBox)
            {
                // Passes the unchanged value as both old and new, just to re-run the display
                // formatting after a decimal setting changes.
                OnValueChanged(textBox, new DependencyPropertyChangedEventArgs(ValueProperty, textBox.Value, textBox.Value));
            }
        }

        private void OnTextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var decimalSeparator = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
            // Blocks any typed text that is not a number, the decimal separator or a minus sign;
            // pasted text does not go through this check.
            if (!double.TryParse(e.Text, out _) &&
                e.Text != null &&
                !e.Text.Contains(decimalSeparator) &&
                !e.Text.Contains("-"))
            {
                e.Handled = true;
                return;
            }

            // Allows only one decimal separator, unless the selection being replaced holds the
            // existing one.
            if (e.Text.Contains(decimalSeparator) &&
                this.text.Text.Contains(decimalSeparator) &&
                !this.text.SelectedText.Contains(decimalSeparator))
            {
                e.Handled = true;
            }
        }

        private void ParseInput(string value)
        {
            if (value.Contains("%"))
            {
                // The percent sign is removed before parsing, so "12.5 %" and "12.5" give the same
                // result.
                value = value.Replace("%", "");
            }

            if (double.TryParse(value, NumberStyles.Any, CultureInfo.CurrentUICulture.NumberFormat, out var parsedValue))
            {
                // Text is in percent and Value is a fraction: 12.5 becomes 0.125.
                parsedValue /= 100;

                // When Min equals Max the input is ignored and the value is pinned to that single
                // allowed value.
                if (this.Min == this.Max)
                {
                    this.Value = this.Min;
                }
                else if (parsedValue < this.Min)
                {
                    this.Value = this.Min;
                }
                else if (parsedValue > this.Max)
                {
                    this.Value = this.Max;
                }
                else if (!PrecisionUtilities.AlmostEqualRelative(this.Value, parsedValue, 1e-09))
                {
                    this.Value = parsedValue;
                }
            }
        }

        /// <summary>
        /// Also handles LostFocus, so leaving the box writes the cached value back to the property.
        /// </summary>
        private void OnTextBoxUnloaded(object sender, RoutedEventArgs e) => this.Value = this.value;

        private void OnTextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.PushTextToUnderlyingValue();
                // After Enter the text is re-shown with at most 2 decimals, whatever the rounding
                // settings are.
                this.text.Text = PrecisionUtilities.RoundDoubleToPercentage(this.value, 0, 2);
            }
        }

        private void OnTextBoxLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) => this.PushTextToUnderlyingValue();

        /// <summary>
        /// Ensures the current underlying value is the same
        /// value as the currently displayed value.
        /// </summary>
        private void PushTextToUnderlyingValue()
        {
            this.ParseInput(this.text.Text);

            if (this.EnableRounding)
            {
                this.text.Text = this.Value.ToString(this.FormatString, CultureInfo.CurrentUICulture.NumberFormat);
            }
        }

        private void OnTextBoxGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (this.EnableRounding)
            {
                // On focus the full-precision value is shown, so rounding applied for display is
                // not committed by editing.
                var originalDecimalPlaces = PrecisionUtilities.NumberDecimalPlaces(this.Value);

                var formatString = $"P{PrecisionUtilities.RequiredPrecision(this.Value, 1e-09)}";
                // If the value has fewer decimals than the display uses, the fixed format is kept;
                // otherwise the value is shown at its required precision with trailing zeros
                // trimmed.
                var useRegularFormat = originalDecimalPlaces < this.GetNumberOfDecimalPoints();

                if (useRegularFormat)
                {
                    formatString = $"P{this.GetNumberOfDecimalPoints()}";
                }

                var rounded = this.Value.ToString(formatString, CultureInfo.CurrentUICulture.NumberFormat);
                if (!useRegularFormat)
                {
                    // Removes trailing zeros and then a dangling separator, so 0.5 shows as "50"
                    // rather than "50.".
                    rounded = rounded.TrimEnd('0');
                    if (rounded.EndsWith(CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator))
                    {
                        rounded = rounded.Substring(
                            0,
                            rounded.LastIndexOf(
                                CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator,
                                System.StringComparison.CurrentCulture));
                    }
                }

                this.text.Text = rounded;
            }
        }

        /// <summary>
        /// Number of percent decimals shown, clamped to 0..20, which is the range the "P" format
        /// accepts here.
        /// </summary>
        private int GetNumberOfDecimalPoints()
        {
            var numberOfDecimals = this.NumberDecimalPoints;
            if (this.ScaleDecimalPoints)
            {
                // When scaling, smaller values get more decimals: with 2 base decimals and Value
                // 0.001, log10 gives -3 and 5 decimals are used. A zero Value gives negative
                // infinity here, and the result is then clamped.
                var decimalFactor = (int) Math.Floor(Math.Log10(Math.Abs(this.Value)));
                numberOfDecimals -= decimalFactor;
            }

            numberOfDecimals = Math.Min(20, numberOfDecimals);
            numberOfDecimals = Math.Max(0, numberOfDecimals);

            return numberOfDecimals;
        }

        private void OnTextBoxLoaded(object sender, RoutedEventArgs e) => this.SetCurrentValue(this.Value);

        private void TextBox_OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // Select all when double clicking for easy inputting in the keypad popup
            this.text.SelectAll();
            // Handled so the double click selects everything instead of one word.
            mouseButtonEventArgs.Handled = true;
        }
    }
}
