/*
 * Wraps an internal DoubleTextBox template part as a control whose Value is a double dependency
 * property. When the template is applied, the part's own Value is bound two-way to this control's
 * Value. Edits in the part therefore flow here and raise ValueChanged through the property-changed
 * callback.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using TalteNix.Presentation.Controls.Internal;
using TalteNix;

namespace TalteNix.Presentation.Controls
{
	[TemplatePart(Name="PART_DoubleTextBox", Type=typeof(TalteNix.Presentation.Controls.Internal.DoubleTextBox))]
	public class DoubleTextBox : Control
	{
        /// <summary>
        /// Defaults to 0.0. Each change passes through the static CoerceValue and OnValueChanged
        /// callbacks, which forward to the instance methods below.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register( "Value", typeof( double ), typeof( DoubleTextBox ),
            new FrameworkPropertyMetadata( 0.0, OnValueChanged, CoerceValue ) );

        static DoubleTextBox()
        {
           FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( DoubleTextBox ),
                                                                      new FrameworkPropertyMetadata( typeof( DoubleTextBox ) ) );
        }

        public event PropertyChangedCallback ValueChanged;

        public double Value
        {
            get { return (double)GetValue( ValueProperty ); }
            set { SetValue( ValueProperty, value ); }
        }

        public static object CoerceValue( DependencyObject d, object baseValue )
        {
            return ((DoubleTextBox)d).CoerceValue( baseValue );
        }

		public override void OnApplyTemplate()
		{
            base.OnApplyTemplate();
            var doubleTextBox = GetTemplateChild( "PART_DoubleTextBox" ) as Internal.DoubleTextBox;
            // The binding updates on every property change rather than on focus loss, so Value
            // follows the inner part as the user edits it.
            var binding = new Binding( "Value" )
            {
               Source = this,
               Mode = BindingMode.TwoWay,
               UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            // A template without PART_DoubleTextBox leaves the property unbound instead of
            // throwing.
            if(doubleTextBox != null)
            {
               doubleTextBox.SetBinding( Internal.DoubleTextBox.ValueProperty, binding );
            }
		}

        /// <summary>
        /// Passes the value through unchanged. Because it is virtual, a subclass can override it to
        /// limit the range.
        /// </summary>
        protected virtual object CoerceValue( object baseValue )
        {
            return (double)baseValue;
        }

        protected virtual void OnValueChanged( DependencyPropertyChangedEventArgs e )
        {
            if(ValueChanged != null)
               ValueChanged( this, e );
        }

        private static void OnValueChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            ( (DoubleTextBox)d ).OnValueChanged( e );
        }
    }
}
