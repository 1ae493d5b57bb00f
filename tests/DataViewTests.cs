/*
 * Drives the data view (Base) the way a user would, through its grid, buttons and dialogs. The
 * tests then check the statistics rows, the per-dataset record tables, filtering, PDF and Excel
 * export, and electronic signing. Private fields are read by reflection through Ui.Field. Modal
 * dialogs and message boxes are answered by a Dialogs timer that runs while a button's
 * PerformClick blocks. Signing tests also change shared static state (Public.LoginUser,
 * Public.EnableFDAModule, Default.SecurityPolicy) and reset it at the end, because later tests
 * read the same statics.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using LanroVel;
using LanroVel.Consts;
using LanroVel.Controls;
using LanroVel.Forms.DataView;
using LanroVel.Models;
using LanroVel.Utils;
using NPOI.HSSF.UserModel;
using Xunit;

namespace Tests
{
    public class DataViewTests : UiTest
    {
        private static readonly Db db = Db.GetDb();

        /// <summary>
        /// The optional list collects every filtered dataset list that the view raises through
        /// EFilterResult, so a test can check what the filter passed on.
        /// </summary>
        private static Base View(List<Parameters> datasets, int id, List<List<Parameters>> filtered = null)
        {
            var view = new Base(datasets, id);
            view.EFilterResult += f => filtered?.Add(f);
            return Ui.Open(view);
        }

        /// <summary>
        /// Column 1 holds the first dataset's statistics, and column 2 onward hold the other
        /// datasets in order.
        /// </summary>
        private static string Stat(Base view, int row, int column = 1)
        {
            return (string)Ui.Field<DataGridView>(view, "dgvParameters").Rows[row].Cells[column].Value;
        }

        private static DataGridView RecordGrid(Base view, int index = 0)
        {
            // Each dataset gets its own child control in flpnlRecords, and that control's private
            // dgv grid holds the dataset's records.
            return Ui.Field<DataGridView>(Ui.Field<FlowLayoutPanel>(view, "flpnlRecords").Controls[index], "dgv");
        }

        private static void Click(Base view, string button)
        {
            Ui.Field<Button>(view, button).PerformClick();
        }

        [Fact]
        public void OneDatasetShowsItsStatisticsAndRecords()
        {
            var p = ModelTests.Dataset(20f, 30f, -1002f, 25f);
            // Only the first upper limit is a real value. The second and third take the value
            // Public.UnsedUpperSensor1 returns, and the H2Over row must show that as
            // Default.NotApplicable.
            p.UpperLimitTempValue = new[] { 28f, Public.UnsedUpperSensor1(p), Public.UnsedUpperSensor1(p) };
            var view = View(new List<Parameters> { p }, 0);

            // The -1002 reading does not count as the maximum and is left out of the average,
            // (20+30+25)/3 = 25.0. It is still counted in the record total of 4 and listed in the
            // grid.
            Assert.Equal("30.0 " + Public.Sensor1Unit, Stat(view, RowIndex.Max));
            Assert.Equal("25.0 " + Public.Sensor1Unit, Stat(view, RowIndex.Average));
            Assert.Equal("4", Stat(view, RowIndex.DataSum));
            Assert.Equal("28.0 " + Public.Sensor1Unit, Stat(view, RowIndex.H1Over));
            Assert.Equal(Default.NotApplicable + " " + Public.Sensor1Unit, Stat(view, RowIndex.H2Over));
            Assert.Equal(4, RecordGrid(view).Rows.Count);
        }

        [Fact]
        public void SeveralDatasetsShowAColumnAndATableEach()
        {
            // With two datasets, each gets a statistics column: the maximum 20.0 in column 1 and
            // 12.0 in column 2. Each dataset also gets its own records table.
            var view = View(new List<Parameters> { ModelTests.Dataset(20f), ModelTests.Dataset(10f, 12f) }, 0);

            Assert.Equal("20.0 " + Public.Sensor1Unit, Stat(view, RowIndex.Max, 1));
            Assert.Equal("12.0 " + Public.Sensor1Unit, Stat(view, RowIndex.Max, 2));
            Assert.Equal(2, Ui.Field<FlowLayoutPanel>(view, "flpnlRecords").Controls.Count);
        }

        [Fact]
        public void FilterNarrowsAndClearRestores()
        {
            var filtered = new List<List<Parameters>>();
            var view = View(new List<Parameters> { ModelTests.Dataset(10f, 20f, 30f, 40f) }, 0, filtered);
            // The records lie 10 minutes apart from 08:00. A filter from 08:10 to 08:20 therefore
            // keeps the second and third records, 20 and 30.
            using (new Dialogs(onForm: f =>
            {
                Ui.Field<DateTimePicker>(f, "dtpStart").Value = new DateTime(2024, 3, 1, 8, 10, 0);
                Ui.Field<DateTimePicker>(f, "dtpEnd").Value = new DateTime(2024, 3, 1, 8, 20, 0);
                Ui.Field<Button>(f, "btnOK").PerformClick();
            }))
            {
                Click(view, "btnFilter");
            }

            // The kept records 20 and 30 average 25.0. The event's copy of the dataset must also
            // hold just those 2 rows.
            Assert.Equal("25.0 " + Public.Sensor1Unit, Stat(view, RowIndex.Average));
            Assert.Equal(2, RecordGrid(view).Rows.Count);
            Assert.Equal(2, filtered.Single()[0].RecordDT.Rows.Count);

            Click(view, "btnClearFilter");
            // The full set 10, 20, 30, 40 also averages 25.0, so the average alone proves nothing
            // here. The count of 4 and the grid rows show that clearing restored every record.
            Assert.Equal("25.0 " + Public.Sensor1Unit, Stat(view, RowIndex.Average));
            Assert.Equal("4", Stat(view, RowIndex.DataSum));
            Assert.Equal(4, RecordGrid(view).Rows.Count);
        }

        /// <summary>
        /// Exports through the export dialog, choosing the format's radio button.
        /// </summary>
        private static string Export(Base view, string format, string extension)
        {
            // Deleting the target first ensures the assertions read a file written by this export
            // and not a file left by an earlier run.
            string file = Path.Combine(Path.GetTempPath(), "dataview-test" + extension);
            File.Delete(file);
            // The file dialog is filled with the file name and accepted. The export form gets the
            // format's radio button checked and its Export button pressed. The success message
            // must be the only box shown.
            using (var dialogs = new Dialogs(fileName: file, onForm: f =>
            {
                Ui.Field<RadioButton>(f, format).Checked = true;
                Ui.Field<Button>(f, "btnExport").PerformClick();
            }))
            {
                Click(view, "btnExport");
                Assert.Equal(new[] { T._("导出成功") }, dialogs.Texts);
            }
            return file;
        }

        [Fact]
        public void ExportedReportAndWorkbookHoldTheRecords()
        {
            var p = ModelTests.Dataset(21.5f, 32.26f, 18f);
            p.RecordDT.Rows[1]["Mark"] = true;
            var view = View(new List<Parameters> { p }, 0);

            // The report has two pages, and the records are on the last page. ISO-8859-1 maps each
            // content byte to one character. Each value ends with ")", the end of a PDF string
            // literal, so 32.26 must appear as "32.3": one decimal, rounded.
            var reader = new PdfReader(Export(view, "rbtnPdf", ".pdf"));
            string records = Encoding.GetEncoding("ISO-8859-1").GetString(reader.GetPageContent(reader.NumberOfPages));
            Assert.Equal(2, reader.NumberOfPages);
            Assert.Contains("21.5)", records);
            Assert.Contains("32.3)", records);
            Assert.Contains("18.0)", records);

            HSSFWorkbook workbook;
            using (var stream = File.OpenRead(Export(view, "rbtnExcel", ".xls")))
            {
                workbook = new HSSFWorkbook(stream);
            }
            var sheet = workbook.GetSheetAt(0);
            // LastRowNum is zero-based, so 3 means a header row plus the 3 records. Values sit in
            // column 2 and time text in column 1. The record marked at index 1 lands on sheet row
            // 2 with a green font.
            Assert.Equal(3, sheet.LastRowNum);
            Assert.Equal(new[] { 21.5, 32.3, 18.0 }, Enumerable.Range(1, 3).Select(r => sheet.GetRow(r).GetCell(2).NumericCellValue));
            Assert.Equal("2024-03-01 08:10:00", sheet.GetRow(2).GetCell(1).StringCellValue);
            Assert.Equal(NPOI.HSSF.Util.HSSFColor.Green.Index, sheet.GetRow(2).GetCell(2).CellStyle.GetFont(workbook).Color);
        }

        [Fact]
        public void SpecialRecordsKeepTheirColoursAndColumns()
        {
            var p = ModelTests.Dataset(20f, -1002f, 21f, 22f);
            p.RecordDT.Rows[2]["Pause"] = true;
            var view = View(new List<Parameters> { p }, 0);

            var reader = new PdfReader(Export(view, "rbtnPdf", ".pdf"));
            string records = Encoding.GetEncoding("ISO-8859-1").GetString(reader.GetPageContent(reader.NumberOfPages));
            // In the PDF content, "r g b rg" sets the fill colour for the text after it. The -1002
            // record at 08:10 is drawn red (1 0 0), and the paused record at 08:20 is drawn grey
            // (0.5 each).
            Assert.Matches(@"1 0 0 rg\n\(08:10:00\)", records);
            Assert.Matches(@"0\.5\d* 0\.5\d* 0\.5\d* rg\n\(08:20:00\)", records);

            // A null Value1 in the fourth record must not stop the Excel export. Sheet row 4,
            // column 3 of that record still holds 43.0.
            p.RecordDT.Rows[3]["Value1"] = DBNull.Value;
            HSSFWorkbook workbook;
            using (var stream = File.OpenRead(Export(view, "rbtnExcel", ".xls")))
            {
                workbook = new HSSFWorkbook(stream);
            }
            Assert.Equal(43.0, workbook.GetSheetAt(0).GetRow(4).GetCell(3).NumericCellValue);
        }

        /// <summary>
        /// Clicks Sign with the FDA module on, answering the login dialog with the password given
        /// and the signing dialog with a meaning; returns the messages shown.
        /// </summary>
        private static List<string> Sign(Base view, string username, string password)
        {
            // The login dialog (Auth) comes first and takes the credentials. Any other modal form
            // is taken to be the signing dialog and gets a meaning. The returned texts are the
            // message boxes shown, so an empty list means signing went through without one.
            using (var dialogs = new Dialogs(onForm: f =>
            {
                if (f is LanroVel.Forms.FDA.ElectronicSignature.Auth)
                {
                    Ui.Field<TextBox>(f, "txtUsername").Text = username;
                    Ui.Field<TextBox>(f, "txtPassword").Text = password;
                    Ui.Field<Button>(f, "btnOK").PerformClick();
                }
                else
                {
                    Ui.Field<ComboBox>(f, "cbxMeaning").Text = "Reviewed";
                    Ui.Field<Button>(f, "btnOK").PerformClick();
                }
            }))
            {
                Click(view, "btnSignData");
                return dialogs.Texts;
            }
        }

        private static Base SignableView(out int id, bool stopped = true)
        {
            // The dataset is saved first, so the view has a database id for its signatures. The
            // FDA flag is on only while the view is built and shown, then always turned off, so no
            // later test sees the module enabled.
            var p = ModelTests.Dataset(20f, 21f);
            p.DeviceStatusStopped = stopped;
            id = db.SaveData(p);
            Public.EnableFDAModule = true;
            try
            {
                return View(new List<Parameters> { db.GetData(id) }, id);
            }
            finally
            {
                Public.EnableFDAModule = false;
            }
        }

        [Fact]
        public void SigningIsRefusedWithoutPermissionForARunningLoggerOrWhenDisabled()
        {
            // The default policy is restored first, so a policy saved by another test cannot
            // change how a wrong password is handled here.
            Default.SecurityPolicy = LanroVel.Conf.SecurityPolicy.Default();
            string admin = FdaTests.NewUser(true, "signer");
            int id;

            Public.LoginUser = db.GetUser(FdaTests.NewUser(false, "plain"));
            // A non-administrator is refused on permission even with an administrator's
            // credentials, and a logger that has not stopped is refused even for an administrator.
            Assert.Equal(new[] { string.Format(T._("您没有 {0} 权限"), T._("SIGN_DATA")) }, Sign(SignableView(out id), admin, "secret1"));

            Public.LoginUser = db.GetUser(admin);
            Assert.Equal(new[] { T._("设备未停止记录，无法数字签名") }, Sign(SignableView(out id, false), admin, "secret1"));

            var view = SignableView(out id);
            // One wrong password makes db.CanParametersSign false for this id. After that, even
            // the correct password is refused and no signature is stored.
            Sign(view, admin, "wrong");
            Assert.False(db.CanParametersSign(id));
            Assert.Equal(new[] { T._("该数据的签名被禁用，无法数字签名") }, Sign(view, admin, "secret1"));
            Assert.Empty(db.GetAllSignInfos(id));
            // The administrator is unlocked and the login user cleared, so other tests start from
            // a known state.
            db.UnlockUser(admin);
            Public.LoginUser = null;
        }

        [Fact]
        public void ASignatureIsStoredListedAndWrittenToTheDataFile()
        {
            string admin = FdaTests.NewUser(true, "signer");
            Public.LoginUser = db.GetUser(admin);
            int id;
            var view = SignableView(out id);

            // No message box means success. The signature is stored once, listed as number,
            // username, full name and meaning, and logged as SIGN_DATA under the signer.
            Assert.Empty(Sign(view, admin, "secret1"));
            var signs = db.GetAllSignInfos(id);
            Assert.Equal(admin, signs.Single().Username);
            Assert.Equal("Reviewed", signs[0].Meaning);
            var list = Ui.Field<ListView>(view, "lvSignInfo");
            Assert.Equal(new[] { "1", admin, "Full " + admin, "Reviewed" }, list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Take(4).Select(s => s.Text));
            Assert.Contains(db.GetLogs(), l => l.Action == Actions.SIGN_DATA && l.Username == admin);

            // The data file is exported, then opened again through the main window's open button
            // with the FDA module on. The opened view is the first control in pnlContainer.
            string file = Export(view, "rbtnData", ".elt");
            var main = new MainForm();
            Ui.KeepAlive.Add(main);
            main.Show();
            Public.EnableFDAModule = true;
            using (new Dialogs(fileName: file))
            {
                main.Controls.Find("pnlButtons", false)[0].Controls.OfType<Button>().First(c => c.Text == T._("打开数据文件")).PerformClick();
            }
            Public.EnableFDAModule = false;
            var opened = (Base)main.pnlContainer.Controls[0];
            var tabs = Ui.Field<TabControl>(opened, "tabcDataView");
            // The login user is cleared before reading, so the signer's name and the log line
            // shown must come from the opened file. DoEvents lets the tab change fill each list
            // before it is read.
            Public.LoginUser = null;

            tabs.SelectedTab = Ui.Field<TabPage>(opened, "tpageSignData");
            Application.DoEvents();
            Assert.Equal(admin, Ui.Field<ListView>(opened, "lvSignInfo").Items[0].SubItems[1].Text);

            Assert.Contains(Ui.Field<TabPage>(opened, "tabpLog"), tabs.TabPages.Cast<TabPage>());
            tabs.SelectedTab = Ui.Field<TabPage>(opened, "tabpLog");
            Application.DoEvents();
            Assert.Contains(Ui.Field<ListView>(opened, "lvLogs").Items.Cast<ListViewItem>(), i => i.SubItems[3].Text == string.Format(T._("用户 {0} 签名了数据"), admin));
            // The statistics are also restored from the file: the minimum of 20 and 21 is 20.0.
            Assert.Equal("20.0 " + Public.Sensor1Unit, Stat(opened, RowIndex.Min));
        }
    }
}
