/*
 * Handles the new-VM button. It shows the creation dialog, then either imports from a chosen file
 * or creates a VM through vmAutomationHelper on a pool thread while a loading dialog is shown. The
 * create-and-start path records the VM in the recent list, creates it, registers it with AddVM,
 * starts it, waits for an IP, saves a one-item batch history and then starts a batch request. The
 * other creation path only triggers creation and asks the user to refresh later. Exceptions from
 * the dialog, the import or either creation path are caught and shown in a message box.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Management;
using System.Threading.Tasks;
using System.Web.UI;
using System.Windows.Forms;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        private async void btn_newbuild_Click(object sender, EventArgs e)
        {
            // When IsLoaded is false, the status is refreshed and no dialog opens.
            if (!IsLoaded)
            {
                RefreshStatus();
                return;
            }

            CreateVMForm createVMForm = null;
            try
            {
                createVMForm = new CreateVMForm();
                try
                {
                    createVMForm.StartPosition = FormStartPosition.CenterParent;
                    if (createVMForm.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    // A non-empty ImportFilePath takes priority over both creation paths, and
                    // nothing runs after the awaited import.
                    if (createVMForm.ImportFilePath != "")
                    {
                        await ImportVirtualMachinesAsync(createVMForm.ImportFilePath);
                        return;
                    }

                    // The branch depends on the exact caption text in ButtonState, so any other
                    // value, including an empty one, takes the create-only branch.
                    if (createVMForm.ButtonState == "新建虚拟机并启动")
                    {
                        VirtualMachineConfig virtualMachineConfig = createVMForm.VMConfig;
                        LoadingDialog loadingDialog = new LoadingDialog("正在创建虚拟机并自动启动...");
                        try
                        {
                            loadingDialog.StartPosition = FormStartPosition.CenterParent;
                            loadingDialog.Show(this);
                            CenterLoadingDialog(loadingDialog);
                            // The whole sequence runs off the UI thread, so each async helper is
                            // blocked on with GetAwaiter().GetResult() to keep the steps in order,
                            // and the status label is set through Invoke.
                            await Task.Run(delegate
                            {
                                // Memory is passed in MB, so 4 GB becomes 4096. The entry is added
                                // before creation, so it is recorded even if creation fails.
                                VMRecentManager.Add(VMRecentManager.FromCreateVM(virtualMachineConfig.VMName, virtualMachineConfig.MemorySizeInGB * 1024, virtualMachineConfig.CPUCount));
                                bool success = vmAutomationHelper.CreateVMOnlyAsync(virtualMachineConfig).GetAwaiter().GetResult();
                                // A failed creation ends the lambda quietly, and the loading
                                // dialog closes without an error message.
                                if (!success)
                                {
                                    return;
                                }
                                Task.Delay(3000).Wait();
                                AddVM(virtualMachineConfig);
                                vmAutomationHelper.StartVMAsync(virtualMachineConfig.VMName).GetAwaiter().GetResult();
                                // With isLogShow set, only the status label changes and there is
                                // no wait before the batch steps; otherwise a message is logged
                                // and a 5-second countdown runs.
                                if (isLogShow)
                                {
                                    Invoke(new Action(() => statusLabel.Text = "正在检测 IP（静默）..."));
                                }
                                else
                                {
                                    vmAutomationHelper.LogAndStatus("正在检测 IP，请稍候...").GetAwaiter().GetResult();
                                    DelayWithCountdownAsync(5000, "等待虚拟机 IP 分配...", 5).GetAwaiter().GetResult();
                                }
                                try
                                {
                                    // Errors from saving history are swallowed so they cannot stop
                                    // the batch request that follows.
                                    SaveBatchHistory(list: new List<string>
                                    {
                                        virtualMachineConfig.VMName
                                    }, batchName: "创建操作_" + virtualMachineConfig.VMName);
                                }
                                catch
                                {
                                }
                                Task.Delay(10).Wait();
                                vmAutomationHelper.StartBatchRequestAsync(virtualMachineConfig.VMName).GetAwaiter().GetResult();
                            });
                            // Close is reached only when the task finishes without throwing; the
                            // finally block disposes the dialog either way.
                            loadingDialog.Close();
                        }
                        finally
                        {
                            if (loadingDialog != null)
                            {
                                loadingDialog.Dispose();
                            }
                        }

                        loadingDialog = null;
                    }
                    else
                    {
                        LoadingDialog loadingDialog2 = new LoadingDialog("正在检测 IP...");
                        try
                        {
                            loadingDialog2.StartPosition = FormStartPosition.CenterParent;
                            loadingDialog2.Show(this);
                            CenterLoadingDialog(loadingDialog2);
                            await Task.Run(async delegate
                            {
                                // The lambda reads createVMForm.VMConfig. The form is disposed
                                // only after this await completes, so the config is still
                                // available.
                                await vmAutomationHelper.CreateVMOnlyAsync(createVMForm.VMConfig);
                                MessageBox.Show("已触发创建命令，按“刷新”稍后查看 IP。");
                            });
                            loadingDialog2.Close();
                        }
                        finally
                        {
                            if (loadingDialog2 != null)
                            {
                                loadingDialog2.Dispose();
                            }
                        }

                        loadingDialog2 = null;
                    }
                }
                finally
                {
                    // The creation form is disposed on every exit from the inner block, including
                    // the early returns after cancel or import.
                    if (createVMForm != null)
                    {
                        createVMForm.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("创建虚拟机失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}
