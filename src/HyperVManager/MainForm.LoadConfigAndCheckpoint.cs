/*
 * Handles two main-window buttons: one lets the user pick a configuration file and imports it on a
 * background thread behind a loading dialog, the other opens a checkpoint dialog for the selected
 * virtual machine. Both handlers first require IsLoaded; when it is false they call RefreshStatus
 * and return without showing any dialog.
 */
using System;
using System.Windows.Forms;
using System.Threading.Tasks;
using static StringResources.ResourceStrings;

namespace HyperVManager
{
    /// <summary>
    /// 主窗体类，作为整个批量管理工具的核心窗口
    /// </summary>
    public partial class MainForm
    {
        #region 事件处理程序

        /// <summary>
        /// 选择文件并在后台加载
        /// </summary>
        private async void btnLoadConfig_Click (object sender, EventArgs e)
        {
            // 检查是否已加载
            if (!IsLoaded)
            {
                // Nothing else runs while IsLoaded is false; only RefreshStatus is called before
                // returning.
                RefreshStatus();
                return;
            }

            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                fileDialog.Filter = GetString(14016);
                fileDialog.Title = GetString(14090);

                // Cancelling the file dialog ends the handler without creating a request.
                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The request carries the owner window and the chosen path, and its RunAsync
                    // performs the import.
                    ConfigImportRequest request = new ConfigImportRequest();
                    request.Owner = this;
                    request.FilePath = fileDialog.FileName;

                    try
                    {
                        // 显示等待对话框并在后台执行
                        using (LoadingDialog loadingDialog = new LoadingDialog(GetString(28180)))
                        {
                            loadingDialog.Show(this);
                            // RunAsync runs on a thread pool thread so the window stays
                            // responsive; await resumes here on the UI thread, and any exception
                            // it throws goes to the catch below, while the using block still
                            // disposes the loading dialog.
                            await Task.Run(request.RunAsync);
                            loadingDialog.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The message text is a resource prefix followed by the exception's own
                        // message.
                        MessageBox.Show(GetString(28212) + ex.Message, GetString(12088), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
        }

        /// <summary>
        /// 创建检查点按钮点击事件
        /// </summary>
        private async void btnCheckpoint_Click (object sender, EventArgs e)
        {
            // 检查是否已加载
            if (!IsLoaded)
            {
                RefreshStatus();
                return;
            }

            using (CheckpointForm checkpointForm = new CheckpointForm())
            {
                // 检查是否已选中虚拟机
                bool hasSelectedVms = vmGrid.SelectedRows.Count > 0;
                // Without a selected row the checkpoint dialog is never shown.
                if (!hasSelectedVms)
                {
                    MessageBox.Show (GetString(28240));
                    return;
                }
                else
                {
                    // 显示选中虚拟机的名称
                    checkpointForm.lblVMName.Text = vmGrid.SelectedRows[0].Cells["ColumnVMName"].Value.ToString();
                }

                checkpointForm.StartPosition = FormStartPosition.CenterParent;
                // The dialog is modal and centered over this window, and the name it shows comes
                // only from the first selected row.
                checkpointForm.ShowDialog(this);
            }
        }
        #endregion

    }
}
