// Stand-in for the Actipro ribbon Button and its ExecuteRoutedEventArgs (a commercial package that is
// not served): only what RibbonToggleButton uses, a Click event carrying ExecuteRoutedEventArgs and an
// IsChecked property. It is a plain WPF ButtonBase whose click raises that Click event.
using System.Windows;
using System.Windows.Controls.Primitives;

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    public delegate void ExecuteRoutedEventHandler(object sender, ExecuteRoutedEventArgs e);

    public class ExecuteRoutedEventArgs : RoutedEventArgs
    {
        public ExecuteRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }

    public class Button : ButtonBase
    {
        public static new readonly RoutedEvent ClickEvent =
            EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(ExecuteRoutedEventHandler), typeof(Button));

        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(Button), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public new event ExecuteRoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        protected override void OnClick()
        {
            RaiseEvent(new ExecuteRoutedEventArgs(ClickEvent, this));
            base.OnClick();
        }
    }
}
