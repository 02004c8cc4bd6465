/*
 * Extends the list selection behavior so that a master-detail bridge drives it: once
 * MasterDetailBridge is set, IsSelectionEnabled follows the bridge's CanChangeDetail and
 * SelectedItem is pushed out to the bridge's Detail.
 */
using System.Windows;
using System.Windows.Data;

namespace TalteNix.Presentation.Behaviors
{
    /// <summary>
    /// Common behavior for <see cref="Selector"/> elements, e.g. <see cref="ListView"/>.
    /// </summary>
    public class ListSelectionMasterDetailBehavior : ListSelectionChangeBehavior
    {
        /// <summary>
        /// Used to define the value of the property <see cref="MasterDetailBridge"/>.
        /// </summary>
        public static DependencyProperty MasterDetailBridgeProperty = DependencyProperty.Register("MasterDetailBridge", typeof(IMasterDetailBridge), typeof(ListSelectionMasterDetailBehavior), new PropertyMetadata(null, PropertyChangedCallback));

        /// <summary>
        /// Gets or sets the master detail bridge.
        /// </summary>
        /// <value>The master detail bridge.</value>
        public IMasterDetailBridge MasterDetailBridge
        {
            get
            {
                return (IMasterDetailBridge)GetValue(MasterDetailBridgeProperty);
            }
            set
            {
                SetValue(MasterDetailBridgeProperty, value);
            }
        }

        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selectionBehavior = d as ListSelectionMasterDetailBehavior;
            selectionBehavior?.OnMasterDetailBridgeChanged(e);
        }

        /// <summary>
        /// Assigning null or a value that is not a bridge leaves the earlier bindings in place.
        /// </summary>
        private void OnMasterDetailBridgeChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is IMasterDetailBridge bridge)
            {
                // The selection is captured first because clearing the bindings resets
                // SelectedItem to its default of null; it is written back after rebinding, so the
                // bridge's Detail receives it at once.
                var lastValue = SelectedItem;
                BindingOperations.ClearBinding(this, IsSelectionEnabledProperty);
                BindingOperations.ClearBinding(this, SelectedItemProperty);
                Binding bindIsSelection = new Binding("CanChangeDetail") {Source = bridge};
                BindingOperations.SetBinding(this, IsSelectionEnabledProperty, bindIsSelection);
                // OneWayToSource means the bridge never sets the selection through this binding;
                // only this behavior's SelectedItem flows into Detail.
                Binding bindSelectedItem = new Binding("Detail") {Source = bridge, Mode = BindingMode.OneWayToSource};
                BindingOperations.SetBinding(this, SelectedItemProperty, bindSelectedItem);
                this.SelectedItem = lastValue;
            }
        }
    }
}
