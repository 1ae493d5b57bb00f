/*
 * Draws logger records as a chart inside a WinForms control. GetGraph caches each dataset's rows
 * and derives the time span and both value ranges from the rows of shown datasets, then
 * invalidates so OnPaint calls Draw. Draw fits a plot rectangle inside fixed margins, maps times
 * and values to pixels, and draws grid, labels, series, alarm lines and marks. SaveBtmp runs the
 * same Draw into an off-screen bitmap, which drawMarkToJPG writes to disk. SetShowType and
 * CurveDisplayState should be set before GetGraph, since both change the computed ranges.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LanroVel.Consts;
using LanroVel.Models;

namespace LanroVel.Controls
{
    /// <summary>
    /// The chart of the data view: each dataset's temperature and/or humidity over time, its
    /// H1/L1 alarm lines and its marked records. The appearance properties are the ones the data
    /// view's designer sets; a null pen or format takes the chart's default.
    /// </summary>
    public class Curve : UserControl
    {
        /// <summary>
        /// These are fallback colours for datasets whose CurvePenN is null. The index wraps modulo
        /// 10, so dataset 11 gets Blue.
        /// </summary>
        private static readonly Color[] Colors = { Color.Red, Color.Blue, Color.Green, Color.DarkOrange, Color.Purple,
            Color.Teal, Color.Brown, Color.Magenta, Color.Olive, Color.Navy };
        /// <summary>
        /// These are pixel gaps between the control edge and the plot. The side margins hold the
        /// two value scales and the bottom one holds the time labels.
        /// </summary>
        private const int MarginLeft = 60, MarginTop = 20, MarginRight = 60, MarginBottom = 40;

        private List<Parameters> datasets = new List<Parameters>();

        /// <summary>
        /// The rows of each dataset, read once per graph.
        /// </summary>
        private List<DataRow[]> rows = new List<DataRow[]>();
        private int showType;
        /// <summary>
        /// This is the image kept by SaveBtmp. It is replaced on each call and reused by
        /// drawMarkToJPG.
        /// </summary>
        private Bitmap bitmap;

        /// <summary>
        /// Where drawMarkToJPG saves the chart for the report.
        /// </summary>
        public static readonly string ImagePath = Path.Combine(Path.GetTempPath(), "LanroVel-chart.jpg");

        public Pen AlarmDownHumPen { get; set; }
        public Pen AlarmDownNoteHumPen { get; set; }
        public Pen AlarmDownNoteTemPen { get; set; }
        public Pen AlarmDownTemPen { get; set; }
        public Pen AlarmLineDownPen { get; set; }
        public Pen AlarmLineUPPen { get; set; }
        public Pen AlarmUpHumPen { get; set; }
        public Pen AlarmUpNoteHumPen { get; set; }
        public Pen AlarmUpNoteTemPen { get; set; }
        public Pen AlarmUpTemPen { get; set; }
        public float AverageHum { get; set; }
        public float AverageTem { get; set; }
        public Color BackGroundColor { get; set; }
        public Pen BreakLine { get; set; }
        public int ContinuousWork { get; set; }
        /// <summary>
        /// Whether each dataset's curve is shown, in list order.
        /// </summary>
        public List<bool> CurveDisplayState { get; set; }
        /// <summary>
        /// CurvePen picks CurvePen0 to CurvePen9 by dataset index modulo 10. A null pen falls back
        /// to a 1.5-pixel pen in the matching Colors entry.
        /// </summary>
        public Pen CurvePen0 { get; set; }
        public Pen CurvePen1 { get; set; }
        public Pen CurvePen2 { get; set; }
        public Pen CurvePen3 { get; set; }
        public Pen CurvePen4 { get; set; }
        public Pen CurvePen5 { get; set; }
        public Pen CurvePen6 { get; set; }
        public Pen CurvePen7 { get; set; }
        public Pen CurvePen8 { get; set; }
        public Pen CurvePen9 { get; set; }
        public string DateFormat { get; set; }
        public Pen DottedLineYAxis { get; set; }
        public float DownRangeHum { get; set; }
        public float DownRangeTem { get; set; }
        public DateTime Dt_beginTime { get; set; }
        public DateTime Dt_endTime { get; set; }
        public Pen ErrorNotePen { get; set; }
        public Pen ErrorPen { get; set; }
        public float ErrorValue { get; set; }
        public bool Export { get; set; }
        public Point FirstPoint { get; set; }
        public string FrameDescFormat { get; set; }
        public Pen FrameDescPen { get; set; }
        public Font FrameFont { get; set; }
        public Pen FramePen { get; set; }
        public string ImmediateRecord { get; set; }
        public int Int_dataCount { get; set; }
        public float LowDataVAL { get; set; }
        public string MarkDescHum { get; set; }
        public Pen MarkDescPen { get; set; }
        public string MarkDescTem { get; set; }
        public bool MarkDisable { get; set; }
        public Pen MarkPen { get; set; }
        public float MaxHum { get; set; }
        public float MaxTem { get; set; }
        public float MinHum { get; set; }
        public float MinTem { get; set; }
        public Pen NormalHumPen { get; set; }
        public Pen NormalNoteHumPen { get; set; }
        public Pen NormalNoteTemPen { get; set; }
        public Pen NormalTemPen { get; set; }
        public Pen PausePen { get; set; }
        public string ProbeMode { get; set; }
        public int ProbeModeHum { get; set; }
        public string TemUnit { get; set; }
        public string TimeFormat { get; set; }
        public float UpRangeHum { get; set; }
        public float UpRangeTem { get; set; }
        public float USBTempVAL { get; set; }
        public int XAxisStyle { get; set; }
        /// <summary>
        /// This is the number of grid intervals, and zero or less means five.
        /// </summary>
        public int YAxisSeparateNumbre { get; set; }

        public Curve()
        {
            // Double buffering renders each paint off-screen first, so the repaint on every resize
            // does not flicker.
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        /// <summary>
        /// 0 or 3: temperature and humidity; 1: temperature only; 2: humidity only.
        /// </summary>
        public void SetShowType(int type)
        {
            // This only stores the mode, and nothing is recomputed. Call it before GetGraph so the
            // ranges match what is shown.
            showType = type;
        }

        /// <summary>
        /// Any type but 2 shows temperature and any type but 1 shows humidity, so an unknown value
        /// shows both.
        /// </summary>
        private bool ShowTemperature { get { return showType != 2; } }
        private bool ShowHumidity { get { return showType != 1; } }

        /// <summary>
        /// Draws the datasets: their time range on the x axis, temperature on the left axis and
        /// humidity on the right one.
        /// </summary>
        public void GetGraph(List<Parameters> list)
        {
            datasets = list;
            // Rows are read into arrays once, so ranges and every repaint reuse them instead of
            // walking each DataTable again.
            rows = list.Select(p => p.RecordDT.Rows.Cast<DataRow>().ToArray()).ToList();
            var times = ShownRows().Select(r => (DateTime)r["Time"]).ToList();
            // With no shown rows the x axis becomes an empty hour starting now.
            Dt_beginTime = times.Count > 0 ? times.Min() : DateTime.Now;
            Dt_endTime = times.Count > 0 ? times.Max() : Dt_beginTime.AddHours(1);
            Int_dataCount = times.Count;
            // Range pads the data by one unit each way and rounds outward. For example,
            // temperatures 21.3 to 24.8 give floor(20.3) = 20 and ceil(25.8) = 26. A hidden sensor
            // or no measured values gives 0 to 100.
            Range("Value1", ShowTemperature, out float minTem, out float maxTem);
            Range("Value2", ShowHumidity, out float minHum, out float maxHum);
            MinTem = DownRangeTem = minTem;
            MaxTem = UpRangeTem = maxTem;
            MinHum = DownRangeHum = minHum;
            MaxHum = UpRangeHum = maxHum;
            Invalidate();
        }

        /// <summary>
        /// Keeps the chart as drawn now as a bitmap.
        /// </summary>
        public void SaveBtmp(bool export)
        {
            Export = export;
            // The previous image is disposed before it is replaced, since a GDI+ bitmap holds
            // unmanaged memory.
            bitmap?.Dispose();
            // The bitmap is at least 400 by 200, so even a collapsed control yields a 280 by 140
            // plot after the margins.
            bitmap = new Bitmap(Math.Max(Width, 400), Math.Max(Height, 200));
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                Draw(g, bitmap.Size);
            }
        }

        /// <summary>
        /// Saves the kept chart (or a fresh one) as a JPEG at ImagePath for the report.
        /// </summary>
        public void drawMarkToJPG()
        {
            // Without an earlier SaveBtmp, this renders now with Export set. A kept bitmap is
            // saved as it was, even if GetGraph has run since.
            if (bitmap == null) SaveBtmp(true);
            bitmap.Save(ImagePath, ImageFormat.Jpeg);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics, ClientSize);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        private bool IsShown(int dataset)
        {
            // A null list, or a dataset past the list's end, counts as shown. For example, with
            // three flags and five datasets, datasets 3 and 4 are always drawn.
            return CurveDisplayState == null || dataset >= CurveDisplayState.Count || CurveDisplayState[dataset];
        }

        /// <summary>
        /// The rows of every shown dataset.
        /// </summary>
        private IEnumerable<DataRow> ShownRows()
        {
            // The indexed Where keeps flag i tied to dataset i's rows.
            return rows.Where((r, i) => IsShown(i)).SelectMany(r => r);
        }

        private void Range(string column, bool shown, out float min, out float max)
        {
            // Only rows that Parameters.IsMeasured accepts for the column feed the range. The cast
            // unboxes, so the column must hold float values.
            var values = shown ? ShownRows().Where(r => Parameters.IsMeasured(r, column)).Select(r => (float)r[column]).ToList() : new List<float>();
            min = values.Count > 0 ? (float)Math.Floor(values.Min() - 1) : 0;
            max = values.Count > 0 ? (float)Math.Ceiling(values.Max() + 1) : 100;
        }

        private Pen CurvePen(int i)
        {
            Pen[] pens = { CurvePen0, CurvePen1, CurvePen2, CurvePen3, CurvePen4, CurvePen5, CurvePen6, CurvePen7, CurvePen8, CurvePen9 };
            return pens[i % pens.Length] ?? new Pen(Colors[i % Colors.Length], 1.5f);
        }

        private void Draw(Graphics g, Size size)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(BackGroundColor.IsEmpty ? Color.White : BackGroundColor);
            var plot = new Rectangle(MarginLeft, MarginTop, size.Width - MarginLeft - MarginRight, size.Height - MarginTop - MarginBottom);
            // A control 120 pixels wide or less, or 60 high or less, gets only the background.
            if (plot.Width <= 0 || plot.Height <= 0) return;
            Font font = FrameFont ?? Font;
            g.DrawRectangle(FramePen ?? Pens.Black, plot);

            // The span is at least one second, so a single timestamp does not divide by zero.
            double span = Math.Max((Dt_endTime - Dt_beginTime).TotalSeconds, 1);
            // Times map linearly to x. With a 3600-second span and a 600-pixel plot, 30 minutes in
            // lands 300 pixels right of the left edge.
            Func<DateTime, float> x = t => plot.Left + (float)((t - Dt_beginTime).TotalSeconds / span * plot.Width);
            // Values map upward from the plot bottom. The range is floored at 0.1, so equal bounds
            // still give a finite result. For example, 23 on a 20–26 axis in a 300-pixel plot sits
            // 150 pixels up.
            Func<float, float, float, float> y = (v, min, max) => plot.Bottom - (v - min) / Math.Max(max - min, 0.1f) * plot.Height;

            // Axis labels: five steps on each axis.
            int steps = YAxisSeparateNumbre > 0 ? YAxisSeparateNumbre : 5;
            // Each step draws a grid line plus the left, right and time labels at fraction
            // s/steps. The loop runs through s = steps so both ends are labelled.
            for (int s = 0; s <= steps; s++)
            {
                float fy = plot.Bottom - plot.Height * s / (float)steps;
                g.DrawLine(DottedLineYAxis ?? new Pen(Color.LightGray) { DashStyle = DashStyle.Dot }, plot.Left, fy, plot.Right, fy);
                if (ShowTemperature)
                    g.DrawString((MinTem + (MaxTem - MinTem) * s / steps).ToString(Default.OneDecimalPoint), font, Brushes.Black, 2, fy - 7);
                if (ShowHumidity)
                    g.DrawString((MinHum + (MaxHum - MinHum) * s / steps).ToString(Default.OneDecimalPoint), font, Brushes.Black, plot.Right + 4, fy - 7);
                // The time label uses the same fraction of the span as its grid line, and its text
                // starts 35 pixels left of that position.
                DateTime t = Dt_beginTime.AddSeconds(span * s / steps);
                g.DrawString(t.ToString(DateFormat ?? "MM-dd") + " " + t.ToString(TimeFormat ?? "HH:mm"), font, Brushes.Black,
                    plot.Left + plot.Width * s / (float)steps - 35, plot.Bottom + 4);
            }
            if (ShowTemperature) g.DrawString(Public.Sensor1Name + " (" + (TemUnit ?? Public.Sensor1Unit) + ")", font, Brushes.Black, 2, 2);
            if (ShowHumidity) g.DrawString(Public.Sensor2Name + " (" + Public.Sensor2Unit + ")", font, Brushes.Black, plot.Right - 40, 2);

            for (int i = 0; i < datasets.Count; i++)
            {
                if (!IsShown(i)) continue;
                Parameters p = datasets[i];
                if (ShowTemperature)
                {
                    DrawSeries(g, rows[i], "Value1", CurvePen(i), t => x(t), v => y(v, MinTem, MaxTem));
                    // Alarm lines use only the first entry of each limit array, and only when the
                    // temperature alarm mode is positive.
                    if (p.AlarmModeTempValue > 0)
                    {
                        DrawLimit(g, plot, y(p.UpperLimitTempValue[0], MinTem, MaxTem), AlarmLineUPPen ?? new Pen(Color.Red) { DashStyle = DashStyle.Dash });
                        DrawLimit(g, plot, y(p.LowerLimitTempValue[0], MinTem, MaxTem), AlarmLineDownPen ?? new Pen(Color.Blue) { DashStyle = DashStyle.Dash });
                    }
                }
                // Humidity also requires Sensor2AlarmAviable. It reuses the dataset's pen as a
                // dashed copy, so the shared pen stays solid.
                if (ShowHumidity && p.Sensor2AlarmAviable)
                {
                    Pen pen = (Pen)CurvePen(i).Clone();
                    pen.DashStyle = DashStyle.Dash;
                    DrawSeries(g, rows[i], "Value2", pen, t => x(t), v => y(v, MinHum, MaxHum));
                }
                // A mark needs a true Mark cell and a measured temperature. It is placed on the
                // temperature scale even in humidity-only mode, where that scale is 0 to 100.
                foreach (DataRow row in rows[i].Where(r => r["Mark"] is bool && (bool)r["Mark"] && Parameters.IsMeasured(r, "Value1")))
                {
                    float fx = x((DateTime)row["Time"]), fy = y((float)row["Value1"], MinTem, MaxTem);
                    g.DrawEllipse(MarkPen ?? new Pen(Color.Green, 2), fx - 4, fy - 4, 8, 8);
                }
            }
        }

        private static void DrawLimit(Graphics g, Rectangle plot, float y, Pen pen)
        {
            // A limit outside the value range would fall in the margins, so it is skipped.
            if (y >= plot.Top && y <= plot.Bottom) g.DrawLine(pen, plot.Left, y, plot.Right, y);
        }

        /// <summary>
        /// One line through the measured values of a column; a special value or a pause breaks it.
        /// </summary>
        private static void DrawSeries(Graphics g, DataRow[] rows, string column, Pen pen, Func<DateTime, float> x, Func<float, float> y)
        {
            var points = new List<PointF>();
            // A trailing null acts as a sentinel, so the last run of points is flushed after the
            // final row.
            foreach (DataRow row in rows.Concat(new DataRow[] { null }))
            {
                if (row != null && Parameters.IsMeasured(row, column))
                {
                    points.Add(new PointF(x((DateTime)row["Time"]), y((float)row[column])));
                    continue;
                }
                // DrawLines needs at least two points, so a lone point between breaks is drawn as
                // a 2-pixel circle instead.
                if (points.Count > 1) g.DrawLines(pen, points.ToArray());
                else if (points.Count == 1) g.DrawEllipse(pen, points[0].X - 1, points[0].Y - 1, 2, 2);
                points.Clear();
            }
        }
    }
}
