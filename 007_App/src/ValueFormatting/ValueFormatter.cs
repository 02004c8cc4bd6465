/*
 * Builds display text for a value by evaluating stored expressions against named parameters. The
 * double overload renders the number with NumberFormatter, using the format type, digits,
 * precision and exponent bounds held in fields, then passes that text to the string overload. That
 * overload evaluates Expression with Analyte, Units and Value. FormatRange evaluates
 * CenteredExpression with Analyte, Units, MinValue and MaxValue. In both, a failed result becomes
 * an empty string and the parameter bag is disposed before returning.
 */
using System;
using System.Runtime.InteropServices;
using McFddhIMew1LaqDNC77.kYl7uyI1QeWrR168qjW;
using h1OsMkYYPyOoFfNG5hhR;
using wDRwqcNYcSpJRnQouM9;
using FfloPXDIYtlPSLYEMwkn;

namespace ValueFormatting
{
    internal class ValueFormatter : ExpressionBase
	{
		private string expression;
		private string centeredExpression;
		private string units;
		private string analyte;
		private string prependMin;
		private string prependMax;
		private int precision;
		private int digits;
		private char formatType;
		private int lowerExponent;
		private int upperExponent;
		private unsafe NativeFormatBuffer* formatBuffer;
		public string Expression
		{
			get
			{
				return expression;
			}
			set
			{
				expression = value;
			}
		}
		public string CenteredExpression
		{
			get
			{
				return centeredExpression;
			}
			set
			{
				centeredExpression = value;
			}
		}
		public string Units
		{
			get
			{
				return units;
			}
			set
			{
				units = value;
			}
		}
		public string Analyte
		{
			get
			{
				return analyte;
			}
			set
			{
				analyte = value;
			}
		}
		public string PrependMin
		{
			get
			{
				return prependMin;
			}
			set
			{
				prependMin = value;
			}
		}
		public string PrependMax
		{
			get
			{
				return prependMax;
			}
			set
			{
				prependMax = value;
			}
		}
		public virtual string FormatValue(double value, [MarshalAs(UnmanagedType.U1)] bool prependMinimum, [MarshalAs(UnmanagedType.U1)] bool prependMaximum)
		{
			string text = NumberFormatter.FormatNumber(value, formatType, digits, precision, lowerExponent, upperExponent);
			GC.KeepAlive(this);
			return FormatValue(text, prependMinimum, prependMaximum);
		}

		public virtual string FormatValue(string value, [MarshalAs(UnmanagedType.U1)] bool prependMinimum, [MarshalAs(UnmanagedType.U1)] bool prependMaximum)
		{
			string text = value;
			ParameterBag parameters = new h1OsMkYYPyOoFfNG5hhR.ParameterBag(true);
			parameters.SetParameter("Analyte", analyte);
			parameters.SetParameter("Units", units);
			// The expression sees the raw input string as Value, never the prefixed text.
			parameters.SetParameter("Value", value);
			kwKRYoPPlh19EtmeRuF.Result<string, string> result = parameters.Evaluate(expression);
			text = ((!result.IsFailure) ? result.SuccessValue : "");
			if (prependMinimum)
			{
				text = prependMin + text;
			}
			// This runs after the minimum prefix, so with both flags the maximum prefix ends up in
			// front: evaluated text "5", PrependMin "<" and PrependMax ">" give "><5". Prefixes
			// are added even when evaluation failed, leaving just the prefix.
			if (prependMaximum)
			{
				text = prependMax + text;
			}
			ParameterBag disposable = parameters;
			if (disposable != null)
			{
				((IDisposable)disposable).Dispose();
			}
			GC.KeepAlive(this);
			return text;
		}

		public virtual string FormatRange(string minValue, string maxValue, [MarshalAs(UnmanagedType.U1)] bool prependMinimum, [MarshalAs(UnmanagedType.U1)] bool prependMaximum)
		{
			ParameterBag parameters = new ParameterBag(true);
			// Unlike FormatValue, prefixes are attached to the inputs before evaluation, so the
			// expression decides where they appear in the result.
			string minText = ((!prependMinimum) ? minValue : (prependMin + minValue));
			string maxText = ((!prependMaximum) ? maxValue : (prependMax + maxValue));
			parameters.SetParameter("Analyte", analyte);
			parameters.SetParameter("Units", units);
			parameters.SetParameter("MinValue", minText);
			parameters.SetParameter("MaxValue", maxText);
			kwKRYoPPlh19EtmeRuF.Result<string, string> evaluation = parameters.Evaluate(centeredExpression);
			string result = ((!evaluation.IsFailure) ? evaluation.SuccessValue : "");
			ParameterBag disposable = parameters;
			if (disposable != null)
			{
				((IDisposable)disposable).Dispose();
			}
			GC.KeepAlive(this);
			return result;
		}
	}
}
