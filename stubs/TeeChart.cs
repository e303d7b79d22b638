// Stand-in for the TeeChart charting control (Steema.TeeChart), which no registry serves: a
// control that draws its series scaled to its axes, two header lines, pixel/value conversion on
// the axes, rectangle zoom with undo, and a click on a series point. X is the bottom axis
// (longitude), Y the left axis (latitude).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Steema.TeeChart.Styles;

namespace Steema.TeeChart
{
    public delegate void SeriesEventHandler(object sender, Series s, int valueIndex, MouseEventArgs e);

    public class TChart : Control
    {
        private const int PlotMargin = 40;
        private const int HeaderHeight = 40;
        private const int ClickTolerance = 8;

        public TChart()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            Header = new Header();
            Series = new SeriesCollection(this);
            Axes = new Axes(this);
            Zoom = new Zoom(this);
        }

        public Header Header { get; private set; }
        public Axes Axes { get; private set; }
        public Zoom Zoom { get; private set; }
        public SeriesCollection Series { get; private set; }

        public event EventHandler Zoomed;
        public event SeriesEventHandler ClickSeries;

        /// <summary>The pixel rectangle the series are drawn in.</summary>
        internal Rectangle PlotRect
        {
            get
            {
                return new Rectangle(PlotMargin, HeaderHeight, Math.Max(1, Width - 2 * PlotMargin), Math.Max(1, Height - HeaderHeight - PlotMargin));
            }
        }

        /// <summary>The zoomed range, or else the range of every drawn point.</summary>
        internal RectangleD Range
        {
            get
            {
                if (Zoom.Current != null) return Zoom.Current.Value;
                double minX = double.MaxValue, maxX = double.MinValue, minY = double.MaxValue, maxY = double.MinValue;
                foreach (Series s in Series)
                {
                    foreach (PointD p in s.Data)
                    {
                        if (double.IsNaN(p.X)) continue;
                        minX = Math.Min(minX, p.X); maxX = Math.Max(maxX, p.X);
                        minY = Math.Min(minY, p.Y); maxY = Math.Max(maxY, p.Y);
                    }
                }
                if (minX > maxX) return new RectangleD(0, 0, 1, 1);
                double padX = Math.Max((maxX - minX) * 0.05, 0.001), padY = Math.Max((maxY - minY) * 0.05, 0.001);
                return new RectangleD(minX - padX, minY - padY, maxX + padX, maxY + padY);
            }
        }

        internal void OnZoomed()
        {
            Invalidate();
            if (Zoomed != null) Zoomed(this, EventArgs.Empty);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        /// <summary>
        /// Draws only the header lines, a frame, the four range limits and the series. There is no
        /// legend, grid or axis tick labels as TeeChart draws by default.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle plot = PlotRect;
            for (int i = 0; i < Header.Lines.Length; i++)
            {
                TextRenderer.DrawText(g, Header.Lines[i], Font, new Rectangle(0, 4 + i * 16, Width, 16), Color.Black, TextFormatFlags.HorizontalCenter);
            }
            g.DrawRectangle(Pens.Gray, plot);
            RectangleD r = Range;
            TextRenderer.DrawText(g, r.MinY.ToString("0.####"), Font, new Point(0, plot.Bottom - 14), Color.Gray);
            TextRenderer.DrawText(g, r.MaxY.ToString("0.####"), Font, new Point(0, plot.Top), Color.Gray);
            TextRenderer.DrawText(g, r.MinX.ToString("0.####"), Font, new Point(plot.Left, plot.Bottom + 2), Color.Gray);
            TextRenderer.DrawText(g, r.MaxX.ToString("0.####"), Font, new Point(plot.Right - 50, plot.Bottom + 2), Color.Gray);
            g.SetClip(plot);
            foreach (Series s in Series)
            {
                s.Draw(g, r, plot);
            }
        }

        /// <summary>
        /// The pixel of a point, for a range and plot rectangle the caller works out once: the
        /// auto range scans every point, so it is not worked out again for each point drawn.
        /// </summary>
        internal static Point ToPixel(PointD p, RectangleD r, Rectangle plot)
        {
            return new Point(plot.Left + (int)Math.Round((p.X - r.MinX) / (r.MaxX - r.MinX) * plot.Width),
                plot.Bottom - (int)Math.Round((p.Y - r.MinY) / (r.MaxY - r.MinY) * plot.Height));
        }

