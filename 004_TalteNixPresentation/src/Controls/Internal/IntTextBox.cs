/*
 * A WPF TextBox for whole-number entry that keeps its number in a double Value dependency property
 * and syncs text and value the same way DoubleTextBox does. Typed input is limited to digits, and
 * each text change is parsed and written to Value. A Value change rewrites the text as a plain
 * rounded number while the box is focused and with the FormatString pattern otherwise. The
 * isValidating flag guards each internal write, so neither direction echoes the other.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalteNix.Core.Math;

namespace TalteNix.Presentation.Controls.Internal
{
  internal class IntTextBox : TextBox
  {
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(IntTextBox), new FrameworkPropertyMetadata(0.0, OnValueChanged, CoerceValue));
    private FormatStyle entryType;
    private bool isValidating;

    public IntTextBox()
    {
      DataObject.AddCopyingHandler(this, ValidateDragDropText);
      DataObject.AddPastingHandler(this, ValidatePastingText);

      ScaleDecimalPoints = true;
      // With EntryType Integer the format is the fixed "#,#" pattern, so these two settings only
      // matter after EntryType is changed.
      NumberDecimalPoints = 0;
      EntryType = FormatStyle.Integer;
    }

    public event PropertyChangedCallback ValueChanged;

    public bool ScaleDecimalPoints { get; set; }

    public int NumberDecimalPoints { get; set; }

    public FormatStyle EntryType
    {
      get
      {
        return entryType;
      }

      set
      {
        entryType = value;
        UpdateFormatString();
      }
    }

    public double Value
    {
      get { return (double)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }

    private string FormatString { get; set; }

    public static object CoerceValue(DependencyObject d, object baseValue)
    {
      // ReSharper disable once SuspiciousTypeConversion.Global
      var textBox = (IntTextBox)d;
      return textBox.CoerceValue(baseValue);
    }

    protected override void OnGotFocus(RoutedEventArgs e)
    {
      base.OnGotFocus(e);

      isValidating = true;
      // The "#" pattern rounds to a whole number, so 1234.6 shows "1235". It renders 0 as an empty
      // string, which ValidateText ignores, so Value stays 0.
      Text = Value.ToString("#");
      isValidating = false;
    }

    protected override void OnLostFocus(RoutedEventArgs e)
    {
      base.OnLostFocus(e);

      isValidating = true;
      // Example under "#,#" in a culture with comma grouping: 1234567 shows "1,234,567".
      Text = Value.ToString(FormatString);
      isValidating = false;
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
      if (e.Key == Key.Space || e.Key == Key.Up || e.Key == Key.Down)
      {
        e.Handled = true;
        return;
      }

      base.OnPreviewKeyDown(e);
    }

    protected override void OnPreviewTextInput(TextCompositionEventArgs e)
    {
      if (!IsValidChar(e.Text))
      {
        e.Handled = true;
        return;
      }

      base.OnPreviewTextInput(e);
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
      base.OnTextChanged(e);

      ValidateText();
    }

    protected override void OnTextInput(TextCompositionEventArgs e)
    {
      base.OnTextInput(e);

      ValidateText();
    }

    protected virtual object CoerceValue(object baseValue)
    {
      return (double)baseValue;
    }

    protected virtual void OnValueChanged(DependencyPropertyChangedEventArgs e)
    {
      // ReSharper disable once UseNullPropagation
      if (ValueChanged != null)
      {
        ValueChanged(this, e);
      }

      UpdateFormatString();

      if (isValidating)
      {
        return;
      }

      // Both branches are guarded, so unlike in DoubleTextBox the rewritten text is never parsed
      // back into Value.
      isValidating = true;
      if (IsKeyboardFocused)
      {
        // Zero is written as "0" here because "#" alone would leave the box empty.
        Text = Value == 0 ? "0" : Value.ToString("#");
      }
      else
      {
        Text = Value == 0 ? "0" : Value.ToString(FormatString);
      }
      isValidating = false;
    }

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // ReSharper disable once SuspiciousTypeConversion.Global
      var textBox = (IntTextBox)d;
      textBox.OnValueChanged(e);
    }

    private void UpdateFormatString()
    {
      var npoints = NumberDecimalPoints;
      if (ScaleDecimalPoints)
      {
        // Scaling only affects the P and N patterns; for example, Percentage with Value 1234 gives
        // -3 decimals, clamped to 0, so the format is "P0".
        var scale = (int)Math.Truncate(Math.Log10(Math.Abs(Value)));
        npoints -= scale;
      }

      npoints = Math.Min(20, npoints);
      npoints = Math.Max(0, npoints);

      switch (entryType)
      {
        case FormatStyle.Percentage:
          FormatString = string.Format("P{0}", npoints);
          break;
        case FormatStyle.Integer:
          // Group separators with no decimals; npoints is not used in this case.
          FormatString = "#,#";
          break;
        default:
          FormatString = string.Format("N{0}", npoints);
          break;
      }
    }

    private void ValidateDragDropText(object sender, DataObjectCopyingEventArgs e)
    {
      // ReSharper disable once RedundantToStringCall
      e.DataObject.GetData(typeof(string)).ToString();
      e.CancelCommand();
    }

    private void ValidatePastingText(object sender, DataObjectPastingEventArgs e)
    {
      // Pasted text bypasses the digit filter, so it can bring in a fraction: "1.5" in a culture
      // with a point separator sets Value to 1.5.
      Text = e.DataObject.GetData(typeof(string)).ToString();
      e.CancelCommand();
    }

    private bool IsValidChar(string text)
    {
      if (string.IsNullOrEmpty(text))
      {
        return false;
      }

      if (text == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
      {
        // The decimal separator is always rejected, which leaves digits as the only accepted
        // characters.
        return false;
      }

      if (char.IsSeparator(text, 0))
      {
        return false;
      }

      if (char.IsNumber(text, 0))
      {
        return true;
      }

      return false;
    }

    private void ValidateText()
    {
      if (isValidating)
      {
        return;
      }

      if (Text.Length == 0)
      {
        return;
      }

      double v;
      // Text that does not parse yields 0.
      double.TryParse(Text, out v);
      // An exact comparison, unlike the tolerance DoubleTextBox uses, since typed values here are
      // whole numbers.
      if (v != Value)
      {
        // Guarded so the text being typed is not reformatted.
        isValidating = true;
        Value = v;
        isValidating = false;
      }
    }
  }
}
