using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using LanroVel.Consts;
using Message = LanroVel.Utils.Message;

namespace LanroVel.Models
{
    /// <summary>
    /// The full settings of a USB logger. Each option is a value, its description, the list of
    /// its descriptions and whether the model offers it; the Set... methods take the displayed
    /// text of an option.
    /// </summary>
    [Serializable]
    public class USBParameters : Parameters
    {
        private static readonly string[] PdfLanguages = { "中文", "English" };
        private static readonly string[] AlarmTypes = { "单次报警", "累计报警" };
        private static readonly string[] ToneIntervals = { "10S", "30S", "60S" };
        private static readonly string[] DisplayTimes = { "15S", "30S", "60S", "120S" };
        private static readonly string[] DeviceStates = { "生产测试", "无校准证书或未配置", "待机", "记录中", "已停止" };
        public const int STATE_STOPPED = 4;

        /// <summary>
        /// Zone offsets in minutes from UTC.
        /// </summary>
        private static readonly int[] ZoneMinutes =
        {
            -720, -660, -600, -570, -540, -480, -420, -360, -300, -240, -210, -180, -120, -60, 0,
            60, 120, 180, 210, 240, 270, 300, 330, 345, 360, 390, 420, 480, 525, 540, 570, 600, 630,
            660, 720, 765, 780, 840
        };

        public USBParameters()
        {
        }

        /// <summary>
        /// The settings of a logger of a model from the model table, with every option the model
        /// offers available.
        /// </summary>
        public USBParameters(UsbModel model)
        {
            ModelDesc = model.Desc;
            ModelValue = model.Value;
            DevicerCapacityMax = DeviceCapacityActual = model.Capacity;
            DeviceProtocolMode = model.Protocol;
            Sensor2AlarmAviable = model.Sensors.Contains("H");
            IlluminationAviable = model.Sensors.Contains("L");
            SensorNumberValue = Sensor2AlarmAviable ? 0 : 1;
            SensorSetAvailable = model.Probe == "IE";
            SensorTypeValue = model.Probe == "E" ? 1 : 0;
            Func<string, bool> has = model.Options.Contains;
            PasswordAllowAvailable = has("Password");
            CsvAllowAvilable = has("Csv");
            PdfLanguageAvailable = has("PdfLanguage");
            AllowCycleAvailable = has("AllowCycle");
            RepeatedlyStartAvaiable = has("Repeatedly");
            TimingStopAvailable = has("TimingStop");
            DeviceNameSetAvailable = has("DeviceName");
            KeyToneAllowAvailable = has("KeyTone");
            AlarmToneAllowAvailable = has("AlarmTone");
            AlarmToneInervalAvailable = has("AlarmToneInterval");
            IntervalShortenedAvailable = has("IntervalShortened");
            DispalyTimeAvailable = has("DisplayTime");
            LightAvailable = has("Light");
            MarkFuncAvailable = has("MarkFunc");
            RegulateHAvailable = has("RegulateH");
            LEDFlashingAvailable = has("LEDFlashing");
            ScreenRefreshRateAvailable = has("ScreenRefreshRate");
            RepeatAlarmAvailable = has("RepeatAlarm");
        }

        #region 设备
        /// <summary>
        /// Marks settings read from a template file rather than from a logger.
        /// </summary>
        public bool Template { get; set; }

        public int FirmwareVersionValue { get; set; }
        public int DeviceWorkMode { get; set; } = 1;
        public int DevicerCapacityMax { get; set; }
        public int DeviceCapacityActual { get; set; }
        public int BatteryValue { get; set; }

        /// <summary>
        /// The logger's clock.
        /// </summary>
        public DateTime DeviceTime { get; set; } = DateTime.Now;

        public int DeviceStateValue { get; set; }
        public string DeviceStateDesc { get { return Desc(DeviceStates, DeviceStateValue); } }

        public bool DeviceNameSetAvailable { get; set; }
        public bool SensorSetAvailable { get; set; }

