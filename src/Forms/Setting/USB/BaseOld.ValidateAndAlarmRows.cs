/*
 * Validates a device settings form and copies each control's value into the shared Parameters
 * object, and keeps the alarm check boxes, interval controls and password box consistent while the
 * user edits them. ValidateParameters asks for confirmation, then walks the controls in a fixed
 * order, writing each value as soon as it passes, and returns false at the first rule that fails.
 * The event handlers enable, clear and cross-link the temperature and humidity alarm rows, so the
 * check box states that ValidateParameters later counts match what the chosen alarm mode allows.
 * recordCycle turns the selected cycle entry into the provisionalInterval and provisionalCapacity
 * fields, which ValidateParameters reads when the interval radio button is off.
 */
using System;
using System.Windows.Forms;
using LanroVel.Consts;
using LanroVel.Utils;
using LanroVel.Models;
using LanroVel.Forms;
using System.Runtime.InteropServices;
using Message = LanroVel.Utils.Message;

namespace LanroVel.Forms.Setting.USB
{
    public partial class BaseOld : Form
    {
        #region 通用方法

        /// <summary>
        /// 检查各转,并将数据存储到本地对象中
        /// </summary>
        /// <returns></returns>
        public bool ValidateParameters()
        {
            // Answering No returns before anything is written. Every later false return leaves the
            // fields already assigned above it in Parameters, because values are stored step by
            // step rather than all at once at the end.
            if (Message.ShowWarningQuestion(T._("保存参数将清空已记录数据，是否继续？")) == DialogResult.No)
            {
                return false;
            }

            //序列号，去掉-
            string serialNum = lboxSerialId.Value.Replace("-", "");
            // Dashes are stripped first, so "AB-12" is checked as "AB12". SetSerialNum decides the
            // format and reports a rejection by returning false, and focus then moves back to the
            // serial box.
            if (!Parameters.SetSerialNum(serialNum))
            {
                Message.ShowInfo(T._("序列号格式错误"));
                lboxSerialId.SetFocus();
                return false;
            }

            //电压不足警告
            if (Parameters.BatteryValue == 2)
            {
                // A battery value of 2 only shows a notice; validation carries on.
                Message.ShowInfo(T._("低电压"));
            }

            //用户名称
            Parameters.DeviceName = lboxDeviceName.Value;

            //产品编号
            Parameters.TravelNum = lboxTravelId.Value;

            //描述，最大100字符
            if (lboxTravelDesc.Value.Length > 100)
            {
                //防止手动修改数据
                return false;
            }
            // The length limit above is checked on the untrimmed text, and that failure returns
            // without any message; only the trimmed text is stored.
            Parameters.TravelDesc = lboxTravelDesc.Value.Trim();

            //温度单位
            Parameters.SetTempUnit(lcbxTempUnit.Text);

            //时区
            if (lcbxTimeZone.Text != null)
            {
                // Hour and minute offsets are both parsed from the same combo text by the two
                // Parameters helpers. A null text only shows a notice and leaves the previous
                // offsets in place.
                Parameters.TimeZoneHour = Parameters.timeZoneSectionHour(lcbxTimeZone.Text);
                Parameters.TimeZoneMintue = Parameters.timeZoneSectionMin(lcbxTimeZone.Text);
            }
            else
                Message.ShowInfo(T._("时区"));

            //允许循环
            Parameters.SetAllowCycle(lcbxAllowCycle.Text);

            //启动模式
            Parameters.SetStartMode(lcbxStartMode.Text);

            //停止方式
            if (chkStopByButton.Checked)
            {
                // The button-stop flag is stored as 1 or 0 straight from the check box.
                Parameters.StopModeSetByButtonValue = 1;
            }
            else
            {
                Parameters.StopModeSetByButtonValue = 0;
            }
            // Software stop is set to 1 whatever the form shows.
            Parameters.StopModeSetBySoftwareValue = 1;

            //定时停止
            Parameters.TimingStop = new TimingStopItem
            {
                Day = intTimingStop.Day,
                Hour = intTimingStop.Hour,
                Minute = intTimingStop.Minute
            };

            //重复启动
            Parameters.SetRepeatedlyStart(lcbxRepeatedly.Text);

            //照明
            Parameters.SetIllumination(lcbxIllumination.Text);

            // The button-stop choice is also passed through SetStopByButton, and pause is always
            // written as 0.
            Parameters.SetStopByButton(chkStopByButton.Checked);
            Parameters.StopModeSetBySoftwareValue = 1;
            Parameters.PauseAllowValue = 0;

            //按键密码
            if (chkPassword.Checked)
            {
                Parameters.PasswordAllowValue = 1;
                // The password must be exactly 6 characters after trimming, so 5 and 7 are both
                // rejected. The allow flag is set to 1 before this check, so it stays 1 when the
                // check fails.
                if (txtPassword.Text.Trim().Length != 6)
                {
                    Message.ShowInfo(T._("密码长度至少 {0} 位", 6));
                    return false;
                }
                Parameters.Password = txtPassword.Text.Trim();
            }
            else
            {
                // With the password box unchecked, the stored Password is left unchanged and only
                // the allow flag is cleared.
                Parameters.PasswordAllowValue = 0;
            }

            //临时PDF
            Parameters.SetTemporaryPdf(lcbxTemporaryPdf.Text);

            //温湿度探头模式
            Parameters.SetSensorType(lcbxProbeMode.Text);

            //PDF语言
            Parameters.SetPdfLanguage(lcbxLanguage.Text);

            //启动时间
            if (lcbxStartMode.SelectedIndex == 2)
            {
                DateTime dt = new DateTime();
                // The current UTC time is converted into local time for the selected time zone, so
                // the comparison below runs in that zone, not in the PC's own zone. The initial
                // value of dt is replaced through the out parameter.
                Parameters.UTCToLocalTime(Convert.ToInt32(Parameters.GetTimeZoneValueOrDSC(0, lcbxTimeZone.Text)),DateTime.Now.ToUniversalTime(), out dt);
                TimeSpan ts = dtpTimingStart.Value - dt;

                // Exactly 60 seconds ahead is still rejected. For example, with local time
                // 09:59:00 in the chosen zone, a start of 10:00:00 fails and 10:00:01 passes.
                if (ts.TotalSeconds <= 60)
                {
                    Message.ShowInfo(T._("启动时间必须晚于当前时间一分钟"));
                    return false;
                }

                // A timed start carries no start delay, so the delay value is reset to 0.
                Parameters.TimingStart = dtpTimingStart.Value;
                Parameters.DelayTimeValue = 0;
            }
            else if (lcbxStartMode.SelectedIndex == 1)
            {
                // The delay is counted in 10-second steps: 6 per minute and 360 per hour. For
                // example, 1 h 30 min gives 360 + 30 * 6 = 540 steps.
                int delayTime = dtpStartDelay.Value.Hour * 360 + dtpStartDelay.Value.Minute * 6;

                // The upper limit applies only when IsCheckDelayTime returns true; otherwise any
                // delay up to 23 h 59 min is stored.
                if (Parameters.IsCheckDelayTime())
                {
                    if (delayTime > Parameters.DelayTimeMaxValue)
                    {
                        Message.ShowInfo(string.Format(T._("启动延时时间应小于 {0} 小时"), Parameters.DelayTimeMaxValueDSC));
                        return false;
                    }

                }
                Parameters.DelayTimeValue = delayTime;
            }
            else
            {
                // Start modes other than indexes 1 and 2 carry no delay.
                Parameters.DelayTimeValue = 0;
            }

            // The start mode is stored again from the same combo text after the start-time branch.
            Parameters.SetStartMode(lcbxStartMode.Text);

            //显示时间
            Parameters.SetDisplayTime(lcbxDisplayTime.Text);
      
            long tInterval = 0;

            //记录间隔
            tInterval = intervalHMS1.Value;

            // tempInt is the interval in whole 10-unit steps, and any value below 10 gives 0 and
            // is rejected. For example, 5 gives 0 and the message "… 0 * 10s". The full value, not
            // tempInt, is what gets stored.
            long tempInt = tInterval / 10;
            if (tempInt <= 0)
            {
                Message.ShowInfo(T._("记录间隔错误") + tempInt.ToString() + " * 10s");
                return false;
            }
            // Convert.ToInt32 throws OverflowException if the long is outside the int range.
            Parameters.IntervalValue = Convert.ToInt32(tInterval);

            //循环模式
            if (rbtnInterval.Checked)
            {
                //间隔模式
                Parameters.DeviceCapacityActual = Parameters.DevicerCapacityMax;
            }
            else
            {
                //循环模式
                Parameters.DeviceCapacityActual = provisionalCapacity;
            }

            //温度校正值
            Parameters.RegulateTValue = (float)ludRegulateSensor1.Value;

            //湿度校正
            Parameters.RegulateHValue = (float)ludRegulateSensor2.Value;

            //温湿度报警模式
            if (rdbNoAlarm.Checked)
                Parameters.AlarmModeTempValue = 0;
            // These are three separate checks, not an if/else chain; if no radio button is
            // checked, AlarmModeTempValue keeps its previous value.
            if (rdbSinglAlarm.Checked)
                Parameters.AlarmModeTempValue = 1;
            if (rdbMultipleAlarm.Checked)
                Parameters.AlarmModeTempValue = 2;

            // Each optional feature is written only when Parameters reports the device supports
            // it; otherwise its stored value is left unchanged.
            if (Parameters.LightAvailable) Parameters.SetLight(lcbxLight.Text); //指示灯
            if (Parameters.KeyToneAllowAvailable) Parameters.SetKeyToneAllow(lcbxKeyTone.Text); //键盘音
            if (Parameters.MarkFuncAvailable) Parameters.SetMarkFuncValue(lcbxMarkFuncSw.Text);
            if (Parameters.AlarmToneAllowAvailable)
            {
                //报警音开关
                Parameters.SetAlarmToneAllow(lcbxAlarmTone.Text);
                //报警音间隔
                Parameters.SetAlarmToneInerval(lcbxAlarmToneInterval.Text);
            }
            // This overrides the display time already set above: the combo value when supported,
            // otherwise the fixed text "15S".
            if (Parameters.DispalyTimeAvailable)
            {
                Parameters.SetDisplayTime(lcbxDisplayTime.Text);
            }
            else
            {
                Parameters.SetDisplayTime("15S");
            }

            // The alarm-shortened interval is written only when supported, like the features
            // above.
            if (Parameters.IntervalShortenedAvailable) Parameters.SetIntervalShortened(lcbxShortended.Text); //报警缩短间隔
            //液晶屏闪烁
            if (lcbxLEDFlashing.Enabled)
            {
                // A disabled flashing combo stores 0 instead of its selected index.
                Parameters.LEDFlashingValue = lcbxLEDFlashing.SelectedIndex;
            }
            else
            {
                Parameters.LEDFlashingValue = 0;
            }

            // This stores the raw combo index, which WinForms reports as -1 when nothing is
            // selected; the repeat-alarm index below is stored the same way.
            Parameters.ScreenRefreshRateValue = lcbxScreenRefreshRateValue.SelectedIndex;

            //重复报警
            Parameters.RepeatAlarmValue = lcbxRepeatAlarm.SelectedIndex;

            //重复报警时间
            Parameters.RepeatAlarmTimeValue = Convert.ToInt32(ludRepeatAlarmTime.Value);

            //温度报警H1
            if (chkTempAlarmH1.Checked)
            {
                // An empty value box or an empty type combo stops validation with focus on the
                // value box.
                if (txtTempAlarmValueH1.Text == string.Empty || cbxTempAlarmH1.Text == string.Empty)
                {
                    Message.ShowInfo(T._("报警值不可为空"));
                    txtTempAlarmValueH1.Focus();
                    return false;
                }

                // SetAlarmType receives the type list, the slot number (0 for H1) and the combo
                // text. Convert.ToSingle throws FormatException on text that is not a number, and
                // the delay is divided by 10 before it is stored.
                Parameters.SetAlarmType(Parameters.AlarmTypeUpperTempValue, 0, cbxTempAlarmH1.Text);
                Parameters.UpperLimitTempValue[0] = Convert.ToSingle(txtTempAlarmValueH1.Text);
                Parameters.AlarmDelayUpperTempValue[0] = adbTempAlarmDelayH1.Value / 10;
            }
            else
            {
                // An unchecked slot gets the value returned by Public.UnsedUpperSensor1 rather
                // than keeping an old limit.
                Parameters.UpperLimitTempValue[0] = Public.UnsedUpperSensor1(Parameters);
            }
            //温度报警H2
            if (chkTempAlarmH2.Checked)
            {
                if (txtTempAlarmValueH2.Text == string.Empty || cbxTempAlarmH2.Text == string.Empty)
                {
                    Message.ShowInfo(T._("报警值不可为空"));
                    txtTempAlarmValueH2.Focus();
                    return false;
                }

                // H2 must be at least 0.5 above the text in the H1 box. For example, H1 = 30 and
                // H2 = 30.4 gives 0.4 and is rejected, while 30.5 passes.
                if (Convert.ToSingle(txtTempAlarmValueH2.Text) - Convert.ToSingle(txtTempAlarmValueH1.Text) < 0.5)
                {
                    Message.ShowInfo(T._("报警值H2必须比H1高0.5度"));
                    txtTempAlarmValueH2.Focus();
                    return false;
                }

                Parameters.SetAlarmType(Parameters.AlarmTypeUpperTempValue, 1, cbxTempAlarmH2.Text);
                // Slot 1 of each upper temperature array belongs to H2.
                Parameters.UpperLimitTempValue[1] = Convert.ToSingle(txtTempAlarmValueH2.Text);
                Parameters.AlarmDelayUpperTempValue[1] = adbTempAlarmDelayH2.Value / 10;
            }
            else
            {
                Parameters.UpperLimitTempValue[1] = Public.UnsedUpperSensor1(Parameters);
            }
            //温度报警H3
            if (chkTempAlarmH3.Checked)
            {
                if (txtTempAlarmValueH3.Text == string.Empty || cbxTempAlarmH3.Text == string.Empty)
                {
                    Message.ShowInfo(T._("报警值不可为空"));
                    txtTempAlarmValueH3.Focus();
                    return false;
                }

                // H3 is compared with H2 in the same way: 30.5 then 31.0 passes, and 30.5 then
                // 30.9 fails.
                if (Convert.ToSingle(txtTempAlarmValueH3.Text) - Convert.ToSingle(txtTempAlarmValueH2.Text) < 0.5)
                {
                    Message.ShowInfo(T._("报警值H3必须比H2高0.5度"));
                    txtTempAlarmValueH3.Focus();
                    return false;
                }

                Parameters.SetAlarmType(Parameters.AlarmTypeUpperTempValue, 2, cbxTempAlarmH3.Text);
                Parameters.UpperLimitTempValue[2] = Convert.ToSingle(txtTempAlarmValueH3.Text);
                Parameters.AlarmDelayUpperTempValue[2] = adbTempAlarmDelayH3.Value / 10;
            }
            else
            {
                // A skipped H3 slot gets the same upper filler value as H1 and H2.
                Parameters.UpperLimitTempValue[2] = Public.UnsedUpperSensor1(Parameters);
            }
            //温度报警L1
            if (chkTempAlarmL1.Checked)
            {
                if (txtTempAlarmValueL1.Text == string.Empty || cbxTempAlarmL1.Text == string.Empty)
                {
                    Message.ShowInfo(T._("报警值不可为空"));
                    txtTempAlarmValueL1.Focus();
                    return false;
                }

                // Lower limits use the lower type list and arrays, with slot 0 for L1.
                Parameters.SetAlarmType(Parameters.AlarmTypeLowerTempValue, 0, cbxTempAlarmL1.Text);
                Parameters.LowerLimitTempValue[0] = Convert.ToSingle(txtTempAlarmValueL1.Text);
                Parameters.AlarmDelayLowerTempValue[0] = adbTempAlarmDelayL1.Value / 10;
            }
            else
            {
                // Unchecked lower slots are filled from Public.UnsedLowerSensor1.
                Parameters.LowerLimitTempValue[0] = Public.UnsedLowerSensor1(Parameters);
            }
            //温度报警L2
            if (chkTempAlarmL2.Checked)
            {
                if (txtTempAlarmValueL2.Text == string.Empty || cbxTempAlarmL2.Text == string.Empty)
                {
                    Message.ShowInfo(T._("报警值不可为空"));
                    txtTempAlarmValueL2.Focus();
                    return false;
                }

                // The order is reversed for lower limits: L1 must be at least 0.5 above L2. For
                // example, L1 = 2 and L2 = 1.5 passes, and L2 = 1.6 fails.
                if (Convert.ToSingle(txtTempAlarmValueL1.Text) - Convert.ToSingle(txtTempAlarmValueL2.Text) < 0.5)
                {
                    Message.ShowInfo(T._("报警值L1必须比L2高0.5度"));
                    txtTempAlarmValueL2.Focus();
                    return false;
                }

                Parameters.SetAlarmType(Parameters.AlarmTypeLowerTempValue, 1, cbxTempAlarmL2.Text);
                Parameters.LowerLimitTempValue[1] = Convert.ToSingle(txtTempAlarmValueL2.Text);
                Parameters.AlarmDelayLowerTempValue[1] = adbTempAlarmDelayL2.Value / 10;
            }
            else
            {
                Parameters.LowerLimitTempValue[1] = Public.UnsedLowerSensor1(Parameters);
            }

            /**********************************************SL系列温湿度报警***************************************************/

            if (chkHumiAlarmH1.Checked)
            {
                if (txtHumiAlarmValueH1.Text == string.Empty || cbxHumiAlarmH1.Text == string.Empty)
                {
                    Message.ShowInfo(T._("报警值不可为空"));
                    txtHumiAlarmValueH1.Focus();
                    return false;
                }

                // The humidity rows reuse the same pattern with their own type lists and arrays;
                // each has one slot, index 0.
                Parameters.SetAlarmType(Parameters.AlarmTypeUpperHumiValue, 0, cbxHumiAlarmH1.Text);
                Parameters.UpperLimitHumiValue[0] = Convert.ToSingle(txtHumiAlarmValueH1.Text);
                Parameters.AlarmDelayUpperHumiValue[0] = adbHumiAlarmDelayH1.Value / 10;
            }
            else
            {
                // Unchecked humidity slots are filled from the Sensor2 helpers instead of the
                // Sensor1 ones.
                Parameters.UpperLimitHumiValue[0] = Public.UnsedUpperSensor2(Parameters);
            }
            //湿度报警L1
            if (chkHumiAlarmL1.Checked)
            {
                if (txtHumiAlarmValueL1.Text == string.Empty || cbxHumiAlarmL1.Text == string.Empty)
                {
                    Message.ShowInfo(T._("报警值不可为空"));
                    txtHumiAlarmValueL1.Focus();
                    return false;
                }

                Parameters.SetAlarmType(Parameters.AlarmTypeLowerHumiValue, 0, cbxHumiAlarmL1.Text);
                Parameters.LowerLimitHumiValue[0] = Convert.ToSingle(txtHumiAlarmValueL1.Text);
                Parameters.AlarmDelayLowerHumiValue[0] = adbHumiAlarmDelayL1.Value / 10;
            }
            else
            {
                Parameters.LowerLimitHumiValue[0] = Public.UnsedLowerSensor2(Parameters);
            }

            // Single mode always passes counts of 1 and 1, because singlAlarmCheckedChanged leaves
            // only H1 and L1 usable; humidity limits are not cross-checked in this mode.
            if (rdbSinglAlarm.Checked)
            {
                // The legitimacy helper decides on its own whether to show a message; here a false
                // result simply ends validation.
                if (!Parameters.AlarmLegitimacyTemp(Parameters.UpperLimitTempValue, Parameters.LowerLimitTempValue, 1, 1))
                {
                    return false;
                }
            }
            else if (rdbMultipleAlarm.Checked)
            {
                int upperCount = 0;
                int lowerCount = 0;
                int n3 = 0;
                int humiCount = 0;
                if (chkTempAlarmH1.Checked) upperCount++;
                if (chkTempAlarmH2.Checked) upperCount++;
                if (chkTempAlarmH3.Checked) upperCount++;
                if (chkTempAlarmL1.Checked) lowerCount++;
                if (chkTempAlarmL2.Checked) lowerCount++;
                if (chkHumiAlarmH1.Checked) humiCount++;
                if (chkHumiAlarmL1.Checked) humiCount++;
                // Multiple mode needs at least one upper and one lower temperature limit.
                // upperCount and lowerCount tell AlarmLegitimacyTemp how many slots of each kind
                // are in use.
                if (upperCount < 1 || lowerCount < 1)
                {
                    // Unlike the per-row messages, this one sets no focus.
                    Message.ShowInfo(T._("报警值不可为空"));
                    return false;
                }
                if (!Parameters.AlarmLegitimacyTemp(Parameters.UpperLimitTempValue, Parameters.LowerLimitTempValue, upperCount, lowerCount))
                {
                    return false;
                }
                if (chkHumiAlarmH1.Checked)
                {
                    // The humidity pair is checked only when H1 is ticked, and only slot 0 of each
                    // humidity array is compared.
                    if (!Parameters.AlarmLegitimacyHumi(Parameters.UpperLimitHumiValue[0], Parameters.LowerLimitHumiValue[0]))
                    {
                        return false;
                    }

                }
            }
            // Reached only after every enabled rule has passed; at this point all values above
            // have been written to Parameters.
            return true;
        }

