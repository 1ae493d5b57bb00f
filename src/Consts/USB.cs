/*
 * Describes each supported USB logger model as one row in a fixed table and lets callers look a
 * row up by its Desc. Each row's option words are split into a set, so a caller tests for a
 * feature with Options.Contains. The Basic and Screen strings build those option lists. Screen
 * extends Basic, and some rows append more words such as RegulateH. Every row's Device is one of
 * the two type constants listed in SupportDevice.
 */
using System.Collections.Generic;
using System.Linq;

namespace LanroVel.Consts
{
    /// <summary>
    /// One USB logger model: its settings page (Desc, the page class name), code, capacity,
    /// sensors (T temperature, H humidity, L light), probe (I internal, E external, IE a choice),
    /// protocol, USB device type and the options it offers.
    /// </summary>
    public class UsbModel
    {
        public string Desc;
        public int Value;
        public int Capacity;
        public string Sensors;
        public string Probe;
        public int Protocol;
        public string Device;
        public HashSet<string> Options;

        public UsbModel(string desc, int value, int capacity, string sensors, string probe, int protocol, string device, string options)
        {
            Desc = desc;
            Value = value;
            Capacity = capacity;
            Sensors = sensors;
            Probe = probe;
            Protocol = protocol;
            Device = device;
            // Splitting on single spaces turns the option string into a set. A doubled, leading or
            // trailing space adds an empty string as an option, and an empty options string gives
            // a set holding only the empty string.
            Options = new HashSet<string>(options.Split(' '));
        }
    }

    /// <summary>
    /// The USB logger models and the USB device types the device monitor looks for.
    /// </summary>
    public static class USB
    {
        public const string HID = "HID";
        public const string CDC = "CDC";

        public static readonly string[] SupportDevice = { HID, CDC };

        /// <summary>
        /// Every row's options start from Basic, directly or through Screen. Screen and the row
        /// extras begin with a space so the joined string still splits into separate words.
        /// </summary>
        private const string Basic = "Password Csv PdfLanguage AllowCycle Repeatedly TemporaryPdf TimingStop DeviceName";
        private const string Screen = Basic + " KeyTone AlarmTone AlarmToneInterval IntervalShortened DisplayTime Light MarkFunc";

        /// <summary>
        /// Each Desc here is distinct, so GetModel's first-match search finds at most one row. The
        /// comparison is ordinal and case-sensitive, so LOGET8BLE is found only with that exact
        /// casing.
        /// </summary>
        public static readonly List<UsbModel> Models = new List<UsbModel>
        {
            new UsbModel("LogET1", 53249, 16000, "T", "I", 0, HID, Basic),
            new UsbModel("LogEt1BIO", 53250, 16000, "T", "E", 0, HID, Basic),
            new UsbModel("LogEt1TH", 53251, 16000, "TH", "I", 0, HID, Basic + " RegulateH"),
            new UsbModel("LogEt5TE", 53252, 32000, "T", "E", 0, HID, Basic),
            new UsbModel("LogEt5TH", 53253, 32000, "TH", "I", 0, HID, Basic + " RegulateH"),
            new UsbModel("LogEt5THE", 53254, 32000, "TH", "E", 0, HID, Basic + " RegulateH"),
            new UsbModel("LogEt5TLE", 53255, 32000, "TL", "E", 0, HID, Basic),
            new UsbModel("LogEt8THE", 53256, 100000, "TH", "IE", 2, CDC, Screen + " RegulateH LEDFlashing ScreenRefreshRate RepeatAlarm"),
            new UsbModel("LogEt6PTE", 53257, 32000, "T", "E", 0, HID, Basic),
            new UsbModel("LogEt8T", 53258, 32000, "T", "I", 2, CDC, Screen),
            new UsbModel("LogEt8TE", 53259, 32000, "T", "E", 2, CDC, Screen),
            new UsbModel("LogEt8TH", 53260, 32000, "TH", "I", 2, CDC, Screen + " RegulateH"),
            new UsbModel("LogEt8PTE", 53261, 32000, "T", "E", 2, CDC, Screen),
            new UsbModel("LogEt8UTE", 53262, 32000, "T", "E", 2, CDC, Screen),
            new UsbModel("LogEt8F", 53263, 16000, "T", "I", 2, CDC, Screen),
            new UsbModel("LogEt8S", 53264, 16000, "T", "I", 2, CDC, Screen),
            new UsbModel("LogEt8GLE", 53265, 32000, "TL", "E", 2, CDC, Screen),
            new UsbModel("LOGET8BLE", 53266, 32000, "TH", "E", 2, CDC, Screen + " RegulateH"),
            new UsbModel("GSP8A", 53267, 32000, "TH", "I", 4, CDC, Screen + " RegulateH"),
            new UsbModel("Msl51H", 53268, 16000, "TH", "I", 0, HID, Basic + " RegulateH"),
        };

        public static UsbModel GetModel(string desc)
        {
            // Returns null for an unknown Desc, so callers must check before reading fields.
            return Models.FirstOrDefault(m => m.Desc == desc);
        }
    }
}
