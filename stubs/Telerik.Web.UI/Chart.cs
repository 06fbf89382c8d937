// Stand-in for Telerik.Web.UI's chart (RadChart, with Telerik.Charting's series): draws the
// plainest picture of its series as inline SVG: a pie of the first series' items, or bars or
// areas of every series over the x-axis items, with a legend. The appearance settings are kept
// but only the main colours are drawn.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Charting;
using Telerik.Charting.Styles;

namespace Telerik.Charting.Styles
{
    public enum FillType { Solid, Gradient, Hatch, Image }
    public enum GradientFillStyle { Linear, LinearTopBottom, LinearBottomTop, LeftToRight, RightToLeft, Center }

    public partial class FillSettings
    {
        public GradientFillStyle GradientMode { get; set; }
    }

    public partial class FillStyle
    {
        public Color MainColor { get; set; }
        public Color SecondColor { get; set; }
        public FillType FillType { get; set; }
        public FillSettings FillSettings { get; } = new FillSettings();
    }

    public partial class ShadowStyle
    {
        public int Blur { get; set; }
        public int Distance { get; set; }
    }

    public partial class LineStyle
    {
        public Color Color { get; set; }
    }

    public partial class Dimensions
    {
        public float Height { get; set; }
        public float Width { get; set; }
    }

    public partial class PointMark
    {
        public LineStyle Border { get; } = new LineStyle();
        public Dimensions Dimensions { get; } = new Dimensions();
    }
}

namespace Telerik.Charting
{
    public enum ChartSeriesType { Bar, Line, Pie, Area }
    public enum ChartSeriesLegendDisplayMode { SeriesName, ItemLabels, Nothing }

    public partial class ChartSeriesAppearance
    {
        public FillStyle FillStyle { get; } = new FillStyle();
        public ChartSeriesLegendDisplayMode LegendDisplayMode { get; set; }
        public ShadowStyle Shadow { get; } = new ShadowStyle();
        public PointMark PointMark { get; } = new PointMark();
    }

    public partial class ChartSeriesItemAppearance
    {
        public FillStyle FillStyle { get; } = new FillStyle();
    }

    public partial class ChartSeriesItem
    {
        public ChartSeriesItem() { }

        public ChartSeriesItem(double value, string label)
        {
            YValue = value;
            Label = label;
        }

        public double YValue { get; set; }
        public string Label { get; set; }
        public string Name { get; set; }
        public ChartSeriesItemAppearance Appearance { get; } = new ChartSeriesItemAppearance();
    }

    public partial class ChartSeries
    {
        public string Name { get; set; }
        public ChartSeriesType Type { get; set; }
        public List<ChartSeriesItem> Items { get; } = new List<ChartSeriesItem>();
        public ChartSeriesAppearance Appearance { get; } = new ChartSeriesAppearance();

        public void AddItem(double value)
        {
            Items.Add(new ChartSeriesItem(value, null));
        }
    }

    public partial class ChartSeriesCollection : List<ChartSeries>
    {
    }

    public partial class ChartAxisItem
    {
        public string Text { get; set; }
        public bool Visible { get; set; } = true;
    }

    public partial class ChartXAxis
    {
        public bool AutoScale { get; set; } = true;
        public List<ChartAxisItem> Items { get; } = new List<ChartAxisItem>();

        public void AddItem(string text)
        {
            Items.Add(new ChartAxisItem { Text = text });
        }
    }

    public partial class ChartPlotArea
    {
        public ChartXAxis XAxis { get; } = new ChartXAxis();
    }
}

namespace Telerik.Web.UI
{
    public partial class RadChart : WebControl
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public RadChart() : base(HtmlTextWriterTag.Div) { }

        public ChartSeriesCollection Series { get; } = new ChartSeriesCollection();
        public ChartPlotArea PlotArea { get; private set; } = new ChartPlotArea();
        public bool IntelligentLabelsEnabled { get; set; }

        /// <summary>Drops the series and the x-axis items.</summary>
        public void Clear()
        {
            Series.Clear();
            PlotArea = new ChartPlotArea();
        }

        public ChartSeries CreateSeries(string name, Color mainColor, Color secondColor, ChartSeriesType type)
        {
            ChartSeries series = new ChartSeries { Name = name, Type = type };
            series.Appearance.FillStyle.MainColor = mainColor;
            series.Appearance.FillStyle.SecondColor = secondColor;
            Series.Add(series);
            return series;
        }

        private static string Rgb(Color c)
        {
            return string.Format("#{0:x2}{1:x2}{2:x2}", c.R, c.G, c.B);
        }

