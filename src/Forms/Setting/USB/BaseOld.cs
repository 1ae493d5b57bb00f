/*
 * Embeddable settings panel for a USB logging device. The constructor wires each control's events
 * to handlers, enables double buffering on the alarm table and sets both calibration ranges. The
 * handlers keep dependent controls in step with the user's choices: the probe mode enables or
 * clears the alarm rows 7 and 8, the alarm tone enables its interval box, and the sampling
 * interval updates the displayed recording length. Handlers read device limits and flags from the
 * shared Parameters object, so it should hold the target device's values before the user
 * interacts.
 */
using LanroVel.Consts;
using LanroVel.Controls;
using LanroVel.Models;
using System;
using System.Windows.Forms;

namespace LanroVel.Forms.Setting.USB
{
    public partial class BaseOld : Form
    {
        public BaseOld()
        {
            InitializeComponent();

            // A form with TopLevel true cannot be added to another control's Controls collection,
            // so this lets the panel be hosted inside a parent container.
            this.TopLevel = false;
            this.intervalHMS1.SelectedChanged += IntervalHMS1_SelectedChanged;

            // DoubleBuffered is protected on Control, so it can only be set from outside through
            // reflection with NonPublic and Instance flags; it reduces flicker when many table
            // cells repaint, such as when whole rows are enabled or disabled.
            this.tlpAlarm.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this.tlpAlarm, true, null);

            this.lcbxTempUnit.SelectedIndexChanged += lcbxTempUnit_SelectedIndexChanged;
            this.lcbxTimeZone.SelectedIndexChanged += lcbxTimeZone_SelectedIndexChanged;
            this.lcbxStartMode.SelectedIndexChanged += lcbxStartMode_SelectedIndexChanged;
            this.lcbxProbeMode.SelectedIndexChanged += LcbxProbeMode_SelectedIndexChanged;
            this.rbtnInterval.CheckedChanged += rbtnInterval_CheckedChanged;
            this.intervalHMS1.Leave += IntervalHMS1_Leave;
            this.dtpStartDelay.ValueChanged += dtpStartDelay_ValueChanged;
            this.lboxTravelId.InputKeyPress += lboxTravelId_InputKeyPress;
            // All seven alarm value text boxes share one key filter, so any change to accepted
            // characters applies to temperature and humidity thresholds alike.
            this.txtTempAlarmValueH3.KeyPress += txt_KeyPress;
            this.txtTempAlarmValueH2.KeyPress += txt_KeyPress;
            this.txtTempAlarmValueH1.KeyPress += txt_KeyPress;
            this.txtTempAlarmValueL1.KeyPress += txt_KeyPress;
            this.txtTempAlarmValueL2.KeyPress += txt_KeyPress;
            this.txtHumiAlarmValueH1.KeyPress += txt_KeyPress;
            this.txtHumiAlarmValueL1.KeyPress += txt_KeyPress;
            this.btnExport.Click += exportClick;
            this.button1.Click += inputClick;
            this.cbxCycle.SelectedIndexChanged += cycleSelectedValueChanged;
            this.chkHumiAlarmH1.CheckedChanged += humiAlarmH1CheckedChanged;
            this.chkHumiAlarmL1.CheckedChanged += humiAlarmL1CheckedChanged;
            this.chkPassword.CheckedChanged += passwordCheckedChanged;
            this.chkTempAlarmH1.CheckedChanged += tempAlarmH1CheckedChanged;
            this.chkTempAlarmH2.CheckedChanged += tempAlarmH2CheckedChanged;
            this.chkTempAlarmH3.CheckedChanged += tempAlarmH3CheckedChanged;
            this.chkTempAlarmL1.CheckedChanged += tempAlarmL1CheckedChanged;
            this.chkTempAlarmL2.CheckedChanged += tempAlarmL2CheckedChanged;
            this.panel1.SizeChanged += panel1SizeChanged;
            this.rdbMultipleAlarm.CheckedChanged += multipleAlarmCheckedChanged;
            this.rdbNoAlarm.CheckedChanged += noAlarmCheckedChanged;
            this.rdbSinglAlarm.CheckedChanged += singlAlarmCheckedChanged;
            this.lcbxAlarmTone.SelectedIndexChanged += LcbxAlarmTone_SelectedIndexChanged;
            
