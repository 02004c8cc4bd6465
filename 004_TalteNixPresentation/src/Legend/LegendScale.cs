/*
 * Abstract base for legend scales: it holds outline and aspect settings common to all scales, and
 * each subclass draws itself as a picture for an orientation.
 */
using TalteNix.Colors;
using SkiaSharp;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TalteNix.Presentation.Legend
{
    public abstract class LegendScale
    {
        public bool DrawScale { get; set; }
        public bool DrawOutline { get; set; }
        public float BoundaryThickness { get; set; }
        public float AspectRatio { get; set; }
        public RgbColor BoundaryColor { get; set; } = new RgbColor(255, 170, 170, 170);

        public IReadOnlyList<float> CenteredLabelPositions
        {
            get => _centeredLabelPositions;
        }

        public IReadOnlyList<float> LabelPositions
        {
            get => _labelPositions;
        }

        /// <summary>
        /// The read-only properties above wrap these lists, so only subclasses can change the label
        /// positions.
        /// </summary>
        protected readonly List<float> _centeredLabelPositions = new List<float>();
        protected readonly List<float> _labelPositions = new List<float>();

        public abstract SKPicture GetScalePicture(Orientation orientation);
    }
}
