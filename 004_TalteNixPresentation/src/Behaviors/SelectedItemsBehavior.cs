using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace TalteNix.Presentation.Behaviors
{
    /// <summary>
    /// Captures the selected items and places them into a collection.
    /// </summary>
    public class SelectedItemsBehavior : Behavior<ListBox>
    {
        // Using a DependencyProperty as the backing store for SelectedItems.  This enables animation, styling, binding, etc...
        /// <summary>
        /// Used to define the value of the <see cref="SelectedItems"/> property.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems", typeof(IList), typeof(SelectedItemsBehavior), new FrameworkPropertyMetadata(null));

        // Using a DependencyProperty as the backing store for SelectedIndices.  This enables animation, styling, binding, etc...
        /// <summary>
        /// Used to define the value of the <see cref="SelectedIndices"/> property.
        /// </summary>
        public static readonly DependencyProperty SelectedIndicesProperty = DependencyProperty.Register("SelectedIndices", typeof(IList<int>), typeof(SelectedItemsBehavior), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the selected indices.
        /// </summary>
        /// <value>The selected indices.</value>
        public IList<int> SelectedIndices
        {
            get
            {
                return (IList<int>)GetValue(SelectedIndicesProperty);
            }
            set
            {
                SetValue(SelectedIndicesProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the selected items.
        /// </summary>
        /// <value>The selected items.</value>
        public IList SelectedItems
        {
            get
            {
                return (IList)GetValue(SelectedItemsProperty);
            }
            set
            {
                SetValue(SelectedItemsProperty, value);
            }
        }

        /// <inheritdoc />
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.SelectionChanged += AssociatedObjectSelectionChanged;
        }

        /// <inheritdoc />
        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.SelectionChanged -= AssociatedObjectSelectionChanged;
        }

        /// <summary>
        /// Publishes the selection as both items and container indices on every change.
        /// </summary>
        private void AssociatedObjectSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This is the ListBox's own live collection. It is the same instance each time, so the
            // property reports a change only on the first assignment; consumers then read its
            // current contents.
            SelectedItems = AssociatedObject.SelectedItems;
            var selectedIndices = SelectedIndices;
            // Indices are filled in place only when the caller supplied a list, so the caller
            // keeps ownership of that instance.
            if (AssociatedObject.SelectedItems != null && selectedIndices != null)
            {
                var generator = AssociatedObject.ItemContainerGenerator;
                selectedIndices.Clear();
                // An item with no generated container, as with virtualized items scrolled out of
                // view, gets an index of -1.
                foreach (var selectedIndex in AssociatedObject.SelectedItems.Cast<object>().Select(selectedItem => generator.ContainerFromItem(selectedItem)).Select(container => container == null ? -1 : generator.IndexFromContainer(container)))
                {
                    selectedIndices.Add(selectedIndex);
                }
            }
        }
    }
}
