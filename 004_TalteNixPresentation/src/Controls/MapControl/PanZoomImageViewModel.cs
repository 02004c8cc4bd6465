/*
 * A view model for a zoomable, pannable image with markers on it, holding pan offsets, extents,
 * zoom, the image and a marker list as change-notifying state. Changing Scale sets every listed
 * marker's scale to the inverse of the zoom. Dragging moves the offsets by the drag converted to
 * image units. Marker selection is tracked both by SelectedMarker and by each marker's IsSelected
 * flag.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using TalteNix.Notification;
using System.Windows.Media;

namespace TalteNix.Presentation.Controls.MapControl
{
  public class PanZoomImageViewModel : GenericViewModel
  {
    private readonly ChangeNotifier<double> offsetX;
    private readonly ChangeNotifier<double> offsetY;
    private readonly ChangeNotifier<double> extentX;
    private readonly ChangeNotifier<double> extentY;
    private readonly ChangeNotifier<double> scale;
    private readonly ChangeNotifier<MapMarker> selectedMarker;
    private readonly ChangeNotifier<MapMarker> draggedMarker;
    private readonly ChangeNotifier<Point> lastMousePoint;
    private readonly ChangeNotifier<ImageSource> imageSource;
    private readonly ObservableCollection<MapMarker> markers;

    /// <summary>
    /// Starts at zoom 1 with no offset, no image and no markers.
    /// </summary>
    public PanZoomImageViewModel()
    {
      this.offsetX = this.ChangeNotifierFactory.Create(() => this.OffsetX, 0.0);
      this.offsetY = this.ChangeNotifierFactory.Create(() => this.OffsetY, 0.0);
      this.extentX = this.ChangeNotifierFactory.Create(() => this.ExtentX, 0.0);
      this.extentY = this.ChangeNotifierFactory.Create(() => this.ExtentY, 0.0);
      this.scale = this.ChangeNotifierFactory.Create(() => this.Scale, 1.0);
      this.selectedMarker = this.ChangeNotifierFactory.Create(() => this.SelectedMarker);
      this.draggedMarker = this.ChangeNotifierFactory.Create(() => this.DraggedMarker);
      this.lastMousePoint = this.ChangeNotifierFactory.Create(() => this.LastMousePoint);
      this.imageSource = this.ChangeNotifierFactory.Create(() => this.ImageSource);
      this.markers = new ObservableCollection<MapMarker>();
    }

    public ObservableCollection<MapMarker> Markers
    {
      get
      {
        return this.markers;
      }
    }

    public MapMarker SelectedMarker
    {
      get => this.selectedMarker.Value;
      set => this.selectedMarker.Set(value);
    }

    public MapMarker DraggedMarker
    {
      get => this.draggedMarker.Value;
      set => this.draggedMarker.Set(value);
    }

    public Point LastMousePoint
    {
      get => this.lastMousePoint.Value;
      set => this.lastMousePoint.Set(value);
    }

    public double OffsetX
    {
      get => this.offsetX.Value;
      set => this.offsetX.Set(value);
    }

    public double OffsetY
    {
      get => this.offsetY.Value;
      set => this.offsetY.Set(value);
    }

    public double ExtentX
    {
      get  => this.extentX.Value;
      set => this.extentX.Set(value);
    }

    public double ExtentY
    {
      get  => this.extentY.Value;
      set => this.extentY.Set(value);
    }

    public double Scale
    {
      get => this.scale.Value;
      set
      {
        this.scale.Set(value);
        // Example: zoom 2 gives each listed marker a scale of 0.5; a zoom of 0 gives Infinity,
        // since double division does not throw.
        foreach (MapMarker marker in this.Markers)
        {
          marker.Scale =  (1 / value);
         }
       }

  }
    public ImageSource ImageSource
    {
      get => this.imageSource.Value;
      set => this.imageSource.Set(value);
    }

    /// <summary>
    /// The vertical change is the first parameter.
    /// </summary>
    public void DragDelta(double verticalChange, double horizontalChange)
    {
      double relaxation = 1;
      // The drag is divided by Scale, so at zoom 2 a horizontal drag of 10 moves OffsetX by -5; a
      // relaxation of 1 leaves the delta unchanged.
      double deltaX = (horizontalChange / relaxation) / Scale;
      double deltaY = (verticalChange / relaxation) / Scale;

      OffsetX -= deltaX;
      OffsetY -= deltaY;
    }

    public void CenterImageOnPosition(double x, double y)
    {
      // Offsets are in scaled units here; for example, x 100 at zoom 2 sets OffsetX to 200.
      OffsetX = x * Scale;
      OffsetY = y * Scale;
    }

    public void AddMapMarker(double x, double y)
    {
      // The given point is used as both the pixel position and the coordinate, with an empty
      // coordinate system.
      this.markers.Add(new MapMarker(x, y, x, y, 1 / scale));
    }

    public void SelectMarker(MapMarker selected)
    {
      // All flags are cleared first, so at most the given marker stays flagged; passing null sets
      // SelectedMarker to null and leaves every marker unflagged.
      foreach (MapMarker marker in this.Markers)
      {
        marker.IsSelected = false;
      }

      this.SelectedMarker = selected;

      if (selected != null)
      {
        selected.IsSelected = true;
      }

    }

    public void DeselectMarker()
    {
      // Only the flags are cleared; SelectedMarker keeps its last value.
      foreach (MapMarker marker in this.Markers)
      {
        marker.IsSelected = false;
      }

    }

    private Point GetMapPositionFromScreen(double x, double y)
    {
      // A fraction of the zoomed image size: x 400 on an 800-wide image at zoom 2 gives 0.25.
      // ImageSource must be set, since it is dereferenced here.
      var relativeX = x / (this.ImageSource.Width * this.Scale);
      var relativeY = y / (this.ImageSource.Height * this.Scale);

      return new Point(relativeX, relativeY);
    }
  }
}
