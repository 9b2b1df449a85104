using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace HyperVManager
{
    public partial class MainForm
    {
        /// <summary>
        /// 新建虚拟机的自动化：创建、启动、读取 IP
        /// </summary>
        private sealed class VmAutomationHelper
        {
            private readonly MainForm owner;

            public VmAutomationHelper(MainForm owner)
            {
                this.owner = owner;
            }

            public Task<bool> CreateVMOnlyAsync(VirtualMachineConfig config)
            {
                return Task.Run(() =>
                {
                    try
                    {
                        owner.ProvisionVirtualMachine(config);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        owner.AppendOutput("创建虚拟机失败：" + ex.Message);
                        return false;
                    }
                });
            }

            public async Task<bool> StartVMAsync(string vmName)
            {
                var results = await owner.RunVmCommandAsync(vmName, "启动虚拟机", "Start-VM -Name " + QuotePowerShellArgument(vmName));
                return results.Count > 0 && !results.Any(r => r.IsError);
            }

            public Task LogAndStatus(string text)
            {
                owner.AppendOutput(text);
                owner.Invoke(new Action(() => owner.statusLabel.Text = text));
                return Task.CompletedTask;
            }

            /// <summary>
            /// 读取新虚拟机的 IP 写入日志
            /// </summary>
            public async Task StartBatchRequestAsync(string vmName)
            {
                string script = "(Get-VMNetworkAdapter -VMName " + QuotePowerShellArgument(vmName) + ").IPAddresses -join ','";
                var results = await Task.Run(() => owner.InvokePowerShell(script));
                string ip = results.Where(r => !r.IsError).Select(r => owner.FirstIPv4Address(r.Result)).FirstOrDefault(a => a != "");
                owner.AppendOutput(string.IsNullOrEmpty(ip) ? vmName + "：未获取到 IP" : vmName + " 的 IP：" + ip);
            }
        }

        /// <summary>
        /// 最近创建的虚拟机，追加到程序目录下的 recent_vms.txt
        /// </summary>
        private static class VMRecentManager
        {
            public static string FromCreateVM(string vmName, long memoryMB, int cpuCount)
            {
                return string.Format("{0} {1} 内存:{2}MB CPU:{3}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), vmName, memoryMB, cpuCount);
            }

            public static void Add(string record)
            {
                File.AppendAllText(Path.Combine(Application.StartupPath, "recent_vms.txt"), record + Environment.NewLine);
            }
        }
    }

    public static class CommandPatterns
    {
        public static class Commands
        {
            /// <summary>
            /// 修改虚拟机网卡 IP：{0} 虚拟机 ID，{1} 子网，{4} 是否静态 IP，{5} 网关，{6} IP，{7} DNS，{8} 限定的 MAC 列表
            /// </summary>
            private const string NicChangeIpAddress = @"$ns = 'root\virtualization\v2'
$vm = Get-WmiObject -Namespace $ns -Class Msvm_ComputerSystem -Filter ""Name='{0}'""
$svc = Get-WmiObject -Namespace $ns -Class Msvm_VirtualSystemManagementService
$vssd = $vm.GetRelated('Msvm_VirtualSystemSettingData') | Where-Object {{ $_.VirtualSystemType -eq 'Microsoft:Hyper-V:System:Realized' }}
foreach ($port in $vssd.GetRelated('Msvm_SyntheticEthernetPortSettingData')) {{
    if ('{8}' -ne '' -and -not ('{8}'.Split(',') -contains ('00' + $port.Address))) {{ continue }}
    $cfg = $port.GetRelated('Msvm_GuestNetworkAdapterConfiguration') | Select-Object -First 1
    $cfg.DHCPEnabled = -not [bool]::Parse('{4}')
    if ([bool]::Parse('{4}')) {{ $cfg.IPAddresses = @('{6}'); $cfg.Subnets = @('{1}'); $cfg.DefaultGateways = @('{5}'); $cfg.DNSServers = @('{7}') }}
    $svc.SetGuestNetworkAdapterConfiguration($vm.Path, @($cfg.GetText(1))) | Out-Null
}}";

            public static string FormatCommand(string name, params object[] args)
            {
                if (name != "virtual_machine_nic_change_ip_address")
                {
                    throw new ArgumentException("未知的命令：" + name);
                }
                return string.Format(NicChangeIpAddress, args);
            }
        }
    }
}
