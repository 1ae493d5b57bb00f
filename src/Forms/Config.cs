using System;
using System.Drawing;
using System.Windows.Forms;
using LanroVel.Consts;
using LanroVel.Utils;
using Newtonsoft.Json;
using Message = LanroVel.Utils.Message;

namespace LanroVel.Forms
{
    /// <summary>
    /// The program settings: the FDA module (users, login, signatures; switched at the next
    /// start), the temperature unit shown and the download of shadow data.
    /// </summary>
    public class Config : Dialog
    {
        private CheckBox chkFDA;
        private CheckBox chkShadow;
        private Label lblUnit;
        private ComboBox cbxUnit;
        private FFUI.FFButton btnSave;
        private FFUI.FFButton btnCancel;

        public Config()
        {
            InitializeComponent();
            // The FDA switch takes effect at the next start, so the stored one is shown.
            chkFDA.Checked = (bool?)Public.StoredConfig()?["EnableFDAModule"] ?? false;
            chkShadow.Checked = Public.IsDownloadShadowData;
            cbxUnit.Text = Public.TempUnit;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            string json = JsonConvert.SerializeObject(new { EnableFDAModule = chkFDA.Checked, TempUnit = cbxUnit.Text, IsDownloadShadowData = chkShadow.Checked });
            if (!Db.GetDb().SaveConfig("Config", json))
            {
                Message.ShowError(T._("保存失败"));
                return;
            }
            Public.TempUnit = cbxUnit.Text;
            Public.IsDownloadShadowData = chkShadow.Checked;
            Message.ShowInfo(chkFDA.Checked == Public.EnableFDAModule ? T._("保存成功") : T._("保存成功，重启程序后 FDA 模块的设置生效"));
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            chkFDA = new CheckBox { Text = T._("启用 FDA 模块（用户、登录、电子签名）"), Location = new Point(30, 24), AutoSize = true };
            lblUnit = new Label { Text = T._("温度单位"), Location = new Point(30, 62), AutoSize = true };
            cbxUnit = new ComboBox { Location = new Point(140, 58), Width = 80, DropDownStyle = ComboBoxStyle.DropDownList };
            cbxUnit.Items.AddRange(new object[] { "°C", "°F" });
            chkShadow = new CheckBox { Text = T._("下载影子数据"), Location = new Point(30, 96), AutoSize = true };
            btnSave = new FFUI.FFButton { Text = T._("保存"), Location = new Point(90, 140), Size = new Size(90, 30) };
            btnCancel = new FFUI.FFButton { Text = T._("取消"), Location = new Point(200, 140), Size = new Size(90, 30), DialogResult = DialogResult.Cancel };
            btnSave.Click += btnSave_Click;
            Controls.AddRange(new Control[] { chkFDA, lblUnit, cbxUnit, chkShadow, btnSave, btnCancel });
            CancelButton = btnCancel;
            ClientSize = new Size(380, 190);
            Text = T._("设置");
        }
    }
}
