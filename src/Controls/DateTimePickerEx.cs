/*
 * Shows a date and time in a read-only text box and, on click, grows to show a month calendar,
 * hour, minute and second boxes, drop-down lists of common values and an OK button. The chosen
 * value lives in currDateTime: the Value setter and OK write it, and updateDisplay copies it to
 * the text box, whose changes are forwarded as ETextChanged. Opening and closing only change the
 * control's Height, so the calendar and time row fall outside the control when closed. On Load the
 * control looks for a Base form inside MainForm and hides its lbDevice while the picker is open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using LanroVel.Forms.Query;
using FFUI;

namespace LanroVel.Controls
{
    public partial class DateTimePickerEx : UserControl
    {
        /// <summary>
        /// True while the control is tall enough to show the calendar; set by showPicker and
        /// closePicker and read by pbxShowPicker_Click to decide which of them to call.
        /// </summary>
        private bool pickerVisible = false;
        /// <summary>
        /// Vertical gap in pixels below the calendar and below the OK button when open.
        /// </summary>
        private const int PADDING_BOTTOM = 10;

        private const int PICKER_PADDING_RIGHT = 5; // 按钮与calendr之间的间隔
        private const int DEFAULT_PICKER_PADDING = 5;

        /// <summary>
        /// Set by DateTimePickerEx_Load; stays null when no Base is found, and then lbDevice is
        /// never touched.
        /// </summary>
        private System.Windows.Forms.Form parentControl = null; // 负责时间选择控件的父窗体

        /// <summary>
        /// The committed value; edits in the calendar and time boxes reach it only through
        /// syncDateTime.
        /// </summary>
        private DateTime currDateTime = DateTime.Now;

        public DateTimePickerEx()
        {
            InitializeComponent();

            this.Init();
            // Runs after Init so the control starts collapsed to the display box with the calendar
            // selecting currDateTime; parentControl is still null here, so lbDevice is not
            // touched.
            this.closePicker();
        }

        private void Init()
        {
            if (T.IsLanguageLoaded)
            {
                // Translated only once a language is loaded; otherwise btnOk keeps its resource
                // text.
                btnOk.Text = T._("确定");
            }

            this.txtHour.Text = currDateTime.Hour.ToString();
            this.txtMinute.Text = currDateTime.Minute.ToString();
            this.txtSecond.Text = currDateTime.Second.ToString();

            // Puts the time row at the calendar's bottom; resetPickerBtnPos moves it
            // PADDING_BOTTOM lower on each resize.
            btnOk.Top = monthCalendar.Bottom;
            this.pboxTimeIcon.Top = btnOk.Top;
            this.txtHour.Top = btnOk.Top;
            this.txtMinute.Top = btnOk.Top;
            this.txtSecond.Top = btnOk.Top;
            this.label1.Top = btnOk.Top;
            this.label2.Top = btnOk.Top;

            initTimeText();
        }

        private void initTimeText()
        {
            // Fills the drop-down lists: 24 hour labels 0 to 23, 12 minute labels 0, 5, ... 55 and
            // 6 second labels 0, 10, ... 50. Other values must be typed into the boxes. Each
            // label's own text is what its click handler copies.
            for (int i = 0; i < 24; i++)
            {
                Label lbl = new Label();
                lbl.Text = i.ToString();
                lbl.TextAlign = ContentAlignment.MiddleCenter;
                lbl.Dock = DockStyle.Fill;
                lbl.Cursor = Cursors.Hand;
                lbl.Click += new EventHandler(this.lblHour_Click);
                lbl.MouseEnter += new EventHandler(this.lblTimePanel_MouseEnter);
                lbl.MouseLeave += new EventHandler(this.lblTimePanel_MouseLeave);
                this.tlpHours.Controls.Add(lbl);
            }

            for (int i = 0; i < 60; i += 5)
            {
                Label lbl = new Label();
                lbl.Text = i.ToString();
                lbl.TextAlign = ContentAlignment.MiddleCenter;
                lbl.Dock = DockStyle.Fill;
                lbl.Cursor = Cursors.Hand;
                lbl.Click += new EventHandler(this.lblMinute_Click);
                lbl.MouseEnter += new EventHandler(this.lblTimePanel_MouseEnter);
                lbl.MouseLeave += new EventHandler(this.lblTimePanel_MouseLeave);
                this.tlpMinutes.Controls.Add(lbl);
            }
            for (int i = 0; i < 60; i += 10)
            {
                Label lbl = new Label();
                lbl.Text = i.ToString();
                lbl.TextAlign = ContentAlignment.MiddleCenter;
                lbl.Dock = DockStyle.Fill;
                lbl.Cursor = Cursors.Hand;
                lbl.Click += new EventHandler(this.lblSecond_Click);
                lbl.MouseEnter += new EventHandler(this.lblTimePanel_MouseEnter);
                lbl.MouseLeave += new EventHandler(this.lblTimePanel_MouseLeave);
                this.tlpSeconds.Controls.Add(lbl);
            }
        }

        /// <summary>
        /// Highlights the label under the mouse; MouseLeave restores the default back colour.
        /// </summary>
        void lblTimePanel_MouseEnter(object sender, System.EventArgs e)
        {
            (sender as System.Windows.Forms.Label).BackColor = Color.White;
        }
        void lblTimePanel_MouseLeave(object sender, System.EventArgs e)
        {
            (sender as System.Windows.Forms.Label).BackColor = Control.DefaultBackColor;
        }

        private void resetPickerBtnPos()
        {
            // Centres the calendar horizontally: a control width of 300 with a calendar 230 wide
            // gives Left 35.
            monthCalendar.Left = (this.Width - monthCalendar.Width) / 2;
            // Every item of the time row shares this top, PADDING_BOTTOM below the calendar.
            int nTop = monthCalendar.Bottom + PADDING_BOTTOM;
            this.pboxTimeIcon.Top = nTop;
            this.txtHour.Top = nTop;
            this.txtMinute.Top = nTop;
            this.txtSecond.Top = nTop;
            this.btnOk.Top = nTop;
            this.label1.Top = nTop;
            this.label2.Top = nTop;

            // All three lists open at the hour box's left edge and sit directly above the time
            // row, their bottom on its top, so they cover the calendar instead of growing the
            // control.
            this.pnlHours.Left = txtHour.Left;
            this.pnlMinutes.Left = txtHour.Left;
            this.pnlSeconds.Left = txtHour.Left;

            this.pnlHours.Top = txtHour.Top - this.pnlHours.Height;
            this.pnlMinutes.Top = txtHour.Top - this.pnlMinutes.Height;
            this.pnlSeconds.Top = txtHour.Top - this.pnlSeconds.Height;
        }

        public void UpdateUi()
        {
            // The collapsed height keeps the same margin below the display box as above it: Top 3
            // and Height 21 give 27.
            this.Height = txtDisplay.Top * 2 + txtDisplay.Height;
        }

        private void pbxShowPicker_Click(object sender, EventArgs e)
        {
            // Any failure while touching lbDevice is ignored, so the picker still opens or closes.
            try
            {
                if(parentControl != null && 
                   parentControl is Base )
                {
                    Base b = (Base)parentControl;
                    // lbDevice is hidden while the picker is open and shown when it is closed. The
                    // old pickerVisible value is read before the toggle below, so it has the
                    // opposite meaning.
                    b.lbDevice.Visible = pickerVisible;
                }
            }
            catch (Exception)
            {
            }
            // Clicks on the picture, its double click and clicks on the display box all arrive
            // here, so each one toggles between open and closed; the public Click event is raised
            // only on opening.
            if (pickerVisible)
            {
                this.closePicker();
            }
            else
            {
                this.showPicker();
                DateTimePickerEx_Click(sender, e);
            }
        }

        private void showPicker()
        {
            // Refreshes the display from currDateTime and closes any open list before growing.
            updateDisplay();
            this.pnlHours.Hide();
            this.pnlMinutes.Hide();
            this.pnlSeconds.Hide();
            // Centres the OK button on the time boxes: a button 27 high beside a box 21 high sits
            // 3 pixels above the box's top. The new height ends PADDING_BOTTOM below the button.
            btnOk.Top = txtHour.Top - (btnOk.Height - txtHour.Height) / 2;
            this.Height = btnOk.Top + btnOk.Height + PADDING_BOTTOM;

            pickerVisible = true;
        }

        private void closePicker()
        {
            // Resets the calendar to the committed value, so a day picked without OK is dropped on
            // the next open.
            monthCalendar.SelectionStart = this.currDateTime;
            this.Height = txtDisplay.Top * 2 + txtDisplay.Height;
            // Closing by OK or by leaving shows the caption that opening hid.
            if (parentControl is Base) ((Base)parentControl).lbDevice.Visible = true;

            pickerVisible = false;
        }

        /// <summary>
        ///     Gets or sets the value assigned to the control.
        /// </summary>
        /// <value>
        ///     The <see cref="System.DateTime" /> value assigned to the control.
        /// </value>
        public DateTime Value
        {
            get { 
                return currDateTime; 
            }
            set
            {
                // Writes the value to every part, so the calendar, time boxes and display agree;
                // the picker stays open or closed as it was. TodayDate is reset to the current
                // clock.
                currDateTime = value;
                this.monthCalendar.SelectionStart = value;
                this.monthCalendar.TodayDate = DateTime.Now;
                this.txtHour.Text = value.Hour.ToString();
                this.txtMinute.Text = value.Minute.ToString();
                this.txtSecond.Text = value.Second.ToString();

                updateDisplay();
            }
        }

        private void updateDisplay()
        {
            // Setting Text raises txtDisplay_TextChanged, and so ETextChanged, when the text
            // changes.
            txtDisplay.Text = currDateTime.ToString(Consts.Default.DateTimeFormat);
        }

        private void DateTimePickerEx_Resize(object sender, EventArgs e)
        {
            this.resetPickerBtnPos();
        }

        private void txtHour_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Lets digits, backspace (char 8) and '.' through and swallows every other key.
            if (char.IsNumber(e.KeyChar) ||
                e.KeyChar == 8 ||
                e.KeyChar == '.') // 非数字,退格键不响应
            {

            }
            else
                e.Handled = true; // 屏蔽其他键盘响应事件，如果不响应返回任何值
        }

        private void txtHour_TextChanged(object sender, EventArgs e)
        {
            // Caps the hour at 23: typing 30 turns the text into "23". Setting Text raises this
            // handler again, which stops because 23 is not above the limit. Text that does not
            // parse is left as it is.
            int limit = 23;
            TextBox txtBox = sender as TextBox;
            int val;
            if (int.TryParse(txtBox.Text, out val) && val > limit)
            {
                txtBox.Text = limit.ToString();
            }
        }

        private void txtMinute_TextChanged(object sender, EventArgs e)
        {
            // Shared by the minute and second boxes, capping both at 59 in the same way as the
            // hour box.
            int limit = 59;
            TextBox txtBox = sender as TextBox;
            int val;
            if (int.TryParse(txtBox.Text, out val) && val > limit)
            {
                txtBox.Text = limit.ToString();
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Closes only when the typed time is accepted; otherwise the picker stays open after
            // the warning.
            if (this.syncDateTime()) this.closePicker();
        }

        /// <summary>
        /// On empty or unparseable text the whole update is skipped, currDateTime keeps its
        /// previous value and a warning is shown; the result is then false.
        /// </summary>
        private bool syncDateTime()
        {
            try
            {
                // Date from the calendar, time of day from the three boxes: day D with "7", "30"
                // and "5" gives D at 07:30:05. A box text that is not a whole number throws and
                // lands in the catch.
                DateTime calendarDateTime = monthCalendar.SelectionStart.Date;
                int hour = Convert.ToInt32(txtHour.Text);
                int minute = Convert.ToInt32(txtMinute.Text);
                int second = Convert.ToInt32(txtSecond.Text);
                this.currDateTime = new DateTime(calendarDateTime.Year,
                                                 calendarDateTime.Month,
                                                 calendarDateTime.Day,
                                                 hour,
                                                 minute,
                                                 second);
                this.updateDisplay();
                return true;
            }
            catch (Exception)
            {
                Utils.Message.ShowWarning(T._("时间格式错误"));
                return false;
            }
        }

        private void txtHour_Click(object sender, EventArgs e)
        {
            // Toggles the hour list and closes the other two, so at most one list is open.
            // SelectAll lets typing replace the whole value.
            if (!pnlHours.Visible)
            {

                pnlHours.Show();
                this.txtHour.SelectAll();
            }
            else
            {
                pnlHours.Hide();
            }
            pnlMinutes.Hide();
            pnlSeconds.Hide();
        }

        private void lblHour_Click(object sender, EventArgs e)
        {
            // Copies the clicked label's number into the box; TextChanged applies the cap, and
            // currDateTime changes only on OK.
            this.txtHour.Text = (sender as Label).Text;
            pnlHours.Hide();
        }

        private void txtMinute_Click(object sender, EventArgs e)
        {
            // Same toggle as the hour box, for the minute list.
            if (!pnlMinutes.Visible)
            {
                pnlMinutes.Show();
                this.txtMinute.SelectAll();
            }
            else
            {
                pnlMinutes.Hide();
            }
            pnlHours.Hide();
            pnlSeconds.Hide();
        }

        private void lblMinute_Click(object sender, EventArgs e)
        {
            this.txtMinute.Text = (sender as Label).Text;
            pnlMinutes.Hide();
        }

        private void txtSecond_Click(object sender, EventArgs e)
        {
            // Same toggle as the hour box, for the second list.
            if (!pnlSeconds.Visible)
            {
                pnlSeconds.Show();
                this.txtSecond.SelectAll();
            }
            else
            {
                pnlSeconds.Hide();
            }
            pnlHours.Hide();
            pnlMinutes.Hide();
        }

        private void lblSecond_Click(object sender, EventArgs e)
        {
            this.txtSecond.Text = (sender as Label).Text;
            pnlSeconds.Hide();
        }

        /// <summary>
        /// Raised with txtDisplay as sender whenever the display text changes, which happens
        /// through updateDisplay.
        /// </summary>
        public event EventHandler ETextChanged;
        private void txtDisplay_TextChanged(object sender, EventArgs e)
        {
            if (this.ETextChanged != null)
            {
                this.ETextChanged(sender, e);
            }
        }
        private void DateTimePickerEx_Leave(object sender, EventArgs e)
        {
            // Leaving the control closes the picker without syncDateTime, so unconfirmed calendar
            // and time edits do not reach Value.
            this.closePicker();
        }

        /// <summary>
        /// Hides Control.Click; raised only when a click opens the picker, with the clicked child
        /// control as sender.
        /// </summary>
        new public event EventHandler Click;
        private void DateTimePickerEx_Click(object sender, EventArgs e)
        {
            if (this.Click != null)
            {
                this.Click(sender, e);
            }
        }

        private void monthCalendar_VisibleChanged(object sender, EventArgs e)
        {
            // Repositions the time row whenever the calendar's visibility changes.
            resetPickerBtnPos();
        }

        private void DateTimePickerEx_Load(object sender, EventArgs e)
        {
            try
            {
                // Takes the Base found in MainForm's pnlContainer; when several are there, the
                // last one in Controls order is kept. Any exception leaves parentControl as it
                // was.
                foreach (Form form in Application.OpenForms)
                {
                    if(form is MainForm)
                    {
                        MainForm mf = (MainForm)form;
                        foreach (Control ctrl in mf.pnlContainer.Controls)
                        {
                            if (ctrl is Base)
                            {
                                parentControl = (Base)ctrl; // 找到负责时间控件的父窗口，用于把lbDevice隐藏
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }


    }
}
