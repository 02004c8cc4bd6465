/*
 * A numeric text box bound two-way to a double Value. It parses typed text, clamps it to Min..Max,
 * writes it to Value, and redraws its text whenever Value or the decimal-point settings change.
 * Keystrokes are filtered as they are typed, and the text is committed to Value on Enter, on
 * losing focus and through AcceptCurrentValue. When EnableRounding is on, the displayed text uses
 * a decimal count from GetNumberOfDecimalPoints, which can scale with the value's magnitude, and
 * on focus the text is widened to more digits for editing.
 */
using TalteNix.Core.Math;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// Interaction logic for DynamicDoubleTextBox.xaml
    /// </summary>
    public partial class DynamicDoubleTextBox : UserControl
    {
        /// <summary>
        /// Holds the last number drawn by SetCurrentValue. Enter rebuilds the text from it, and
        /// unloading writes it back to Value.
        /// </summary>
        private double value;

        /// <summary>
        /// Binds two-way with a PropertyChanged trigger, so sources update on every set, and each
        /// change redraws the text through OnValueChanged.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(DynamicDoubleTextBox), new FrameworkPropertyMetadata
            {
                DefaultValue = 0.0,
                PropertyChangedCallback = OnValueChanged,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                BindsTwoWayByDefault = true
            });

        public static readonly DependencyProperty EnableRoundingProperty =
            DependencyProperty.Register("EnableRounding", typeof(bool), typeof(DynamicDoubleTextBox),
                new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.Register("Enabled", typeof(bool), typeof(DynamicDoubleTextBox),
                new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Min and Max default to the full double range, so no clamping happens unless they are
        /// set.
        /// </summary>
        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register("Min", typeof(double), typeof(DynamicDoubleTextBox),
                new FrameworkPropertyMetadata(double.MinValue));

        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register("Max", typeof(double), typeof(DynamicDoubleTextBox),
                new FrameworkPropertyMetadata(double.MaxValue));

        public static readonly DependencyProperty MaxPrecisionProperty =
            DependencyProperty.Register("MaxPrecision", typeof(int), typeof(DynamicDoubleTextBox),
                new FrameworkPropertyMetadata(12));
        public static readonly DependencyProperty MinPrecisionProperty =
            DependencyProperty.Register("MinPrecision", typeof(int), typeof(DynamicDoubleTextBox),
                new FrameworkPropertyMetadata(0));

        /// <summary>
        /// Changing either of these scale settings re-renders the current Value with the new
        /// decimal count.
        /// </summary>
        public static readonly DependencyProperty ScaleDecimalPointsProperty =
            DependencyProperty.Register("ScaleDecimalPoints", typeof(bool), typeof(DynamicDoubleTextBox),
                new PropertyMetadata(true, OnScalePropertiesChanged));

        public static readonly DependencyProperty NumberDecimalPointsProperty =
            DependencyProperty.Register("NumberDecimalPoints", typeof(int), typeof(DynamicDoubleTextBox),
                new PropertyMetadata(3, OnScalePropertiesChanged));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(DynamicDoubleTextBox), new PropertyMetadata(false));


        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set
            {
                SetValue(IsReadOnlyProperty, value);
            }
        }


        public DynamicDoubleTextBox()
        {
            InitializeComponent();
            // Shows the default Value before any binding sets it, using the same
            // PrecisionUtilities formatting that Enter uses.
            text.Text= PrecisionUtilities.RoundDoubleToString((double)GetValue(ValueProperty), 4, 12);
            // Double-click is handled in code here so that it selects the whole number rather than
            // one word of it.
            text.PreviewMouseDoubleClick += new MouseButtonEventHandler(TextBox_OnPreviewMouseDoubleClick);
        }

        public double Max
        {
            get => (double)GetValue(MaxProperty);
            set
            {
                SetValue(MaxProperty, value);
            }
        }

        public int MaxPrecision
        {
            get => (int)GetValue(MaxPrecisionProperty);
            set
            {
                SetValue(MaxPrecisionProperty, value);
            }
        }

        public int MinPrecision
        {
            get => (int)GetValue(MinPrecisionProperty);
            set
            {
                SetValue(MinPrecisionProperty, value);
            }
        }

        public bool ScaleDecimalPoints
        {
            get => (bool)GetValue(ScaleDecimalPointsProperty);
            set
            {
                SetValue(ScaleDecimalPointsProperty, value);
            }
        }

        public int NumberDecimalPoints
        {
            get => (int)GetValue(NumberDecimalPointsProperty);
            set
            {
                SetValue(NumberDecimalPointsProperty, value);
            }
        }

        /// <summary>
        /// Standard N format, which adds group separators; for example N3 renders 1234.5678 as
        /// "1,234.568" in a culture that groups with commas.
        /// </summary>
        private string FormatString => $"N{GetNumberOfDecimalPoints()}";

        public bool EnableRounding
        {
            get => (bool)GetValue(EnableRoundingProperty);
            set
            {
                SetValue(EnableRoundingProperty, value);
            }
        }

        public bool Enabled
        {
            get => (bool)GetValue(EnabledProperty);
            set
            {
                SetValue(EnabledProperty, value);
            }
        }

        public double Min
        {
            get => (double)GetValue(MinProperty);
            set
            {
                SetValue(MinProperty, value);
            }
        }

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Only records the number and redraws the text; it never sets Value, which lets the Value
        /// change callback call it without looping. Rounded N text is used only when rounding is on
        /// and MaxPrecision is nonzero; otherwise the text uses round-trip "R" formatting.
        /// </summary>
        public void SetCurrentValue(double value)
        {
            this.value = value;
            if (MaxPrecision != 0 && EnableRounding)
            {
                text.Text = value.ToString(FormatString, CultureInfo.CurrentUICulture.NumberFormat);
            }
            else
            {
                text.Text = value.ToString("R");
            }
        }

        /// <summary>
        /// Public way to commit the typed text, with the same effect as the box losing focus.
        /// </summary>
        public void AcceptCurrentValue()
        {
            PushTextToUnderlyingValue();
        }

        private static void OnValueChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d is DynamicDoubleTextBox textBox)
            {
                textBox.SetCurrentValue((double)e.NewValue);
            }
        }
        /// <summary>
        /// Old and new values are both the current Value, so nothing changes except the text, which
        /// is redrawn with the new decimal count.
        /// </summary>
        private static void OnScalePropertiesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is DynamicDoubleTextBox textBox)
            {
                OnValueChanged(textBox, new DependencyPropertyChangedEventArgs(ValueProperty, textBox.Value, textBox.Value));
            }
        }

        private void OnTextBoxPreviewTextInput(object sender,
            TextCompositionEventArgs e)
        {
            var decimalSeperator = CultureInfo.CurrentUICulture.NumberFormat
                .NumberDecimalSeparator;

            // Whole-number input such as "7" passes through unfiltered, and anything else goes
            // through the checks below. A "-" is never blocked here, so its position is only
            // judged when the text is parsed.
            if (!int.TryParse(e.Text, out var number)) //int checks for letters and symbols
            {
                if (e.Text != null && !e.Text.Contains(decimalSeperator) && !e.Text.Contains("-"))
                {
                    e.Handled = true;
                }
                else
                {
                    if (e.Text.Contains(decimalSeperator))
                    {
                        // For example, with "1.5" in the box, typing "." is blocked unless the
                        // current selection, which the typing would replace, contains the existing
                        // ".".
                        if (text.Text.Contains(decimalSeperator) &&
                            !text.SelectedText.Contains(decimalSeperator))
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        private void ParseInput(string value)
        {
            // NumberStyles.Any also accepts group separators, currency symbols, exponents and
            // parentheses. Text that fails to parse leaves Value untouched.
            if (double.TryParse(value, NumberStyles.Any,
                CultureInfo.CurrentUICulture.NumberFormat, out var doubleValue))
            {
                // When Min equals Max the range has a single value, so any parsed input becomes
                // Min.
                if (Min == Max)
                {
                    Value = Min;
                }
                else
                {
                    // Out-of-range input is clamped; for example, with Min 0 and Max 90, typing
                    // 120 sets Value to 90.
                    if (doubleValue < Min)
                    {
                        Value = Min;
                    }
                    else
                    {
                        if (doubleValue > Max)
                        {
                            Value = Max;
                        }
                        else
                        {
                            // Skips the write when the parsed number is within a relative
                            // tolerance of 1e-9 of the current Value. This avoids change
                            // notifications and source updates caused only by formatting
                            // round-off.
                            if (!PrecisionUtilities.AlmostEqualRelative(Value, doubleValue, 1e-9))
                            {
                                Value = doubleValue;
                            }
                        }
                    }
                }
            }
        }

        private void OnTextBoxUnloaded(object sender, RoutedEventArgs e)
        {
            //Listening for other events led to circular loops and recursive event handling.
            //If there is a risk of underlying Value losing track of what is displayed, a fix could be to mirror text to Value property.
            Value = value;
        }

        private void OnTextBoxPreviewKeyDown(object sender,
            KeyEventArgs e)
        {
            // Enter commits the text and then replaces the N-format text written by
            // PushTextToUnderlyingValue with the PrecisionUtilities rendering of the stored field.
            if (e.Key == Key.Return)
            {
                PushTextToUnderlyingValue();
                text.Text = PrecisionUtilities.RoundDoubleToString(value, 4, 12);
            }
        }

        private void OnTextBoxLostKeyboardFocus(object sender,
            KeyboardFocusChangedEventArgs e)
        {
            PushTextToUnderlyingValue();
        }

        /// <summary>
        /// After parsing, the text is redrawn from Value when rounding is on. Unparsable text such
        /// as "abc" is therefore replaced by the current Value.
        /// </summary>
        private void PushTextToUnderlyingValue()
        {
            ParseInput(text.Text);

            if (EnableRounding)
            {
                text.Text = Value.ToString(FormatString, CultureInfo.CurrentUICulture.NumberFormat);
            }
        }

        /// <summary>
        /// On focus the text is widened for editing. If the value has fewer decimal places than the
        /// display count, the display count is used with F formatting, which has no group
        /// separators. Otherwise the RequiredPrecision digits are shown and trailing zeros are
        /// trimmed.
        /// </summary>
        private void OnTextBoxGotKeyboardFocus(object sender,
            KeyboardFocusChangedEventArgs e)
        {
            if (EnableRounding)
            {
                int originalDecimalPlaces = PrecisionUtilities.NumberDecimalPlaces(Value);
                string formatString = "F" + PrecisionUtilities.RequiredPrecision(Value, 1e-9).ToString();

                bool useRegularFormat = originalDecimalPlaces < GetNumberOfDecimalPoints();
                if (useRegularFormat)
                {
                    formatString = "F" + GetNumberOfDecimalPoints();
                }

                string rounded = Value.ToString(formatString, CultureInfo.CurrentUICulture.NumberFormat);

                if (!useRegularFormat && rounded.Contains(CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator))
                {
                    //trim excess zeros and point.
                    rounded = rounded.TrimEnd('0');

                    if (rounded.EndsWith(CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator))
                    {
                        rounded = rounded.Substring(0, rounded.LastIndexOf(CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator, StringComparison.CurrentCulture));
                    }
                }


                text.Text = rounded;
            }
        }

        private int GetNumberOfDecimalPoints()
        {
            int decimalPoints = NumberDecimalPoints;

            if (ScaleDecimalPoints)
            {
                // With NumberDecimalPoints 3, a Value of 1234.5 gives floor(log10) = 3, so 0
                // decimals are shown. A Value of 0.0123 gives -2, so 5 decimals are shown.
                var valueDecimalPowers = (int)Math.Floor(Math.Log10(Math.Abs(Value)));
                decimalPoints -= valueDecimalPowers;
            }

            decimalPoints = Math.Min(20, decimalPoints);
            //Can't have numbers of decimal points greater than 20.
            decimalPoints = Math.Max(0, decimalPoints);
            //Can't have negative decimal points

            return decimalPoints;
        }

        private void OnTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            // Redraws from Value at load time, which picks up values set by bindings after the
            // constructor ran.
            SetCurrentValue(Value);
        }

        private void TextBox_OnPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            text.SelectAll();            
        }
    }
}
