/*
 * Creates and starts a batch of Hyper-V virtual machines described by a VirtualMachineConfig,
 * writing progress to a log text box. ProvisionVirtualMachine works out each machine's name and
 * folder and copies the template disk into that folder. It then runs PowerShell commands built
 * from resource string templates to create the machine, optionally add bandwidth limits and a data
 * disk, and start it. Once the whole batch is done, ConfigureVirtualMachine goes over the same
 * names again and re-sends the start command to any machine whose reported state matches a
 * resource value. All status lines go through AppendOutput, which can be called from any thread.
 */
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
using static StringResources.ResourceStrings;

namespace HyperVManager
{
    /// <summary>
    /// 主窗口类
    /// </summary>
    public partial class MainForm : Form
    {
        #region 私有方法

        /// <summary>
        /// Each machine is handled inside its own try block, and every failure path ends with
        /// continue, so a bad machine is only logged and the loop moves on. ConfigureVirtualMachine
        /// runs once after the loop, whatever the individual machines did.
        /// </summary>
        private void ProvisionVirtualMachine(VirtualMachineConfig config)
        {
            for (int vmIndex = 0; vmIndex < config.Count; vmIndex++)
            {
                // A numeric suffix is added only when more than one machine is requested. For
                // example, VMName "Web" with Count 3 gives Web01, Web02 and Web03, while Count 1
                // gives plain "Web".
                string vmName = config.Count > 1
                    ? string.Format("{0}{1:D2}", config.VMName, vmIndex + 1)
                    : config.VMName;
                string vmPath = Path.Combine(config.StoragePath, vmName);
                string vhdPath = Path.Combine(vmPath, vmName + "64.vhdx");
                AppendOutput(GetString(23022) + vmName);

                try
                {
                    // An existing disk file counts as an already created machine, so running the
                    // method again skips that machine without touching it.
                    if (File.Exists(vhdPath))
                    {
                        AppendOutput($"电脑名 {vhdPath} 已存在，跳过创建。");
                        continue;
                    }

                    if (!Directory.Exists(vmPath))
                    {
                        Directory.CreateDirectory(vmPath);
                    }
                    // Existing files at the target path are overwritten. The create command built
                    // next passes memory as MemorySizeInGB * 1024, so 4 becomes 4096.
                    File.Copy(config.TemplatePath, vhdPath, true);

                    // 创建VM命令
                    string command = string.Format(GetString(23068), new object[]
                    {
                        vmName,
                        config.MemorySizeInGB * 1024L,
                        config.StoragePath,
                        vhdPath,
                        config.SwitchName,
                        vmName,
                        config.CPUCount,
                        config.EnableDynamicMemory
                            ? GetString(23596) + vmName + GetString(23708)
                            : GetString(23596) + vmName + GetString(23644),
                        config.EnableCheckpoint
                            ? GetString(11980) + vmName + GetString(23826)
                            : GetString(11980) + vmName + GetString(23770)
                    });

                    // Bandwidth commands are added only when at least one bound is positive;
                    // leaving both at zero sends no bandwidth command at all.
                    if (config.BandwidthMin > 0 || config.BandwidthMax > 0)
                    {
                        // An inverted range aborts this machine. Both values are logged after
                        // dividing by 1024 twice, so 104857600 shows as 100. The copied disk is
                        // deleted, so the existence check lets a later run try this machine again.
                        if (config.BandwidthMax < config.BandwidthMin)
                        {
                            AppendOutput(string.Format(GetString(23886),
                                config.BandwidthMax / 1024 / 1024,
                                config.BandwidthMin / 1024 / 1024));
                            File.Delete(vhdPath);
                            continue;
                        }

                        // 创建带宽控制命令
                        command += string.Format(GetString(23990), vmName, config.BandwidthMax, config.BandwidthMin);
                        AppendOutput(string.Format(GetString(24214),
                            config.BandwidthMax / 1024 / 1024,
                            config.BandwidthMin / 1024 / 1024));
                    }

                    // 获取创建结果
                    var result = InvokePowerShell(command);
                    // When the create command reports any error, every error item is logged and
                    // the copied disk is removed, for the same retry reason as above.
                    if (result.Any(r => r.IsError))
                    {
                        foreach (var item in result)
                        {
                            if (item.IsError)
                            {
                                AppendOutput(GetString(24290) + item.Result);
                            }
                        }
                        File.Delete(vhdPath);
                        continue;
                    }

                    AppendOutput(GetString(24316) + vmName + GetString(24330));

                    // Zero or less means no data disk. The size is passed in bytes, and the L
                    // suffix keeps the arithmetic in long: 50 gives 53,687,091,200, which is
                    // beyond the int range.
                    if (config.DiskSizeInGB > 0)
                    {
                        string diskName = vmName + GetString(24348);
                        string diskPath = Path.Combine(vmPath, diskName);
                        string diskCommand = string.Format(GetString(24372), diskPath,
                            config.DiskSizeInGB * 1024L * 1024L * 1024L);
                        AppendOutput(GetString(24506) + diskName + GetString(24526));

                        var diskResult = InvokePowerShell(diskCommand);
                        if (diskResult.Any(r => r.IsError))
                        {
                            foreach (var item in diskResult)
                            {
                                if (item.IsError)
                                {
                                    AppendOutput(GetString(24532) + string.Join(Environment.NewLine, new[] { item.Result }));
                                }
                            }
                            // When disk creation fails, attaching and starting are skipped for
                            // this machine, and its template copy stays in place.
                            continue;
                        }

                        AppendOutput(GetString(24560) + diskName + GetString(24576));
                        string attachCommand = string.Concat(new[]
                        {
                            GetString(24592), vmName, GetString(24704), diskPath, GetString(24526)
                        });
                        AppendOutput(GetString(24726) + diskName + GetString(24526));

                        var attachResult = InvokePowerShell(attachCommand);
                        // An attach failure is only logged; the start step below still runs.
                        if (attachResult.Any(r => r.IsError))
                        {
                            foreach (var item in attachResult)
                            {
                                if (item.IsError)
                                {
                                    AppendOutput(GetString(24746) + string.Join(Environment.NewLine, new[] { item.Result }));
                                }
                            }
                        }
                        else
                        {
                            AppendOutput(GetString(24784) + diskName + GetString(24800));
                        }
                    }

                    string startCommand = GetString(24814) + vmName + GetString(24526);
                    var startResult = InvokePowerShell(startCommand);
                    if (startResult.Any(r => r.IsError))
                    {
                        foreach (var item in startResult)
                        {
                            if (item.IsError)
                            {
                                AppendOutput(GetString(24850) + string.Join(Environment.NewLine, new[] { item.Result }));
                            }
                        }
                    }
                    else
                    {
                        AppendOutput(GetString(24316) + vmName + GetString(24876));
                    }
                }
                catch (Exception ex)
                {
                    AppendOutput($"创建虚拟电脑 '{vmName}' 时出错: {ex.Message}");
                }
            }

            // This second pass covers every derived name, including machines that were skipped or
            // failed above.
            ConfigureVirtualMachine(config);
        }