        /// <summary>
        /// Removes the Chinese and English day suffixes and maps the remaining number of days to a
        /// step count. For example, "90days" becomes "90" and maps to 5. Empty text gives 0, a
        /// number not in the table gives 1, and text that is not an integer makes int.Parse throw.
        /// </summary>
        private int GetIntervalByDays(string days)
        {
            days = days.Replace("天", "");
            days = days.Replace("days", "");
            if (days == "")
            {
                return 0;
            }

            int value = int.Parse(days);
            switch (value)
            {
                // Both 6 and 15 days map to 1.
                case 6:
                    return 1;
                case 15:
                    return 1;
                case 30:
                    return 2;
                case 60:
                    return 3;
                case 90:
                    return 5;
                case 120:
                    return 6;
                case 150:
                    return 10;
                case 180:
                    return 12;
            }

            return 1;
        }

        /// <summary>
        /// Goes the other way, from stored settings back to a number of days. It divides
        /// IntervalValue by 60 and then looks up that quotient per capacity class. Where one
        /// quotient fits several day counts, DeviceCapacityActual decides. For example, on a 16000
        /// device, IntervalValue 180 gives 3, which maps to 30.
        /// </summary>
        private int GetDaysByInterval(USBParameters p)
        {
            // Integer division: any IntervalValue from 60 to 119 gives 1.
            int interval = p.IntervalValue / 60;
            if (p.DevicerCapacityMax == 16000)
            {
                switch (interval)
                {
                    case 1:
                        return 6;
                    case 2:
                        return 15;
                    case 3:
                        return 30;
                    case 6:
                        return 60;
                    case 10:
                        return 90;
                    case 12:
                        return 120;
                    case 15:
                        return 150;
                    case 18:
                        return 180;

                    default:
                        return 6;
                }
            }
            else if (p.DevicerCapacityMax == 32000)
            {
                // On 32000-capacity devices a quotient of 1 is shared by 6 and 15 days, so the
                // actual capacity written by recordCycle (8641 or 21601) tells them apart.
                switch (interval)
                {
                    case 1:
                        if (p.DeviceCapacityActual == 8641)
                            return 6;
                        if (p.DeviceCapacityActual == 21601)
                            return 15;
                        return 6;
                    case 2:
                        return 30;
                    case 3:
                        return 60;
                    case 5:
                        return 90;
                    case 6:
                        return 120;
                    case 8:
                        return 150;
                    case 9:
                        return 180;

                    default:
                        return 6;
                }
            }
            // Any other maximum capacity uses this table. For example, cycle index 3 writes
            // interval 6 * 10 = 60 and capacity 86401; 60 / 60 = 1 and 86401 then maps to 60 days.
            switch (interval)
            {
                case 1:
                    if (p.DeviceCapacityActual == 8641)
                        return 6;
                    if (p.DeviceCapacityActual == 21601)
                        return 15;
                    if (p.DeviceCapacityActual == 43201)
                        return 30;
                    if (p.DeviceCapacityActual == 86401)
                        return 60;

                    // Unknown combinations fall back to the first entry of each group: 6, 90 or
                    // 150.
                    return 6;
                case 2:
                    if (p.DeviceCapacityActual == 64801)
                        return 90;
                    if (p.DeviceCapacityActual == 86401)
                        return 120;

                    return 90;
                case 3:
                    if (p.DeviceCapacityActual == 72001)
                        return 150;
                    if (p.DeviceCapacityActual == 86401)
                        return 180;

                    return 150;

                default:
                    return 6;
            }

        }

