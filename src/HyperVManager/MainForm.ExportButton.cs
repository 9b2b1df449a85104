using System;
using System.IO;
using System.Windows.Forms;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        private async void ExportReportsButton_Click(object sender, EventArgs e)
        {
            if (!IsLoaded)
            {
                RefreshStatus();
                return;
            }

            using (var folderDialog = new FolderBrowserDialog())
            {
                folderDialog.Description = StringResources.ResourceStrings.GetString(28074);
                if (folderDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                string selectedPath = folderDialog.SelectedPath;
                try
                {
                    bool anySelected = false;
                    string timestamp = DateTime.Now.ToString(StringResources.ResourceStrings.GetString(28092));

                    foreach (DataGridViewRow row in vmGrid.Rows)
                    {
                        bool isSelected = Convert.ToBoolean(row.Cells[StringResources.ResourceStrings.GetString(15884)].Value);
                        if (!isSelected)
                        {
                            continue;
                        }

                        anySelected = true;
                        string hostName = row.Cells[StringResources.ResourceStrings.GetString(15954)].Value.ToString();
                        string outputPath = Path.Combine(selectedPath, timestamp);
                        if (!Directory.Exists(outputPath))
                        {
                            Directory.CreateDirectory(outputPath);
                        }

                        await ExportHostReportAsync(hostName, outputPath);
                    }

                    if (!anySelected)
                    {
                        MessageBox.Show(
                            StringResources.ResourceStrings.GetString(28120),
                            StringResources.ResourceStrings.GetString(28150),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
                    }
                }
                catch (Exception ex)
                {
                    AppendOutput(StringResources.ResourceStrings.GetString(28162) + ex.Message + StringResources.ResourceStrings.GetString(546));
                }
            }
        }
    }
}
