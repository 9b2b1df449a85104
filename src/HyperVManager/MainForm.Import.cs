using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Management.Automation;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        private async Task ImportVirtualMachinesAsync(string filePath)
        {
            try
            {
                string[] lines = await Task.Run(() => File.ReadAllLines(filePath));
                List<VirtualMachineConfig> configs = new List<VirtualMachineConfig>();

                for (int i = 1; i < lines.Length; i++)
                {
                    string[] values = lines[i].Split(',');
                    if (values.Length < 10) continue;

                    var config = new VirtualMachineConfig
                    {
                        VMName = values[0].Trim(),
                        CPUCount = int.Parse(values[1].Trim()),
                        MemorySizeInGB = int.Parse(values[2].Trim()),
                        DiskSizeInGB = int.Parse(values[3].Trim()),
                        StoragePath = values[4].Trim(),
                        TemplatePath = values[5].Trim(),
                        SwitchName = values[6].Trim(),
                        Count = 1
                    };

                    string memoryType = values[7].Trim();
                    if (memoryType == "是")
                    {
                        config.EnableDynamicMemory = true;
                    }
                    else
                    {
                        config.EnableDynamicMemory = false;
                    }

                    string checkpoint = values[8].Trim();
                    if (checkpoint == "是")
                    {
                        config.EnableCheckpoint = true;
                    }
                    else
                    {
                        config.EnableCheckpoint = false;
                    }

                    string[] bandwidth = values[9].Trim().Split('#');
                    config.BandwidthMin = int.Parse(bandwidth[0]) * 1024L * 1024;
                    config.BandwidthMax = int.Parse(bandwidth[1]) * 1024L * 1024;

                    configs.Add(config);
                }

                foreach (var config in configs)
                {
                    ProvisionVirtualMachine(config);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"导入失败: {ex.Message}", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private async void ImportCsvButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "CSV文件 (*.csv)|*.csv";
                openFileDialog.Title = "导入虚拟机配置";

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    var loadingDialog = new LoadingDialog("正在导入虚拟机配置...");
                    loadingDialog.Show(this);
                    this.Enabled = false;

                    try
                    {
                        string filePath = openFileDialog.FileName;

                        await ImportVirtualMachinesAsync(filePath);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show($"导入失败: {ex.Message}", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    finally
                    {
                        loadingDialog.Hide();
                        loadingDialog.Close();
                        this.Enabled = true;
                    }
                }
            }
        }
    }
}