        public void SetSensorType(string text)
        {
            Set(SensorTypes, text, v => SensorTypeValue = v);
        }

        /// <summary>
        /// 0 °C, 1 °F.
        /// </summary>
        public int SensorTempUnitVAL { get; set; }

        public void SetTempUnit(string text)
        {
            SensorTempUnitVAL = text == "°F" ? 1 : 0;
        }

        /// <summary>
        /// Takes a serial number without dashes: ten letters or digits. Returns false, and keeps
        /// the old number, for any other text.
        /// </summary>
        public bool SetSerialNum(string text)
        {
            if (!Regex.IsMatch(text ?? string.Empty, "^[0-9A-Za-z]{10}$")) return false;
            SerialNum = text;
            return true;
        }

        public float RegulateTValue { get; set; }
        public float RegulateHValue { get; set; }
        public bool RegulateHAvailable { get; set; }
        #endregion

        #region 记录
        /// <summary>
        /// 1: a fixed interval; 0: a cycle of IntervalDay days (templates).
        /// </summary>
        public int IntervalType { get; set; } = 1;
        public int IntervalDay { get; set; }

        public void SetStartMode(string text)
        {
            Set(StartModes, text, v => StartModelValue = v);
        }

        /// <summary>
        /// The timed start in the logger's time zone.
        /// </summary>
        public DateTime TimingStart { get; set; } = DateTime.Now;

        /// <summary>
        /// The timed start in UTC.
        /// </summary>
        public DateTime TimingStartUniversal
        {
            get { return TimingStart.AddMinutes(-ZoneValue(TimeZoneHour, TimeZoneMintue)); }
        }

        /// <summary>
        /// The largest start delay in steps of 10 seconds (12 hours); 0 means no limit.
        /// </summary>
        public int DelayTimeMaxValue { get; set; } = 4320;
        public string DelayTimeMaxValueDSC { get { return (DelayTimeMaxValue / 360).ToString(); } }

        public bool IsCheckDelayTime()
        {
            return DelayTimeMaxValue > 0;
        }

        public bool TimingStopAvailable { get; set; }
        public int PauseAllowValue { get; set; }

        public void SetPauseAllow(string text)
        {
            Set(EnableDisable, text, v => PauseAllowValue = v);
        }

        public void SetStopByButton(bool allowed)
        {
            StopModeSetByButtonValue = allowed ? 1 : 0;
        }

        public bool RepeatedlyStartAvaiable { get; set; }

        public void SetRepeatedlyStart(string text)
        {
            Set(EnableDisable, text, v => RepeatedlyStartValue = v);
        }

        public void SetAllowCycle(string text)
        {
            Set(EnableDisable, text, v => AllowCycleValue = v);
        }
        #endregion

        #region 时区
        public List<string> TimeZoneCollection
        {
            get { return ZoneMinutes.Select(ZoneDesc).ToList(); }
        }

        /// <summary>
        /// The zone's offset in minutes from a text such as "UTC+05:30" or "UTC-03:30".
        /// </summary>
        private static int ParseZone(string text)
        {
            Match m = Regex.Match(text ?? string.Empty, @"UTC([+-])(\d\d):(\d\d)");
            if (!m.Success) return 0;
            int minutes = int.Parse(m.Groups[2].Value) * 60 + int.Parse(m.Groups[3].Value);
            return m.Groups[1].Value == "-" ? -minutes : minutes;
        }

        public int timeZoneSectionHour(string text)
        {
            return ParseZone(text) / 60;
        }

        public int timeZoneSectionMin(string text)
        {
            return Math.Abs(ParseZone(text) % 60);
        }

        /// <summary>
        /// Type 0: the offset in minutes of a zone text; any other type: the text of an offset.
        /// </summary>
        public string GetTimeZoneValueOrDSC(int type, string s)
        {
            return type == 0 ? ParseZone(s).ToString() : ZoneDesc(Convert.ToInt32(s));
        }

