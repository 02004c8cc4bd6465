/*
 * A change-notifying marker that keeps a pixel position, a map coordinate, a coordinate-system
 * label, a scale and a selection flag. PixelY and NegPixelY hold the same value with opposite
 * signs, and setting either one updates both.
 */
using TalteNix.Presentation;
using TalteNix.Notification;

namespace TalteNix.Presentation.Controls.MapControl
{
  public class MapMarker : GenericViewModel
  {
    private readonly ChangeNotifier<double> pixelX;
    private readonly ChangeNotifier<double> pixelY;
    private readonly ChangeNotifier<double> negPixelY;
    private readonly ChangeNotifier<double> coordinateX;
    private readonly ChangeNotifier<double> coordinateY;
    private readonly ChangeNotifier<double> scale;
    private readonly ChangeNotifier<bool> isSelected;
    private readonly ChangeNotifier<string> coordinateSystem;

    /// <summary>
    /// Scale defaults to 1; PanZoomImageViewModel's Scale setter later sets it to the inverse of
    /// the zoom.
    /// </summary>
    public MapMarker(double pixelX = 0, double pixelY = 0, double coordinateX = 0, double coordinateY = 0, double scale = 1, string coordinateSystem = "")
    {
      this.pixelX = this.ChangeNotifierFactory.Create(() => this.PixelX, pixelX);
      this.pixelY = this.ChangeNotifierFactory.Create(() => this.PixelY, pixelY);
      // Seeded with the negated Y so the pair agrees from the start; for example, pixelY 40 gives
      // NegPixelY -40.
      this.negPixelY = this.ChangeNotifierFactory.Create(() => this.NegPixelY, -1 * pixelY);
      this.coordinateX = this.ChangeNotifierFactory.Create(() => this.CoordinateX, coordinateX);
      this.coordinateY = this.ChangeNotifierFactory.Create(() => this.CoordinateY, coordinateY);
      this.coordinateSystem = this.ChangeNotifierFactory.Create(() => this.CoordinateSystem, coordinateSystem);
      this.scale = this.ChangeNotifierFactory.Create(() => this.Scale, scale);
      // Markers always start unselected.
      this.isSelected = this.ChangeNotifierFactory.Create(() => this.IsSelected, false);
    }

    public bool IsSelected
    {
      get => this.isSelected.Value;
      set => this.isSelected.Set(value);
    }

    public double Scale
    {
      get => this.scale.Value;
      set => this.scale.Set(value);
    }

    public double PixelX
    {
      get => this.pixelX.Value;
      set => this.pixelX.Set(value);
    }

    public double PixelY
    {
      get => this.pixelY.Value;
      set
      {
        this.pixelY.Set(value);
        // Writes the mirror through its notifier rather than through the NegPixelY property, so
        // the two setters do not call each other back and forth.
        this.negPixelY.Set(-1 * value);
      }
    }

    public double NegPixelY
    {
      get => this.negPixelY.Value;
      set
      {
        this.negPixelY.Set(value);
        // Example: setting NegPixelY to -25 stores PixelY 25.
        this.pixelY.Set(-1 * value);
      }
    }

    public double CoordinateX
    {
      get => this.coordinateX.Value;
      set => this.coordinateX.Set(value);
    }

    public double CoordinateY
    {
      get => this.coordinateY.Value;
      set => this.coordinateY.Set(value);
    }

    public string CoordinateSystem
    {
      get => this.coordinateSystem.Value;
      set => this.coordinateSystem.Set(value);
    }

    /// <summary>
    /// Only the pixel position moves; CoordinateX and CoordinateY keep their old values.
    /// </summary>
    public void MoveMarker(double newPixelX, double newPixelY)
    {
      this.PixelX = newPixelX;
      this.PixelY = newPixelY;
    }
  }
}
