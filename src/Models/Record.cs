/*
 * Serializable plain data holder pairing one timestamp with two float readings, three integer
 * fields and two string fields, with no logic or validation.
 */
using System;

namespace LanroVel.Models
{
    [Serializable]
    public class Record 
    {
        public DateTime Time { get; set; }
        public float Temp { get; set; }
        public float Hum { get; set; }
        public int Mark { get; set; }
        public int Pause { get; set; }
        public int Stop { get; set; }
        public string Illumination { get; set; }
        public string Vibration { get; set; }
    }
}
