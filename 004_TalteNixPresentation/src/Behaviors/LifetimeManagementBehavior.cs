using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace TalteNix.Presentation.Behaviors
{
    /// <summary>
    /// Executes a command when an element is unloaded.
    /// </summary>
    public class LifetimeManagementBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Controls whether the <see cref="UnloadedCommand"/> needs to be executed when the DataContext for an element is <c>null</c>.
        /// </summary>
        public static DependencyProperty NotifyOnEmptyContextProperty = DependencyProperty.Register("NotifyOnEmptyContext", typeof(bool), typeof(LifetimeManagementBehavior), new PropertyMetadata(false));

        /// <summary>
        /// The command to execute when the element is unloaded.
        /// </summary>
        public static DependencyProperty UnloadedCommandProperty = DependencyProperty.Register("UnloadedCommand", typeof(ICommand), typeof(LifetimeManagementBehavior), new PropertyMetadata(null));

        /// <summary>
        /// The command to execute when the DataContext for the element is changed.
        /// </summary>
        public static DependencyProperty DataContextChangedCommandProperty = DependencyProperty.Register("DataContextChangedCommand", typeof(ICommand), typeof(LifetimeManagementBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets a value indicating whether to notify for elements with no data context.
        /// </summary>
        /// <value><c>true</c> if the specified element should be notified for elements with no data context; otherwise, <c>false</c>.</value>
        public bool NotifyOnEmptyContext
        {
            get
            {
                return (bool)GetValue(NotifyOnEmptyContextProperty);
            }
            set
            {
                SetValue(NotifyOnEmptyContextProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the command for DataContextChanged.
        /// </summary>
        /// <value>The command to invoke when the DataConext for the associated element is changed.</value>
        public ICommand DataContextChangedCommand
        {
            get
            {
                return (ICommand)GetValue(DataContextChangedCommandProperty);
            }
            set
            {
                SetValue(DataContextChangedCommandProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the command for Unloaded.
        /// </summary>
        /// <value>The command to invoke when the associated element is unloaded. The command's <see cref="ICommand.Execute"/> method is passed the current <see cref="FrameworkElement.DataContext"/>.</value>
        public ICommand UnloadedCommand
        {
            get
            {
                return (ICommand)GetValue(UnloadedCommandProperty);
            }
            set
            {
                SetValue(UnloadedCommandProperty, value);
            }
        }

        /// <inheritdoc />
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Unloaded += AssociatedObjectUnloaded;
            AssociatedObject.DataContextChanged += AssociatedObjectDataContextChanged;
        }

        /// <inheritdoc />
        protected override void OnDetaching()
        {
            // Handlers are removed before base.OnDetaching while AssociatedObject is still
            // available.
            AssociatedObject.Unloaded -= AssociatedObjectUnloaded;
            AssociatedObject.DataContextChanged -= AssociatedObjectDataContextChanged;
            base.OnDetaching();
        }

        private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            // An element unloading with no data context is skipped unless NotifyOnEmptyContext is
            // set.
            if (AssociatedObject.DataContext == null && !NotifyOnEmptyContext)
            {
                return;
            }

            // The command is optional; when it is unset or cannot execute, unloading does nothing.
            if (this.UnloadedCommand != null && this.UnloadedCommand.CanExecute(null))
            {
                this.UnloadedCommand.Execute(AssociatedObject.DataContext);
            }
        }

        /// <summary>
        /// The old context is treated as released and goes to UnloadedCommand.
        /// </summary>
        private void AssociatedObjectDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The first assignment, from null to a context, is skipped unless NotifyOnEmptyContext
            // is set.
            if (e.OldValue == null && !NotifyOnEmptyContext)
            {
                return;
            }

            // A context swap passes the previous context to the same command as an unload, so it
            // is handled as if its view had unloaded.
            if (this.UnloadedCommand != null && this.UnloadedCommand.CanExecute(e.OldValue))
            {
                this.UnloadedCommand.Execute(e.OldValue);
            }
        }
    }
}
