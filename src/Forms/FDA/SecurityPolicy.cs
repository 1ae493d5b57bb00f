/*
 * Edits the login security policy. On Load it reads the stored JSON under the form's type name,
 * falls back to the defaults when that yields null, and fills three spin boxes. Save writes the
 * spin box values back as JSON under the same key. Only after a successful write does it replace
 * the in-memory policy in Default and attach or detach the system message filter to match the
 * inactive timeout, so a failed save leaves the running state unchanged.
 */
using LanroVel.Conf;
using LanroVel.Consts;
using LanroVel.Utils;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Message = LanroVel.Utils.Message;

namespace LanroVel.Forms.FDA
{
    public class SecurityPolicy : Base
    {
        private Label lblHint;
        private FFUI.FFButton btnSave;
        private NumericUpDown nudPasswordExpires;
        private NumericUpDown nudInactiveTimeout;
        private Label lblPasswordExpiress;
        private Label lblInactiveTime;
        private Label lblTryLoginTimes;
        private Label lblTimes;
        private Label lblMinute;
        private Label lblDays;
        private NumericUpDown nudMaxTryLoginCount;

        /// <summary>
        /// 数据库操作实例
        /// </summary>
        private Db db = Db.GetDb();

        private IContainer components = null;

        public SecurityPolicy()
        {
            // InitializeComponent must run first because loadLang writes into the labels it
            // creates.
            InitializeComponent();

            init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void init()
        {
            loadLang();
        }

        /// <summary>
        /// 加载UI多语言
        /// </summary>
        private void loadLang()
        {
            lblDays.Text = T._("天");
            lblHint.Text = T._("提示：0 表示禁用该设置");
            lblInactiveTime.Text = T._("登录保护时间：");
            lblMinute.Text = T._("分");
            lblPasswordExpiress.Text = T._("密码过期时间：");
            lblTimes.Text = T._("次");
            lblTryLoginTimes.Text = T._("登录尝试次数：");
            btnSave.Text = T._("保存");
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The spin boxes keep the default of no decimal places, so they hold whole numbers and
            // the int casts lose nothing.
            LanroVel.Conf.SecurityPolicy sp = new LanroVel.Conf.SecurityPolicy()
            {
                MaxTryLoginCount = (int)nudMaxTryLoginCount.Value,
                InactiveTimeout = (int)nudInactiveTimeout.Value,
                PasswordExpires = (int)nudPasswordExpires.Value
            };

            // The key is the runtime type name, which is the same key SecurityPolicy_Load reads,
            // so what is saved here is what the form shows the next time it opens.
            if (db.SaveConfig(this.GetType().Name, JsonConvert.SerializeObject(sp)))
            {
                logger.Info(Actions.CHANGE_SECURITY_POLICY, T._("保存成功"));

                Message.ShowInfo(T._("保存成功"));

                // Replacing the shared policy lets other code read the new limits without going
                // back to the database.
                LanroVel.Consts.Default.SecurityPolicy = sp;

                // 修改过后要更改系统消息处理过滤器状态
                if (sp.InactiveTimeout > 0)
                {
                    // The flag keeps the filter from being added twice when the timeout changes
                    // from one positive value to another, for example from 5 to 10.
                    if (!LanroVel.Consts.Default.IsHookSystemMessage)
                    {
                        Program.AddMessageFilter();

                        LanroVel.Consts.Default.IsHookSystemMessage = true;
                    }
                }
                else
                {
                    // A timeout of 0 disables the feature, so the filter is removed and the flag
                    // is cleared whatever their earlier state was.
                    Program.RemoveMessageFilter();

                    LanroVel.Consts.Default.IsHookSystemMessage = false;
                }
            }
            else
            {
                logger.Info(Actions.CHANGE_SECURITY_POLICY, T._("保存失败"));

                Message.ShowError(T._("保存失败"));
            }
        }

        private void SecurityPolicy_Load(object sender, EventArgs e)
        {
            string json = db.ReadConfig(this.GetType().Name);
            
            LanroVel.Conf.SecurityPolicy sp = JsonConvert.DeserializeObject<LanroVel.Conf.SecurityPolicy>(json);

            if (sp == null)
            {
                sp = LanroVel.Conf.SecurityPolicy.Default();
            }

            // Assigning a value outside a spin box's range throws, so stored values must fit the
            // designer limits: 3 to 10 attempts, and an expiry of at least 30.
            nudMaxTryLoginCount.Value = sp.MaxTryLoginCount;
            nudInactiveTimeout.Value = sp.InactiveTimeout;
            nudPasswordExpires.Value = sp.PasswordExpires;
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
            lblHint = new Label();
            btnSave = new FFUI.FFButton();
            nudPasswordExpires = new NumericUpDown();
            nudInactiveTimeout = new NumericUpDown();
            lblPasswordExpiress = new Label();
            lblInactiveTime = new Label();
            lblTryLoginTimes = new Label();
            lblTimes = new Label();
            lblMinute = new Label();
            lblDays = new Label();
            nudMaxTryLoginCount = new NumericUpDown();
            ((ISupportInitialize)nudPasswordExpires).BeginInit();
            ((ISupportInitialize)nudInactiveTimeout).BeginInit();
            ((ISupportInitialize)nudMaxTryLoginCount).BeginInit();
            this.SuspendLayout();
            // 
            // lblHint
            // 
            lblHint.AutoSize = true;
            lblHint.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            lblHint.Location = new Point(48, 172);
            lblHint.Name = "lblHint";
            lblHint.Size = new Size(137, 15);
            lblHint.TabIndex = 2;
            lblHint.Text = "提示：0 表示禁用该设置";
            // 
            // btnSave
            // 
            btnSave.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            btnSave.Location = new Point(50, 204);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(86, 23);
            btnSave.TabIndex = 3;
            btnSave.Text = "保存";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += new EventHandler(btnSave_Click);
            // 
            // nudPasswordExpires
            // 
            nudPasswordExpires.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            nudPasswordExpires.Location = new Point(50, 136);
            nudPasswordExpires.Minimum = new decimal(new int[] { 30, 0, 0, 0 });
            nudPasswordExpires.Name = "nudPasswordExpires";
            nudPasswordExpires.Size = new Size(135, 21);
            nudPasswordExpires.TabIndex = 20;
            nudPasswordExpires.TextAlign = HorizontalAlignment.Right;
            nudPasswordExpires.Value = new decimal(new int[] { 30, 0, 0, 0 });
            // 
            // nudInactiveTimeout
            // 
            nudInactiveTimeout.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            nudInactiveTimeout.Location = new Point(50, 90);
            nudInactiveTimeout.Name = "nudInactiveTimeout";
            nudInactiveTimeout.Size = new Size(135, 21);
            nudInactiveTimeout.TabIndex = 19;
            nudInactiveTimeout.TextAlign = HorizontalAlignment.Right;
            // 
            // lblPasswordExpiress
            // 
            lblPasswordExpiress.AccessibleDescription = "";
            lblPasswordExpiress.AutoSize = true;
            lblPasswordExpiress.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            lblPasswordExpiress.Location = new Point(48, 121);
            lblPasswordExpiress.Name = "lblPasswordExpiress";
            lblPasswordExpiress.Size = new Size(91, 15);
            lblPasswordExpiress.TabIndex = 14;
            lblPasswordExpiress.Text = "密码过期时间：";
            lblPasswordExpiress.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblInactiveTime
            // 
            lblInactiveTime.AutoSize = true;
            lblInactiveTime.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            lblInactiveTime.Location = new Point(48, 76);
            lblInactiveTime.Name = "lblInactiveTime";
            lblInactiveTime.Size = new Size(91, 15);
            lblInactiveTime.TabIndex = 13;
            lblInactiveTime.Text = "登录保护时间：";
            lblInactiveTime.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblTryLoginTimes
            // 
            lblTryLoginTimes.AutoSize = true;
            lblTryLoginTimes.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            lblTryLoginTimes.Location = new Point(48, 25);
            lblTryLoginTimes.Name = "lblTryLoginTimes";
            lblTryLoginTimes.Size = new Size(91, 15);
            lblTryLoginTimes.TabIndex = 12;
            lblTryLoginTimes.Text = "登录尝试次数：";
            lblTryLoginTimes.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblTimes
            // 
            lblTimes.AutoSize = true;
            lblTimes.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            lblTimes.Location = new Point(191, 45);
            lblTimes.Name = "lblTimes";
            lblTimes.Size = new Size(19, 15);
            lblTimes.TabIndex = 15;
            lblTimes.Text = "次";
            lblTimes.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblMinute
            // 
            lblMinute.AutoSize = true;
            lblMinute.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            lblMinute.Location = new Point(191, 95);
            lblMinute.Name = "lblMinute";
            lblMinute.Size = new Size(31, 15);
            lblMinute.TabIndex = 16;
            lblMinute.Text = "分钟";
            lblMinute.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblDays
            // 
            lblDays.AutoSize = true;
            lblDays.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            lblDays.Location = new Point(191, 141);
            lblDays.Name = "lblDays";
            lblDays.Size = new Size(19, 15);
            lblDays.TabIndex = 17;
            lblDays.Text = "天";
            lblDays.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // nudMaxTryLoginCount
            // 
            nudMaxTryLoginCount.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            nudMaxTryLoginCount.Location = new Point(50, 40);
            nudMaxTryLoginCount.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            nudMaxTryLoginCount.Minimum = new decimal(new int[] { 3, 0, 0, 0 });
            nudMaxTryLoginCount.Name = "nudMaxTryLoginCount";
            nudMaxTryLoginCount.Size = new Size(135, 21);
            nudMaxTryLoginCount.TabIndex = 18;
            nudMaxTryLoginCount.TextAlign = HorizontalAlignment.Right;
            nudMaxTryLoginCount.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // SecurityPolicy
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(484, 239);
            this.Controls.Add(nudPasswordExpires);
            this.Controls.Add(nudInactiveTimeout);
            this.Controls.Add(lblPasswordExpiress);
            this.Controls.Add(lblInactiveTime);
            this.Controls.Add(lblTryLoginTimes);
            this.Controls.Add(lblTimes);
            this.Controls.Add(lblMinute);
            this.Controls.Add(lblDays);
            this.Controls.Add(nudMaxTryLoginCount);
            this.Controls.Add(btnSave);
            this.Controls.Add(lblHint);
            this.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Margin = new Padding(3);
            this.Name = "SecurityPolicy";
            this.Text = "SecurityPpolicy";
            this.Load += new EventHandler(SecurityPolicy_Load);
            ((ISupportInitialize)nudPasswordExpires).EndInit();
            ((ISupportInitialize)nudInactiveTimeout).EndInit();
            ((ISupportInitialize)nudMaxTryLoginCount).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }//Class SecurityPolicy
}
