/*
 * Stops or starts each VM ticked in the grid's selection column, one at a time. Both actions need
 * IsLoaded, or they call RefreshStatus and return, then ask Yes/No before walking the rows; each
 * ticked row gets a new worker with this form as Owner and the row's VM name, run on the thread
 * pool.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using StringResources;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
private async void CloseSelectedVms()
{
    if (!IsLoaded)
    {
        RefreshStatus();
        return;
    }
    DialogResult result = MessageBox.Show(ResourceStrings.GetString(28414), "警告", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
    if (result == DialogResult.No)
    {
        return;
    }
    try
    {
        // Each VM is awaited before the next begins; an exception from any row jumps to the catch
        // and skips the rows after it.
        foreach (DataGridViewRow row in vmGrid.Rows)
        {
            // Convert.ToBoolean turns a null cell into false, so such rows are skipped.
            bool value = Convert.ToBoolean(row.Cells["ColumnSelect"].Value);
            if (value)
            {
                VmStopper runner = new VmStopper();
                runner.Owner = this;
                runner.VmName = row.Cells["ColumnVMName"].Value.ToString();
                await Task.Run(runner.StopVm);
            }
        }
    }
    catch (Exception ex)
    {
        logTextBox.Text = logTextBox.Text + ResourceStrings.GetString(28562) + ex.Message + ResourceStrings.GetString(546) + Environment.NewLine;
    }
}

private async void StartButton_Click(object sender, EventArgs e)
{
    if (!IsLoaded)
    {
        RefreshStatus();
        return;
    }
    // The prompt warns that the startup check is unfinished and asks whether to continue anyway.
    DialogResult result = MessageBox.Show("启动检查未完成（可能由于网络延迟等原因造成）不建议使用本按钮启动，是否继续？", "警告", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
    if (result == DialogResult.No)
    {
        return;
    }
    try
    {
        foreach (DataGridViewRow row in vmGrid.Rows)
        {
            bool value = Convert.ToBoolean(row.Cells["ColumnSelect"].Value);
            if (value)
            {
                VmStarter starter = new VmStarter();
                starter.Owner = this;
                starter.VmName = row.Cells["ColumnVMName"].Value.ToString();
                await Task.Run(starter.StartVm);
            }
        }
    }
    catch (Exception ex)
    {
        logTextBox.Text = logTextBox.Text + ResourceStrings.GetString(28620) + ex.Message + ResourceStrings.GetString(546) + Environment.NewLine;
    }
}
    }
}