        /// <summary>
        /// Disabling a row also clears it: the text is emptied, the type goes back to index 0 and
        /// the delay to 0. The enable methods only unlock the controls, so a re-enabled row starts
        /// from these reset values.
        /// </summary>
        private void DisableTempAlarmH3()
        {
            txtTempAlarmValueH3.Enabled = false;
            txtTempAlarmValueH3.Text = string.Empty;
            cbxTempAlarmH3.Enabled = false;
            cbxTempAlarmH3.SelectedIndex = 0;
            adbTempAlarmDelayH3.Enabled = false;
            adbTempAlarmDelayH3.Value = 0;
        }
        private void EnableTempAlarmH3()
        {
            txtTempAlarmValueH3.Enabled = true;
            cbxTempAlarmH3.Enabled = true;
            adbTempAlarmDelayH3.Enabled = true;
        }
        /// <summary>
        /// The same reset pattern applies to H2; its check box state is handled by the callers.
        /// </summary>
        private void DisableTempAlarmH2()
        {
            txtTempAlarmValueH2.Enabled = false;
            txtTempAlarmValueH2.Text = string.Empty;
            cbxTempAlarmH2.Enabled = false;
            cbxTempAlarmH2.SelectedIndex = 0;
            adbTempAlarmDelayH2.Enabled = false;
            adbTempAlarmDelayH2.Value = 0;
        }
        private void EnableTempAlarmH2()
        {
            txtTempAlarmValueH2.Enabled = true;
            cbxTempAlarmH2.Enabled = true;
            adbTempAlarmDelayH2.Enabled = true;
        }

