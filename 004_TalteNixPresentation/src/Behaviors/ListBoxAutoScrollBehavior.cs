using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace TalteNix.Presentation.Behaviors
{
    /// <summary>
    /// Scrolls the selected items into view when the selection in a <see cref="ListBox"/> changes.
    /// </summary>
    public class ListBoxAutoScrollBehavior : Behavior<ListBox>
    {
        /// <summary>
        /// Indicates whether the behavior is deferred.
        /// </summary>
        public static readonly DependencyProperty IsDeferredProperty = DependencyProperty.Register("IsDeferred", typeof(bool), typeof(ListBoxAutoScrollBehavior), new PropertyMetadata(false));

        /// <summary>
        /// Gets or sets a value indicating whether the behavior is deferred.
        /// </summary>
        /// <value><c>true</c> if the behavior is deferred; otherwise, <c>false</c>.</value>
        public bool IsDeferred
        {
            get
            {
                return (bool)GetValue(IsDeferredProperty);
            }
            set
            {
                SetValue(IsDeferredProperty, value);
            }
        }

        /// <inheritdoc />
        protected override void OnAttached()
        {
            base.OnAttached();

            // Guards attachment without an element, so no handler is attached in that case.
            if (AssociatedObject != null)
            {
                AssociatedObject.SelectionChanged += AssociatedObjectOnSelectionChanged;
            }
        }

        /// <inheritdoc />
        protected override void OnDetaching()
        {
            base.OnDetaching();

            if (AssociatedObject != null)
            {
                AssociatedObject.SelectionChanged -= AssociatedObjectOnSelectionChanged;
            }
        }

        private void AssociatedObjectOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.IsDeferred)
            {
                // ContextIdle runs after layout and rendering, so the item's container can exist
                // before the scroll, for example when an item is added and selected in the same
                // pass.
                Dispatcher.BeginInvoke(new Action(ScrollSelectedItemIntoView), DispatcherPriority.ContextIdle);
            }
            else
            {
                ScrollSelectedItemIntoView();
            }
        }

        private void ScrollSelectedItemIntoView()
        {
            // A cleared selection leaves the scroll position as it is; with multiple selection
            // only SelectedItem is brought into view.
            if (AssociatedObject.SelectedItem != null)
            {
                AssociatedObject.ScrollIntoView(AssociatedObject.SelectedItem);
            }
        }
    }
}
