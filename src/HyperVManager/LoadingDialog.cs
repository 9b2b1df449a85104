using System.Drawing;
using System.Windows.Forms;

namespace HyperVManager
{
    public class LoadingDialog : Form
    {
        private System.Windows.Forms.Label label;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.ComponentModel.IContainer components = null;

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
