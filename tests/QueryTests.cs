/*
 * Drives the query page of the main window and the date picker control through their private
 * controls. Save writes six hourly records for one serial straight to the database. The query test
 * filters the grid by date range and by logger, then opens the chosen datasets in the data view
 * and counts their panels. The picker test opens the drop-down, types a time and checks what OK
 * stores, shows and collapses.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using LanroVel;
using LanroVel.Controls;
using LanroVel.Models;
using LanroVel.Utils;
using Xunit;
using Record = LanroVel.Models.Record;

namespace Tests
{
    public class QueryTests : UiTest
    {
        /// <summary>
        /// The helper starts from an empty Dataset, so the records are exactly six, one per hour
        /// from first, with temperatures 20 to 25.
        /// </summary>
        private static int Save(string serial, DateTime first)
        {
            var p = ModelTests.Dataset();
            p.SerialNum = serial;
            p.AddRecords(Enumerable.Range(0, 6).Select(i => new Record { Time = first.AddHours(i), Temp = 20 + i }));
            p.CalculateParameters();
            return Db.GetDb().SaveData(p);
        }

        [Fact]
        public void TheQueryListsTheDatasetsOfARangeAndOfOneLogger()
        {
            // Each serial is a letter plus nine hex digits, ten characters in all. Being random,
            // they set this run's datasets apart from those that earlier runs left in the same
            // database.
            string a = "Q" + Guid.NewGuid().ToString("N").Substring(0, 9), b = "R" + Guid.NewGuid().ToString("N").Substring(0, 9);
            Save(a, new DateTime(2031, 5, 1, 8, 0, 0));
            Save(b, new DateTime(2031, 5, 3, 8, 0, 0));
            var main = new MainForm();
            Ui.KeepAlive.Add(main);
            main.Show();
            // Clicking the query button in the button panel puts the query page as the first
            // control of pnlContainer.
            main.Controls.Find("pnlButtons", false)[0].Controls.OfType<Button>().First(c => c.Text == T._("数据查询")).PerformClick();
            var page = (LanroVel.Forms.Query.Base)main.pnlContainer.Controls[0];
            var grid = Ui.Field<DataGridView>(page, "dgvData");
            Func<DateTime, DateTime, string, string[]> query = (from, to, serial) =>
            {
                Ui.Field<DateTimePickerEx>(page, "dtpFrom").Value = from;
                Ui.Field<DateTimePickerEx>(page, "dtpTo").Value = to;
                Ui.Field<ComboBox>(page, "cbxDevice").Text = serial;
                Ui.Field<Button>(page, "btnQuery").PerformClick();
                // Datasets of earlier runs share the dates; only this run's loggers count.
                return grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["serial"].Value).Where(s => s == a || s == b).ToArray();
            };

            // a lies on 1 May and b on 3 May. A range starting 2 May therefore keeps only b, and
            // the serial filter keeps only a.
            Assert.Equal(new[] { a, b }, query(new DateTime(2031, 4, 30), new DateTime(2031, 5, 4), ""));
            Assert.Equal(new[] { b }, query(new DateTime(2031, 5, 2), new DateTime(2031, 5, 4), ""));
            Assert.Equal(new[] { a }, query(new DateTime(2031, 4, 30), new DateTime(2031, 5, 4), a));

            // The full range is queried again so both loggers are listed before they are selected.
            query(new DateTime(2031, 4, 30), new DateTime(2031, 5, 4), "");
            grid.ClearSelection();
            foreach (DataGridViewRow row in grid.Rows)
            {
                row.Selected = (string)row.Cells["serial"].Value == a || (string)row.Cells["serial"].Value == b;
            }
            // Opening the two selected rows shows one records panel per dataset in the data view.
            Ui.Field<Button>(page, "btnOpen").PerformClick();
            var view = (LanroVel.Forms.DataView.Base)main.pnlContainer.Controls[0];
            Assert.Equal(2, Ui.Field<FlowLayoutPanel>(view, "flpnlRecords").Controls.Count);
        }

        [Fact]
        public void ThePickersOkGivesTheTypedTime()
        {
            var host = new Form();
            Ui.KeepAlive.Add(host);
            var picker = new DateTimePickerEx();
            host.Controls.Add(picker);
            host.Show();
            int collapsed = picker.Height;

            // A click on the text box opens the picker.
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(Ui.Field<TextBox>(picker, "txtDisplay"), new object[] { EventArgs.Empty });
            // Opening the picker makes it taller.
            Assert.True(picker.Height > collapsed);

            Ui.Field<MonthCalendar>(picker, "monthCalendar").SelectionStart = new DateTime(2030, 7, 15);
            Ui.Field<TextBox>(picker, "txtHour").Text = "14";
            // Minute 75 is held to 59, and second 9 is shown as 09.
            Ui.Field<TextBox>(picker, "txtMinute").Text = "75";
            Ui.Field<TextBox>(picker, "txtSecond").Text = "9";
            Ui.Field<Button>(picker, "btnOk").PerformClick();

            Assert.Equal(new DateTime(2030, 7, 15, 14, 59, 9), picker.Value);
            Assert.Equal("2030-07-15 14:59:09", Ui.Field<TextBox>(picker, "txtDisplay").Text);
            // OK collapses the picker back to its closed height.
            Assert.Equal(collapsed, picker.Height);
        }
    }
}
