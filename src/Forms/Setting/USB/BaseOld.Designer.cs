using System.Drawing;
using System.Windows.Forms;
using LanroVel.Controls;

namespace LanroVel.Forms.Setting.USB
{
    public partial class BaseOld
    {
        /// <summary>
        /// The page: the logger's settings in a scrolling column on the left, the alarm table and
        /// the further options on the right, the template and save buttons below.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            lbCycle = new Label();
            textBox1 = new TextBox();
            panelBase = new Panel { Dock = DockStyle.Fill };
            sptcBase = new SplitContainer { Size = new Size(975, 611), Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, FixedPanel = FixedPanel.Panel2, IsSplitterFixed = true, Panel2MinSize = 44 };
            spcPar = new SplitContainer { Dock = DockStyle.Fill };
            tlpPar = new TableLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, ColumnCount = 1 };
            tlpAlarm = new TableLayoutPanel { Dock = DockStyle.Top, Height = 9 * 30 + 4, ColumnCount = 4 };
            button1 = new FFUI.FFButton { Size = new Size(110, 30) };
            btnExport = new FFUI.FFButton { Size = new Size(110, 30) };
            btnSave = new FFUI.FFButton { Size = new Size(110, 30) };
            SuspendLayout();

            // 设备信息
            label3 = new Label { Font = new Font(Font, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };
            lboxDeviceName = new LabelTextBox();
            lboxSerialId = new LabelTextBoxSerial();
            lableProcessBar1 = new lableProcessBar();

            // 记录间隔或记录周期
            panel1 = new Panel { Height = 80 };
            rbtnInterval = new RadioButton { Location = new Point(0, 2), AutoSize = true, Checked = true };
            rbtnCycle = new RadioButton { Location = new Point(170, 2), AutoSize = true };
            intervalHMS1 = new IntervalHMS { Location = new Point(0, 26), Width = 220 };
            lbCycel = new Label { Location = new Point(170, 58), AutoSize = true };
            cbxCycle = new ComboBox { Location = new Point(170, 54), Width = 60, DropDownStyle = ComboBoxStyle.DropDownList, Visible = false };
            label2 = new Label { Location = new Point(235, 58), AutoSize = true, Text = "天", Visible = false };
            panel1.Controls.AddRange(new Control[] { rbtnInterval, rbtnCycle, intervalHMS1, lbCycel, cbxCycle, label2 });

            // 启动与停止
            lcbxStartMode = new LabelComboBox();
            panel4 = new Panel { Height = 26 };
            lblStartDelay = new Label { Location = new Point(0, 5), Width = 140 };
            dtpStartDelay = new DateTimePicker { Location = new Point(140, 1), Width = 90, Format = DateTimePickerFormat.Custom, CustomFormat = "HH:mm", ShowUpDown = true };
            panel4.Controls.AddRange(new Control[] { lblStartDelay, dtpStartDelay });
            panel3 = new Panel { Height = 26 };
            lblStartTime = new Label { Location = new Point(0, 5), Width = 140 };
            dtpTimingStart = new DateTimePicker { Location = new Point(140, 1), Width = 170 };
            panel3.Controls.AddRange(new Control[] { lblStartTime, dtpTimingStart });
            lcbxTimeZone = new LabelComboBox();
            panel8 = new Panel { Height = 26 };
            label5 = new Label { Location = new Point(0, 5), Width = 140 };
            chkStopByButton = new CheckBox { Location = new Point(140, 2), AutoSize = true };
            chkStopBySoftware = new CheckBox { Location = new Point(230, 2), AutoSize = true };
            panel8.Controls.AddRange(new Control[] { label5, chkStopByButton, chkStopBySoftware });
            pnlTimingStop = new Panel { Height = 28 };
            lblTimingStop = new Label { Location = new Point(0, 6), Width = 140 };
            intTimingStop = new IntervalDHM { Location = new Point(140, 0), Width = 185 };
            pnlTimingStop.Controls.AddRange(new Control[] { lblTimingStop, intTimingStop });
            lboxTravelId = new LabelTextBox();
            lboxTravelDesc = new LabelTextBox();

            // 传感器
            lcbxProbeMode = new LabelComboBox();
            lcbxTempUnit = new LabelComboBox();
            ludRegulateSensor1 = new labelUpDown();
            ludRegulateSensor2 = new labelUpDown();

            // 密码、CSV、PDF
            panel7 = new Panel { Height = 26 };
            txtPassword = new TextBox { Location = new Point(6, 2), Width = 80, MaxLength = 6 };
            chkPassword = new CheckBox { Location = new Point(92, 4), Width = 18 };
            lblPassword = new Label { Location = new Point(110, 6), AutoSize = true };
            chkCSV = new CheckBox { Location = new Point(200, 4), Width = 18 };
            lbCSV = new Label { Location = new Point(218, 6), AutoSize = true };
            panel7.Controls.AddRange(new Control[] { txtPassword, chkPassword, lblPassword, chkCSV, lbCSV });
            lcbxLanguage = new LabelComboBox();
            lcbxTemporaryPdf = new LabelComboBox();
            lcbxRepeatedly = new LabelComboBox();
            lcbxAllowCycle = new LabelComboBox();
            lcbxIllumination = new LabelComboBox();

            tlpPar.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            foreach (Control c in new Control[] { label3, lboxDeviceName, lboxSerialId, lableProcessBar1, panel1, lcbxStartMode,
                panel4, panel3, lcbxTimeZone, panel8, pnlTimingStop, lboxTravelId, lboxTravelDesc, lcbxProbeMode, lcbxTempUnit,
                ludRegulateSensor1, ludRegulateSensor2, panel7, lcbxLanguage, lcbxTemporaryPdf, lcbxRepeatedly, lcbxAllowCycle,
                lcbxIllumination })
            {
                c.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
                tlpPar.RowStyles.Add(new RowStyle(SizeType.Absolute, c.Height + 4));
                tlpPar.Controls.Add(c, 0, tlpPar.RowCount++);
            }

            // 报警表：第 0 行报警模式，第 1 行列名，第 2-6 行温度 H3、H2、H1、L1、L2，第 7、8 行湿度 H1、L1
            label9 = new Label { TextAlign = ContentAlignment.MiddleLeft, Font = new Font(Font, FontStyle.Bold) };
            rdbNoAlarm = new RadioButton { AutoSize = true };
            rdbSinglAlarm = new RadioButton { AutoSize = true };
            rdbMultipleAlarm = new RadioButton { AutoSize = true };
            lbAlarmValue = new Label { TextAlign = ContentAlignment.MiddleLeft };
            label7 = new Label { TextAlign = ContentAlignment.MiddleLeft };
            label6 = new Label { TextAlign = ContentAlignment.MiddleLeft };
            tlpAlarm.RowCount = 9;
            for (int i = 0; i < tlpAlarm.RowCount; i++)
            {
                tlpAlarm.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            }
            tlpAlarm.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
            tlpAlarm.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tlpAlarm.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 35F));
            tlpAlarm.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            tlpAlarm.Controls.Add(label9, 0, 0);
            tlpAlarm.Controls.Add(rdbNoAlarm, 1, 0);
            tlpAlarm.Controls.Add(rdbSinglAlarm, 2, 0);
            tlpAlarm.Controls.Add(rdbMultipleAlarm, 3, 0);
            tlpAlarm.Controls.Add(lbAlarmValue, 1, 1);
            tlpAlarm.Controls.Add(label7, 2, 1);
            tlpAlarm.Controls.Add(label6, 3, 1);
            AlarmRow(2, chkTempAlarmH3 = new CheckBox(), txtTempAlarmValueH3 = new TextBox(), cbxTempAlarmH3 = new ComboBox(), adbTempAlarmDelayH3 = new AlarmDelayBoxHms());
            AlarmRow(3, chkTempAlarmH2 = new CheckBox(), txtTempAlarmValueH2 = new TextBox(), cbxTempAlarmH2 = new ComboBox(), adbTempAlarmDelayH2 = new AlarmDelayBoxHms());
            AlarmRow(4, chkTempAlarmH1 = new CheckBox(), txtTempAlarmValueH1 = new TextBox(), cbxTempAlarmH1 = new ComboBox(), adbTempAlarmDelayH1 = new AlarmDelayBoxHms());
            AlarmRow(5, chkTempAlarmL1 = new CheckBox(), txtTempAlarmValueL1 = new TextBox(), cbxTempAlarmL1 = new ComboBox(), adbTempAlarmDelayL1 = new AlarmDelayBoxHms());
            AlarmRow(6, chkTempAlarmL2 = new CheckBox(), txtTempAlarmValueL2 = new TextBox(), cbxTempAlarmL2 = new ComboBox(), adbTempAlarmDelayL2 = new AlarmDelayBoxHms());
            AlarmRow(7, chkHumiAlarmH1 = new CheckBox(), txtHumiAlarmValueH1 = new TextBox(), cbxHumiAlarmH1 = new ComboBox(), adbHumiAlarmDelayH1 = new AlarmDelayBoxHms());
            AlarmRow(8, chkHumiAlarmL1 = new CheckBox(), txtHumiAlarmValueL1 = new TextBox(), cbxHumiAlarmL1 = new ComboBox(), adbHumiAlarmDelayL1 = new AlarmDelayBoxHms());

            // 其他选项
            lcbxKeyTone = new LabelComboBox();
            lcbxMarkFuncSw = new LabelComboBox();
            lcbxAlarmTone = new LabelComboBox();
            lcbxAlarmToneInterval = new LabelComboBox();
            lcbxShortended = new LabelComboBox();
            lcbxDisplayTime = new LabelComboBox();
            lcbxLight = new LabelComboBox();
            lcbxLEDFlashing = new LabelComboBox();
            lcbxScreenRefreshRateValue = new LabelComboBox();
            lcbxRepeatAlarm = new LabelComboBox();
            ludRepeatAlarmTime = new labelUpDown();
            var options = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, Padding = new Padding(0, 8, 0, 0) };
            foreach (Control c in new Control[] { lcbxKeyTone, lcbxMarkFuncSw, lcbxAlarmTone, lcbxAlarmToneInterval, lcbxShortended,
                lcbxDisplayTime, lcbxLight, lcbxLEDFlashing, lcbxScreenRefreshRateValue, lcbxRepeatAlarm, ludRepeatAlarmTime })
            {
                c.Width = 300;
                options.Controls.Add(c);
            }

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            buttons.Controls.AddRange(new Control[] { btnSave, btnExport, button1 });

            spcPar.Panel1.Controls.Add(tlpPar);
            spcPar.Panel2.Controls.Add(options);
            spcPar.Panel2.Controls.Add(tlpAlarm);
            sptcBase.Panel1.Controls.Add(spcPar);
            sptcBase.Panel2.Controls.Add(buttons);
            panelBase.Controls.Add(sptcBase);
            Controls.Add(panelBase);
            ClientSize = new Size(975, 611);
            sptcBase.SplitterDistance = ClientSize.Height - 44;
            Name = "BaseOld";

            Load += Base_Load;
            txtPassword.KeyPress += txtPassword_KeyPress;
            txtPassword.Click += txtPassword_Click;
            chkStopBySoftware.CheckedChanged += chkStopBySoftware_CheckedChanged;
            lcbxRepeatAlarm.SelectedIndexChanged += lcbxRepeatAlarm_SelectedIndexChanged;
            lboxTravelDesc.Click += travelDescClick;
            lboxTravelDesc.Leave += travelDescLeave;
            lboxTravelDesc.InputKeyPress += travelDescKeyPress;
            ResumeLayout(false);
        }

        private void AlarmRow(int row, CheckBox check, TextBox value, ComboBox type, AlarmDelayBoxHms delay)
        {
            check.AutoSize = true;
            check.Anchor = AnchorStyles.Left;
            value.Anchor = type.Anchor = delay.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            type.DropDownStyle = ComboBoxStyle.DropDownList;
            tlpAlarm.Controls.Add(check, 0, row);
            tlpAlarm.Controls.Add(value, 1, row);
            tlpAlarm.Controls.Add(type, 2, row);
            tlpAlarm.Controls.Add(delay, 3, row);
        }
    }
}
