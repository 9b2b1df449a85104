/*
 * Collects settings for one or more new virtual machines in a dialog, checks them and hands them
 * back through VMConfig, or lets the user choose a configuration file to import instead. On load
 * it fills the adapter list from a PowerShell script's output, then restores the last saved inputs
 * from a key=value file. When every check passes, OK builds VMConfig, overwrites that file and
 * closes with DialogResult.OK. Import also closes with OK, so ButtonState and ImportFilePath tell
 * the two outcomes apart.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Management.Automation;
using System.Net;
using System.Windows.Forms;

namespace HyperVManager
{
    public partial class CreateVMForm : Form
    {
        /// <summary>
        /// ButtonState starts as "Create" and ImportFilePath starts empty. Only the import handler
        /// replaces them, so they distinguish an import from a normal create even though both close
        /// with DialogResult.OK.
        /// </summary>
        public string ButtonState, ImportFilePath;
        /// <summary>
        /// A relative file name, so it is resolved against the process's current working directory,
        /// not the folder of the executable.
        /// </summary>
        private readonly string configFilePath;

        /// <summary>
        /// Assigned only in btnOK_Click after every check passes. It stays null if the form closes
        /// through Cancel or Import.
        /// </summary>
        public VirtualMachineConfig VMConfig { get; private set; }

        /// <summary>
        /// The fields are set before the controls are built. Saved settings are read later, in the
        /// Load handler, not here.
        /// </summary>
        public CreateVMForm()
        {
            configFilePath = "vmconfig.ini";
            ButtonState = "Create";
            ImportFilePath = "";
            InitializeComponent();
        }

        /// <summary>
        /// Resolves the numbered entries used for control names, captions, messages and config
        /// keys. The designer code calls it while building the controls.
        /// </summary>
        private static string GetResourceString(int id)
        {
            return StringResources.ResourceStrings.GetString(id);
        }

        /// <summary>
        /// Fires on user clicks and also when LoadConfig sets Checked. Restoring a saved false
        /// value therefore enables the static IP panel; the designer starts the box checked with
        /// the panel disabled, so the two agree.
        /// </summary>
        private void chkUseAutoIP_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkUseAutoIP.Checked)
            {
                this.pnlStaticIP.Enabled = false;
            }
            else
            {
                this.pnlStaticIP.Enabled = true;
            }
        }

        /// <summary>
        /// Checks run in a fixed order. The first failure shows a message and returns, which leaves
        /// the form open and VMConfig and the settings file unchanged.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string countText = this.txtVMCount.Text.Trim();
            // For example, "3" passes, while "0", "-2", "" or "abc" fail and focus moves back to
            // the box.
            if (!TryParsePositiveInt(countText, out int value))
            {
                MessageBox.Show(this, "CPU核心数必须为正整数", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.txtVMCount.Focus();
                return;
            }

            if (string.IsNullOrEmpty(this.txtVMName.Text.Trim()))
            {
                MessageBox.Show(this, GetResourceString(12614), "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (this.cmbNetworkAdapter.SelectedIndex == -1)
            {
                MessageBox.Show("请选择网络适配器", GetResourceString(8544), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Only existence is checked here; the folder is read again from the box when VMConfig
            // is built.
            string storagePath = this.txtStoragePath?.Text.Trim();
            if (string.IsNullOrEmpty(storagePath) || !Directory.Exists(storagePath))
            {
                MessageBox.Show(this, "存储路径不存在", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            string dns1 = this.txtDNS1?.Text.Trim();
            if (string.IsNullOrEmpty(dns1))
            {
                MessageBox.Show(this, GetResourceString(12728), "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // IPAddress.TryParse also accepts IPv6 text, so an address of either family passes
            // this check.
            if (!IPAddress.TryParse(this.txtDNS1.Text.Trim(), out IPAddress address))
            {
                MessageBox.Show(this, GetResourceString(12764), "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // The second DNS server is optional. Empty text skips the parse; any other text must
            // parse as an address.
            string dns2 = this.txtDNS2?.Text.Trim();
            if (!string.IsNullOrEmpty(dns2) && !IPAddress.TryParse(this.txtDNS2.Text.Trim(), out address))
            {
                MessageBox.Show(this, GetResourceString(12830), "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // Count parses countText again with Convert.ToInt32, which cannot fail because
            // TryParsePositiveInt already accepted the same string. Bandwidth is multiplied by
            // 1024*1024, so 100 in the box becomes 104,857,600. When the limit box is unchecked,
            // both values are 0.
            this.VMConfig = new VirtualMachineConfig
            {
                Count = Convert.ToInt32(countText),
                VMName = this.txtVMName.Text.Trim(),
                CPUCount = (int)this.nudCPUCount.Value,
                MemorySizeInGB = (long)this.nudMemorySize.Value,
                DiskSizeInGB = (int)this.nudDiskSize.Value,
                StoragePath = this.txtStoragePath.Text.Trim(),
                TemplatePath = this.txtTemplatePath?.Text.Trim(),
                SwitchName = this.cmbNetworkAdapter.SelectedItem.ToString(),
                EnableDynamicMemory = this.chkEnableDynamicMemory.Checked,
                EnableCheckpoint = this.chkEnableCheckpoint.Checked,
                UseAutoIP = this.chkUseAutoIP.Checked,
                IP4Address = this.txtIP4Address?.Text.Trim(),
                SubnetMask = this.txtSubnetMask?.Text.Trim(),
                Gateway = this.txtGateway?.Text.Trim(),
                DNS1 = this.txtDNS1?.Text.Trim(),
                DNS2 = this.txtDNS2?.Text.Trim(),
                SystemAccount = this.txtSystemAccount?.Text.Trim(),
                SystemPassword = this.txtSystemPassword?.Text.Trim(),
                BandwidthMin = this.enableBandwidthLimit.Checked ? ((int)this.nudMinBandwidth.Value * 1024 * 1024) : 0,
                BandwidthMax = this.enableBandwidthLimit.Checked ? ((int)this.nudMaxBandwidth.Value * 1024 * 1024) : 0
            };

            // For example, StoragePath "D:\VMs" and name "web01" give "D:\VMs\web01.vhdx". If that
            // file already exists, the dialog stays open.
            string diskPath = Path.Combine(this.VMConfig.StoragePath, this.VMConfig.VMName + ".vhdx");
            if (File.Exists(diskPath))
            {
                MessageBox.Show(this, "虚拟机磁盘已存在: " + diskPath + GetResourceString(12942), "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // Settings are saved only on this fully validated path, so rejected input never
            // overwrites the previously saved file.
            this.DialogResult = DialogResult.OK;
            this.SaveConfig();
            this.Close();
        }

        /// <summary>
        /// int.TryParse with its default style allows surrounding whitespace and a leading sign, so
        /// " +5 " yields 5 and true. Zero and negatives fail the value &gt; 0 test.
        /// </summary>
        private bool TryParsePositiveInt(string input, out int value)
        {
            bool result;
            if (int.TryParse(input, out value))
            {
                result = (value > 0);
            }
            else
            {
                result = false;
            }
            return result;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Each returned object becomes one combo item. An empty or null result leaves the list
        /// empty and shows a notice; OK then stops at the adapter check because nothing can be
        /// selected.
        /// </summary>
        private void LoadNetworkAdapters()
        {
            string script = GetResourceString(12972);
            string[] adapters = this.RunPowerShellScript(script);
            this.cmbNetworkAdapter.Items.Clear();
            if (adapters != null && adapters.Length != 0)
            {
                this.cmbNetworkAdapter.Items.AddRange(adapters);
            }
            else
            {
                MessageBox.Show("PowerShell返回的数据为空", GetResourceString(13094), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Output objects are copied in order into an array of the same length, each converted with
        /// ToString. The using block disposes the PowerShell instance after the copy.
        /// </summary>
        private string[] RunPowerShellScript(string script)
        {
            using (PowerShell powerShell = PowerShell.Create())
            {
                powerShell.AddScript(script);
                Collection<PSObject> results = powerShell.Invoke();
                string[] array = new string[results.Count];
                for (int i = 0; i < results.Count; i++)
                {
                    array[i] = results[i].ToString();
                }
                return array;
            }
        }

        /// <summary>
        /// Order matters: adapters are loaded first so that LoadConfig's SelectedItem assignment
        /// can find the saved adapter among the items.
        /// </summary>
        private void CreateVMForm_Load(object sender, EventArgs e)
        {
            this.LoadNetworkAdapters();
            this.LoadConfig();
        }

        /// <summary>
        /// Cancelling the dialog leaves the path box unchanged. An exception raised while showing
        /// it is reported in a message box instead of propagating.
        /// </summary>
        private void btnSelectStoragePath_Click(object sender, EventArgs e)
        {
            try
            {
                using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
                {
                    folderBrowserDialog.Description = GetResourceString(13102);
                    if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                    {
                        string selectedPath = folderBrowserDialog.SelectedPath;
                        this.txtStoragePath.Text = selectedPath;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(GetResourceString(13118) + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// The filter limits the choice to .ps1 files. The chosen path is only copied into the box;
        /// nothing checks it here.
        /// </summary>
        private void btnSelectTemplatePath_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                try
                {
                    openFileDialog.Filter = "PowerShell脚本(*.ps1)|*.ps1";
                    openFileDialog.Title = "选择PowerShell模板文件";
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        string fileName = openFileDialog.FileName;
                        this.txtTemplatePath.Text = fileName;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("选择模板文件时出错: " + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// The file is replaced on every save, because StreamWriter is opened without append.
        /// Values come straight from the controls rather than from VMConfig, so bandwidth is stored
        /// in the box's units and keeps its numbers even when the limit is unchecked. The finally
        /// block closes the writer even if a write throws.
        /// </summary>
        private void SaveConfig()
        {
            StreamWriter streamWriter = null;
            try
            {
                streamWriter = new StreamWriter(this.configFilePath);
                streamWriter.WriteLine(GetResourceString(13240) + this.txtVMName.Text);
                streamWriter.WriteLine(string.Format(GetResourceString(13258), this.cmbNetworkAdapter.SelectedItem));
                streamWriter.WriteLine(string.Format(GetResourceString(13282), this.nudCPUCount.Value));
                streamWriter.WriteLine(string.Format(GetResourceString(13300), this.nudMemorySize.Value));
                streamWriter.WriteLine(string.Format(GetResourceString(13324), this.nudDiskSize.Value));
                streamWriter.WriteLine(GetResourceString(13352) + this.txtStoragePath.Text);
                streamWriter.WriteLine(GetResourceString(13380) + this.txtTemplatePath.Text);
                streamWriter.WriteLine(string.Format(GetResourceString(13410), this.chkEnableDynamicMemory.Checked));
                streamWriter.WriteLine(string.Format(GetResourceString(13448), this.chkEnableCheckpoint.Checked));
                streamWriter.WriteLine(string.Format(GetResourceString(13492), this.chkUseAutoIP.Checked));
                streamWriter.WriteLine(GetResourceString(13528) + this.txtVMCount.Text);
                streamWriter.WriteLine(string.Format(GetResourceString(13558), this.enableBandwidthLimit.Checked));
                streamWriter.WriteLine(string.Format(GetResourceString(13600), this.nudMinBandwidth.Value));
                streamWriter.WriteLine(string.Format(GetResourceString(13636), this.nudMaxBandwidth.Value));
            }
            finally
            {
                if (streamWriter != null)
                {
                    streamWriter.Dispose();
                }
            }
        }

        /// <summary>
        /// If the file is missing, the designer defaults stay. Each line is split on '=', and lines
        /// with no '=' or with more than one are skipped, so a value containing '=' is never
        /// restored. Keys and values are trimmed, and unknown keys are ignored.
        /// </summary>
        private void LoadConfig()
        {
            if (!File.Exists(this.configFilePath))
            {
                return;
            }

            string[] lines = File.ReadAllLines(this.configFilePath);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                string[] parts = line.Split(new char[] { '=' });
                if (parts.Length != 2)
                {
                    continue;
                }

                string key = parts[0].Trim();
                string value = parts[1].Trim();
                // Keys are compared with ordinal, case-sensitive equality. Numeric entries that
                // fail to parse become zero, and boolean entries that fail to parse become false.
                if (key == GetResourceString(13672))
                {
                    this.txtVMName.Text = value;
                }
                else if (key == GetResourceString(13688))
                {
                    this.cmbNetworkAdapter.SelectedItem = value;
                }
                else if (key == GetResourceString(13704))
                {
                    this.nudCPUCount.Value = decimal.TryParse(value, out decimal cpuCount) ? cpuCount : decimal.Zero;
                }
                else if (key == GetResourceString(13714))
                {
                    this.nudMemorySize.Value = decimal.TryParse(value, out decimal memorySize) ? memorySize : decimal.Zero;
                }
                else if (key == GetResourceString(13730))
                {
                    this.nudDiskSize.Value = decimal.TryParse(value, out decimal diskSize) ? diskSize : decimal.Zero;
                }
                else if (key == GetResourceString(13750))
                {
                    this.txtStoragePath.Text = value;
                }
                else if (key == GetResourceString(13776))
                {
                    this.txtTemplatePath.Text = value;
                }
                else if (key == GetResourceString(13804))
                {
                    this.chkEnableDynamicMemory.Checked = bool.TryParse(value, out bool dynamicMemory) && dynamicMemory;
                }
                else if (key == GetResourceString(13834))
                {
                    this.chkEnableCheckpoint.Checked = bool.TryParse(value, out bool checkpoint) && checkpoint;
                }
                else if (key == GetResourceString(13870))
                {
                    this.chkUseAutoIP.Checked = bool.TryParse(value, out bool autoIp) && autoIp;
                }
                else if (key == GetResourceString(13898))
                {
                    this.txtVMCount.Text = value;
                }
                else if (key == GetResourceString(13926))
                {
                    this.enableBandwidthLimit.Checked = bool.TryParse(value, out bool bandwidthLimit) && bandwidthLimit;
                }
                else if (key == GetResourceString(13960))
                {
                    this.nudMinBandwidth.Value = decimal.TryParse(value, out decimal minBandwidth) ? minBandwidth : decimal.Zero;
                }
                else if (key == GetResourceString(13988))
                {
                    this.nudMaxBandwidth.Value = decimal.TryParse(value, out decimal maxBandwidth) ? maxBandwidth : decimal.Zero;
                }
            }
        }

        /// <summary>
        /// Import does not read the chosen file. After the user confirms, it records the path,
        /// changes ButtonState and closes with OK. It runs none of the input checks, does not save
        /// settings, and leaves VMConfig unset.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = GetResourceString(14016);
                openFileDialog.Title = GetResourceString(14090);
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    DialogResult dialogResult = MessageBox.Show(GetResourceString(14110) + openFileDialog.FileName, GetResourceString(14148), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (dialogResult == DialogResult.Yes)
                    {
                        this.DialogResult = DialogResult.OK;
                        this.ButtonState = GetResourceString(14164);
                        this.ImportFilePath = openFileDialog.FileName;
                        this.Close();
                    }
                }
            }
        }
    }
}
