using System;
using System.Drawing;
using System.Windows.Forms;
using LorroRix;

namespace TelreZo
{
    /// <summary>
    /// 修改密码：原密码对上Mm表里的一项（按key加密后比较）时换成新密码，PwdChanged为true
    /// </summary>
    public class UpdatePwdForm : Form
    {
        private readonly string _key;
        private readonly TextBox txtOldPwd = new TextBox { PasswordChar = '*', Width = 200 };
        private readonly TextBox txtNewPwd = new TextBox { PasswordChar = '*', Width = 200 };
        private readonly TextBox txtNewPwd2 = new TextBox { PasswordChar = '*', Width = 200 };
        private readonly Label lblMsg = new Label { AutoSize = true, ForeColor = Color.OrangeRed };
        /// <summary>
        /// The language is read once per form, so these texts do not follow a language change made
        /// while the form exists.
        /// </summary>
        private readonly bool _isChinese = LanguagePack.LanguageName.Contains("中文");

        /// <summary>
        /// 密码是否已修改
        /// </summary>
        public bool PwdChanged { get; private set; }

        /// <summary>
        /// The same key encrypts the old and the new password, so it has to be the key the stored
        /// Mm entries were encrypted with, or no old password can match.
        /// </summary>
        public UpdatePwdForm(string key)
        {
            _key = key;
            Text = _isChinese ? "修改密码" : "Change password";
            ClientSize = new Size(360, 210);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 5, Padding = new Padding(10) };
            layout.Controls.Add(new Label { Text = _isChinese ? "原密码" : "Old password", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            layout.Controls.Add(txtOldPwd, 1, 0);
            layout.Controls.Add(new Label { Text = _isChinese ? "新密码" : "New password", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            layout.Controls.Add(txtNewPwd, 1, 1);
            layout.Controls.Add(new Label { Text = _isChinese ? "确认新密码" : "Confirm", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
            layout.Controls.Add(txtNewPwd2, 1, 2);
            layout.Controls.Add(lblMsg, 0, 3);
            layout.SetColumnSpan(lblMsg, 2);
            Button btnOK = new Button { Text = _isChinese ? "确定" : "OK", Size = new Size(90, 30) };
            btnOK.Click += btnOK_Click;
            layout.Controls.Add(btnOK, 1, 4);
            Controls.Add(layout);
            // Enter in any text box runs btnOK_Click.
            AcceptButton = btnOK;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Passwords are compared in lower case, as the login box does.
            string newPwd = txtNewPwd.Text.ToLower();
            // An empty new password gets the mismatch message too. Both boxes are lower-cased
            // first, so entries that differ only in case count as equal.
            if (newPwd.Length < 1 || newPwd != txtNewPwd2.Text.ToLower())
            {
                lblMsg.Text = _isChinese ? "两次输入的新密码不一致" : "The new passwords do not match";
                return;
            }
            // No password set yet: the User2 row holds an empty value, matched by an empty old password.
            string oldStr = txtOldPwd.Text.Length < 1 ? "" : Encryption.Instance.EncryptDES(txtOldPwd.Text.ToLower(), _key);
            string newStr = Encryption.Instance.EncryptDES(newPwd, _key);
            // On false the dialog stays open and PwdChanged stays false.
            if (!new MmDal().UpdateMm(newStr, oldStr))
            {
                lblMsg.Text = LanguagePack.GetLanguageText(65, "操作失败");
                return;
            }
            UiMethod.LoadMmList();
            // PwdChanged is set before DialogResult, so a caller reading it after ShowDialog
            // returns OK sees true.
            PwdChanged = true;
            // Assigning DialogResult closes the form when it was shown as a modal dialog.
            DialogResult = DialogResult.OK;
        }
    }
}
