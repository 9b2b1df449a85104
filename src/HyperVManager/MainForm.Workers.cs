using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using static StringResources.ResourceStrings;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        private sealed partial class RefreshTickHandler : IAsyncStateMachine
        {
            void IAsyncStateMachine.MoveNext()
            {
                try
                {
                    if (State != 0)
                    {
                        Awaiter = Form.RefreshVmListAsync().GetAwaiter();
                        if (!Awaiter.IsCompleted)
                        {
                            State = 0;
                            RefreshTickHandler stateMachine = this;
                            Builder.AwaitUnsafeOnCompleted(ref Awaiter, ref stateMachine);
                            return;
                        }
                    }
                    Awaiter.GetResult();
                }
                catch (Exception exception)
                {
                    State = -2;
                    Builder.SetException(exception);
                    return;
                }
                State = -2;
                Builder.SetResult();
            }

            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
            }
        }

        private sealed class CellClickHandler : IAsyncStateMachine
        {
            public int State;

            public AsyncVoidMethodBuilder Builder;

            public MainForm Owner;

            public object sender;

            public DataGridViewCellEventArgs CellArgs;

            void IAsyncStateMachine.MoveNext()
            {
                try
                {
                    Owner.VmGrid_CellClick(sender, CellArgs);
                }
                catch (Exception exception)
                {
                    State = -2;
                    Builder.SetException(exception);
                    return;
                }
                State = -2;
                Builder.SetResult();
            }

            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
            }
        }

        private sealed class ExportVmRunner : IAsyncStateMachine
        {
            public int state;

            public AsyncTaskMethodBuilder builder;

            public MainForm owner;

            public string vmName;

            public string exportPath;

            private TaskAwaiter awaiter;

            void IAsyncStateMachine.MoveNext()
            {
                try
                {
                    if (state == -1)
                    {
                        awaiter = owner.ExportVirtualMachineAsync(vmName, exportPath).GetAwaiter();
                        if (!awaiter.IsCompleted)
                        {
                            state = 0;
                            ExportVmRunner stateMachine = this;
                            builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
                            return;
                        }
                    }
                    if (state != 1)
                    {
                        awaiter.GetResult();
                        awaiter = owner.ExportVmInfoAsync(vmName).GetAwaiter();
                        if (!awaiter.IsCompleted)
                        {
                            state = 1;
                            ExportVmRunner stateMachine = this;
                            builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
                            return;
                        }
                    }
                    awaiter.GetResult();
                }
                catch (Exception exception)
                {
                    state = -2;
                    builder.SetException(exception);
                    return;
                }
                state = -2;
                builder.SetResult();
            }

            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
            }
        }

        private sealed class DeleteVmRunner : IAsyncStateMachine
        {
            public int state;

            public AsyncTaskMethodBuilder builder;

            public MainForm owner;

            public string vmName;

            private TaskAwaiter awaiter;

            void IAsyncStateMachine.MoveNext()
            {
                try
                {
                    if (state != 0)
                    {
                        awaiter = owner.CleanupHyperVConfigurationAsync(vmName).GetAwaiter();
                        if (!awaiter.IsCompleted)
                        {
                            state = 0;
                            DeleteVmRunner stateMachine = this;
                            builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
                            return;
                        }
                    }
                    awaiter.GetResult();
                }
                catch (Exception exception)
                {
                    state = -2;
                    builder.SetException(exception);
                    return;
                }
                state = -2;
                builder.SetResult();
            }

            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
            }
        }

        private sealed class StartVmRunner : IAsyncStateMachine
        {
            public int State;

            public AsyncTaskMethodBuilder MethodBuilder;

            public MainForm Owner;

            public string vmName;

            private TaskAwaiter awaiter;

            void IAsyncStateMachine.MoveNext()
            {
                try
                {
                    if (State != 0)
                    {
                        awaiter = Owner.StartVmAsync(vmName).GetAwaiter();
                        if (!awaiter.IsCompleted)
                        {
                            State = 0;
                            StartVmRunner stateMachine = this;
                            MethodBuilder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
                            return;
                        }
                    }
                    awaiter.GetResult();
                }
                catch (Exception exception)
                {
                    State = -2;
                    MethodBuilder.SetException(exception);
                    return;
                }
                State = -2;
                MethodBuilder.SetResult();
            }

            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
            }
        }

        private sealed class RowBatch
        {
            public MainForm Owner;

            public List<object[]> Rows;

            public HashSet<string> VmNames;

            internal void FlushRows()
            {
                Owner.SyncGridRows(Rows, VmNames);
            }
        }

        private sealed class ErrorContext
        {
            public MainForm Owner;

            public Exception Exception;

            internal void AppendErrorToLog()
            {
                Owner.logTextBox.AppendText(Exception.Message + Environment.NewLine);
            }
        }

        private sealed class RowMatcher
        {
            public string ExpectedValue;

            internal bool MatchesCellValue(DataGridViewRow row)
            {
                return row.Cells[GetString(15954)].Value?.ToString() == ExpectedValue;
            }
        }

        private sealed class CellEditContext
        {
            public MainForm Owner;

            public string VmName;

            internal Task StopVm()
            {
                return Owner.StopVmAsync(VmName);
            }

            internal Task PauseVm()
            {
                return Owner.RunVmCommandAsync(VmName, "暂停虚拟机", "Suspend-VM -Name " + QuotePowerShellArgument(VmName));
            }

            internal Task RestartVm()
            {
                return Owner.RestartVmAsync(VmName);
            }

            internal Task ShowVmSettings()
            {
                return Owner.ShowVmSettingsAsync(VmName);
            }

            internal Task DeleteVm()
            {
                return Owner.DeleteVmAsync(VmName);
            }
        }

        private sealed class VmStopper
        {
            public MainForm Owner;

            public string VmName;

            internal Task StopVm()
            {
                return Owner.StopVmAsync(VmName);
            }
        }

        private sealed class VmStarter
        {
            public MainForm Owner;

            public string VmName;

            internal Task StartVm()
            {
                return Owner.StartVmAsync(VmName);
            }
        }

        private sealed class RowWorker
        {
            public MainForm Owner;

            public string Name;

            internal Task StopVm()
            {
                return Owner.StopVmAsync(Name);
            }

            internal Task DeleteVm()
            {
                return Owner.DeleteVmAsync(Name);
            }
        }

        private sealed class ClickContext
        {
            public MainForm Owner;

            public string Name;

            internal Task StartVm()
            {
                return Owner.StartVmAsync(Name);
            }

            internal Task StopVm()
            {
                return Owner.StopVmAsync(Name);
            }
        }

        private sealed class CleanupQueries
        {
            public MainForm Owner;

            public string FirstCommand;

            public string SecondCommand;

            public string ThirdCommand;

            internal List<PowerShellResult> RunFirstCommand()
            {
                return Owner.InvokePowerShell(FirstCommand);
            }

            internal List<PowerShellResult> RunSecondCommand()
            {
                return Owner.InvokePowerShell(SecondCommand);
            }

            internal List<PowerShellResult> RunThirdCommand()
            {
                return Owner.InvokePowerShell(ThirdCommand);
            }
        }

        private sealed class SyncQuery
        {
            public MainForm Owner;

            public string Command;

            internal List<PowerShellResult> ReadOutput()
            {
                return Owner.InvokePowerShell(Command);
            }
        }

        private sealed class ConfigImportRequest
        {
            public MainForm Owner;

            public string FilePath;

            internal Task RunAsync()
            {
                return Owner.ImportVirtualMachinesAsync(FilePath);
            }
        }

        private sealed class DelegateCache
        {
            public static readonly DelegateCache Instance = new DelegateCache();

            internal bool IsError(PowerShellResult result)
            {
                return result.IsError;
            }
        }
    }
}
