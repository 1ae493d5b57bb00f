/*
 * Builds the tabular parts of a logger report: a PDF grid of records and one Excel row per record,
 * each showing a record's time, its readings and its status. DataTablePDF4Post asks
 * dataTableColumnNumber for the number of cells per record (2, 3 or 4) and lays out
 * loggerPar.RecordDT as six side-by-side column groups of 100 rows each. DataTableExcel is called
 * once per DataRow and fills one HSSF row from a given starting column. Both methods share the
 * same way of choosing a colour or style. Status values -1001, -1002 and
 * Default.ErrorValueSoftware come first, then the Pause flag, then the first-element temperature
 * and humidity limits, and Mark overrides the result.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Data;
using System.Data.SQLite;
using System.Windows.Media;
using LanroVel.Utils;
using LanroVel.Models;
using iTextSharp.text;
using iTextSharp.text.pdf;
using EU = LanroVel.Utils;
using LanroVel;
using LanroVel.Consts;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.HSSF.Util;

namespace LanroVel.Utils
{
    partial class ExportReport
    {
		/// <summary>
		/// Returns a PdfPTable with DataTableColumn * 6 columns and one repeating header row.
		/// Record n sits in block n / 600, in group (n % 600) / 100 and in row n % 100 of that
		/// block. Each record adds exactly DataTableColumn cells to the table, and each missing
		/// record adds the same number of blank cells. Only the font colours matter from the font
		/// arguments, because every font is replaced by 5-point Arial below.
		/// </summary>
		private PdfPTable DataTablePDF4Post(Font fontNormal, Font fontPause, Font fontUp, Font fontDown, Font fontMark, Font fontBatter, Parameters loggerPar)
        {
            // Only the date/time header cell depends on this flag. For Chinese it keeps the font
            // passed in through fontTimeHead; otherwise it uses the Arial font.
            bool isChinese = (T.CurrLang == "zh" || T.CurrLang == "zh-TW");

            //切换为适用于英文的字体（目前为中文字体）
            Font fontTimeHead = fontNormal;

            // Every incoming font is replaced by 5-point Arial, so the passed-in fonts matter only
            // through fontTimeHead. Colours: normal is black, pause is gray, mark is green, and up
            // and battery are red.
            Font fontNormalEng = FontFactory.GetFont("Arial", 5, Font.NORMAL, BaseColor.Black);
            Font fontPauseEng = FontFactory.GetFont("Arial", 5, Font.NORMAL, BaseColor.Gray);
            Font fontMarkEng = FontFactory.GetFont("Arial", 5, Font.NORMAL, BaseColor.Green);
            Font fontDownEng = FontFactory.GetFont("Arial", 5, Font.NORMAL, BaseColor.Blue);
            Font fontBatterEng = FontFactory.GetFont("Arial", 5, Font.NORMAL, BaseColor.Red);

            fontNormal  = fontNormalEng;
            fontPause   = fontPauseEng;
            // Above-limit records are drawn with the red font, and below-limit records
            // with the blue one.
            fontUp      = fontBatterEng;
            fontDown    = fontDownEng;
            fontMark    = fontMarkEng;
            fontBatter  = fontBatterEng;

            if (!isChinese)
                fontTimeHead = fontNormal;

            Font fontDelayed;

            string delayedText = string.Empty;

            PdfPTable datatable;
            int DataTableColumn = 3; //数据表列数
            // Column titles for one group: the date/time label and the two sensor unit strings.
            // The branches below rebuild this list so that it has exactly DataTableColumn entries.
            List<string> tableHeadList = new List<string>() { T._("pdf.table.col.日期时间"), Public.Sensor1Unit, Public.Sensor2Unit };

            //根据探头类型调整“数据列”长度和数据表列数
            datatable = new PdfPTable(DataTableColumn * 6);
            datatable.SetWidths(new int[] { 4, 5, 5, 4, 5, 5, 4, 5, 5, 4, 5, 5, 4, 5, 5, 4, 5, 5 });

            int excelColumnIndex = 0;
            bool IlluminationAviable = false;
            // IlluminationAviable is read only when Public.ContainProperty reports the property. A
            // false or absent flag both leave the local value false, and dataTableColumnNumber
            // applies the same test.
            if (Public.ContainProperty(loggerPar, "IlluminationAviable"))
            {
                if (loggerPar.IlluminationAviable)
                {
                    IlluminationAviable = true;
                }
            }
            // dataTableColumnNumber only ever returns 2, 3 or 4, so exactly one of the branches
            // below replaces the table. Each width array has DataTableColumn * 6 relative entries,
            // which is one pattern per group repeated six times.
            DataTableColumn = dataTableColumnNumber(loggerPar);
            if (DataTableColumn == 4)
            {
                // Four cells per record: time, sensor 1, sensor 2 and the illumination mark. The
                // narrow last width of 2 holds only a symbol.
                datatable = new PdfPTable(DataTableColumn * 6);
                datatable.SetWidths(new int[] { 6, 4, 4, 2, 6, 4, 4, 2, 6, 4, 4, 2, 6, 4, 4, 2, 6, 4, 4, 2, 6, 4, 4, 2 });
                tableHeadList = new List<string>(DataTableColumn);
                tableHeadList.Add(T._("pdf.table.col.日期时间"));
                tableHeadList.Add(Public.Sensor1Unit);
                tableHeadList.Add(Public.Sensor2Unit);
                tableHeadList.Add(string.Empty);//光照灵敏度
            }
            else if (DataTableColumn == 3 && !IlluminationAviable)
            {
                datatable = new PdfPTable(DataTableColumn * 6);
                // Three cells per record, where the third is sensor 2. The time cell gets the
                // widest share, 9 of every 16 units.
                datatable.SetWidths(new int[] { 9, 4, 3, 9, 4, 3, 9, 4, 3, 9, 4, 3, 9, 4, 3, 9, 4, 3 });
                tableHeadList = new List<string>(DataTableColumn);
                tableHeadList.Add(T._("pdf.table.col.日期时间"));
                tableHeadList.Add(Public.Sensor1Unit);
                tableHeadList.Add(Public.Sensor2Unit);
            }
            else if (DataTableColumn == 3 && IlluminationAviable)
            {
                datatable = new PdfPTable(DataTableColumn * 6);
                // Three cells per record, where the third is the illumination mark rather than
                // sensor 2. For that reason the header list has an empty third title and no
                // Sensor2Unit.
                datatable.SetWidths(new int[] { 5, 4, 4, 5, 4, 4, 5, 4, 4, 5, 4, 4, 5, 4, 4, 5, 4, 4 });
                tableHeadList = new List<string>(DataTableColumn);
                tableHeadList.Add(T._("pdf.table.col.日期时间"));
                tableHeadList.Add(Public.Sensor1Unit);
                tableHeadList.Add(string.Empty);//光照灵敏度
            }
            else if (DataTableColumn == 2)
            {
                datatable = new PdfPTable(DataTableColumn * 6);
                // Two cells per record, time and sensor 1, with a 9:7 split in each of the six
                // groups.
                datatable.SetWidths(new int[] { 9, 7, 9, 7, 9, 7, 9, 7, 9, 7, 9, 7 });
                tableHeadList = new List<string>(DataTableColumn);
                tableHeadList.Add(T._("pdf.table.col.日期时间"));
                tableHeadList.Add(Public.Sensor1Unit);
            }
            //添加列头
            PdfPCell tableHeadCell;
            datatable.DefaultCell.FixedHeight = 7f;
            datatable.DefaultCell.Padding = 0f;
            float borderWidth = 1.2f;
            // The header row writes the group titles six times, with i running from 1 to
            // DataTableColumn * 6 and i % DataTableColumn giving the position in the group. With 4
            // cells per record, i = 1 gives the time title, i = 2 gives Sensor1Unit, i = 3 gives
            // Sensor2Unit and i = 4 gives the empty illumination title. With 2 cells per record
            // the middle branch is never reached.
            for (int i = 1; i <= DataTableColumn * 6; i++)
            {
                if (i % DataTableColumn == 1)
                {
                    // The time title is the only cell that uses fontTimeHead, so it keeps the
                    // passed-in font for Chinese.
                    tableHeadCell = new PdfPCell(new Paragraph(tableHeadList[0], fontTimeHead));
                    tableHeadCell.Padding = 0.5f;
                    tableHeadCell.FixedHeight = 7.7f;
                    tableHeadCell.Border = PdfPCell.BOTTOM_BORDER | PdfPCell.LEFT_BORDER | PdfPCell.TOP_BORDER;
                    tableHeadCell.BorderWidth = borderWidth;
                    datatable.AddCell(tableHeadCell);
                }
                else if (i % DataTableColumn == 0)
                {
                    tableHeadCell = new PdfPCell(new Paragraph(tableHeadList[DataTableColumn - 1], fontNormal));
                    tableHeadCell.Padding = 0.5f;
                    tableHeadCell.HorizontalAlignment = Element.ALIGN_CENTER;
                    tableHeadCell.FixedHeight = 7.7f;
                    tableHeadCell.Border = PdfPCell.BOTTOM_BORDER | PdfPCell.RIGHT_BORDER | PdfPCell.TOP_BORDER;
                    tableHeadCell.BorderWidth = borderWidth;
                    datatable.AddCell(tableHeadCell);
                }
                else
                {
                    tableHeadCell = new PdfPCell(new Paragraph(tableHeadList[(i % DataTableColumn) - 1], fontNormal));
                    tableHeadCell.Padding = 0.5f;
                    tableHeadCell.HorizontalAlignment = Element.ALIGN_CENTER;
                    tableHeadCell.FixedHeight = 7.7f;
                    tableHeadCell.Border = PdfPCell.TOP_BORDER | PdfPCell.BOTTOM_BORDER;
                    tableHeadCell.BorderWidth = borderWidth;
                    datatable.AddCell(tableHeadCell);
                }
            }
            // iTextSharp repeats this first row at the top of every page the table spans.
            datatable.HeaderRows = 1;

            // Each column group holds 100 records, so one block of the table covers 600 records.
            int copies = 100;
            int rowCount = copies - 1; //每一栏数量，因为下面循环是从0开始，所以 -1
            float cellHeight = 7;
            float cellPadding = 0.5f;

            #region 设置列
            // The outer loop steps one block of 600 records at a time. With 1300 records the
            // blocks start at 0, 600 and 1200, and the third block fills only its first group with
            // records 1200 to 1299. With no records the loop never runs and the table holds only
            // the header.
            for (int i = 0; i < loggerPar.RecordDT.Rows.Count; i += (6 * copies))//一次循环一个表格，即6栏, 行索引
            {
                // rowCount is 99 on both paths, so every block produces all 100 table rows, and
                // slots past the last record are padded with blank cells.
                if (i + copies > loggerPar.RecordDT.Rows.Count)
                {
                    rowCount = 99;
                }
                for (int j = 0; j <= rowCount; j++)//一栏的行数
                {
                    // k picks the group from left to right, so one table row holds six records
                    // that are 100 apart. Records therefore read down the first group and continue
                    // at the top of the next one.
                    for (int k = 1; k <= (6); k++)//每一行的列数
                    {
                        // Record index = block start + row + 100 × (group - 1). For example, i =
                        // 600, j = 5 and k = 3 give record 805.
                        if ((i + j + (copies) * (k - 1)) < loggerPar.RecordDT.Rows.Count)
                        {
                            #region 设置表格字体

                            // The (float) unbox needs Value1 stored as System.Single. A DBNull
                            // value would throw here. Status values are tested before the alarm
                            // limits, so USB, error, pause and low-voltage records all start with
                            // the gray font.
                            if ((float)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value1"] == Default.ErrorValueSoftware || (float)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value1"] == -1001.0f)//USB
                            {
                                fontDelayed = fontPause;
                            }
                            else if ((bool)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Pause"])//暂停
                            {
                                fontDelayed = fontPause;
                            }
                            else if ((float)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value1"] == -1002.0f)//低电压
                            {
                                fontDelayed = fontPause;//低电压
                            }
                            else//正常
                            {
                                // This is a plain string comparison with the translated no-alarm
                                // text. AlarmModeTempDesc must therefore hold that text in the
                                // current language to switch limit colouring off.
                                if (loggerPar.AlarmModeTempDesc == T._("无报警"))
                                {
                                    fontDelayed = fontNormal;
                                }
                                else
                                {
                                    // Only the first element of each limit array is used, and both
                                    // tests are strict. With an upper limit of 8.0, a reading of
                                    // 8.5 turns red, while exactly 8.0 stays black.
                                    if (Convert.ToSingle(loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value1"]) > loggerPar.UpperLimitTempValue[0])
                                    {
                                        fontDelayed = fontUp;
                                    }
                                    else if (Convert.ToSingle(loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value1"]) < loggerPar.LowerLimitTempValue[0])
                                    {
                                        fontDelayed = fontDown;
                                    }
                                    else
                                    {
                                        fontDelayed = fontNormal;
                                    }
                                    if (loggerPar.Sensor2AlarmAviable)
                                    {
                                        try
                                        {
                                            // This is a reference comparison with fontNormal.
                                            // Value2 is consulted only when Value1 was within
                                            // limits, so a Value1 alarm wins: Value1 above and
                                            // Value2 below still gives red.
                                            if (fontDelayed == fontNormal)
                                            {
                                                if ((float)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value2"] > loggerPar.UpperLimitHumiValue[0])
                                                {
                                                    fontDelayed = fontUp;
                                                }
                                                else if ((float)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value2"] < loggerPar.LowerLimitHumiValue[0])
                                                {
                                                    fontDelayed = fontDown;
                                                }
                                            }
                                        }
                                        catch (Exception )
                                        {
                                            // A DBNull or non-float Value2 makes the cast above
                                            // throw. The record then keeps the normal font instead
                                            // of aborting the table.
                                            fontDelayed = fontNormal;
                                        }
                                    }
                                }
                            }

                            // Mark is applied after the alarm and pause choices, so a marked
                            // record is green whatever its limits.
                            if ((bool)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Mark"])//标记
                            {
                                fontDelayed = fontMark;
                            }
                            
                            // This check runs after the mark override, so a low-voltage record
                            // turns red even when it is marked.
                            if ((float)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value1"] == -1002.0f)//低电压
                            {
                                delayedText = "  " + T._("低电压");
                                // A red copy, so the shared pause or mark font keeps its colour.
                                fontDelayed = new Font(fontDelayed);
                                fontDelayed.Color = BaseColor.Red;
                            }
                            #endregion

                            #region 加入时间列 显示记录时间，或其他状态。D1的测温范围，暂停，USB，当为-100x且不是D1的测温范围时，显示 NC
                            // 处理间断性或者连续性，时间点转换
                            //表格得时间间隔和记录时间间隔设置为一样
                            if (i + j + (copies) * (k - 1) == 0)
                            {
                                // The first record has no earlier row, so it passes its own time
                                // as the previous time. Every other record passes the time of the
                                // record just before it.
                                delayedText = cellTimeFormate(loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Time"].ToString(), i + j + (copies) * (k - 1), loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Time"].ToString());
                            }
                            else
                            {
                                delayedText = cellTimeFormate(loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Time"].ToString(), i + j + (copies) * (k - 1), loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1) - 1]["Time"].ToString());
                            }

                            // The time cell uses the record's font, so the time takes the same
                            // colour as the reading.
                            tableHeadCell = new PdfPCell(new Paragraph(delayedText, fontDelayed));
                            tableHeadCell = new PdfPCell(new Paragraph(delayedText, fontDelayed));
                            tableHeadCell.Padding = cellPadding;
                            tableHeadCell.HorizontalAlignment = Element.ALIGN_CENTER;
                            tableHeadCell.FixedHeight = cellHeight;
                            // Together with the left edge on the time cell and the right edge on
                            // the group's last cell, these top and bottom edges draw a box around
                            // each 100-row group.
                            if (j == 0)
                            {
                                tableHeadCell.Border = PdfPCell.LEFT_BORDER | PdfPCell.TOP_BORDER;
                            }
                            else if (j == 99)
                            {
                                tableHeadCell.Border = PdfPCell.LEFT_BORDER | PdfPCell.BOTTOM_BORDER;
                            }
                            else
                            {
                                tableHeadCell.Border = PdfPCell.LEFT_BORDER;
                            }
                            tableHeadCell.BorderWidth = 1.2f;//更粗的表格边框
                            datatable.AddCell(tableHeadCell);
                            delayedText = string.Empty;
                            #endregion

                            #region 加入数据列
                            //判断是否是暂停or USB数据or lowerEdge
                            if ((bool)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Pause"])
                            {
                                // Pause is checked before the Value1 status values here, so a
                                // paused record shows the pause text whatever Value1 holds.
                                tableHeadCell = new PdfPCell(new Paragraph(T._("暂停"), fontDelayed));
                            }
                            else if ((float)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value1"] == -1001.0f)
                            {
                                tableHeadCell = new PdfPCell(new Paragraph("   " + T._("USB"), fontDelayed));
                            }
                            else if ((float)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value1"] == Default.ErrorValueSoftware)
                            {
                                tableHeadCell = new PdfPCell(new Paragraph("   " + T._("NC"), fontDelayed));
                            }
                            else if ((float)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value1"] == -1002.0f)
                            {
                                tableHeadCell = new PdfPCell(new Paragraph("    " + T._("低电压"), fontDelayed));
                            }
                            else
                            {
                                // Readings use Default.OneDecimalPoint. The leading spaces only
                                // push the text within a cell, with more padding in the two-cell
                                // layout.
                                if (DataTableColumn == 2)
                                    tableHeadCell = new PdfPCell(new Paragraph("     " + Convert.ToSingle(loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value1"]).ToString(Default.OneDecimalPoint), fontDelayed));
                                else if (DataTableColumn == 3)
                                    tableHeadCell = new PdfPCell(new Paragraph("  " + Convert.ToSingle(loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value1"]).ToString(Default.OneDecimalPoint), fontDelayed));
                                else
                                    tableHeadCell = new PdfPCell(new Paragraph("  " + Convert.ToSingle(loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value1"]).ToString(Default.OneDecimalPoint), fontDelayed));
                            }

                            //单探头
                            if (DataTableColumn == 2)
                            {
                                // In the two-cell layout the sensor 1 cell is the last cell in its
                                // group, so it carries the right edge of the box.
                                if (j == 0)
                                {
                                    tableHeadCell.Border = PdfPCell.RIGHT_BORDER | PdfPCell.TOP_BORDER;
                                }
                                else if (j == 99)
                                {
                                    tableHeadCell.Border = PdfPCell.RIGHT_BORDER | PdfPCell.BOTTOM_BORDER;
                                }
                                else
                                {
                                    tableHeadCell.Border = PdfPCell.RIGHT_BORDER;
                                }
                            }
                            //双探头
                            else
                            {
                                // In wider layouts the sensor 1 cell is a middle cell, so it gets
                                // only the top and bottom edges of the box.
                                if (j == 0)
                                {
                                    tableHeadCell.Border = PdfPCell.TOP_BORDER;
                                }
                                else if (j == 99)
                                {
                                    tableHeadCell.Border = PdfPCell.BOTTOM_BORDER;
                                }
                                else
                                {
                                    tableHeadCell.Border = 0;
                                }
                            }
                            tableHeadCell.BorderWidth = 1.2f;//更粗的表格边框
                            tableHeadCell.Padding = cellPadding;
                            tableHeadCell.HorizontalAlignment = Element.ALIGN_CENTER;
                            tableHeadCell.FixedHeight = cellHeight;
                            datatable.AddCell(tableHeadCell);

                            //判断能否从数据表中获取第二探头的温度（不能获取为内置传感器类型）即添加第二探头数据
                            if (DataTableColumn == 3 && !IlluminationAviable)
                            {
                                // Sensor 2 values are shown only for SensorNumberValue 0 or 3. Any
                                // other value still adds a blank cell so that the record keeps its
                                // three cells.
                                if (loggerPar.SensorNumberValue == 0 || loggerPar.SensorNumberValue == 3)
                                {
                                    if ((bool)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Pause"])
                                    {
                                        tableHeadCell = new PdfPCell(new Paragraph("", fontDelayed));
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Here the status values are tested on Value2 itself,
                                            // unlike the four-cell layout, which prints Value2 as
                                            // a number without these checks.
                                            if ((float)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value2"] == -1001.0f)
                                            {
                                                tableHeadCell = new PdfPCell(new Paragraph("   " + T._("USB"), fontDelayed));
                                            }
                                            else if ((float)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value2"] == Default.ErrorValueSoftware)
                                            {
                                                tableHeadCell = new PdfPCell(new Paragraph("   " + T._("NC"), fontDelayed));
                                            }
                                            else if ((float)loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value2"] == -1002.0f)//低电压
                                            {
                                                tableHeadCell = new PdfPCell(new Paragraph(T._("低电压"), fontDelayed));
                                            }
                                            else
                                            {
                                                string sensor2Unit = Public.Sensor2Unit;
                                                
                                                if(false == string.IsNullOrEmpty(sensor2Unit) && sensor2Unit.StartsWith("%"))
                                                {
                                                    sensor2Unit = "%";
                                                }
                                                tableHeadCell = new PdfPCell(new Paragraph(" " + Convert.ToSingle(loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value2"]).ToString(Default.OneDecimalPoint), fontDelayed));
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            // A DBNull or non-float Value2 makes a cast above
                                            // throw, and the cell then shows NC.
                                            tableHeadCell = new PdfPCell(new Paragraph("   " + T._("NC"), fontDelayed));
                                        }
                                    }
                                }
                                else
                                {
                                    //没有探头 cell为空
                                    tableHeadCell = new PdfPCell(new Paragraph("   " + string.Empty, fontDelayed));
                                }

                                tableHeadCell.Padding = 0.5f;
                                tableHeadCell.BorderWidth = 1.2f;//更粗的表格边框

                                // This cell is the last of the group in the three-cell layout, so
                                // it closes the box on the right.
                                if (j == 0)
                                {
                                    tableHeadCell.Border = PdfPCell.RIGHT_BORDER | PdfPCell.TOP_BORDER;
                                }
                                else if (j == 99)
                                {
                                    tableHeadCell.Border = PdfPCell.RIGHT_BORDER | PdfPCell.BOTTOM_BORDER;
                                }
                                else
                                {
                                    tableHeadCell.Border = PdfPCell.RIGHT_BORDER;
                                }

                                tableHeadCell.HorizontalAlignment = Element.ALIGN_CENTER;
                                datatable.AddCell(tableHeadCell);
                            }
                            //无2探头，有光照
                            else if (DataTableColumn == 3 && IlluminationAviable)
                            {
                                // object.Equals with a string is true only when the column holds
                                // the string "1". A numeric 1 does not match and leaves the cell
                                // empty.
                                if (loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Illumination"].Equals("1"))
                                {
                                    tableHeadCell = new PdfPCell(new Paragraph(Default.illuminationSymbol, fontDelayed));
                                }
                                else
                                {
                                    tableHeadCell = new PdfPCell(new Paragraph(string.Empty, fontDelayed));
                                }
                                tableHeadCell.Padding = 0.5f;
                                tableHeadCell.BorderWidth = 1.2f;//更粗的表格边框
                                //单探头
                                if (j == 0)
                                {
                                    tableHeadCell.Border = PdfPCell.RIGHT_BORDER | PdfPCell.TOP_BORDER;
                                }
                                else if (j == 99)
                                {
                                    tableHeadCell.Border = PdfPCell.RIGHT_BORDER | PdfPCell.BOTTOM_BORDER;
                                }
                                else
                                {
                                    tableHeadCell.Border = PdfPCell.RIGHT_BORDER;
                                }
                                tableHeadCell.HorizontalAlignment = Element.ALIGN_CENTER;
                                datatable.AddCell(tableHeadCell);
                            }
                            //有2探头
                            else if (DataTableColumn > 3)
                            {
                                #region MyRegion
                                // This is the four-cell layout. Value2 is printed through
                                // Convert.ToSingle, and a value it cannot convert, DBNull
                                // included, leaves a blank cell instead of NC.
                                if (loggerPar.SensorNumberValue == 0 || loggerPar.SensorNumberValue == 3)
                                {
                                    try
                                    {
                                        tableHeadCell = new PdfPCell(new Paragraph("  " + Convert.ToSingle(loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Value2"]).ToString(Default.OneDecimalPoint), fontDelayed));
                                    }
                                    catch (Exception)
                                    {
                                        tableHeadCell = new PdfPCell(new Paragraph("   " + string.Empty, fontDelayed));
                                    }
                                }
                                else
                                {
                                    tableHeadCell = new PdfPCell(new Paragraph("   " + string.Empty, fontDelayed));
                                }

                                tableHeadCell.Padding = 0.5f;
                                tableHeadCell.BorderWidth = 1.2f;//更粗的表格边框
                                #endregion
                                //双探头
                                if (j == 0)
                                {
                                    tableHeadCell.Border = PdfPCell.TOP_BORDER;
                                }
                                else if (j == 99)
                                {
                                    tableHeadCell.Border = PdfPCell.BOTTOM_BORDER;
                                }
                                else
                                {
                                    tableHeadCell.Border = 0;
                                }

                                tableHeadCell.HorizontalAlignment = Element.ALIGN_CENTER;
                                datatable.AddCell(tableHeadCell);
                            }
                            
                            // The illumination mark is the fourth and last cell in this layout, so
                            // it carries the right edge.
                            if (DataTableColumn == 4)
                            {
                                //有2探头，有光照
                                if (loggerPar.RecordDT.Rows[i + j + (copies) * (k - 1)]["Illumination"].Equals("1"))
                                {
                                    tableHeadCell = new PdfPCell(new Paragraph(Default.illuminationSymbol, fontDelayed));
                                }
                                else
                                {
                                    tableHeadCell = new PdfPCell(new Paragraph(string.Empty, fontDelayed));
                                }
                                tableHeadCell.Padding = 0.5f;
                                tableHeadCell.BorderWidth = 1.2f;//更粗的表格边框
                                //双探头
                                if (j == 0)
                                {
                                    tableHeadCell.Border = PdfPCell.RIGHT_BORDER | PdfPCell.TOP_BORDER;
                                }
                                else if (j == 99)
                                {
                                    tableHeadCell.Border = PdfPCell.RIGHT_BORDER | PdfPCell.BOTTOM_BORDER;
                                }
                                else
                                {
                                    tableHeadCell.Border = PdfPCell.RIGHT_BORDER;
                                }

                                tableHeadCell.HorizontalAlignment = Element.ALIGN_CENTER;
                                datatable.AddCell(tableHeadCell);
                            }
                            #endregion
                        }
                        else//表格行数剩余不足，添加空行
                        {
                            // Empty slots add exactly DataTableColumn blank cells, which keeps
                            // every table row at 6 × DataTableColumn cells. Fewer cells would push
                            // later records into the wrong columns.
                            for (int t = 0; t < DataTableColumn; t++)
                            {
                                tableHeadCell = new PdfPCell(new Paragraph(string.Empty, fontNormal));
                                tableHeadCell.BorderWidth = 1.2f;//更粗的表格边框
                                tableHeadCell.FixedHeight = cellHeight;
                                tableHeadCell.Padding = cellPadding;
                                // These borders mirror the record cells: left on the first cell,
                                // right on the last, and top or bottom on rows 0 and 99. This way
                                // a partly filled group is still boxed to full height.
                                if (j == 0)
                                {
                                    if (t == 0)
                                    {
                                        tableHeadCell.Border = PdfPCell.LEFT_BORDER | PdfPCell.TOP_BORDER;
                                    }

                                    else if (t == DataTableColumn - 1)
                                    {
                                        tableHeadCell.Border = PdfPCell.RIGHT_BORDER | PdfPCell.TOP_BORDER;
                                    }
                                    else
                                    {
                                        tableHeadCell.Border = PdfPCell.TOP_BORDER;
                                    }
                                }
                                else if (j == 99)
                                {
                                    if (t == 0)
                                    {
                                        tableHeadCell.Border = PdfPCell.LEFT_BORDER | PdfPCell.BOTTOM_BORDER;
                                    }
                                    else if (t == DataTableColumn - 1)
                                    {
                                        tableHeadCell.Border = PdfPCell.RIGHT_BORDER | PdfPCell.BOTTOM_BORDER;
                                    }
                                    else
                                    {
                                        tableHeadCell.Border = PdfPCell.BOTTOM_BORDER;
                                    }
                                }
                                else
                                {
                                    if (t == 0)
                                    {
                                        tableHeadCell.Border = PdfPCell.LEFT_BORDER;
                                    }
                                    else if (t == DataTableColumn - 1)
                                    {
                                        tableHeadCell.Border = PdfPCell.RIGHT_BORDER;
                                    }
                                    else
                                    {
                                        tableHeadCell.Border = 0;
                                    }
                                }

                                tableHeadCell.HorizontalAlignment = Element.ALIGN_CENTER;
                                datatable.AddCell(tableHeadCell);
                            }
                        }
                    }
                }
            }//添加每一行
            #endregion 设置列

            // The table holds the header row plus 100 rows for each started block of 600 records.
            return datatable;
        }
        /// <summary>
        /// Writes one DataRow into hssfrow, starting at excelColumnIndex. The cells are the Id, the
        /// time text, sensor 1 and then, depending on configuration, sensor 2 and the illumination
        /// mark. One style pair is chosen, a value style and a matching date style for the time
        /// cell. excelColumnIndex is a value parameter, so the caller's index does not move.
        /// </summary>
        private HSSFRow DataTableExcel(Parameters loggerPar, HSSFSheet sheet, int rowIndex, DataRow row, HSSFCellStyle cellStylePause, HSSFCellStyle dateStylePause, HSSFCellStyle cellStyleUp, HSSFCellStyle dateStyleUp, HSSFCellStyle cellStyleNormal, HSSFCellStyle dateStyleNormal, HSSFCellStyle cellStyleDown, HSSFCellStyle dateStyleDown, HSSFCellStyle cellStyleMark, HSSFCellStyle dateStyleMark, ref HSSFRow hssfrow, int excelColumnIndex)
        {
            // The row passed by reference is written as it is and returned as the same object.
            HSSFRow hssfrow1 = hssfrow;

            // If Value1 is DBNull and the record is not marked, the normal styles are the ones
            // applied.
            HSSFCellStyle cellStyle = cellStyleNormal;
            HSSFCellStyle cellTimeStyle = dateStyleNormal;
            // DBNull is tested first because every later (float) unbox would throw on it.
            if (row["Value1"] is DBNull)
            { }
            else
            {
                // Error, USB and paused records all take the pause styles.
                if ((float)row["Value1"] == Default.ErrorValueSoftware || (float)row["Value1"] == -1001.0f || (bool)row["Pause"])
                {
                    cellStyle = cellStylePause;
                    cellTimeStyle = dateStylePause;
                }
                else if ((float)row["Value1"] == -1002.0f)
                {
                    // Low-voltage records take the above-limit styles.
                    cellStyle = cellStyleUp;
                    cellTimeStyle = dateStyleUp;
                }
                else
                {
                    // A match with the translated no-alarm text skips all limit checks, as in the
                    // PDF table.
                    if (loggerPar.AlarmModeTempDesc == T._("无报警"))
                    {
                        cellStyle = cellStyleNormal;
                        cellTimeStyle = dateStyleNormal;
                    }
                    else
                    {
                        // Only element 0 of each limit array is used, and both tests are strict.
                        // With a lower limit of 2.0, a reading of 1.9 gets the below-limit styles,
                        // while exactly 2.0 stays normal.
                        if (Convert.ToSingle(row["Value1"]) > loggerPar.UpperLimitTempValue[0])
                        {
                            cellStyle = cellStyleUp;
                            cellTimeStyle = dateStyleUp;
                        }
                        else if (Convert.ToSingle(row["Value1"]) < loggerPar.LowerLimitTempValue[0])
                        {
                            cellStyle = cellStyleDown;
                            cellTimeStyle = dateStyleDown;
                        }
                        else
                        {
                            cellStyle = cellStyleNormal;
                            cellTimeStyle = dateStyleNormal;
                        }
                        if (loggerPar.Sensor2AlarmAviable)
                        {
                            // For model 53256 with the built-in sensor type, the style from Value1
                            // is left alone. Every other configuration goes on to check Value2.
                            if (loggerPar.ModelValue == 53256 && loggerPar.SensorTypeTempDesc == T._("内置"))
                            {
                            }
                            else
                            {
                                try
                                {
                                    // Value2 can only raise an alarm when Value1 was within
                                    // limits. This is a reference comparison with cellStyleNormal.
                                    if (cellStyle == cellStyleNormal)
                                    {
                                        if (row["Value2"] is DBNull)
                                        { }
                                        else
                                        {
                                            if ((float)row["Value2"] > loggerPar.UpperLimitHumiValue[0])
                                            {
                                                cellStyle = cellStyleUp;
                                                cellTimeStyle = dateStyleUp;
                                            }
                                            else if ((float)row["Value2"] < loggerPar.LowerLimitHumiValue[0])
                                            {
                                                cellStyle = cellStyleDown;
                                                cellTimeStyle = dateStyleDown;
                                            }
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                    // A Value2 that is not a float makes the unbox above throw,
                                    // and the record then falls back to the normal styles.
                                    cellStyle = cellStyleNormal;
                                    cellTimeStyle = dateStyleNormal;
                                }
                            }
                        }
                    }
                }
            }
            

            // Mark overrides every earlier choice here, low voltage included.
            if ((bool)row["Mark"])
            {
                cellStyle = cellStyleMark;
                cellTimeStyle = dateStyleMark;
            }

            // The Id goes into the starting column. Each cell after it increments excelColumnIndex
            // before it is created, so the columns stay contiguous.
            ICell cell = hssfrow1.CreateCell(excelColumnIndex);

            // The Id is written as text. A DBNull Id becomes an empty string through ToString.
            string rowId = row["Id"].ToString();
            cell.SetCellValue(rowId);
            cell.CellStyle = cellStyle;

            //时间列数据处理
            excelColumnIndex++;

            ICell cell1 = hssfrow1.CreateCell(excelColumnIndex);
            //DBNull.Value或者（float）row["Value1"] ==-1002.0f 低电压报警
            string timeRow = string.Empty;
            // A DBNull Value1 is reported like a low-voltage record, with the low-voltage text in
            // place of the time.
            if(row["Value1"] is DBNull)
            {
                timeRow = T._("低电压");
            }
            else
            {
                if ((float)row["Value1"] == -1002.0f)//低电压
                {
                    timeRow = T._("低电压");
                }
                else
                {
                    // The time is stored as formatted text, not as an Excel date, using
                    // Default.DateTimeFormat.
                    timeRow = Convert.ToDateTime(row["Time"]).ToString(Default.DateTimeFormat);
                }
            }
            cell1.SetCellValue(timeRow);
            cell1.CellStyle = cellTimeStyle;

            //暂停
            if ((bool)row["Pause"])
            {
                // Every Value1 branch advances the column by one, so the optional sensor 2 and
                // illumination cells always land in the same columns.
                excelColumnIndex++;
                ICell cell2 = hssfrow1.CreateCell(excelColumnIndex);
                cell2.SetCellValue(T._("暂停"));
                cell2.CellStyle = cellStyle;
            }

            else if (row["Value1"] is DBNull)
            {
                // The sensor 1 cell stays empty, so the cells after it keep their columns.
                excelColumnIndex++;
            }
            else
            {

                if ((float)row["Value1"] == -1001.0f)
                {
                    excelColumnIndex++;
                    ICell cell2 = hssfrow1.CreateCell(excelColumnIndex);
                    cell2.SetCellValue(T._("USB"));
                    cell2.CellStyle = cellStyle;
                }
                else if ((float)row["Value1"] == Default.ErrorValueSoftware)
                {
                    excelColumnIndex++;
                    ICell cell2 = hssfrow1.CreateCell(excelColumnIndex);
                    cell2.SetCellValue(T._("NC"));
                    cell2.CellStyle = cellStyle;

                }
                else if ((float)row["Value1"] == -1002.0f)
                {
                    excelColumnIndex++;
                    ICell cell2 = hssfrow1.CreateCell(excelColumnIndex);
                    // The low-voltage cell is left empty because the time column already carries
                    // the low-voltage text.
                    cell2.SetCellValue(string.Empty);
                    cell2.CellStyle = cellStyle;
                }
                else
                {
                    excelColumnIndex++;
                    ICell cell2 = hssfrow1.CreateCell(excelColumnIndex);
                    // Value1 is converted to a float, widened to a double and rounded to one
                    // place. For example, 23.4f widens to 23.399999618530273, and rounding stores
                    // 23.4 in the numeric cell.
                    double value1 = Math.Round(Convert.ToSingle(row["Value1"]), 1);
                    cell2.SetCellValue(value1);
                    cell2.CellStyle = cellStyle;
                }


            }

            //有2探头
            if (loggerPar.Sensor2AlarmAviable)
            {
                //内置，无2探头
                if (loggerPar.ModelValue == 53256 && loggerPar.SensorTypeTempDesc == T._("内置"))
                {
                }
                else
                {
                    //接近2版日记
                    excelColumnIndex++;
                    //有探头
                    ICell cell3 = hssfrow1.CreateCell(excelColumnIndex);
                    // The sensor 2 column is added only when Sensor2AlarmAviable is set and the
                    // record is not model 53256 with the built-in sensor. Its status text comes
                    // from Pause and from Value1, not from Value2.
                    if ((bool)row["Pause"])
                    {
                        cell3.SetCellValue(T._("暂停"));
                        cell3.CellStyle = cellStyle;
                    }
                    else
                    {
                        // Equals compares a DBNull Value1 as unequal, so its Value2 is written.
                        if (row["Value1"].Equals(-1001.0f))
                        {
                            cell3.SetCellValue(T._("USB"));
                            cell3.CellStyle = cellStyle;

                        }
                        else if (row["Value1"].Equals(Default.ErrorValueSoftware))
                        {
                            cell3.SetCellValue(T._("NC"));
                            cell3.CellStyle = cellStyle;
                        }
                        else
                        {
                            try
                            {
                                // Value2 is read only when Value1 holds no USB or error value.
                                // Convert.ToSingle throws on DBNull, which the catch below turns
                                // into NC.
                                double value = Math.Round(Convert.ToSingle(row["Value2"]), 1);
                                cell3.SetCellValue(value);
                                cell3.CellStyle = cellStyle;
                            }
                            catch (Exception)
                            {
                                cell3.SetCellValue(T._("NC"));
                                cell3.CellStyle = cellStyle;
                            }
                        }

                       
                    }
                }
            }

            //有光照
            if (loggerPar.IlluminationAviable)
            {
                // The illumination column always comes last, after sensor 2 when that column is
                // present. It reads IlluminationAviable directly, without the ContainProperty test
                // used for the PDF.
                excelColumnIndex++;
                ICell cell3 = hssfrow1.CreateCell(excelColumnIndex);
                // Only a string "1" in the Illumination column counts as a match for
                // Default.illuminationSymbol; any other value writes an empty cell.
                if (row["Illumination"].Equals("1"))//暗
                {
                    cell3.SetCellValue(Default.illuminationSymbol);
                    cell3.CellStyle = cellStyle;

                }
                else
                {
                    cell3.SetCellValue(string.Empty);
                    cell3.CellStyle = cellStyle;
                }
            }

            return hssfrow1;
        }
        /// <summary>
        /// Returns how many PDF cells each record takes: 2, 3 or 4. DataTablePDF4Post uses this to
        /// pick its widths, headers and cell sequence, so any new value here needs a matching
        /// layout there.
        /// </summary>
        private int dataTableColumnNumber(Parameters loggerPar)
        {
            // The default of 3 remains for any SensorNumberValue outside 0 to 3 on models other
            // than 53256.
            int number = 3;//默认一探头三列（日期、温度、实际数据）

            bool IlluminationAviable = false;
            // This uses the same illumination test as DataTablePDF4Post, so both agree on whether
            // a third or fourth cell is the illumination mark.
            if (Public.ContainProperty(loggerPar, "IlluminationAviable"))
            {
                if (loggerPar.IlluminationAviable)
                {
                    IlluminationAviable = true;
                }
            }
            // Model 53256 depends only on the sensor type and illumination. For example, an
            // external sensor with illumination gives 3 + 1 = 4, and a built-in sensor without it
            // gives 2.
            if (loggerPar.ModelValue == 53256)//35系列针对探头类型处理
            {
                if (loggerPar.SensorTypeTempDesc == T._("内置"))
                {
                    number = 2;//1.内置传感器 一探头两列-（日期、温度）
                }
                else
                {
                    number = 3;//2.分体传感器 一探头三列-（日期、温度、实际数据）
                }
                if (IlluminationAviable)
                {
                    number++;
                }
            }
            else
            {
                // On other models, SensorNumberValue 0 or 3 means two sensors and 1 or 2 means
                // one. Illumination adds one cell in either case: 0 or 3 with illumination gives
                // 4, and 1 or 2 without it gives 2.
                if ((loggerPar.SensorNumberValue == 0 || loggerPar.SensorNumberValue == 3) && IlluminationAviable)
                {
                    number = 4; //2.双探头跟随：两探头-一探头多列[日期、温度1、（温度2、实际数据2）];
                }
                else if ((loggerPar.SensorNumberValue == 0 || loggerPar.SensorNumberValue == 3) && !IlluminationAviable)
                {
                    number = 3;//3.双探头跟随（但是没探测到）：只有探头一-一探头一列
                }
                else if ((loggerPar.SensorNumberValue == 1 || loggerPar.SensorNumberValue == 2) && IlluminationAviable)
                {
                    number = 3;//4.双探头S1或S2：一列两行模式-日期，温度（实际数据2）
                }
                else if ((loggerPar.SensorNumberValue == 1 || loggerPar.SensorNumberValue == 2) && !IlluminationAviable)
                {
                    number = 2;//5.单探头模式-一列两行——日期 温度
                }
            }

            // With 3, the caller still uses IlluminationAviable to decide whether the third cell
            // is sensor 2 or the illumination mark.
            return number;
        }
    }
}
