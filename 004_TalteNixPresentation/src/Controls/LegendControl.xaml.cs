/*
 * Draws a colour-scale legend into a SkiaSharp element and takes all of its settings from WPF
 * dependency properties. Almost every property is registered with AffectsRender, so a change makes
 * WPF call OnRender, which invalidates SkiaElement. SkiaElement's paint handler then builds a new
 * LegendBuilder from the current property values and gets a scale and labels from it. It replaces
 * the scale's tick positions with LabelPositions, renders the legend and draws a dashed crosshair
 * through the canvas centre. Flip and Orientation also raise PropertyChanged for the computed
 * DatamapRotate value, and the paint handler keeps no state between frames.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TalteNix.Colors;
using TalteNix.Presentation.DataToColor;
using TalteNix.Presentation.Legend;
using SkiaSharp;
using SkiaSharp.Views.Desktop;


namespace TalteNix.Presentation.Controls
{
    /// <summary>
    /// Interaction logic for LegendControl.xaml
    /// </summary>
    public partial class LegendControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The default Datamap is built once, when the class is initialised, and is shared by every
        /// instance as its metadata default; the constructor gives each instance its own local
        /// value. Because of AffectsRender, assigning a new Datamap goes through OnRender and so
        /// repaints the Skia element.
        /// </summary>
        public static readonly DependencyProperty DatamapProperty =
            DependencyProperty.Register(
                "Datamap",
                typeof(Datamap),
                typeof(LegendControl),
                new FrameworkPropertyMetadata(Datamap.CreateDatamap(0, 1, false, perceptualColorspace: false),
                    FrameworkPropertyMetadataOptions.AffectsRender)
            );


        /// <summary>
        /// A reference-type default like this ObservableCollection is one object shared by every
        /// instance without a local value, which is why the constructor assigns fresh collections
        /// before adding items. Replacing the collection triggers a repaint through AffectsRender.
        /// Adding or removing items raises no property change here, so in-place edits appear only
        /// at the next repaint caused by something else.
        /// </summary>
        public static readonly DependencyProperty LabelsProperty =
            DependencyProperty.Register(
                "Labels",
                typeof(ObservableCollection<string>),
                typeof(LegendControl),
                new FrameworkPropertyMetadata(new ObservableCollection<string>(),
                    FrameworkPropertyMetadataOptions.AffectsRender)
            );

        /// <summary>
        /// On each paint these values are copied into the gradient scale's TickPositions, replacing
        /// whatever positions the builder computed for that scale.
        /// </summary>
        public static readonly DependencyProperty LabelPositionsProperty =
            DependencyProperty.Register(
                "LabelPositions",
                typeof(ObservableCollection<float>),
                typeof(LegendControl),
                new FrameworkPropertyMetadata(new ObservableCollection<float>(),
                    FrameworkPropertyMetadataOptions.AffectsRender)
            );

        /// <summary>
        /// Defaults to null, and the value is handed to LegendBuilder.Title unchanged on every
        /// paint.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(
                "Title",
                typeof(string),
                typeof(LegendControl),
                new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsRender)
            );
        /// <summary>
        /// Passed to the builder as TitleSize; the default of 0.075 is one and a half times the
        /// label default of 0.05.
        /// </summary>
        public static readonly DependencyProperty TitleSizeFractionProperty =
            DependencyProperty.Register(
                "TitleSizeFraction",
                typeof(float),
                typeof(LegendControl),
                new FrameworkPropertyMetadata(0.075f,
                    FrameworkPropertyMetadataOptions.AffectsRender)
            );

        public static readonly DependencyProperty LabelSizeFractionProperty =
            DependencyProperty.Register(
                "LabelSizeFraction",
                typeof(float),
                typeof(LegendControl),
                new FrameworkPropertyMetadata(0.05f,
                    FrameworkPropertyMetadataOptions.AffectsRender)
            );

        /// <summary>
        /// Besides the repaint, a change runs StaticOrientationChanged. DatamapRotate depends on
        /// Flip and, as a plain computed property, has no change notification of its own.
        /// </summary>
        public static readonly DependencyProperty FlipProperty =
            DependencyProperty.Register(nameof(Flip), typeof(bool), typeof(LegendControl),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    StaticOrientationChanged));

        /// <summary>
        /// Converted to the builder's Side by a switch in the paint handler; the Right default
        /// matches that switch's fallback branch.
        /// </summary>
        public static readonly DependencyProperty LabelDockProperty =
            DependencyProperty.Register(nameof(LabelDock), typeof(Dock), typeof(LegendControl),
                new FrameworkPropertyMetadata(Dock.Right,
                    FrameworkPropertyMetadataOptions.AffectsRender)
            );

        /// <summary>
        /// Mapped to Side the same way as LabelDock; the Top default matches the fallback used for
        /// the title.
        /// </summary>
        public static readonly DependencyProperty TitleDockProperty =
            DependencyProperty.Register(nameof(TitleDock), typeof(Dock), typeof(LegendControl),
                new FrameworkPropertyMetadata(Dock.Top,
                    FrameworkPropertyMetadataOptions.AffectsRender)
            );

        /// <summary>
        /// Shares StaticOrientationChanged with Flip, because DatamapRotate adds its 90 only for
        /// Vertical; the value is also passed straight to builder.Orientation.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(nameof(Orientation), typeof(Orientation), typeof(LegendControl),
                new FrameworkPropertyMetadata(Orientation.Vertical,
                    FrameworkPropertyMetadataOptions.AffectsRender, StaticOrientationChanged));

        /// <summary>
        /// Stored as a double for WPF binding and narrowed to float when it is copied to the
        /// builder.
        /// </summary>
        public static readonly DependencyProperty LabelAngleProperty =
            DependencyProperty.Register(nameof(LabelAngle),
                typeof(double), typeof(LegendControl),
                new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Only the family name string is passed on, as builder.TitleFontName; the control does no
        /// font lookup of its own.
        /// </summary>
        public static readonly DependencyProperty TitleFontNameProperty =
            DependencyProperty.Register("TitleFontName",
                typeof(string), typeof(LegendControl),
                new FrameworkPropertyMetadata("JetBrains Mono",
                    FrameworkPropertyMetadataOptions.AffectsRender
                ));

        /// <summary>
        /// The paint handler turns this into a HorizontalAlignment, and Justify, which has no
        /// counterpart there, is drawn as Center.
        /// </summary>
        public static readonly DependencyProperty LabelTextAlignmentProperty =
            DependencyProperty.Register("LabelTextAlignment",
                typeof(TextAlignment), typeof(LegendControl),
                new FrameworkPropertyMetadata(TextAlignment.Left,
                    FrameworkPropertyMetadataOptions.AffectsRender
                ));

        /// <summary>
        /// Passed as builder.TitleXOffset; its default of 0.02 differs from TitleYOffset, whose
        /// default is 0.
        /// </summary>
        public static readonly DependencyProperty TitleXOffsetProperty =
            DependencyProperty.Register("TitleXOffset", typeof(float), typeof(LegendControl),
                new FrameworkPropertyMetadata(0.02f,
                    FrameworkPropertyMetadataOptions.AffectsRender
                ));

        /// <summary>
        /// Used only as the builder's LabelXOffset. Labels have no separate Y offset, unlike the
        /// title, which has both TitleXOffset and TitleYOffset.
        /// </summary>
        public static readonly DependencyProperty LabelOffsetProperty =
            DependencyProperty.Register("LabelOffset", typeof(float), typeof(LegendControl),
                new FrameworkPropertyMetadata(0.02f,
                    FrameworkPropertyMetadataOptions.AffectsRender
                ));

        /// <summary>
        /// Unlike the horizontal label alignment, this value is copied to builder.LabelVertAlign
        /// without any mapping.
        /// </summary>
        public static readonly DependencyProperty LabelValueAlignmentProperty =
            DependencyProperty.Register("LabelValueAlignment",
                typeof(VerticalAlignment), typeof(LegendControl),
                new FrameworkPropertyMetadata(VerticalAlignment.Top,
                    FrameworkPropertyMetadataOptions.AffectsRender
                ));

        public static readonly DependencyProperty LabelFontNameProperty =
            DependencyProperty.Register("LabelFontName",
                typeof(string), typeof(LegendControl),
                new FrameworkPropertyMetadata("JetBrains Mono",
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// In HSV, a saturation of 0 gives grey whatever the hue, and a value of 0.7 makes it a
        /// light grey. This single instance is the shared default for all controls, so change a
        /// colour by assigning a new ColorViewModel, not by editing the default's fields.
        /// </summary>
        public static readonly DependencyProperty LabelColorProperty =
            DependencyProperty.Register("LabelColor",
                typeof(ColorViewModel), typeof(LegendControl),
                new FrameworkPropertyMetadata(new ColorViewModel() { Saturation = 0, Value = 0.7 },
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Same shared grey default as LabelColor, and it is converted from HSV to RGB on every
        /// paint.
        /// </summary>
        public static readonly DependencyProperty TitleColorProperty =
            DependencyProperty.Register("TitleColor",
                typeof(ColorViewModel), typeof(LegendControl),
                new FrameworkPropertyMetadata(new ColorViewModel() { Saturation = 0, Value = 0.7 },
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Passed to the builder as AspectRatio on each paint.
        /// </summary>
        public static readonly DependencyProperty BarAspectRatioProperty =
            DependencyProperty.Register("BarAspectRatio", typeof(float), typeof(LegendControl),
                new FrameworkPropertyMetadata((float)0.1,
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    StaticOnSizeChanged));

        /// <summary>
        /// These four switches reach the builder under other names: DrawTicks becomes ShowTicks,
        /// DrawOutline becomes ShowBoundary and DrawScale becomes ShowScale, while DrawLabels keeps
        /// its name.
        /// </summary>
        public static readonly DependencyProperty DrawTicksProperty =
            DependencyProperty.Register("DrawTicks", typeof(bool), typeof(LegendControl),
                new FrameworkPropertyMetadata(true,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DrawOutlineProperty =
            DependencyProperty.Register("DrawOutline", typeof(bool), typeof(LegendControl),
                new FrameworkPropertyMetadata(true,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DrawScaleProperty =
            DependencyProperty.Register("DrawScale", typeof(bool), typeof(LegendControl),
                new FrameworkPropertyMetadata(true,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DrawLabelsProperty =
            DependencyProperty.Register("DrawLabels", typeof(bool), typeof(LegendControl),
                new FrameworkPropertyMetadata(true,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// After conversion to RGB this colour is used for the outline and is also copied to the
        /// builder's TickColor, so ticks always match the boundary.
        /// </summary>
        public static readonly DependencyProperty BoundaryColorProperty =
            DependencyProperty.Register("BoundaryColor",
                typeof(ColorViewModel), typeof(LegendControl),
                new FrameworkPropertyMetadata(new ColorViewModel() { Saturation = 0, Value = 0.7 },
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// One thickness serves both settings: the paint handler assigns it to BoundaryThickness
        /// and to TickThickness.
        /// </summary>
        public static readonly DependencyProperty BoundaryThicknessProperty =
            DependencyProperty.Register("BoundaryThickness", typeof(float), typeof(LegendControl),
                new FrameworkPropertyMetadata((float)0.005,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ScaleSizeProperty =
            DependencyProperty.Register("ScaleSize", typeof(float), typeof(LegendControl),
                new FrameworkPropertyMetadata((float)0.8, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// LegendHPos and LegendVPos become the builder's HorizontalPosition and VerticalPosition,
        /// and AnchorPosition is passed alongside them.
        /// </summary>
        public static readonly DependencyProperty LegendHPosProperty =
            DependencyProperty.Register("LegendHPos", typeof(double), typeof(LegendControl),
                new FrameworkPropertyMetadata(0.05, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty LegendVPosProperty =
            DependencyProperty.Register("LegendVPos", typeof(double), typeof(LegendControl),
                new FrameworkPropertyMetadata(0.05, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// LabelMin and LabelMax are copied unchanged to the builder properties of the same names.
        /// </summary>
        public static readonly DependencyProperty LabelMinProperty =
            DependencyProperty.Register("LabelMin", typeof(bool), typeof(LegendControl),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty LabelMaxProperty =
            DependencyProperty.Register("LabelMax", typeof(bool), typeof(LegendControl),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// This integer is passed unchanged to builder.AnchorPosition; the control itself does not
        /// interpret it.
        /// </summary>
        public static readonly DependencyProperty AnchorPositionProperty =
            DependencyProperty.Register("AnchorPosition", typeof(int), typeof(LegendControl),
                new FrameworkPropertyMetadata(3, FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// Unlike the other properties, the two title alignments use plain PropertyMetadata without
        /// AffectsRender. Setting them does not by itself invalidate the control, and the new value
        /// is read at the next paint caused by something else.
        /// </summary>
        public static readonly DependencyProperty TitleHorizontalAlignmentProperty =
            DependencyProperty.Register(nameof(TitleHorizontalAlignment),
                typeof(HorizontalAlignment), typeof(LegendControl),
                new PropertyMetadata(HorizontalAlignment.Left));

        public static readonly DependencyProperty TitleVerticalAlignmentProperty =
            DependencyProperty.Register(nameof(TitleVerticalAlignment),
                typeof(VerticalAlignment), typeof(LegendControl),
                new PropertyMetadata(VerticalAlignment.Top));

        /// <summary>
        /// Defaults to 0 and is passed as builder.TitleYOffset.
        /// </summary>
        public static readonly DependencyProperty TitleYOffsetProperty =
            DependencyProperty.Register(nameof(TitleYOffset), typeof(float), typeof(LegendControl),
                new FrameworkPropertyMetadata((float)0, FrameworkPropertyMetadataOptions.AffectsRender));

        private readonly Legend.Legend _legend = new Legend.Legend();


        public event PropertyChangedEventHandler? PropertyChanged;

        public LegendControl()
        {
            // OnSizeChanged is not used for anything now
            InitializeComponent();

            // This local value replaces the shared metadata default for this instance. The call
            // differs from the default only in its last argument, perceptualColorspace, which is true
            // here and false there.
            var datamap = Datamap.CreateDatamap(0, 1, false, true);


            // A local value set here takes precedence over the shared metadata default for this
            // instance only.
            Datamap = datamap;

            SizeChanged += OnSizeChanged;

            // Fresh collections are needed before the Add calls, otherwise the sample items would
            // go into the metadata defaults that every other LegendControl shares.
            Labels = new ObservableCollection<string>();
            LabelPositions = new ObservableCollection<float>();

            // Sample content that stays in place until a caller assigns its own collections.
            Labels.Add("One");
            Labels.Add("Two");
            Labels.Add("Three is long");

            // Fractions listed in the same order as the three sample labels above: 0, then 0.33,
            // then 1.0.
            LabelPositions.Add(0.0f);
            LabelPositions.Add(0.33f);
            LabelPositions.Add(1.0f);
        }

        public bool LabelMin
        {
            get => (bool)GetValue(LabelMinProperty);
            set => SetValue(LabelMinProperty, value);
        }
        public bool LabelMax
        {
            get => (bool)GetValue(LabelMaxProperty);
            set => SetValue(LabelMaxProperty, value);
        }


        // Actual up/down
        public bool Flip
        {
            get => (bool)GetValue(FlipProperty);
            set => SetValue(FlipProperty, value);
        }

        public bool DrawTicks
        {
            get => (bool)GetValue(DrawTicksProperty);
            set => SetValue(DrawTicksProperty, value);
        }

        public bool DrawOutline
        {
            get => (bool)GetValue(DrawOutlineProperty);
            set => SetValue(DrawOutlineProperty, value);
        }

        public bool DrawScale
        {
            get => (bool)GetValue(DrawScaleProperty);
            set => SetValue(DrawScaleProperty, value);
        }

        public bool DrawLabels
        {
            get => (bool)GetValue(DrawLabelsProperty);
            set => SetValue(DrawLabelsProperty, value);
        }

        public ColorViewModel TitleColor
        {
            get => (ColorViewModel)GetValue(TitleColorProperty);
            set => SetValue(TitleColorProperty, value);
        }

        public ColorViewModel LabelColor
        {
            get => (ColorViewModel)GetValue(LabelColorProperty);
            set => SetValue(LabelColorProperty, value);
        }

        public ColorViewModel BoundaryColor
        {
            get => (ColorViewModel)GetValue(BoundaryColorProperty);
            set => SetValue(BoundaryColorProperty, value);
        }

        /// <summary>
        /// Sets the datmap datatype.
        /// </summary>
        /// <value>Class member in DataToColor</value>
        public Datamap Datamap
        {
            get => (Datamap)GetValue(DatamapProperty);
            set => SetValue(DatamapProperty, value);
        }


        public Dock LabelDock
        {
            get => (Dock)GetValue(LabelDockProperty);
            set => SetValue(LabelDockProperty, value);
        }
        public Dock TitleDock
        {
            get => (Dock)GetValue(TitleDockProperty);
            set => SetValue(TitleDockProperty, value);
        }

        public double LegendHPos
        {
            get => (double)GetValue(LegendHPosProperty);
            set => SetValue(LegendHPosProperty, value);
        }
        public double LegendVPos
        {
            get => (double)GetValue(LegendVPosProperty);
            set => SetValue(LegendVPosProperty, value);
        }

        public double LabelAngle
        {
            get => (double)GetValue(LabelAngleProperty);
            set => SetValue(LabelAngleProperty, value);
        }

        /// <summary>
        /// The result is the sum of two independent terms: 90 when vertical and 180 when flipped.
        /// Vertical and flipped gives 270, horizontal and flipped gives 180, vertical alone gives
        /// 90 and horizontal alone gives 0. The value is recomputed on every read and announced
        /// through PropertyChanged when Flip or Orientation changes.
        /// </summary>
        public double DatamapRotate
        {
            get
            {
                double result = 0;
                if (Orientation == Orientation.Vertical)
                {
                    result += 90;
                }
                if (Flip)
                {
                    result += 180;
                }

                return result;
            }
        }

        public float BoundaryThickness
        {
            get => (float)GetValue(BoundaryThicknessProperty);
            set => SetValue(BoundaryThicknessProperty, value);
        }

        public float ScaleSize
        {
            get => (float)GetValue(ScaleSizeProperty);
            set => SetValue(ScaleSizeProperty, value );
        }
        public float BarAspectRatio
        {
            get => (float)GetValue(BarAspectRatioProperty);
            set => SetValue(BarAspectRatioProperty, value );
        }


        public float LabelOffset
        {
            get => (float)GetValue(LabelOffsetProperty);
            set => SetValue(LabelOffsetProperty, value );
        }


        public float TitleXOffset
        {
            get => (float)GetValue(TitleXOffsetProperty);
            set => SetValue(TitleXOffsetProperty, value );
        }
        public float TitleSizeFraction
        {
            get => (float)GetValue(TitleSizeFractionProperty);
            set => SetValue(TitleSizeFractionProperty, value );
        }
        public float LabelSizeFraction
        {
            get => (float)GetValue(LabelSizeFractionProperty);
            set => SetValue(LabelSizeFractionProperty, value );
        }

        // These are getters
        public float MinLegendX { get; private set; }

        public float MaxLegendX { get; private set; }

        public float MinLegendY { get; private set; }

        public float MaxLegendY { get; private set; }

        public float TitleYOffset
        {
            get => (float)GetValue(TitleYOffsetProperty);
            set => SetValue(TitleYOffsetProperty, value );
        }

        public HorizontalAlignment TitleHorizontalAlignment
        {
            get => (HorizontalAlignment)GetValue(TitleHorizontalAlignmentProperty);
            set => SetValue(TitleHorizontalAlignmentProperty, value);
        }

        public VerticalAlignment TitleVerticalAlignment
        {
            get => (VerticalAlignment)GetValue(TitleVerticalAlignmentProperty);
            set => SetValue(TitleVerticalAlignmentProperty, value);
        }
        
        public int AnchorPosition
        {
            get => (int)GetValue(AnchorPositionProperty);
            set => SetValue(AnchorPositionProperty, value);
        }

        // Each position for the labels on the scale
        public ObservableCollection<float> LabelPositions
        {
            get => (ObservableCollection<float>)GetValue(LabelPositionsProperty);
            set => SetValue(LabelPositionsProperty, value);
        }

        // Each label for the positions on the scale
        public ObservableCollection<string> Labels
        {
            get => (ObservableCollection<string>)GetValue(LabelsProperty);
            set => SetValue(LabelsProperty, value);
        }

        /// <summary>
        /// Orientation, vertical or horizontal.
        /// </summary>
        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public string LabelFontName
        {
            get => (string)GetValue(LabelFontNameProperty);
            set => SetValue(LabelFontNameProperty, value);
        }
        public string TitleFontName
        {
            get => (string)GetValue(TitleFontNameProperty);
            set => SetValue(TitleFontNameProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public TextAlignment LabelTextAlignment
        {
            get => (TextAlignment)GetValue(LabelTextAlignmentProperty);
            set => SetValue(LabelTextAlignmentProperty, value);
        }

        public VerticalAlignment LabelValueAlignment
        {
            get => (VerticalAlignment)GetValue(LabelValueAlignmentProperty);
            set => SetValue(LabelValueAlignmentProperty, value);
        }


        /// <summary>
        /// WPF calls this for every AffectsRender change. The control draws nothing into
        /// drawingContext itself; it only invalidates SkiaElement, whose PaintSurface handler does
        /// all the drawing from the current property values.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            SkiaElement.InvalidateVisual();
            base.OnRender(drawingContext);
        }

        private static void StaticOnSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LegendControl self)
                self.OnSizeChanged(null, null);
        }

        private void OnSizeChanged(object? sender, SizeChangedEventArgs? e)
        {
        }
        /// <summary>
        /// Static callback shared by Flip and Orientation; the pattern match passes on only objects
        /// that really are a LegendControl.
        /// </summary>
        private static void StaticOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LegendControl self) self.OrientationChanged();
        }
        /// <summary>
        /// Only DatamapRotate is announced, since it is the one computed value that depends on
        /// these two properties.
        /// </summary>
        private void OrientationChanged()
        {
            OnPropertyChanged(nameof(DatamapRotate));
        }
        
        /// <summary>
        /// CallerMemberName supplies the caller's name only when no argument is given;
        /// OrientationChanged passes the name explicitly because the value that changed is not the
        /// calling member. After notifying, the method also invalidates the Skia element so the
        /// legend repaints.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null!)
        {
            // Notifies the GUI, SPECIFICALLY for that property, that something has changed
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            SkiaElement.InvalidateVisual();
        }


        /// <summary>
        /// The order of steps matters. The scale and labels must come from GetScaleAndLabels before
        /// TickPositions can be overwritten, and the overwrite must happen before FillLegend, which
        /// uses that scale.
        /// </summary>
        private void SkiaElement_OnPaintSurface(object? sender, SKPaintSurfaceEventArgs e)
        {
            SKCanvas canvas = e.Surface.Canvas;
            // Clear with no colour clears to transparent, which removes the previous frame before
            // the legend is redrawn.
            canvas.Clear();

            // Captured before RenderLegendToCanvas, which receives the canvas by ref, so the
            // crosshair at the end uses the clip bounds as they were at the start of the paint.
            var bounds = canvas.LocalClipBounds;

            LegendBuilder builder = new LegendBuilder();

            builder.Datamap = Datamap;
            builder.AspectRatio = BarAspectRatio;
            builder.DrawLabels = DrawLabels;
            // ColorViewModel.Color is converted from HSV to RGB on each paint; the ticks reuse
            // this converted colour and the boundary thickness.
            builder.BoundaryColor = TalteNix.Colors.Convert.HSVToRGB(BoundaryColor.Color);
            builder.BoundaryThickness = BoundaryThickness;
            builder.ShowScale = DrawScale;
            builder.ShowBoundary = DrawOutline;
            builder.ShowTicks = DrawTicks;
            builder.TickColor = builder.BoundaryColor;
            builder.TickThickness = BoundaryThickness;

            builder.Flip = Flip;
            builder.Orientation = Orientation;
            builder.LabelAngle = (float)LabelAngle;

            builder.LabelColor = TalteNix.Colors.Convert.HSVToRGB(LabelColor.Color);

            // Dock and Side share the four names, so the mapping is one to one. The default branch
            // runs only for a value outside Dock's four members and falls back to Right, the
            // property's default.
            Side labelSide;
            switch (LabelDock)
            {
                case Dock.Left:
                    labelSide = Side.Left;
                    break;
                case Dock.Top:
                    labelSide = Side.Top;
                    break;
                case Dock.Right:
                    labelSide = Side.Right;
                    break;
                case Dock.Bottom:
                    labelSide = Side.Bottom;
                    break;
                default:
                    labelSide = Side.Right;
                    break;
            }
            builder.LabelSide = labelSide;

            builder.LabelFontName = LabelFontName;

            builder.LabelXOffset = LabelOffset;

            builder.LabelSize = LabelSizeFraction;

            // The builder takes a HorizontalAlignment, so each TextAlignment is translated; Left,
            // Right and Center map by name, and Justify becomes Center.
            switch (LabelTextAlignment)
            {
                case System.Windows.TextAlignment.Left:
                    builder.LabelHorzAlign = System.Windows.HorizontalAlignment.Left;
                    break;
                case System.Windows.TextAlignment.Right:
                    builder.LabelHorzAlign = System.Windows.HorizontalAlignment.Right;
                    break;
                case System.Windows.TextAlignment.Center:
                    builder.LabelHorzAlign = System.Windows.HorizontalAlignment.Center;
                    break;
                case System.Windows.TextAlignment.Justify:
                    builder.LabelHorzAlign = System.Windows.HorizontalAlignment.Center;
                    break;
                default:
                    builder.LabelHorzAlign = System.Windows.HorizontalAlignment.Left;
                    break;
            }
            builder.LabelVertAlign = LabelValueAlignment;

            builder.LabelMax = LabelMax;
            builder.LabelMin = LabelMin;

            builder.Title = Title;


            builder.TitleColor = TalteNix.Colors.Convert.HSVToRGB(TitleColor.Color);

            // Same one-to-one mapping as for LabelDock, except that the fallback is Top, matching
            // TitleDock's default.
            Side titleSide;
            switch (TitleDock)
            {
                case Dock.Left:
                    titleSide = Side.Left;
                    break;
                case Dock.Top:
                    titleSide = Side.Top;
                    break;
                case Dock.Right:
                    titleSide = Side.Right;
                    break;
                case Dock.Bottom:
                    titleSide = Side.Bottom;
                    break;
                default:
                    titleSide = Side.Top;
                    break;
            }

            builder.TitleSide = titleSide;

            builder.TitleHorzAlign = TitleHorizontalAlignment;
            builder.TitleVertAlign = TitleVerticalAlignment;


            builder.TitleFontName = TitleFontName;

            builder.TitleXOffset = TitleXOffset;
            builder.TitleYOffset = TitleYOffset;
            builder.TitleSize = TitleSizeFraction;

            builder.ScaleSize = ScaleSize;

            builder.HorizontalPosition = LegendHPos;
            builder.VerticalPosition = LegendVPos;
            builder.AnchorPosition = AnchorPosition;


            // Labels are supplied as typed-in text: LabelByData is switched off and TypeInLabels
            // is loaded with the control's Labels in their current order.
            builder.LabelByData = false;
            builder.TypeInLabels.Clear();
            builder.TypeInLabels.AddRange(Labels);
            (LegendScale? scale, List<string>? labels) result = builder.GetScaleAndLabels();
            // The null-forgiving operators add no check, so a null scale would surface as a
            // NullReferenceException at TickPositions below.
            LegendScale scale = result.scale!;
            // With no contours or geology the scale is a gradient; its ticks, and so the labels,
            // take the LabelPositions in place of even spacing.
            var gradientScale = (GradientedLegendScale)scale;
            // Clearing first makes the ticks exactly LabelPositions; with the constructor's
            // samples that is three ticks, at 0, 0.33 and 1.0. The explicit cast throws
            // InvalidCastException if the Datamap produces any other scale type.
            gradientScale.TickPositions.Clear();
            gradientScale.TickPositions.AddRange(LabelPositions);
            List<string> labels = result.labels!;

            // FillLegend combines the adjusted scale with the labels, and RenderLegendToCanvas
            // then draws the result onto the canvas passed by ref.
            Legend.Legend legend = builder.FillLegend(scale, labels);
            builder.RenderLegendToCanvas(legend, ref canvas);

            // Drawn after the legend so it sits on top: an opaque, near-black line whose dash
            // intervals are 5 on, 10 off, 2 on and 4 off, starting at phase 0. The using block
            // disposes the paint and its path effect holder.
            using (SKPaint paint = new SKPaint
                { Color = new SKColor(30, 30, 30), PathEffect = SKPathEffect.CreateDash(new float[] { 5, 10, 2, 4 }, 0) })
            {
                // One vertical and one horizontal line through the centre of the captured bounds;
                // for bounds running from (0, 0) to (200, 100) they cross at (100, 50).
                canvas.DrawLine(bounds.MidX, bounds.Top, bounds.MidX, bounds.Bottom, paint);
                canvas.DrawLine(bounds.Left, bounds.MidY, bounds.Right, bounds.MidY, paint);
            }
        }
    }
}
