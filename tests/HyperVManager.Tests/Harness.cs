extern alias server;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using HyperVManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HyperVManager.Tests
{
    /// <summary>
    /// Runs the program's windows on an STA thread of their own, with the PowerShell stand-in's
    /// replies and transcript in a fresh folder, and the licence service stand-in on loopback.
    /// </summary>
    public static class Harness
    {
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "hvm-tests-" + Process.GetCurrentProcess().Id);
        public static readonly string StatisticsFile = Path.Combine(Dir, "statistics.txt");
        public static readonly int Port;

        /// <summary>What the licence stand-in printed: one line per request it received.</summary>
        private static readonly StringWriter ServiceLog = new StringWriter();
        private static readonly TextWriter ServiceWriter = TextWriter.Synchronized(ServiceLog);

        public static string ServiceText
        {
            get
            {
                lock (ServiceWriter)
                {
                    return ServiceLog.ToString();
                }
            }
        }

        public static int Requests(string path)
        {
            return ServiceText.Split('\n').Count(l => l.StartsWith("POST " + path));
        }

        public const string TwoVms =
            "match ^Get-VM \\| ForEach-Object\n" +
            "out Id=1111-aaaa;Name=web01;State=Running;Size=10737418240;Uptime=1.02:03:04.5670000;IPAddresses=fe80::1,192.168.10.11;Generation=2;IPv4=fe80::1,192.168.10.11\n" +
            "out Id=2222-bbbb;Name=db01;State=Off;Size=5368709120;Uptime=00:00:00;IPAddresses=;Generation=2;IPv4=\n";

        static Harness()
        {
            Directory.CreateDirectory(Dir);
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            Port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Console.SetOut(ServiceWriter);
            server::LicenceServer.Program.Start(Port, StatisticsFile);
            SELDABEX.NetHelper.ResolvedUrl = "http://127.0.0.1:" + Port;
            Environment.SetEnvironmentVariable("HYPERV_STANDIN_REPLIES", Path.Combine(Dir, "replies.txt"));
            Environment.SetEnvironmentVariable("HYPERV_STANDIN_TRANSCRIPT", Path.Combine(Dir, "transcript.txt"));
        }

        /// <summary>The host's answers for this test; the transcript starts empty.</summary>
        public static void Replies(string text)
        {
            File.WriteAllText(Path.Combine(Dir, "replies.txt"), text);
            File.Delete(Path.Combine(Dir, "transcript.txt"));
        }

        public static string Transcript
        {
            get
            {
                string path = Path.Combine(Dir, "transcript.txt");
                return File.Exists(path) ? File.ReadAllText(path) : "";
            }
        }

        private static Control marshal;

        /// <summary>Runs body on the one UI thread of the tests (Mono's WinForms keeps to one).</summary>
        public static void OnUi(Action body)
        {
            if (marshal == null)
            {
                ManualResetEvent ready = new ManualResetEvent(false);
                Thread thread = new Thread(() =>
                {
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    marshal = new Control();
                    marshal.CreateControl();
                    ready.Set();
                    Application.Run();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                ready.WaitOne();
            }
            Exception error = null;
            marshal.Invoke(new Action(() =>
            {
                try
                {
                    body();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }));
            if (error != null)
            {
                throw new Exception("on the UI thread: " + error.Message, error);
            }
        }

        public static bool WaitFor(Func<bool> condition, int milliseconds = 20000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public static void Pump(int milliseconds)
        {
            WaitFor(() => false, milliseconds);
        }

        /// <summary>Opens the main window as the program does and waits for its start-up to end.</summary>
        public static MainForm StartMainForm(bool licensed = true)
        {
            MainForm form = new MainForm();
            TextBox box = (TextBox)Get(form, "logTextBox");
            System.Text.StringBuilder history = new System.Text.StringBuilder();
            box.TextChanged += (s, e) => history.AppendLine(box.Text);
            logs[form] = history;
            form.Show();
            Assert.True(WaitFor(() => Get(form, "refreshTimer") != null), "start-up did not end");
            form.IsLoaded = licensed;
            return form;
        }

        public static void Close(MainForm form)
        {
            ((System.Windows.Forms.Timer)Get(form, "refreshTimer"))?.Stop();
            form.Dispose();
        }

        public static object Get(object target, string name)
        {
            Type type = target as Type ?? target.GetType();
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return field.GetValue(target is Type ? null : target);
        }

        public static object Call(object target, string name, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length);
            try
            {
                return method.Invoke(target is Type ? null : target, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>Runs an async Task method of the program on the UI thread and waits for it.</summary>
        public static void Await(object target, string name, params object[] args)
        {
            System.Threading.Tasks.Task task = (System.Threading.Tasks.Task)Call(target, name, args);
            Assert.True(WaitFor(() => task.IsCompleted), name + " did not end");
            task.GetAwaiter().GetResult();
        }

        public static DataGridView Grid(MainForm form)
        {
            return (DataGridView)Get(form, "vmGrid");
        }

        private static readonly Dictionary<MainForm, System.Text.StringBuilder> logs = new Dictionary<MainForm, System.Text.StringBuilder>();

        /// <summary>Everything the log box showed (it keeps only its last three lines).</summary>
        public static string Log(MainForm form)
        {
            return logs[form].ToString();
        }

        public static void Click(object form, string control)
        {
            Control target = (Control)Get(form, control);
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { EventArgs.Empty });
        }

        public static void Check(MainForm form, params string[] vmNames)
        {
            foreach (DataGridViewRow row in Grid(form).Rows)
            {
                row.Cells["ColumnSelect"].Value = vmNames.Contains(row.Cells["ColumnVMName"].Value);
            }
        }
    }

    /// <summary>
    /// Answers the dialogs the program opens on the UI thread: message boxes get Answer and their
    /// text is kept in Messages; any other window goes to OnDialog.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.Yes;
        public Action<Form> OnDialog;
        private readonly HashSet<Form> seen = new HashSet<Form>();
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };

        public Dialogs()
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.Visible || form is MainForm || form is LoadingDialog || !seen.Add(form))
                    {
                        continue;
                    }
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        Messages.Add(string.Join(" | ", form.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                            .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(form))));
                        form.DialogResult = Answer;
                    }
                    else if (OnDialog != null)
                    {
                        OnDialog(form);
                    }
                }
            };
            timer.Start();
        }

        public string All => string.Join("\n", Messages);

        /// <summary>Answers a file or folder dialog with path, as a user who picks it and presses OK.</summary>
        public static void Choose(Form dialog, string path)
        {
            object owner = dialog.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
            if (owner is FolderBrowserDialog folder)
            {
                folder.SelectedPath = path;
            }
            else
            {
                Control[] controls = dialog.Controls.Cast<Control>().ToArray();
                controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = path;
                controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                return;
            }
            dialog.DialogResult = DialogResult.OK;
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
