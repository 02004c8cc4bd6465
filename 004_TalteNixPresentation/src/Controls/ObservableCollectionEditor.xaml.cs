using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// Interaction logic for ObservableCollectionEditor.xaml
    /// </summary>
    public partial class ObservableCollectionEditor : UserControl
    {
        /// <summary>
        /// The AddCommand dependency property
        /// </summary>
        public static readonly DependencyProperty AddCommandProperty =
            DependencyProperty.Register(nameof(AddCommand), typeof(ICommand), typeof(ObservableCollectionEditor), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The PostRemoveCommand dependency property
        /// </summary>
        public static readonly DependencyProperty PostRemoveCommandProperty =
            DependencyProperty.Register(nameof(PostRemoveCommand), typeof(ICommand), typeof(ObservableCollectionEditor), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The Items dependency property
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register(nameof(Items), typeof(ObservableCollection<object>), typeof(ObservableCollectionEditor), new FrameworkPropertyMetadata(null));

        #region Dependency Accessors

        /// <summary>
        /// Gets or sets the add command.
        /// </summary>
        public ICommand AddCommand
        {
            get { return (ICommand)GetValue(AddCommandProperty); }
            set { SetValue(AddCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the post remove command.
        /// </summary>
        public ICommand PostRemoveCommand
        {
            get { return (ICommand)GetValue(PostRemoveCommandProperty); }
            set { SetValue(PostRemoveCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        public ObservableCollection<object> Items
        {
            get { return (ObservableCollection<object>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableCollectionEditor"/> class.
        /// </summary>
        public ObservableCollectionEditor()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Nothing happens until Items is bound. Adding is left to AddCommand, which runs with a
        /// null parameter and no CanExecute check.
        /// </summary>
        private void Add_Button_Click(object sender, RoutedEventArgs e)
        {
            if (Items != null)
            {
                AddCommand?.Execute(null);
            }
        }

        private void Remove_Button_Click(object sender, RoutedEventArgs e)
        {
            if (Items != null && List.SelectedItem != null)
            {
                // The item is removed before PostRemoveCommand runs, so the command sees the
                // collection without it.
                Items.Remove(List.SelectedItem);
                PostRemoveCommand?.Execute(null);
            }
        }
    }
}
