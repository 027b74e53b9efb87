using System.Drawing;
using System.Windows.Forms;

namespace TelreZo
{
    /// <summary>
    /// 询问对话框：显示Msg，确定返回DialogResult.OK，取消返回DialogResult.Cancel
    /// </summary>
    public class FrmAsk : Form
    {
        private readonly Label lblMsg = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("微软雅黑", 11) };

        public string Msg
        {
            get { return lblMsg.Text; }
            set { lblMsg.Text = value; }
        }

        public FrmAsk()
        {
            // The language is read once, at construction. A dialog that is already open keeps its
            // texts.
            bool isChinese = LanguagePack.LanguageName.Contains("中文");
            Text = isChinese ? "提示" : "Prompt";
            ClientSize = new Size(420, 170);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // A button with a DialogResult closes a modal ShowDialog with that result, so no click
            // handler is needed.
            Button btnOK = new Button { Text = isChinese ? "确定" : "OK", DialogResult = DialogResult.OK, Size = new Size(90, 30), Location = new Point(110, 8) };
            Button btnCancel = new Button { Text = isChinese ? "取消" : "Cancel", DialogResult = DialogResult.Cancel, Size = new Size(90, 30), Location = new Point(220, 8) };
            Panel pnlButtons = new Panel { Dock = DockStyle.Bottom, Height = 46 };
            pnlButtons.Controls.Add(btnOK);
            pnlButtons.Controls.Add(btnCancel);
            Controls.Add(lblMsg);
            // Added after the label, so the panel docks first and takes the bottom 46 pixels. The
            // Fill label takes the rest.
            Controls.Add(pnlButtons);
            // Enter picks OK and Esc picks Cancel.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }
    }
}
