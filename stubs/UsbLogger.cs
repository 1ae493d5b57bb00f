// Stand-in for the USB temperature/humidity logger itself (a device, not to be had here). Each
// attached logger is one JSON file in a folder (the "LoggerFolder" setting of the program's
// .config, default "loggers" beside the program): a file present is a logger plugged in, a file
// removed is one pulled out. The file holds the model, serial number, state, clock (UTC), the
// settings by name and the records; the stand-in keeps what is written to it, clears its records
// when settings are written, refuses a timed start earlier than its clock, stops on request and
// takes a firmware image.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    /// <summary>
    /// One record as the logger keeps it.
    /// </summary>
    public class LoggerRecord
    {
        public DateTime Time { get; set; }
        public float Temp { get; set; }
        public float Hum { get; set; }
        public int Mark { get; set; }
        public int Pause { get; set; }
        public int Stop { get; set; }
        public string Illumination { get; set; }
    }

    public class UsbLogger
    {
        /// <summary>
        /// The answer to a settings write that asks for a timed start earlier than the clock.
        /// </summary>
        public const int START_IN_PAST = 2;

        private static readonly Dictionary<string, Tuple<DateTime, string>> models = new Dictionary<string, Tuple<DateTime, string>>();

        public static string Folder { get; set; } = Path.Combine(Path.GetDirectoryName(typeof(UsbLogger).Assembly.Location),
            ConfigurationManager.AppSettings["LoggerFolder"] ?? "loggers");

        private readonly string path;

        public string Model { get; set; }
        public string Serial { get; set; }

        /// <summary>
        /// production, uncalibrated, standby, recording or stopped.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// The clock in UTC when the file was written; it runs on from there.
        /// </summary>
        public DateTime Clock { get; set; }
        public JObject Settings { get; set; } = new JObject();
        public List<LoggerRecord> Records { get; set; } = new List<LoggerRecord>();
        public List<LoggerRecord> ShadowRecords { get; set; } = new List<LoggerRecord>();
        public string Firmware { get; set; }

        /// <summary>
        /// The files of the attached loggers.
        /// </summary>
        public static List<string> Attached()
        {
            return Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.json").OrderBy(f => f).ToList() : new List<string>();
        }

        /// <summary>
        /// The model of an attached logger, read again only when its file changes.
        /// </summary>
        public static string ModelOf(string file)
        {
            try
            {
                DateTime written = File.GetLastWriteTimeUtc(file);
                Tuple<DateTime, string> known;
                lock (models)
                {
                    if (!models.TryGetValue(file, out known) || known.Item1 != written)
                    {
                        known = Tuple.Create(written, Open(file).Model);
                        models[file] = known;
                    }
                }
                return known.Item2;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private UsbLogger(string path)
        {
            this.path = path;
        }

        public static UsbLogger Open(string file)
        {
            var logger = new UsbLogger(file);
            JsonConvert.PopulateObject(File.ReadAllText(file), logger);
            if (logger.Clock == default(DateTime)) logger.Clock = DateTime.UtcNow;
            else logger.Clock = logger.Clock.ToUniversalTime() + (DateTime.UtcNow - File.GetLastWriteTimeUtc(file));
            return logger;
        }

        [JsonIgnore]
        public bool Present
        {
            get { return File.Exists(path); }
        }

        private void Save()
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        /// <summary>
        /// Takes new settings: the records are cleared and the logger starts (immediately) or
        /// waits for its start. A timed start earlier than the clock is refused.
        /// </summary>
        public int WriteSettings(JObject settings)
        {
            if ((int?)settings["StartModelValue"] == 2)
            {
                int hour = (int)settings["TimeZoneHour"], minute = (int)settings["TimeZoneMintue"];
                int zone = hour * 60 + (hour < 0 ? -minute : minute);
                if ((DateTime)settings["TimingStart"] - TimeSpan.FromMinutes(zone) < Clock) return START_IN_PAST;
            }
            Settings = settings;
            Records.Clear();
            State = (int?)settings["StartModelValue"] == 0 ? "recording" : "standby";
            Save();
            return 0;
        }

        public void StopRecording()
        {
            State = "stopped";
            Save();
        }

        public void WriteFirmware(byte[] image)
        {
            Firmware = Convert.ToBase64String(image);
            Save();
        }
    }
}
