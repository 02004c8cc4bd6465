using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Text.RegularExpressions;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// Interaction logic for MultiFileControl.xaml
    /// </summary>
    public partial class MultiFileControl : UserControl
    {
        /// <summary>
        /// Identifies the <see cref="PreviewDropCommand"/> dependency property
        /// </summary>
        public static readonly DependencyProperty PreviewDropCommandProperty =
            DependencyProperty.Register(
                nameof(PreviewDropCommand),
                typeof(ICommand),
                typeof(MultiFileControl),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The Files dependency property
        /// </summary>
        public static readonly DependencyProperty FilesProperty =
            DependencyProperty.Register(nameof(Files), typeof(ObservableCollection<string>), typeof(MultiFileControl), new FrameworkPropertyMetadata(new ObservableCollection<string>()));

        /// <summary>
        /// The IsEnabled dependency property
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register(nameof(IsEnabled), typeof(bool), typeof(MultiFileControl), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// The DefaultExtension dependency property
        /// </summary>
        public static readonly DependencyProperty DefaultExtensionProperty =
            DependencyProperty.Register(nameof(DefaultExtension), typeof(string), typeof(MultiFileControl), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// The Filter dependency property
        /// </summary>
        public static readonly DependencyProperty FilterProperty =
            DependencyProperty.Register(nameof(Filter), typeof(string), typeof(MultiFileControl), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// The InitialDirectory dependency property
        /// </summary>
        public static readonly DependencyProperty InitialDirectoryProperty =
            DependencyProperty.Register(nameof(InitialDirectory), typeof(string), typeof(MultiFileControl), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// Allows you to set whether you want to allow duplicate files in the list control or not.
        /// Set to true if you don't care, and false if you don't want duplicates. Default is set to true.
        /// </summary>
        public static readonly DependencyProperty AllowDuplicatesProperty =
            DependencyProperty.Register(nameof(AllowDuplicates), typeof(bool), typeof(MultiFileControl), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiFileControl" /> class.
        /// </summary>
        public MultiFileControl()
        {
            InitializeComponent();
            SetValue(FilesProperty, new ObservableCollection<string>());
        }

        #region Dependency Accessors

        /// <summary>
        /// Gets or sets the preview drop command.
        /// </summary>
        /// <value>
        /// The preview drop command.
        /// </value>
        public ICommand PreviewDropCommand
        {
            get => (ICommand)GetValue(PreviewDropCommandProperty);
            set => SetValue(PreviewDropCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow duplicates].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [allow duplicates]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowDuplicates
        {
            // Duplicate checks use Contains, an exact case-sensitive string match, so the same
            // file spelled differently counts as a separate entry.
            get => (bool)GetValue(AllowDuplicatesProperty);
            set => SetValue(AllowDuplicatesProperty, value);
        }

        /// <summary>
        /// Gets or sets the files.
        /// </summary>
        /// <value>
        /// The files.
        /// </value>
        public ObservableCollection<string> Files
        {
            get => (ObservableCollection<string>)GetValue(FilesProperty);
            set => SetValue(FilesProperty, value);
        }

        /// <summary>
        /// Gets or sets the default extension.
        /// </summary>
        /// <value>
        /// The default extension.
        /// </value>
        public string DefaultExtension
        {
            get => (string)GetValue(DefaultExtensionProperty);
            set => SetValue(DefaultExtensionProperty, value);
        }

        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        /// <value>
        /// The filter.
        /// </value>
        public string Filter
        {
            get => (string)GetValue(FilterProperty);
            set => SetValue(FilterProperty, value);
        }

        /// <summary>
        /// Gets or sets the initial directory.
        /// </summary>
        /// <value>
        /// The initial directory.
        /// </value>
        public string InitialDirectory
        {
            get => (string)GetValue(InitialDirectoryProperty);
            set => SetValue(InitialDirectoryProperty, value);
        }

        #endregion

        #region Button Actions

        /// <summary>
        /// Adds the chosen file, then every following file of its numbered sequence that exists in
        /// the same folder.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog
            {
                Filter = Filter,
                DefaultExt = DefaultExtension,
                InitialDirectory = InitialDirectory,
            };

            if (openFileDialog.ShowDialog() == true)
            {
                if (!String.IsNullOrEmpty(openFileDialog.FileName))
                {
                    // Add File
                    if (!Files.Contains(openFileDialog.FileName) || AllowDuplicates)
                    {
                        Files.Add(openFileDialog.FileName);
                    }

                    string name = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                    string dir = Path.GetDirectoryName(openFileDialog.FileName);
                    string ext = Path.GetExtension(openFileDialog.FileName);

                    // Only the first run of digits in the file name is taken as the sequence
                    // number; the folder and extension are not searched.
                    var match = Regex.Match(name, @"\d+");

                    if (match != Match.Empty)
                    {
                        // A digit run too large for Int32 throws OverflowException here.
                        var num = Convert.ToInt32(match.Value);
                        var size = match.Value.Length;

                        // Example: "scan007.tif" gives num 7, size 3 and format "D3", so the next
                        // name is "scan008.tif". D pads to at least that width, so 999 is followed
                        // by 1000.
                        var numfmt = "D" + Convert.ToString(size);
                        var prefix = name.Substring(0, match.Index);
                        var tail = name.Substring(match.Index + match.Length);

                        num++;

                        var next = dir + "\\" + prefix + num.ToString(numfmt) + tail + ext;

                        // The scan stops at the first missing number, so files after a gap are not
                        // added. An existing entry is skipped when duplicates are disallowed, but
                        // the scan carries on past it.
                        while (File.Exists(next))
                        {
                            if (!Files.Contains(next) || AllowDuplicates)
                            {
                                Files.Add(next);
                            }

                            num++;
                            next = dir + "\\" + prefix + num.ToString(numfmt) + tail + ext;
                        }
                    }
                }
            }
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (FilesListBox.SelectedItem != null)
            {
                int index = Files.IndexOf((string)FilesListBox.SelectedItem);
                Files.RemoveAt(index);

                if (!Files.Any())
                {
                    FilesListBox.SelectedItem = null;
                    return;
                }

                // The index is kept so that the item which moved into the gap becomes selected. If
                // the last item was removed, the new last one is selected instead; with three
                // items, removing index 2 leaves two and selects index 1.
                if (Files.Count() >= (index + 1))
                {
                    FilesListBox.SelectedIndex = index;
                }
                else
                {
                    FilesListBox.SelectedIndex = Files.Count - 1;
                }
            }
        }

        /// <summary>
        /// Replaces the selected entry with a newly chosen file in the same position. Sequence
        /// files are not picked up here.
        /// </summary>
        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            if (FilesListBox.SelectedItem != null)
            {
                var openFileDialog = new OpenFileDialog
                {
                    Filter = Filter,
                    DefaultExt = DefaultExtension,
                    InitialDirectory = InitialDirectory,
                };

                if (openFileDialog.ShowDialog() == true)
                {
                    if (!String.IsNullOrEmpty(openFileDialog.FileName))
                    {
                        if (!Files.Contains(openFileDialog.FileName) || AllowDuplicates)
                        {
                            int index = Files.IndexOf((string)FilesListBox.SelectedItem);
                            // Insert comes before Remove so the new path takes the old slot. The
                            // old entry shifts to index+1 and is then removed, leaving the new one
                            // at index.
                            Files.Insert(index, openFileDialog.FileName);
                            Files.Remove((string)FilesListBox.SelectedItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handle double clicking on an item.  This uses the same logic as EditButton_Click, but is initiated by double-clicking on the item rather than clicking on a button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FilesListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //  Find the item that's double-clicked on.  Don't use e.OriginalSource with something like e.OriginalSource as ListBoxItem, because that will also catch Image and Text controls.
            int index = -1;
            // ContainerFromIndex returns null for items whose container has not been generated, so
            // only realized items are hit-tested.
            for (int i = 0; i < Files.Count; i++)
            {
                ListBoxItem lbi = FilesListBox.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (lbi != null)
                {
                    // The pointer position is taken relative to each item, so only the item under
                    // the pointer matches.
                    if (VisualTreeHelper.GetDescendantBounds(lbi).Contains(e.GetPosition(lbi)))
                    {
                        index = i;
                        break;
                    }
                }
            }

            //  Perform the edit operation, if applicable.
            if (index != -1)
            {
                // The path is read before the dialog opens, so Remove targets the entry that was
                // clicked.
                string originalValue = Files[index];

                var openFileDialog = new OpenFileDialog
                {
                    Filter = Filter,
                    DefaultExt = DefaultExtension,
                    InitialDirectory = InitialDirectory,
                };

                if (openFileDialog.ShowDialog() == true)
                {
                    if (!string.IsNullOrEmpty(openFileDialog.FileName))
                    {
                        if (!Files.Contains(openFileDialog.FileName) || AllowDuplicates)
                        {
                            Files.Insert(index, openFileDialog.FileName);
                            Files.Remove(originalValue);
                        }
                    }
                }
            }
        }

        private void MoveUpButton_Click(object sender, RoutedEventArgs e)
        {
            if (FilesListBox.SelectedItem != null)
            {
                int index = Files.IndexOf((string)FilesListBox.SelectedItem);

                // The first item cannot move further up.
                if (index != 0)
                {
                    Files.Move(index, index - 1);
                    // Reselects the moved item at its new position.
                    FilesListBox.SelectedIndex = index - 1;
                }
            }
        }

        private void MoveDownButton_Click(object sender, RoutedEventArgs e)
        {
            if (FilesListBox.SelectedItem != null)
            {
                int index = Files.IndexOf((string)FilesListBox.SelectedItem);

                // The last item cannot move further down.
                if (index != Files.Count() - 1)
                {
                    Files.Move(index, index + 1);
                    FilesListBox.SelectedIndex = index + 1;
                }
            }
        }

        #endregion
    }
}
