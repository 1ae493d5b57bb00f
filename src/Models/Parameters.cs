using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using LanroVel.Consts;

namespace LanroVel.Models
{
    /// <summary>
    /// One dataset: the logger's settings as they were when its records were read, the records
    /// (RecordDT) and the statistics computed from them. Each option is kept as a value, and its
    /// description is read from the option's list in the current language.
    /// </summary>
    [Serializable]
    public class Parameters
    {
        /// <summary>
        /// dH/R of the mean kinetic temperature, in kelvin.
        /// </summary>
        private const double MKT_DH_R = 10000;

        public Parameters()
        {
            RecordDT = new DataTable("Records");
            RecordDT.Columns.Add("Id", typeof(int));
            RecordDT.Columns.Add("Time", typeof(DateTime));
            RecordDT.Columns.Add("Value1", typeof(float));
            RecordDT.Columns.Add("Value2", typeof(float));
            RecordDT.Columns.Add("Value3", typeof(float));
            RecordDT.Columns.Add("Value4", typeof(float));
            RecordDT.Columns.Add("num", typeof(int));
            RecordDT.Columns.Add("Mark", typeof(bool));
            RecordDT.Columns.Add("Pause", typeof(bool));
            RecordDT.Columns.Add("Stop", typeof(bool));
            RecordDT.Columns.Add("Illumination", typeof(string));
            RecordDT.Columns.Add("Vibration", typeof(string));
        }

        #region 数据集
        /// <summary>
        /// The name of the dataset, shown as its column header.
        /// </summary>
        public string DataName { get; set; }

        public DataTable RecordDT { get; set; }

        /// <summary>
        /// True for a dataset opened from the program's data file; its signatures and log come
        /// from the file.
        /// </summary>
        public bool EltType { get; set; }

        public List<SignInfo> Signs { get; set; } = new List<SignInfo>();

        public List<UserLog> Logs { get; set; } = new List<UserLog>();

        /// <summary>
        /// True when the logger had stopped recording when its records were read.
        /// </summary>
        public bool DeviceStatusStopped { get; set; }
        #endregion

        #region 设备
        public string ModelDesc { get; set; } = string.Empty;
        public int ModelValue { get; set; }
        public string SerialNum { get; set; } = string.Empty;
        public string DeviceName { get; set; } = string.Empty;
        public string TravelNum { get; set; } = string.Empty;
        public string TravelDesc { get; set; } = string.Empty;

        /// <summary>
        /// 0 and 3: both sensors; 1: sensor 1 (temperature) only; 2: sensor 2 (humidity) only.
        /// </summary>
        public int SensorNumberValue { get; set; } = 1;

        /// <summary>
        /// 0 is the first protocol, which has start mode, stop mode, time zone and multiple starts.
        /// </summary>
        public int DeviceProtocolMode { get; set; }

        public bool Sensor2AlarmAviable { get; set; }
        public bool IlluminationAviable { get; set; }

        protected static readonly string[] SensorTypes = { "内置", "外置" };
        public List<string> SensorTypeTempCollection { get { return Texts(SensorTypes); } }
        public int SensorTypeValue { get; set; }
        public string SensorTypeTempDesc { get { return Desc(SensorTypes, SensorTypeValue); } }
        #endregion

        #region 记录设置
        /// <summary>
        /// Recording interval in seconds.
        /// </summary>
        public int IntervalValue { get; set; }
        public string IntervalDesc { get { return TimeSpan.FromSeconds(IntervalValue).ToString(@"hh\:mm\:ss"); } }

        /// <summary>
        /// Start delay in steps of 10 seconds.
        /// </summary>
        public int DelayTimeValue { get; set; }
        public string DelayTimeDSC { get { return TimeSpan.FromSeconds(DelayTimeValue * 10).ToString(@"hh\:mm"); } }

        protected static readonly string[] StartModes = { "立即启动", "按键启动", "定时启动" };
        public List<string> StartModelCollection { get { return Texts(StartModes); } }
        /// <summary>
        /// 0: immediately, 1: by key (with the delay), 2: at TimingStart.
        /// </summary>
        public int StartModelValue { get; set; }
        public string StartModelDesc { get { return Desc(StartModes, StartModelValue); } }

        public int StopModeSetByButtonValue { get; set; }
        public int StopModeSetBySoftwareValue { get; set; } = 1;
        public TimingStopItem TimingStop { get; set; } = TimingStopItem.Default();
        public string StopModeSetDesc
        {
            get
            {
                var modes = new List<string>();
                if (StopModeSetByButtonValue == 1) modes.Add(T._("按键停止"));
                if (StopModeSetBySoftwareValue == 1) modes.Add(T._("软件停止"));
                if (TimingStop.Value > 0) modes.Add(T._("定时停止"));
                return string.Join(", ", modes);
            }
        }

