/*
 * Runs button commands against Hyper-V virtual machines from the main form. Each VM action builds
 * a PowerShell cmdlet line with the VM name passed through QuotePowerShellArgument.
 * RunVmCommandAsync runs that line on a background task and logs progress, each error or a success
 * line. Other handlers flip the select checkbox on every grid row, trim the log box, and center a
 * loading dialog over the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace HyperVManager
{

    public partial class MainForm : Form
    {
        private async void OnConnectClick(object sender, EventArgs e)
        {
        }

        private void ToggleAllRows(object sender, EventArgs e)
        {
            // Before loading completes, a click only refreshes status and leaves the rows
            // untouched.
            if (!IsLoaded)
            {
                RefreshStatus();
                return;
            }
            Button button = sender as Button;
            // The caption at click time sets the direction: if it is "全屏", every ColumnSelect cell
            // becomes false, otherwise true. The caption then swaps so the next click does the
            // opposite.
            bool isActive = button.Text == "全屏";
            foreach (DataGridViewRow row in vmGrid.Rows)
                row.Cells["ColumnSelect"].Value = !isActive;
            button.Text = isActive ? "退出全屏" : "全屏";
        }
        private async void OnCloseClick(object sender, EventArgs e)
        {
            CloseSelectedVms();
        }
        private async void OnDeleteClick(object sender, EventArgs e)
        {
        }
        private async void HandleRefreshClick(object sender, EventArgs e)
        {
        }
        private async void OnSaveClick(object sender, EventArgs e)
        {
        }
        private async void OnRebootClick(object sender, EventArgs e)
        {
        }
        private async void OnBackgroundRefreshClick(object sender, EventArgs e)
        {
            await RefreshInBackgroundAsync();
        }
        private void TrimLogTextBox(object sender, EventArgs e)
        {
            // Splitting with StringSplitOptions.None keeps empty entries, so a trailing newline
            // counts as a blank last line.
            string[] lines = logTextBox.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            // With three or fewer lines nothing changes; with five, Skip(2) keeps lines three to
            // five.
            if (lines.Length >= 4)
            {
                logTextBox.Text = string.Join(Environment.NewLine, lines.Skip(lines.Length - 3));
                // Reassigning Text resets the caret, so it is moved to the end to keep the newest
                // line visible.
                logTextBox.SelectionStart = logTextBox.Text.Length;
                logTextBox.ScrollToCaret();
            }
        }
        private async void OnCheckpointClick(object sender, EventArgs e)
        {
        }

        private async Task StartVmAsync(string vmName)
        {
            await RunVmCommandAsync(vmName, "启动虚拟机", "Start-VM -Name " + QuotePowerShellArgument(vmName));
        }

        private async Task ShowVmSettingsAsync(string vmName)
        {
            // Out-String -Stream yields one result per formatted line; error and blank results are
            // dropped before logging.
            var results = await RunVmCommandAsync(vmName, "读取虚拟机配置", "Get-VM -Name " + QuotePowerShellArgument(vmName) + " | Format-List Name,State,ProcessorCount,MemoryStartup,MemoryAssigned,DynamicMemoryEnabled,Uptime,Path | Out-String -Stream");
            foreach (var result in results.Where(r => !r.IsError && !string.IsNullOrWhiteSpace(r.Result)))
            {
                AppendOutput($"{vmName}: {result.Result}");
            }
        }

        private async Task RestartVmAsync(string vmName)
        {
            // -Force skips PowerShell's confirmation prompt, which could not be answered here.
            await RunVmCommandAsync(vmName, "重置虚拟机", "Restart-VM -Name " + QuotePowerShellArgument(vmName) + " -Force");
        }

        private async Task StopVmAsync(string vmName)
        {
            await RunVmCommandAsync(vmName, "关闭虚拟机", "Stop-VM -Name " + QuotePowerShellArgument(vmName) + " -Force");
        }

        private async Task<List<PowerShellResult>> RunVmCommandAsync(string vmName, string action, string script)
        {
            try
            {
                AppendOutput($"{vmName}: 正在{action}...");
                // Task.Run keeps PowerShell off the UI thread, and the await resumes on the UI
                // context for AppendOutput.
                var results = await Task.Run(() => InvokePowerShell(script));
                // A single error result marks the whole action as failed, and the success line is
                // written only when there are none.
                if (results.Any(r => r.IsError))
                {
                    foreach (var result in results.Where(r => r.IsError))
                    {
                        AppendOutput($"{vmName}: {action}失败 - {result.Result}");
                    }
                }
                else
                {
                    AppendOutput($"{vmName}: {action}成功");
                }
                return results;
            }
            catch (Exception ex)
            {
                // The exception is logged, not rethrown, and an empty list is returned, so
                // ShowVmSettingsAsync prints nothing.
                AppendOutput($"{vmName}: {action}失败 - {ex.Message}");
                return new List<PowerShellResult>();
            }
        }

        private void CenterLoadingDialog(LoadingDialog dialog)
        {
            // 将 Loading 居中
            var rect = Bounds;
            // Each axis is offset by half the size difference; with the form at X=100, width 800
            // and a dialog 200 wide, X = 100 + 300 = 400.
            Point location = new Point(rect.X + (rect.Width - dialog.Width) / 2, rect.Y + (rect.Height - dialog.Height) / 2);
            dialog.Location = location;
        }
    }
}
