using System.ComponentModel;

namespace TalteNix.Notification
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged through its ChangeNotifierFactory.
    /// </summary>
    public class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotifyPropertyChangedBase"/> class; the
        /// factory is ready before a derived constructor body runs.
        /// </summary>
        public NotifyPropertyChangedBase()
        {
            ChangeNotifierFactory = new ChangeNotifierFactory(name => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name)));
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Creates the change notifiers of this object and raises its property changes.
        /// </summary>
        protected ChangeNotifierFactory ChangeNotifierFactory { get; }
    }

    /// <summary>
    /// A view model with no members of its own beyond change notification.
    /// </summary>
    public class GenericViewModel : NotifyPropertyChangedBase
    {
    }
}
