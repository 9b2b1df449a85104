using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Color = System.Drawing.Color;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        private void OnVmCellClick(object sender, DataGridViewCellEventArgs e)
        {
            string strValue;
            bool flag;
            if (e.RowIndex >= 0 && (e.ColumnIndex == 3) && this.vmGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
            {
                flag = true;
            }
            else
            {
                flag = false;
            }

            if (flag)
            {
                strValue = this.vmGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                ExecuteAndLog(strValue);
            }
        }

        private void ExecuteAndLog(string serverName)
        {
            try
            {
                string fileName = (string)BoxInt(25014);
                string arguments = (string)BoxInt(25044) + (serverName ?? string.Empty).Replace("\"", string.Empty) + (string)BoxInt(4908);
                Process.Start(fileName, arguments);
            }
            catch (Exception ex)
            {
                string message = string.Concat(new string[] { (string)BoxInt(25070), serverName, StringResources.ResourceStrings.GetString(25092), ex.Message, Environment.NewLine });
                if (this.hostListTextBox.InvokeRequired)
                {
                    this.hostListTextBox.Invoke(new MethodInvoker(() => this.hostListTextBox.AppendText(message)));
                }
                else
                {
                    this.hostListTextBox.AppendText(message);
                }
            }
        }

        private void ToggleRowsEnabled(object sender, EventArgs e)
        {
            if (!this.IsLoaded)
            {
                this.RefreshStatus();
                return;
            }

            foreach (DataGridViewRow row in this.vmGrid.Rows)
            {
                row.Cells[(string)BoxInt(15884)].Value = !(bool)row.Cells[(string)BoxInt(15884)].Value;
            }
        }

        /// <summary>
        /// 检查布尔值对应的按钮颜色和功能状态
        /// 根据IsLoaded值更新界面显示并设置IsDirty标志
        /// </summary>
        public void panduanzjuce()
        {
            bool flag2;
            if (File.Exists(Application.StartupPath + (string)BoxInt(11342)))
            {
                string settings = File.ReadAllText(Application.StartupPath + StringResources.ResourceStrings.GetString(11342), Encoding.GetEncoding((string)BoxInt(4124)));
                this.IsLoaded = this.TryLoadSettings(settings);
                this.IsDirty = this.IsLoaded;

                bool flag;
                if (this.IsLoaded == false)
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
                flag2 = flag;
                if (flag2)
                {
                    this.IsLoaded = false;
                    this.BtnStop.BackColor = Color.Red;
                    this.BtnRefresh.BackColor = Color.Red;
                    this.BtnStart.BackColor = Color.Red;
                    this.BtnPause.BackColor = Color.Red;
                    this.BtnConnect.BackColor = Color.Red;
                    this.BtnExit.BackColor = Color.Red;
                    this.BtnSnapshot.BackColor = Color.Red;
                    this.BtnImport.BackColor = Color.Red;
                    this.BtnExport.BackColor = Color.Red;
                    this.BtnRestart.BackColor = Color.Red;
                    this.BtnSettings.BackColor = Color.Red;
                    this.BtnDelete.BackColor = Color.Red;
                    this.StatusLabel.ForeColor = Color.Red;
                }
                else
                {
                    this.BtnStop.BackColor = this.AccentColor;
                    this.BtnRefresh.BackColor = this.AccentColor;
                    this.BtnStart.BackColor = this.AccentColor;
                    this.BtnPause.BackColor = this.AccentColor;
                    this.BtnConnect.BackColor = this.AccentColor;
                    this.BtnExit.BackColor = this.AccentColor;
                    this.BtnSnapshot.BackColor = this.AccentColor;
                    this.BtnImport.BackColor = this.AccentColor;
                    this.BtnExport.BackColor = this.AccentColor;
                    this.BtnRestart.BackColor = this.AccentColor;
                    this.BtnSettings.BackColor = this.AccentColor;
                    this.BtnDelete.BackColor = this.AccentColor;
                    this.StatusLabel.ForeColor = Color.Black;
                }
            }
            else
            {
                bool synced = this.SyncSettings();
                if (synced)
                {
                    this.IsLoaded = true;
                    this.BtnStop.BackColor = this.AccentColor;
                    this.BtnRefresh.BackColor = this.AccentColor;
                    this.BtnStart.BackColor = this.AccentColor;
                    this.BtnPause.BackColor = this.AccentColor;
                    this.BtnConnect.BackColor = this.AccentColor;
                    this.BtnExit.BackColor = this.AccentColor;
                    this.BtnSnapshot.BackColor = this.AccentColor;
                    this.BtnImport.BackColor = this.AccentColor;
                    this.BtnExport.BackColor = this.AccentColor;
                    this.BtnRestart.BackColor = this.AccentColor;
                    this.BtnSettings.BackColor = this.AccentColor;
                    this.BtnDelete.BackColor = this.AccentColor;
                    this.StatusLabel.ForeColor = Color.Black;
                    if (!this.StatusLabel.Text.Contains((string)BoxInt(25130)))
                    {
                        this.StatusLabel.Text = (string)BoxInt(25142);
                        this.StatusLabel.ForeColor = Color.Red;
                    }
                }
                else
                {
                    this.StatusLabel.Text = StringResources.ResourceStrings.GetString(25110);
                    this.IsLoaded = false;
                    this.BtnStop.BackColor = Color.Red;
                    this.BtnRefresh.BackColor = Color.Red;
                    this.BtnStart.BackColor = Color.Red;
                    this.BtnPause.BackColor = Color.Red;
                    this.BtnConnect.BackColor = Color.Red;
                    this.BtnExit.BackColor = Color.Red;
                    this.BtnSnapshot.BackColor = Color.Red;
                    this.BtnImport.BackColor = Color.Red;
                    this.BtnExport.BackColor = Color.Red;
                    this.BtnRestart.BackColor = Color.Red;
                    this.BtnSettings.BackColor = Color.Red;
                    this.BtnDelete.BackColor = Color.Red;
                    this.StatusLabel.ForeColor = Color.Red;
                }
            }
        }
    }
}