        /// <summary>
        /// A UTC time as the local time of a zone given in minutes from UTC.
        /// </summary>
        public void UTCToLocalTime(int zoneMinutes, DateTime utc, out DateTime local)
        {
            local = utc.AddMinutes(zoneMinutes);
        }
        #endregion

        #region 选项
        public int PasswordAllowValue { get; set; }
        public bool PasswordAllowAvailable { get; set; }
        public string Password { get; set; } = string.Empty;

        public int CsvAllowValue { get; set; }
        public bool CsvAllowAvilable { get; set; }

        public bool PdfLanguageAvailable { get; set; }
        public List<string> PdfLanguageCollection { get { return Texts(PdfLanguages); } }
        public int PdfLanguageValue { get; set; }
        public string PdfLanguageDesc { get { return Desc(PdfLanguages, PdfLanguageValue); } }

        public void SetPdfLanguage(string text)
        {
            Set(PdfLanguages, text, v => PdfLanguageValue = v);
        }

        public int TemporaryPdfValue { get; set; }
        public string TemporaryPdfDesc { get { return Desc(EnableDisable, TemporaryPdfValue); } }

        public void SetTemporaryPdf(string text)
        {
            Set(EnableDisable, text, v => TemporaryPdfValue = v);
        }

        public int IlluminationValue { get; set; }
        public string IlluminationDesc { get { return Desc(EnableDisable, IlluminationValue); } }

        public void SetIllumination(string text)
        {
            Set(EnableDisable, text, v => IlluminationValue = v);
        }

        public void SetKeyToneAllow(string text)
        {
            Set(EnableDisable, text, v => KeyToneAllowValue = v);
        }

        public void SetAlarmToneAllow(string text)
        {
            Set(EnableDisable, text, v => AlarmToneAllowValue = v);
        }

        public bool AlarmToneInervalAvailable { get; set; }
        public List<string> AlarmToneInervalCollection { get { return Texts(ToneIntervals); } }
        public int AlarmToneInervalValue { get; set; }
        public string AlarmToneInervalDesc { get { return Desc(ToneIntervals, AlarmToneInervalValue); } }

        public void SetAlarmToneInerval(string text)
        {
            Set(ToneIntervals, text, v => AlarmToneInervalValue = v);
        }

        public void SetIntervalShortened(string text)
        {
            Set(IntervalShortenings, text, v => IntervalShortenedValue = v);
        }

        public bool DispalyTimeAvailable { get; set; }
        public List<string> DisplayTimeCollection { get { return Texts(DisplayTimes); } }
        public int DisplayTimeValue { get; set; }
        public string DisplayTimeDesc { get { return Desc(DisplayTimes, DisplayTimeValue); } }

        public void SetDisplayTime(string text)
        {
            Set(DisplayTimes, text, v => DisplayTimeValue = v);
        }

        public bool LightAvailable { get; set; }
        public int LightValue { get; set; }
        public string LightDesc { get { return Desc(EnableDisable, LightValue); } }

        public void SetLight(string text)
        {
            Set(EnableDisable, text, v => LightValue = v);
        }

        public bool MarkFuncAvailable { get; set; }
        public int MarkFuncValue { get; set; }
        public string MarkFuncDesc { get { return Desc(EnableDisable, MarkFuncValue); } }

        public void SetMarkFuncValue(string text)
        {
            Set(EnableDisable, text, v => MarkFuncValue = v);
        }

        public bool LEDFlashingAvailable { get; set; }
        public int LEDFlashingValue { get; set; }
        public bool ScreenRefreshRateAvailable { get; set; }
        public int ScreenRefreshRateValue { get; set; }
        public bool RepeatAlarmAvailable { get; set; }
        public int RepeatAlarmValue { get; set; }

        /// <summary>
        /// Minutes between repeated alarms.
        /// </summary>
        public int RepeatAlarmTimeValue { get; set; }
        #endregion

        #region 报警
        /// <summary>
        /// The alarm modes the model offers (0 none, 1 single, 2 multiple).
        /// </summary>
        public List<int> AlarmModeTempCollection { get; set; } = new List<int> { 0, 1, 2 };

