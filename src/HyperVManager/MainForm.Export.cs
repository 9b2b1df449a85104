/*
 * Exports Hyper-V virtual machines and reports their settings by building PowerShell scripts and
 * running them through InvokePowerShell on a thread-pool thread, which keeps the form responsive.
 * Each VM name and path is passed through EscapePowerShellLiteral before it is placed inside
 * single quotes in a script. Both export methods check the returned entries' IsError flags and
 * write progress and results to the output pane through AppendOutput. Exceptions are reported as
 * text instead of being passed to the awaiting caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        // 导出 虚拟机
        private async Task ExportVirtualMachineAsync(string vmName, string exportPath)
        {
            // Exceptions from building or running the script are caught below and printed, so they
            // do not reach the caller.
            try
            {
                AppendOutput($"{vmName}: 开始导出虚拟机...");

                // -Force lets Export-VM run without asking for confirmation. For example, a VM
                // named Lab'01 is written as 'Lab''01', which PowerShell reads back as Lab'01.
                string script = $"Export-VM -Name '{EscapePowerShellLiteral(vmName)}' -Path '{EscapePowerShellLiteral(exportPath)}' -Force";

                // InvokePowerShell is synchronous, so Task.Run moves it off the UI thread. When
                // this method is called from the UI thread, the await resumes there, so the
                // AppendOutput calls below run on the form's thread.
                var results = await Task.Run(() => InvokePowerShell(script));

                // One error entry among the results is enough to treat the whole export as failed.
                // In that case only the error entries are printed, one line each, and no success
                // line appears.
                if (results.Any(r => r.IsError))
                {
                    foreach (var result in results)
                    {
                        if (result.IsError)
                        {
                            AppendOutput($"导出失败 - {result.Result}");
                        }
                    }
                }
                else
                {
                    // The reported location is only text made by joining exportPath and vmName
                    // with a backslash. It is not checked on disk.
                    AppendOutput($"{vmName}: 虚拟机导出成功，保存到: {exportPath}\\{vmName}");
                }
            }
            catch (Exception ex)
            {
                AppendOutput($"{vmName}: 导出过程出错 - {ex.Message}");
            }
        }

        /// <summary>
        /// Collects TPM key-protector data and a command line for each network adapter of one VM as
        /// JSON, then prints it. The result goes only to the output pane.
        /// </summary>
        private async Task ExportVmInfoAsync(string vmName)
        {
            try
            {
                // In the interpolated verbatim script below, doubled braces become literal
                // PowerShell braces and doubled quotes become literal double quotes. The script
                // reads the VM and its security settings. For a generation 2 VM with TPM enabled
                // and a matching key protector, it extracts the TPM property and re-wraps the
                // protector as a string, but only when the UntrustedGuardian guardian exists.
                // Otherwise both values stay null.
                AppendOutput($"{vmName}: 开始导出VM信息...");

                // 导出VM信息
                string script = $@"
                        try {{
                            # 获取VM基本信息
                            $mv = Get-VM -Name '{EscapePowerShellLiteral(vmName)}'
                            $vmName = $mv.Name
                            $Generation = $mv.Generation
                            $vmSecurity = Get-VMSecurity -VM $mv
            
                            # 获取TPM配置
                            $TpmProperty = $null
                            $TpmProtector = $null
                            $EncryptionOn = $false
                            If ($Generation -eq 2 -And $vmSecurity.TpmEnabled -And $null -ne ($mv.KeyProtector | Where {{$_.Length -gt $MinLengthHgsKeyProtector}})) {{
                                    $EncryptionOn = $true
                                    $oldOwner = Get-HgsGuardian UntrustedGuardian -ErrorAction SilentlyContinue
                                    If ($oldOwner) {{
                                        $TpmProperty = (Get-HgsKeyProtectorTpmProperty -KeyProtector $mv.KeyProtector).TpmProperty
                                        $TpmProtector = [string](ConvertTo-HgsKeyProtector -Owner $oldOwner -TpmProperty $TpmProperty)
                                    }}
                            }}
                            
                            # 获取网络适配器配置
                            $networkadaptersConfiguration = @()
                            Foreach ($networkAdapter in $mv.NetworkAdapters) {{
                                $macAdressSpoofing = 'Off'
                                if ($networkAdapter.MacAddressSpoofing -eq 'On') {{
                                    $macAdressSpoofing = 'On'
                                }}
                                $dhcpGuard = 'Off'
                                if ($networkAdapter.DhcpGuard -eq 'On') {{
                                    $dhcpGuard = 'On'
                                }}
                                $routerGuard = 'Off'
                                if ($networkAdapter.RouterGuard -eq 'On') {{
                                    $routerGuard = 'On'
                                }}
                                $portMirroring = 'None'
                                if ($networkAdapter.PortMirroringMode -eq 'None') {{
                                    $portMirroring = 'None'
                                }} else {{ 
                                    $portMirroring = $networkAdapter.PortMirroringMode
                                }}
                                $ieee = 'Off'
                                if ($networkAdapter.IeeePriorityTag -eq 'On') {{
                                    $ieee = 'On'
                                }}
                                $virtualSubnetId = 0
                                $allowTeaming = 'Off'
                                if ($networkAdapter.AllowTeaming -eq 'On') {{
                                    $allowTeaming = 'On'
                                }}
                                $vmqWeight = 100
                                $iovWeight = $(if ($networkAdapter.IovWeight) {{ $networkAdapter.IovWeight }} else {{ 100 }})
                                $iovInterruptionModeration = $networkAdapter.IovInterruptMode
                                $iovQueuePairsRequested = $networkAdapter.IovUsage
                                $dynamicIov = $networkAdapter.DynamicIovMode
                                $activationFromGuest = $networkAdapter.AppActivationAllowed
                                $isolationMode = $networkAdapter.IsolationMode
                                $wilrmProfile = $networkAdapter.WLRMProfile
                                $deviceNaming = $networkAdapter.DeviceNaming
                                $iovVFModeSupport = $networkAdapter.IovVFModeSupport
                                $iovVFModeCurrentUsage = $networkAdapter.IovVFModeCurrentUsage
                                $iovGeneralStats = $networkAdapter.IovGeneralStats
                                $iovFunctionStats = $networkAdapter.IovFunctionStats
                                $isEnhancedSessionModeAllowed = $false
                                if ($Generation -ne 2) {{
                                    $isEnhancedSessionModeAllowed = $MyInvocation.MyCommand.Module.PrivateData.IsEnhancedSessionModeAllowed
                                }}
                                if ($networkAdapter.IsLegacy) {{
                                    $networkAdapterConfig = ""Add-VMNetworkAdapter -VMName "" + $vmName + "" -Name "" + $networkAdapter.Name  + "" -IsLegacy $true -SwitchName "" + $networkAdapter.SwitchName + "" -MacAddress "" + $networkAdapter.MacAddress + "" -MacAddressSpoofing "" + $macAdressSpoofing + "" -DHCPGuard "" + $dhcpGuard + "" -RouterGuard "" + $routerGuard + "" -PortMirroring "" + $portMirroring + "" -NotMonitoredInCluster $false -ResourcePoolName "" + $networkAdapter.ResourcePoolName + "" -IeeePriorityTag "" + $ieee + "" -VirtualSubnetId "" + $virtualSubnetId + "" -AllowTeaming "" + $allowTeaming + "" -VMQWeight "" + $vmqWeight + "" -IovWeight "" + $iovWeight + "" -IovInterruptionModeration "" + $iovInterruptionModeration + "" -IovQueuePairsRequested "" + $iovQueuePairsRequested + "" -DynamicIov "" + $dynamicIov + "" -ActivationFromGuest "" + $activationFromGuest + "" -IsolationMode "" + $isolationMode + "" -WlrmProfile "" + $wilrmProfile + "" -DeviceNaming "" + $deviceNaming + "" -IovVFModeSupport "" + $iovVFModeSupport + "" -IovVFModeCurrentUsage "" + $iovVFModeCurrentUsage + "" -IovGeneralStats "" + $iovGeneralStats + "" -IovFunctionStats "" + $iovFunctionStats + "" -IsEnhancedSessionModeAllowed "" + $isEnhancedSessionModeAllowed
                                }}
                                Else {{
                                    $networkAdapterConfig = ""Get-VMSwitch -Name "" + $networkAdapter.Name + "" | Connect-VMNetworkAdapter -VMName "" + $vmName + "" -SwitchName "" + $networkAdapter.SwitchName  + "" -MacAddress "" + $networkAdapter.MacAddress + "" -MacAddressSpoofing "" + $macAdressSpoofing + "" -DHCPGuard "" + $dhcpGuard + "" -RouterGuard "" + $routerGuard + "" -PortMirroring "" + $portMirroring + "" -NotMonitoredInCluster $false -ResourcePoolName "" + $networkAdapter.ResourcePoolName + "" -IeeePriorityTag "" + $ieee + "" -VirtualSubnetId "" + $virtualSubnetId + "" -AllowTeaming "" + $allowTeaming + "" -VMQWeight "" + $vmqWeight + "" -IovWeight "" + $iovWeight + "" -IovInterruptionModeration "" + $iovInterruptionModeration + "" -IovQueuePairsRequested "" + $iovQueuePairsRequested + "" -DynamicIov "" + $dynamicIov + "" -ActivationFromGuest "" + $activationFromGuest + "" -IsolationMode "" + $isolationMode + "" -WlrmProfile "" + $wilrmProfile + "" -DeviceNaming "" + $deviceNaming + "" -IovVFModeSupport "" + $iovVFModeSupport + "" -IovVFModeCurrentUsage "" + $iovVFModeCurrentUsage + "" -IovGeneralStats "" + $iovGeneralStats + "" -IovFunctionStats "" + $iovFunctionStats + "" -IsEnhancedSessionModeAllowed "" + $isEnhancedSessionModeAllowed
                                }}
                                $networkadaptersConfiguration += $networkAdapterConfig
                            }}
                            
                            # 创建VM信息对象
                            $result = @{{
                                TpmProperty = $TpmProperty
                                TpmProtector = $TpmProtector
                                NetworkadaptersConfiguration = $networkadaptersConfiguration
                            }}
                            
                            $result | ConvertTo-Json -Depth 5
                        }} catch {{
                            Write-Error ""获取VM信息失败: $($_.Exception.Message)""
                            Write-Output ""错误详情: $($_.ScriptStackTrace)""
                        }}
                        ";

                // The script turns each network adapter into a command line held as text. Legacy
                // adapters get an Add-VMNetworkAdapter line; other adapters get Get-VMSwitch piped
                // into Connect-VMNetworkAdapter. A switch-like setting becomes 'On' only when the
                // adapter reports 'On', and 'Off' otherwise. An IovWeight of 0 or null becomes
                // 100, while VMQWeight and VirtualSubnetId are fixed at 100 and 0. The hashtable
                // is emitted through ConvertTo-Json at depth 5.
                var results = await Task.Run(() => InvokePowerShell(script));

                // The script's own catch writes an error record plus a stack-trace line. A failure
                // inside the script therefore comes back in the results rather than as an
                // exception here.
                if (results.Any(r => r.IsError))
                {
                    foreach (var result in results.Where(r => r.IsError))
                    {
                        AppendOutput($"{vmName}: 导出VM信息失败 - {result.Result}");
                    }
                    // Returning here skips the non-error entries and the success message. That
                    // includes the stack-trace line the script writes when it fails.
                    return;
                }
                foreach (var result in results)
                {
                    // Each non-error entry is printed as it is; the JSON text from ConvertTo-Json
                    // is what the script normally outputs.
                    AppendOutput(result.Result);
                }
                AppendOutput($"{vmName}: VM信息已导出");
            }
            catch (Exception ex)
            {
                // Exceptions thrown by Task.Run or InvokePowerShell end up here and are printed
                // with their message only.
                AppendOutput($"{vmName}: 连接到主机时出错: {ex.Message}");
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit between single quotes in a PowerShell
        /// script. For example, it's becomes it''s, which PowerShell reads back as it's. A null
        /// input returns null, which string interpolation renders as empty, giving ''.
        /// </summary>
        private static string EscapePowerShellLiteral(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
