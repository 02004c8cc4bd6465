/*
 * A WPF TextBox that edits a double through the Value dependency property and keeps the text and
 * the value in step in both directions. Typed characters are filtered, and each text change is
 * parsed and written to Value. A Value change rewrites the text at full precision while the box
 * has keyboard focus, and as an N or P string from FormatString otherwise. The isValidating flag
 * is shared by every path that writes Text or Value, so a write made by one direction is not
 * echoed back by the other.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalteNix.Core.Math;

namespace TalteNix.Presentation.Controls.Internal
{
  internal class DoubleTextBox : TextBox
  {
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(DoubleTextBox), new FrameworkPropertyMetadata(0.0, OnValueChanged, CoerceValue));
    private FormatStyle entryType;
    /// <summary>
    /// True around internal writes to Text or Value; while set, ValidateText ignores text changes
    /// and OnValueChanged leaves Text alone.
    /// </summary>
    private bool isValidating;

    public DoubleTextBox()
    {
      // Copying out of the box is cancelled, and a paste replaces the whole text instead of being
      // inserted at the caret.
      DataObject.AddCopyingHandler(this, ValidateDragDropText);
      DataObject.AddPastingHandler(this, ValidatePastingText);

      ScaleDecimalPoints = true;
      NumberDecimalPoints = 3;
      // Set last because its setter builds FormatString from the two properties above; later
      // changes to those two take effect only at the next Value or EntryType change.
      EntryType = FormatStyle.Numeric;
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

    // The full-precision text shown while focused. Zero is handled separately because trimming
    // '0' from "F24" output of zero leaves only the separator.
    private string FocusedText => Value == 0 ? "0" : Value.ToString("F24").Trim(new[] { '0' });

    public static object CoerceValue(DependencyObject d, object baseValue)
    {
      // ReSharper disable once SuspiciousTypeConversion.Global
      DoubleTextBox textBox = (DoubleTextBox)d;
      return textBox.CoerceValue(baseValue);
    }

    protected virtual object CoerceValue(object baseValue)
    {
      return (double)baseValue;
    }

    protected virtual void OnValueChanged(DependencyPropertyChangedEventArgs e)
    {
      if (ValueChanged != null)
      {
        ValueChanged(this, e);
      }

      // Recomputed on every change because the decimal count scales with the magnitude of Value.
      UpdateFormatString();

      // The change came from ValidateText, so the text the user is typing is kept as is.
      if (isValidating)
      {
        return;
      }

      if (IsKeyboardFocused)
      {
        // Not guarded: the resulting TextChanged runs ValidateText, which writes Value back only
        // if the parsed text differs beyond the 1e-9 relative tolerance.
        Text = FocusedText;
      }
      else
      {
        // Guarded so the rounded, grouped display text, such as "1,235" for 1234.5678, is not
        // parsed back into Value.
        isValidating = true;
        Text = Value == 0 ? "0" : Value.ToString(FormatString);
        isValidating = false;
      }
    }

    protected override void OnGotFocus(RoutedEventArgs e)
    {
      base.OnGotFocus(e);

      isValidating = true;
      Text = FocusedText;
      isValidating = false;
    }

    protected override void OnLostFocus(RoutedEventArgs e)
    {
      base.OnLostFocus(e);

      isValidating = true;
      Text = Value.ToString(FormatString);
      isValidating = false;
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
      // Space, Up and Down are swallowed; keys such as Backspace and Delete still reach the
      // TextBox.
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

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // ReSharper disable once SuspiciousTypeConversion.Global
      DoubleTextBox textBox = (DoubleTextBox)d;
      textBox.OnValueChanged(e);
    }

    private void UpdateFormatString()
    {
      var npoints = NumberDecimalPoints;
      if (ScaleDecimalPoints)
      {
        // Example with NumberDecimalPoints 3: Value 1234.5 has Log10 3.09, truncated to 3, giving
        // N0; Value 0.0123 has Log10 -1.91, truncated to -1, giving N4. The result is then clamped
        // to 0 through 20.
        var scale = (int)Math.Truncate(Math.Log10(Math.Abs(Value)));
        npoints -= scale;
      }

      npoints = Math.Min(20, npoints);
      npoints = Math.Max(0, npoints);

      if (entryType == FormatStyle.Percentage)
      {
        FormatString = string.Format("P{0}", npoints);
      }
      else
      {
        FormatString = string.Format("N{0}", npoints);
      }
    }

    private void ValidateDragDropText(object sender, DataObjectCopyingEventArgs e)
    {
      e.DataObject.GetData(typeof(string)).ToString();
      e.CancelCommand();
    }

    private void ValidatePastingText(object sender, DataObjectPastingEventArgs e)
    {
      // The pasted string bypasses IsValidChar; cancelling the command stops the default insert,
      // and the TextChanged raised by this assignment parses the string into Value.
      Text = e.DataObject.GetData(typeof(string)).ToString();
      e.CancelCommand();
    }

    private bool IsValidChar(string text)
    {
      if (string.IsNullOrEmpty(text))
      {
        return false;
      }

      // The culture's decimal separator is accepted only when the text does not contain one yet.
      if (text == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
      {
        if (Text.Count(c => c.ToString() == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator) == 0)
        {
          return true;
        }

        return false;
      }

      if (char.IsSeparator(text, 0))
      {
        return false;
      }

      // Only digits pass, so a minus sign is rejected and negative values can be entered only by
      // paste or by setting Value.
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

      // Empty text leaves Value unchanged.
      if (Text.Length == 0)
      {
        return;
      }

      double v;
      // Text that does not parse yields 0.
      double.TryParse(Text, out v);
      if (!PrecisionUtilities.AlmostEqualRelative(v, Value, 1.0E-09))
      {
        // Guarded so OnValueChanged does not rewrite the text while the user is typing it.
        isValidating = true;
        Value = v;
        isValidating = false;
      }
    }
  }
}
