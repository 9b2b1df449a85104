/*
 * Deletes every virtual machine whose grid row is ticked, after a Yes/No confirmation, by running
 * a RowWorker's stop and then delete steps on thread-pool tasks. Machines are handled one at a
 * time, in grid order, and an exception from any of them ends the whole batch.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Management.Automation;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        private async void btnDelete_Click(object sender, EventArgs e)
        {
            // Before the form has loaded, a click only refreshes status and deletes nothing.
            if (this.IsLoaded == false)
            {
                RefreshStatus();
                return;
            }

            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("确定是否现在进行虚拟机的删除操作？", "删除虚拟机", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation);
            if (result == System.Windows.Forms.DialogResult.No)
            {
                return;
            }
            else
            {
                try
                {
                    List<String> vmdist = new List<String>();
                    //将勾选的虚拟机存贮到vmdist列表
                    foreach (System.Windows.Forms.DataGridViewRow dataGridViewRow in this.vmGrid.Rows)
                    {
                        // Convert.ToBoolean turns a null cell value into false, so rows never
                        // ticked are skipped.
                        if (Convert.ToBoolean(dataGridViewRow.Cells["ColumnSelect"].Value)) //判断是否选中
                        {
                            vmdist.Add(dataGridViewRow.Cells["ColumnVMName"].Value.ToString());
                        }
                    }

                    // With nothing ticked, only a warning is shown and no worker runs.
                    if (vmdist.Count == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("请先刷新虚拟机的基础信息!", "警告", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        return;
                    }

                    //批量处理勾选的虚拟机
                    foreach (var keyValue in vmdist)
                    {
                        RowWorker worker = new RowWorker();
                        worker.Owner = this;
                        worker.Name = keyValue;
                        // Each await finishes before the next starts, so DeleteVm runs only after
                        // StopVm completes, and one machine is done before the next begins.
                        await Task.Run(() => worker.StopVm());
                        await Task.Run(() => worker.DeleteVm());
                    }
                }
                catch (Exception ex)
                {
                    // Machines handled before the failure stay deleted, and the rest are not
                    // attempted.
                    this.logTextBox.Text = this.logTextBox.Text + "\r\n" + ex.Message + Environment.NewLine;
                }
            }
        }
    }
}
