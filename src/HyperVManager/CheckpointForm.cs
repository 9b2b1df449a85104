/*
 * Lets the user manage checkpoints for one Hyper-V virtual machine, whose name the caller must put
 * into lblVMName before the form loads. On load, a worker thread asks PowerShell whether automatic
 * checkpoints are available, and the answer sets both the checkbox and the create button. Ticking
 * the checkbox switches automatic checkpoints in the background after a confirmation, and the
 * button runs a checkpoint script. Every PowerShell call goes through RunPowerShell, which returns
 * errors and output as MainForm.PowerShellResult entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace HyperVManager
{
    public partial class CheckpointForm : Form
    {
        public string Host;

        /// <summary>
        /// This is the only source of the request ids that tie together the log lines of one
        /// RunPowerShell call.
        /// </summary>
        private Random random = new Random();

        public CheckpointForm()
        {
            InitializeComponent();
        }

        // 处理窗体加载事件
        private async void CheckpointForm_Load(object sender, EventArgs e)
        {
            // 异步检查是否支持开机自动创建快照
            string vmName = lblVMName.Text;
            // Stays false if the query throws, so a failed check leaves the checkbox unchecked and
            // the create button disabled.
            bool supported = false;
            try
            {
                supported = await Task.Run(() => IsAutomaticSnapshotSupported(vmName));
            }
            catch (Exception ex)
            {
                MessageBox.Show($"操作失败: {ex.Message}", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            chkAutoCheckpoint.Checked = supported; // 默认启用快照（如果支持）
            btnCreateCheckpoint.Enabled = supported;
        }

        /// <summary>
        /// Returns true only when the first entry is not an error and its text is "True". The
        /// script emits, per matching VM, whether AutomaticCheckpointsEnabled is non-null, so it
        /// reports that the setting exists, not that it is on. A failed Get-VM -Id lookup yields
        /// $null and so False. Doubling single quotes keeps the name inside the single-quoted
        /// literal, e.g. a'b becomes 'a''b'. Because RunPowerShell lists errors first, any
        /// PowerShell error also gives false.
        /// </summary>
        private bool IsAutomaticSnapshotSupported(string vmName)
        {
            // 每次调用都创建新的Runspace和PowerShell实例
            var results = RunPowerShell($@"
        Get-VM -Name '{vmName.Replace("'", "''")}' | ForEach-Object {{
            $vm = $_
            try {{
                $data = Get-VM -Id $vm.VMId -ErrorAction Stop
                [PsObject]@{{
                    VMId = $vm.VMId
                    AutomaticCheckpointsEnabled = $data.AutomaticCheckpointsEnabled
                }}
            }} catch {{
                [PsObject]@{{
                    VMId = $vm.VMId
                    AutomaticCheckpointsEnabled = $null
                }}
            }}
        }} | ForEach-Object {{ $_.AutomaticCheckpointsEnabled -ne $null }} | Select-Object -First 1
    ");

            return results.Any() && !results.First().IsError && results.First().Result.ToString().Equals("True", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Runs on a worker thread. Success is reported only when no entry is an error; otherwise
        /// all error messages are shown, one per line.
        /// </summary>
        private void SetAutomaticCheckpointsInBackground(string vmName, bool isEnabled)
        {
            string enabledText = isEnabled ? "True" : ResolveText(11960);
            string command = ResolveText(11980) + vmName + ResolveText(12016) + enabledText;
            try
            {
                var results = RunPowerShell(command);

                // 结果处理
                if (results.Any(r => r.IsError))
                {
                    MessageBox.Show($"操作失败：{string.Join("\n", results.Where(r => r.IsError).Select(r => r.Result))}",
                        "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show("快照操作成功", "完成", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show($"操作失败: {ex.Message}", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void chkAutoCheckpoint_CheckedChanged(object sender, EventArgs e)
        {

        }

        private async void btnCreateCheckpoint_Click(object sender, EventArgs e)
        {
            string vmName = lblVMName.Text;
            if (string.IsNullOrWhiteSpace(vmName))
            {
                MessageBox.Show(ResolveText(12254), "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            try
            {
                // Disabled while the script runs so a second click cannot start an overlapping
                // run.
                btnCreateCheckpoint.Enabled = false;
                await CreateCheckpointAsync(vmName);
                btnCreateCheckpoint.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResolveText(26254) + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shows one dialog per result entry, so two errors plus one output line give three
        /// dialogs. A run with no output and no errors still gets RunPowerShell's placeholder entry
        /// and thus one success dialog.
        /// </summary>
        private async Task CreateCheckpointAsync(string vmName)
        {
            try
            {
                string script = ResolveText(26152) + vmName + ResolveText(24526);
                var results = await Task.Run(() => RunPowerShell(script));

                // 遍历结果并提示
                foreach (var result in results)
                {
                    if (result.IsError)
                    {
                        MessageBox.Show(ResolveText(26198) + vmName + ResolveText(26214) + result.Result, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        MessageBox.Show(ResolveText(26198) + vmName + ResolveText(26234), "完成", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ResolveText(26198) + vmName + ResolveText(26214) + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs the script synchronously in a fresh PowerShell instance. It returns one error entry
        /// per ErrorRecord first, then one entry per output object in order, with null objects as
        /// empty text. Each error logs the full script under the same request id, and exceptions
        /// are logged and rethrown.
        /// </summary>
        private List<MainForm.PowerShellResult> RunPowerShell(string script)
        {
            Logger logger = new Logger();
            int requestId = NextRequestId();
            List<MainForm.PowerShellResult> results = new List<MainForm.PowerShellResult>();
            try
            {
                using (PowerShell powerShell = PowerShell.Create())
                {
                    powerShell.AddScript(script);
                    Collection<PSObject> output = powerShell.Invoke();
                    if (powerShell.Streams.Error.Count > 0)
                    {
                        foreach (ErrorRecord error in powerShell.Streams.Error)
                        {
                            logger.LogMessage(ResolveText(12156) + script, requestId);
                            string message = string.Format(ResolveText(12168), error);
                            logger.LogMessage(message, requestId);
                            results.Add(new MainForm.PowerShellResult { Result = message, IsError = true });
                        }
                    }
                    for (int i = 0; i < output.Count; i++)
                    {
                        string text = output[i] != null ? output[i].ToString() : string.Empty;
                        results.Add(new MainForm.PowerShellResult { Result = text, IsError = false });
                    }
                    // With neither output nor errors, a placeholder entry is added, so a normal
                    // return is never empty.
                    if (output.Count == 0 && powerShell.Streams.Error.Count == 0)
                    {
                        results.Add(new MainForm.PowerShellResult { Result = ResolveText(12194), IsError = false });
                    }
                    return results;
                }
            }
            catch (Exception ex)
            {
                logger.LogMessage(ResolveText(12208) + ex.Message, requestId);
                results.Add(new MainForm.PowerShellResult { Result = ResolveText(12238) + ex.Message, IsError = true });
                throw;
            }
        }

        private int NextRequestId()
        {
            // Six digits, 100000 to 999999, since the upper bound is exclusive; being random, ids
            // can repeat.
            return random.Next(100000, 1000000);
        }

        private void chkAutoCheckpoint_Click(object sender, EventArgs e)
        {
            string vmName = lblVMName.Text;
            if (string.IsNullOrEmpty(vmName))
            {
                MessageBox.Show(ResolveText(12254));
                return;
            }
            // Click is raised after the box has toggled, so Checked already holds the state the
            // user asked for.
            bool isEnabled = chkAutoCheckpoint.Checked;
            DialogResult result = MessageBox.Show(isEnabled
                    ? "在操作快照之前，强烈推荐先删除之前之前创建的快照并进行合并，否则虚拟机容易损坏。继续操作吗？"
                    : "当前虚拟机正处于业务运行状态，强行关闭自动快照模式，可能会导致虚拟机文件数据永久损坏。如有特殊需求需关闭自动快照，请先将虚拟机关机并使用删除快照功能合并块后操作",
                "确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result != DialogResult.Yes)
            {
                // Setting Checked from code raises CheckedChanged but not Click, so reverting does
                // not re-enter this handler.
                chkAutoCheckpoint.Checked = !isEnabled;
                return;
            }
            // Not awaited, so the button follows the requested state at once, before the command's
            // outcome is known.
            Task.Run(() => SetAutomaticCheckpointsInBackground(vmName, isEnabled));
            btnCreateCheckpoint.Enabled = isEnabled;
        }

        private static string ResolveText(int id)
        {
            return StringResources.ResourceStrings.GetString(id);
        }
    }
}
