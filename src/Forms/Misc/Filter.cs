/*
 * Collects a start and end time in two pickers preset by the caller, and passes them to EFilter
 * subscribers when OK is pressed with a start no later than the end. Cancel closes the dialog
 * through its DialogResult without raising the event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanroVel.Consts;
using Message = LanroVel.Utils.Message;

namespace LanroVel.Forms.Misc
{
    /// <summary>
    /// Asks for a time range, opened with the data's first and last time; OK raises EFilter.
    /// </summary>
    public class Filter : Dialog
    {
        private Label lblStart;
        private Label lblEnd;
        private DateTimePicker dtpStart;
        private DateTimePicker dtpEnd;
        private FFUI.FFButton btnOK;
        private FFUI.FFButton btnCancel;

        public event Action<DateTime, DateTime> EFilter;

        public Filter(DateTime start, DateTime end)
        {
            InitializeComponent();
            dtpStart.Value = start;
            dtpEnd.Value = end;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Equal times pass, so a range of a single instant is allowed.
            if (dtpStart.Value > dtpEnd.Value)
            {
                Message.ShowWarning(T._("开始时间不能晚于结束时间"));
                return;
            }
            EFilter(dtpStart.Value, dtpEnd.Value);
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            lblStart = new Label { Text = T._("开始时间"), Location = new Point(30, 28), AutoSize = true };
            dtpStart = new DateTimePicker { Location = new Point(120, 24), Width = 190, Format = DateTimePickerFormat.Custom, CustomFormat = Default.DateTimeFormat };
            lblEnd = new Label { Text = T._("结束时间"), Location = new Point(30, 64), AutoSize = true };
            dtpEnd = new DateTimePicker { Location = new Point(120, 60), Width = 190, Format = DateTimePickerFormat.Custom, CustomFormat = Default.DateTimeFormat };
            btnOK = new FFUI.FFButton { Text = T._("确定"), Location = new Point(90, 108), Size = new Size(90, 30) };
            btnCancel = new FFUI.FFButton { Text = T._("取消"), Location = new Point(200, 108), Size = new Size(90, 30), DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            Controls.AddRange(new Control[] { lblStart, dtpStart, lblEnd, dtpEnd, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(370, 160);
            Text = T._("数据筛选");
        }
    }
}
