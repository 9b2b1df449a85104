using System.Drawing;
using System.Windows.Forms;

namespace SELDABEX
{
    /// <summary>
    /// 窗体基类：标题栏按钮、标题以及边框线、分隔线
    /// </summary>
    public class FWin : Form
    {
        private bool showBorderLine;
        private bool showMiddleLine;
        private bool showTitle = true;

        public FWin()
        {
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.StartPosition = FormStartPosition.CenterParent;
        }

        public bool ShowBorderLine
        {
            get { return showBorderLine; }
            set { showBorderLine = value; this.Invalidate(); }
        }

        public bool ShowClose
        {
            get { return this.ControlBox; }
            set { this.ControlBox = value; }
        }

        public bool ShowMax
        {
            get { return this.MaximizeBox; }
            set { this.MaximizeBox = value; }
        }

        public bool ShowMin
        {
            get { return this.MinimizeBox; }
            set { this.MinimizeBox = value; }
        }

        public bool ShowMiddleLine
        {
            get { return showMiddleLine; }
            set { showMiddleLine = value; this.Invalidate(); }
        }

        public bool ShowTitle
        {
            get { return showTitle; }
            set { showTitle = value; this.Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (showTitle)
            {
                e.Graphics.DrawString(this.Text, this.Font, Brushes.Black, 12, 14);
            }
            if (showMiddleLine)
            {
                e.Graphics.DrawLine(Pens.Gray, 0, 40, this.ClientSize.Width, 40);
            }
            if (showBorderLine)
            {
                e.Graphics.DrawRectangle(Pens.Gray, 0, 0, this.ClientSize.Width - 1, this.ClientSize.Height - 1);
            }
        }
    }
}