        public int TimeZoneHour { get; set; }
        public int TimeZoneMintue { get; set; }
        /// <summary>
        /// The zone as "UTC+08:00"; a negative zone has a negative hour and a positive minute.
        /// </summary>
        public string TimeZoneDesc { get { return ZoneDesc(ZoneValue(TimeZoneHour, TimeZoneMintue)); } }

        /// <summary>
        /// A zone's offset in minutes from UTC.
        /// </summary>
        protected static int ZoneValue(int hour, int minute)
        {
            return hour * 60 + (hour < 0 ? -minute : minute);
        }

        protected static string ZoneDesc(int minutes)
        {
            int abs = Math.Abs(minutes);
            return "UTC" + (minutes < 0 ? "-" : "+") + (abs / 60).ToString("00") + ":" + (abs % 60).ToString("00");
        }

        protected static readonly string[] EnableDisable = { "禁止", "允许" };
        public List<string> EnableDisableCollection { get { return Texts(EnableDisable); } }

        public int RepeatedlyStartValue { get; set; }
        public string RepeatedlyStartDesc { get { return Desc(EnableDisable, RepeatedlyStartValue); } }

        /// <summary>
        /// 1: the logger records in a loop, overwriting its oldest records when full.
        /// </summary>
        public int AllowCycleValue { get; set; }
        public bool AllowCycleAvailable { get; set; }
        public string AllowCycleDesc { get { return Desc(EnableDisable, AllowCycleValue); } }
        public bool StroageModelAvailable { get { return AllowCycleAvailable; } }
        public string StroageModelDesc { get { return AllowCycleValue == 1 ? T._("循环存储") : T._("存满停止"); } }

        public bool KeyToneAllowAvailable { get; set; }
        public int KeyToneAllowValue { get; set; }
        public string KeyToneAllowDesc { get { return Desc(EnableDisable, KeyToneAllowValue); } }

        public bool AlarmToneAllowAvailable { get; set; }
        public List<string> AlarmToneAllowCollection { get { return EnableDisableCollection; } }
        public int AlarmToneAllowValue { get; set; }
        public string AlarmToneAllowDesc { get { return Desc(EnableDisable, AlarmToneAllowValue); } }

        public bool IntervalShortenedAvailable { get; set; }
        protected static readonly string[] IntervalShortenings = { "禁止", "1M", "2M", "3M", "4M", "5M" };
        public int IntervalShortenedValue { get; set; }
        public string IntervalShortenedDesc { get { return Desc(IntervalShortenings, IntervalShortenedValue); } }
        #endregion

        #region 报警
        private static readonly string[] AlarmModes = { "无报警", "单报警", "多重报警" };
        /// <summary>
        /// 0: no alarm, 1: single (H1 and L1), 2: multiple (H1-H3, L1-L2 and humidity).
        /// </summary>
        public int AlarmModeTempValue { get; set; }
        public string AlarmModeTempDesc { get { return Desc(AlarmModes, AlarmModeTempValue); } }

        /// <summary>
        /// Upper temperature limits H1, H2, H3; a slot holding Public.UnsedUpperSensor1 is off.
        /// </summary>
        public float[] UpperLimitTempValue { get; set; } = new float[3];
        /// <summary>
        /// Lower temperature limits L1, L2; a slot holding Public.UnsedLowerSensor1 is off.
        /// </summary>
        public float[] LowerLimitTempValue { get; set; } = new float[2];
        public float[] UpperLimitHumiValue { get; set; } = new float[1];
        public float[] LowerLimitHumiValue { get; set; } = new float[1];

        public string[] UpperLimitTempDSC { get { return LimitDesc(UpperLimitTempValue); } }
        public string[] LowerLimitTempDSC { get { return LimitDesc(LowerLimitTempValue); } }
        public string[] UpperLimitHumiDSC { get { return LimitDesc(UpperLimitHumiValue); } }
        public string[] LowerLimitHumiDSC { get { return LimitDesc(LowerLimitHumiValue); } }
        #endregion

        #region 统计
        public string MaxTemDSC { get; set; } = Default.NotApplicable;
        public string MinTemDSC { get; set; } = Default.NotApplicable;
        public string AverageTemDSC { get; set; } = Default.NotApplicable;
        public string MaxHumiDSC { get; set; } = Default.NotApplicable;
        public string MinHumiDSC { get; set; } = Default.NotApplicable;
        public string AverageHumiDSC { get; set; } = Default.NotApplicable;
        public string MKTDSC { get; set; } = Default.NotApplicable;
        public string FirstRecordTimeDSC { get; set; } = Default.NotApplicable;
        public string LastRecordTIimeDSC { get; set; } = Default.NotApplicable;
        public int RecordsNumberActual { get; set; }
        public string ElapsedTimeDesc { get; set; } = Default.NotApplicable;
        #endregion

        /// <summary>
        /// An option list in the current language.
        /// </summary>
        protected static List<string> Texts(string[] keys)
        {
            return keys.Select(k => T._(k)).ToList();
        }

