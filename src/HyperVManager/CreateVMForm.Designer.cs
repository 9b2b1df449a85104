using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace HyperVManager
{
    partial class CreateVMForm
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblVMName;
        private TextBox txtVMName;
        private Label lblNetworkAdapter;
        private ComboBox cmbNetworkAdapter;
        private Label lblCPUCount;
        private NumericUpDown nudCPUCount;
        private Label lblMemorySize;
        private NumericUpDown nudMemorySize;
        private Label lblDiskSize;
        private NumericUpDown nudDiskSize;
        private Label lblStoragePath;
        private TextBox txtStoragePath;
        private Label lblTemplatePath;
        private TextBox txtTemplatePath;
        private CheckBox chkEnableDynamicMemory;
        private CheckBox chkEnableCheckpoint;
        private CheckBox chkUseAutoIP;
        private Label lblIP4Address;
        private TextBox txtIP4Address;
        private Label lblSubnetMask;
        private TextBox txtSubnetMask;
        private Label lblGateway;
        private TextBox txtGateway;
        private Label lblDNS;
        private TextBox txtDNS1;
        private TextBox txtSystemAccount;
        private TextBox txtSystemPassword;
        private Button btnOK;
        private Button btnCancel;
        private Panel pnlStaticIP;
        private TextBox txtDNS2;
        private Label lblVMCount;
        private TextBox txtVMCount;
        private CheckBox enableBandwidthLimit;
        private NumericUpDown nudMinBandwidth;
        private NumericUpDown nudMaxBandwidth;
        private Label lblMinBandwidth;
        private Label lblMaxBandwidth;
        private Button btnSelectStoragePath;
        private Button btnSelectTemplatePath;
        private Label lblTip;
        private Button btnImport;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblVMName = new Label();
            this.txtVMName = new TextBox();
            this.lblNetworkAdapter = new Label();
            this.cmbNetworkAdapter = new ComboBox();
            this.lblCPUCount = new Label();
            this.nudCPUCount = new NumericUpDown();
            this.lblMemorySize = new Label();
            this.nudMemorySize = new NumericUpDown();
            this.lblDiskSize = new Label();
            this.nudDiskSize = new NumericUpDown();
            this.lblStoragePath = new Label();
            this.txtStoragePath = new TextBox();
            this.lblTemplatePath = new Label();
            this.txtTemplatePath = new TextBox();
            this.chkEnableDynamicMemory = new CheckBox();
            this.chkEnableCheckpoint = new CheckBox();
            this.chkUseAutoIP = new CheckBox();
            this.lblIP4Address = new Label();
            this.txtIP4Address = new TextBox();
            this.lblSubnetMask = new Label();
            this.txtSubnetMask = new TextBox();
            this.lblGateway = new Label();
            this.txtGateway = new TextBox();
            this.lblDNS = new Label();
            this.txtDNS1 = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.pnlStaticIP = new Panel();
            this.txtDNS2 = new TextBox();
            this.lblVMCount = new Label();
            this.txtVMCount = new TextBox();
            this.enableBandwidthLimit = new CheckBox();
            this.nudMinBandwidth = new NumericUpDown();
            this.nudMaxBandwidth = new NumericUpDown();
            this.lblMinBandwidth = new Label();
            this.lblMaxBandwidth = new Label();
            this.btnSelectStoragePath = new Button();
            this.btnSelectTemplatePath = new Button();
            this.lblTip = new Label();
            this.btnImport = new Button();
            ((ISupportInitialize)this.nudCPUCount).BeginInit();
            ((ISupportInitialize)this.nudMemorySize).BeginInit();
            ((ISupportInitialize)this.nudDiskSize).BeginInit();
            this.pnlStaticIP.SuspendLayout();
            ((ISupportInitialize)this.nudMinBandwidth).BeginInit();
            ((ISupportInitialize)this.nudMaxBandwidth).BeginInit();
            this.SuspendLayout();

            this.lblVMName.Location = new Point(20, 45);
            this.lblVMName.Name = GetResourceString(12450);
            this.lblVMName.Size = new Size(100, 20);
            this.lblVMName.TabIndex = 0;
            this.lblVMName.Text = GetResourceString(14180);

            this.txtVMName.Location = new Point(150, 45);
            this.txtVMName.Name = GetResourceString(14194);
            this.txtVMName.Size = new Size(300, 21);
            this.txtVMName.TabIndex = 1;

            this.lblNetworkAdapter.Location = new Point(20, 85);
            this.lblNetworkAdapter.Name = GetResourceString(14216);
            this.lblNetworkAdapter.Size = new Size(100, 20);
            this.lblNetworkAdapter.TabIndex = 2;
            this.lblNetworkAdapter.Text = GetResourceString(14238);

            this.cmbNetworkAdapter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbNetworkAdapter.Location = new Point(150, 85);
            this.cmbNetworkAdapter.Name = GetResourceString(14252);
            this.cmbNetworkAdapter.Size = new Size(300, 20);
            this.cmbNetworkAdapter.TabIndex = 3;

            this.lblCPUCount.Location = new Point(20, 125);
            this.lblCPUCount.Name = GetResourceString(14274);
            this.lblCPUCount.Size = new Size(100, 20);
            this.lblCPUCount.TabIndex = 4;
            this.lblCPUCount.Text = GetResourceString(14290);

            this.nudCPUCount.Location = new Point(150, 125);
            this.nudCPUCount.Maximum = new decimal(new int[] { 1024, 0, 0, 0 });
            this.nudCPUCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudCPUCount.Name = GetResourceString(14308);
            this.nudCPUCount.Size = new Size(300, 21);
            this.nudCPUCount.TabIndex = 5;
            this.nudCPUCount.Value = new decimal(new int[] { 1, 0, 0, 0 });

            this.lblMemorySize.Location = new Point(20, 165);
            this.lblMemorySize.Name = GetResourceString(14324);
            this.lblMemorySize.Size = new Size(100, 20);
            this.lblMemorySize.TabIndex = 6;
            this.lblMemorySize.Text = GetResourceString(14346);

            this.nudMemorySize.Location = new Point(150, 165);
            this.nudMemorySize.Maximum = new decimal(new int[] { 1024, 0, 0, 0 });
            this.nudMemorySize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudMemorySize.Name = "nudMemorySize";
            this.nudMemorySize.Size = new Size(300, 21);
            this.nudMemorySize.TabIndex = 7;
            this.nudMemorySize.Value = new decimal(new int[] { 1, 0, 0, 0 });

            this.lblDiskSize.Location = new Point(20, 205);
            this.lblDiskSize.Name = GetResourceString(14388);
            this.lblDiskSize.Size = new Size(100, 20);
            this.lblDiskSize.TabIndex = 8;
            this.lblDiskSize.Text = GetResourceString(14414);

            this.nudDiskSize.Location = new Point(150, 205);
            this.nudDiskSize.Maximum = new decimal(new int[] { 64000, 0, 0, 0 });
            this.nudDiskSize.Name = "nudDiskSize";
            this.nudDiskSize.Size = new Size(300, 21);
            this.nudDiskSize.TabIndex = 9;

            this.lblStoragePath.Location = new Point(20, 245);
            this.lblStoragePath.Name = "label16";
            this.lblStoragePath.Size = new Size(100, 20);
            this.lblStoragePath.TabIndex = 10;
            this.lblStoragePath.Text = "虚拟机存储:";

            this.txtStoragePath.Location = new Point(150, 245);
            this.txtStoragePath.Name = "txtImagePath";
            this.txtStoragePath.Size = new Size(250, 21);
            this.txtStoragePath.TabIndex = 11;

            this.lblTemplatePath.Location = new Point(20, 285);
            this.lblTemplatePath.Name = GetResourceString(14538);
            this.lblTemplatePath.Size = new Size(100, 20);
            this.lblTemplatePath.TabIndex = 12;
            this.lblTemplatePath.Text = GetResourceString(14572);

            this.txtTemplatePath.Location = new Point(150, 285);
            this.txtTemplatePath.Name = "txtTemplatePath";
            this.txtTemplatePath.Size = new Size(250, 21);
            this.txtTemplatePath.TabIndex = 13;

            this.chkEnableDynamicMemory.Location = new Point(150, 365);
            this.chkEnableDynamicMemory.Name = "chkEnableDynamicMemory";
            this.chkEnableDynamicMemory.Size = new Size(100, 20);
            this.chkEnableDynamicMemory.TabIndex = 14;
            this.chkEnableDynamicMemory.Text = "启用动态内存中";

            this.chkEnableCheckpoint.Location = new Point(259, 365);
            this.chkEnableCheckpoint.Name = "chkEnableCheckpoint";
            this.chkEnableCheckpoint.Size = new Size(100, 20);
            this.chkEnableCheckpoint.TabIndex = 15;
            this.chkEnableCheckpoint.Text = "启用虚拟机检查点";

            this.chkUseAutoIP.Checked = true;
            this.chkUseAutoIP.CheckState = CheckState.Checked;
            this.chkUseAutoIP.Enabled = false;
            this.chkUseAutoIP.Location = new Point(150, 462);
            this.chkUseAutoIP.Name = "chkUseAutoIP";
            this.chkUseAutoIP.Size = new Size(100, 20);
            this.chkUseAutoIP.TabIndex = 16;
            this.chkUseAutoIP.Text = "自动获取IP地址";
            this.chkUseAutoIP.CheckedChanged += new EventHandler(this.chkUseAutoIP_CheckedChanged);

            this.lblIP4Address.Location = new Point(10, 6);
            this.lblIP4Address.Name = GetResourceString(14772);
            this.lblIP4Address.Size = new Size(100, 20);
            this.lblIP4Address.TabIndex = 17;
            this.lblIP4Address.Text = GetResourceString(14798);

            this.txtIP4Address.Location = new Point(140, 6);
            this.txtIP4Address.Name = GetResourceString(14814);
            this.txtIP4Address.Size = new Size(300, 21);
            this.txtIP4Address.TabIndex = 18;

            this.lblSubnetMask.Location = new Point(10, 46);
            this.lblSubnetMask.Name = GetResourceString(14830);
            this.lblSubnetMask.Size = new Size(100, 20);
            this.lblSubnetMask.TabIndex = 19;
            this.lblSubnetMask.Text = GetResourceString(14860);

            this.txtSubnetMask.Location = new Point(140, 46);
            this.txtSubnetMask.Name = GetResourceString(14872);
            this.txtSubnetMask.Size = new Size(300, 21);
            this.txtSubnetMask.TabIndex = 20;
            this.txtSubnetMask.Text = GetResourceString(14902);

            this.lblGateway.Location = new Point(10, 86);
            this.lblGateway.Name = GetResourceString(14932);
            this.lblGateway.Size = new Size(100, 20);
            this.lblGateway.TabIndex = 21;
            this.lblGateway.Text = GetResourceString(14956);

            this.txtGateway.Location = new Point(140, 86);
            this.txtGateway.Name = GetResourceString(14964);
            this.txtGateway.Size = new Size(300, 21);
            this.txtGateway.TabIndex = 22;
            this.txtGateway.Text = GetResourceString(14988);

            this.lblDNS.Location = new Point(10, 126);
            this.lblDNS.Name = GetResourceString(15014);
            this.lblDNS.Size = new Size(100, 20);
            this.lblDNS.TabIndex = 23;
            this.lblDNS.Text = GetResourceString(15030);

            this.txtDNS1.Location = new Point(140, 126);
            this.txtDNS1.Name = GetResourceString(15040);
            this.txtDNS1.Size = new Size(112, 21);
            this.txtDNS1.TabIndex = 24;
            this.txtDNS1.Text = "114.114.114.114";

            this.btnOK.Location = new Point(62, 402);
            this.btnOK.Name = GetResourceString(15076);
            this.btnOK.Size = new Size(100, 30);
            this.btnOK.TabIndex = 25;
            this.btnOK.Text = GetResourceString(5300);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);

            this.btnCancel.Location = new Point(180, 402);
            this.btnCancel.Name = GetResourceString(15090);
            this.btnCancel.Size = new Size(100, 30);
            this.btnCancel.TabIndex = 26;
            this.btnCancel.Text = GetResourceString(5308);
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);

            this.pnlStaticIP.Controls.Add(this.txtDNS2);
            this.pnlStaticIP.Controls.Add(this.txtIP4Address);
            this.pnlStaticIP.Controls.Add(this.txtDNS1);
            this.pnlStaticIP.Controls.Add(this.lblDNS);
            this.pnlStaticIP.Controls.Add(this.txtGateway);
            this.pnlStaticIP.Controls.Add(this.lblGateway);
            this.pnlStaticIP.Controls.Add(this.txtSubnetMask);
            this.pnlStaticIP.Controls.Add(this.lblSubnetMask);
            this.pnlStaticIP.Controls.Add(this.lblIP4Address);
            this.pnlStaticIP.Enabled = false;
            this.pnlStaticIP.Location = new Point(10, 497);
            this.pnlStaticIP.Name = "panelStaticIP";
            this.pnlStaticIP.Size = new Size(454, 154);
            this.pnlStaticIP.TabIndex = 27;

            this.txtDNS2.Location = new Point(328, 126);
            this.txtDNS2.Name = "txtDNS0";
            this.txtDNS2.Size = new Size(112, 21);
            this.txtDNS2.TabIndex = 25;
            this.txtDNS2.Text = "114.114.114.114";

            this.lblVMCount.Location = new Point(20, 14);
            this.lblVMCount.Name = "label19";
            this.lblVMCount.Size = new Size(100, 20);
            this.lblVMCount.TabIndex = 29;
            this.lblVMCount.Text = "静态IP地址设置:";

            this.txtVMCount.Location = new Point(150, 11);
            this.txtVMCount.Name = "txtIPAddress";
            this.txtVMCount.Size = new Size(74, 21);
            this.txtVMCount.TabIndex = 30;
            this.txtVMCount.Text = GetResourceString(15238);

            this.enableBandwidthLimit.Location = new Point(20, 325);
            this.enableBandwidthLimit.Name = "enableBandwidthLimit";
            this.enableBandwidthLimit.Size = new Size(100, 20);
            this.enableBandwidthLimit.TabIndex = 31;
            this.enableBandwidthLimit.Text = "启用带宽限制";

            this.nudMinBandwidth.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            this.nudMinBandwidth.Location = new Point(150, 326);
            this.nudMinBandwidth.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nudMinBandwidth.Name = "nudMinBandwidth";
            this.nudMinBandwidth.Size = new Size(120, 21);
            this.nudMinBandwidth.TabIndex = 32;

            this.nudMaxBandwidth.Increment = new decimal(new int[] { 1000, 0, 0, 0 });
            this.nudMaxBandwidth.Location = new Point(330, 326);
            this.nudMaxBandwidth.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nudMaxBandwidth.Name = "nudMaxBandwidth";
            this.nudMaxBandwidth.Size = new Size(120, 21);
            this.nudMaxBandwidth.TabIndex = 33;

            this.lblMinBandwidth.AutoSize = true;
            this.lblMinBandwidth.Location = new Point(149, 311);
            this.lblMinBandwidth.Name = "lblMinBandwidth";
            this.lblMinBandwidth.Size = new Size(113, 12);
            this.lblMinBandwidth.TabIndex = 34;
            this.lblMinBandwidth.Text = "最小带宽限制 (MB/s):";

            this.lblMaxBandwidth.AutoSize = true;
            this.lblMaxBandwidth.Location = new Point(328, 311);
            this.lblMaxBandwidth.Name = "lblMaxBandwidth";
            this.lblMaxBandwidth.Size = new Size(101, 12);
            this.lblMaxBandwidth.TabIndex = 35;
            this.lblMaxBandwidth.Text = "最大带宽限制 (MB/s):";

            this.btnSelectStoragePath.Location = new Point(406, 244);
            this.btnSelectStoragePath.Name = "btnBrowseIso";
            this.btnSelectStoragePath.Size = new Size(44, 23);
            this.btnSelectStoragePath.TabIndex = 36;
            this.btnSelectStoragePath.Text = "...";
            this.btnSelectStoragePath.UseVisualStyleBackColor = true;
            this.btnSelectStoragePath.Click += new EventHandler(this.btnSelectStoragePath_Click);

            this.btnSelectTemplatePath.Location = new Point(406, 285);
            this.btnSelectTemplatePath.Name = "btnSelectTemplatePath";
            this.btnSelectTemplatePath.Size = new Size(44, 23);
            this.btnSelectTemplatePath.TabIndex = 37;
            this.btnSelectTemplatePath.Text = "...";
            this.btnSelectTemplatePath.UseVisualStyleBackColor = true;
            this.btnSelectTemplatePath.Click += new EventHandler(this.btnSelectTemplatePath_Click);

            this.lblTip.AutoSize = true;
            this.lblTip.ForeColor = Color.Red;
            this.lblTip.Location = new Point(149, 350);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new Size(131, 12);
            this.lblTip.TabIndex = 38;
            this.lblTip.Text = "提示：启用动态内存会重启";

            this.btnImport.Location = new Point(300, 402);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new Size(100, 30);
            this.btnImport.TabIndex = 39;
            this.btnImport.Text = "导入配置";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new EventHandler(this.btnImport_Click);

            this.ClientSize = new Size(500, 453);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.lblTip);
            this.Controls.Add(this.btnSelectTemplatePath);
            this.Controls.Add(this.btnSelectStoragePath);
            this.Controls.Add(this.lblMaxBandwidth);
            this.Controls.Add(this.lblMinBandwidth);
            this.Controls.Add(this.nudMaxBandwidth);
            this.Controls.Add(this.nudMinBandwidth);
            this.Controls.Add(this.enableBandwidthLimit);
            this.Controls.Add(this.txtVMCount);
            this.Controls.Add(this.lblVMCount);
            this.Controls.Add(this.lblVMName);
            this.Controls.Add(this.txtVMName);
            this.Controls.Add(this.lblNetworkAdapter);
            this.Controls.Add(this.cmbNetworkAdapter);
            this.Controls.Add(this.lblCPUCount);
            this.Controls.Add(this.nudCPUCount);
            this.Controls.Add(this.lblMemorySize);
            this.Controls.Add(this.nudMemorySize);
            this.Controls.Add(this.lblDiskSize);
            this.Controls.Add(this.nudDiskSize);
            this.Controls.Add(this.lblStoragePath);
            this.Controls.Add(this.txtStoragePath);
            this.Controls.Add(this.lblTemplatePath);
            this.Controls.Add(this.txtTemplatePath);
            this.Controls.Add(this.chkEnableDynamicMemory);
            this.Controls.Add(this.chkEnableCheckpoint);
            this.Controls.Add(this.chkUseAutoIP);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.pnlStaticIP);
            this.Name = GetResourceString(15632);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = GetResourceString(15660);
            this.Load += new EventHandler(this.CreateVMForm_Load);
            ((ISupportInitialize)this.nudCPUCount).EndInit();
            ((ISupportInitialize)this.nudMemorySize).EndInit();
            ((ISupportInitialize)this.nudDiskSize).EndInit();
            this.pnlStaticIP.ResumeLayout(false);
            this.pnlStaticIP.PerformLayout();
            ((ISupportInitialize)this.nudMinBandwidth).EndInit();
            ((ISupportInitialize)this.nudMaxBandwidth).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
