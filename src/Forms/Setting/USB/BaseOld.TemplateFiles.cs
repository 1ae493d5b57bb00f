/*
 * Drives the alarm and start-mode controls of the USB logger settings form, and moves the form's
 * values to and from encrypted .ecfg template files. The alarm-mode radio handlers enable or
 * disable seven alarm rows: five for temperature (H3, H2, H1, L1, L2) and two for humidity (H1,
 * L1). Each row has a checkbox, a limit box, an output-type combo and a delay box. Export calls
 * saveTemplate to copy the controls into a USBParameters marked as a template, turns it into XML,
 * encrypts it with the key "ecfg" and writes the file. Import goes the other way: decodeEcfg reads
 * and decrypts the file, newRcCfg parses the XML into a fresh USBParameters, and the result goes
 * to assignmentFromTemplate, with row numbers mapped to array slots (H1 and L1 to slot 0, H2 and
 * L2 to slot 1, H3 to slot 2).
 */
using LanroVel.Consts;
using LanroVel.Controls;
using LanroVel.Models;
using LanroVel.Utils;
using System;
using System.Text;
using System.Windows.Forms;
using Message = LanroVel.Utils.Message;

namespace LanroVel.Forms.Setting.USB
{
    /// <summary>
    /// 启动
    /// </summary>
    public partial class BaseOld : Form
    {
        #region Events

       
        /// <summary>
        /// 强化报警事件
        /// </summary>
        private void multipleAlarmCheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires both when the radio is checked and when it is cleared. This
            // guard makes the handler act only on the check, so leaving multiple-alarm mode
            // changes nothing here.
            if (rdbMultipleAlarm.Checked)
            {
                // All four controls of every row are enabled first. The humidity branch below may
                // then disable the humidity checkboxes again, so this order matters.
                chkTempAlarmH3.Enabled = true;
                txtTempAlarmValueH3.Enabled = true;
                cbxTempAlarmH3.Enabled = true;
                adbTempAlarmDelayH3.Enabled = true;

                chkTempAlarmH2.Enabled = true;
                txtTempAlarmValueH2.Enabled = true;
                cbxTempAlarmH2.Enabled = true;
                adbTempAlarmDelayH2.Enabled = true;

                chkTempAlarmH1.Enabled = true;
                txtTempAlarmValueH1.Enabled = true;
                cbxTempAlarmH1.Enabled = true;
                adbTempAlarmDelayH1.Enabled = true;

                chkTempAlarmL1.Enabled = true;
                txtTempAlarmValueL1.Enabled = true;
                cbxTempAlarmL1.Enabled = true;
                adbTempAlarmDelayL1.Enabled = true;

                chkTempAlarmL2.Enabled = true;
                txtTempAlarmValueL2.Enabled = true;
                cbxTempAlarmL2.Enabled = true;
                adbTempAlarmDelayL2.Enabled = true;

                chkHumiAlarmH1.Enabled = true;
                txtHumiAlarmValueH1.Enabled = true;
                cbxHumiAlarmH1.Enabled = true;
                adbHumiAlarmDelayH1.Enabled = true;

                chkHumiAlarmL1.Enabled = true;
                txtHumiAlarmValueL1.Enabled = true;
                cbxHumiAlarmL1.Enabled = true;
                adbHumiAlarmDelayL1.Enabled = true;

                // Each temperature box is set to true and then to false. It ends unchecked, but
                // even a box that was already unchecked raises CheckedChanged twice, so any
                // handler bound to it runs and refreshes its row. A plain false would raise
                // nothing for a box that was already cleared.
                chkTempAlarmL1.Checked = true;
                chkTempAlarmL1.Checked = false;
                chkTempAlarmL2.Checked = true;
                chkTempAlarmL2.Checked = false;
                chkTempAlarmH3.Checked = true;
                chkTempAlarmH3.Checked = false;
                chkTempAlarmH2.Checked = true;
                chkTempAlarmH2.Checked = false;
                chkTempAlarmH1.Checked = true;
                chkTempAlarmH1.Checked = false;
                // When Parameters.Sensor2AlarmAviable is false, both humidity checkboxes end
                // unchecked and disabled. Their value, type and delay controls stay enabled from
                // the block above.
                if (Parameters.Sensor2AlarmAviable)
                {
                    // For model value 53256 with the temperature sensor described by the
                    // translated 内置 text, the two humidity rows are handed to DisableHumiAlarmL1
                    // and DisableHumiAlarmH1 instead of being set here.
                    if (Parameters.ModelValue == 53256 && Parameters.SensorTypeTempDesc == T._("内置"))
                    {
                        DisableHumiAlarmL1();
                        DisableHumiAlarmH1();
                    }
                    else
                    {
                        // Here the high humidity box ends checked, while the low one ends
                        // unchecked after the same true-then-false toggle used for the temperature
                        // rows. So entering multiple-alarm mode preselects only the high humidity
                        // alarm.
                        chkHumiAlarmH1.Checked = true;
                        chkHumiAlarmH1.Enabled = true;
                        chkHumiAlarmL1.Checked = true;
                        chkHumiAlarmL1.Checked = false;
                        chkHumiAlarmL1.Enabled = true;
                    }
                }
                else
                {
                    // H1 is cleared with a single assignment, which raises CheckedChanged only if
                    // it was checked. L1 gets the toggle, so its event always fires before both
                    // boxes are disabled.
                    chkHumiAlarmH1.Checked = false;
                    chkHumiAlarmH1.Enabled = false;
                    chkHumiAlarmL1.Checked = true;
                    chkHumiAlarmL1.Checked = false;
                    chkHumiAlarmL1.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Picks which start-time picker is usable from the mode chosen: timed start enables
        /// dtpTimingStart, button start enables dtpStartDelay, and immediate start enables neither.
        /// The match is against translated text, so a selection that equals none of the three
        /// leaves all four controls as they were.
        /// </summary>
        private void lcbxStartMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lcbxStartMode.SelectedText == T._("定时启动"))
            {
                lblStartTime.Enabled = true;
                lblStartDelay.Enabled = false;

                dtpTimingStart.Enabled = true;
                dtpStartDelay.Enabled = false;
                // Resetting the delay through Public.GetDateTimeBySeconds(0) keeps a delay chosen
                // earlier under button start from staying in the picker that saveTemplate reads
                // into DelayTimeValue.
                dtpStartDelay.Value = Public.GetDateTimeBySeconds(0);
            }
            else if (lcbxStartMode.SelectedText == T._("立即启动"))
            {
                lblStartTime.Enabled = false;
                lblStartDelay.Enabled = false;

                dtpTimingStart.Enabled = false;
                dtpStartDelay.Enabled = false;
                dtpStartDelay.Value = Public.GetDateTimeBySeconds(0);
            }
            else if (lcbxStartMode.SelectedText == T._("按键启动"))
            {
                // Button start disables dtpTimingStart but keeps its value, which saveTemplate
                // still copies into TimingStart. The delay picker keeps whatever it held.
                lblStartTime.Enabled = false;
                lblStartDelay.Enabled = true;

                dtpTimingStart.Enabled = false;
                dtpStartDelay.Enabled = true;
            }
        }

