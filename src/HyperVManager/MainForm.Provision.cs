using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Windows.Forms;
using System.Web;
using System.Security.Cryptography;
using System.Timers;
using System.Security.Principal;
using System.Management;
using System.Resources; 

namespace HyperVManager
{
    /// <summary>
    /// 主窗口类
    /// </summary>
    public partial class MainForm : Form
    {
        #region 私有方法

        private void ProvisionVirtualMachine(VirtualMachineConfig config)
        {
            for (int vmIndex = 0; vmIndex < config.Count; vmIndex++)
            {
                string vmName = config.Count > 1
                    ? string.Format("{0}{1:D2}", config.VMName, vmIndex + 1)
                    : config.VMName;
                string vmPath = Path.Combine(config.StoragePath, vmName);
                string vhdPath = Path.Combine(vmPath, vmName + "64.vhdx");
                AppendOutput((string)BoxInt(23022) + vmName);

                try
                {
                    if (File.Exists(vhdPath))
                    {
                        AppendOutput($"电脑名 {vhdPath} 已存在，跳过创建。");
                        continue;
                    }

                    if (!Directory.Exists(vmPath))
                    {
                        Directory.CreateDirectory(vmPath);
                    }
                    File.Copy(config.TemplatePath, vhdPath, true);

                    // 创建VM命令
                    string command = string.Format((string)BoxInt(23068), new object[]
                    {
                        vmName,
                        config.MemorySizeInGB * 1024L,
                        config.StoragePath,
                        vhdPath,
                        config.SwitchName,
                        vmName,
                        config.CPUCount,
                        config.EnableDynamicMemory
                            ? (string)BoxInt(23596) + vmName + (string)BoxInt(23708)
                            : (string)BoxInt(23596) + vmName + (string)BoxInt(23644),
                        config.EnableCheckpoint
                            ? (string)BoxInt(11980) + vmName + (string)BoxInt(23826)
                            : (string)BoxInt(11980) + vmName + (string)BoxInt(23770)
                    });

                    if (config.BandwidthMin > 0 || config.BandwidthMax > 0)
                    {
                        if (config.BandwidthMax < config.BandwidthMin)
                        {
                            AppendOutput(string.Format((string)BoxInt(23886),
                                config.BandwidthMax / 1024 / 1024,
                                config.BandwidthMin / 1024 / 1024));
                            File.Delete(vhdPath);
                            continue;
                        }

                        // 创建带宽控制命令
                        command += string.Format((string)BoxInt(23990), vmName, config.BandwidthMax, config.BandwidthMin);
                        AppendOutput(string.Format((string)BoxInt(24214),
                            config.BandwidthMax / 1024 / 1024,
                            config.BandwidthMin / 1024 / 1024));
                    }

                    // 获取创建结果
                    var result = InvokePowerShell(command);
                    if (result.Any(r => r.IsError))
                    {
                        foreach (var item in result)
                        {
                            if (item.IsError)
                            {
                                AppendOutput((string)BoxInt(24290) + item.Result);
                            }
                        }
                        File.Delete(vhdPath);
                        continue;
                    }

                    AppendOutput((string)BoxInt(24316) + vmName + (string)BoxInt(24330));

                    if (config.DiskSizeInGB > 0)
                    {
                        string diskName = vmName + (string)BoxInt(24348);
                        string diskPath = Path.Combine(vmPath, diskName);
                        string diskCommand = string.Format((string)BoxInt(24372), diskPath,
                            config.DiskSizeInGB * 1024L * 1024L * 1024L);
                        AppendOutput((string)BoxInt(24506) + diskName + (string)BoxInt(24526));

                        var diskResult = InvokePowerShell(diskCommand);
                        if (diskResult.Any(r => r.IsError))
                        {
                            foreach (var item in diskResult)
                            {
                                if (item.IsError)
                                {
                                    AppendOutput((string)BoxInt(24532) + string.Join(Environment.NewLine, new[] { item.Result }));
                                }
                            }
                            continue;
                        }

                        AppendOutput((string)BoxInt(24560) + diskName + (string)BoxInt(24576));
                        string attachCommand = string.Concat(new[]
                        {
                            (string)BoxInt(24592), vmName, (string)BoxInt(24704), diskPath, (string)BoxInt(24526)
                        });
                        AppendOutput((string)BoxInt(24726) + diskName + (string)BoxInt(24526));

                        var attachResult = InvokePowerShell(attachCommand);
                        if (attachResult.Any(r => r.IsError))
                        {
                            foreach (var item in attachResult)
                            {
                                if (item.IsError)
                                {
                                    AppendOutput((string)BoxInt(24746) + string.Join(Environment.NewLine, new[] { item.Result }));
                                }
                            }
                        }
                        else
                        {
                            AppendOutput((string)BoxInt(24784) + diskName + (string)BoxInt(24800));
                        }
                    }

                    string startCommand = (string)BoxInt(24814) + vmName + (string)BoxInt(24526);
                    var startResult = InvokePowerShell(startCommand);
                    if (startResult.Any(r => r.IsError))
                    {
                        foreach (var item in startResult)
                        {
                            if (item.IsError)
                            {
                                AppendOutput((string)BoxInt(24850) + string.Join(Environment.NewLine, new[] { item.Result }));
                            }
                        }
                    }
                    else
                    {
                        AppendOutput((string)BoxInt(24316) + vmName + (string)BoxInt(24876));
                    }
                }
                catch (Exception ex)
                {
                    AppendOutput($"创建虚拟电脑 '{vmName}' 时出错: {ex.Message}");
                }
            }

            ConfigureVirtualMachine(config);
        }

        private void ConfigureVirtualMachine(VirtualMachineConfig config)
        {
            for (int vmIndex = 0; vmIndex < config.Count; vmIndex++)
            {
                string vmName = config.Count > 1
                    ? string.Format("{0}{1:D2}", config.VMName, vmIndex + 1)
                    : config.VMName;
                string stateCommand = (string)BoxInt(11804) + vmName + (string)BoxInt(24932);

                var stateResult = InvokePowerShell(stateCommand);
                if (stateResult.Any(r => r.IsError))
                {
                    continue;
                }

                var first = stateResult.FirstOrDefault();
                string state = first != null ? first.Result : null;
                if (state == (string)BoxInt(17058))
                {
                    string startCommand = (string)BoxInt(24814) + vmName + (string)BoxInt(24526);
                    InvokePowerShell(startCommand);
                }
            }
        }
        #endregion
        #region 私有方法
        private void AppendOutput(string message)
        {
            if (hostListTextBox.InvokeRequired)
            {
                hostListTextBox.Invoke(new Action<string>(AppendOutput), new object[] { message });
                return;
            }
            hostListTextBox.AppendText(message + Environment.NewLine);
            hostListTextBox.SelectionStart = hostListTextBox.Text.Length;
            hostListTextBox.ScrollToCaret();
        }
        #endregion
    }
}
