/*
 * Runs PowerShell scripts from the main form to read virtual machine details and change network
 * adapter addresses, and turns their output into display or log text. InvokePowerShell is the
 * shared runner: each call creates its own PowerShell instance and returns error records first,
 * then output lines, as PowerShellResult entries. It logs errors under a random id. QueryVmDetails
 * and ChangeNicIpAddress build scripts, pass them to it, catch any exception and report it as
 * text. The async methods each fill a state-machine object with the form and their arguments,
 * start it, and hand back its task where one exists.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        [AsyncStateMachine(typeof(CellClickHandler))]
        [DebuggerStepThrough]
        private void OnGridCellClickAsync(object sender, DataGridViewCellEventArgs e)
        {
            // The handler returns void, so the click event gets no task and any exception stays
            // inside the state machine's builder.
            CellClickHandler stateMachine = new CellClickHandler();

            stateMachine.Builder = AsyncVoidMethodBuilder.Create();

            stateMachine.Owner = this;

            stateMachine.sender = sender;

            stateMachine.CellArgs = e;

            // -1 is the not-yet-started state that Start begins from.
            stateMachine.State = -1;

            stateMachine.Builder.Start(ref stateMachine);
        }

        #region PowerShell Script Executor
        private string QueryVmDetails(string script)
        {
            try
            {
                // The prefix polls Get-VM every 3 seconds while any machine reports Starting.
                // $count breaks out after its 21st increment, so the wait is capped at about 63
                // seconds before the caller's script runs.
                string fullScript = @" 
$count = 0
while ((Get-VM | Where-Object { $_.state -eq ""Starting"" } | Measure-Object).Count -gt 0)
            {
                $count++
                Write-Output ""正在等待虚拟机启动 ...""
                Start-Sleep -s 3
                if ($count -gt 20) { break }
}

" + script + @"
# 检查是否有需要等待的虚拟机处于启动状态
if ((Get-VM | Where-Object { $_.state -eq ""Starting"" } | Measure-Object).Count -gt 0) {
    $output = Invoke-Expression $Invoke 2>&1 | Out-String
    Write-Output ""确保虚拟机进程已关闭... Waiting"" + $output
}
else {
    $output = Invoke-Expression $Invoke 2>&1 | Out-String
    Write-Output $output
}
";


                // 一次性执行所有PowerShell命令
                List<PowerShellResult> allOutputs = InvokePowerShell(fullScript);


                StringBuilder resultBuilder = new StringBuilder();


                // The first entry of the combined result list is dropped before parsing.
                foreach (var result in allOutputs.Skip(1))
                {
                    if (result.IsError || string.IsNullOrWhiteSpace(result.Result)) continue;

                    // The wait-loop messages contain no commas, so they fail the four-field check
                    // below and are skipped.
                    foreach (string line in result.Result.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] parts = line.Split(',');
                        // Expected line shape is state,memoryBytes,id,cpuCount. For example,
                        // "True,4294967296,7,2" yields ram 4294967296, vmId 7 and cpu_core "2". A
                        // line whose second or third field is not an integer is ignored.
                        if (parts.Length < 4 || !long.TryParse(parts[1].Trim(), out long ram) || !long.TryParse(parts[2].Trim(), out long vmId)) continue;
                        string isRunning = parts[0];
                        string cpu_core = parts[3];
                        string ramGB = FormatByteSize(ram);
                        // Only the exact text "True" selects the running label; "true" or any
                        // other value gets the stopped label.
                        resultBuilder.AppendLine("<ID>" + vmId + "</ID>" + "名称：" + (isRunning == "True" ? "开启" : "关闭") + " 内存：" + ramGB + " CPU核心数：" + cpu_core);
                    }
                }



                return resultBuilder.ToString().Trim();


            }
            catch (Exception ex)
            {
                // An exception, including one rethrown by InvokePowerShell, comes back as a
                // prefixed message string instead of escaping to the caller.
                return "执行失败：" + ex.Message;
            }
        }

        [AsyncStateMachine(typeof(ExportVmRunner))]
        [DebuggerStepThrough]
        private Task ExportVmReportAsync(string vmName, string exportPath)
        {
            // Same pattern as the click handler, but the Task from the builder is returned so
            // callers can await completion.
            ExportVmRunner stateMachine = new ExportVmRunner();

            stateMachine.builder = AsyncTaskMethodBuilder.Create();

            stateMachine.owner = this;

            stateMachine.vmName = vmName;

            stateMachine.exportPath = exportPath;

            stateMachine.state = -1;

            stateMachine.builder.Start(ref stateMachine);

            return stateMachine.builder.Task;
        }

        [AsyncStateMachine(typeof(DeleteVmRunner))]
        [DebuggerStepThrough]
        private Task DeleteVmAsync(string vmName)
        {
            DeleteVmRunner stateMachine = new DeleteVmRunner();

            stateMachine.builder = AsyncTaskMethodBuilder.Create();

            stateMachine.owner = this;

            stateMachine.vmName = vmName;

            stateMachine.state = -1;

            stateMachine.builder.Start(ref stateMachine);

            return stateMachine.builder.Task;
        }

        [AsyncStateMachine(typeof(StartVmRunner))]
        [DebuggerStepThrough]
        private Task RunStartVmAsync(string vmName)
        {
            StartVmRunner stateMachine = new StartVmRunner();

            stateMachine.MethodBuilder = AsyncTaskMethodBuilder.Create();

            stateMachine.Owner = this;

            stateMachine.vmName = vmName;

            stateMachine.State = -1;

            stateMachine.MethodBuilder.Start(ref stateMachine);

            return stateMachine.MethodBuilder.Task;
        }


        /// <summary>
        /// Validation failures, script errors and success are all appended to logTextBox. Nothing
        /// is returned or thrown.
        /// </summary>
        private void ChangeNicIpAddress(bool isStaticIp, string id, string gateway, string ip, string dns = null, string subnetMask = null, string[] macs = null)
        {
            if (string.IsNullOrEmpty(id))
            {
                logTextBox.Text = logTextBox.Text + "ID 不能为空" + Environment.NewLine;
                return;
            }

            // Gateway only needs to parse as any IP address, while ip must pass the stricter IPv4
            // check. DHCP mode (isStaticIp false) skips both.
            bool hasInvalidIPv4 = isStaticIp && (!IsValidIpAddress(gateway) || !isValidIPv4Address(ip));
            if (hasInvalidIPv4)
            {
                logTextBox.Text = logTextBox.Text + " 不是有效的 IPv4 地址" + Environment.NewLine;
                return;
            }

            // Each MAC fragment gets a "00" prefix, so ["1A2B3C4D5E"] becomes "001A2B3C4D5E". Null
            // or empty input gives an empty list.
            string macList = macs == null || macs.Length == 0 ? "" :
                      string.Join(",", macs.Select(c => $"00{c}"));

            string script = CommandPatterns.Commands.FormatCommand(
                "virtual_machine_nic_change_ip_address",
                id, subnetMask, subnetMask, subnetMask, isStaticIp.ToString(), gateway, ip, dns, macList
            );

            try
            {
                string[] errors = InvokePowerShell(script).Where(r => r.IsError).Select(r => r.Result).ToArray();
                // All error records are joined into one exception, so the catch below logs them as
                // a single failure line.
                if (errors.Length > 0) throw new Exception(string.Join(Environment.NewLine, errors));
                // In DHCP mode the line ends with the completion text instead of the address
                // values.
                logTextBox.Text = logTextBox.Text + "<" + id + "> " + subnetMask + " " + (isStaticIp ? gateway + " " + ip + " " + dns + " " + macList : "执行完成") + Environment.NewLine;
            }
            catch (Exception ex)
            {
                logTextBox.Text = logTextBox.Text + "<" + id + "> 执行失败：" + ex.Message + Environment.NewLine;
            }

        }


        private int CountNetmaskBits(string netmask)
        {
            string[] arrString = netmask.Split('.');
            int num = 0;
            for (int i = 0; i < arrString.Length; i++)
            {
                byte b = byte.Parse(arrString[i]);
                num += CountSetBits(b);
            }
            return num;
        }


        private int CountSetBits(byte value)
        {
            int num = 0;

            // Shifts right eight times, adding the low bit each round; 0xF0 gives 4.
            for (int i = 0; i < 8; i++)
            {
                num += value & 1;
                value = (byte)(value >> 1);
            }

            return num;
        }

        private bool IsValidIpAddress(string ipString)
        {
            IPAddress iPAddress;
            return IPAddress.TryParse(ipString, out iPAddress);
        }

        private bool isValidIPv4Address(string ipString)
        {
            IPAddress iPAddress;
            // The first-octet limit of 223 rejects class D multicast and class E addresses; IPv6
            // input fails the family check.
            return IPAddress.TryParse(ipString, out iPAddress) && iPAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && iPAddress.GetAddressBytes()[0] <= 223;
        }

        /// <summary>
        /// Unlike InvokePowerShell, this ignores the error stream and returns only output objects
        /// as strings, with null objects becoming empty strings.
        /// </summary>
        private string[] RunScriptLines(string script)
        {
            PowerShell powerShell = PowerShell.Create();
            try
            {
                powerShell.AddScript(script);
                Collection<PSObject> collection = powerShell.Invoke();
                string[] strArray = new string[collection.Count];
                for (int index = 0; index < collection.Count; ++index)
                    strArray[index] = collection[index] != null ? collection[index].ToString() : string.Empty;
                return strArray;

            }
            finally
            {
                powerShell?.Dispose();

            }

        }

        private int NextRandomId()
        {
            // The upper bound is exclusive, so ids are six-digit values from 100000 to 999999.
            return random.Next(100000, 1000000);
        }

        private List<PowerShellResult> InvokePowerShell(string script)
        {
            Logger logger = new Logger();
            int logId = NextRandomId();
            List<PowerShellResult> results = new List<PowerShellResult>();
            try
            {
                using (PowerShell powerShell = PowerShell.Create())
                {
                    powerShell.AddScript(script);
                    Collection<PSObject> output = powerShell.Invoke();
                    // The script text is logged again before each error record, all under the same
                    // logId so they can be correlated.
                    if (powerShell.Streams.Error.Count > 0)
                    {
                        foreach (ErrorRecord error in powerShell.Streams.Error)
                        {
                            logger.LogMessage("PowerShell 脚本：" + script, logId);
                            string message = string.Format("PowerShell 错误：{0}", error);
                            logger.LogMessage(message, logId);
                            results.Add(new PowerShellResult { Result = message, IsError = true });
                        }
                    }
                    for (int i = 0; i < output.Count; i++)
                    {
                        string line = output[i] != null ? output[i].ToString() : string.Empty;
                        results.Add(new PowerShellResult { Result = line, IsError = false });
                    }
                    // Guarantees a non-empty list: a silent, error-free run yields one success
                    // placeholder entry.
                    if (output.Count == 0 && powerShell.Streams.Error.Count == 0)
                    {
                        string message = "执行成功，无输出";
                        results.Add(new PowerShellResult { Result = message, IsError = false });
                    }
                    return results;
                }
            }
            catch (Exception ex)
            {
                logger.LogMessage("执行 PowerShell 出错：" + ex.Message, logId);
                results.Add(new PowerShellResult { Result = "执行失败：" + ex.Message, IsError = true });
                // The exception is rethrown after logging, so callers must catch it.
                throw;
            }
        }
        #endregion

    }
}