        /// <summary>
        /// Keeps the alarm-value column label in step with the chosen temperature unit.
        /// </summary>
        private void lcbxTempUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            // loadFinish stops this handler from rewriting the label while the form is still
            // loading, when setup code may change the selection. Example: with Sensor1Name "T1"
            // and unit text "°C", the label becomes "T1 °C".
            if (loadFinish)
            {
                lbAlarmValue.Text = Public.Sensor1Name + " " + lcbxTempUnit.SelectedText;
            }
        }

       
        /// <summary>
        /// 无报警事件
        /// </summary>
        private void noAlarmCheckedChanged(object sender, EventArgs e)
        {
            // Acts only when the no-alarm radio becomes checked. Its clearing, when another mode
            // is picked, is ignored here.
            if (rdbNoAlarm.Checked)
            {
                // All seven rows are disabled in full (checkbox, limit box, output-type combo and
                // delay box), so none can be edited until another mode's handler enables them.
                chkTempAlarmH3.Enabled = false;
                txtTempAlarmValueH3.Enabled = false;
                cbxTempAlarmH3.Enabled = false;
                adbTempAlarmDelayH3.Enabled = false;

                chkTempAlarmH2.Enabled = false;
                txtTempAlarmValueH2.Enabled = false;
                cbxTempAlarmH2.Enabled = false;
                adbTempAlarmDelayH2.Enabled = false;

                chkTempAlarmH1.Enabled = false;
                txtTempAlarmValueH1.Enabled = false;
                cbxTempAlarmH1.Enabled = false;
                adbTempAlarmDelayH1.Enabled = false;

                chkTempAlarmL1.Enabled = false;
                txtTempAlarmValueL1.Enabled = false;
                cbxTempAlarmL1.Enabled = false;
                adbTempAlarmDelayL1.Enabled = false;

                chkTempAlarmL2.Enabled = false;
                txtTempAlarmValueL2.Enabled = false;
                cbxTempAlarmL2.Enabled = false;
                adbTempAlarmDelayL2.Enabled = false;

                chkHumiAlarmH1.Enabled = false;
                txtHumiAlarmValueH1.Enabled = false;
                cbxHumiAlarmH1.Enabled = false;
                adbHumiAlarmDelayH1.Enabled = false;

                chkHumiAlarmL1.Enabled = false;
                txtHumiAlarmValueL1.Enabled = false;
                cbxHumiAlarmL1.Enabled = false;
                adbHumiAlarmDelayL1.Enabled = false;

                // Unlike the multiple-alarm handler, these use a single assignment, so
                // CheckedChanged is raised only for boxes that were checked. Clearing them matters
                // because saveTemplate writes every checked state into the template, whatever the
                // alarm mode.
                chkTempAlarmL1.Checked = false;
                chkTempAlarmL2.Checked = false;
                chkTempAlarmH3.Checked = false;
                chkTempAlarmH2.Checked = false;
                chkTempAlarmH1.Checked = false;

                chkHumiAlarmH1.Checked = false;
                chkHumiAlarmL1.Checked = false;
            }
        }

        #endregion Events

        #region UI事件

