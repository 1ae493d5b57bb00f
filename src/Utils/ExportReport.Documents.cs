/*
 * Builds the dataset report as a PDF with iTextSharp and the record data as an .xls workbook with
 * NPOI's HSSF classes. Both exports take a list of Parameters objects and give each dataset its
 * own part of the file: a PDF section or a worksheet. The PDF section has a summary table, the
 * saved chart and the record table. Each worksheet has a header row and one row per record. Labels
 * go through T._, so the files use the current language.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using LanroVel.Consts;
using LanroVel.Controls;
using LanroVel.Models;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;

namespace LanroVel.Utils
{
    /// <summary>
    /// The PDF report and the Excel workbook of datasets.
    /// </summary>
    partial class ExportReport
    {
        /// <summary>
        /// Fonts with Chinese glyphs, tried in turn for the report's texts.
        /// </summary>
        private static readonly string[] CjkFonts =
        {
            "/usr/share/fonts/truetype/wqy/wqy-microhei.ttc,0",
            @"C:\Windows\Fonts\msyh.ttc,0",
            @"C:\Windows\Fonts\simsun.ttc,0",
        };

        private static BaseFont ReportFont()
        {
            // Each entry is "file,index" into a font collection; the index after the last comma is
            // cut off only for the existence check, and the first file found wins.
            string font = CjkFonts.FirstOrDefault(f => File.Exists(f.Substring(0, f.LastIndexOf(','))));
            // When no listed font exists, the report falls back to the built-in Helvetica with
            // WinAnsi encoding; a font that is found is embedded with Identity-H encoding.
            return font == null ? BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.WINANSI, false)
                : BaseFont.CreateFont(font, BaseFont.IDENTITY_H, BaseFont.EMBEDDED);
        }

        /// <summary>
        /// The time shown in a record cell of the PDF table: with the date for the first record
        /// and where the day changes, else the time of day only.
        /// </summary>
        private string cellTimeFormate(string time, int index, string previousTime)
        {
            DateTime t = Convert.ToDateTime(time);
            // A record at 23:59 and the next one at 00:01 fall on different days, so the second is
            // shown as "yy-MM-dd HH:mm"; a record at 00:02 after it is shown as "HH:mm:ss".
            return index == 0 || Convert.ToDateTime(previousTime).Date != t.Date ? t.ToString("yy-MM-dd HH:mm") : t.ToString("HH:mm:ss");
        }

        /// <summary>
        /// One section per dataset: the logger and its settings, the statistics, the chart saved by
        /// Curve.drawMarkToJPG and the record table.
        /// </summary>
        public void ExportPdf(List<Parameters> datasets, string path)
        {
            BaseFont baseFont = ReportFont();
            // Title at 14 pt bold, summary at 8 pt, and the record table at 5 pt.
            var title = new Font(baseFont, 14, Font.BOLD);
            var text = new Font(baseFont, 8);
            var normal = new Font(baseFont, 5);
            // FileMode.Create overwrites a file that already exists at the path.
            using (var stream = new FileStream(path, FileMode.Create))
            {
                var document = new Document(PageSize.A4, 36, 36, 36, 36);
                // The writer must be attached before Open so that the content added later goes
                // into the stream.
                PdfWriter.GetInstance(document, stream);
                document.Open();
                foreach (Parameters p in datasets)
                {
                    // This is a reference comparison, so every dataset after the first starts on a
                    // new page.
                    if (p != datasets[0]) document.NewPage();
                    document.Add(new Paragraph(T._("温湿度记录报告"), title) { Alignment = Element.ALIGN_CENTER, SpacingAfter = 10 });
                    document.Add(SummaryTable(p, text));
                    // Every dataset reads the same image file, so each section shows whichever
                    // chart was last saved there.
                    if (File.Exists(Curve.ImagePath))
                    {
                        Image chart = Image.GetInstance(Curve.ImagePath);
                        // 72 is the left and right margins of 36 points each, and the height is
                        // capped at 260 points.
                        chart.ScaleToFit(document.PageSize.Width - 72, 260);
                        chart.Alignment = Element.ALIGN_CENTER;
                        document.Add(chart);
                    }
                    // The record table always starts on a page of its own.
                    document.NewPage();
                    document.Add(DataTablePDF4Post(normal, normal, normal, normal, normal, normal, p));
                }
                // Closing the document writes the end of the PDF before the stream is disposed.
                document.Close();
            }
        }

        private PdfPTable SummaryTable(Parameters p, Font font)
        {
            // Each row holds two label and value pairs, which fill the four columns of the table.
            var rows = new List<string[]>
            {
                new[] { T._("设备型号"), p.ModelDesc, T._("序列号"), p.SerialNum },
                new[] { T._("行程编码"), p.TravelNum, T._("行程描述"), p.TravelDesc },
                new[] { T._("记录间隔"), p.IntervalDesc, T._("启动模式"), p.StartModelDesc },
                new[] { T._("启动延时"), p.DelayTimeDSC, T._("时区"), p.TimeZoneDesc },
                new[] { T._("停止模式"), p.StopModeSetDesc, T._("报警模式"), p.AlarmModeTempDesc },
                new[] { T._("报警上限") + " (" + Public.Sensor1Unit + ")", p.UpperLimitTempDSC[0], T._("报警下限") + " (" + Public.Sensor1Unit + ")", p.LowerLimitTempDSC[0] },
                new[] { T._("最大值") + " (" + Public.Sensor1Unit + ")", p.MaxTemDSC, T._("最小值") + " (" + Public.Sensor1Unit + ")", p.MinTemDSC },
                new[] { T._("平均值") + " (" + Public.Sensor1Unit + ")", p.AverageTemDSC, T._("平均动力学温度 (MKT)"), p.MKTDSC },
            };
            // The second sensor's rows are added only when Sensor2AlarmAviable is set.
            if (p.Sensor2AlarmAviable)
            {
                rows.Add(new[] { T._("最大值") + " (" + Public.Sensor2Unit + ")", p.MaxHumiDSC, T._("最小值") + " (" + Public.Sensor2Unit + ")", p.MinHumiDSC });
                rows.Add(new[] { T._("平均值") + " (" + Public.Sensor2Unit + ")", p.AverageHumiDSC, T._("报警上限/下限") + " (" + Public.Sensor2Unit + ")", p.UpperLimitHumiDSC[0] + " / " + p.LowerLimitHumiDSC[0] });
            }
            rows.Add(new[] { T._("首条记录时间"), p.FirstRecordTimeDSC, T._("末条记录时间"), p.LastRecordTIimeDSC });
            rows.Add(new[] { T._("已记录次数"), p.RecordsNumberActual.ToString(), T._("持续时间"), p.ElapsedTimeDesc });

            var table = new PdfPTable(4) { WidthPercentage = 100, SpacingAfter = 10 };
            // Flattening the rows row by row puts four cells in each table row; a null value
            // becomes an empty cell.
            foreach (string cell in rows.SelectMany(r => r))
            {
                table.AddCell(new PdfPCell(new Phrase(cell ?? string.Empty, font)) { Padding = 3 });
            }
            return table;
        }

        /// <summary>
        /// One sheet per dataset: a header row, then one row per record as DataTableExcel writes it,
        /// coloured as the data table is (paused gray, above the limit red, below blue, marked
        /// green).
        /// </summary>
        public void ExportExcel(List<Parameters> datasets, string path)
        {
            var workbook = new HSSFWorkbook();
            // Five styles, one per font colour, are made once and shared by every cell of every
            // sheet.
            Func<short, HSSFCellStyle> style = color =>
            {
                var s = (HSSFCellStyle)workbook.CreateCellStyle();
                IFont f = workbook.CreateFont();
                f.Color = color;
                s.SetFont(f);
                return s;
            };
            HSSFCellStyle pause = style(HSSFColor.Grey50Percent.Index), up = style(HSSFColor.Red.Index),
                normal = style(HSSFColor.Black.Index), down = style(HSSFColor.Blue.Index), mark = style(HSSFColor.Green.Index);

            for (int d = 0; d < datasets.Count; d++)
            {
                Parameters p = datasets[d];
                // The number in front of the serial keeps sheet names distinct when two datasets
                // come from the same logger, for example "1 X" and "2 X".
                var sheet = (HSSFSheet)workbook.CreateSheet((d + 1) + " " + p.SerialNum);
                var header = new List<string> { T._("序号"), T._("时间"), Public.Sensor1Unit };
                // The second sensor column is left out for model value 53256 when its sensor type
                // text equals the translated "内置".
                if (p.Sensor2AlarmAviable && !(p.ModelValue == 53256 && p.SensorTypeTempDesc == T._("内置"))) header.Add(Public.Sensor2Unit);
                if (p.IlluminationAviable) header.Add(T._("光照"));
                IRow head = sheet.CreateRow(0);
                for (int c = 0; c < header.Count; c++)
                {
                    head.CreateCell(c).SetCellValue(header[c]);
                }
                // Widths are in 1/256ths of a character, so the time column is 20 characters wide.
                sheet.SetColumnWidth(1, 20 * 256);
                for (int r = 0; r < p.RecordDT.Rows.Count; r++)
                {
                    // Records start at sheet row 1, because the header takes row 0.
                    var row = (HSSFRow)sheet.CreateRow(r + 1);
                    DataTableExcel(p, sheet, r + 1, p.RecordDT.Rows[r], pause, pause, up, up, normal, normal, down, down, mark, mark, ref row, 0);
                }
            }
            // The file is written only after every sheet is built.
            using (var stream = new FileStream(path, FileMode.Create))
            {
                workbook.Write(stream);
            }
        }
    }
}
