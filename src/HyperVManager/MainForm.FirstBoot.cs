/*
 * Two main-form button handlers push VM work onto the thread pool and log progress. One reloads
 * the VM list. The other starts and then stops every checked grid row's VM through a ClickContext
 * carrying the form and VM name.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using System.Linq;
using Microsoft.VisualBasic;
using System.Management.Automation;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using Microsoft.VisualBasic.FileIO;
using System.Resources;
using System.Management;
using HyperVManager;
namespace HyperVManager
{
	public partial class MainForm : Form
	{
		private async void B_加载vhd_Click(object sender, EventArgs e)
		{
			this.logTextBox.Text = this.logTextBox.Text + "开始读取虚拟机vhd地址\r\n" + Environment.NewLine;
			// RefreshVmList runs off the UI thread, and the await resumes on it, so the next log
			// append happens on the UI thread.
			await Task.Run(this.RefreshVmList);
			this.logTextBox.Text = this.logTextBox.Text + "加载vhd命令已执行完毕\r\n" + Environment.NewLine;
		}
		private async void B_批量首关_Click(object sender, EventArgs e)
		{
			// Until the grid is loaded, the button only refreshes status instead of acting on
			// rows.
			if (!this.IsLoaded)
			{
				this.RefreshStatus();
				return;
			}
			DialogResult dialogResult = MessageBox.Show("是否清空文本框数据？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
			if (dialogResult == DialogResult.No)
			{
				return;
			}
			try
			{
				bool found = false;
				foreach (DataGridViewRow dataGridViewRow in this.vmGrid.Rows)
				{
					// Convert.ToBoolean gives false for a null checkbox cell, so never-ticked rows
					// are skipped.
					if (Convert.ToBoolean(dataGridViewRow.Cells["ColumnSelect"].Value))
					{
						ClickContext clickContext = new ClickContext();
						clickContext.Owner = this;
						found = true;
						clickContext.Name = dataGridViewRow.Cells["ColumnVMName"].Value.ToString();
						// Start and stop are awaited in turn, so VMs are handled one at a time,
						// each stopped only after its start task ends.
						await Task.Run(clickContext.StartVm);
						await Task.Run(clickContext.StopVm);
					}
				}
				if (!found)
				{
					MessageBox.Show("未勾选任何虚拟机", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			catch (Exception ex)
			{
				// Any exception, such as from a null name cell, ends the rest of the batch and is
				// only logged.
				this.logTextBox.Text = string.Concat(new string[]
				{
					this.logTextBox.Text,
					"出现异常：",
					ex.Message,
					Environment.NewLine,
					Environment.NewLine
				});
			}
		}
	}
}
