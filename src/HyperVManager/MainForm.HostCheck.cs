/*
 * Runs Hyper-V host actions on a remote machine through PowerShell remoting and reports progress
 * to the form's output. Each async method builds an Invoke-Command script with the host name
 * passed through QuotePowerShellArgument. It then runs InvokePowerShell on a worker thread and
 * writes either the error results or one success line through AppendOutput. Exceptions are caught
 * and reported instead of being rethrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        private async Task CreateSwitchAsync(string hostName)
        {
            try
            {
                AppendOutput($"{hostName}: 正在创建交换机...");
                // Doubled braces are escapes in the interpolated string and become single braces
                // in the script. A Private switch is created only when none named 'Default Switch'
                // exists, so a repeat run leaves the existing switch alone.
                string script = $@"Invoke-Command -ComputerName {QuotePowerShellArgument(hostName)} -ScriptBlock {{
                        $switch = Get-VMSwitch -Name 'Default Switch' -ErrorAction SilentlyContinue
                        if ($switch -eq $null) {{
                            New-VMSwitch -Name 'Default Switch' -SwitchType Private | Out-Null
                        }}
                    }}";
                // Task.Run keeps the blocking PowerShell call off the calling thread.
                var results = await Task.Run(() => InvokePowerShell(script));
                
                // A single error result marks the whole step as failed, and success is reported
                // only when no result is an error.
                if (results.Any(r => r.IsError))
                {
                    foreach (var result in results.Where(r => r.IsError))
                    {
                        AppendOutput($"{hostName}: 创建交换机失败 - {result.Result}");
                    }
                }
                else
                {
                    AppendOutput($"{hostName}: 交换机创建成功");
                }
            }
            catch (Exception ex)
            {
                AppendOutput($"{hostName}: 创建交换机失败 - {ex.Message}");
            }
        }

        private async Task CheckHostAsync(string hostName)
        {
            try
            {
                AppendOutput($"{hostName}: 正在检查主机...");
                string script = $@"Invoke-Command -ComputerName {QuotePowerShellArgument(hostName)} -ScriptBlock {{
                        Get-VMHost | Out-Null
                    }}";
                var results = await Task.Run(() => InvokePowerShell(script));

                if (results.Any(r => r.IsError))
                {
                    foreach (var result in results)
                    {
                        if (result.IsError)
                        {
                            // Unlike the switch messages, these error lines carry no host-name
                            // prefix.
                            AppendOutput("错误: " + string.Join(Environment.NewLine, result.Result));
                        }
                    }
                }
                else
                {
                    AppendOutput($"{hostName}: 主机检查通过");
                }
            }
            catch (Exception ex)
            {
                AppendOutput($"{hostName}: 主机检查失败 - {ex.Message}");
            }
        }

        private static string QuotePowerShellArgument(string value)
        {
            // Single quotes make PowerShell read the name literally, and each embedded quote is
            // doubled: a'b becomes 'a''b', and null becomes ''.
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }
    }
}
