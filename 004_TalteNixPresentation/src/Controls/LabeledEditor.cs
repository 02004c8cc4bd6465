/*
 * A `ContentControl` that pairs a label element with an editor element, and XAML child content is
 * assigned to `Editor`. Setting `DisplayName` replaces `Label` with a new WPF `Label` showing that
 * text in the current `LabelStyle`. On `Loaded`, the `Label`'s `Style` is bound to `LabelStyle`,
 * so later style changes reach it. `LabelWidth` and `Orientation` are only stored in this class,
 * and nothing shown here reads them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace TalteNix.Presentation.Controls
{
    [ContentProperty("Editor")]
    public class LabeledEditor : ContentControl
    {
        /// <summary>
        /// The default label column width is a fixed 100 device-independent pixels.
        /// </summary>
        public static readonly DependencyProperty LabelWidthProperty =
                    DependencyProperty.Register("LabelWidth", typeof(GridLength), typeof(LabeledEditor), new UIPropertyMetadata(new GridLength(100)));

        public static readonly DependencyProperty LabelStyleProperty = DependencyProperty.Register("LabelStyle",
            typeof(Style), typeof(LabeledEditor), new PropertyMetadata());
                
        /// <summary>
        /// Every change of `DisplayName` builds a new `Label` element through
        /// `OnDisplayNameChanged`.
        /// </summary>
        public static readonly DependencyProperty DisplayNameProperty =
            DependencyProperty.Register("DisplayName", typeof(string), typeof(LabeledEditor), new PropertyMetadata(OnDisplayNameChanged));

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(FrameworkElement), typeof(LabeledEditor));

        public static readonly DependencyProperty EditorProperty =
            DependencyProperty.Register("Editor", typeof(FrameworkElement), typeof(LabeledEditor));

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(LabeledEditor), new PropertyMetadata(Orientation.Horizontal));
      
        public LabeledEditor()
        {
            // The style binding waits until the control is loaded, so a `Label` assigned in XAML
            // or through `DisplayName` before then is covered.
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The only subscription is this control's own `Loaded` event, so `sender` is this
            // instance, and the check only guards the cast.
            var le = sender as LabeledEditor;
            if (le != null)
            {
                var binding = new Binding
                {
                    Source = this,
                    Path = new PropertyPath("LabelStyle")
                };
                // A null `Label` gets no binding. A `Label` created after loading keeps only the
                // style copied when it was created, not this binding.
                le.Label?.SetBinding(FrameworkElement.StyleProperty, binding);
            }
        }

        public GridLength LabelWidth
        {
            get { return (GridLength)GetValue(LabelWidthProperty); }
            set { SetValue(LabelWidthProperty, value); }
        }

        public Style LabelStyle
        {
            get { return (Style)GetValue(LabelStyleProperty); }
            set { SetValue(LabelStyleProperty, value); }
        }

        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }
        public FrameworkElement Label
        {
            get { return GetValue(LabelProperty) as FrameworkElement; }
            set { SetValue(LabelProperty, value); }
        }

        public FrameworkElement Editor
        {
            get { return GetValue(EditorProperty) as FrameworkElement; }
            set { SetValue(EditorProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        private static void OnDisplayNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var le = obj as LabeledEditor;
            if (le != null )
            {
                // The previous `Label` element and its style binding are discarded. `LabelStyle`
                // is copied by value at this moment. A null `DisplayName` still produces a
                // `Label`, with null content.
                le.Label = new Label { Style = le.LabelStyle, Content = e.NewValue };
            }
        }
    }
}
