using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using LanroVel.Consts;
using LanroVel.Models;
using Newtonsoft.Json.Linq;
using Stubs;

namespace LanroVel.Devices.Usb
{
    /// <summary>
    /// The protocol side of one USB device type: finds the attached loggers of that type, reads a
    /// logger's settings into RcItem and writes them back, stops it, and transfers its records and
    /// firmware on a worker thread. A command ends with Flag (done) or Error, and Message.
    /// </summary>
    public class UsbCommand
    {
        /// <summary>
        /// The settings a logger keeps, by their names in USBParameters.
        /// </summary>
        private static readonly string[] Settings =
        {
            "DeviceName", "TravelNum", "TravelDesc", "IntervalValue", "DeviceCapacityActual", "DelayTimeValue", "StartModelValue",
            "TimingStart", "TimeZoneHour", "TimeZoneMintue", "StopModeSetByButtonValue", "StopModeSetBySoftwareValue", "TimingStop",
            "PauseAllowValue", "RepeatedlyStartValue", "AllowCycleValue", "PasswordAllowValue", "Password", "CsvAllowValue",
            "TemporaryPdfValue", "PdfLanguageValue", "IlluminationValue", "SensorTypeValue", "SensorTempUnitVAL", "RegulateTValue",
            "RegulateHValue", "KeyToneAllowValue", "AlarmToneAllowValue", "AlarmToneInervalValue", "IntervalShortenedValue",
            "DisplayTimeValue", "LightValue", "MarkFuncValue", "LEDFlashingValue", "ScreenRefreshRateValue", "RepeatAlarmValue",
            "RepeatAlarmTimeValue", "AlarmModeTempValue", "UpperLimitTempValue", "LowerLimitTempValue", "UpperLimitHumiValue",
            "LowerLimitHumiValue", "AlarmTypeUpperTempValue", "AlarmTypeLowerTempValue", "AlarmTypeUpperHumiValue",
            "AlarmTypeLowerHumiValue", "AlarmDelayUpperTempValue", "AlarmDelayLowerTempValue", "AlarmDelayUpperHumiValue",
            "AlarmDelayLowerHumiValue",
        };

        /// <summary>
        /// What a logger reports and the program does not write.
        /// </summary>
        private static readonly string[] Facts = { "BatteryValue", "FirmwareVersionValue", "DeviceWorkMode" };

        /// <summary>
        /// The logger states, in the order of USBParameters.DeviceStateValue.
        /// </summary>
        private static readonly List<string> States = new List<string> { "production", "uncalibrated", "standby", "recording", "stopped" };

        private const int RECORD_BLOCK = 100;
        private const int FIRMWARE_BLOCK = 256;
        private const int BLOCK_TIME = 20;

        private readonly string deviceType;
        private string file;

        public USBParameters RcItem;
        public bool Flag;
        public bool Error;
        public string Message = string.Empty;

        /// <summary>
        /// The logger's answer to the last settings write: 0 taken, 2 a timed start earlier than
        /// its clock.
        /// </summary>
        public int setParResult;

        public bool cancelDownload;
        public bool cancelFirmwareUpdate;
        public Dictionary<string, int> TransmissionProgress = new Dictionary<string, int> { { "CurrentNumber", 0 }, { "TotalNumber", 0 } };
        public Dictionary<string, int> FirmwareUpdateProgress = new Dictionary<string, int> { { "CurrentNumber", 0 }, { "TotalNumber", 0 } };

        public UsbCommand(string deviceType)
        {
            this.deviceType = deviceType;
        }

        private List<string> Loggers()
        {
            return UsbLogger.Attached().Where(f => USB.GetModel(UsbLogger.ModelOf(f))?.Device == deviceType).ToList();
        }

        /// <summary>
        /// True when a logger of this type is attached; the first one is the one the commands go to.
        /// </summary>
        public bool GetConnection()
        {
            List<string> loggers = Loggers();
            if (file == null || !loggers.Contains(file)) file = loggers.FirstOrDefault();
            return file != null;
        }

        public int GetDeviceCount()
        {
            return Loggers().Count;
        }

        /// <summary>
        /// -1 once the logger is gone.
        /// </summary>
        public int MonitorInsertOrOut()
        {
            return file != null && File.Exists(file) ? 1 : -1;
        }

        public void CloseDevice()
        {
            file = null;
        }

        private void Begin()
        {
            Flag = false;
            Error = false;
            Message = string.Empty;
        }

