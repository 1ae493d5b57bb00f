/*
 * Loads a USBParameters template into the USB settings form and holds the form's input and layout
 * handlers. assignmentFromTemplate copies each template field into its control and uses integer
 * codes to choose between interval and cycle, whether to fill the timed start, and which alarm
 * layout to show. In the multi-alarm layout, thresholds equal to the unused markers from Public
 * are shown as blank boxes. Key-press handlers limit what can be typed into the trip description,
 * the trip id and the numeric fields. Other handlers keep related controls in step: a time zone
 * change recomputes the start time, the start delay is capped, and repeat alarm and software stop
 * enable or disable their related inputs.
 */
using LanroVel.Consts;
using LanroVel.Models;
using System;
using System.Linq;
using System.Windows.Forms;
using LanroVel.Utils;
using LanroVel.Controls;

namespace LanroVel.Forms.Setting.USB
{
    public partial class BaseOld : Form
    {
        /// <summary>
        /// Arrays are read by fixed index. The multi-alarm branch needs at least three upper
        /// temperature entries, two lower temperature entries and one humidity entry per array,
        /// while the single branch reads index 0 only. Controls this method doesn't touch keep
        /// their earlier contents, for example txtPassword when passwords are off, or the H2/H3/L2
        /// text boxes in single mode.
        /// </summary>
        private void assignmentFromTemplate(USBParameters usbTemplate)
        {

            lboxDeviceName.Value = usbTemplate.DeviceName;
            // IntervalType 1 selects the interval radio button and the H:M:S value. Any other code
            // selects cycle and shows IntervalDay as the combo text.
            if (usbTemplate.IntervalType == 1)
            {
                rbtnInterval.Checked = true;
                intervalHMS1.Value = usbTemplate.IntervalValue;
            }
            else
            {
                rbtnCycle.Checked = true;
                cbxCycle.Text = usbTemplate.IntervalDay.ToString();
            }
            // The template stores the delay as a second count, which is turned into a DateTime so
            // the picker can show it.
            dtpStartDelay.Value = Public.GetDateTimeBySeconds(usbTemplate.DelayTimeValue);
            lcbxStartMode.Text = usbTemplate.StartModelDesc;
            // The timing start picker is filled only for start mode 2. In other modes it keeps its
            // previous value.
            if (usbTemplate.StartModelValue == 2)
            {
                refreshStartTimeText(usbTemplate.TimeZoneDesc);
                dtpTimingStart.Value = usbTemplate.TimingStart;
            }
            // The temperature unit comes from Public.Sensor1Unit, not from the template.
            lcbxTempUnit.Text = Public.Sensor1Unit;
            lcbxAllowCycle.Text = usbTemplate.AllowCycleDesc;
            intTimingStop.Value = usbTemplate.TimingStop;

            lcbxLanguage.Text = usbTemplate.PdfLanguageDesc;

            lcbxRepeatedly.Text = usbTemplate.RepeatedlyStartDesc;
            lcbxIllumination.Text = usbTemplate.IlluminationDesc;
            // Convert.ToBoolean treats any nonzero int as true, but the password text is copied
            // only when the value is exactly 1.
            chkPassword.Checked = Convert.ToBoolean(usbTemplate.PasswordAllowValue);
            if (usbTemplate.PasswordAllowValue == 1)
            {
                txtPassword.Text = usbTemplate.Password;
            }
            chkCSV.Checked = Convert.ToBoolean(usbTemplate.CsvAllowValue);
            chkStopByButton.Checked = Convert.ToBoolean(usbTemplate.StopModeSetByButtonValue);
            // intTimingStop was filled above. If chkStopBySoftware_CheckedChanged fires here
            // because the box turns off, it replaces that value with TimingStopItem.Default().
            chkStopBySoftware.Checked = Convert.ToBoolean(usbTemplate.StopModeSetBySoftwareValue);

            lcbxTemporaryPdf.Text = usbTemplate.TemporaryPdfDesc;

            ludRegulateSensor1.Value = (decimal)usbTemplate.RegulateTValue;
            ludRegulateSensor2.Value = (decimal)usbTemplate.RegulateHValue;

            // Whenever lcbxTimeZone_SelectedIndexChanged runs, it overwrites dtpTimingStart with a
            // time converted from Parameters.TimingStartUniversal instead of the template's
            // TimingStart.
            lcbxTimeZone.Text = usbTemplate.TimeZoneDesc; 

            lboxTravelId.Value = usbTemplate.TravelNum;

            lboxTravelDesc.Value = usbTemplate.TravelDesc;

            // These stored codes are used directly as list positions, so each combo's item order
            // must match the code values.
            lcbxProbeMode.SelectedIndex = usbTemplate.SensorTypeValue;

            lcbxLEDFlashing.SelectedIndex = usbTemplate.LEDFlashingValue;

            lcbxMarkFuncSw.SelectedIndex = usbTemplate.MarkFuncValue;

            lcbxScreenRefreshRateValue.SelectedIndex = usbTemplate.ScreenRefreshRateValue;

            lcbxRepeatAlarm.SelectedIndex = usbTemplate.RepeatAlarmValue;

            ludRepeatAlarmTime.Value = usbTemplate.RepeatAlarmTimeValue;

            // Alarm mode 0 means no alarm, 1 means single threshold, and any other value falls
            // through to multiple thresholds.
            if (usbTemplate.AlarmModeTempValue == 0)
            {
                rdbNoAlarm.Checked = true;
            }
            else if (usbTemplate.AlarmModeTempValue == 1)
            {
                // 单项报警阈值
                rdbSinglAlarm.Checked = true;

                // In single mode the extra temperature levels and both humidity alarms are forced
                // off. Only slot 0 of each temperature array is shown.
                chkTempAlarmH3.Checked = false;
                chkTempAlarmH2.Checked = false;
                chkTempAlarmH1.Checked = Convert.ToBoolean(usbTemplate.TempAlarmUpperSelectState[0]);
                chkTempAlarmL1.Checked = Convert.ToBoolean(usbTemplate.TempAlarmLowerSelectState[0]);
                chkTempAlarmL2.Checked = false;

                chkHumiAlarmH1.Checked = false;
                chkHumiAlarmL1.Checked = false;

                txtTempAlarmValueH1.Text = usbTemplate.UpperLimitTempValue[0].ToString();
                txtTempAlarmValueL1.Text = usbTemplate.LowerLimitTempValue[0].ToString();

                cbxTempAlarmH1.Text = usbTemplate.AlarmTypeUpperTempDesc[0];
                cbxTempAlarmL1.Text = usbTemplate.AlarmTypeLowerTempDesc[0];

                // Stored delays are multiplied by 10 for display; for example, a stored 3 appears
                // as 30.
                adbTempAlarmDelayH1.Value = usbTemplate.AlarmDelayUpperTempValue[0] * 10;
                adbTempAlarmDelayL1.Value = usbTemplate.AlarmDelayLowerTempValue[0] * 10;
            }
            else
            {
                // 多项报警阈值
                rdbMultipleAlarm.Checked = true;

                chkTempAlarmH3.Checked = Convert.ToBoolean(usbTemplate.TempAlarmUpperSelectState[2]);
                chkTempAlarmH2.Checked = Convert.ToBoolean(usbTemplate.TempAlarmUpperSelectState[1]);
                chkTempAlarmH1.Checked = Convert.ToBoolean(usbTemplate.TempAlarmUpperSelectState[0]);
                chkTempAlarmL1.Checked = Convert.ToBoolean(usbTemplate.TempAlarmLowerSelectState[0]);
                chkTempAlarmL2.Checked = Convert.ToBoolean(usbTemplate.TempAlarmLowerSelectState[1]);

                chkHumiAlarmH1.Checked = Convert.ToBoolean(usbTemplate.HumiAlarmUpperSelectState[0]);
                chkHumiAlarmL1.Checked = Convert.ToBoolean(usbTemplate.HumiAlarmLowerSelectState[0]);

                // Each threshold is compared with both the upper and the lower unused marker for
                // sensor 1. A match leaves the box empty instead of showing the marker number.
                if (usbTemplate.UpperLimitTempValue[2] == Public.UnsedUpperSensor1(usbTemplate)
                    || usbTemplate.UpperLimitTempValue[2] == Public.UnsedLowerSensor1(usbTemplate))
                    txtTempAlarmValueH3.Text = "";
                else
                    txtTempAlarmValueH3.Text = usbTemplate.UpperLimitTempValue[2].ToString();

                if (usbTemplate.UpperLimitTempValue[1] == Public.UnsedUpperSensor1(usbTemplate)
                    || usbTemplate.UpperLimitTempValue[1] == Public.UnsedLowerSensor1(usbTemplate))
                    txtTempAlarmValueH2.Text = "";
                else
                    txtTempAlarmValueH2.Text = usbTemplate.UpperLimitTempValue[1].ToString();

                if (usbTemplate.UpperLimitTempValue[0] == Public.UnsedUpperSensor1(usbTemplate)
                    || usbTemplate.UpperLimitTempValue[0] == Public.UnsedLowerSensor1(usbTemplate))
                    txtTempAlarmValueH1.Text = "";
                else
                    txtTempAlarmValueH1.Text = usbTemplate.UpperLimitTempValue[0].ToString();

                if (usbTemplate.LowerLimitTempValue[0] == Public.UnsedUpperSensor1(usbTemplate)
                    || usbTemplate.LowerLimitTempValue[0] == Public.UnsedLowerSensor1(usbTemplate))
                    txtTempAlarmValueL1.Text = "";
                else
                    txtTempAlarmValueL1.Text = usbTemplate.LowerLimitTempValue[0].ToString();

                if (usbTemplate.LowerLimitTempValue[1] == Public.UnsedUpperSensor1(usbTemplate)
                    || usbTemplate.LowerLimitTempValue[1] == Public.UnsedLowerSensor1(usbTemplate))
                    txtTempAlarmValueL2.Text = "";
                else
                    txtTempAlarmValueL2.Text = usbTemplate.LowerLimitTempValue[1].ToString();

                // Humidity thresholds use the sensor 2 markers in the same way as the temperature
                // thresholds above.
                if (usbTemplate.UpperLimitHumiValue[0] == Public.UnsedUpperSensor2(usbTemplate)
                    || usbTemplate.UpperLimitHumiValue[0] == Public.UnsedLowerSensor2(usbTemplate))
                    txtHumiAlarmValueH1.Text = "";
                else
                    txtHumiAlarmValueH1.Text = usbTemplate.UpperLimitHumiValue[0].ToString();

                if (usbTemplate.LowerLimitHumiValue[0] == Public.UnsedUpperSensor2(usbTemplate)
                    || usbTemplate.LowerLimitHumiValue[0] == Public.UnsedLowerSensor2(usbTemplate))
                    txtHumiAlarmValueL1.Text = "";
                else
                    txtHumiAlarmValueL1.Text = usbTemplate.LowerLimitHumiValue[0].ToString();

                cbxTempAlarmH3.Text = usbTemplate.AlarmTypeUpperTempDesc[2];
                cbxTempAlarmH2.Text = usbTemplate.AlarmTypeUpperTempDesc[1];
                cbxTempAlarmH1.Text = usbTemplate.AlarmTypeUpperTempDesc[0];
                cbxTempAlarmL1.Text = usbTemplate.AlarmTypeLowerTempDesc[0];
                cbxTempAlarmL2.Text = usbTemplate.AlarmTypeLowerTempDesc[1];
                cbxHumiAlarmH1.Text = usbTemplate.AlarmTypeUpperHumiDesc[0];
                cbxHumiAlarmL1.Text = usbTemplate.AlarmTypeLowerHumiDesc[0];
                // Delays here use the same ×10 display scaling as in single mode.
                adbTempAlarmDelayH3.Value = usbTemplate.AlarmDelayUpperTempValue[2] * 10;
                adbTempAlarmDelayH2.Value = usbTemplate.AlarmDelayUpperTempValue[1] * 10;
                adbTempAlarmDelayH1.Value = usbTemplate.AlarmDelayUpperTempValue[0] * 10;
                adbTempAlarmDelayL1.Value = usbTemplate.AlarmDelayLowerTempValue[0] * 10;
                adbTempAlarmDelayL2.Value = usbTemplate.AlarmDelayLowerTempValue[1] * 10;
                adbHumiAlarmDelayH1.Value = usbTemplate.AlarmDelayUpperHumiValue[0] * 10;
                adbHumiAlarmDelayL1.Value = usbTemplate.AlarmDelayLowerHumiValue[0] * 10;
            }

        }

