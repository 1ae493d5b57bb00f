/*
 * Edits an existing user in the shared user form. The constructor loads the named user, the Load
 * event switches the form into edit mode, and Save calls UpdateUser.
 */
using LanroVel;
using LanroVel.Models;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LanroVel.Forms.FDA.User
{
    /// <summary>
    /// 修改用户窗体类
    /// </summary>
    public class EditUserForm : UserForm
    {
        private IContainer components = null;

        public EditUserForm(string username)
        {
            InitializeComponent();

            LoadUser(username);
          
            this.Text = T._("修改用户信息");
        }

        /// <summary>
        /// SetEditMode runs on Load, after the constructor has already called LoadUser, so the form
        /// is filled before edit mode is applied.
        /// </summary>
        private void EditForm_Load(object sender, EventArgs e)
        {
            SetEditMode();
        }

        private void btnSaveUser_Click(object sender, EventArgs e)
        {
            UpdateUser();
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
            // 
            // btnSaveUser
            // 
            btnSaveUser.Click += new EventHandler(btnSaveUser_Click);
            // 
            // EditUserForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.ClientSize = new Size(420, 251);
            this.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.Name = "EditUserForm";
            this.Load += new EventHandler(EditForm_Load);
            this.ResumeLayout(false);
        }
    }
}
