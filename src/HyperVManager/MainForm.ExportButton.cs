/*
 * Exports a report for each virtual machine checked in the grid into one timestamped subfolder of
 * a folder the user picks. The handler checks that data is loaded, asks for the folder, then walks
 * the grid rows in order, awaiting each export before starting the next.
 */
using System;
using System.IO;
using System.Windows.Forms;
using static StringResources.ResourceStrings;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        private async void ExportReportsButton_Click(object sender, EventArgs e)
        {
            // Before data is loaded, it only refreshes the status and exports nothing.
            if (!IsLoaded)
            {
                RefreshStatus();
                return;
            }

            using (var folderDialog = new FolderBrowserDialog())
            {
                folderDialog.Description = GetString(28074);
                if (folderDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                string selectedPath = folderDialog.SelectedPath;
                try
                {
                    bool anySelected = false;
                    // Computed once per click, so every report from this click lands in the same
                    // subfolder.
                    string timestamp = DateTime.Now.ToString(GetString(28092));

                    foreach (DataGridViewRow row in vmGrid.Rows)
                    {
                        // Convert.ToBoolean returns false for a null cell value, so unset
                        // checkboxes are skipped.
                        bool isSelected = Convert.ToBoolean(row.Cells[GetString(15884)].Value);
                        if (!isSelected)
                        {
                            continue;
                        }

                        anySelected = true;
                        string vmName = row.Cells[GetString(15954)].Value.ToString();
                        // The subfolder is created only after the first checked row, so no empty
                        // folder is left when nothing is selected.
                        string outputPath = Path.Combine(selectedPath, timestamp);
                        if (!Directory.Exists(outputPath))
                        {
                            Directory.CreateDirectory(outputPath);
                        }

                        await ExportVmReportAsync(vmName, outputPath);
                    }

                    if (!anySelected)
                    {
                        MessageBox.Show(
                            GetString(28120),
                            GetString(28150),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
                    }
                }
                catch (Exception ex)
                {
                    // An exception ends the loop, so later rows are not exported, though earlier
                    // reports remain.
                    AppendOutput(GetString(28162) + ex.Message + GetString(546));
                }
            }
        }
    }
}