        private static string N(double v)
        {
            return v.ToString("0.##", Inv);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int w = Width.IsEmpty ? 600 : (int)Width.Value, h = Height.IsEmpty ? 300 : (int)Height.Value;
            var legend = new List<KeyValuePair<string, Color>>();
            var svg = new System.Text.StringBuilder();
            svg.AppendFormat("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{0}\" height=\"{1}\" class=\"RadChart\">", w, h);
            ChartSeries first = Series.FirstOrDefault();
            if (first != null && first.Type == ChartSeriesType.Pie)
            {
                double total = first.Items.Sum(i => Math.Max(0, i.YValue)), angle = -Math.PI / 2, r = Math.Min(w / 2, h) / 2 - 10;
                double cx = r + 10, cy = h / 2.0;
                foreach (ChartSeriesItem item in first.Items)
                {
                    Color c = item.Appearance.FillStyle.MainColor.IsEmpty ? first.Appearance.FillStyle.MainColor : item.Appearance.FillStyle.MainColor;
                    legend.Add(new KeyValuePair<string, Color>(item.Label ?? item.Name, c));
                    if (total <= 0 || item.YValue <= 0) continue;
                    double sweep = 2 * Math.PI * item.YValue / total;
                    if (sweep >= 2 * Math.PI - 1e-9)
                    {
                        svg.AppendFormat("<circle cx=\"{0}\" cy=\"{1}\" r=\"{2}\" fill=\"{3}\"/>", N(cx), N(cy), N(r), Rgb(c));
                        continue;
                    }
                    svg.AppendFormat("<path d=\"M{0},{1} L{2},{3} A{4},{4} 0 {5} 1 {6},{7} Z\" fill=\"{8}\" stroke=\"#fff\"/>",
                        N(cx), N(cy), N(cx + r * Math.Cos(angle)), N(cy + r * Math.Sin(angle)), N(r), sweep > Math.PI ? 1 : 0,
                        N(cx + r * Math.Cos(angle + sweep)), N(cy + r * Math.Sin(angle + sweep)), Rgb(c));
                    angle += sweep;
                }
            }
            else if (first != null)
            {
                int count = Math.Max(PlotArea.XAxis.Items.Count, Series.Max(s => s.Items.Count));
                double max = Math.Max(1, Series.SelectMany(s => s.Items).Select(i => i.YValue).DefaultIfEmpty(0).Max());
                double left = 40, bottom = h - 40, plotW = w - 200, plotH = bottom - 10, step = count > 0 ? plotW / count : plotW;
                svg.AppendFormat("<line x1=\"{0}\" y1=\"{1}\" x2=\"{2}\" y2=\"{1}\" stroke=\"#000\"/><line x1=\"{0}\" y1=\"10\" x2=\"{0}\" y2=\"{1}\" stroke=\"#000\"/>", left, bottom, left + plotW);
                svg.AppendFormat("<text x=\"{0}\" y=\"15\" font-size=\"10\" text-anchor=\"end\">{1}</text>", left - 3, N(max));
                for (int i = 0; i < PlotArea.XAxis.Items.Count; i++)
                {
                    if (PlotArea.XAxis.Items[i].Visible)
                        svg.AppendFormat("<text x=\"{0}\" y=\"{1}\" font-size=\"10\" text-anchor=\"middle\">{2}</text>", N(left + step * (i + 0.5)), bottom + 14, HttpUtility.HtmlEncode(PlotArea.XAxis.Items[i].Text));
                }
                int bars = Series.Count(s => s.Type == ChartSeriesType.Bar), bar = 0;
                foreach (ChartSeries s in Series)
                {
                    Color c = s.Appearance.FillStyle.MainColor;
                    legend.Add(new KeyValuePair<string, Color>(s.Name, c));
                    if (s.Type == ChartSeriesType.Bar)
                    {
                        double bw = step * 0.8 / Math.Max(1, bars);
                        for (int i = 0; i < s.Items.Count; i++)
                        {
                            double bh = plotH * s.Items[i].YValue / max;
                            svg.AppendFormat("<rect x=\"{0}\" y=\"{1}\" width=\"{2}\" height=\"{3}\" fill=\"{4}\"><title>{5}</title></rect>",
                                N(left + step * i + step * 0.1 + bw * bar), N(bottom - bh), N(bw), N(bh), Rgb(c), N(s.Items[i].YValue));
                        }
                        bar++;
                    }
                    else
                    {
                        var points = s.Items.Select((item, i) => N(left + step * (i + 0.5)) + "," + N(bottom - plotH * item.YValue / max)).ToList();
                        if (points.Count == 0) continue;
                        string line = string.Join(" ", points);
                        if (s.Type == ChartSeriesType.Area)
                            svg.AppendFormat("<polygon points=\"{0},{1} {2} {3},{1}\" fill=\"{4}\" fill-opacity=\"0.5\"/>", N(left + step * 0.5), N(bottom), line, N(left + step * (points.Count - 0.5)), Rgb(c));
                        svg.AppendFormat("<polyline points=\"{0}\" fill=\"none\" stroke=\"{1}\"/>", line, Rgb(c));
                    }
                }
            }
            int y = 20;
            foreach (var entry in legend)
            {
                svg.AppendFormat("<rect x=\"{0}\" y=\"{1}\" width=\"10\" height=\"10\" fill=\"{2}\"/><text x=\"{3}\" y=\"{4}\" font-size=\"11\">{5}</text>",
                    w - 150, y - 9, Rgb(entry.Value), w - 135, y, HttpUtility.HtmlEncode(entry.Key));
                y += 16;
            }
            svg.Append("</svg>");
            writer.Write(svg.ToString());
        }
    }
}