        /// <summary>
        /// Reads the logger's settings into a new RcItem of its model.
        /// </summary>
        public void GetParameter()
        {
            Begin();
            try
            {
                UsbLogger logger = UsbLogger.Open(file);
                var p = new USBParameters(USB.GetModel(logger.Model)) { SerialNum = logger.Serial, DeviceStateValue = States.IndexOf(logger.State) };
                foreach (string name in Settings.Concat(Facts))
                {
                    JToken value = logger.Settings[name];
                    var property = typeof(USBParameters).GetProperty(name);
                    if (value != null) property.SetValue(p, value.ToObject(property.PropertyType));
                }
                DateTime clock;
                p.UTCToLocalTime(Convert.ToInt32(p.GetTimeZoneValueOrDSC(0, p.TimeZoneDesc)), logger.Clock, out clock);
                p.DeviceTime = clock;
                RcItem = p;
                Flag = true;
            }
            catch (Exception)
            {
                Error = true;
            }
        }

        /// <summary>
        /// Writes the settings; the logger refuses a timed start earlier than its clock
        /// (setParResult 2).
        /// </summary>
        public void SetParameter(USBParameters p)
        {
            Begin();
            setParResult = 0;
            try
            {
                UsbLogger logger = UsbLogger.Open(file);
                var settings = new JObject();
                foreach (string name in Settings)
                {
                    settings[name] = JToken.FromObject(typeof(USBParameters).GetProperty(name).GetValue(p));
                }
                foreach (string name in Facts)
                {
                    settings[name] = logger.Settings[name];
                }
                logger.Serial = p.SerialNum;
                setParResult = logger.WriteSettings(settings);
                Flag = setParResult == 0;
                Error = !Flag;
            }
            catch (Exception)
            {
                Error = true;
            }
        }

        public void StopDeviceWork(USBParameters p)
        {
            Begin();
            try
            {
                UsbLogger.Open(file).StopRecording();
                Flag = true;
            }
            catch (Exception)
            {
                Error = true;
            }
        }

        /// <summary>
        /// Transfers the records (with the shadow records before them when asked) in blocks into
        /// p.RecordDT and computes p's statistics; an empty logger ends with the message
        /// "no record".
        /// </summary>
        public void GetRecord(USBParameters p, bool shadow)
        {
            Begin();
            UsbLogger logger;
            try
            {
                logger = UsbLogger.Open(file);
            }
            catch (Exception)
            {
                Error = true;
                return;
            }
            List<LoggerRecord> source = (shadow ? logger.ShadowRecords.Concat(logger.Records) : logger.Records).ToList();
            TransmissionProgress["CurrentNumber"] = 0;
            TransmissionProgress["TotalNumber"] = source.Count;
            if (source.Count == 0)
            {
                Message = "no record";
                Error = true;
                return;
            }
            new Thread(() =>
            {
                var records = new List<Record>();
                for (int i = 0; i < source.Count; i += RECORD_BLOCK)
                {
                    if (cancelDownload) return;
                    records.AddRange(source.Skip(i).Take(RECORD_BLOCK).Select(r => new Record
                    {
                        Time = r.Time, Temp = r.Temp, Hum = r.Hum, Mark = r.Mark, Pause = r.Pause, Stop = r.Stop, Illumination = r.Illumination,
                    }));
                    TransmissionProgress["CurrentNumber"] = records.Count;
                    Thread.Sleep(BLOCK_TIME);
                }
                p.AddRecords(records);
                p.DeviceStatusStopped = logger.State == "stopped";
                p.DataName = p.SerialNum + " " + DateTime.Now.ToString(Default.DateTimeFormat);
                p.CalculateParameters();
                Flag = true;
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Sends a firmware image in blocks; an empty image, or a logger pulled out before the
        /// end, ends with the message "update firmware fail".
        /// </summary>
        public void FirmwareUpdate(USBParameters p, byte[] image)
        {
            Begin();
            cancelFirmwareUpdate = false;
            FirmwareUpdateProgress["CurrentNumber"] = 0;
            FirmwareUpdateProgress["TotalNumber"] = (image.Length + FIRMWARE_BLOCK - 1) / FIRMWARE_BLOCK;
            string target = file;
            new Thread(() =>
            {
                for (int block = 0; block < FirmwareUpdateProgress["TotalNumber"]; block++)
                {
                    if (cancelFirmwareUpdate) return;
                    FirmwareUpdateProgress["CurrentNumber"] = block + 1;
                    Thread.Sleep(BLOCK_TIME);
                }
                try
                {
                    if (image.Length == 0) throw new InvalidDataException();
                    UsbLogger.Open(target).WriteFirmware(image);
                    Flag = true;
                }
                catch (Exception)
                {
                    Message = "update firmware fail";
                    Error = true;
                }
            }) { IsBackground = true }.Start();
        }
    }
}
