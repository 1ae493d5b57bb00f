/*
 * Holds one public static integer for each named item, such as device settings, temperature and
 * humidity statistics, start and stop times and alarm counters. None has an initializer, so each
 * reads as zero, the default for a static int, until code assigns it. Being static, every value is
 * shared by all code in the process rather than held per view.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using FFUI;
using LanroVel.Devices.COM;
using LanroVel.Utils;
using LanroVel.Consts;
using Microsoft.Win32;

namespace LanroVel.Forms.DataView
{
    internal class RowIndex
    {
        public static int DeviceModel;
        public static int SerialNumber;
        public static int LogInterval;
        public static int StartMode;
        public static int StartDelay;
        public static int StopMode;
        /// <summary>
        /// Kept as a separate value from StopMode, so the two can hold different numbers.
        /// </summary>
        public static int StopModeActual;
        public static int TimeZone;
        public static int TemperatureType;
        public static int ProbeMode;
        public static int MultipleStartStops;
        public static int PauseAllow;
        public static int InternalId;
        public static int Description;
        public static int Max;
        public static int Min;
        public static int Average;
        public static int MaxHumi;
        public static int MinHumi;
        public static int AverageHumi;
        public static int Mkt;
        public static int StartTime;
        public static int StopTime;
        public static int DataSum;
        public static int ElapsedTime;

        /// <summary>
        /// The Over and Low entries below are plain integers like the rest; their names alone fix
        /// nothing about their values.
        /// </summary>
        public static int H3Over;

        public static int H2Over;

        public static int H1Over;

        public static int L2Low;

        public static int L1Low;

        public static int HumiOver;

        public static int HumiLow;

        public static int StorageMode;
        public static int AlarmTone;
        public static int IntervalShortened;
        public static int KeyTone;
    }
}