            // Sensor 1 steps from -5 to 5 by 0.1 (101 positions); sensor 2 steps from -20 to 20 by
            // 1 (41 positions).
            this.ludRegulateSensor1.CalibrationRangMax = 5;
            this.ludRegulateSensor1.CalibrationRangMin = -5;
            this.ludRegulateSensor1.CalibrationIncrement = 0.1m;
            this.ludRegulateSensor2.CalibrationRangMax = 20;
            this.ludRegulateSensor2.CalibrationRangMin = -20;
            this.ludRegulateSensor2.CalibrationIncrement = 1m;
        }

        private void LcbxProbeMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only this one model value reacts to the probe mode; for any other model the rows
            // keep whatever state they had.
            if (Parameters.ModelValue == 53256)
            {
                // Only index 1 enables the rows; every other index, including -1 when nothing is
                // selected, disables them.
                var isenable = lcbxProbeMode.SelectedIndex == 1;
                if (!isenable)
                {
                    // The two alarms are unchecked before their rows are disabled, so no alarm
                    // stays switched on in a row the user can no longer edit.
                    chkHumiAlarmH1.Checked = false;
                    chkHumiAlarmL1.Checked = false;
                }

                foreach (Control c in tlpAlarm.Controls)
                {
                    // GetRow returns the control's row in the table, so this picks controls by
                    // layout position; moving controls between rows changes which ones are
                    // toggled.
                    int r = tlpAlarm.GetRow(c);
                    if (r == 7 || r == 8)
                    {
                        // The chained assignment sets ludRegulateSensor2 once per matching
                        // control; if rows 7 and 8 hold no controls, its Enabled state is left
                        // unchanged.
                        c.Enabled = ludRegulateSensor2.Enabled = isenable;
                    }
                }
            }
        }

        private void LcbxAlarmTone_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The interval box is enabled only when both hold: a tone other than index 0 is chosen
            // and the device reports the interval as available. For example, index 2 with the flag
            // false keeps it disabled.
            if (lcbxAlarmTone.SelectedIndex != 0 && Parameters.AlarmToneInervalAvailable)
            {
                lcbxAlarmToneInterval.Enabled = true;
            }
            else
            {
                lcbxAlarmToneInterval.Enabled = false;
            }
        }

        private void IntervalHMS1_SelectedChanged(object sender, EventArgs e)
        {
            calcIntervalToDays();
        }

        /// <summary>
        /// Called on each interval change; writes the computed duration into lbCycel, not lbCycle.
        /// </summary>
        private void calcIntervalToDays()
        {
            //根据间隔和理论容量(最大容量)计算记录时长
            if (intervalHMS1.Value == 0) intervalHMS1.Value = 10;

            long interval = intervalHMS1.Value;
            // One less than the maximum capacity is used as the record count. Example: interval 60
            // and DevicerCapacityMax 32000 give 60 × 31999 = 1,919,940 seconds.
            long capacity = this.Parameters.DevicerCapacityMax - 1;
            // The product is computed in long, so large intervals times large capacities, e.g.
            // 86400 × 31999, do not overflow the int range.
            long seconds = interval * capacity;
            // The false argument is passed through to TimeToString unchanged; its formatting
            // effect is decided there.
            this.lbCycel.Text = LanroVel.Consts.Public.TimeToString(seconds, false);
        }

        bool allowRefreshStartTime = false;
        int loadMode = 0;
        bool formLoadComplete = false;
        bool loadFinish = false;

        public event Action<USBParameters, int> EShowSetParameters;

        /// <summary>
        /// 设备参数
        /// </summary>
        public USBParameters Parameters = new USBParameters();

        private int provisionalInterval;
        private int provisionalCapacity;
        private DateTime initialTimingStart;
        private bool sUser;

        private void init()
        {
            // Sets the alarm value label's caption to the shared sensor 1 name.
            lbAlarmValue.Text = LanroVel.Consts.Public.Sensor1Name;
        }

        private System.ComponentModel.IContainer components = null;
        private Label lbCycle;
        private Panel panelBase;
        private SplitContainer sptcBase;
        protected FFUI.FFButton button1;
        protected FFUI.FFButton btnExport;
        protected FFUI.FFButton btnSave;
        private SplitContainer spcPar;
        private LabelComboBox lcbxLanguage;
        private Label label3;
        private LabelTextBoxSerial lboxSerialId;
        private Panel panel1;
        private RadioButton rbtnInterval;
        private Label lbCycel;
        private RadioButton rbtnCycle;
        private Label label2;
        private IntervalHMS intervalHMS1;
        private ComboBox cbxCycle;
        private LabelTextBox lboxTravelId;
        private LabelComboBox lcbxStartMode;
        private Panel panel4;
        private DateTimePicker dtpStartDelay;
        private Label lblStartDelay;
        private LabelComboBox lcbxRepeatedly;
        private LabelComboBox lcbxTemporaryPdf;
        private LabelComboBox lcbxTimeZone;
        private Panel panel3;
        private DateTimePicker dtpTimingStart;
        private Label lblStartTime;
        private Panel panel7;
        private TextBox txtPassword;
        private CheckBox chkPassword;
        private Label lblPassword;
        private CheckBox chkCSV;
        private Label lbCSV;
        private LabelComboBox lcbxAllowCycle;
        private Panel panel8;
        private CheckBox chkStopBySoftware;
        private Label label5;
        private CheckBox chkStopByButton;
        /// <summary>
        /// Rows 7 and 8 of this table are enabled or disabled as a group by the probe mode handler,
        /// together with ludRegulateSensor2.
        /// </summary>
        private TableLayoutPanel tlpAlarm;
        private RadioButton rdbMultipleAlarm;
        private RadioButton rdbSinglAlarm;
        private RadioButton rdbNoAlarm;
        private CheckBox chkTempAlarmL2;
        private CheckBox chkTempAlarmL1;
        private CheckBox chkTempAlarmH1;
        private CheckBox chkTempAlarmH2;
        private CheckBox chkTempAlarmH3;
        private Label label9;
        private TextBox txtTempAlarmValueL2;
        private TextBox txtTempAlarmValueL1;
        private TextBox txtTempAlarmValueH1;
        private TextBox txtTempAlarmValueH2;
        private TextBox txtTempAlarmValueH3;
        private ComboBox cbxTempAlarmL2;
        private ComboBox cbxTempAlarmL1;
        private ComboBox cbxTempAlarmH1;
        private ComboBox cbxTempAlarmH2;
        private ComboBox cbxTempAlarmH3;
        private AlarmDelayBoxHms adbTempAlarmDelayL2;
        private AlarmDelayBoxHms adbTempAlarmDelayL1;
        private AlarmDelayBoxHms adbTempAlarmDelayH1;
        private AlarmDelayBoxHms adbTempAlarmDelayH2;
        private AlarmDelayBoxHms adbTempAlarmDelayH3;
        private Label lbAlarmValue;
        private Label label7;
        private Label label6;
        private CheckBox chkHumiAlarmH1;
        private CheckBox chkHumiAlarmL1;
        private TextBox txtHumiAlarmValueH1;
        private TextBox txtHumiAlarmValueL1;
        private ComboBox cbxHumiAlarmH1;
        private ComboBox cbxHumiAlarmL1;
        private AlarmDelayBoxHms adbHumiAlarmDelayH1;
        private AlarmDelayBoxHms adbHumiAlarmDelayL1;
        private TextBox textBox1;
        private LabelComboBox lcbxProbeMode;
        private LabelComboBox lcbxTempUnit;
        /// <summary>
        /// Range -5 to 5 in 0.1 steps, set in the constructor.
        /// </summary>
        private labelUpDown ludRegulateSensor1;
        /// <summary>
        /// Range -20 to 20 in steps of 1; also toggled by the probe mode handler together with
        /// alarm table rows 7 and 8.
        /// </summary>
        private labelUpDown ludRegulateSensor2;
        private lableProcessBar lableProcessBar1;
        private LabelComboBox lcbxIllumination;
        private LabelComboBox lcbxAlarmTone;
        private LabelComboBox lcbxKeyTone;
        /// <summary>
        /// Its Enabled state is driven only by the alarm tone handler and the device's interval
        /// availability flag.
        /// </summary>
        private LabelComboBox lcbxAlarmToneInterval;
        private LabelComboBox lcbxLight;
        private LabelComboBox lcbxShortended;
        private LabelComboBox lcbxDisplayTime;
        private TableLayoutPanel tlpPar;
        private LabelComboBox lcbxLEDFlashing;
        private LabelComboBox lcbxMarkFuncSw;
        private LabelTextBox lboxTravelDesc;
        private LabelTextBox lboxDeviceName;
        private labelUpDown ludRepeatAlarmTime;
        private LabelComboBox lcbxRepeatAlarm;
        private LabelComboBox lcbxScreenRefreshRateValue;
        private Panel pnlTimingStop;
        private Label lblTimingStop;
        private IntervalDHM intTimingStop;
    }
}