        /// <summary>
        /// 时区改变时
        /// </summary>
        private void lcbxTimeZone_SelectedIndexChanged(object sender, EventArgs e)
        {
            // refreshStartTimeText receives the newly chosen zone text before the start time is
            // converted.
            refreshStartTimeText(this.lcbxTimeZone.Text);
            DateTime datetime = new DateTime();
            // The zone description is turned into its numeric value through
            // GetTimeZoneValueOrDSC(0, …). The stored universal start is then converted to local
            // time in that zone, and the out parameter replaces the placeholder DateTime.
            this.Parameters.UTCToLocalTime(Convert.ToInt32(this.Parameters.GetTimeZoneValueOrDSC(0, this.lcbxTimeZone.Text)), this.Parameters.TimingStartUniversal, out datetime);
            dtpTimingStart.Value = datetime;
        }

        /// <summary>
        /// 选择txtPassword
        /// </summary>
        private void txtPassword_Click(object sender, EventArgs e)
        {
            this.txtPassword.SelectAll();
        }

        /// <summary>
        /// 重绘布局
        /// </summary>
        private void panel1SizeChanged(object sender, EventArgs e)
        {
            // The cycle controls line up at half the panel width plus the password box's left
            // edge. For example, a width of 600 and a Left of 20 give x = 320.
            int x = panel1.Width / 2 + txtPassword.Left;
            rbtnCycle.Left = x;
            cbxCycle.Left = x;
            lbCycel.Left = x;
            // label2 follows the cycle combo with a 5-pixel gap.
            label2.Left = cbxCycle.Left + cbxCycle.Width + 5;
        }

