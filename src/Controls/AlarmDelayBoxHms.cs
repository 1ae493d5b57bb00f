namespace LanroVel.Controls
{
    /// <summary>
    /// An alarm delay in seconds, up to 2 hours unless setMax_Hours allows more.
    /// </summary>
    public class AlarmDelayBoxHms : IntervalHMS
    {
        public AlarmDelayBoxHms()
        {
            hours.Maximum = 2;
        }

        public int setMax_Hours
        {
            get { return (int)hours.Maximum; }
            set { hours.Maximum = value; }
        }
    }
}
