/*
 * Loads the virtual machine list from a PowerShell script and merges it into vmGrid. RefreshVmList
 * turns each usable output line into a 14-cell row array and collects the VM names in a set.
 * SyncGridRows then updates matching rows in place, appends new ones and removes stale ones. The
 * merge runs on the grid's UI thread, either directly or through Invoke. The remaining helpers
 * pull values out of each field and turn state strings and byte counts into display text and
 * colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Management.Automation;
using static StringResources.ResourceStrings;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        private void RefreshVmList()
        {
            try
            {
                // The batch carries the parsed rows and names so that the UI-thread callback can
                // reach them through Owner.
                var batch = new RowBatch();
                batch.Owner = this;

                string script = GetString(16240);

                List<PowerShellResult> results = InvokePowerShell(script);
                batch.Rows = new List<object[]>();
                batch.VmNames = new HashSet<string>();
                int rowCounter = 1;

                foreach (var result in results)
                {
                    string s = result.Result;
                    // Blank lines and lines starting with the marker prefix are skipped, so they
                    // never take a row number.
                    if (IsBlankText(s) || s.StartsWith(GetString(17022)))
                        continue;

                    string[] parts = s.Split(';');
                    // Lines with fewer than eight fields are dropped without a log entry, because
                    // fields up to parts[7] are read below.
                    if (parts.Length >= 8)
                    {
                        long bytes = 0L;
                        // If the size field lacks the marker or fails to parse, bytes stays 0 and
                        // the row shows "0 B".
                        if (parts[3].Contains(GetString(2134)))
                        {
                            string[] sizeParts = parts[3].Split('=');
                            if (sizeParts.Length == 2)
                                long.TryParse(sizeParts[1], out bytes);
                        }
                        string size = FormatByteSize(bytes);

                        string vmName = parts[1];
                        if (vmName.Contains(GetString(2134)))
                        {
                            string[] nameParts = vmName.Split('=');
                            if (nameParts.Length == 2)
                                vmName = nameParts[1].Trim();
                        }

                        // Each kept line triggers a further details query, so the refresh cost
                        // grows with the number of VMs.
                        string details = QueryVmDetails(vmName);
                        string stateText = DescribeState(ExtractValue(parts[2]));
                        string ipAddresses = ExtractValue(parts[5]);
                        string ip = FirstIPv4Address(ExtractValue(parts[7]));
                        string extraValue = ExtractValue(parts[6]);
                        string uptime = CutAtLastDelimiter(ExtractValue(parts[4]));
                        string vmId = ExtractValue(parts[0]);
                        string placeholder = "";

                        // Row layout: 0 is the checkbox, 1 the row number, 2 the state text, 3 the
                        // name (the match key), 4 to 6 blank, 7 the IP list, 8 the size, 9 the
                        // details, 10 the first IPv4 address, 11 the extra field, 12 the trimmed
                        // uptime and 13 the ID.
                        batch.Rows.Add(new object[] { false, rowCounter++, stateText, vmName, placeholder, string.Empty, string.Empty, ipAddresses, size, details, ip, extraValue, uptime, vmId });
                        batch.VmNames.Add(vmName);
                    }
                }

                // Grid changes must run on the thread that owns the control, so a call from a
                // worker thread is marshalled through Invoke.
                if (vmGrid.InvokeRequired)
                    vmGrid.Invoke(new MethodInvoker(batch.FlushRows));
                else
                    SyncGridRows(batch.Rows, batch.VmNames);
            }
            catch (Exception ex)
            {
                // Any failure in the script, the parsing or the merge is written to logTextBox,
                // again on that control's own thread.
                var error = new ErrorContext();
                error.Owner = this;
                error.Exception = ex;
                if (logTextBox.InvokeRequired)
                    logTextBox.Invoke(new MethodInvoker(error.AppendErrorToLog));
                else
                    logTextBox.AppendText(error.Exception.Message + Environment.NewLine);
            }

            // Row numbering runs even after a failure, so the numbers stay consistent with
            // whatever rows the grid holds.
            NumberRows();
        }

        private void SyncGridRows(List<object[]> newItems, HashSet<string> targetRows)
        {
            foreach (var item in newItems)
            {
                var matcher = new RowMatcher();
                matcher.ExpectedValue = item[3].ToString();
                // Existing rows are matched by the name in cell 3, so two VMs with the same name
                // collapse onto the first matching row.
                var existingRow = vmGrid.Rows.Cast<DataGridViewRow>().FirstOrDefault(matcher.MatchesCellValue);

                if (existingRow != null)
                {
                    for (int i = 0; i < item.Length; i++)
                    {
                        if (i < existingRow.Cells.Count)
                        {
                            if (i != 0) // Don't overwrite checkbox state
                            {
                                existingRow.Cells[i].Value = item[i];
                            }
                            // The state cell's colour is recomputed on every refresh because the
                            // state text may have changed.
                            if (i == 2)
                            {
                                existingRow.Cells[i].Style.ForeColor = GetStatusColor(item[i].ToString());
                            }
                        }
                    }
                }
                else
                {
                    vmGrid.Rows.Add(item);
                    var state = item[2].ToString();
                    // A newly added row gets its state colour set at once, in the same way as an
                    // updated row.
                    vmGrid.Rows[vmGrid.Rows.Count - 1].Cells[2].Value = state;
                    vmGrid.Rows[vmGrid.Rows.Count - 1].Cells[2].Style.ForeColor = GetStatusColor(state);
                }
            }

            // Remove VMs that no longer exist
            for (int i = vmGrid.Rows.Count - 1; i >= 0; i--)
            {
                var row = vmGrid.Rows[i];
                // The column is looked up by name, and a null cell value yields a null key.
                var vmGuid = row.Cells[GetString(15954)].Value?.ToString();
                if (!targetRows.Contains(vmGuid))
                {
                    vmGrid.Rows.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// The text is split only if it contains the marker and splits into exactly two parts on
        /// '='. So "a=b" gives "b", but "a=b=c" is returned whole.
        /// </summary>
        private string ExtractValue(string text)
        {
            if (text.Contains(GetString(2134)))
            {
                string[] parts = text.Split('=');
                if (parts.Length == 2)
                    return parts[1].Trim();
            }
            return text;
        }

        private string DescribeState(string state)
        {
            // Any state not listed here falls through to the final default text.
            if (state == GetString(17030)) return GetString(17048);
            if (state == GetString(17058)) return GetString(17068);
            if (state == GetString(17076)) return GetString(17092);
            if (state == GetString(17100)) return GetString(17114);
            if (state == GetString(17124)) return GetString(17144);
            if (state == GetString(17154)) return GetString(17174);
            return GetString(17184);
        }

        private Color GetStatusColor(string state)
        {
            // The colours are keyed by the display texts that DescribeState returns, so the two
            // methods must stay in step. Any other text is shown in black.
            if (state == GetString(17048)) return Color.Green;
            if (state == GetString(17068)) return Color.Red;
            if (state == GetString(17092)) return Color.Orange;
            if (state == GetString(17114)) return Color.Gray;
            if (state == GetString(17144)) return Color.Blue;
            if (state == GetString(17174)) return Color.Magenta;
            return Color.Black;
        }

        private string CutAtLastDelimiter(string text)
        {
            if (IsEmptyText(text)) return text;
            // Everything from the last delimiter onward is removed. If the delimiter is not found,
            // the text is returned unchanged.
            int index = LastIndexOfText(text, GetString(4272));
            if (index != -1)
                return text.Substring(0, index);
            return text;
        }

        private string FirstIPv4Address(string ips)
        {
            var ipList = ips.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var ip in ipList)
            {
                var cleanIp = ip.Trim();
                if (System.Net.IPAddress.TryParse(cleanIp, out var ipAddr))
                {
                    if (ipAddr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) // IPv4
                    {
                        return ipAddr.ToString();
                    }
                }
            }
            return string.Empty;
        }

        private string FormatByteSize(long bytes)
        {
            string[] sizes = { "B", "KB", "MB", "GB", "TB" };
            int order = 0;
            double len = bytes;
            // Divides by 1024 until the value is below 1024 or the unit reaches TB. For example,
            // 1536 gives 1.5 KB and 5368709120 gives 5 GB. Negative input stays in B.
            while (len >= 1024 && order < sizes.Length - 1)
            {
                order++;
                len = len / 1024;
            }
            return string.Format("{0:0.##} {1}", Math.Round(len, 2), sizes[order]);
        }
    }
}
