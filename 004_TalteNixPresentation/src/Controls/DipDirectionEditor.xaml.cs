/*
 * A user control that holds a dip and a direction as bindable doubles, both defaulting to 0, plus
 * a static routed command. The command's Executed handler opens a modal advanced editor that
 * starts from these two values and copies the editor's values back once it closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// Interaction logic for DipDirectionEditor.xaml
    /// </summary>
    public partial class DipDirectionEditor : UserControl
    {
        public DipDirectionEditor()
        {
            InitializeComponent();
        }

        private static readonly RoutedUICommand popUpAdvancedDipDirectionEditorCommand =
            new RoutedUICommand("PopUp Advanced Dip Direction Editor",
                "PopUpAdvancedDipDirectionEditorCommand", typeof(DipDirectionEditor));

        public static readonly DependencyProperty DipProperty = DependencyProperty.Register("Dip",
            typeof(double), typeof(DipDirectionEditor), new FrameworkPropertyMetadata(0.0));
        public double Dip
        {
            get => (double)GetValue(DipProperty);
            set => SetValue(DipProperty, value);
        }

        public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register("Direction",
            typeof(double), typeof(DipDirectionEditor), new FrameworkPropertyMetadata(0.0));
        public double Direction
        {
            get => (double)GetValue(DirectionProperty);
            set => SetValue(DirectionProperty, value);
        }

        /// <summary>
        /// The command is exposed through a static property so markup can reference it; the control
        /// is its owner type.
        /// </summary>
        public static RoutedUICommand PopUpAdvancedDipDirectionEditorCommand => popUpAdvancedDipDirectionEditorCommand;

        /// <summary>
        /// The dialog is modal and blocks until closed. Its owner is whatever window contains this
        /// control. It starts from this control's Dip and Direction and hands them back when closed.
        /// </summary>
        private void PopUpAdvancedDipDirectionEditor_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var editor = new DipDirectionAdvancedEditor
            {
                Owner = Window.GetWindow(this),
                Dip = Dip,
                Direction = Direction
            };
            editor.ShowDialog();
            // The ShowDialog result is ignored, so both values are copied back however the dialog
            // was closed, including when nothing was changed.
            Dip = editor.Dip;
            Direction = editor.Direction;
        }
    }
}
