using System;
using System.Windows.Forms;
using LanroVel.Models;
using LanroVel.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LanroVel.Consts
{
    /// <summary>
    /// The program settings (stored as JSON under the config key "Config"), sensor names and units,
    /// and time helpers.
    /// </summary>
    public static class Public
    {
        public static bool EnableFDAModule;

        public static bool IsDownloadShadowData;

        /// <summary>
        /// The logged-in user (FDA module).
        /// </summary>
        public static User LoginUser;

        /// <summary>
        /// The temperature unit shown, °C or °F.
        /// </summary>
        public static string TempUnit = "°C";

        public static string Sensor1Name { get { return T._("温度"); } }

        public static string Sensor2Name { get { return T._("湿度"); } }

        public static string Sensor1Unit { get { return TempUnit; } }

        public static string Sensor2Unit { get { return "%RH"; } }

        /// <summary>
        /// The program settings as stored, null when none are.
        /// </summary>
        public static JObject StoredConfig()
        {
            return JsonConvert.DeserializeObject<JObject>(Db.GetDb().ReadConfig("Config"));
        }

        public static void LoadConfig()
        {
            JObject config = StoredConfig();
            if (config == null) return;
            EnableFDAModule = (bool?)config["EnableFDAModule"] ?? false;
            IsDownloadShadowData = (bool?)config["IsDownloadShadowData"] ?? false;
            TempUnit = (string)config["TempUnit"] ?? "°C";
        }

        /// <summary>
        /// Today at the given number of seconds after midnight, for the pickers that show a
        /// duration as a time of day.
        /// </summary>
        public static DateTime GetDateTimeBySeconds(int seconds)
        {
            return DateTime.Today.AddSeconds(seconds);
        }

        /// <summary>
        /// The time of day of a picker value in seconds.
        /// </summary>
        public static long GetSeconsByDateTimeHMS(DateTime dt)
        {
            return dt.Hour * 3600 + dt.Minute * 60 + dt.Second;
        }

        /// <summary>
        /// A duration in seconds as days, hours and minutes (and seconds when asked).
        /// </summary>
        public static string TimeToString(long seconds, bool withSeconds)
        {
            TimeSpan ts = TimeSpan.FromSeconds(seconds);
            string text = T._("{0}天{1}小时{2}分钟", (int)ts.TotalDays, ts.Hours, ts.Minutes);
            return withSeconds ? text + T._("{0}秒", ts.Seconds) : text;
        }

        /// <summary>
        /// The markers stored in an alarm limit slot that is switched off, the same for every
        /// model.
        /// </summary>
        public static float UnsedUpperSensor1(Parameters p)
        {
            return 999.9f;
        }

        public static float UnsedLowerSensor1(Parameters p)
        {
            return -999.9f;
        }

        public static float UnsedUpperSensor2(Parameters p)
        {
            return 200f;
        }

        public static float UnsedLowerSensor2(Parameters p)
        {
            return -200f;
        }

        /// <summary>
        /// The limit typed in a box, or the slot's off marker when the box is empty.
        /// </summary>
        public static float UpperTempTxtToSingle(Control box, Parameters p)
        {
            return box.Text == string.Empty ? UnsedUpperSensor1(p) : Convert.ToSingle(box.Text);
        }

        public static float LowerTempTxtToSingle(Control box, Parameters p)
        {
            return box.Text == string.Empty ? UnsedLowerSensor1(p) : Convert.ToSingle(box.Text);
        }

        public static float UpperHumiTxtToSingle(Control box, Parameters p)
        {
            return box.Text == string.Empty ? UnsedUpperSensor2(p) : Convert.ToSingle(box.Text);
        }

        public static float LowerHumiTxtToSingle(Control box, Parameters p)
        {
            return box.Text == string.Empty ? UnsedLowerSensor2(p) : Convert.ToSingle(box.Text);
        }

        public static bool ContainProperty(object o, string name)
        {
            return o.GetType().GetProperty(name) != null;
        }
    }
}