        protected static string Desc(string[] keys, int value)
        {
            return value >= 0 && value < keys.Length ? T._(keys[value]) : string.Empty;
        }

        /// <summary>
        /// The value of a displayed option text, or -1.
        /// </summary>
        protected static int IndexOf(string[] keys, string text)
        {
            return Array.FindIndex(keys, k => T._(k) == text);
        }

        private string[] LimitDesc(float[] limits)
        {
            return limits.Select(v => v == Public.UnsedUpperSensor1(this) || v == Public.UnsedLowerSensor1(this)
                || v == Public.UnsedUpperSensor2(this) || v == Public.UnsedLowerSensor2(this)
                ? Default.NotApplicable : v.ToString(Default.OneDecimalPoint)).ToArray();
        }

        /// <summary>
        /// Appends records to RecordDT, numbered on from the rows already there.
        /// </summary>
        public void AddRecords(IEnumerable<Record> records)
        {
            foreach (Record r in records)
            {
                RecordDT.Rows.Add(RecordDT.Rows.Count + 1, r.Time, r.Temp, r.Hum, 0f, 0f, RecordDT.Rows.Count + 1,
                    r.Mark != 0, r.Pause != 0, r.Stop != 0, r.Illumination, r.Vibration);
            }
        }

        /// <summary>
        /// A copy of the dataset holding only the records that match a DataView row filter such
        /// as "Time >= '2020-01-01 08:00:00' AND Time <= '2020-01-01 18:00:00'".
        /// </summary>
        public Parameters Clone(string filter)
        {
            Parameters copy = (Parameters)MemberwiseClone();
            copy.RecordDT = RecordDT.Clone();
            foreach (DataRow row in RecordDT.Select(filter))
            {
                copy.RecordDT.ImportRow(row);
            }
            return copy;
        }

        /// <summary>
        /// The whole dataset as bytes, as the database and the program's data file keep it.
        /// </summary>
        public byte[] ToBytes()
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, this);
                return stream.ToArray();
            }
        }

        public static Parameters FromBytes(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                return (Parameters)new BinaryFormatter().Deserialize(stream);
            }
        }

        /// <summary>
        /// True when a record holds a measured value in the column: not paused, and not one of the
        /// special values (-1001 USB connected, -1002 low battery, Default.ErrorValueSoftware
        /// sensor fault).
        /// </summary>
        public static bool IsMeasured(DataRow row, string column)
        {
            if (row[column] == DBNull.Value || (row["Pause"] is bool && (bool)row["Pause"])) return false;
            float v = (float)row[column];
            return v != -1001f && v != -1002f && v != Default.ErrorValueSoftware;
        }

        /// <summary>
        /// Recomputes the statistics from RecordDT: max, min and average of each sensor and the
        /// mean kinetic temperature, skipping paused rows and the special values (-1001 USB
        /// connected, -1002 low battery, Default.ErrorValueSoftware sensor fault); first and last
        /// record time, record count and elapsed time over all rows.
        /// </summary>
        public void CalculateParameters()
        {
            var rows = RecordDT.Rows.Cast<DataRow>().ToList();
            var temps = rows.Where(r => IsMeasured(r, "Value1")).Select(r => (double)(float)r["Value1"]).ToList();
            var humis = rows.Where(r => IsMeasured(r, "Value2")).Select(r => (double)(float)r["Value2"]).ToList();

            MaxTemDSC = Format(temps, Enumerable.Max);
            MinTemDSC = Format(temps, Enumerable.Min);
            AverageTemDSC = Format(temps, Enumerable.Average);
            MaxHumiDSC = Format(humis, Enumerable.Max);
            MinHumiDSC = Format(humis, Enumerable.Min);
            AverageHumiDSC = Format(humis, Enumerable.Average);
            MKTDSC = Format(temps, t => MKT_DH_R / -Math.Log(t.Average(c => Math.Exp(-MKT_DH_R / (c + 273.15)))) - 273.15);

            RecordsNumberActual = rows.Count;
            if (rows.Count > 0)
            {
                DateTime first = (DateTime)rows[0]["Time"];
                DateTime last = (DateTime)rows[rows.Count - 1]["Time"];
                FirstRecordTimeDSC = first.ToString(Default.DateTimeFormat);
                LastRecordTIimeDSC = last.ToString(Default.DateTimeFormat);
                ElapsedTimeDesc = Public.TimeToString((long)(last - first).TotalSeconds, true);
            }
            else
            {
                FirstRecordTimeDSC = LastRecordTIimeDSC = ElapsedTimeDesc = Default.NotApplicable;
            }
        }

        private static string Format(List<double> values, Func<IEnumerable<double>, double> statistic)
        {
            return values.Count > 0 ? statistic(values).ToString(Default.OneDecimalPoint) : Default.NotApplicable;
        }
    }
}
