// Stand-in for SkiaSharp.Views.Desktop's SKPaintSurfaceEventArgs (the SkiaSharp.Views.WPF package is
// not served): the surface that SKElement hands to its PaintSurface handlers.
using System;

namespace SkiaSharp.Views.Desktop
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface)
        {
            Surface = surface;
        }

        public SKSurface Surface { get; }
    }
}
