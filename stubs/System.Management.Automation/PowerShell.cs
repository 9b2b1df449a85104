// Stand-in for Windows PowerShell with the Hyper-V module (System.Management.Automation).
// Hyper-V is a host program this machine lacks, so this library only records and answers scripts:
// - every script handed to Invoke is appended, in order, to the transcript file named by
//   HYPERV_STANDIN_TRANSCRIPT;
// - the answer comes from the replies file named by HYPERV_STANDIN_REPLIES: rules of the form
//       match <regular expression>
//       out <output line>
//       err <error line>
//   the first rule whose expression matches the script gives its output and error lines;
//   no match: no output and no error. Lines starting with '#' are comments.
// Without those variables it records nothing and answers nothing.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management.Automation
{
    public sealed class PowerShell : IDisposable
    {
        private static readonly object transcriptLock = new object();
        private readonly StringBuilder script = new StringBuilder();

        public PSDataStreams Streams { get; } = new PSDataStreams();

        private PowerShell()
        {
        }

        public static PowerShell Create()
        {
            return new PowerShell();
        }

        public PowerShell AddScript(string text)
        {
            script.Append(text);
            return this;
        }

        public Collection<PSObject> Invoke()
        {
            string text = script.ToString();
            string transcript = Environment.GetEnvironmentVariable("HYPERV_STANDIN_TRANSCRIPT");
            if (!string.IsNullOrEmpty(transcript))
            {
                lock (transcriptLock)
                {
                    File.AppendAllText(transcript, text + Environment.NewLine + "----" + Environment.NewLine);
                }
            }
            Collection<PSObject> output = new Collection<PSObject>();
            string replies = Environment.GetEnvironmentVariable("HYPERV_STANDIN_REPLIES");
            if (string.IsNullOrEmpty(replies) || !File.Exists(replies))
            {
                return output;
            }
            bool matched = false;
            bool inRule = false;
            foreach (string line in File.ReadAllLines(replies, Encoding.UTF8))
            {
                if (line.StartsWith("match "))
                {
                    if (matched)
                    {
                        break;
                    }
                    inRule = Regex.IsMatch(text, line.Substring(6));
                    matched = inRule;
                }
                else if (inRule && line.StartsWith("out "))
                {
                    output.Add(new PSObject(line.Substring(4)));
                }
                else if (inRule && line.StartsWith("err "))
                {
                    Streams.Error.Add(new ErrorRecord(line.Substring(4)));
                }
            }
            return output;
        }

        public void Dispose()
        {
        }
    }

    public sealed class PSDataStreams
    {
        public PSDataCollection<ErrorRecord> Error { get; } = new PSDataCollection<ErrorRecord>();
    }

    public sealed class PSDataCollection<T> : Collection<T>
    {
    }

    public sealed class PSObject
    {
        private readonly object value;

        public PSObject(object value)
        {
            this.value = value;
        }

        public override string ToString()
        {
            return value == null ? string.Empty : value.ToString();
        }
    }

    public sealed class ErrorRecord
    {
        private readonly string message;

        public ErrorRecord(string message)
        {
            this.message = message;
        }

        public override string ToString()
        {
            return message;
        }
    }
}
