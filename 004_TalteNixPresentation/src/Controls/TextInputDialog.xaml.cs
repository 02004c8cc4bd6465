using System.Windows;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// Interaction logic for TextInputDialog.xaml
    /// </summary>
    public partial class TextInputDialog : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TextInputDialog"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        public TextInputDialog(string title)
        {
            InitializeComponent();

            TitleText.Text = title;
        }

        /// <summary>
        /// Gets the output text.
        /// </summary>
        public string OutputText { get; private set; }

        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            // OutputText stays null unless OK is pressed. DialogResult is never set, so callers
            // should test OutputText rather than the ShowDialog result.
            OutputText = ResponseTextBox.Text;
            Close();
        }
    }
}