        private void DisableTempAlarmH1()
        {
            txtTempAlarmValueH1.Enabled = false;
            txtTempAlarmValueH1.Text = string.Empty;
            cbxTempAlarmH1.Enabled = false;
            cbxTempAlarmH1.SelectedIndex = 0;
            adbTempAlarmDelayH1.Enabled = false;
            adbTempAlarmDelayH1.Value = 0;
        }
        private void EnableTempAlarmH1()
        {
            txtTempAlarmValueH1.Enabled = true;
            cbxTempAlarmH1.Enabled = true;
            adbTempAlarmDelayH1.Enabled = true;
        }

        /// <summary>
        /// Resets the L1 row; the L1 check box itself is left to the caller.
        /// </summary>
        private void DisableTempAlarmL1()
        {
            txtTempAlarmValueL1.Enabled = false;
            txtTempAlarmValueL1.Text = string.Empty;
            cbxTempAlarmL1.Enabled = false;
            cbxTempAlarmL1.SelectedIndex = 0;
            adbTempAlarmDelayL1.Enabled = false;
            adbTempAlarmDelayL1.Value = 0;
        }
        private void EnableTempAlarmL1()
        {
            txtTempAlarmValueL1.Enabled = true;
            cbxTempAlarmL1.Enabled = true;
            adbTempAlarmDelayL1.Enabled = true;
        }

