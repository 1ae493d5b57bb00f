/*
 * Fills a USB data-logger settings form from a USBParameters object, sets its captions and fonts,
 * and starts a save. LoadParameters first builds the item lists of the drop-downs. Then, unless
 * the device reports the production-test state, it copies each device value into its control and
 * enables or disables that control by the matching availability flag. LoadLang reads the
 * Parameters field, so LoadParameters must have stored it before the form's Load event runs
 * Base_Load. SaveParameters disables the form, passes Parameters to EShowSetParameters and logs
 * the model, serial number and both correction values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LanroVel.Consts;
using LanroVel.Models;
using LanroVel.Utils;

namespace LanroVel.Forms.Setting.USB
{
    public partial class BaseOld : Form
    {
        #region 函数

        /// <summary>
        /// 把读取到设备的参数，加载到界面上
        /// </summary>
        /// <remarks>
        ///加载设备参数到界面控件上，按照本地语言显示，因为界面的显示参数多，顺序杂乱，所以没有按模块分段
        /// </remarks>
        /// <param name="p"></param>
        public void LoadParameters(USBParameters p)
        {
            // Stored before anything else because LoadLang and SaveParameters read this field
            // later, not the argument.
            Parameters = p;
            loadMode = 0;//正在加载设备参数，事件禁用
            // Set here for every device state; the non-production branch later overwrites it with
            // a trimmed name or with an empty string.
            lboxDeviceName.Value = p.DeviceName;

            //温度传感器类型
            for (int i = 0; i < p.SensorTypeTempCollection.Count; i++)
            {
                // Items come before Text is assigned below, so the device's description can be
                // shown against an existing entry.
                lcbxProbeMode.AddItem(p.SensorTypeTempCollection[i]);
            }
            lcbxProbeMode.Text = p.SensorTypeTempDesc;
            // Only the enabled state depends on SensorSetAvailable; the list and the text are
            // filled either way.
            lcbxProbeMode.Enabled = p.SensorSetAvailable;

            // Item order is not the same in every list: here and in the temporary-PDF list index 0
            // is allow. In the repeated-start, light sensor, LED, refresh, repeat-alarm and mark
            // lists index 0 is disable. The index assignments further down rely on that, so keep
            // the order when adding items.
            lcbxAllowCycle.AddItem(T._("允许"));
            lcbxAllowCycle.AddItem(T._("禁止"));

            // Enabled depends on PdfLanguageAvailable, but the language list is filled in either
            // case.
            lcbxLanguage.Enabled = p.PdfLanguageAvailable;
            for (int i = 0; i < p.PdfLanguageCollection.Count; i++)
            {
                lcbxLanguage.AddItem(p.PdfLanguageCollection[i]);
            }
            lcbxRepeatedly.AddItem(T._("禁止"));
            lcbxRepeatedly.AddItem(T._("允许"));

            lcbxIllumination.AddItem(T._("禁止"));
            lcbxIllumination.AddItem(T._("允许"));


            lcbxLEDFlashing.AddItem(T._("禁止"));
            lcbxLEDFlashing.AddItem(T._("允许"));

            //时区列表
            for (int i = 0; i < p.TimeZoneCollection.Count; i++)
            {
                // Time-zone entries come from the device object; the selection is made later from
                // TimeZoneDesc.
                lcbxTimeZone.AddItem(p.TimeZoneCollection[i]);
            }

            lcbxTemporaryPdf.AddItem(T._("允许"));
            lcbxTemporaryPdf.AddItem(T._("禁止"));

            //启动模式
            for (int i = 0; i < p.StartModelCollection.Count; i++)
            {
                // Start modes also come from the device object; StartModelDesc picks the entry
                // later on.
                lcbxStartMode.AddItem(p.StartModelCollection[i]);
            }

            //温度单位
            lcbxTempUnit.AddItem("°C");
            lcbxTempUnit.AddItem("°F");
            // Celsius is only the default; the non-production branch replaces it with
            // Public.Sensor1Unit, not with a value from p.
            lcbxTempUnit.SelectedIndex = 0;

            //记录周期
            cbxCycle.Items.Clear();
            // The list is cleared first, so repeated loads do not duplicate it. The choices are
            // whole numbers stored as strings, and GetDaysByInterval later writes its result into
            // the same control's Text.
            int[] cycleList = new int[] { 6, 15, 30, 60, 90, 120, 150, 180 };
            foreach (int c in cycleList)
            {
                cbxCycle.Items.Add(c.ToString());
            }
            cbxCycle.SelectedIndex = 0;

            // The same model value appears in later checks for the built-in humidity sensor; here
            // it is combined with one firmware value.
            if (p.ModelValue == 53256 && p.FirmwareVersionValue == 12)
            {
                //固件1.2版本，7000系列无法计算周期
                rbtnCycle.Enabled = false;
            }
            calcIntervalToDays();
            // Each of the seven alarm type boxes gets the same description list and starts on its
            // first entry. The limit loading below overwrites Text only for the alarm slots that
            // are in use.
            foreach (string desc in p.AlarmTypeDescCollection)
            {
                cbxTempAlarmH1.Items.Add(desc);
            }
            cbxTempAlarmH1.SelectedIndex = 0;

            foreach (string desc in p.AlarmTypeDescCollection)
            {
                cbxTempAlarmH2.Items.Add(desc);
            }
            cbxTempAlarmH2.SelectedIndex = 0;

            foreach (string desc in p.AlarmTypeDescCollection)
            {
                cbxTempAlarmH3.Items.Add(desc);
            }
            cbxTempAlarmH3.SelectedIndex = 0;

            foreach (string desc in p.AlarmTypeDescCollection)
            {
                cbxTempAlarmL1.Items.Add(desc);
            }
            cbxTempAlarmL1.SelectedIndex = 0;

            foreach (string desc in p.AlarmTypeDescCollection)
            {
                cbxTempAlarmL2.Items.Add(desc);
            }
            cbxTempAlarmL2.SelectedIndex = 0;

            foreach (string desc in p.AlarmTypeDescCollection)
            {
                cbxHumiAlarmH1.Items.Add(desc);
            }
            cbxHumiAlarmH1.SelectedIndex = 0;

            foreach (string desc in p.AlarmTypeDescCollection)
            {
                cbxHumiAlarmL1.Items.Add(desc);
            }
            cbxHumiAlarmL1.SelectedIndex = 0;

            // Index 0 here is disable, so the fallback below selects disable when the refresh
            // option is not available.
            lcbxScreenRefreshRateValue.AddItem(T._("禁止"));
            lcbxScreenRefreshRateValue.AddItem(T._("允许"));
            lcbxScreenRefreshRateValue.Enabled = p.ScreenRefreshRateAvailable;
            //生产测试无法设置
            lcbxScreenRefreshRateValue.SelectedIndex = p.ScreenRefreshRateAvailable ? p.ScreenRefreshRateValue : 0;
            lcbxRepeatAlarm.AddItem(T._("禁止"));
            lcbxRepeatAlarm.AddItem(T._("允许"));
            lcbxRepeatAlarm.Enabled = p.RepeatAlarmAvailable;
            //生产测试无法设置
            lcbxRepeatAlarm.SelectedIndex = p.RepeatAlarmAvailable ? p.RepeatAlarmValue : 0;
            // The range 0 to 1440 in steps of 1 covers up to 24 hours of minutes (24 × 60 = 1440),
            // matching the minutes unit in the caption.
            ludRepeatAlarmTime.CalibrationRangMin = 0;
            ludRepeatAlarmTime.CalibrationRangMax = 1440;
            ludRepeatAlarmTime.CalibrationIncrement = 1;
            // The value is assigned before decimal places are set to 0, so the whole-minute
            // display is applied to it.
            ludRepeatAlarmTime.Value = p.RepeatAlarmTimeValue;
            ludRepeatAlarmTime.SetDecimalPlaces(0);

            //加载具体的参数到界面
            if (p.DeviceStateDesc == T._("生产测试"))
            {
                LanroVel.Utils.Message.ShowInfo(p.DeviceStateDesc + " " + T._("无法设置参数"));
            }
            else
            {
                // The serial number is locked by default and opens only for the state checked on
                // the next line.
                lboxSerialId.Enabled = false;
                //如果是 生产完成但无校准证书 状态，则序列号可设置
                if (p.DeviceStateDesc == T._("无校准证书或未配置")) lboxSerialId.Enabled = true;

                //把设备读取到的参数，显示到用户交互界面上
                if (p.StartModelValue == 2)
                    initialTimingStart = p.TimingStart.ToUniversalTime();
                else
                    initialTimingStart = DateTime.Now.ToUniversalTime();

                //将定时启动时间与启动模式关联性重写之前设备显示为实时启动，再切换为定时启动，定时启动时间会为RTC初始化时间，且不可更改，现将当前电脑本地时间为默认显示时间，可由用户再做更改
                dtpTimingStart.Value = p.TimingStart;
                // initialTimingStart, set just above, keeps the device's timed start in UTC only
                // when StartModelValue is 2, and the current time otherwise. The picker still
                // shows p.TimingStart exactly as read.
                lboxSerialId.Value = p.SerialNum.ToString();
                // Length limits are set after the values: 12 characters for the serial, 7 for the
                // trip number and 24 for the device name.
                lboxSerialId.SetMaxLen(12);
                intervalHMS1.Value = p.IntervalValue;
                // The device stores the delay in 10-second units; for example a stored 36 becomes
                // 360 seconds, which is six minutes on the HH:MM picker.
                dtpStartDelay.Value = Public.GetDateTimeBySeconds(p.DelayTimeValue * 10);
                lableProcessBar1.Value = p.BatteryValue;

                lboxTravelDesc.Value = p.TravelDesc;
                lboxTravelId.Value = p.TravelNum.ToString();
                lboxTravelId.SetMaxLen(7);

                // This repeats the assignment made before the branch with the same value.
                lcbxProbeMode.Text = p.SensorTypeTempDesc;
                lcbxTimeZone.Text = p.TimeZoneDesc;
                lcbxTemporaryPdf.Text = p.TemporaryPdfDesc;
                lcbxRepeatedly.Text = p.RepeatedlyStartDesc;
                lcbxRepeatedly.Enabled = p.RepeatedlyStartAvaiable;
                lcbxIllumination.Text = p.IlluminationDesc;
                lcbxIllumination.Enabled = p.IlluminationAviable;
                lcbxStartMode.Text = p.StartModelDesc;
                lcbxTempUnit.Text = Public.Sensor1Unit;
                // The temperature and humidity corrections are cast to decimal for the up-down
                // controls.
                ludRegulateSensor1.Value = (decimal)p.RegulateTValue;
                ludRegulateSensor2.Value = (decimal)p.RegulateHValue;

                lcbxAllowCycle.Text = p.AllowCycleDesc;
                lcbxAllowCycle.Enabled = p.AllowCycleAvailable;
                // Convert.ToBoolean turns any nonzero value into checked.
                chkPassword.Checked = Convert.ToBoolean(p.PasswordAllowValue);
                chkPassword.Enabled = p.PasswordAllowAvailable;

                lblPassword.Enabled = p.PasswordAllowAvailable;
                txtPassword.Enabled = p.PasswordAllowAvailable;
                // The password box takes its value only when the feature is available. It is
                // editable only when PasswordAllowValue is exactly 1, while the checkbox above is
                // checked for any nonzero value.
                if (p.PasswordAllowAvailable)
                {
                    if (p.PasswordAllowValue == 1) txtPassword.Enabled = true; else txtPassword.Enabled = false;
                    txtPassword.PasswordChar = '*';
                    txtPassword.Text = p.Password;
                }
                // CSV follows the same pattern: the value sets the checkbox and the availability
                // flag enables both the checkbox and its label.
                chkCSV.Checked = Convert.ToBoolean(p.CsvAllowValue);
                chkCSV.Enabled = p.CsvAllowAvilable;
                lbCSV.Enabled = p.CsvAllowAvilable;
                lcbxLanguage.Text = p.PdfLanguageDesc;

                //启动模式：立即启动或者定时启动。定时启动：从设备读参数后可以根据现在时间设置延时启动
                //添加定时停止
                chkStopByButton.Checked = Convert.ToBoolean(p.StopModeSetByButtonValue);
                chkStopBySoftware.Enabled = p.TimingStopAvailable;
                // With timed stop available, the checkbox is on when TimingStop.Value is above 0.
                // Without it, the picker gets TimingStopItem.Default() and stays unchecked.
                if (p.TimingStopAvailable)
                {
                    chkStopBySoftware.Checked = p.TimingStop.Value > 0;
                    intTimingStop.Value = p.TimingStop;
                }
                else
                {
                    chkStopBySoftware.Checked = false;
                    intTimingStop.Value = TimingStopItem.Default();
                }
                // The stop-time panel follows the checkbox state, so it starts disabled whenever
                // timed stop is off.
                pnlTimingStop.Enabled = chkStopBySoftware.Checked;
                ludRegulateSensor2.Enabled = p.RegulateHAvailable;
                // When the name can't be set, the field is emptied and locked, replacing the
                // untrimmed name assigned at the start.
                if (p.DeviceNameSetAvailable)
                {
                    lboxDeviceName.ValueEnabled = true;
                    lboxDeviceName.Value = p.DeviceName.Trim();
                }
                else
                {
                    lboxDeviceName.ValueEnabled = false;
                    lboxDeviceName.Value = string.Empty;
                }
                lboxDeviceName.SetMaxLen(24);

                //新增项
                lcbxLEDFlashing.Enabled = p.LEDFlashingAvailable;
                // LEDFlashingValue is used as the index (0 disable, 1 allow); index 0 is the
                // fallback when LED flashing is unavailable.
                if (p.LEDFlashingAvailable)
                {
                    lcbxLEDFlashing.SelectedIndex = p.LEDFlashingValue;
                }
                else
                {
                    lcbxLEDFlashing.SelectedIndex = 0;
                }

                //USB协议为2,4时设置延迟报警1,2,3温湿度分别设置24小时
                if (p.IsAlarmDelay24H)
                {
                    // The 24-hour maximum is applied to all seven delay boxes only when
                    // IsAlarmDelay24H is set; otherwise each keeps its existing maximum.
                    adbTempAlarmDelayH3.setMax_Hours = 24;
                    adbTempAlarmDelayH2.setMax_Hours = 24;
                    adbTempAlarmDelayH1.setMax_Hours = 24;
                    adbTempAlarmDelayL1.setMax_Hours = 24;
                    adbTempAlarmDelayL2.setMax_Hours = 24;
                    adbHumiAlarmDelayH1.setMax_Hours = 24;
                    adbHumiAlarmDelayL1.setMax_Hours = 24;
                }

                // Single and multiple alarm are hidden first and shown only for modes 1 and 2 in
                // AlarmModeTempCollection. No-alarm is only ever made visible here, never hidden,
                // and other codes are ignored.
                rdbSinglAlarm.Visible = false;
                rdbMultipleAlarm.Visible = false;

                for (int i = 0; i < p.AlarmModeTempCollection.Count; i++)
                {
                    switch (p.AlarmModeTempCollection[i])
                    {
                        case 0:
                            rdbNoAlarm.Visible = true; break;
                        case 1:
                            rdbSinglAlarm.Visible = true; break;
                        case 2:
                            rdbMultipleAlarm.Visible = true; break;
                    }
                }

                // This sets the enabled state of the humidity high-1 controls. The low-1 controls
                // are touched only through DisableHumiAlarmL1 for the built-in sensor of that
                // model.
                if (p.Sensor2AlarmAviable)
                {
                    if (p.ModelValue == 53256 && p.SensorTypeTempDesc == T._("内置"))
                    {
                        //7000型号，温湿度传感器，湿度参数值固定50，就不显示
                        DisableHumiAlarmL1();
                        DisableHumiAlarmH1();
                        ludRegulateSensor2.Enabled = false;
                    }
                    else
                    {
                        chkHumiAlarmH1.Enabled = true;
                        txtHumiAlarmValueH1.Enabled = true;
                        cbxHumiAlarmH1.Enabled = true;
                        adbHumiAlarmDelayH1.Enabled = true;
                    }
                }
                else
                {
                    chkHumiAlarmH1.Enabled = false;
                    txtHumiAlarmValueH1.Enabled = false;
                    cbxHumiAlarmH1.Enabled = false;
                    adbHumiAlarmDelayH1.Enabled = false;
                }

                // Mode 0 checks no-alarm. Modes 1 and 2 first check multiple, then switch to
                // single only when DeviceWorkMode is 1 and the mode is 1, so mode 1 with another
                // work mode shows as multiple. Any other mode value checks no radio and loads no
                // limits.
                if (p.AlarmModeTempValue == 0)
                {
                    rdbNoAlarm.Checked = true;
                }
                else if (p.AlarmModeTempValue == 2 || p.AlarmModeTempValue == 1)
                {
                    rdbMultipleAlarm.Checked = true;
                    if (p.DeviceWorkMode == 1 && p.AlarmModeTempValue == 1)
                    {
                        rdbSinglAlarm.Checked = true;
                    }

                    // High-1 is checked before the loop, but the loop resets it from the first
                    // slot, so its final state comes from the data.
                    chkTempAlarmH1.Checked = true;
                    // A slot equal to Public.UnsedUpperSensor1(p) counts as unused and clears its
                    // checkbox. Otherwise the limit is shown with one decimal, together with its
                    // type text and delay. Slots beyond index 2 have no case and are skipped.
                    for (int i = 0; i < p.UpperLimitTempValue.Length; i++)
                    {
                        if (p.UpperLimitTempValue[i] != Public.UnsedUpperSensor1(p))
                        {
                            switch (i)
                            {
                                case 0:
                                    chkTempAlarmH1.Checked = true;
                                    txtTempAlarmValueH1.Text = p.UpperLimitTempValue[i].ToString(Default.OneDecimalPoint);
                                    cbxTempAlarmH1.Text = p.AlarmTypeUpperTempDesc[i];
                                    //设备以10秒为单位计延时，界面以秒显示
                                    adbTempAlarmDelayH1.Value = p.AlarmDelayUpperTempValue[i] * 10;
                                    break;
                                case 1:
                                    chkTempAlarmH2.Checked = true;
                                    txtTempAlarmValueH2.Text = p.UpperLimitTempValue[i].ToString(Default.OneDecimalPoint);
                                    cbxTempAlarmH2.Text = p.AlarmTypeUpperTempDesc[i];
                                    adbTempAlarmDelayH2.Value = p.AlarmDelayUpperTempValue[i] * 10;
                                    break;
                                case 2:
                                    chkTempAlarmH3.Checked = true;
                                    txtTempAlarmValueH3.Text = p.UpperLimitTempValue[i].ToString(Default.OneDecimalPoint);
                                    cbxTempAlarmH3.Text = p.AlarmTypeUpperTempDesc[i];
                                    adbTempAlarmDelayH3.Value = p.AlarmDelayUpperTempValue[i] * 10;
                                    break;
                            }
                        }
                        else
                        {
                            switch (i)
                            {
                                case 0:
                                    chkTempAlarmH1.Checked = false;
                                    break;
                                case 1:
                                    chkTempAlarmH2.Checked = false;
                                    break;
                                case 2:
                                    chkTempAlarmH3.Checked = false;
                                    break;
                            }
                        }
                    }
                    // Lower limits follow the same rule with Public.UnsedLowerSensor1(p) as the
                    // unused marker, and only two slots: indices 0 and 1.
                    for (int i = 0; i < p.LowerLimitTempValue.Length; i++)
                    {
                        if (p.LowerLimitTempValue[i] != Public.UnsedLowerSensor1(p))
                        {
                            switch (i)
                            {
                                case 0:
                                    chkTempAlarmL1.Checked = true;
                                    txtTempAlarmValueL1.Text = p.LowerLimitTempValue[i].ToString(Default.OneDecimalPoint);
                                    cbxTempAlarmL1.Text = p.AlarmTypeLowerTempDesc[i];
                                    adbTempAlarmDelayL1.Value = p.AlarmDelayLowerTempValue[i] * 10;
                                    break;
                                case 1:
                                    chkTempAlarmL2.Checked = true;
                                    txtTempAlarmValueL2.Text = p.LowerLimitTempValue[i].ToString(Default.OneDecimalPoint);
                                    cbxTempAlarmL2.Text = p.AlarmTypeLowerTempDesc[i];
                                    adbTempAlarmDelayL2.Value = p.AlarmDelayLowerTempValue[i] * 10;
                                    break;
                            }
                        }
                        else
                        {
                            switch (i)
                            {
                                case 0:
                                    chkTempAlarmL1.Checked = false;
                                    break;
                                case 1:
                                    chkTempAlarmL2.Checked = false;
                                    break;
                            }
                        }
                    }

                    // Only the first humidity slot is read. It counts as set only when it differs
                    // from both the upper and the lower unused markers and the sensor-2 alarm is
                    // available.
                    if (p.UpperLimitHumiValue[0] != Public.UnsedUpperSensor2(p) && p.UpperLimitHumiValue[0] != Public.UnsedLowerSensor2(p) && p.Sensor2AlarmAviable)
                    {
                        if (p.ModelValue == 53256 && p.SensorTypeTempDesc == T._("内置"))
                        {
                            //7000型号，温湿度传感器，湿度参数值固定50，就不显示
                            DisableHumiAlarmH1();
                        }
                        else
                        {
                            chkHumiAlarmH1.Checked = true;
                            txtHumiAlarmValueH1.Text = p.UpperLimitHumiValue[0].ToString(Default.OneDecimalPoint);
                            cbxHumiAlarmH1.Text = p.AlarmTypeUpperHumiDesc[0];
                            adbHumiAlarmDelayH1.Value = p.AlarmDelayUpperHumiValue[0] * 10;
                        }
                    }
                    else
                    {
                        chkHumiAlarmH1.Checked = false;
                    }

                    // The same test is applied to the first lower humidity slot, with the same
                    // model exception.
                    if (p.LowerLimitHumiValue[0] != Public.UnsedUpperSensor2(p) && p.LowerLimitHumiValue[0] != Public.UnsedLowerSensor2(p) && p.Sensor2AlarmAviable)
                    {
                        if (p.ModelValue == 53256 && p.SensorTypeTempDesc == T._("内置"))
                        {

                            //7000型号，温湿度传感器，湿度参数值固定50，就不显示
                            DisableHumiAlarmL1();
                        }
                        else
                        {
                            chkHumiAlarmL1.Checked = true;
                            txtHumiAlarmValueL1.Text = p.LowerLimitHumiValue[0].ToString(Default.OneDecimalPoint);
                            cbxHumiAlarmL1.Text = p.AlarmTypeLowerHumiDesc[0];
                            adbHumiAlarmDelayL1.Value = p.AlarmDelayLowerHumiValue[0] * 10;
                        }
                    }
                    else
                    {
                        chkHumiAlarmL1.Checked = false;
                    }
                }

                // Reached only on the non-production path, after all alarm values have been
                // written.
                loadFinish = true;
                lcbxKeyTone.Enabled = p.KeyToneAllowAvailable;
                foreach (var desc in p.EnableDisableCollection)
                {
                    lcbxKeyTone.AddItem(desc);
                }
                // The text is applied only when available; otherwise the box keeps its filled list
                // with no chosen description.
                if (p.KeyToneAllowAvailable) lcbxKeyTone.Text = p.KeyToneAllowDesc;

                // Disable/allow order again: index 0 is disable, and the device's MarkFuncDesc
                // picks the entry.
                lcbxMarkFuncSw.AddItem(T._("禁止"));
                lcbxMarkFuncSw.AddItem(T._("允许"));
                lcbxMarkFuncSw.Text = p.MarkFuncDesc;
                lcbxMarkFuncSw.Enabled = p.MarkFuncAvailable;

                lcbxAlarmTone.Enabled = p.AlarmToneAllowAvailable;
                foreach (var desc in p.AlarmToneAllowCollection)
                {
                    lcbxAlarmTone.AddItem(desc);
                }
                if (p.AlarmToneAllowAvailable) lcbxAlarmTone.Text = p.AlarmToneAllowDesc;

                // This must run after the alarm-tone text is set, because it reads that box's
                // SelectedIndex. The interval is enabled only when it is available and the alarm
                // tone is not on its first entry.
                lcbxAlarmToneInterval.Enabled = p.AlarmToneInervalAvailable & lcbxAlarmTone.SelectedIndex != 0;
                foreach (var desc in p.AlarmToneInervalCollection)
                {
                    lcbxAlarmToneInterval.AddItem(desc);
                }
                if (p.AlarmToneInervalAvailable) lcbxAlarmToneInterval.Text = p.AlarmToneInervalDesc;

                // This list is fixed in code, unlike the others: disable followed by 1M to 5M. The
                // device value chooses the entry by its description text.
                List<string> minList = new List<string> { T._("禁止"), "1M", "2M", "3M", "4M", "5M" };
                lcbxShortended.Enabled = p.IntervalShortenedAvailable;
                foreach (string desc in minList)
                {
                    lcbxShortended.AddItem(desc);
                }
                if (p.IntervalShortenedAvailable) lcbxShortended.Text = p.IntervalShortenedDesc;

                // Display-time entries come from the device collection and are applied only when
                // the option is available.
                lcbxDisplayTime.Enabled = p.DispalyTimeAvailable;
                foreach (var desc in p.DisplayTimeCollection)
                {
                    lcbxDisplayTime.AddItem(desc);
                }
                if (p.DispalyTimeAvailable) lcbxDisplayTime.Text = p.DisplayTimeDesc;

                // The backlight uses the same enable/disable collection as the key tone.
                lcbxLight.Enabled = p.LightAvailable;
                foreach (var desc in p.EnableDisableCollection)
                {
                    lcbxLight.AddItem(desc);
                }
                if (p.LightAvailable) lcbxLight.Text = p.LightDesc;

                // For this model, this overrides the earlier enabling. Both humidity checkboxes
                // are enabled only with the external sensor and a nonzero alarm mode.
                if (p.ModelValue == 53256)
                {
                    //7000型号，温湿度传感器，湿度无报警
                    chkHumiAlarmH1.Enabled = chkHumiAlarmL1.Enabled = p.SensorTypeTempDesc == T._("外置") && p.AlarmModeTempValue != 0;
                }

                // When actual capacity differs from the maximum, the form switches to the cycle
                // option and shows the days computed from p.
                if (p.DeviceCapacityActual != p.DevicerCapacityMax)
                {
                    rbtnCycle.Checked = true;
                    cbxCycle.Text = GetDaysByInterval(p).ToString();
                }
            }
        }

        /// <summary>
        /// Reads Parameters for the start-time text and the time-zone caption, so it needs
        /// LoadParameters to have run first. Each caption goes through T._. Default.EnFont is
        /// assigned to every listed control unconditionally. Any exception is caught and ignored,
        /// so a failure partway leaves the later captions and fonts unchanged.
        /// </summary>
        private void LoadLang()
        {
            try
            {
                #region----字体----
                //通用:
                dtpTimingStart.Format = DateTimePickerFormat.Custom;
                dtpTimingStart.CustomFormat = Default.DateTimeFormat;
                lboxDeviceName.Caption = T._("设备名称");
                label3.Text = T._("设备信息");
                lboxSerialId.Caption = T._("序列号");
                rbtnInterval.Text = T._("记录间隔");
                rbtnCycle.Text = T._("记录周期");
                lblStartDelay.Text = T._("启动延时") + " (HH:MM)";
                refreshStartTimeText(Parameters.TimeZoneDesc);
                lblStartTime.Text = T._("定时启动时间");
                lblPassword.Text = T._("设置密码");
                lbCSV.Text = "CSV";
                lboxTravelId.Caption = T._("行程编码");
                lboxTravelDesc.Caption = T._("行程描述");
                lcbxStartMode.Caption = T._("启动模式");
                label5.Text = T._("停止模式");
                chkStopByButton.Text = T._("允许暂停");
                chkStopBySoftware.Text = T._("定时停止");
                lblTimingStop.Text = T._("停止时间");
                lcbxProbeMode.Caption = T._("传感器类型");
                lcbxTempUnit.Caption = T._("温度单位");
                lcbxLanguage.Caption = T._("PDF 语言");
                // The computer's base UTC offset is converted to whole minutes, which leaves
                // daylight saving out. For example UTC+8 gives "480", which is passed with 1 to
                // GetTimeZoneValueOrDSC for the caption text.
                lcbxTimeZone.Caption = T._("时区") + " (" + T._("电脑时区:") + Parameters.GetTimeZoneValueOrDSC(1, ((int)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes).ToString()) + ")";
                // The correction captions include the sensor names from Public, so both sensors
                // show their own label.
                ludRegulateSensor1.Caption = T._("校正") + " (" + Public.Sensor1Name + ")";
                lableProcessBar1.Caption = T._("设备电量");
                lcbxAllowCycle.Caption = T._("循环存储");
                lcbxRepeatedly.Caption = T._("多重启动");
                lcbxIllumination.Caption = T._("光传感器");
                lcbxTemporaryPdf.Caption = T._("临时 PDF");
                ludRegulateSensor2.Caption = T._("校正") + " (" + Public.Sensor2Name + ")";
                rdbNoAlarm.Text = T._("无报警");
                rdbSinglAlarm.Text = T._("单报警");
                rdbMultipleAlarm.Text = T._("多重报警");
                label9.Text = T._("报警");
                lbAlarmValue.Text = T._("报警阈值");
                label7.Text = T._("报警类型");
                label6.Text = T._("报警延时");
                // Each alarm checkbox caption combines the translated position with the sensor
                // name in brackets.
                chkTempAlarmH3.Text = T._("高于3:") + "(" + Public.Sensor1Name + ")";
                chkTempAlarmH2.Text = T._("高于2:") + "(" + Public.Sensor1Name + ")";
                chkTempAlarmH1.Text = T._("高于1:") + "(" + Public.Sensor1Name + ")";
                chkTempAlarmL1.Text = T._("低于1:") + "(" + Public.Sensor1Name + ")";
                chkTempAlarmL2.Text = T._("低于2:") + "(" + Public.Sensor1Name + ")";
                chkHumiAlarmH1.Text = T._("高于1:") + "(" + Public.Sensor2Name + ")";
                chkHumiAlarmL1.Text = T._("低于1:") + "(" + Public.Sensor2Name + ")";
                btnSave.Text = T._("保存参数");
                btnExport.Text = T._("导出模板");
                button1.Text = T._("插入模板");

                //新增项:
                lcbxKeyTone.Caption = T._("按键提示音");
                lcbxMarkFuncSw.Caption = T._("标记功能");
                lcbxAlarmToneInterval.Caption = T._("声音报警间隔");
                lcbxShortended.Caption = T._("超限后间隔缩短");
                lcbxDisplayTime.Caption = T._("屏幕显示时间");
                lcbxAlarmTone.Caption = T._("声音报警");
                lcbxLight.Caption = T._("背光灯");

                //7000专用
                lcbxLEDFlashing.Caption = T._("LED闪烁");
                lcbxScreenRefreshRateValue.Caption = T._("刷新屏幕");
                lcbxRepeatAlarm.Caption = T._("重复报警");
                ludRepeatAlarmTime.Caption = T._("重复报警时间") + " (" + T._("分钟") + ")";
                #endregion----字体----


                #region----当选中英语时由微软雅黑字体转换为Arial字体----
                //通用:
                lboxDeviceName.ValueFont = Default.EnFont;//1
                lcbxKeyTone.Font = Default.EnFont;//2
                lcbxAlarmToneInterval.Font = Default.EnFont;//3
                lcbxShortended.Font = Default.EnFont;//4
                lcbxDisplayTime.Font = Default.EnFont;//5
                lcbxAlarmTone.Font = Default.EnFont;//6
                lcbxLight.Font = Default.EnFont;//7
                label3.Font = Default.EnFont;//8
                rbtnInterval.Font = Default.EnFont;//9
                rbtnCycle.Font = Default.EnFont;//10
                label2.Font = Default.EnFont;//11
                lbCycel.Font = Default.EnFont;//12
                lboxTravelDesc.ValueFont = Default.EnFont;//13
                label5.Font = Default.EnFont;//14
                chkStopByButton.Font = Default.EnFont;//15
                chkStopBySoftware.Font = Default.EnFont;//16
                rdbNoAlarm.Font = Default.EnFont;//19
                rdbSinglAlarm.Font = Default.EnFont;//20
                rdbMultipleAlarm.Font = Default.EnFont;//21
                label9.Font = Default.EnFont;//22
                lbAlarmValue.Font = Default.EnFont;//23
                label7.Font = Default.EnFont;//24
                label6.Font = Default.EnFont;//25
                chkTempAlarmH3.Font = Default.EnFont;//26
                txtTempAlarmValueH3.Font = Default.EnFont;//27
                cbxTempAlarmH3.Font = Default.EnFont;//28
                chkTempAlarmH2.Font = Default.EnFont;//29
                txtTempAlarmValueH2.Font = Default.EnFont;//30
                cbxTempAlarmH2.Font = Default.EnFont;//31
                chkTempAlarmH1.Font = Default.EnFont;//32
                txtTempAlarmValueH1.Font = Default.EnFont;//33
                cbxTempAlarmH1.Font = Default.EnFont;//34
                chkTempAlarmL1.Font = Default.EnFont;//35
                txtTempAlarmValueL1.Font = Default.EnFont;//36
                cbxTempAlarmL1.Font = Default.EnFont;//37
                chkTempAlarmL2.Font = Default.EnFont;//38
                txtTempAlarmValueL2.Font = Default.EnFont;//39
                cbxTempAlarmL2.Font = Default.EnFont;//40
                chkHumiAlarmH1.Font = Default.EnFont;//41
                txtHumiAlarmValueH1.Font = Default.EnFont;//42
                cbxHumiAlarmH1.Font = Default.EnFont;//43
                chkHumiAlarmL1.Font = Default.EnFont;//44
                txtHumiAlarmValueL1.Font = Default.EnFont;//45
                cbxHumiAlarmL1.Font = Default.EnFont;//46
                btnSave.Font = Default.EnFont;//47
                btnExport.Font = Default.EnFont;//48
                button1.Font = Default.EnFont;//49

                //7000专用
                lcbxLEDFlashing.Font = Default.EnFont;
                lcbxScreenRefreshRateValue.Font = Default.EnFont;
                lcbxRepeatAlarm.Font = Default.EnFont;
                ludRepeatAlarmTime.Font = Default.EnFont;
                #endregion----当选中英语时由微软雅黑字体转换为Arial字体----
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Captions are set before the splitter is placed at 350 pixels. Errors here are also
        /// caught and ignored.
        /// </summary>
        private void Base_Load(object sender, EventArgs e)
        {
            try
            {
                LoadLang();
                spcPar.SplitterDistance = 350;
            }
            catch (Exception) { }
        }

        private void IntervalHMS1_Leave(object sender, EventArgs e)
        {
            // A zero interval is replaced with 10 when focus leaves the control.
            if (intervalHMS1.Value == 0) intervalHMS1.Value = 10;    //当记录间隔从有变无时，默认10
        }
        public bool SaveParameters()
        {
            // The form stays disabled when this method returns; nothing here enables it again.
            this.Enabled = false;

            // Passes the whole Parameters object with 0 to EShowSetParameters; what happens next
            // is decided there.
            EShowSetParameters(Parameters, 0);

            // The log uses the values in Parameters at this moment: model description, serial
            // number, temperature correction as CT and humidity correction as CH. The method
            // always returns true after logging.
            string msg = string.Format(T._("{0} 配置参数，序列号={1}，CT={2}，CH={3}"), Parameters.ModelDesc, Parameters.SerialNum, Parameters.RegulateTValue, Parameters.RegulateHValue);
            logger.Info(Actions.CONFIGURE_DEVICE, msg);
            return true;
        }
        #endregion
    }
}
