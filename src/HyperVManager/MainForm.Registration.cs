using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Color = System.Drawing.Color;
using static StringResources.ResourceStrings;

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
                string fileName = GetString(25014);
                string arguments = GetString(25044) + (serverName ?? string.Empty).Replace("\"", string.Empty) + GetString(4908);
                Process.Start(fileName, arguments);
            }
            catch (Exception ex)
            {
                string message = string.Concat(new string[] { GetString(25070), serverName, GetString(25092), ex.Message, Environment.NewLine });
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
                row.Cells[GetString(15884)].Value = !(bool)row.Cells[GetString(15884)].Value;
            }
        }

        /// <summary>
        /// 检查布尔值对应的按钮颜色和功能状态
        /// 根据IsLoaded值更新界面显示并设置IsDirty标志
        /// </summary>
        public void panduanzjuce()
        {
            bool flag2;
            if (File.Exists(Application.StartupPath + GetString(11342)))
            {
                string settings = File.ReadAllText(Application.StartupPath + GetString(11342), Encoding.GetEncoding(GetString(4124)));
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
                    if (!this.StatusLabel.Text.Contains(GetString(25130)))
                    {
                        this.StatusLabel.Text = GetString(25142);
                        this.StatusLabel.ForeColor = Color.Red;
                    }
                }
                else
                {
                    this.StatusLabel.Text = GetString(25110);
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