        /// <summary>
        /// Resets the L2 row in the same way.
        /// </summary>
        private void DisableTempAlarmL2()
        {
            txtTempAlarmValueL2.Enabled = false;
            txtTempAlarmValueL2.Text = string.Empty;
            cbxTempAlarmL2.Enabled = false;
            cbxTempAlarmL2.SelectedIndex = 0;
            adbTempAlarmDelayL2.Enabled = false;
            adbTempAlarmDelayL2.Value = 0;
        }
        private void EnableTempAlarmL2()
        {
            txtTempAlarmValueL2.Enabled = true;
            cbxTempAlarmL2.Enabled = true;
            adbTempAlarmDelayL2.Enabled = true;
        }

        /***********************************SL温湿度报警*******************************************/

        /// <summary>
        /// 禁用湿度报警1
        /// </summary>
        private void DisableHumiAlarmL1()
        {
            txtHumiAlarmValueL1.Enabled = false;
            txtHumiAlarmValueL1.Text = string.Empty;
            cbxHumiAlarmL1.Enabled = false;
            cbxHumiAlarmL1.SelectedIndex = 0;
            adbHumiAlarmDelayL1.Enabled = false;
            adbHumiAlarmDelayL1.Value = 0;
            // The humidity rows are linked in pairs, so clearing L1 also unticks H1.
            chkHumiAlarmH1.Checked = false;
        }

