/*
 * Edits a timed stop as day, hour and minute boxes and converts to and from a TimingStopItem.
 */
using System.Windows.Forms;
using LanroVel.Models;

namespace LanroVel.Controls
{
    /// <summary>
    /// Days, hours and minutes boxes for a timed stop.
    /// </summary>
    public class IntervalDHM : UserControl
    {
        private readonly NumericUpDown days;
        private readonly NumericUpDown hours;
        private readonly NumericUpDown minutes;

        public IntervalDHM()
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            // The boxes are added without a change handler, so this control raises no change
            // event. The limits are 999 days, 23 hours and 59 minutes.
            days = IntervalHMS.AddBox(panel, 999, T._("天"));
            hours = IntervalHMS.AddBox(panel, 23, T._("时"));
            minutes = IntervalHMS.AddBox(panel, 59, T._("分"));
            Controls.Add(panel);
            Height = 26;
        }

        public int Day { get { return (int)days.Value; } }
        public int Hour { get { return (int)hours.Value; } }
        public int Minute { get { return (int)minutes.Value; } }

        public TimingStopItem Value
        {
            get { return new TimingStopItem { Day = Day, Hour = Hour, Minute = Minute }; }
            set
            {
                // Setting a NumericUpDown outside its bounds throws, so each field of the item
                // must fit these limits.
                days.Value = value.Day;
                hours.Value = value.Hour;
                minutes.Value = value.Minute;
            }
        }
    }
}
