using System;
using System.Drawing;
using System.Windows.Forms;

namespace BmsAutoTest.Frms
{
    /// <summary>
    /// 截图：在全屏截图（BackgroundImage）上按住鼠标左键拖出区域，松开后该区域的图像复制到剪贴板；
    /// 右键或Esc取消
    /// </summary>
    public class Catch : Form
    {
        public TelreZo.FrmMain mainFrm;
        private Point _start;
        private Rectangle _area;
        private bool _isSelecting;

        public Catch()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            // Only the first screen is covered, so the selection can never leave that screen's
            // bounds.
            Bounds = Screen.AllScreens[0].Bounds;
            // ImageLayout.None draws the image unscaled at the top-left corner, so form
            // coordinates match image pixels and _area can serve directly as the source rectangle.
            BackgroundImageLayout = ImageLayout.None;
            DoubleBuffered = true;
            Cursor = Cursors.Cross;
            ShowInTaskbar = false;
            TopMost = true;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                // Any button other than the left one cancels, including while a drag is in
                // progress.
                DialogResult = DialogResult.Cancel;
                return;
            }
            _start = e.Location;
            _isSelecting = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!_isSelecting) return;
            // The rectangle is normalized, so dragging in any direction gives a non-negative width
            // and height.
            _area = new Rectangle(Math.Min(_start.X, e.X), Math.Min(_start.Y, e.Y), Math.Abs(e.X - _start.X), Math.Abs(e.Y - _start.Y));
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (!_isSelecting) return;
            _isSelecting = false;
            // An area with zero width or height copies nothing and leaves the form open for
            // another drag.
            if (_area.Width < 1 || _area.Height < 1) return;
            Bitmap cut = new Bitmap(_area.Width, _area.Height);
            using (Graphics g = Graphics.FromImage(cut))
            {
                // If BackgroundImage is null, DrawImage throws here.
                g.DrawImage(BackgroundImage, new Rectangle(0, 0, _area.Width, _area.Height), _area, GraphicsUnit.Pixel);
            }
            Clipboard.SetImage(cut);
            DialogResult = DialogResult.OK;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) DialogResult = DialogResult.Cancel;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_area.Width > 0 && _area.Height > 0)
            {
                using (Pen pen = new Pen(Color.Red, 2))
                {
                    e.Graphics.DrawRectangle(pen, _area);
                }
            }
        }
    }
}
