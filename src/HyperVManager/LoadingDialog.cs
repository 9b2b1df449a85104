/*
 * Shows a small fixed-size dialog with a message above an animated marquee progress bar, without
 * window buttons or a taskbar entry.
 */
using System.Drawing;
using System.Windows.Forms;

namespace HyperVManager
{
    public class LoadingDialog : Form
    {
        private System.Windows.Forms.Label label;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.ComponentModel.IContainer components = null;

        public LoadingDialog(string message)
        {
            // This runs before the controls are built, so the 800x450 size it sets is replaced by
            // the 320x72 size below.
            InitializeComponent();
            this.label = new Label { Text = message, Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter };
            // Marquee style animates continuously without a value, which suits work of unknown
            // length.
            this.progressBar = new ProgressBar { Style = ProgressBarStyle.Marquee, Dock = DockStyle.Bottom, Height = 24 };
            this.Controls.Add(this.label);
            this.Controls.Add(this.progressBar);
            // The label's 40 pixels plus the bar's 24 pixels take 64 of the 72-pixel height,
            // leaving an 8-pixel gap between them.
            this.ClientSize = new Size(320, 72);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // Turning off the control box hides the close, minimize and maximize buttons.
            this.ControlBox = false;
            this.ShowInTaskbar = false;
        }

        private void LoadingDialog_FormClosing(object sender, FormClosingEventArgs e)
            {
            }
        protected override void Dispose(bool disposing)
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

        private void InitializeComponent()
            {
                this.SuspendLayout();
                this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
                this.AutoScaleMode = AutoScaleMode.Font;
                this.ClientSize = new System.Drawing.Size(800, 450);
                this.Name = "";
                this.Text = "";
                this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LoadingDialog_FormClosing);
                this.ResumeLayout(false);
            }
        }
}