        /// <summary>
        /// 导出事件
        /// </summary>
        private void exportClick(object sender, EventArgs e)
        {
            // The try also covers saveTemplate, so a conversion error there, such as non-numeric
            // cycle text, ends in the failure message rather than an unhandled exception.
            try
            {
                // The parameters are built before the dialog opens, so a cancelled dialog simply
                // discards them and nothing is written.
                USBParameters p = saveTemplate();
                ParameterTemplate pt = new ParameterTemplate();

                SaveFileDialog sfd = new SaveFileDialog();
                // Only .ecfg files are offered; inputClick uses the same filter.
                sfd.Filter = "File(*.ecfg)|*.ecfg";
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    // CreateXML turns the parameters into XML text, and TextEncrypt encrypts it
                    // with the key "ecfg", the same key decodeEcfg passes to TextDecrypt on
                    // import.
                    string text = pt.TextEncrypt(pt.CreateXML(p), "ecfg");

                    // File.CreateText creates the file, or overwrites an existing one, and writes
                    // UTF-8 text.
                    using (System.IO.StreamWriter writer = System.IO.File.CreateText(sfd.FileName))
                    {
                        writer.Write(text);
                        writer.Flush();

                        writer.Close();
                    }
                    // Success is shown and logged only after the writer block has finished without
                    // throwing.
                    Message.ShowInfo(T._("导出成功"));

                    logger.Info(Actions.CONFIGURE_DEVICE, T._("导出模板成功"));
                }
            }
            catch (Exception)
            {
                // Any exception from building, encrypting or writing lands here. Both outcomes are
                // logged at Info level under Actions.CONFIGURE_DEVICE.
                Message.ShowInfo(T._("导出失败"));
                logger.Info(Actions.CONFIGURE_DEVICE, T._("导出模板失败"));
            }
        }

        /// <summary>
        /// Copies the current state of the form's controls into a new USBParameters and returns it
        /// for exportClick to serialize. It only reads controls and changes none of them.
        /// </summary>
        public USBParameters saveTemplate()
        {
           
            USBParameters ecfg = new USBParameters();

            // Several values are fixed rather than read from the form: DeviceProtocolMode is 0,
            // pause is set from the 禁止 text, and StopModeSetBySoftwareValue is 1. Convert.ToInt16
            // on cbxCycle.Text throws for empty or non-numeric text and for values past 32767, and
            // the exception reaches the caller. The password and CSV checkboxes become 1 or 0
            // through Convert.ToInt16(bool). Both time-zone hour and minute are cut from the same
            // combo text. Values taken from SelectedIndex are -1 when nothing is selected.
            ecfg.Template = true;

            //设备协议类型
            ecfg.DeviceProtocolMode = 0;
            
            //设备名称
            ecfg.DeviceName = lboxDeviceName.Value;

            //记录模式
            ecfg.IntervalType = rbtnInterval.Checked ? 1 : 0;

            //每次记录最小分秒
            ecfg.IntervalValue = intervalHMS1.Value;

            //周期型每天记录次数
            ecfg.IntervalDay = Convert.ToInt16(cbxCycle.Text);

            //启动模式
            ecfg.SetStartMode(lcbxStartMode.Text);

            //按键启动延时时间如10:20
            ecfg.DelayTimeValue = (int)Public.GetSeconsByDateTimeHMS(dtpStartDelay.Value);

            //定时启动
            ecfg.TimingStart = dtpTimingStart.Value;

            //USB密码允许
            ecfg.PasswordAllowValue = Convert.ToInt16(chkPassword.Checked);

            //USB密码
            ecfg.Password = txtPassword.Text;

            //CSV登入
            ecfg.CsvAllowValue = Convert.ToInt16(chkCSV.Checked);


            //暂停: 0:禁止 1:允许
            ecfg.SetPauseAllow(T._("禁止"));

            //允许多段启动
            ecfg.SetRepeatedlyStart(lcbxRepeatedly.Text);

            //照明模式
            ecfg.SetIllumination(lcbxIllumination.Text);

            //暂时打印PDF模式
            ecfg.SetTemporaryPdf(lcbxTemporaryPdf.Text);

            //温度调节
            ecfg.RegulateTValue = (float)ludRegulateSensor1.Value;

            //湿度调节
            ecfg.RegulateHValue = (float)ludRegulateSensor2.Value;

            //时区设置时
            ecfg.TimeZoneHour = ecfg.timeZoneSectionHour(lcbxTimeZone.Text);

            //时区设置分
            ecfg.TimeZoneMintue = ecfg.timeZoneSectionMin(lcbxTimeZone.Text);

            //温度单位
            ecfg.SetTempUnit(lcbxTempUnit.Text);

            //PDF显示语言
            ecfg.SetPdfLanguage(lcbxLanguage.Text);

            //允许循环
            ecfg.SetAllowCycle(lcbxAllowCycle.Text);

            //按键停止
            ecfg.SetStopByButton(chkStopByButton.Checked);

            //软件停止
            ecfg.StopModeSetBySoftwareValue = 1;


            //行程号
            ecfg.TravelNum = lboxTravelId.Value;

            //行程描述
            ecfg.TravelDesc = lboxTravelDesc.Value;

            //探头类型
            ecfg.SensorTypeValue = lcbxProbeMode.SelectedIndex;
            //省电指示灯开关
            ecfg.LEDFlashingValue = lcbxLEDFlashing.SelectedIndex;
            //按键标记功能
            ecfg.MarkFuncValue = lcbxMarkFuncSw.SelectedIndex;
            //屏幕灭灯
            ecfg.ScreenRefreshRateValue = lcbxScreenRefreshRateValue.SelectedIndex;
            //重复报警指示灯开关
            ecfg.RepeatAlarmValue = lcbxRepeatAlarm.SelectedIndex;
            //重复报警指示灯时间
            ecfg.RepeatAlarmTimeValue = Convert.ToInt32(ludRepeatAlarmTime.Value);

            //定时停止
            ecfg.TimingStop = intTimingStop.Value;
                          
            //报警模式
            if (rdbNoAlarm.Checked)
            {
                // The three radios map to 0, 1 and 2. Anything the first two checks miss becomes
                // 2, including the case where no radio is checked.
                ecfg.AlarmModeTempValue = 0;
            }
            else if (rdbSinglAlarm.Checked)
            {
                ecfg.AlarmModeTempValue = 1;
            }
            else
            {
                ecfg.AlarmModeTempValue = 2;
            }


            //温度上限报警选择状态
            ecfg.TempAlarmUpperSelectState[2] = chkTempAlarmH3.Checked ? 1 : 0;
            // Row H3 is slot 2, H2 is slot 1 and H1 is slot 0. A checked box stores 1, and an
            // unchecked one stores 0, even if the row is disabled.
            ecfg.TempAlarmUpperSelectState[1] = chkTempAlarmH2.Checked ? 1 : 0;
            ecfg.TempAlarmUpperSelectState[0] = chkTempAlarmH1.Checked ? 1 : 0;

            //温度下限报警选择状态
            ecfg.TempAlarmLowerSelectState[0] = chkTempAlarmL1.Checked ? 1 : 0;
            ecfg.TempAlarmLowerSelectState[1] = chkTempAlarmL2.Checked ? 1 : 0;

            //湿度上限报警选择状态
            ecfg.HumiAlarmUpperSelectState[0] = chkHumiAlarmH1.Checked ? 1 : 0;
            //湿度下限报警选择状态
            ecfg.HumiAlarmLowerSelectState[0] = chkHumiAlarmL1.Checked ? 1 : 0;

            //温度上限报警界限值
            ecfg.UpperLimitTempValue[2] = Public.UpperTempTxtToSingle(txtTempAlarmValueH3, ecfg);
            // ecfg is passed to each converter after SetTempUnit and the other settings above have
            // been applied, so whatever the converters read from it reflects this form's choices.
            // Moving these lines above SetTempUnit would change what they see.
            ecfg.UpperLimitTempValue[1] = Public.UpperTempTxtToSingle(txtTempAlarmValueH2, ecfg);
            ecfg.UpperLimitTempValue[0] = Public.UpperTempTxtToSingle(txtTempAlarmValueH1, ecfg);

            //温度下限报警界限值
            ecfg.LowerLimitTempValue[0] = Public.LowerTempTxtToSingle(txtTempAlarmValueL1, ecfg);
            ecfg.LowerLimitTempValue[1] = Public.LowerTempTxtToSingle(txtTempAlarmValueL2, ecfg);

            //湿度上限报警界限值
            ecfg.UpperLimitHumiValue[0] = Public.UpperHumiTxtToSingle(txtHumiAlarmValueH1, ecfg);
            //湿度下限报警界限值
            ecfg.LowerLimitHumiValue[0] = Public.LowerHumiTxtToSingle(txtHumiAlarmValueL1, ecfg);


            //温度上限报警输出类型
            ecfg.SetAlarmType(ecfg.AlarmTypeUpperTempValue, 0, cbxTempAlarmH1.Text);
            // SetAlarmType writes the combo's text into the given array at the given slot, so
            // array and slot must match the row. Upper temperature H1, H2 and H3 go to 0, 1 and 2;
            // lower L1 and L2 go to 0 and 1.
            ecfg.SetAlarmType(ecfg.AlarmTypeUpperTempValue, 1, cbxTempAlarmH2.Text);
            ecfg.SetAlarmType(ecfg.AlarmTypeUpperTempValue, 2, cbxTempAlarmH3.Text);
            //温度下限报警输出类型
            ecfg.SetAlarmType(ecfg.AlarmTypeLowerTempValue, 0, cbxTempAlarmL1.Text);
            ecfg.SetAlarmType(ecfg.AlarmTypeLowerTempValue, 1, cbxTempAlarmL2.Text);
            //湿度上限报警输出类型
            ecfg.SetAlarmType(ecfg.AlarmTypeUpperHumiValue, 0, cbxHumiAlarmH1.Text);
            //湿度下限报警输出类型
            ecfg.SetAlarmType(ecfg.AlarmTypeLowerHumiValue, 0, cbxHumiAlarmL1.Text);

            //温度上限报警延迟时间
            ecfg.AlarmDelayUpperTempValue[2] = adbTempAlarmDelayH3.Value / 10;
            // The delay boxes show seconds; the template keeps steps of 10 seconds, as the logger does.
            ecfg.AlarmDelayUpperTempValue[1] = adbTempAlarmDelayH2.Value / 10;
            // If the box values are integers, the division truncates: 95 seconds is stored as 9,
            // which stands for 90 seconds, and 5 seconds is stored as 0.
            ecfg.AlarmDelayUpperTempValue[0] = adbTempAlarmDelayH1.Value / 10;
            //温度下限报警延迟时间
            ecfg.AlarmDelayLowerTempValue[0] = adbTempAlarmDelayL1.Value / 10;
            ecfg.AlarmDelayLowerTempValue[1] = adbTempAlarmDelayL2.Value / 10;
            //湿度上限报警延迟时间
            ecfg.AlarmDelayUpperHumiValue[0] = adbHumiAlarmDelayH1.Value / 10;
            //湿度下限报警延迟时间
            ecfg.AlarmDelayLowerHumiValue[0] = adbHumiAlarmDelayL1.Value / 10;

            // Each call returns a new object, and the form does not keep it.
            return ecfg;
        }

        /// <summary>
        /// 导入事件
        /// </summary>
        private void inputClick(object sender, EventArgs e)
        {
            // Picks a file, decodes it, and pushes the values to the form only on a non-null
            // result. A cancelled dialog does nothing and shows no message.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "File(*.ecfg)|*.ecfg";
            // This first object is replaced whenever the dialog returns OK, and is otherwise never
            // used.
            USBParameters ecfg = new USBParameters();
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // decodeEcfg returns null when the file cannot be read or decrypted.
                ecfg = decodeEcfg(ofd.FileName);
                // Only the read-or-decrypt stage yields null. A parse failure in newRcCfg still
                // returns an object, so a damaged XML body can reach assignmentFromTemplate with
                // some fields left at their defaults.
                if (ecfg != null)
                {
                    // No try surrounds this call, so an exception from assignmentFromTemplate
                    // leaves the handler before any message is shown.
                    assignmentFromTemplate(ecfg);
                    Message.ShowInfo(T._("导入模板成功"));
                    logger.Info(Actions.CONFIGURE_DEVICE, T._("导入模板成功"));
                }
                else
                {
                    Message.ShowInfo(T._("导入模板失败"));
                    logger.Info(Actions.CONFIGURE_DEVICE, T._("导入模板失败"));
                }
            }
        }

        //导入模板
        public USBParameters decodeEcfg(string path)
        {
            // Reads and decrypts a template file, then parses it. On any exception it returns
            // null.
            ParameterTemplate pt = new ParameterTemplate();

            // The try covers opening, reading and decrypting the file, plus the call to newRcCfg,
            // which catches its own errors.
            try
            {
                string str;
                // The file is read as gb2312 text, and ReadToEnd takes the whole file at once
                // before decryption.
                using (System.IO.StreamReader reader = new System.IO.StreamReader(path, Encoding.GetEncoding("gb2312")))
                {
                    // 读取文件中的所有文本并存储为一个字符串
                    string text = reader.ReadToEnd();
                    // TextDecrypt takes the characters and the key "ecfg", matching the key
                    // exportClick passes to TextEncrypt.
                    str = pt.TextDecrypt(text.ToCharArray(), "ecfg");
                    reader.Close();
                }
                // newRcCfg runs after the using block has disposed the reader, so parsing never
                // holds the file open.
                return newRcCfg(str);
            }
            catch (Exception)
            {
                // A missing or locked file or a decryption error becomes null here, which
                // inputClick reports as a failed import.
                return null;
            }
        }

        //转换成rcCfg类型
        private USBParameters newRcCfg(string xmlStr)
        {
            // rcCfg is created before the try so the catch can return it with whatever fields were
            // set before the failure.
            USBParameters rcCfg = new USBParameters();
            try
            {

                rcCfg.Template = true;

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // With XmlResolver set to null, LoadXml does not resolve external resources such
                // as a DTD or external entities referenced by the decrypted text.
                doc.XmlResolver = null;
               
                // LoadXml throws on malformed XML, for example when decryption produced unusable
                // text. The catch then returns rcCfg with only Template set.
                doc.LoadXml(xmlStr);
                System.Xml.XmlNode root = doc.SelectSingleNode("Parameter");
              

                //记录模式
                System.Xml.XmlNode IntervalType = doc.SelectSingleNode("//IntervalType ");
                // Every field follows one pattern. "//Name" finds the first element of that name
                // anywhere in the document, and a missing element leaves the property at its
                // USBParameters default. Text that fails conversion throws and stops parsing at
                // that field. Example: if IntervalDay holds "abc", IntervalType and IntervalValue
                // are set, and everything from IntervalDay onward keeps its default.
                if (IntervalType != null) { rcCfg.IntervalType = Convert.ToInt32(IntervalType.InnerText); }

                //每次记录最小间隔
                System.Xml.XmlNode IntervalValue = doc.SelectSingleNode("//IntervalValue ");
                if (IntervalValue != null) { rcCfg.IntervalValue = Convert.ToInt32(IntervalValue.InnerText); }

                //周期型每天记录次数
                System.Xml.XmlNode IntervalDay = doc.SelectSingleNode("//IntervalDay");
                if (IntervalDay != null) { rcCfg.IntervalDay = Convert.ToInt32(IntervalDay.InnerText); }

                //启动模式
                System.Xml.XmlNode StartMode = doc.SelectSingleNode("//StartMode");
                // The element is StartMode but the property is StartModelValue. Element and
                // property names differ in several places, and only the element names have to
                // match the XML.
                if (StartMode != null) { rcCfg.StartModelValue = Convert.ToInt32(StartMode.InnerText); }

                //按键启动延时时间
                System.Xml.XmlNode DelayTime = doc.SelectSingleNode("//DelayTime");
                if (DelayTime != null) { rcCfg.DelayTimeValue = Convert.ToInt32(DelayTime.InnerText); }

                //定时启动
                System.Xml.XmlNode TimingStart = doc.SelectSingleNode("//TimingStart");
                // Convert.ToDateTime and the Convert.ToSingle calls below parse with the current
                // culture, so the text must use that culture's date and decimal formats.
                if (TimingStart != null) { rcCfg.TimingStart = Convert.ToDateTime(TimingStart.InnerText); }

                //USB密码允许
                System.Xml.XmlNode PasswordAllow = doc.SelectSingleNode("//PasswordAllow");
                if (PasswordAllow != null) { rcCfg.PasswordAllowValue = Convert.ToInt32(PasswordAllow.InnerText); }

                //USB密码
                System.Xml.XmlNode Password = doc.SelectSingleNode("//Password");
                // Text fields (password, travel number, travel description and device name) are
                // taken as they stand from InnerText, with no conversion, so they cannot throw.
                if (Password != null) { rcCfg.Password = Password.InnerText; }

                //CSV登入
                System.Xml.XmlNode CsvAllow = doc.SelectSingleNode("//CsvAllowValue");
                // This one is looked up as CsvAllowValue, not CsvAllow.
                if (CsvAllow != null) { rcCfg.CsvAllowValue = Convert.ToInt32(CsvAllow.InnerText); }

                //暂停: 0:禁止 1:允许
                System.Xml.XmlNode PauseAllow = doc.SelectSingleNode("//PauseAllow");
                // PauseAllow is read from the file here, even though saveTemplate always sets
                // pause from the 禁止 text.
                if (PauseAllow != null) { rcCfg.PauseAllowValue = Convert.ToInt32(PauseAllow.InnerText); }

                //允许多段启动
                System.Xml.XmlNode RepeatedlyStart = doc.SelectSingleNode("//RepeatedlyStart");
                if (RepeatedlyStart != null) { rcCfg.RepeatedlyStartValue = Convert.ToInt32(RepeatedlyStart.InnerText); }

                //暂时打印PDF模式
                System.Xml.XmlNode TemporaryPDF = doc.SelectSingleNode("//TemporaryPDF");
                if (TemporaryPDF != null) { rcCfg.TemporaryPdfValue = Convert.ToInt32(TemporaryPDF.InnerText); }

                //温度调节
                System.Xml.XmlNode RegulateT = doc.SelectSingleNode("//RegulateT");
                if (RegulateT != null) { rcCfg.RegulateTValue = Convert.ToSingle(RegulateT.InnerText); }

                //湿度调节
                System.Xml.XmlNode RegulateH = doc.SelectSingleNode("//RegulateH");
                if (RegulateH != null) { rcCfg.RegulateHValue = Convert.ToSingle(RegulateH.InnerText); }

                //时区设置时
                System.Xml.XmlNode TimeZoneHour = doc.SelectSingleNode("//TimeZoneHour");
                // Time-zone hour and minute come from separate elements here, while saveTemplate
                // derives both from one combo text.
                if (TimeZoneHour != null) { rcCfg.TimeZoneHour = Convert.ToInt32(TimeZoneHour.InnerText); }

                //时区设置分
                System.Xml.XmlNode TimeZoneMintue = doc.SelectSingleNode("//TimeZoneMintue");
                if (TimeZoneMintue != null) { rcCfg.TimeZoneMintue = Convert.ToInt32(TimeZoneMintue.InnerText); }

                //PDF显示语言
                System.Xml.XmlNode PdfLanguage = doc.SelectSingleNode("//PdfLanguage");
                if (PdfLanguage != null) { rcCfg.PdfLanguageValue = Convert.ToInt32(PdfLanguage.InnerText); }

                //允许循环
                System.Xml.XmlNode AllowCycle = doc.SelectSingleNode("//AllowCycle");
                if (AllowCycle != null) { rcCfg.AllowCycleValue = Convert.ToInt32(AllowCycle.InnerText); }

                //按键停止
                System.Xml.XmlNode StopByButton = doc.SelectSingleNode("//StopByButton");
                // StopByButton is stored as a number in StopModeSetByButtonValue, while
                // saveTemplate sets the same setting from a bool through SetStopByButton.
                if (StopByButton != null) { rcCfg.StopModeSetByButtonValue = Convert.ToInt32(StopByButton.InnerText); }

                //软件停止
                System.Xml.XmlNode StopBySoftware = doc.SelectSingleNode("//StopBySoftware");
                if (StopBySoftware != null) { rcCfg.StopModeSetBySoftwareValue = Convert.ToInt32(StopBySoftware.InnerText); }


                //报警模式
                System.Xml.XmlNode AlarmMode = doc.SelectSingleNode("//AlarmMode");
                // The alarm mode uses the 0, 1, 2 numbering that saveTemplate writes from the
                // radios.
                if (AlarmMode != null) { rcCfg.AlarmModeTempValue = Convert.ToInt32(AlarmMode.InnerText); }

                //温度上限报警选择状态
                System.Xml.XmlNode TempAlarmUpperSelectState3 = doc.SelectSingleNode("//TempAlarmUpperSelectState3");
                // XML suffix 3 goes to slot 2, and suffix 1 goes to slot 0 further down.
                if (TempAlarmUpperSelectState3 != null) { rcCfg.TempAlarmUpperSelectState[2] = Convert.ToInt32(TempAlarmUpperSelectState3.InnerText); }

                System.Xml.XmlNode TempAlarmUpperSelectState2 = doc.SelectSingleNode("//TempAlarmUpperSelectState2");
                if (TempAlarmUpperSelectState2 != null) { rcCfg.TempAlarmUpperSelectState[1] = Convert.ToInt32(TempAlarmUpperSelectState2.InnerText); }

                System.Xml.XmlNode TempAlarmUpperSelectState1 = doc.SelectSingleNode("//TempAlarmUpperSelectState1");
                if (TempAlarmUpperSelectState1 != null) { rcCfg.TempAlarmUpperSelectState[0] = Convert.ToInt32(TempAlarmUpperSelectState1.InnerText); }

                //温度下限报警选择状态
                System.Xml.XmlNode TempAlarmLowerSelectState1 = doc.SelectSingleNode("//TempAlarmLowerSelectState1");
                // Lower rows use suffix 1 for slot 0 and suffix 2 for slot 1.
                if (TempAlarmLowerSelectState1 != null) { rcCfg.TempAlarmLowerSelectState[0] = Convert.ToInt32(TempAlarmLowerSelectState1.InnerText); }

                System.Xml.XmlNode TempAlarmLowerSelectState2 = doc.SelectSingleNode("//TempAlarmLowerSelectState2");
                if (TempAlarmLowerSelectState2 != null) { rcCfg.TempAlarmLowerSelectState[1] = Convert.ToInt32(TempAlarmLowerSelectState2.InnerText); }

                //湿度上限报警选择状态
                System.Xml.XmlNode HumiAlarmUpperSelectState = doc.SelectSingleNode("//HumiAlarmUpperSelectState");
                // The humidity elements carry no suffix and fill slot 0 only.
                if (HumiAlarmUpperSelectState != null) { rcCfg.HumiAlarmUpperSelectState[0] = Convert.ToInt32(HumiAlarmUpperSelectState.InnerText); }

                //湿度下限报警选择状态
                System.Xml.XmlNode HumiAlarmLowerSelectState = doc.SelectSingleNode("//HumiAlarmLowerSelectState");
                if (HumiAlarmLowerSelectState != null) { rcCfg.HumiAlarmLowerSelectState[0] = Convert.ToInt32(HumiAlarmLowerSelectState.InnerText); }

                //温度上限报警界限值
                System.Xml.XmlNode UpperLimitTemp3 = doc.SelectSingleNode("//UpperLimitTemp3");
                // UpperLimitTemp3 maps to slot 2 and UpperLimitTemp1 to slot 0.
                if (UpperLimitTemp3 != null) { rcCfg.UpperLimitTempValue[2] = Convert.ToSingle(UpperLimitTemp3.InnerText); }

                System.Xml.XmlNode UpperLimitTemp2 = doc.SelectSingleNode("//UpperLimitTemp2");
                if (UpperLimitTemp2 != null) { rcCfg.UpperLimitTempValue[1] = Convert.ToSingle(UpperLimitTemp2.InnerText); }

                System.Xml.XmlNode UpperLimitTemp1 = doc.SelectSingleNode("//UpperLimitTemp1");
                if (UpperLimitTemp1 != null) { rcCfg.UpperLimitTempValue[0] = Convert.ToSingle(UpperLimitTemp1.InnerText); }

                //温度下限报警界限值
                System.Xml.XmlNode LowerLimitTemp1 = doc.SelectSingleNode("//LowerLimitTemp1");
                if (LowerLimitTemp1 != null) { rcCfg.LowerLimitTempValue[0] = Convert.ToSingle(LowerLimitTemp1.InnerText); }

                System.Xml.XmlNode LowerLimitTemp2 = doc.SelectSingleNode("//LowerLimitTemp2");
                if (LowerLimitTemp2 != null) { rcCfg.LowerLimitTempValue[1] = Convert.ToSingle(LowerLimitTemp2.InnerText); }

                //湿度上限报警界限值
                System.Xml.XmlNode UpperLimitHumi = doc.SelectSingleNode("//UpperLimitHumi");
                if (UpperLimitHumi != null) { rcCfg.UpperLimitHumiValue[0] = Convert.ToSingle(UpperLimitHumi.InnerText); }

                //湿度下限报警界限值
                System.Xml.XmlNode LowerLimitHumi = doc.SelectSingleNode("//LowerLimitHumi");
                if (LowerLimitHumi != null) { rcCfg.LowerLimitHumiValue[0] = Convert.ToSingle(LowerLimitHumi.InnerText); }

                //温度上限报警输出类型
                System.Xml.XmlNode AlarmTypeUpperTemp3 = doc.SelectSingleNode("//AlarmTypeUpperTemp3");
                // Output types are read as numbers straight into the arrays, without going through
                // SetAlarmType, which saveTemplate calls with combo text.
                if (AlarmTypeUpperTemp3 != null) { rcCfg.AlarmTypeUpperTempValue[2] = Convert.ToInt32(AlarmTypeUpperTemp3.InnerText); }

                System.Xml.XmlNode AlarmTypeUpperTemp2 = doc.SelectSingleNode("//AlarmTypeUpperTemp2");
                if (AlarmTypeUpperTemp2 != null) { rcCfg.AlarmTypeUpperTempValue[1] = Convert.ToInt32(AlarmTypeUpperTemp2.InnerText); }

                System.Xml.XmlNode AlarmTypeUpperTemp1 = doc.SelectSingleNode("//AlarmTypeUpperTemp1");
                if (AlarmTypeUpperTemp1 != null) { rcCfg.AlarmTypeUpperTempValue[0] = Convert.ToInt32(AlarmTypeUpperTemp1.InnerText); }

                //温度下限报警输出类型
                System.Xml.XmlNode AlarmTypeLowerTemp1 = doc.SelectSingleNode("//AlarmTypeLowerTemp1");
                if (AlarmTypeLowerTemp1 != null) { rcCfg.AlarmTypeLowerTempValue[0] = Convert.ToInt32(AlarmTypeLowerTemp1.InnerText); }

                System.Xml.XmlNode AlarmTypeLowerTemp2 = doc.SelectSingleNode("//AlarmTypeLowerTemp2");
                if (AlarmTypeLowerTemp2 != null) { rcCfg.AlarmTypeLowerTempValue[1] = Convert.ToInt32(AlarmTypeLowerTemp2.InnerText); }

                //湿度上限报警输出类型
                System.Xml.XmlNode AlarmTypeUpperHumi = doc.SelectSingleNode("//AlarmTypeUpperHumi");
                if (AlarmTypeUpperHumi != null) { rcCfg.AlarmTypeUpperHumiValue[0] = Convert.ToInt32(AlarmTypeUpperHumi.InnerText); }

                //湿度下限报警输出类型
                System.Xml.XmlNode AlarmTypeLowerHumi = doc.SelectSingleNode("//AlarmTypeLowerHumi");
                if (AlarmTypeLowerHumi != null) { rcCfg.AlarmTypeLowerHumiValue[0] = Convert.ToInt32(AlarmTypeLowerHumi.InnerText); }

                //温度上限报警延迟时间
                System.Xml.XmlNode AlarmDelayUpperTemp3 = doc.SelectSingleNode("//AlarmDelayUpperTemp3");
                // Delays are read as stored, with no scaling here, so they stay in the units
                // saveTemplate divided them into.
                if (AlarmDelayUpperTemp3 != null) { rcCfg.AlarmDelayUpperTempValue[2] = Convert.ToInt32(AlarmDelayUpperTemp3.InnerText); }

                System.Xml.XmlNode AlarmDelayUpperTemp2 = doc.SelectSingleNode("//AlarmDelayUpperTemp2");
                if (AlarmDelayUpperTemp2 != null) { rcCfg.AlarmDelayUpperTempValue[1] = Convert.ToInt32(AlarmDelayUpperTemp2.InnerText); }

                System.Xml.XmlNode AlarmDelayUpperTemp1 = doc.SelectSingleNode("//AlarmDelayUpperTemp1");
                if (AlarmDelayUpperTemp1 != null) { rcCfg.AlarmDelayUpperTempValue[0] = Convert.ToInt32(AlarmDelayUpperTemp1.InnerText); }

                //温度下限报警延迟时间
                System.Xml.XmlNode AlarmDelayLowerTemp1 = doc.SelectSingleNode("//AlarmDelayLowerTemp1");
                if (AlarmDelayLowerTemp1 != null) { rcCfg.AlarmDelayLowerTempValue[0] = Convert.ToInt32(AlarmDelayLowerTemp1.InnerText); }

                System.Xml.XmlNode AlarmDelayLowerTemp2 = doc.SelectSingleNode("//AlarmDelayLowerTemp2");
                if (AlarmDelayLowerTemp2 != null) { rcCfg.AlarmDelayLowerTempValue[1] = Convert.ToInt32(AlarmDelayLowerTemp2.InnerText); }

                //湿度上限报警延迟时间
                System.Xml.XmlNode AlarmDelayUpperHumi = doc.SelectSingleNode("//AlarmDelayUpperHumi");
                if (AlarmDelayUpperHumi != null) { rcCfg.AlarmDelayUpperHumiValue[0] = Convert.ToInt32(AlarmDelayUpperHumi.InnerText); }

                //湿度下限报警延迟时间
                System.Xml.XmlNode AlarmDelayLowerHumi = doc.SelectSingleNode("//AlarmDelayLowerHumi");
                if (AlarmDelayLowerHumi != null) { rcCfg.AlarmDelayLowerHumiValue[0] = Convert.ToInt32(AlarmDelayLowerHumi.InnerText); }

                //探头类型
                System.Xml.XmlNode ProbeType = doc.SelectSingleNode("//ProbeType");
                // ProbeType fills SensorTypeValue, the value saveTemplate takes from
                // lcbxProbeMode.SelectedIndex.
                if (ProbeType != null) { rcCfg.SensorTypeValue = Convert.ToInt32(ProbeType.InnerText); }

                //温度单位
                System.Xml.XmlNode TempUnit = doc.SelectSingleNode("//TempUnit");
                // TempUnit fills SensorTempUnitVAL directly as a number, while saveTemplate sets
                // the unit from combo text through SetTempUnit.
                if (TempUnit != null) { rcCfg.SensorTempUnitVAL = Convert.ToInt32(TempUnit.InnerText); }

                //照明模式
                System.Xml.XmlNode Illumination = doc.SelectSingleNode("//Illumination");
                if (Illumination != null) { rcCfg.IlluminationValue = Convert.ToInt32(Illumination.InnerText); }

                //行程号
                System.Xml.XmlNode TravelID = doc.SelectSingleNode("//TravelID");
                // TravelID fills TravelNum.
                if (TravelID != null) { rcCfg.TravelNum = TravelID.InnerText; }

                //行程描述
                System.Xml.XmlNode TravelDesc = doc.SelectSingleNode("//TravelDesc");
                if (TravelDesc != null) { rcCfg.TravelDesc = TravelDesc.InnerText; }

                //设备名称
                System.Xml.XmlNode DeviceName = doc.SelectSingleNode("//DeviceName");
                if (DeviceName != null) { rcCfg.DeviceName = DeviceName.InnerText; }

                //省电指示灯开关
                System.Xml.XmlNode LEDFlashingValue = doc.SelectSingleNode("//LEDFlashingValue");
                if (LEDFlashingValue != null) { rcCfg.LEDFlashingValue = Convert.ToInt32(LEDFlashingValue.InnerText); }

                //按键标记功能
                System.Xml.XmlNode MarkFuncValue = doc.SelectSingleNode("//MarkFuncValue");
                if (MarkFuncValue != null) { rcCfg.MarkFuncValue = Convert.ToInt32(MarkFuncValue.InnerText); }

                //屏幕灭灯
                System.Xml.XmlNode ScreenRefreshRateValue = doc.SelectSingleNode("//ScreenRefreshRateValue");
                if (ScreenRefreshRateValue != null) { rcCfg.ScreenRefreshRateValue = Convert.ToInt32(ScreenRefreshRateValue.InnerText); }


                //重复报警指示灯开关
                System.Xml.XmlNode RepeatAlarmValue = doc.SelectSingleNode("//RepeatAlarmValue");
                if (RepeatAlarmValue != null) { rcCfg.RepeatAlarmValue = Convert.ToInt32(RepeatAlarmValue.InnerText); }

                //重复报警指示灯时间
                System.Xml.XmlNode RepeatAlarmTimeValue = doc.SelectSingleNode("//RepeatAlarmTimeValue");
                if (RepeatAlarmTimeValue != null) { rcCfg.RepeatAlarmTimeValue = Convert.ToInt32(RepeatAlarmTimeValue.InnerText); }

                //定时停止
                rcCfg.TimingStop = TimingStopItem.Default();

                //定时停止 间隔时间 天部分
                System.Xml.XmlNode TimingStopDay = doc.SelectSingleNode("//TimingStopDay");
                // TimingStop was just reset to TimingStopItem.Default(), so these three
                // assignments have an object to write into, and any part missing from the file
                // keeps its default.
                if (TimingStopDay != null) { rcCfg.TimingStop.Day = Convert.ToInt32(TimingStopDay.InnerText); }

                //定时停止 间隔时间 小时部分
                System.Xml.XmlNode TimingStopHour = doc.SelectSingleNode("//TimingStopHour");
                if (TimingStopHour != null) { rcCfg.TimingStop.Hour = Convert.ToInt32(TimingStopHour.InnerText); }

                //定时停止 间隔时间 分钟部分
                System.Xml.XmlNode TimingStopMinute = doc.SelectSingleNode("//TimingStopMinute");
                if (TimingStopMinute != null) { rcCfg.TimingStop.Minute = Convert.ToInt32(TimingStopMinute.InnerText); }


                // Template is set on the returned object whether or not all fields were found.
                return rcCfg;
            }
            catch (Exception)
            {
                // A conversion or XML error returns the partly filled object instead of null, so
                // inputClick treats it as a successful import.
                return rcCfg;
            }
        }
        #endregion
    }
}
