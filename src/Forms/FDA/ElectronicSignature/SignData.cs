using System;
using System.Drawing;
using System.Windows.Forms;
using LanroVel.Models;
using LanroVel.Utils;
using Message = LanroVel.Utils.Message;

namespace LanroVel.Forms.FDA.ElectronicSignature
{
    /// <summary>
    /// Signs a saved dataset: the authenticated user gives the meaning of the signature; OK
    /// stores it and ends with DialogResult.OK.
    /// </summary>
    public class SignData : Dialog
    {
        private Label lblSigner;
        private Label lblMeaning;
        private ComboBox cbxMeaning;
        private FFUI.FFButton btnOK;
        private FFUI.FFButton btnCancel;
        private readonly Models.User user;
        private readonly int id;

        public SignData(Models.User user, int id, Parameters parameters)
        {
            this.user = user;
            this.id = id;
            InitializeComponent();
            lblSigner.Text = T._("签名用户") + ": " + user.Fullname + " (" + user.Username + ")    " + parameters.ModelDesc + " " + parameters.SerialNum;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string meaning = cbxMeaning.Text.Trim();
            if (meaning == string.Empty)
            {
                Message.ShowWarning(T._("请填写签注"));
                return;
            }
            var sign = new SignInfo { Username = user.Username, Fullname = user.Fullname, Meaning = meaning, Time = DateTime.Now };
            DialogResult = Db.GetDb().AddSignInfo(id, sign) ? DialogResult.OK : DialogResult.Abort;
        }

        private void InitializeComponent()
        {
            lblSigner = new Label { Location = new Point(30, 20), AutoSize = true };
            lblMeaning = new Label { Text = T._("签注"), Location = new Point(30, 58), AutoSize = true };
            cbxMeaning = new ComboBox { Location = new Point(110, 54), Width = 260 };
            cbxMeaning.Items.AddRange(new object[] { T._("审核"), T._("批准"), T._("作者") });
            btnOK = new FFUI.FFButton { Text = T._("签名"), Location = new Point(110, 100), Size = new Size(90, 30) };
            btnCancel = new FFUI.FFButton { Text = T._("取消"), Location = new Point(220, 100), Size = new Size(90, 30), DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            Controls.AddRange(new Control[] { lblSigner, lblMeaning, cbxMeaning, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(420, 150);
            Text = T._("数字签名");
        }
    }
}
