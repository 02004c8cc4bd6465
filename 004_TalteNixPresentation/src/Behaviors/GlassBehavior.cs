/*
 * Covers an element with a bitmap copy of the part of another visual that lies beneath it, with an
 * optional effect applied, drawn by an adorner on the element's adorner layer. Attaching and
 * changes to Visual or Effect all go through CreateAdorner. CreateAdorner builds the single
 * adorner once a layer exists, waiting for the element's Loaded event if there is none yet, and
 * then hands the adorner the current values. The adorner renders itself again on layout updates,
 * up to twenty queued passes before the dispatcher goes idle.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace TalteNix.Presentation.Behaviors
{
    /// <summary>
    /// Positions a glass effect on an element.
    /// </summary>
    public class GlassBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Used to define the element that is the source of blur.
        /// </summary>
        public static readonly DependencyProperty VisualProperty = DependencyProperty.Register("Visual", typeof(Visual), typeof(GlassBehavior), new PropertyMetadata(null, OnVisualChanged));
        /// <summary>
        /// Used to define the effect to use for the glass blur.
        /// </summary>
        public static readonly DependencyProperty EffectProperty = DependencyProperty.Register("Effect", typeof(Effect), typeof(GlassBehavior), new PropertyMetadata(null, OnEffectChanged));

        /// <summary>
        /// Gets or sets the effect to use for the glass blur.
        /// </summary>
        /// <value>The effect to use for the glass blur.</value>
        public Effect Effect
        {
            get
            {
                return (Effect)GetValue(EffectProperty);
            }
            set
            {
                SetValue(EffectProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the element that is the source of blur.
        /// </summary>
        /// <value>The element that is the source of blur.</value>
        public Visual Visual
        {
            get
            {
                return (Visual)GetValue(VisualProperty);
            }
            set
            {
                SetValue(VisualProperty, value);
            }
        }

        /// <summary>
        /// Both callbacks reuse CreateAdorner, which returns early until the behavior is attached
        /// and Visual is set, so setting Effect alone before Visual does nothing yet.
        /// </summary>
        private static void OnVisualChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as GlassBehavior).CreateAdorner();
        }

        private static void OnEffectChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as GlassBehavior).CreateAdorner();
        }

        /// <inheritdoc />
        protected override void OnAttached()
        {
            base.OnAttached();
            CreateAdorner();
        }

        /// <inheritdoc />
        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (adorner != null)
            {
                AdornerLayer.GetAdornerLayer(AssociatedObject).Remove(adorner);
            }
        }

        private void CreateAdorner()
        {
            if (AssociatedObject == null || Visual == null)
            {
                return;
            }

            if (adorner == null)
            {
                var layer = AdornerLayer.GetAdornerLayer(AssociatedObject);
                if (layer == null)
                {
                    // Not in a tree with an adorner layer yet; try again once the element loads.
                    AssociatedObject.Loaded -= OnAssociatedObjectLoaded;
                    // Removing the handler first keeps at most one Loaded handler when
                    // CreateAdorner runs several times before the element loads.
                    AssociatedObject.Loaded += OnAssociatedObjectLoaded;
                    return;
                }
                adorner = new GlassAdorner(AssociatedObject);
                layer.Add(adorner);
            }

            adorner.Target = Visual;
            adorner.Effect = Effect;
        }

        /// <summary>
        /// The handler unhooks itself so the deferred creation runs once per Loaded; if a layer is
        /// still missing, CreateAdorner subscribes again.
        /// </summary>
        private void OnAssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            ((FrameworkElement)sender).Loaded -= OnAssociatedObjectLoaded;
            CreateAdorner();
        }

        private GlassAdorner adorner;

        private class GlassAdorner : Adorner
        {
            private int renderpasses = 0;

            public Visual Target
            {
                get;
                set;
            }

            private int rendertolerance = 20;

            public GlassAdorner(UIElement adornedElement) : base(adornedElement)
            {
                (adornedElement as FrameworkElement).LayoutUpdated += (sender, args) =>
                {
                    // renderpasses counts InvalidateVisual calls queued at Render priority from
                    // LayoutUpdated, and only the first 20 (rendertolerance) since the last reset
                    // get queued; later layout updates are dropped until a render finishes and the
                    // idle-priority reset runs.
                    if (this.renderpasses < this.rendertolerance)
                    {
                        this.renderpasses++;
                        this.Dispatcher.BeginInvoke(new Action(InvalidateVisual), DispatcherPriority.Render);
                    }
                };
            }

            /// <inheritdoc />
            protected override void OnRender(DrawingContext drawingContext)
            {
                double dpi = 96;
                // Opacity stays 0 on every early return below, so the adorner shows nothing when
                // there is no target or the element has no size.
                Opacity = 0;
                FrameworkElement element = AdornedElement as FrameworkElement;
                if (element == null || Target == null)
                {
                    return;
                }

                var targetPoint = element.TransformToVisual(Target).Transform(new Point());
                double width = element.ActualWidth;
                double height = element.ActualHeight;
                // With dpi fixed at 96, the pixel size equals the size in device-independent
                // units, truncated: an ActualWidth of 100.7 gives 100 pixels.
                int pixelWidth = (int)(width * dpi / 96.0);
                int pixelHeight = (int)(height * dpi / 96.0);
                if (pixelWidth <= 0 || pixelHeight <= 0)
                {
                    return;
                }
                Rect bounds = new Rect(0, 0, element.ActualWidth, element.ActualHeight);

                var bmp = new RenderTargetBitmap(pixelWidth, pixelHeight, dpi, dpi, PixelFormats.Pbgra32);
                var dv = new DrawingVisual();

                using (var ctx = dv.RenderOpen())
                {
                    // targetPoint is the element's origin in Target's coordinates, so the Viewbox
                    // picks out the Target area under the element, e.g. (50, 30, 200, 100) for a
                    // 200 by 100 element at (50, 30), and Fill stretches that area over the
                    // drawing.
                    var vb = new VisualBrush(Target)
                    {
                        Viewbox = new Rect(targetPoint.X, targetPoint.Y, element.ActualWidth, element.ActualHeight),
                        ViewboxUnits = BrushMappingMode.Absolute,
                        Stretch = Stretch.Fill
                    };

                    ctx.DrawRectangle(vb, null, new Rect(new Point(), new Size(width, height)));
                }

                // The brush is rendered into a bitmap and drawn as an image, so the adorner shows
                // a still copy until the next render.
                bmp.Render(dv);
                drawingContext.DrawImage(bmp, bounds);
                Opacity = 1;
                // The counter goes back to zero only at ApplicationIdle, after pending render and
                // layout work, so new layout updates can then queue passes again.
                this.Dispatcher.BeginInvoke(new Action(() => { renderpasses = 0; }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }
    }
}
