/*
 * Attached properties that make a ScrollViewer's horizontal and vertical offsets bindable. Writing
 * an offset property scrolls the viewer through the change callbacks. Turning on an axis's
 * BindsTwoWay flag subscribes a shared ScrollChanged handler. That handler copies the viewer's
 * actual offsets back into the properties, and because they bind two-way by default, the values
 * flow back to the binding source. The handler checks each axis's flag separately.
 */
using System.Windows;
using System.Windows.Controls;

namespace TalteNix.Presentation.Animation
{
    /// <summary>
    /// Makes ScrollViewers bindable along two axis
    /// </summary>
    public static class ScrollViewerBinding
    {
        /// <summary>
        /// Defaults to 0. BindsTwoWayByDefault lets bindings push the offset back to their source
        /// without an explicit Mode.
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollOffsetProperty =
            DependencyProperty.RegisterAttached("HorizontalScrollOffset", typeof(double), typeof(ScrollViewerBinding), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnHorizontalOffsetChanged));

        /// <summary>
        /// The flag has no explicit default, so it reads false until set. Only setting it to true
        /// subscribes the handler.
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollOffsetBindsTwoWayProperty =
    DependencyProperty.RegisterAttached("HorizontalScrollOffsetBindsTwoWay", typeof(bool), typeof(ScrollViewerBinding), new PropertyMetadata(OnHorizontalBindingModeChanged));

        public static readonly DependencyProperty VerticalScrollOffsetProperty =
            DependencyProperty.RegisterAttached("VerticalScrollOffset", typeof(double), typeof(ScrollViewerBinding), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnVerticalOffsetChanged));

        public static readonly DependencyProperty VerticalScrollOffsetBindsTwoWayProperty =
DependencyProperty.RegisterAttached("VerticalScrollOffsetBindsTwoWay", typeof(bool), typeof(ScrollViewerBinding), new PropertyMetadata(OnVerticalBindingModeChanged));

        /// <summary>
        /// Force the value of horizontal scroll offset to be set
        /// </summary>
        /// <param name="scr">Viewer to bind</param>
        /// <param name="value">Value to bind</param>
        public static void SetHorizontalScrollOffset(ScrollViewer scr, double value)
        {
            // Setting a new value runs OnHorizontalOffsetChanged, which scrolls the viewer.
            scr.SetValue(HorizontalScrollOffsetProperty, value);
        }

        /// <summary>
        /// Get the value of horizontal scroll offset
        /// </summary>
        /// <param name="scr">Scrollviewer to check</param>
        /// <returns></returns>
        public static double GetHorizontalScrollOffset(ScrollViewer scr)
        {
            return (double)scr.GetValue(HorizontalScrollOffsetProperty);
        }

        public static bool GetHorizontalScrollOffsetBindsTwoTway(ScrollViewer scr)
        {
            return (bool)scr.GetValue(HorizontalScrollOffsetBindsTwoWayProperty);
        }

        public static void SetHorizontalScrollOffsetBindsTwoWay(ScrollViewer scr, bool value)
        {
            scr.SetValue(HorizontalScrollOffsetBindsTwoWayProperty, value);
        }

        public static void SetVerticalScrollOffset(ScrollViewer scr, double value)
        {
            scr.SetValue(VerticalScrollOffsetProperty, value);
        }

        public static double GetVerticalScrollOffset(ScrollViewer scr)
        {
            return (double)scr.GetValue(VerticalScrollOffsetProperty);
        }

        public static bool GetVerticalScrollOffsetBindsTwoTway(ScrollViewer scr)
        {
            return (bool)scr.GetValue(VerticalScrollOffsetBindsTwoWayProperty);
        }

        public static void SetVerticalScrollOffsetBindsTwoWay(ScrollViewer scr, bool value)
        {
            scr.SetValue(VerticalScrollOffsetBindsTwoWayProperty, value);
        }

        /// <summary>
        /// Scrolling changed handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The handler is attached only in the flag callbacks, so the sender is normally a
            // ScrollViewer. Any other sender is ignored.
            if (!(sender is ScrollViewer scrollViewer))
                return;

            // Writing the reported offset raises OnHorizontalOffsetChanged again, but the equality
            // check there stops a second scroll request.
            if (GetHorizontalScrollOffsetBindsTwoTway(scrollViewer))
                SetHorizontalScrollOffset(scrollViewer, e.HorizontalOffset);

            if (GetVerticalScrollOffsetBindsTwoTway(scrollViewer))
                SetVerticalScrollOffset(scrollViewer, e.VerticalOffset);
        }

        /// <summary>
        /// Listen to changes to the offset
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private static void OnHorizontalOffsetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is ScrollViewer scrollViewer) || !(e.NewValue is double))
                return;

            // Scrolling only when the value differs avoids re-scrolling to an offset that came
            // from the viewer itself.
            if (scrollViewer.HorizontalOffset != (double)e.NewValue) scrollViewer.ScrollToHorizontalOffset((double)e.NewValue);
        }

        private static void OnVerticalOffsetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var scrollViewer = obj as ScrollViewer;
            if (scrollViewer == null || !(e.NewValue is double))
                return;

            if (scrollViewer.VerticalOffset != (double)e.NewValue) scrollViewer.ScrollToVerticalOffset((double)e.NewValue);
        }

        private static void OnVerticalBindingModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var scrollViewer = obj as ScrollViewer;
            if (scrollViewer == null || !(e.NewValue is bool))
                return;

            // Setting the flag to false does not detach the handler. The handler just skips that
            // axis, because it reads the flag on every scroll.
            if ((bool)e.NewValue)
            {
                // Removing the handler before adding it keeps one subscription per viewer, even
                // when both axis flags are set to true, so the handler runs once per scroll event.
                scrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
                scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
            }
        }

        private static void OnHorizontalBindingModeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var scrollViewer = obj as ScrollViewer;
            if (scrollViewer == null || !(e.NewValue is bool))
                return;

            if ((bool)e.NewValue)
            {
                // Shares the same handler as the vertical flag, so the remove-then-add keeps a
                // single subscription.
                scrollViewer.ScrollChanged -= ScrollViewer_ScrollChanged;
                scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
            }
        }
    }
}
