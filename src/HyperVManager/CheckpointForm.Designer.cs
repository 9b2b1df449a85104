namespace HyperVManager
{
    partial class CheckpointForm
    {
        private System.ComponentModel.IContainer components = null;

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
            this.chkAutoCheckpoint = new System.Windows.Forms.CheckBox();
            this.btnCreateCheckpoint = new System.Windows.Forms.Button();
            this.lblVMName = new System.Windows.Forms.Label();
            this.lblVMNameCaption = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // chkAutoCheckpoint
            // 
            this.chkAutoCheckpoint.AutoSize = true;
            this.chkAutoCheckpoint.Location = new System.Drawing.Point(58, 50);
            this.chkAutoCheckpoint.Name = ResolveText(12338);
            this.chkAutoCheckpoint.Size = new System.Drawing.Size(84, 16);
            this.chkAutoCheckpoint.TabIndex = 0;
            this.chkAutoCheckpoint.Text = ResolveText(12380);
            this.chkAutoCheckpoint.UseVisualStyleBackColor = true;
            this.chkAutoCheckpoint.CheckedChanged += new System.EventHandler(this.chkAutoCheckpoint_CheckedChanged);
            this.chkAutoCheckpoint.Click += new System.EventHandler(this.chkAutoCheckpoint_Click);
            // 
            // btnCreateCheckpoint
            // 
            this.btnCreateCheckpoint.Location = new System.Drawing.Point(58, 81);
            this.btnCreateCheckpoint.Name = ResolveText(12394);
            this.btnCreateCheckpoint.Size = new System.Drawing.Size(161, 82);
            this.btnCreateCheckpoint.TabIndex = 1;
            this.btnCreateCheckpoint.Text = ResolveText(12436);
            this.btnCreateCheckpoint.UseVisualStyleBackColor = true;
            this.btnCreateCheckpoint.Click += new System.EventHandler(this.btnCreateCheckpoint_Click);
            // 
            // lblVMName
            // 
            this.lblVMName.AutoSize = true;
            this.lblVMName.Location = new System.Drawing.Point(139, 23);
            this.lblVMName.Name = ResolveText(12450);
            this.lblVMName.Size = new System.Drawing.Size(0, 12);
            this.lblVMName.TabIndex = 2;
            // 
            // lblVMNameCaption
            // 
            this.lblVMNameCaption.AutoSize = true;
            this.lblVMNameCaption.Location = new System.Drawing.Point(56, 23);
            this.lblVMNameCaption.Name = ResolveText(11574);
            this.lblVMNameCaption.Size = new System.Drawing.Size(77, 12);
            this.lblVMNameCaption.TabIndex = 3;
            this.lblVMNameCaption.Text = ResolveText(12472);
            // 
            // CheckpointForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(452, 238);
            this.Controls.Add(this.lblVMNameCaption);
            this.Controls.Add(this.lblVMName);
            this.Controls.Add(this.btnCreateCheckpoint);
            this.Controls.Add(this.chkAutoCheckpoint);
            this.Name = ResolveText(12488);
            this.Text = ResolveText(12520);
            this.Load += new System.EventHandler(this.CheckpointForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox chkAutoCheckpoint;
        private System.Windows.Forms.Button btnCreateCheckpoint;
        private System.Windows.Forms.Label lblVMNameCaption;
        public System.Windows.Forms.Label lblVMName;
    }
}
