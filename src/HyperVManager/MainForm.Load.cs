/*
 * Runs the main window's startup and background work. On load it makes sure a folder under the
 * application directory exists, extends the caption with the version, stores an accent color,
 * queries WMI and points the preview browser at a resource-string address. It then shows a loading
 * dialog while InitializeAsync runs. RefreshVmList runs on a worker thread, with errors written to
 * the log box. A per-VM sync runs a SyncQuery command off the UI thread and reports start, finish
 * or error through AppendOutput.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Web.Security;
using System.Windows.Forms;
using System.Xml.Xsl;
using System.IO;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using static StringResources.ResourceStrings;
using SystemProbe;
using SELDABEX;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        private async void MainForm_Load(object sender, EventArgs e)
        {
            if (!Directory.Exists(Application.StartupPath + GetString(27692)))
            {
                try
                {
                    // A failed directory creation is swallowed, so loading continues without the
                    // folder.
                    Directory.CreateDirectory(Application.StartupPath + GetString(27692));
                }
                catch (Exception)
                {
                }
            }

            this.Text = this.Text + GetString(546) + AppGlobals.VerSion + GetString(27710);
            AccentColor = this.BtnDeleteVms.BackColor;
            SystemInfoReader.QueryWmiValue();
            this.previewBrowser.Url = new Uri(GetString(27718));
            this.previewBrowser.Refresh();

            using (LoadingDialog loadingDialog = new LoadingDialog(GetString(27802)))
            {
                panduanzjuce();
                loadingDialog.StartPosition = FormStartPosition.CenterParent;
                // Show(this) is non-modal, so the form stays responsive during the await while
                // owning the dialog.
                loadingDialog.Show(this);
                CenterLoadingDialog(loadingDialog);
                await InitializeAsync();
                // If InitializeAsync throws, Close and Send启动 are skipped, but the using block
                // still disposes the dialog.
                loadingDialog.Close();
                Send启动();
            }
        }

        private async Task RefreshInBackgroundAsync()
        {
            try
            {
                await Task.Run(RefreshVmList);
            }
            catch (Exception ex)
            {
                // The await resumes on the UI context, which is why this catch can update
                // logTextBox directly.
                this.logTextBox.Text = this.logTextBox.Text + GetString(27830) + ex.Message + GetString(546) + Environment.NewLine;
            }
        }

        private async Task 同步数据to数据库(string vmName)
        {
            try
            {
                SyncQuery syncQuery = new SyncQuery();
                syncQuery.Owner = this;
                AppendOutput(GetString(27404) + vmName + GetString(27416));
                syncQuery.Command = GetString(11804) + vmName + GetString(27444);
                // Exceptions from ReadOutput surface through the awaited task and reach the catch
                // below.
                await Task.Run(syncQuery.ReadOutput);
                AppendOutput(GetString(27404) + vmName + GetString(27858));
            }
            catch (Exception ex)
            {
                AppendOutput(GetString(27874) + vmName + GetString(27646) + ex.Message);
            }
        }
    }
}
