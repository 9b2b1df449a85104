/*
 * Runs a PowerShell query for one remote host on a background thread and logs either a single
 * success line or each returned error, and refreshes the VM list in the background before resizing
 * the log panel. Failures are reported through AppendOutput or a message box instead of being
 * thrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace HyperVManager
{
    public partial class MainForm : Form
    {

        /// <summary>
        /// 执行远程PowerShell命令
        /// </summary>
        /// <param name="hostName">主机名</param>
        private async Task ExecuteRemotePowerShellCommand(string hostName)
        {
            try
            {
                // Uri.CheckHostName gives Unknown for text that is neither a DNS name nor an IP
                // literal, so "my host" is rejected before connecting.
                if (string.IsNullOrWhiteSpace(hostName) || Uri.CheckHostName(hostName) == UriHostNameType.Unknown)
                {
                    AppendOutput($"{hostName} 批量指令失败: 无效的主机名");
                    return;
                }

                AppendOutput($"正在连接到 {hostName}...");

                string query = "<query-prefix>" + hostName + "<query-suffix>";

                // 执行PowerShell脚本
                var results = await Task.Run(() => InvokePowerShell(query));

                // An empty result list also counts as success.
                if (!results.Any(r => r.IsError))
                {
                    AppendOutput($"{hostName} 批量顺利指令测试成功");
                }
                else
                {
                    foreach (var result in results)
                    {
                        if (result.IsError)
                        {
                            AppendOutput($"{hostName} 批量指令失败: {result.Result}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppendOutput($"{hostName} 批量指令失败: {ex.Message}");
            }
        }

        /// <summary>
        /// 后台刷新虚拟机列表
        /// </summary>
        private async Task RefreshVmListAsync()
        {
            try
            {
                // ResizeLogPanel runs after the await, and only when RefreshVmList did not throw.
                await Task.Run(RefreshVmList);
                ResizeLogPanel();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message ?? "");
            }
        }
    }
}
