/*
 * Wires three grid and button actions to external processes and UI state. A double-click on a
 * filled cell in grid column 3 passes that cell's text to OpenVmConnect, which starts an external
 * program and logs any failure to logTextBox. InvertRowChecks flips every row's check cell, but
 * only once IsLoaded is true. panduanzjuce sets IsLoaded from a settings file at the startup path
 * if one exists, or from SyncSettings otherwise, then paints twelve buttons and the status label
 * red or accent to match.
 */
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
        /// <summary>
        /// Negative RowIndex (the header row) and empty cells are ignored, so only a populated
        /// column-3 cell launches anything.
        /// </summary>
        private void OnVmCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && (e.ColumnIndex == 3) && this.vmGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
            {
                OpenVmConnect(this.vmGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
            }
        }

        /// <summary>
        /// The name is passed on the command line between two resource strings, and any exception
        /// from resolving or starting the program is caught and logged rather than shown.
        /// </summary>
        private void OpenVmConnect(string vmName)
        {
            try
            {
                string fileName = GetString(25014);
                // A null name becomes empty and double quotes are stripped so they cannot end a
                // quoted argument early; for example a"b becomes ab.
                string arguments = GetString(25044) + (vmName ?? string.Empty).Replace("\"", string.Empty) + GetString(4908);
                Process.Start(fileName, arguments);
            }
            catch (Exception ex)
            {
                // string.Concat treats a null vmName as empty, so the log line is still built when
                // no name was given.
                string message = string.Concat(new string[] { GetString(25070), vmName, GetString(25092), ex.Message, Environment.NewLine });
                // The log box may be reached off the UI thread, so the append is marshalled
                // through Invoke when required.
                if (this.logTextBox.InvokeRequired)
                {
                    this.logTextBox.Invoke(new MethodInvoker(() => this.logTextBox.AppendText(message)));
                }
                else
                {
                    this.logTextBox.AppendText(message);
                }
            }
        }

        /// <summary>
        /// Until IsLoaded is true, clicking only refreshes the status and leaves the checks
        /// untouched.
        /// </summary>
        private void InvertRowChecks(object sender, EventArgs e)
        {
            if (!this.IsLoaded)
            {
                this.RefreshStatus();
                return;
            }

            foreach (DataGridViewRow row in this.vmGrid.Rows)
            {
                // Each row's value in the named check column must already hold a bool, because it
                // is unboxed before being negated.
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
            // A file at the startup path takes precedence, and SyncSettings is consulted only when
            // that file is missing.
            if (File.Exists(Application.StartupPath + GetString(11342)))
            {
                string settings = File.ReadAllText(Application.StartupPath + GetString(11342), Encoding.GetEncoding(GetString(4124)));
                // The file text is read with an encoding named by a resource string and handed to
                // TryLoadSettings, whose result decides every colour below.
                this.IsLoaded = this.TryLoadSettings(settings);
                // IsDirty is given the same value as IsLoaded, so it is true exactly when the
                // file's contents loaded.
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
                // flag and flag2 both equal !IsLoaded, so this branch runs only when the file
                // failed to load.
                flag2 = flag;
                if (flag2)
                {
                    // IsLoaded is already false here; the twelve buttons and the status label are
                    // then turned red.
                    this.IsLoaded = false;
                    this.BtnDeleteVms.BackColor = Color.Red;
                    this.BtnCheckpoint.BackColor = Color.Red;
                    this.BtnReloadList.BackColor = Color.Red;
                    this.BtnCheckAll.BackColor = Color.Red;
                    this.BtnInvertChecks.BackColor = Color.Red;
                    this.BtnRefreshList.BackColor = Color.Red;
                    this.BtnExportVms.BackColor = Color.Red;
                    this.BtnImportCsv.BackColor = Color.Red;
                    this.BtnFirstBoot.BackColor = Color.Red;
                    this.BtnStartVms.BackColor = Color.Red;
                    this.BtnLoadConfig.BackColor = Color.Red;
                    this.BtnRefreshInBackground.BackColor = Color.Red;
                    this.StatusLabel.ForeColor = Color.Red;
                }
                else
                {
                    this.BtnDeleteVms.BackColor = this.AccentColor;
                    this.BtnCheckpoint.BackColor = this.AccentColor;
                    this.BtnReloadList.BackColor = this.AccentColor;
                    this.BtnCheckAll.BackColor = this.AccentColor;
                    this.BtnInvertChecks.BackColor = this.AccentColor;
                    this.BtnRefreshList.BackColor = this.AccentColor;
                    this.BtnExportVms.BackColor = this.AccentColor;
                    this.BtnImportCsv.BackColor = this.AccentColor;
                    this.BtnFirstBoot.BackColor = this.AccentColor;
                    this.BtnStartVms.BackColor = this.AccentColor;
                    this.BtnLoadConfig.BackColor = this.AccentColor;
                    this.BtnRefreshInBackground.BackColor = this.AccentColor;
                    this.StatusLabel.ForeColor = Color.Black;
                }
            }
            else
            {
                // With no settings file, the result of SyncSettings alone sets IsLoaded and the
                // colours.
                bool synced = this.SyncSettings();
                if (synced)
                {
                    this.IsLoaded = true;
                    this.BtnDeleteVms.BackColor = this.AccentColor;
                    this.BtnCheckpoint.BackColor = this.AccentColor;
                    this.BtnReloadList.BackColor = this.AccentColor;
                    this.BtnCheckAll.BackColor = this.AccentColor;
                    this.BtnInvertChecks.BackColor = this.AccentColor;
                    this.BtnRefreshList.BackColor = this.AccentColor;
                    this.BtnExportVms.BackColor = this.AccentColor;
                    this.BtnImportCsv.BackColor = this.AccentColor;
                    this.BtnFirstBoot.BackColor = this.AccentColor;
                    this.BtnStartVms.BackColor = this.AccentColor;
                    this.BtnLoadConfig.BackColor = this.AccentColor;
                    this.BtnRefreshInBackground.BackColor = this.AccentColor;
                    this.StatusLabel.ForeColor = Color.Black;
                    // Runs after the label is set to black, so when its text lacks the marker
                    // string the replacement text and red colour override that black.
                    if (!this.StatusLabel.Text.Contains(GetString(25130)))
                    {
                        this.StatusLabel.Text = GetString(25142);
                        this.StatusLabel.ForeColor = Color.Red;
                    }
                }
                else
                {
                    // On a failed sync the status text is replaced first, then IsLoaded is cleared
                    // and all twelve buttons and the label are turned red.
                    this.StatusLabel.Text = GetString(25110);
                    this.IsLoaded = false;
                    this.BtnDeleteVms.BackColor = Color.Red;
                    this.BtnCheckpoint.BackColor = Color.Red;
                    this.BtnReloadList.BackColor = Color.Red;
                    this.BtnCheckAll.BackColor = Color.Red;
                    this.BtnInvertChecks.BackColor = Color.Red;
                    this.BtnRefreshList.BackColor = Color.Red;
                    this.BtnExportVms.BackColor = Color.Red;
                    this.BtnImportCsv.BackColor = Color.Red;
                    this.BtnFirstBoot.BackColor = Color.Red;
                    this.BtnStartVms.BackColor = Color.Red;
                    this.BtnLoadConfig.BackColor = Color.Red;
                    this.BtnRefreshInBackground.BackColor = Color.Red;
                    this.StatusLabel.ForeColor = Color.Red;
                }
            }
        }
    }
}
