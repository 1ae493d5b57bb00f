/*
 * Settings form built on BaseOld for one USBParameters object, with a 942 by 587 client area. Its
 * layout only binds the inherited Save button; the parameters are loaded at construction and saved
 * on click after validation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanroVel.Forms.Setting.USB
{
    public class LogEt8S : BaseOld
    {
        private System.ComponentModel.IContainer components = null;

        public LogEt8S(LanroVel.Models.USBParameters p)
        {
            InitializeComponent();
            LoadParameters(p);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // A failed validation returns early, so nothing is saved.
            if (!ValidateParameters())
            {
                return;
            }
            SaveParameters();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            ((Control)this.btnSave).Click += new EventHandler(this.btnSave_Click);
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(942, 587);
            this.Location = new Point(0, 0);
            this.Name = "Rc51";
            this.Text = "Rc51";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