        /// <summary>
        /// 启用湿度报警1
        /// </summary>
        private void EnableHumiAlarmL1()
        {
            txtHumiAlarmValueL1.Enabled = true;
            cbxHumiAlarmL1.Enabled = true;
            adbHumiAlarmDelayL1.Enabled = true;
            // Enabling L1 ticks H1 as well. WinForms raises CheckedChanged only when the value
            // actually changes, so if the humidity handlers are attached, the pairing settles
            // after one round.
            chkHumiAlarmH1.Checked = true;
        }

        /// <summary>
        /// 禁用湿度报警H1
        /// </summary>
        private void DisableHumiAlarmH1()
        {
            txtHumiAlarmValueH1.Enabled = false;
            txtHumiAlarmValueH1.Text = string.Empty;
            cbxHumiAlarmH1.Enabled = false;
            cbxHumiAlarmH1.SelectedIndex = 0;
            adbHumiAlarmDelayH1.Enabled = false;
            adbHumiAlarmDelayH1.Value = 0;
            // Disabling H1 unticks both humidity boxes, so the pair is always cleared together.
            chkHumiAlarmL1.Checked = false;
            chkHumiAlarmH1.Checked = false;
        }


        /// <summary>
        /// 启用湿度报警H1
        /// </summary>
        private void EnableHumiAlarmH1()
        {
            txtHumiAlarmValueH1.Enabled = true;
            cbxHumiAlarmH1.Enabled = true;
            adbHumiAlarmDelayH1.Enabled = true;
            // Enabling H1 ticks L1, mirroring EnableHumiAlarmL1.
            chkHumiAlarmL1.Checked = true;
        }
        #endregion

        #region 事件响应程序
        private void passwordCheckedChanged(object sender, EventArgs e)
        {
            // The password box is editable only while its check box is ticked; its text is kept
            // when it is disabled.
            txtPassword.Enabled = chkPassword.Checked;
        }

        private void rbtnInterval_CheckedChanged(object sender, EventArgs e)
        {
            // Interval mode lets the user type the interval directly. Otherwise the interval comes
            // from the cycle list: recordCycle is run first so that intervalHMS1 and
            // provisionalCapacity match the visible cycle before the box is locked.
            if (rbtnInterval.Checked)
            {
                intervalHMS1.Enabled = true;
                cbxCycle.Visible = false;
                lbCycel.Visible = true;
                label2.Visible = false;
            }
            else
            {
                recordCycle();

                intervalHMS1.Enabled = false;
                cbxCycle.Visible = true;
                lbCycel.Visible = false;
                label2.Visible = true;
            }
        }

        private void tempAlarmH3CheckedChanged(object sender, EventArgs e)
        {
            // H3 has no dependents, so only its own row is toggled.
            if (chkTempAlarmH3.Checked)
            {
                EnableTempAlarmH3();
            }
            else
            {
                DisableTempAlarmH3();
            }
        }

