using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Line drawn before or after a list item to show where a dropped item will be inserted.
    /// </summary>
    public class InsertionAdorner : Adorner
    {
        private readonly AdornerLayer layer;
        private static readonly Pen pen = CreatePen();

        private static Pen CreatePen()
        {
            var result = new Pen(Brushes.Gray, 2);
            result.Freeze();
            return result;
        }

        public InsertionAdorner(bool isSeparatorVertical, bool isInFirstHalf, FrameworkElement adornedElement, AdornerLayer layer)
            : base(adornedElement)
        {
            IsSeparatorVertical = isSeparatorVertical;
            IsInFirstHalf = isInFirstHalf;
            this.layer = layer;
            IsHitTestVisible = false;
            layer?.Add(this);
        }

        /// <summary>
        /// True when the list runs top to bottom, so the line is drawn across the item.
        /// </summary>
        public bool IsSeparatorVertical { get; private set; }

        public bool IsInFirstHalf { get; set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var size = AdornedElement.RenderSize;
            Point start, end;
            if (IsSeparatorVertical)
            {
                double y = IsInFirstHalf ? 0 : size.Height;
                start = new Point(0, y);
                end = new Point(size.Width, y);
            }
            else
            {
                double x = IsInFirstHalf ? 0 : size.Width;
                start = new Point(x, 0);
                end = new Point(x, size.Height);
            }
            drawingContext.DrawLine(pen, start, end);
        }

        public void Detach()
        {
            layer?.Remove(this);
        }
    }
}