        /// <summary>
        /// With protocol 2 or 4 every alarm delay may be up to 24 hours.
        /// </summary>
        public bool IsAlarmDelay24H { get { return DeviceProtocolMode == 2 || DeviceProtocolMode == 4; } }

        public List<string> AlarmTypeDescCollection { get { return Texts(AlarmTypes); } }

        public int[] AlarmTypeUpperTempValue { get; set; } = new int[3];
        public int[] AlarmTypeLowerTempValue { get; set; } = new int[2];
        public int[] AlarmTypeUpperHumiValue { get; set; } = new int[1];
        public int[] AlarmTypeLowerHumiValue { get; set; } = new int[1];
        public string[] AlarmTypeUpperTempDesc { get { return AlarmTypeDesc(AlarmTypeUpperTempValue); } }
        public string[] AlarmTypeLowerTempDesc { get { return AlarmTypeDesc(AlarmTypeLowerTempValue); } }
        public string[] AlarmTypeUpperHumiDesc { get { return AlarmTypeDesc(AlarmTypeUpperHumiValue); } }
        public string[] AlarmTypeLowerHumiDesc { get { return AlarmTypeDesc(AlarmTypeLowerHumiValue); } }

        /// <summary>
        /// Alarm delays in steps of 10 seconds, as the logger stores them; the delay boxes show
        /// seconds.
        /// </summary>
        public int[] AlarmDelayUpperTempValue { get; set; } = new int[3];
        public int[] AlarmDelayLowerTempValue { get; set; } = new int[2];
        public int[] AlarmDelayUpperHumiValue { get; set; } = new int[1];
        public int[] AlarmDelayLowerHumiValue { get; set; } = new int[1];

        /// <summary>
        /// Which alarm slots are switched on (1) in a template.
        /// </summary>
        public int[] TempAlarmUpperSelectState { get; set; } = new int[3];
        public int[] TempAlarmLowerSelectState { get; set; } = new int[2];
        public int[] HumiAlarmUpperSelectState { get; set; } = new int[1];
        public int[] HumiAlarmLowerSelectState { get; set; } = new int[1];

        private string[] AlarmTypeDesc(int[] values)
        {
            return values.Select(v => Desc(AlarmTypes, v)).ToArray();
        }

        public void SetAlarmType(int[] types, int index, string text)
        {
            Set(AlarmTypes, text, v => types[index] = v);
        }

        /// <summary>
        /// Checks the n1 upper and n2 lower temperature limits in use: every upper limit above
        /// every lower one, the upper ones rising and the lower ones falling. Shows the message of
        /// the first rule broken.
        /// </summary>
        public bool AlarmLegitimacyTemp(float[] upper, float[] lower, int n1, int n2)
        {
            for (int i = 1; i < n1; i++)
            {
                if (upper[i] <= upper[i - 1])
                {
                    Message.ShowInfo(T._("高温报警值必须逐级升高"));
                    return false;
                }
            }
            for (int i = 1; i < n2; i++)
            {
                if (lower[i] >= lower[i - 1])
                {
                    Message.ShowInfo(T._("低温报警值必须逐级降低"));
                    return false;
                }
            }
            if (n1 > 0 && n2 > 0 && upper[0] <= lower[0])
            {
                Message.ShowInfo(T._("报警上限必须高于报警下限"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the humidity limits: both within 0-100 %RH and the upper above the lower.
        /// </summary>
        public bool AlarmLegitimacyHumi(float upper, float lower)
        {
            if (upper < 0 || upper > 100 || lower < 0 || lower > 100)
            {
                Message.ShowInfo(T._("湿度报警值必须在 0 到 100 之间"));
                return false;
            }
            if (upper <= lower)
            {
                Message.ShowInfo(T._("报警上限必须高于报警下限"));
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Sets an option to the value of a displayed text; an unknown text changes nothing.
        /// </summary>
        private static void Set(string[] keys, string text, Action<int> set)
        {
            int v = IndexOf(keys, text);
            if (v >= 0) set(v);
        }
    }
}
