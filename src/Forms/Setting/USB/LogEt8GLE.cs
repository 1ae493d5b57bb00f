/*
 * Settings form built on BaseOld for one USBParameters object, with its buttons in 9-point Arial.
 * It loads the passed parameters and, on a Save click, stores them once ValidateParameters
 * approves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanroVel.Forms.Setting.USB
{
    public class LogEt8GLE : BaseOld
    {
        private System.ComponentModel.IContainer components = null;

        public LogEt8GLE(LanroVel.Models.USBParameters p)
        {
            // Layout comes first, so the buttons are styled and Save is wired before
            // LoadParameters receives p.
            InitializeComponent();
            LoadParameters(p);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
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
            ((Control)this.button1).Font = new Font("Arial", 9F);
            ((Control)this.button1).Text = "???";
            ((Control)this.btnExport).Font = new Font("Arial", 9F);
            ((Control)this.btnExport).Text = "???";
            ((Control)this.btnSave).Font = new Font("Arial", 9F);
            ((Control)this.btnSave).Text = "???";
            ((Control)this.btnSave).Click += new EventHandler(this.btnSave_Click);
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Location = new Point(0, 0);
            this.Name = "LogEt8GLE";
            this.Text = "LogEt8GLE";
            this.ResumeLayout(false);
        }
    }
}
