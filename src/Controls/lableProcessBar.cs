using System.Windows.Forms;

namespace LanroVel.Controls
{
    /// <summary>
    /// A caption beside a bar showing the battery level (0-100).
    /// </summary>
    public class lableProcessBar : CaptionedControl
    {
        private readonly ProgressBar bar;

        public lableProcessBar() : this(new ProgressBar())
        {
        }

        private lableProcessBar(ProgressBar bar) : base(bar)
        {
            this.bar = bar;
        }

        public int Value
        {
            get { return bar.Value; }
            set { bar.Value = value; }
        }
    }
}
