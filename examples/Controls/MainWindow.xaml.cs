using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using TalteNix.Presentation.Controls;
using TalteNix.Presentation.Controls.Lookup;
using TalteNix.Presentation.DataToColor;
using TalteNix.Wpf.Light.Mvvm;

namespace Controls
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// A window that never sets Day reads Monday.
        /// </summary>
        public static readonly DependencyProperty DayProperty =
            DependencyProperty.Register(nameof(Day), typeof(DayOfWeek), typeof(MainWindow), new PropertyMetadata(DayOfWeek.Monday));

        public MainWindow()
        {
            InitializeComponent();

            // The lookup searches the day names; choosing one shows its name in the box.
            var lookup = new LookupViewModel<string>
            {
                SearchFunction = (sender, text) => Enum.GetNames(typeof(DayOfWeek))
                    .Where(day => day.StartsWith(text?.Trim() ?? string.Empty, StringComparison.OrdinalIgnoreCase)),
                GetItemSelectedTextFunction = (sender, day) => day,
            };
            // Blank or null text trims to empty, and every name starts with it, so all seven days
            // are offered.
            lookupBox.ViewModel = lookup;

            // The editor and the display share one colour scale, so edits show in the display.
            var datamap = Datamap.CreateDatamap(0, 100, false, true);
            datamap.ResetToDefault();
            datamapEditor.Datamap = datamap;
            datamapDisplay.Datamap = datamap;

            var items = new ObservableCollection<object> { "first" };
            collectionEditor.Items = items;
            // The label uses the count at click time: with only "first" present, the first click
            // adds "item 2".
            collectionEditor.AddCommand = Command.CreateSync(() => items.Add($"item {items.Count + 1}"));
        }

        public DayOfWeek Day
        {
            get => (DayOfWeek)GetValue(DayProperty);
            set => SetValue(DayProperty, value);
        }

        private void AskButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new TextInputDialog("Your name?") { Owner = this };
            // ShowDialog returns bool?; only an explicit true, not cancel or close, sets the
            // title.
            if (dialog.ShowDialog() == true)
            {
                Title = dialog.OutputText;
            }
        }
    }
}
