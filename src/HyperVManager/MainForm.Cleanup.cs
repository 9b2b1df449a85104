/*
 * Runs three commands built around a name, each off the UI thread, then deletes a directory on
 * disk and reports every outcome through AppendOutput. The first command's first result gives the
 * directory path, the second command's results are ignored, and any error results from the third
 * are written out one by one. The directory is deleted recursively only if the path is non-empty
 * and exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Forms;
using static StringResources.ResourceStrings;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        private async Task CleanupHyperVConfigurationAsync(string vmName)
        {
            try
            {
                CleanupQueries queries = new CleanupQueries();
                queries.Owner = this;
                queries.FirstCommand = GetString(26442) + vmName + GetString(26476);
                // Task.Run keeps the command off the UI thread; awaiting it means each later step
                // starts only after this one finishes.
                List<PowerShellResult> pathResults = await Task.Run(() => queries.RunFirstCommand());

                string directoryPath = "";
                if (pathResults != null && pathResults.Count > 0)
                {
                    // Only the first result's text is used; a null or empty list leaves the path
                    // as "", which later skips the deletion.
                    directoryPath = pathResults[0].Result;
                }

                queries.SecondCommand = string.Concat(new string[]
                {
                    GetString(26494),
                    vmName,
                    GetString(26556),
                    vmName,
                    GetString(26666)
                });
                // The results are discarded, so this command's failures show up only if it throws.
                await Task.Run(() => queries.RunSecondCommand());

                AppendOutput(GetString(26904) + vmName + GetString(26922));

                queries.ThirdCommand = GetString(26942) + vmName + GetString(26980);
                List<PowerShellResult> checkResults = await Task.Run(() => queries.RunThirdCommand());

                // Each error result gets its own output line; with no errors, one line is written
                // instead.
                if (checkResults.Any(DelegateCache.Instance.IsError))
                {
                    foreach (PowerShellResult result in checkResults)
                    {
                        if (result.IsError)
                        {
                            AppendOutput(GetString(27000) + vmName + GetString(27016) + result.Result);
                        }
                    }
                }
                else
                {
                    AppendOutput(GetString(27000) + vmName + GetString(27032));
                }

                // The commands have already run by now, so they run even when no directory is
                // found.
                if (string.IsNullOrEmpty(directoryPath))
                {
                    AppendOutput(GetString(27044) + vmName + GetString(27066));
                    return;
                }

                if (!Directory.Exists(directoryPath))
                {
                    AppendOutput(GetString(27086) + directoryPath + GetString(27206));
                    return;
                }

                try
                {
                    // The true flag deletes all files and subdirectories as well.
                    Directory.Delete(directoryPath, true);
                    AppendOutput(GetString(27086) + directoryPath + GetString(27104));
                }
                catch (IOException ioException)
                {
                    AppendOutput(GetString(27120) + ioException.Message);
                }
                catch (UnauthorizedAccessException accessException)
                {
                    AppendOutput(GetString(27152) + directoryPath + GetString(27188) + accessException.Message);
                }
            }
            catch (Exception ex)
            {
                // Any other exception is reported and swallowed, so a caller awaiting this method
                // never sees a failure.
                AppendOutput(GetString(27222) + vmName + GetString(27232) + ex.Message);
            }
        }
    }
}
