/*
 * Serializable day, hour and minute span whose Value folds the parts into total minutes.
 */
using System;

namespace LanroVel.Models
{
    [Serializable]
    public class TimingStopItem 
    {
        /// <summary>
        /// Computed on each read and never stored, so Day 1, Hour 2, Minute 3 gives 1440 + 120 + 3
        /// = 1563.
        /// </summary>
        public int Value { get { return (Day * 24 * 60 + Hour * 60 + Minute); } }

        public int Day { get; set; }
        public int Hour { get; set; }
        public int Minute { get; set; }

        public static TimingStopItem Default()
        {
            return new TimingStopItem { Day = 0, Hour = 0, Minute = 0 };
        }
    }
}
