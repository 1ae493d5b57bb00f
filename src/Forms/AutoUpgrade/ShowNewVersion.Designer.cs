namespace LanroVel.Forms.AutoUpgrade
{
    partial class ShowNewVersion
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnIgnore = new FFUI.FFButton();
            this.btnDownload = new FFUI.FFButton();
            this.lblTitle = new System.Windows.Forms.Label();
            this.txtChangeLog = new System.Windows.Forms.TextBox();
            this.pgbarDownload = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // btnIgnore
            // 
            this.btnIgnore.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnIgnore.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnIgnore.Font = new System.Drawing.Font("黑体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnIgnore.Location = new System.Drawing.Point(130, 277);
            this.btnIgnore.Name = "btnIgnore";
            this.btnIgnore.Size = new System.Drawing.Size(108, 35);
            this.btnIgnore.TabIndex = 1;
            this.btnIgnore.Text = "忽略";
            this.btnIgnore.UseVisualStyleBackColor = true;
            this.btnIgnore.Click += new System.EventHandler(this.btnIgnore_Click);
            // 
            // btnDownload
            // 
            this.btnDownload.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnDownload.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDownload.Font = new System.Drawing.Font("黑体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnDownload.Location = new System.Drawing.Point(265, 277);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(108, 35);
            this.btnDownload.TabIndex = 0;
            this.btnDownload.Text = "立即更新";
            this.btnDownload.UseVisualStyleBackColor = true;
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new System.Drawing.Font("黑体", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTitle.ForeColor = System.Drawing.Color.Blue;
            this.lblTitle.Location = new System.Drawing.Point(12, 9);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(486, 44);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "发现新版本";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtChangeLog
            // 
            this.txtChangeLog.Font = new System.Drawing.Font("黑体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtChangeLog.Location = new System.Drawing.Point(26, 56);
            this.txtChangeLog.Multiline = true;
            this.txtChangeLog.Name = "txtChangeLog";
            this.txtChangeLog.ReadOnly = true;
            this.txtChangeLog.Size = new System.Drawing.Size(452, 165);
            this.txtChangeLog.TabIndex = 0;
            this.txtChangeLog.TabStop = false;
            // 
            // pgbarDownload
            // 
            this.pgbarDownload.Location = new System.Drawing.Point(26, 236);
            this.pgbarDownload.Name = "pgbarDownload";
            this.pgbarDownload.Size = new System.Drawing.Size(452, 23);
            this.pgbarDownload.Step = 2;
            this.pgbarDownload.TabIndex = 2;
            this.pgbarDownload.Visible = false;
            // 
            // ShowNewVersion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(510, 333);
            this.Controls.Add(this.pgbarDownload);
            this.Controls.Add(this.txtChangeLog);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.btnIgnore);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("黑体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShowNewVersion";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "自动更新";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ShowNewVersion_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private FFUI.FFButton btnIgnore;
        private FFUI.FFButton btnDownload;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.TextBox txtChangeLog;
        private System.Windows.Forms.ProgressBar pgbarDownload;
    }
}
