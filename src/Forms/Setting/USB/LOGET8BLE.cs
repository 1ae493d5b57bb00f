/*
 * Settings form built on BaseOld for one USBParameters object. It styles the inherited buttons,
 * loads the passed parameters, and on a Save click stores them only after ValidateParameters
 * approves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanroVel.Forms.Setting.USB
{
    public class LOGET8BLE : BaseOld
    {
        private System.ComponentModel.IContainer components = null;

        public LOGET8BLE(LanroVel.Models.USBParameters p)
        {
            // InitializeComponent runs first, so the buttons are already styled and Save is wired
            // before LoadParameters receives p.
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
            ((Control)this.button1).Font = new Font("Times New Roman", 9F);
            ((Control)this.button1).Text = "???";
            ((Control)this.btnExport).Font = new Font("Times New Roman", 9F);
            ((Control)this.btnExport).Text = "???";
            ((Control)this.btnSave).Font = new Font("Times New Roman", 9F);
            ((Control)this.btnSave).Text = "???";
            ((Control)this.btnSave).Click += new EventHandler(this.btnSave_Click);
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Location = new Point(0, 0);
            this.Name = "LOGET8BLE";
            this.Text = "LOGET8BLE";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