        /// <summary>
        /// 点击工程描述事件
        /// </summary>
        private void travelDescClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 失去焦点事件
        /// </summary>
        private void travelDescLeave(object sender, EventArgs e)
        {
            // sUser is reset to false whenever the description box loses focus.
            this.sUser = false;
        }

        /// <summary>
        /// 过滤限制工程描述 ， - 和英文字母
        /// </summary>
        private void travelDescKeyPress(object sender, KeyPressEventArgs e)
        {

            // Only ASCII letters, digits, backspace (8), hyphen, comma, period and space pass.
            // Every other key, including non-ASCII letters, is swallowed by setting Handled.
            bool isAllowedKey = ((e.KeyChar >= 'a' && e.KeyChar <= 'z') ||
                                   (e.KeyChar >= 'A' && e.KeyChar <= 'Z') ||
                                   (e.KeyChar >= '0' && e.KeyChar <= '9') ||
                                   e.KeyChar == 8 || e.KeyChar == '-' ||
                                   e.KeyChar == ',' || e.KeyChar == '.')
                                   || e.KeyChar == ' ';
            if (isAllowedKey)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 限制只能输入数字
        /// </summary>
        private void txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The handler assumes the sender is a TextBox, because t is used without a null check
            // below.
            TextBox t = sender as TextBox;
            // The non-short-circuit | and & still act as logical OR and AND on bools. The block
            // runs for every key except digits and backspace, and it blocks the key unless a case
            // below re-allows it.
            if ((e.KeyChar < '0' | e.KeyChar > '9') & e.KeyChar != '\b')
            {
                e.Handled = true;
                switch (e.KeyChar)
                {
                    case '-':
                        // A minus is accepted only with the caret at position 0 and no leading
                        // minus yet. For example, "12" with the caret at 0 becomes "-12".
                        if (t.SelectionStart == 0 && !t.Text.StartsWith("-"))
                            e.Handled = false;
                        break;
                    case '.':
                        // A period needs some text that is not just "-" and has no period yet. "3"
                        // then allows "3.", while "-" alone rejects it.
                        if (t.Text != "" && t.Text != "-" && !t.Text.Contains("."))
                            e.Handled = false;
                        break;
                    case ',':
                        // A comma stays blocked and shows a message telling the user that "." is
                        // the decimal separator.
                        Utils.Message.ShowInfo(T._("必须使用 . 作为小数分隔符 "));
                        e.Handled = true;
                        break;
                }                
            }
            else
            {
                switch (e.KeyChar)
                {
                    case '0':
                        // A 0 is rejected when the whole text is "0" or "-0", which stops "00" or
                        // "-00". The check looks only at the text, not at the caret or selection.
                        if (t.Text == "0" | t.Text == "-0")
                        {
                            e.Handled = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 布局重绘
        /// </summary>
        private void panel10_Paint(object sender, PaintEventArgs e)
        {
        }

        private void panel11_Paint(object sender, PaintEventArgs e)
        {
        }

        private void txtTempAlarmValueL1_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 布局重绘
        /// </summary>
        private void tlpAlarm_Paint(object sender, PaintEventArgs e)
        {
            
        }

        /// <summary>
        /// 保存按钮
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// 布局重绘
        /// </summary>
        private void tlpPar_Paint(object sender, PaintEventArgs e)
        {

        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

        private void dtpStartDelay_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Clamping happens only after loadFinish is set and only when
                // Parameters.IsCheckDelayTime() returns true.
                if (this.loadFinish)
                {
                    if (Parameters.IsCheckDelayTime())
                    {
                        // The picker's hours, minutes and seconds become a second count, which is
                        // compared with DelayTimeMaxValue × 10. For example, a maximum of 360 caps
                        // the delay at 3600.
                        int seconds=(int)Public.GetSeconsByDateTimeHMS(this.dtpStartDelay.Value);
                        if (seconds>Parameters.DelayTimeMaxValue*10)
                        {
                            // Writing Value raises this handler again. On that pass the seconds
                            // equal the cap rather than exceed it, so no further change is made.
                            this.dtpStartDelay.Value = Public.GetDateTimeBySeconds(Parameters.DelayTimeMaxValue*10);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 旅程ID
        /// </summary>
        private void lboxTravelId_InputKeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // The single typed character must match a letter or digit. Backspace is also let
                // through, and spaces, hyphens and every other key are blocked, which is stricter
                // than the description filter.
                if (System.Text.RegularExpressions.Regex.IsMatch(e.KeyChar.ToString(), "[0-9a-zA-Z]"))
                {
                    e.Handled = false;
                }
                else
                {
                    if (e.KeyChar ==8)
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void lcbxRepeatAlarm_SelectedIndexChanged(object sender, EventArgs e) {
            // Index 0 disables the repeat-alarm time box, and any other index enables it.
            if (lcbxRepeatAlarm.SelectedIndex==0) {
                ludRepeatAlarmTime.Enabled = false;
            }else{
                ludRepeatAlarmTime.Enabled = true;
            }
        }

        /// <summary>
        /// 是否选择软件停止
        /// 作用：控制定时停止的使用状态
        /// </summary>
        private void chkStopBySoftware_CheckedChanged(object sender, EventArgs e)
        {
            // The timing-stop panel is usable only while stop-by-software is checked.
            if (this.chkStopBySoftware.Checked)
            {
                this.pnlTimingStop.Enabled = true;
            }
            else
            {
                this.pnlTimingStop.Enabled = false;
                // When the box is unchecked, the disabled panel's value is reset to
                // TimingStopItem.Default() instead of keeping what was entered.
                this.intTimingStop.Value = TimingStopItem.Default();
            }
        }

        /// <summary>
        /// 刷新启动时间的显示
        /// </summary>
        private void refreshStartTimeText(string zoneStr)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // When disposing is true, the designer's components container is released before the
            // base Form cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
