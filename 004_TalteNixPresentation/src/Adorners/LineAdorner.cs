/*
 * Draws one WPF element, here a Line, in the adorner layer on top of another element.
 * SingleElementAdorner creates a single T and registers it as the adorner's only visual and
 * logical child. It turns hit testing off so mouse input still reaches the adorned element.
 * LineAdorner sets the line's end points and asks for a new layout pass after each change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalteNix.Presentation.Adorners
{
    public class LineAdorner : SingleElementAdorner<Line>
    {
        public LineAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        public void SetStart(Point startLocation)
        {
            FrameworkElement.X1 = startLocation.X;
            FrameworkElement.Y1 = startLocation.Y;
            // Only SetStart makes the line visible; SetEnd leaves visibility as it is, so the line
            // can show only after SetStart has run.
            FrameworkElement.Visibility = Visibility.Visible;
            // A new measure pass lets the adorner's reported size follow the line's new
            // coordinates, since MeasureOverride returns the line's desired size.
            InvalidateMeasure();
        }

        public void SetEnd(Point endLocation)
        {
            FrameworkElement.X2 = endLocation.X;
            FrameworkElement.Y2 = endLocation.Y;
            InvalidateMeasure();
        }
    }

    public abstract class SingleElementAdorner<T> : Adorner
        where T : FrameworkElement, new()
    {
        /// <summary>
        /// double.MaxValue in both directions lets the child report its full natural size instead
        /// of being clipped to the adorned element's bounds.
        /// </summary>
        private static readonly Size NoConstraint = new Size(double.MaxValue, double.MaxValue);
        private T frameworkElement;

        protected SingleElementAdorner(UIElement adornedElement) : base(adornedElement)
        {
            IsHitTestVisible = false;
            frameworkElement = new T();
            AddVisualChild(frameworkElement);
            AddLogicalChild(frameworkElement);
        }

        public T FrameworkElement => frameworkElement;

        protected override int VisualChildrenCount
        {
            get
            {
                // Must agree with GetVisualChild, which serves only index 0 and throws for any
                // other index.
                return 1;
            }
        }

        public void SetStyle(Style style)
        {
            frameworkElement.Style = style;
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index == 0)
            {
                return frameworkElement;
            }
            throw new ArgumentOutOfRangeException("index");
        }

        protected override Size MeasureOverride(Size constraint)
        {
            frameworkElement.Measure(NoConstraint);

            return frameworkElement.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            frameworkElement.Arrange(new Rect(finalSize));

            return finalSize;
        }
    }
}