        private void tempAlarmH2CheckedChanged(object sender, EventArgs e)
        {
            if (chkTempAlarmH2.Checked)
            {
                EnableTempAlarmH2();
                chkTempAlarmH3.Enabled = true;
            }
            else
            {
                // Unchecking H2 also unticks and locks H3, because H3 is only allowed on top of
                // H2.
                DisableTempAlarmH2();
                chkTempAlarmH3.Checked = false;
                chkTempAlarmH3.Enabled = false;
                DisableTempAlarmH3();
            }
        }

        private void tempAlarmH1CheckedChanged(object sender, EventArgs e)
        {
            if (chkTempAlarmH1.Checked)
            {
                EnableTempAlarmH1();
                // H2 becomes available only in multiple-alarm mode, and H3 only once H2 is checked.
                if (rdbMultipleAlarm.Checked)
                {
                    chkTempAlarmH2.Enabled = true;
                    chkTempAlarmH3.Enabled = chkTempAlarmH2.Checked;
                }
                // Ticking H1 also ticks L1, and the L1 handler below ticks H1 back, so in this
                // form the upper and lower first rows are on or off together.
                chkTempAlarmL1.Enabled = true;
                chkTempAlarmL1.Checked = true;
            }
            else
            {
                // Turning H1 off cascades down through H2 and H3 and then unticks L1.
                DisableTempAlarmH1();
                chkTempAlarmH2.Checked = false;
                chkTempAlarmH2.Enabled = false;
                DisableTempAlarmH2();
                chkTempAlarmH3.Checked = false;
                chkTempAlarmH3.Enabled = false;
                DisableTempAlarmH3();
                chkTempAlarmL1.Checked = false;
            }
        }

        private void tempAlarmL1CheckedChanged(object sender, EventArgs e)
        {
            if (chkTempAlarmL1.Checked)
            {
                EnableTempAlarmL1();
                // L2 is unlocked only in multiple-alarm mode, and H1 is ticked so the pair stays
                // together.
                if (rdbMultipleAlarm.Checked) chkTempAlarmL2.Enabled = true;
                chkTempAlarmH1.Checked = true;
            }
            else
            {
                // Turning L1 off locks and clears L2 and unticks H1.
                DisableTempAlarmL1();
                chkTempAlarmL2.Enabled = false;
                chkTempAlarmL2.Checked = false;
                DisableTempAlarmL2();
                chkTempAlarmH1.Checked = false;
            }
        }

        private void tempAlarmL2CheckedChanged(object sender, EventArgs e)
        {
            // L2 has no dependents, so only its own row is toggled.
            if (chkTempAlarmL2.Checked)
            {
                EnableTempAlarmL2();
            }
            else
            {
                DisableTempAlarmL2();
            }
        }

        /// <summary>
        /// 湿度报警H1选择事件
        /// </summary>
        private void humiAlarmH1CheckedChanged(object sender, EventArgs e)
        {
            // Each humidity handler delegates to the Enable or Disable pair, and those methods
            // also set the partner check box.
            if (chkHumiAlarmH1.Checked)
            {
                EnableHumiAlarmH1();
            }
            else
            {
                DisableHumiAlarmH1();
            }
        }

        /// <summary>
        /// 湿度L1选择事件
        /// </summary>
        private void humiAlarmL1CheckedChanged(object sender, EventArgs e)
        {
            if (chkHumiAlarmL1.Checked)
            {
                EnableHumiAlarmL1();
            }
            else
            {
                DisableHumiAlarmL1();
            }
        }

        private void txtPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Accepts only the character codes for a–z (97–122), A–Z (65–90), 0–9 (48–57) and
            // backspace (8); any other key is marked as handled, so it never reaches the text box.
            bool isAllowedKey = (e.KeyChar >= 97 && e.KeyChar <= 122 ||
                                 e.KeyChar >= 65 && e.KeyChar <= 90 ||
                                 e.KeyChar >= 48 && e.KeyChar <= 57 ||
                                 e.KeyChar == 8);
            if (isAllowedKey)
            {
                // Setting PasswordChar to '\0' makes the typed characters visible instead of
                // masked.
                txtPassword.PasswordChar = '\0';
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }
        #endregion


