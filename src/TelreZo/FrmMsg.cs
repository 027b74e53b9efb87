using System.Drawing;
using System.Windows.Forms;

namespace TelreZo
{
    /// <summary>
    /// 消息对话框：标题Title，内容Msg，一个确定按钮（UiMethod.MessageBox 显示它）
    /// </summary>
    public class FrmMsg : Form
    {
        private readonly Label lblMsg = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("微软雅黑", 11) };

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public string Msg
        {
            get { return lblMsg.Text; }
            set { lblMsg.Text = value; }
        }

        public FrmMsg()
        {
            ClientSize = new Size(420, 170);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // The x position 165 centers the 90-pixel button in the 420-pixel client width: (420 -
            // 90) / 2 = 165.
            Button btnOK = new Button { Text = LanguagePack.LanguageName.Contains("中文") ? "确定" : "OK", DialogResult = DialogResult.OK, Size = new Size(90, 30), Location = new Point(165, 8) };
            Panel pnlButtons = new Panel { Dock = DockStyle.Bottom, Height = 46 };
            pnlButtons.Controls.Add(btnOK);
            // The label is added before the button panel so the panel docks to the bottom first
            // and the Fill label takes only the space left above it. Swapping the two adds lets
            // the label run under the panel.
            Controls.Add(lblMsg);
            Controls.Add(pnlButtons);
            AcceptButton = btnOK;
            // With the same button as both AcceptButton and CancelButton, Esc closes the dialog
            // with DialogResult.OK, just as Enter does.
            CancelButton = btnOK;
        }
    }
}
