/*
 * Handles clicks on the VM grid's action-button columns. It reads the clicked row's VM name into a
 * fresh CellEditContext and picks an action by column index. Columns 14 to 17 need IsLoaded, ask a
 * Yes/No question, and on Yes run the matching context method on a worker thread. Column 18 opens
 * a modal checkpoint dialog, and column 19 deletes at once.
 */
using System;
using System.Management;
using System.Management.Automation;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using System.Media; // 引入系统声音类
using Microsoft.VisualBasic;
using static StringResources.ResourceStrings;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        private async void VmGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            CellEditContext context = new CellEditContext();
            context.Owner = this;

            // RowIndex is -1 for a header click, which has no VM row to act on.
            if (e.RowIndex == -1) return;

            // The name cell is looked up by the column name that GetString(15954) returns, not by
            // its position.
            context.VmName = vmGrid.Rows[e.RowIndex].Cells[GetString(15954)].Value.ToString();

            if (e.ColumnIndex == 14)
            {
                // When IsLoaded is false, the handler only calls RefreshStatus and exits without
                // acting, so the user must click again.
                if (!IsLoaded)
                {
                    RefreshStatus();
                    return;
                }
                DialogResult stopPromptResult = MessageBox.Show(GetString(26304) + context.VmName + GetString(26324), GetString(26334), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (stopPromptResult == DialogResult.Yes)
                {
                    // Task.Run moves the call off the UI thread so the form stays responsive, and
                    // the await resumes on the UI thread afterwards.
                    await Task.Run(() => context.StopVm());
                }
            }
            else if (e.ColumnIndex == 15)
            {
                if (!IsLoaded)
                {
                    RefreshStatus();
                    return;
                }
                DialogResult pausePromptResult = MessageBox.Show(GetString(26346) + context.VmName + GetString(26324), GetString(26366), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (pausePromptResult == DialogResult.Yes)
                {
                    await Task.Run(() => context.PauseVm());
                }
            }
            else if (e.ColumnIndex == 16)
            {
                if (!IsLoaded)
                {
                    RefreshStatus();
                    return;
                }
                DialogResult resetPromptResult = MessageBox.Show(GetString(26378) + context.VmName + GetString(26324), GetString(26398), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (resetPromptResult == DialogResult.Yes)
                {
                    await Task.Run(() => context.RestartVm());
                }
            }
            else if (e.ColumnIndex == 17)
            {
                if (!IsLoaded)
                {
                    RefreshStatus();
                    return;
                }
                DialogResult settingsPromptResult = MessageBox.Show(GetString(26410) + context.VmName + GetString(26324), GetString(26430), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (settingsPromptResult == DialogResult.Yes)
                {
                    await Task.Run(() => context.ShowVmSettings());
                }
            }
            else if (e.ColumnIndex == 18)
            {
                if (!IsLoaded)
                {
                    RefreshStatus();
                    return;
                }
                // The using block disposes the dialog once ShowDialog returns.
                using (CheckpointForm checkpointForm = new CheckpointForm())
                {
                    checkpointForm.lblVMName.Text = context.VmName;


                    // CenterParent centers the dialog on this form because ShowDialog receives
                    // this form as its owner.
                    checkpointForm.StartPosition = FormStartPosition.CenterParent;

                    checkpointForm.ShowDialog(this);
                }
            }
            else if (e.ColumnIndex == 19)
            {
                // Unlike the other columns, this one runs without the IsLoaded check or a prompt.
                await Task.Run(() => context.DeleteVm());
            }
        }
    }
}
