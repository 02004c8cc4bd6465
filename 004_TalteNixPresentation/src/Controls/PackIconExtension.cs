/*
 * Three XAML markup extensions that turn a PackIconKind into a PackIcon element, a Geometry, or a
 * DrawingImage. The Geometry and DrawingImage extensions look up path markup in
 * PackIcon.PathIconData and return null when the kind has no entry. The ConstructorArgument
 * attributes map each property to the matching constructor parameter so XAML can use either
 * positional or named syntax.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using TalteNix.Wpf.Light.Controls;

namespace TalteNix.Presentation.Controls
{
    [MarkupExtensionReturnType(typeof(PackIcon))]
    public class PackIconExtension : MarkupExtension
    {
        #region Contructors

        public PackIconExtension()
        {
        }

        public PackIconExtension(PackIconKind kind)
        {
            Kind = kind;
        }

        public PackIconExtension(PackIconKind kind, double size)
        {
            Kind = kind;
            // One size sets both Height and Width, so the icon is always square.
            Size = size;
        }

        #endregion Contructors

        #region Public Properties

        [ConstructorArgument("kind")]
        public PackIconKind Kind { get; set; }

        [ConstructorArgument("size")]
        public double? Size { get; set; }

        #endregion Public Properties

        #region Public Methods

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            PackIcon packIcon = new PackIcon
            {
                Kind = Kind
            };

            // When Size is null the icon keeps whatever dimensions PackIcon gives it by default.
            if (this.Size.HasValue)
            {
                packIcon.Height = this.Size.Value;
                packIcon.Width = this.Size.Value;
            }

            return packIcon;
        }

        #endregion Public Methods
    }

    [MarkupExtensionReturnType(typeof(Geometry))]
    public class PackIconGeometryExtension : MarkupExtension
    {
        #region Contructors

        public PackIconGeometryExtension()
        {
        }

        public PackIconGeometryExtension(PackIconKind kind)
        {
            Kind = kind;
        }

        #endregion Contructors

        #region Public Properties

        [ConstructorArgument("kind")]
        public PackIconKind Kind { get; set; }

        #endregion Public Properties

        #region Public Methods

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Parses the path markup into a new Geometry on every ProvideValue call.
            if (PackIcon.PathIconData.Value.TryGetValue(Kind, out string geomData))
            {
                return Geometry.Parse(geomData);
            }

            return null;
        }

        #endregion Public Methods
    }

    [MarkupExtensionReturnType(typeof(ImageSource))]
    public class PackIconSourceExtension : MarkupExtension
    {
        #region Contructors

        public PackIconSourceExtension()
        {
        }

        public PackIconSourceExtension(PackIconKind kind)
        {
            Kind = kind;
        }

        public PackIconSourceExtension(PackIconKind kind, Brush outlineBrush)
        {
            Kind = kind;
            // Thickness 0.5 matches the default Pen, so this overload only changes the outline
            // colour.
            Pen = new Pen(outlineBrush, 0.5);
        }

        public PackIconSourceExtension(PackIconKind kind, Brush outlineBrush, double outlineThickness)
        {
            Kind = kind;
            Pen = new Pen(outlineBrush, outlineThickness);
        }

        public PackIconSourceExtension(PackIconKind kind, Brush outlineBrush, double outlineThickness, Brush fillBrush)
        {
            Kind = kind;
            Pen = new Pen(outlineBrush, outlineThickness);
            FillBrush = fillBrush;
        }

        #endregion Contructors

        #region Public Properties

        /// <summary>
        /// Property initializers run before constructor bodies, so the overloads that take a brush
        /// replace this default Pen. The OutlineBrush and OutlineThickness properties then write
        /// into whichever Pen is current.
        /// </summary>
        public Pen Pen { get; set; } = new Pen(SystemColors.ControlTextBrush, 0.5);

        [ConstructorArgument("kind")]
        public PackIconKind Kind { get; set; }

        [ConstructorArgument("outlineBrush")]
        public Brush OutlineBrush
        {
            // Proxies the Pen's brush, so setting it in XAML changes the outline of the drawing
            // produced.
            get => Pen.Brush;
            set => Pen.Brush = value;
        }

        [ConstructorArgument("outlineThickness")]
        public double OutlineThickness
        {
            get => Pen.Thickness;
            set => Pen.Thickness = value;
        }

        /// <summary>
        /// Left null, the GeometryDrawing gets no fill and only the outline is drawn.
        /// </summary>
        [ConstructorArgument("fillBrush")]
        public Brush FillBrush { get; set; }

        #endregion Public Properties

        #region Public Methods

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            ImageSource imageSource = null;

            if (PackIcon.PathIconData.Value.TryGetValue(Kind, out string geomData))
            {
                // Combines the parsed geometry with the current Pen and FillBrush into a single
                // drawing shown as an image.
                imageSource = new DrawingImage(new GeometryDrawing
                {
                    Geometry = Geometry.Parse(geomData),
                    Pen = this.Pen,
                    Brush = FillBrush
                });
            }

            // Null when the kind has no path data, mirroring PackIconGeometryExtension.
            return imageSource;
        }

        #endregion Public Methods
    }
}