        private void ConfigureVirtualMachine(VirtualMachineConfig config)
        {
            for (int vmIndex = 0; vmIndex < config.Count; vmIndex++)
            {
                string vmName = config.Count > 1
                    ? string.Format("{0}{1:D2}", config.VMName, vmIndex + 1)
                    : config.VMName;
                string stateCommand = GetString(11804) + vmName + GetString(24932);

                var stateResult = InvokePowerShell(stateCommand);
                // When the state query fails, the machine is passed over without any log line.
                if (stateResult.Any(r => r.IsError))
                {
                    continue;
                }

                var first = stateResult.FirstOrDefault();
                // Only the first object returned by the state query is compared; the start command
                // sent for a match is not checked for errors.
                string state = first != null ? first.Result : null;
                if (state == GetString(17058))
                {
                    string startCommand = GetString(24814) + vmName + GetString(24526);
                    InvokePowerShell(startCommand);
                }
            }
        }
        #endregion
        #region 私有方法
        private void AppendOutput(string message)
        {
            // Off the UI thread, the call re-runs this same method through Invoke, which waits
            // until the text has been appended.
            if (logTextBox.InvokeRequired)
            {
                logTextBox.Invoke(new Action<string>(AppendOutput), new object[] { message });
                return;
            }
            logTextBox.AppendText(message + Environment.NewLine);
            // The caret is moved to the end before ScrollToCaret, so the newest line stays in
            // view.
            logTextBox.SelectionStart = logTextBox.Text.Length;
            logTextBox.ScrollToCaret();
        }
        #endregion
    }
}