        /// <summary>Raises ClickSeries for each series with a point near the click, giving the nearest one.</summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            RectangleD r = Range;
            Rectangle plot = PlotRect;
            foreach (Series s in new List<Series>(Series))
            {
                int best = -1;
                double bestDist = ClickTolerance;
                for (int i = 0; i < s.Data.Count; i++)
                {
                    if (double.IsNaN(s.Data[i].X)) continue;
                    Point p = ToPixel(s.Data[i], r, plot);
                    double dist = Math.Sqrt((p.X - e.X) * (p.X - e.X) + (p.Y - e.Y) * (p.Y - e.Y));
                    if (dist <= bestDist)
                    {
                        bestDist = dist;
                        best = i;
                    }
                }
                if (best >= 0 && ClickSeries != null) ClickSeries(this, s, best, e);
            }
        }
    }

    /// <summary>The chart's series; a series added here repaints the chart when its points change.</summary>
    public class SeriesCollection : Collection<Series>
    {
        private readonly TChart chart;

        internal SeriesCollection(TChart chart)
        {
            this.chart = chart;
        }

        protected override void InsertItem(int index, Series item)
        {
            item.Chart = chart;
            base.InsertItem(index, item);
        }
    }

    public struct PointD
    {
        public double X, Y;

        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public struct RectangleD
    {
        public double MinX, MinY, MaxX, MaxY;

        public RectangleD(double minX, double minY, double maxX, double maxY)
        {
            MinX = minX; MinY = minY; MaxX = maxX; MaxY = maxY;
        }
    }

    public class Header
    {
        public Header()
        {
            Lines = new string[] { "", "" };
        }

        public string[] Lines { get; set; }
    }

    public class Axes
    {
        public Axes(TChart chart)
        {
            Bottom = new Axis(chart, true);
            Left = new Axis(chart, false);
        }

        public Axis Bottom { get; private set; }
        public Axis Left { get; private set; }
    }

    public class Axis
    {
        private readonly TChart chart;
        private readonly bool horizontal;

        public Axis(TChart chart, bool horizontal)
        {
            this.chart = chart;
            this.horizontal = horizontal;
        }

        /// <summary>
        /// Read-only here, taken from the zoom or the padded auto range; in TeeChart, Minimum and
        /// Maximum can also be set.
        /// </summary>
        public double Minimum { get { RectangleD r = chart.Range; return horizontal ? r.MinX : r.MinY; } }
        public double Maximum { get { RectangleD r = chart.Range; return horizontal ? r.MaxX : r.MaxY; } }

        public int CalcXPosValue(double value)
        {
            return TChart.ToPixel(new PointD(value, 0), chart.Range, chart.PlotRect).X;
        }

        public int CalcYPosValue(double value)
        {
            return TChart.ToPixel(new PointD(0, value), chart.Range, chart.PlotRect).Y;
        }

        internal double CalcPosPoint(int pixel)
        {
            Rectangle plot = chart.PlotRect;
            RectangleD r = chart.Range;
            if (horizontal) return r.MinX + (pixel - plot.Left) * (r.MaxX - r.MinX) / plot.Width;
            return r.MinY + (plot.Bottom - pixel) * (r.MaxY - r.MinY) / plot.Height;
        }
    }

    public class Zoom
    {
        private readonly TChart chart;
        private readonly Stack<RectangleD?> history = new Stack<RectangleD?>();

        public Zoom(TChart chart)
        {
            this.chart = chart;
        }

        internal RectangleD? Current { get; private set; }

        /// <summary>Zooms to the values under a pixel rectangle; Undo goes back to the view before.</summary>
        public void ZoomRect(Rectangle r)
        {
            RectangleD next = new RectangleD(chart.Axes.Bottom.CalcPosPoint(r.Left), chart.Axes.Left.CalcPosPoint(r.Bottom),
                chart.Axes.Bottom.CalcPosPoint(r.Right), chart.Axes.Left.CalcPosPoint(r.Top));
            history.Push(Current);
            Current = next;
            chart.OnZoomed();
        }

        public void Undo()
        {
            if (history.Count > 0) Current = history.Pop();
            chart.Invalidate();
        }
    }
}

namespace Steema.TeeChart.Styles
{
    public abstract class Series
    {
        protected Series()
        {
            Data = new List<PointD>();
            Color = Color.Black;
        }

        public Color Color { get; set; }
        public int Count { get { return Data.Count; } }
        internal List<PointD> Data { get; private set; }
        internal TChart Chart { get; set; }

        public void Add(double x, double y)
        {
            Data.Add(new PointD(x, y));
            Changed();
        }

        /// <summary>Adds a gap: a line is not drawn across it.</summary>
        public void AddNull()
        {
            Data.Add(new PointD(double.NaN, double.NaN));
            Changed();
        }

        public void Clear()
        {
            Data.Clear();
            Changed();
        }

        private void Changed()
        {
            if (Chart != null) Chart.Invalidate();
        }

        internal abstract void Draw(Graphics g, RectangleD r, Rectangle plot);
    }

    public class Line : Series
    {
        public int Width { get; set; }

        internal override void Draw(Graphics g, RectangleD r, Rectangle plot)
        {
            using (Pen pen = new Pen(Color, Math.Max(1, Width)))
            {
                for (int i = 1; i < Data.Count; i++)
                {
                    if (double.IsNaN(Data[i - 1].X) || double.IsNaN(Data[i].X)) continue;
                    g.DrawLine(pen, TChart.ToPixel(Data[i - 1], r, plot), TChart.ToPixel(Data[i], r, plot));
                }
            }
        }
    }

    public class Points : Series
    {
        public int Size { get; set; }

        internal override void Draw(Graphics g, RectangleD r, Rectangle plot)
        {
            int size = Math.Max(2, Size);
            using (Brush brush = new SolidBrush(Color))
            {
                foreach (PointD p in Data)
                {
                    if (double.IsNaN(p.X)) continue;
                    Point px = TChart.ToPixel(p, r, plot);
                    g.FillRectangle(brush, px.X - size / 2, px.Y - size / 2, size, size);
                }
            }
        }
    }
}
