/*
 * Settings form built on BaseOld for one USBParameters object. It styles the inherited buttons,
 * binds their Save and Export clicks, loads the passed parameters, and saves them only after
 * ValidateParameters approves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanroVel.Forms.Setting.USB
{
    public class LogEt1TH : BaseOld
    {
        private System.ComponentModel.IContainer components = null;

        public LogEt1TH(LanroVel.Models.USBParameters p)
        {
            InitializeComponent();
            LoadParameters(p);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // When validation fails, the click ends here and SaveParameters is skipped.
            if (!ValidateParameters())
            {
                return;
            }
            SaveParameters();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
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
            ((Control)this.button1).Font = new Font("Times New Roman", 9F);
            ((Control)this.button1).Text = "???";
            ((Control)this.btnExport).Font = new Font("Times New Roman", 9F);
            ((Control)this.btnExport).Text = "???";
            ((Control)this.btnExport).Click += new EventHandler(this.btnExport_Click);
            ((Control)this.btnSave).Font = new Font("Times New Roman", 9F);
            ((Control)this.btnSave).Text = "???";
            ((Control)this.btnSave).Click += new EventHandler(this.btnSave_Click);
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Location = new Point(0, 0);
            this.Name = "LogEt1TH";
            this.Text = "LogEt1TH";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
