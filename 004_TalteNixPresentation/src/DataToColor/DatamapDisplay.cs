/*
 * Shows a Datamap as an image that is rendered again at the control's current pixel size whenever
 * the bound Datamap is replaced, raises PropertyChanged, or the control is resized. The dependency
 * property's change callback moves the PropertyChanged subscription from the old value to the new
 * one, so only the current Datamap triggers redraws.
 */
using System.Windows;
using System.Windows.Controls;

using TalteNix.Colors;

namespace TalteNix.Presentation.DataToColor
{
    /// <summary>
    /// Interaction logic for DatamapDisplay.xaml
    /// </summary>
    public partial class DatamapDisplay : UserControl
    {
        public static readonly DependencyProperty DatamapProperty =
            DependencyProperty.Register("Datamap", typeof(Datamap), typeof(DatamapDisplay), new PropertyMetadata(null, DatamapChanged));

        private static void DatamapChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DatamapDisplay datamapDisplay)
            {
                // Unsubscribing here keeps a replaced Datamap from still redrawing this control; a
                // null value or one without change notification skips that step.
                if (e.OldValue is System.ComponentModel.INotifyPropertyChanged oldInter)
                {
                    oldInter.PropertyChanged -= datamapDisplay.DatamapPropertyChanged;
                }
                if (e.NewValue is System.ComponentModel.INotifyPropertyChanged newInter)
                {
                    newInter.PropertyChanged += datamapDisplay.DatamapPropertyChanged;
                }
                datamapDisplay.DatamapChanged();
            }
        }

        private void DatamapPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            DatamapChanged();
        }

        private void DatamapChanged()
        {
            // A null Datamap clears the image; the actual size is truncated to whole pixels, so a
            // control 120.7 wide renders 120 pixels.
            DatamapImage.Source = Datamap?.CreateImage(true, (int)ActualWidth, (int)ActualHeight);
        }

        public DatamapDisplay()
        {
            InitializeComponent();
            SizeChanged += DatamapDisplay_SizeChanged;
        }

        private void DatamapDisplay_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Sizes of 1 pixel or less are skipped rather than rendered.
            if (e.NewSize.Width > 1)
            {
                DatamapChanged();
            }
        }

        public Datamap Datamap
        {
            get { return (Datamap)GetValue(DatamapProperty); }
            set { SetValue(DatamapProperty, value); }
        }
    }
}
