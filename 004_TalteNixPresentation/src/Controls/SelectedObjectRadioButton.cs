using System.Windows;
using System.Windows.Controls.Primitives;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// A control that will set a TargetBinding with a given Value when selected.
    /// </summary>
    public class SelectedObjectRadioButton : ToggleButton
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedObjectRadioButton"/> class.
        /// </summary>
        static SelectedObjectRadioButton()
        {
            // Binds two-way by default, so checking the button writes Value back to the bound
            // source.
            TargetBindingProperty = DependencyProperty.Register(
                "TargetBinding", 
                typeof(object), 
                typeof(SelectedObjectRadioButton), 
                new FrameworkPropertyMetadata
                { 
                    BindsTwoWayByDefault = true, 
                    PropertyChangedCallback = OnTargetBindingChanged,
                });

            ValueProperty = DependencyProperty.Register(
                "Value", 
                typeof(object), 
                typeof(SelectedObjectRadioButton), 
                new FrameworkPropertyMetadata 
                { 
                    PropertyChangedCallback = OnValueBindingChanged,
                });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedObjectRadioButton" /> class.
        /// </summary>
        public SelectedObjectRadioButton()
        {
            // Checked writes the target. Loaded works out the checked state once bindings have
            // their values.
            Loaded += OnLoaded;
            Checked += OnChecked;
        }

        private void SelectedObjectRadioButtonIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var tb = TargetBinding;
            TargetBinding = -1;
            SetChecked();
            TargetBinding = tb;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        /// <value>The target.</value>
        public object TargetBinding
        {
            get { return GetValue(TargetBindingProperty); }
            set { SetValue(TargetBindingProperty, value); }
        }

        /// <summary>
        /// The value property
        /// </summary>
        public static readonly DependencyProperty ValueProperty;

        /// <summary>
        /// The target property
        /// </summary>
        public static readonly DependencyProperty TargetBindingProperty;

        private static void OnValueBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SelectedObjectRadioButton)
            {
                ((SelectedObjectRadioButton)d).SetChecked();
            }
        }

        /// <summary>
        /// When several buttons bind TargetBinding to the same source, writing it from one reruns
        /// SetChecked on the others and unchecks them. This gives radio-style exclusivity without a
        /// group name.
        /// </summary>
        private static void OnTargetBindingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SelectedObjectRadioButton)
            {
                ((SelectedObjectRadioButton)d).SetChecked();
            }
        }

        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // Nulls are never written, and unchecking never changes the target.
            if (IsChecked != true || Value == null)
            {
                return;
            }

            TargetBinding = Value;
        }

        protected override void OnToggle()
        {
            // Clicking a checked button leaves it checked, as a radio button does.
            if (IsChecked != true)
            {
                base.OnToggle();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            SetChecked();
        }

        private void SetChecked()
        {
            // Matches on the same reference or equal ToString text, unless that text is only the
            // type name. Two separately boxed 3s differ by reference but match as "3". An enum
            // member and a string holding its name also match.
            IsChecked = Value != null && TargetBinding != null && (Value == TargetBinding || 
                (Value.ToString() != Value.GetType().ToString() &&
                string.Equals(Value.ToString(), TargetBinding.ToString())));

            if (!HasContent && Value != null)
            {
                AutoPopulateContent();
            }
        }

        private void AutoPopulateContent()
        {
        }
    }
}
