/*
 * Opens each logger model's settings page on a parameter set built by Logger and drives the page's
 * private controls. Save clicks the save button and captures the parameters the page raises
 * through EShowSetParameters. A null result means the page refused, and the captured messages say
 * why. The tests check that every model page opens, that an unchanged page raises exactly what was
 * loaded, and that edits arrive in stored units. They also check that each validation rule blocks
 * saving, that the start delay is capped and that an exported template imports back.
 */
using System;
using System.IO;
using System.Windows.Forms;
using LanroVel;
using LanroVel.Consts;
using LanroVel.Controls;
using LanroVel.Forms.Setting.USB;
using LanroVel.Models;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    public class SettingsPageTests : UiTest
    {
        /// <summary>
        /// The settings of a logger of a model, as a logger in standby would report them: H1 30,
        /// L1 2 (delays 30 s and 60 s), humidity 80/20, the other slots off; the external probe
        /// where there is a choice.
        /// </summary>
        public static USBParameters Logger(string model)
        {
            // Alarm delays are stored in tens of seconds, so 3 and 6 are the 30 s and 60 s of the
            // summary. Slots that are not used hold Public's unused markers instead of numbers.
            var p = new USBParameters(USB.GetModel(model))
            {
                SerialNum = "AB12345678", DeviceName = "Cold room", TravelNum = "T1", TravelDesc = "Trip one",
                IntervalValue = 600, TimeZoneHour = 8, DeviceStateValue = 2, BatteryValue = 80, AlarmModeTempValue = 2,
                UpperLimitTempValue = new[] { 30f, Public.UnsedUpperSensor1(null), Public.UnsedUpperSensor1(null) },
                LowerLimitTempValue = new[] { 2f, Public.UnsedLowerSensor1(null) },
                AlarmDelayUpperTempValue = new[] { 3, 0, 0 }, AlarmDelayLowerTempValue = new[] { 6, 0 },
                AlarmTypeUpperTempValue = new[] { 1, 0, 0 }, DeviceTime = new DateTime(2024, 3, 1, 8, 0, 0),
                TimingStart = new DateTime(2024, 3, 1, 9, 0, 0),
            };
            // The external probe is chosen only where the model offers a sensor choice.
            if (p.SensorSetAvailable) p.SensorTypeValue = 1;
            // Models with a humidity alarm get 80/20 and an upper delay of 1. The others get the
            // unused humidity markers.
            if (p.Sensor2AlarmAviable)
            {
                p.UpperLimitHumiValue[0] = 80f;
                p.LowerLimitHumiValue[0] = 20f;
                p.AlarmDelayUpperHumiValue[0] = 1;
            }
            else
            {
                p.UpperLimitHumiValue[0] = Public.UnsedUpperSensor2(p);
                p.LowerLimitHumiValue[0] = Public.UnsedLowerSensor2(p);
            }
            return p;
        }

        /// <summary>
        /// Opens the model's settings page with the parameters, shown in a window.
        /// </summary>
        public static BaseOld Open(USBParameters p)
        {
            // The page class is looked up by the model's description in
            // LanroVel.Forms.Setting.USB. Each model therefore needs a page class of exactly that
            // name whose constructor takes the parameters. If the class is missing, GetType
            // returns null and CreateInstance throws.
            return Ui.Open((BaseOld)Activator.CreateInstance(typeof(BaseOld).Assembly.GetType("LanroVel.Forms.Setting.USB." + p.ModelDesc), p));
        }

        private static T Field<T>(BaseOld page, string name)
        {
            return Ui.Field<T>(page, name);
        }

        /// <summary>
        /// Clicks Save, answering "yes" to the question; returns the raised parameters (null if
        /// none) and the messages shown.
        /// </summary>
        private static USBParameters Save(BaseOld page, Dialogs dialogs)
        {
            USBParameters raised = null;
            // The handler keeps the raised parameters; if nothing is raised, the result stays
            // null.
            page.EShowSetParameters += (p, mode) => raised = p;
            Field<Button>(page, "btnSave").PerformClick();
            return raised;
        }

        [Fact]
        public void EveryModelPageOpens()
        {
            foreach (UsbModel model in USB.Models)
            {
                // Logger's time-zone hour of 8 shows as UTC+08:00 on every page.
                var page = Open(Logger(model.Desc));
                Assert.Equal("AB12345678", Field<LabelTextBoxSerial>(page, "lboxSerialId").Value);
                Assert.Equal("UTC+08:00", Field<LabelComboBox>(page, "lcbxTimeZone").Text);
                }
        }

        [Fact]
        public void SavingUnchangedWritesBackWhatWasLoaded()
        {
            // The fourth case is a model that has humidity alarms, with both of them switched off.
            var humidityOff = Logger("LogEt8TH");
            humidityOff.UpperLimitHumiValue[0] = Public.UnsedUpperSensor2(humidityOff);
            humidityOff.LowerLimitHumiValue[0] = Public.UnsedLowerSensor2(humidityOff);
            foreach (var p in new[] { Logger("LogEt8TH"), Logger("LogEt8THE"), Logger("LogET1"), humidityOff })
            {
                // The parameters are serialized before the page opens, so the comparison catches
                // any field the page changes or loses on the round trip.
                string loaded = JsonConvert.SerializeObject(p);
                var page = Open(p);
                using (var dialogs = new Dialogs(DialogResult.Yes))
                {
                    var raised = Save(page, dialogs);

                    // The only message is the question asked before saving, which is answered yes.
                    Assert.Equal(new[] { T._("保存参数将清空已记录数据，是否继续？") }, dialogs.Texts);
                    Assert.Equal(loaded, JsonConvert.SerializeObject(raised));
                }
                }

            var upperOff = Logger("LogEt8TH");
            upperOff.UpperLimitHumiValue[0] = Public.UnsedUpperSensor2(upperOff);
            // When only the upper humidity limit is marked unused, its text box shows empty.
            Assert.Equal(string.Empty, Field<TextBox>(Open(upperOff), "txtHumiAlarmValueH1").Text);
        }

        [Fact]
        public void SavingAChangedPageRaisesTheNewValues()
        {
            var page = Open(Logger("LogEt8TH"));
            Field<IntervalHMS>(page, "intervalHMS1").Value = 300;
            // H3 becomes enabled only once H2 is checked.
            Assert.False(Field<CheckBox>(page, "chkTempAlarmH3").Enabled);
            Field<CheckBox>(page, "chkTempAlarmH2").Checked = true;
            Assert.True(Field<CheckBox>(page, "chkTempAlarmH3").Enabled);
            Field<TextBox>(page, "txtTempAlarmValueH2").Text = "35.5";
            Field<AlarmDelayBoxHms>(page, "adbTempAlarmDelayH2").Value = 120;
            Field<LabelComboBox>(page, "lcbxTimeZone").Text = "UTC-03:30";
            using (var dialogs = new Dialogs(DialogResult.Yes))
            {
                var raised = Save(page, dialogs);

                Assert.Equal(300, raised.IntervalValue);
                // H3 stays off, so its limit is the unused marker of the raised set.
                Assert.Equal(new[] { 30f, 35.5f, Public.UnsedUpperSensor1(raised) }, raised.UpperLimitTempValue);
                // 120 s is stored as 12 tens of seconds. H1 keeps its 3, and the unused H3 keeps
                // 0.
                Assert.Equal(new[] { 3, 12, 0 }, raised.AlarmDelayUpperTempValue);
                Assert.Equal("UTC-03:30", raised.TimeZoneDesc);
            }
        }

        /// <summary>
        /// Each rule family: the input, the message it shows; nothing is raised.
        /// </summary>
        [Fact]
        public void RejectedInputShowsItsMessageAndRaisesNothing()
        {
            // Each pair is an edit and the message it must cause. H2 at 30.4 is only 0.4 above H1
            // at 30, and L2 at 1.8 is only 0.2 below L1 at 2. L1 at 31 is above H1 at 30, and the
            // password is one character short of six.
            var cases = new (Action<BaseOld> change, string message)[]
            {
                (pg => Field<LabelTextBoxSerial>(pg, "lboxSerialId").Value = "AB123", T._("序列号格式错误")),
                (pg => { Field<CheckBox>(pg, "chkPassword").Checked = true; Field<TextBox>(pg, "txtPassword").Text = "12345"; }, T._("密码长度至少 {0} 位", 6)),
                (pg => { Field<LabelComboBox>(pg, "lcbxStartMode").SelectedIndex = 2; Field<DateTimePicker>(pg, "dtpTimingStart").Value = DateTime.Now.AddDays(-1); },
                    T._("启动时间必须晚于当前时间一分钟")),
                (pg => Field<IntervalHMS>(pg, "intervalHMS1").Value = 5, T._("记录间隔错误") + "0 * 10s"),
                (pg => Field<TextBox>(pg, "txtTempAlarmValueH1").Text = "", T._("报警值不可为空")),
                (pg => { Field<CheckBox>(pg, "chkTempAlarmH2").Checked = true; Field<TextBox>(pg, "txtTempAlarmValueH2").Text = "30.4"; }, T._("报警值H2必须比H1高0.5度")),
                (pg => { Field<CheckBox>(pg, "chkTempAlarmL2").Checked = true; Field<TextBox>(pg, "txtTempAlarmValueL2").Text = "1.8"; }, T._("报警值L1必须比L2高0.5度")),
                (pg => Field<TextBox>(pg, "txtTempAlarmValueL1").Text = "31", T._("报警上限必须高于报警下限")),
            };
            foreach (var c in cases)
            {
                // A fresh page for each case keeps an earlier edit from setting off a different
                // rule.
                var page = Open(Logger("LogEt8TH"));
                c.change(page);
                using (var dialogs = new Dialogs(DialogResult.Yes))
                {
                    Assert.Null(Save(page, dialogs));
                    // Only the last message is checked, because that is the refusal this rule
                    // shows.
                    Assert.Equal(c.message, dialogs.Texts[dialogs.Texts.Count - 1]);
                }
                }
        }

        [Fact]
        public void StartDelayIsHeldToTheModelsLimit()
        {
            var page = Open(Logger("LogEt8TH"));
            var delay = Field<DateTimePicker>(page, "dtpStartDelay");
            // With start mode index 1, a 13-hour delay is held to 12 hours for this model.
            Field<LabelComboBox>(page, "lcbxStartMode").SelectedIndex = 1;

            delay.Value = Public.GetDateTimeBySeconds(13 * 3600);

            Assert.Equal(Public.GetDateTimeBySeconds(12 * 3600), delay.Value);
        }

        [Fact]
        public void ExportedTemplateImportsBackIntoThePage()
        {
            // The temp file has a fixed name and is deleted first, so a file left by an earlier
            // run cannot pass the export check. File.Delete does nothing when the file is absent.
            string file = Path.Combine(Path.GetTempPath(), "settings-test.ecfg");
            File.Delete(file);
            var page = Open(Logger("LogEt8TH"));
            Field<AlarmDelayBoxHms>(page, "adbTempAlarmDelayH1").Value = 90;
            // Dialogs answers with OK and supplies this path for the file dialogs.
            using (var dialogs = new Dialogs(DialogResult.OK, file))
            {
                Field<Button>(page, "btnExport").PerformClick();
                Assert.Equal(new[] { T._("导出成功") }, dialogs.Texts);
            }
            // These values change after the export, so the import below has to restore them.
            Field<IntervalHMS>(page, "intervalHMS1").Value = 60;
            Field<TextBox>(page, "txtTempAlarmValueH1").Text = "25";
            Field<AlarmDelayBoxHms>(page, "adbTempAlarmDelayH1").Value = 0;
            Field<LabelTextBox>(page, "lboxTravelDesc").Value = "changed";

            using (var dialogs = new Dialogs(DialogResult.OK, file))
            {
                Field<Button>(page, "button1").PerformClick();
                Assert.Equal(new[] { T._("导入模板成功") }, dialogs.Texts);
            }

            // The import brings back the exported values, including the H1 delay of 90 and the
            // trip description.
            Assert.Equal(600, Field<IntervalHMS>(page, "intervalHMS1").Value);
            Assert.Equal("30", Field<TextBox>(page, "txtTempAlarmValueH1").Text);
            Assert.Equal(90, Field<AlarmDelayBoxHms>(page, "adbTempAlarmDelayH1").Value);
            Assert.Equal("Trip one", Field<LabelTextBox>(page, "lboxTravelDesc").Value);
            // Decoding the file and encrypting the result again gives the file's own text, so the
            // export and the decode match each other.
            Assert.Equal(File.ReadAllText(file).Trim(), new ParameterTemplate().TextEncrypt(new ParameterTemplate().CreateXML(page.decodeEcfg(file)), "ecfg"));

            // A file that is not a template fails to import and leaves the page as it was.
            File.WriteAllText(file, "not a template");
            using (var dialogs = new Dialogs(DialogResult.OK, file))
            {
                Field<Button>(page, "button1").PerformClick();
                Assert.Equal(new[] { T._("导入模板失败") }, dialogs.Texts);
            }
            Assert.Equal("30", Field<TextBox>(page, "txtTempAlarmValueH1").Text);
        }
    }
}
