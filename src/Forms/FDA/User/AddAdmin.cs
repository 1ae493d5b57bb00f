/*
 * Creates the first administrator account by reusing the inherited user form with the user-type
 * choice hidden and locked to administrator. A Settings button opens the Config dialog modally.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace LanroVel.Forms.FDA.User
{
    public class AddAdmin : UserForm
    {
        private IContainer components = null;
        private FFUI.FFButton button1;

        public AddAdmin()
        {
            InitializeComponent();

            init();
        }

        private void init()
        {
            Text = T._("初始化管理员");

            // Hiding the type controls and forcing rbtnAdmin checked means the account being saved
            // always has the administrator option selected.
            tableLayoutPanel2.Visible = false;
            lblUserType.Visible = false;
            rbtnAdmin.Enabled = false;
            rbtnUser.Enabled = false;
            rbtnAdmin.Checked = true;
        }

        /// <summary>
        /// 保存用户
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaveUser_Click(object sender, EventArgs e)
        {
            if (!CheckUserInfo(true)) return;

            AddUser(true);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Config config = new Config();

            config.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only positions and wires the inherited Save and Cancel buttons and adds the Settings
        /// button. With ControlBox off, the title bar shows no close button.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.Location = new Point(210, 196);
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // btnSaveUser
            // 
            btnSaveUser.Location = new Point(84, 196);
            btnSaveUser.Click += new EventHandler(btnSaveUser_Click);
            // 
            // button1
            // 
            button1 = new FFUI.FFButton();
            button1.Location = new Point(336, 196);
            button1.Size = new Size(70, 30);
            button1.Text = T._("设置");
            button1.Click += new EventHandler(button1_Click);
            this.Controls.Add(button1);
            // 
            // AddAdmin
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new Size(420, 251);
            this.ControlBox = false;
            this.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.Name = "AddAdmin";
            this.Text = "AddAdmin";
            this.ResumeLayout(false);
        }
    }
}
