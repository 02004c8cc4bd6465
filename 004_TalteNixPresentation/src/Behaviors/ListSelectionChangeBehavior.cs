using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Controls;

namespace TalteNix.Presentation.Behaviors
{
    /// <summary>
    /// Common behavior for <see cref="Selector"/> elements, e.g. <see cref="ListView"/>.
    /// </summary>
    public class ListSelectionChangeBehavior : Behavior<ListView>
    {
        /// <summary>
        /// Used to define the value of the property <see cref="IsSelectionEnabled"/>.
        /// </summary>
        public static DependencyProperty IsSelectionEnabledProperty = DependencyProperty.Register("IsSelectionEnabled", typeof(bool), typeof(ListSelectionChangeBehavior), new PropertyMetadata(true));
        /// <summary>
        /// Used to define the value of the property <see cref="SelectedItem"/>.
        /// </summary>
        public static DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(ListSelectionChangeBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>The selected item.</value>
        public object SelectedItem
        {
            get
            {
                return GetValue(SelectedItemProperty);
            }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether selection is enabled.
        /// </summary>
        /// <value><c>true</c> if selection is enabled; otherwise, <c>false</c>.</value>
        public bool IsSelectionEnabled
        {
            get
            {
                return (bool)GetValue(IsSelectionEnabledProperty);
            }
            set
            {
                SetValue(IsSelectionEnabledProperty, value);
            }
        }

        /// <inheritdoc />
        protected override void OnAttached()
        {
            base.OnAttached();
            // Ties selection to the collection view's current item, so other controls bound to the
            // same view follow it.
            AssociatedObject.IsSynchronizedWithCurrentItem = true;
            AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
        }

        /// <inheritdoc />
        protected override void OnDetaching()
        {
            AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
            base.OnDetaching();
        }

        /// <summary>
        /// Mirrors the list selection into SelectedItem, or undoes the change while selection is
        /// locked.
        /// </summary>
        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Captured before any revert, because the revert below changes the list's selection.
            var lastValue = AssociatedObject.SelectedItem;
            // With selection locked and an item remembered, the user's change is undone.
            // Reselecting raises SelectionChanged again; there the items are the same reference,
            // so that call falls through and stores the same value.
            if (SelectedItem != null
                && !IsSelectionEnabled
                && SelectedItem != AssociatedObject.SelectedItem)
            {
                AssociatedObject.SelectedItem = SelectedItem;
                return;
            }

            // A cleared selection stores null here.
            SelectedItem = lastValue;
        }
    }
}
