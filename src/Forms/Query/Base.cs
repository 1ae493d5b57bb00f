/*
 * Lists saved datasets from the database for a chosen time window and logger serial, then sends
 * the selected rows to the main window's data view. The constructor presets the window from one
 * month ago through tomorrow and fills the logger list from the stored serials. Query reloads the
 * grid. Open, or a double-click on a data row, reads each chosen dataset by id and passes the list
 * on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanroVel.Controls;
using LanroVel.Models;
using LanroVel.Utils;

namespace LanroVel.Forms.Query
{
    /// <summary>
    /// The saved datasets: those with records between two times, of all loggers or of one, opened
    /// alone in the data view or several together to compare them.
    /// </summary>
    public class Base : Form
    {
        private Label lblFrom;
        private Label lblTo;
        private DateTimePickerEx dtpFrom;
        private DateTimePickerEx dtpTo;

        /// <summary>
        /// The caption of the logger filter under the pickers; a picker hides it while it is open.
        /// </summary>
        public Label lbDevice;
        private ComboBox cbxDevice;
        private FFUI.FFButton btnQuery;
        private FFUI.FFButton btnOpen;
        private DataGridView dgvData;

        public Base()
        {
            InitializeComponent();
            TopLevel = false;
            dtpFrom.Value = DateTime.Today.AddMonths(-1);
            dtpTo.Value = DateTime.Today.AddDays(1);
            // The empty first entry lets the logger choice be cleared; the trimmed text, empty or
            // not, is what QueryData receives.
            cbxDevice.Items.Add(string.Empty);
            cbxDevice.Items.AddRange(Db.GetDb().GetDataSerials().ToArray());
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            dgvData.DataSource = Db.GetDb().QueryData(dtpFrom.Value, dtpTo.Value, cbxDevice.Text.Trim());
            // The column names come from the query's result; the id column stays hidden, but
            // btnOpen_Click still reads it from each row.
            dgvData.Columns["id"].Visible = false;
            dgvData.Columns["serial"].HeaderText = T._("序列号");
            dgvData.Columns["model"].HeaderText = T._("设备型号");
            dgvData.Columns["first_time"].HeaderText = T._("首条记录时间");
            dgvData.Columns["last_time"].HeaderText = T._("末条记录时间");
            dgvData.Columns["saved_at"].HeaderText = T._("保存时间");
        }

        /// <summary>
        /// One chosen dataset opens with its id (and so its signatures); several open together.
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            // Rows are sorted by grid position, so datasets open in the order shown rather than
            // the order they were selected.
            List<int> ids = dgvData.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index).Select(r => Convert.ToInt32(r.Cells["id"].Value)).ToList();
            if (ids.Count == 0) return;
            List<Parameters> datasets = ids.Select(id => Db.GetDb().GetData(id)).ToList();
            Application.OpenForms.OfType<MainForm>().First().ShowDataView(datasets, ids.Count == 1 ? ids[0] : 0);
        }

        private void InitializeComponent()
        {
            lblFrom = new Label { Text = T._("开始时间"), Location = new Point(12, 16), AutoSize = true };
            dtpFrom = new DateTimePickerEx { Location = new Point(80, 12), Width = 232 };
            lblTo = new Label { Text = T._("结束时间"), Location = new Point(330, 16), AutoSize = true };
            dtpTo = new DateTimePickerEx { Location = new Point(400, 12), Width = 232 };
            lbDevice = new Label { Text = T._("记录仪"), Location = new Point(12, 56), AutoSize = true };
            cbxDevice = new ComboBox { Location = new Point(80, 52), Width = 232 };
            btnQuery = new FFUI.FFButton { Text = T._("查询"), Location = new Point(660, 10), Size = new Size(90, 30) };
            btnOpen = new FFUI.FFButton { Text = T._("打开"), Location = new Point(760, 10), Size = new Size(90, 30) };
            dgvData = new DataGridView
            {
                Location = new Point(12, 90), Size = new Size(960, 500), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            };
            btnQuery.Click += btnQuery_Click;
            btnOpen.Click += btnOpen_Click;
            dgvData.CellDoubleClick += (s, e) =>
            {
                if (e.RowIndex >= 0) btnOpen.PerformClick();
            };
            Controls.AddRange(new Control[] { dtpFrom, dtpTo, lblFrom, lblTo, lbDevice, cbxDevice, btnQuery, btnOpen, dgvData });
            ClientSize = new Size(984, 600);
            FormBorderStyle = FormBorderStyle.None;
            Text = T._("数据查询");
        }
    }
}
