/*
 * Turns a logger's settings into an XML element tree and wraps that text for a template file.
 * CreateXML writes each setting as a named child, takes the humidity alarm from slot 0 of its
 * arrays, and writes the temperature alarms as numbered groups. TextEncrypt XORs the text's bytes
 * with a repeating key and writes them as hex; TextDecrypt reverses those steps. Because XOR with
 * the same key byte undoes itself, one Crypt routine serves both directions.
 */
using System;
using System.Text;
using System.Xml.Linq;
using LanroVel.Consts;

namespace LanroVel.Models
{
    /// <summary>
    /// The settings template file (.ecfg): the settings as XML, encrypted with a key.
    /// </summary>
    public class ParameterTemplate
    {
        /// <summary>
        /// The settings as the XML that BaseOld.newRcCfg reads.
        /// </summary>
        public string CreateXML(USBParameters p)
        {
            // TimingStart is formatted with Default.DateTimeFormat rather than XElement's default
            // date form, and only slot 0 of each humidity alarm array is stored.
            var root = new XElement("Parameter",
                new XElement("IntervalType", p.IntervalType),
                new XElement("IntervalValue", p.IntervalValue),
                new XElement("IntervalDay", p.IntervalDay),
                new XElement("StartMode", p.StartModelValue),
                new XElement("DelayTime", p.DelayTimeValue),
                new XElement("TimingStart", p.TimingStart.ToString(Default.DateTimeFormat)),
                new XElement("PasswordAllow", p.PasswordAllowValue),
                new XElement("Password", p.Password),
                new XElement("CsvAllowValue", p.CsvAllowValue),
                new XElement("PauseAllow", p.PauseAllowValue),
                new XElement("RepeatedlyStart", p.RepeatedlyStartValue),
                new XElement("TemporaryPDF", p.TemporaryPdfValue),
                new XElement("RegulateT", p.RegulateTValue.ToString()),
                new XElement("RegulateH", p.RegulateHValue.ToString()),
                new XElement("TimeZoneHour", p.TimeZoneHour),
                new XElement("TimeZoneMintue", p.TimeZoneMintue),
                new XElement("PdfLanguage", p.PdfLanguageValue),
                new XElement("AllowCycle", p.AllowCycleValue),
                new XElement("StopByButton", p.StopModeSetByButtonValue),
                new XElement("StopBySoftware", p.StopModeSetBySoftwareValue),
                new XElement("AlarmMode", p.AlarmModeTempValue),
                new XElement("HumiAlarmUpperSelectState", p.HumiAlarmUpperSelectState[0]),
                new XElement("HumiAlarmLowerSelectState", p.HumiAlarmLowerSelectState[0]),
                new XElement("UpperLimitHumi", p.UpperLimitHumiValue[0].ToString()),
                new XElement("LowerLimitHumi", p.LowerLimitHumiValue[0].ToString()),
                new XElement("AlarmTypeUpperHumi", p.AlarmTypeUpperHumiValue[0]),
                new XElement("AlarmTypeLowerHumi", p.AlarmTypeLowerHumiValue[0]),
                new XElement("AlarmDelayUpperHumi", p.AlarmDelayUpperHumiValue[0]),
                new XElement("AlarmDelayLowerHumi", p.AlarmDelayLowerHumiValue[0]),
                new XElement("ProbeType", p.SensorTypeValue),
                new XElement("TempUnit", p.SensorTempUnitVAL),
                new XElement("Illumination", p.IlluminationValue),
                new XElement("TravelID", p.TravelNum),
                new XElement("TravelDesc", p.TravelDesc),
                new XElement("DeviceName", p.DeviceName),
                new XElement("LEDFlashingValue", p.LEDFlashingValue),
                new XElement("MarkFuncValue", p.MarkFuncValue),
                new XElement("ScreenRefreshRateValue", p.ScreenRefreshRateValue),
                new XElement("RepeatAlarmValue", p.RepeatAlarmValue),
                new XElement("RepeatAlarmTimeValue", p.RepeatAlarmTimeValue),
                new XElement("TimingStopDay", p.TimingStop.Day),
                new XElement("TimingStopHour", p.TimingStop.Hour),
                new XElement("TimingStopMinute", p.TimingStop.Minute));
            // Slot i of the upper temperature arrays is element suffix i + 1 (H1 is slot 0).
            for (int i = 0; i < 3; i++)
            {
                // The three upper groups give UpperLimitTemp1 through UpperLimitTemp3, each with
                // its select state, type and delay; for example, i = 2 reads slot 2 and writes
                // suffix 3.
                root.Add(new XElement("TempAlarmUpperSelectState" + (i + 1), p.TempAlarmUpperSelectState[i]),
                    new XElement("UpperLimitTemp" + (i + 1), p.UpperLimitTempValue[i].ToString()),
                    new XElement("AlarmTypeUpperTemp" + (i + 1), p.AlarmTypeUpperTempValue[i]),
                    new XElement("AlarmDelayUpperTemp" + (i + 1), p.AlarmDelayUpperTempValue[i]));
            }
            // The two lower groups follow the same rule, giving LowerLimitTemp1 and
            // LowerLimitTemp2.
            for (int i = 0; i < 2; i++)
            {
                root.Add(new XElement("TempAlarmLowerSelectState" + (i + 1), p.TempAlarmLowerSelectState[i]),
                    new XElement("LowerLimitTemp" + (i + 1), p.LowerLimitTempValue[i].ToString()),
                    new XElement("AlarmTypeLowerTemp" + (i + 1), p.AlarmTypeLowerTempValue[i]),
                    new XElement("AlarmDelayLowerTemp" + (i + 1), p.AlarmDelayLowerTempValue[i]));
            }
            // ToString gives the indented XML without an XML declaration.
            return root.ToString();
        }

        /// <summary>
        /// The UTF-8 bytes of the text, each XORed with the key's bytes in turn, as hex digits, so
        /// the file holds only ASCII and reads back the same in any ASCII-based encoding.
        /// </summary>
        public string TextEncrypt(string text, string key)
        {
            // UTF-8 turns each character outside ASCII into several bytes, and each of those bytes
            // is XORed separately.
            byte[] bytes = Crypt(Encoding.UTF8.GetBytes(text), key);
            var hex = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                // X2 writes each byte as two upper-case hex digits, so the text is twice the byte
                // count; for example, byte 10 becomes 0A.
                hex.Append(b.ToString("X2"));
            }
            return hex.ToString();
        }

        public string TextDecrypt(char[] hex, string key)
        {
            // Trim drops surrounding whitespace, such as a trailing newline from the file, before
            // the digits are paired.
            string s = new string(hex).Trim();
            // Two digits make a byte, so an odd trailing digit is not read; a 7-digit string
            // yields 3 bytes.
            byte[] bytes = new byte[s.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                // Convert.ToByte with base 16 accepts either letter case and throws on a pair that
                // is not hex.
                bytes[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
            }
            // Decoding runs with whatever key is given; a different key yields other text rather
            // than an error, since UTF-8 decoding replaces invalid sequences.
            return Encoding.UTF8.GetString(Crypt(bytes, key));
        }

        private static byte[] Crypt(byte[] bytes, string key)
        {
            // The key repeats over the data: byte i uses key byte i mod the key length, so with a
            // 3-byte key, data byte 4 uses key byte 1.
            byte[] k = Encoding.UTF8.GetBytes(key);
            for (int i = 0; i < bytes.Length; i++)
            {
                // The array is changed in place, and the same array is returned.
                bytes[i] ^= k[i % k.Length];
            }
            return bytes;
        }
    }
}