        private void cycleSelectedValueChanged(object sender, EventArgs e)
        {
            // Any change of cycle selection recomputes the provisional interval and capacity at
            // once.
            recordCycle();
        }
        /// <summary>
        /// Maps the cycle combo index, together with the device's maximum capacity (16000, 32000 or
        /// any other value), to a provisional interval in 10-unit steps and the capacity used for
        /// cycle mode. An index outside 0–7 leaves both provisional fields at their previous
        /// values.
        /// </summary>
        private void recordCycle()
        {
            // This first assignment calls GetIntervalByDays, which throws if the combo text is not
            // a day number; the value it sets is replaced at the end of the method.
            intervalHMS1.Value = GetIntervalByDays(cbxCycle.Text) * 60;

            switch (cbxCycle.SelectedIndex)
            {
                case 0:
                    {
                        // Index 0 gives the same result for every device class.
                        provisionalInterval = 6;
                        provisionalCapacity = 8641;
                        break;
                    }
                case 1:
                    {
                        // On 16000 devices this entry doubles the interval instead of raising the
                        // capacity; other devices keep interval 6 and use 21601.
                        if (Parameters.DevicerCapacityMax == 16000)
                        {
                            provisionalInterval = 12;
                            provisionalCapacity = 10801;
                        }
                        else
                        {
                            provisionalInterval = 6;
                            provisionalCapacity = 21601;
                        }
                        break;
                    }
                case 2:
                    {
                        if (Parameters.DevicerCapacityMax == 16000)
                        {
                            provisionalInterval = 18;
                            provisionalCapacity = 14401;
                        }
                        else if (Parameters.DevicerCapacityMax == 32000)
                        {
                            provisionalInterval = 12;
                            provisionalCapacity = 21601;
                        }
                        else
                        {
                            provisionalInterval = 6;
                            provisionalCapacity = 43201;
                        }
                        break;
                    }
                case 3:
                    {
                        if (Parameters.DevicerCapacityMax == 16000)
                        {
                            provisionalInterval = 36;
                            provisionalCapacity = 14401;
                        }
                        else if (Parameters.DevicerCapacityMax == 32000)
                        {
                            provisionalInterval = 18;
                            provisionalCapacity = 28801;
                        }
                        else
                        {
                            provisionalInterval = 6;
                            provisionalCapacity = 86401;
                        }
                        break;
                    }
                case 4:
                    {
                        if (Parameters.DevicerCapacityMax == 16000)
                        {
                            provisionalInterval = 60;
                            provisionalCapacity = 12961;
                        }
                        else if (Parameters.DevicerCapacityMax == 32000)
                        {
                            provisionalInterval = 30;
                            provisionalCapacity = 25921;
                        }
                        else
                        {
                            provisionalInterval = 12;
                            provisionalCapacity = 64801;
                        }
                        break;
                    }
                case 5:
                    {
                        if (Parameters.DevicerCapacityMax == 16000)
                        {
                            provisionalInterval = 72;
                            provisionalCapacity = 14401;
                        }
                        else if (Parameters.DevicerCapacityMax == 32000)
                        {
                            provisionalInterval = 36;
                            provisionalCapacity = 28801;
                        }
                        else
                        {
                            provisionalInterval = 12;
                            provisionalCapacity = 86401;
                        }
                        break;
                    }
                case 6:
                    {
                        if (Parameters.DevicerCapacityMax == 16000)
                        {
                            provisionalInterval = 90;
                            provisionalCapacity = 14401;
                        }
                        else if (Parameters.DevicerCapacityMax == 32000)
                        {
                            provisionalInterval = 48;
                            provisionalCapacity = 27001;
                        }
                        else
                        {
                            provisionalInterval = 18;
                            provisionalCapacity = 72001;
                        }
                        break;
                    }
                case 7:
                    {
                        if (Parameters.DevicerCapacityMax == 16000)
                        {
                            provisionalInterval = 108;
                            provisionalCapacity = 14401;
                        }
                        else if (Parameters.DevicerCapacityMax == 32000)
                        {
                            provisionalInterval = 54;
                            provisionalCapacity = 28801;
                        }
                        else
                        {
                            provisionalInterval = 18;
                            provisionalCapacity = 86401;
                        }
                        break;
                    }
            }
            // The final interval is the provisional step count times 10. For example, index 3 on a
            // 32000 device gives 18 * 10 = 180, and ValidateParameters then stores 180 as
            // IntervalValue.
            intervalHMS1.Value = provisionalInterval * 10;
        }

        private void singlAlarmCheckedChanged(object sender, EventArgs e)
        {
            if (rdbSinglAlarm.Checked)
            {
                // Single mode leaves exactly one upper row and one lower row: H1 and L1 are ticked
                // and enabled, and H2, H3 and L2 are unticked and locked. ValidateParameters
                // relies on this when it passes counts of 1 and 1.
                tlpAlarm.Enabled = true;
                chkTempAlarmL1.Checked = true;
                chkTempAlarmL1.Enabled = true;
                chkTempAlarmL2.Checked = false;
                chkTempAlarmL2.Enabled = false;

                chkTempAlarmH1.Checked = true;
                chkTempAlarmH1.Enabled = true;
                chkTempAlarmH3.Checked = false;
                chkTempAlarmH3.Enabled = false;
                chkTempAlarmH2.Checked = false;
                chkTempAlarmH2.Enabled = false;

                // Humidity alarms are offered only when Parameters reports a second-sensor alarm.
                // For model 53256 with the built-in sensor type, both humidity rows are cleared
                // through their Disable methods; otherwise they start unticked but can be ticked.
                if (Parameters.Sensor2AlarmAviable)
                {
                    //53256 内置时不可修改报警
                    if ((Parameters.ModelValue == 53256 && Parameters.SensorTypeTempDesc == T._("内置")))
                    {
                        DisableHumiAlarmL1();
                        DisableHumiAlarmH1();
                    }
                    else
                    {
                        chkHumiAlarmH1.Checked = false;
                        chkHumiAlarmH1.Enabled = true;
                        chkHumiAlarmL1.Checked = false;
                        chkHumiAlarmL1.Enabled = true;
                    }
                }
                else
                {
                    // Without second-sensor alarm support, both humidity check boxes are unticked
                    // and locked.
                    chkHumiAlarmH1.Checked = false;
                    chkHumiAlarmH1.Enabled = false;
                    chkHumiAlarmL1.Checked = false;
                    chkHumiAlarmL1.Enabled = false;
                }
            }
        }
    }
}
