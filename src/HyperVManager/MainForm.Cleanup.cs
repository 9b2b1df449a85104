using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        private async Task CleanupHyperVConfigurationAsync(string hostName)
        {
            try
            {
                HostQueries queries = new HostQueries();
                queries.Owner = this;
                queries.FirstCommand = StringResources.ResourceStrings.KjgZeQ6CiF(26442) + hostName + StringResources.ResourceStrings.KjgZeQ6CiF(26476);
                List<PowerShellResult> pathResults = await Task.Run(() => queries.RunFirstCommand());

                string directoryPath = "";
                if (pathResults != null && pathResults.Count > 0)
                {
                    directoryPath = pathResults[0].Result;
                }

                queries.SecondCommand = string.Concat(new string[]
                {
                    StringResources.ResourceStrings.KjgZeQ6CiF(26494),
                    hostName,
                    StringResources.ResourceStrings.KjgZeQ6CiF(26556),
                    hostName,
                    StringResources.ResourceStrings.KjgZeQ6CiF(26666)
                });
                await Task.Run(() => queries.RunSecondCommand());

                AppendOutput(StringResources.ResourceStrings.KjgZeQ6CiF(26904) + hostName + StringResources.ResourceStrings.KjgZeQ6CiF(26922));

                queries.ThirdCommand = StringResources.ResourceStrings.KjgZeQ6CiF(26942) + hostName + StringResources.ResourceStrings.KjgZeQ6CiF(26980);
                List<PowerShellResult> checkResults = await Task.Run(() => queries.RunThirdCommand());

                if (checkResults.Any(DelegateCache.Instance.IsErrorCheckE))
                {
                    foreach (PowerShellResult result in checkResults)
                    {
                        if (result.IsError)
                        {
                            AppendOutput(StringResources.ResourceStrings.KjgZeQ6CiF(27000) + hostName + StringResources.ResourceStrings.KjgZeQ6CiF(27016) + result.Result);
                        }
                    }
                }
                else
                {
                    AppendOutput(StringResources.ResourceStrings.KjgZeQ6CiF(27000) + hostName + StringResources.ResourceStrings.KjgZeQ6CiF(27032));
                }

                if (string.IsNullOrEmpty(directoryPath))
                {
                    AppendOutput(StringResources.ResourceStrings.KjgZeQ6CiF(27044) + hostName + StringResources.ResourceStrings.KjgZeQ6CiF(27066));
                    return;
                }

                if (!Directory.Exists(directoryPath))
                {
                    AppendOutput(StringResources.ResourceStrings.KjgZeQ6CiF(27086) + directoryPath + StringResources.ResourceStrings.KjgZeQ6CiF(27206));
                    return;
                }

                try
                {
                    Directory.Delete(directoryPath, true);
                    AppendOutput(StringResources.ResourceStrings.KjgZeQ6CiF(27086) + directoryPath + StringResources.ResourceStrings.KjgZeQ6CiF(27104));
                }
                catch (IOException ioException)
                {
                    AppendOutput(StringResources.ResourceStrings.KjgZeQ6CiF(27120) + ioException.Message);
                }
                catch (UnauthorizedAccessException accessException)
                {
                    AppendOutput(StringResources.ResourceStrings.KjgZeQ6CiF(27152) + directoryPath + StringResources.ResourceStrings.KjgZeQ6CiF(27188) + accessException.Message);
                }
            }
            catch (Exception ex)
            {
                AppendOutput(StringResources.ResourceStrings.KjgZeQ6CiF(27222) + hostName + StringResources.ResourceStrings.KjgZeQ6CiF(27232) + ex.Message);
            }
        }
    }
}
