using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Microsoft.Win32;
using ProductActivation;
using SELDABEX;
using Xunit;

namespace HyperVManager.Tests
{
    public class LicenceTests
    {
        private static readonly string CodeFile = Application.StartupPath + "/regcode.txt";

        [Fact]
        public void ASavedCodeTheServiceRefusesLeavesTheProgramUnregistered()
        {
            File.WriteAllText(CodeFile, "K1L2M3N4", Encoding.GetEncoding("GB2312"));
            Harness.Replies(Harness.TwoVms);
            try
            {
                Harness.OnUi(() =>
                {
                    int before = Harness.Requests("/yxpt/bback/regApply.ashx");
                    MainForm form = Harness.StartMainForm(licensed: false);
                    Assert.False(form.IsLoaded);
                    Assert.False(form.IsDirty);
                    Assert.Equal(Color.Red, ((Button)Harness.Get(form, "BtnStartVms")).BackColor);
                    Assert.Equal(Color.Red, ((Label)Harness.Get(form, "StatusLabel")).ForeColor);
                    Assert.Equal(before + 1, Harness.Requests("/yxpt/bback/regApply.ashx"));
                    Assert.False((bool)Harness.Call(form, "TryLoadSettings", ""));
                    Harness.Close(form);
                });
            }
            finally
            {
                File.Delete(CodeFile);
            }
        }

        [Fact]
        public void AGuardedButtonOpensTheRegistrationWindowThenReadsTheLicenceAgain()
        {
            Harness.Replies(Harness.TwoVms);
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm(licensed: false);
                Label status = (Label)Harness.Get(form, "StatusLabel");
                status.Text = "?";
                int before = Harness.Requests("/yxpt/bback/regApply.ashx");
                Form opened = null;
                using (new Dialogs { OnDialog = f => { opened = f; f.Close(); } })
                {
                    Harness.Click(form, "BtnStartVms");
                }
                Assert.IsType<MainWindow>(opened);
                Assert.Equal("未注册，请先激活", status.Text);
                Assert.True(Harness.Requests("/yxpt/bback/regApply.ashx") > before);
                Assert.DoesNotContain("Start-VM", Harness.Transcript);
                Harness.Close(form);
            });
        }

        [Fact]
        public void RegistrationWindowAsksTheServiceEveryThreeSecondsWhileOpenAndOpensActivation()
        {
            Harness.OnUi(() =>
            {
                MainWindow window = new MainWindow();
                RoundLabel buy = (RoundLabel)Harness.Get(window, "label1");
                buy.Radian = 0;
                bool painted = false;
                buy.Paint += (s, e) => painted = true;
                int before = Harness.Requests("/yxpt/bback/regApply.ashx");
                window.Show();
                Assert.True(Harness.WaitFor(() => Harness.Requests("/yxpt/bback/regApply.ashx") >= before + 2, 8000));
                Assert.True(painted);
                Form opened = null;
                using (new Dialogs { OnDialog = f => { opened = f; f.Close(); } })
                {
                    Harness.Click(window, "label2");
                }
                Assert.IsType<ActivationForm>(opened);
                Assert.True(window.IsDisposed || !window.Visible);
                Harness.Pump(3500);
                int after = Harness.Requests("/yxpt/bback/regApply.ashx");
                Harness.Pump(4000);
                Assert.Equal(after, Harness.Requests("/yxpt/bback/regApply.ashx"));
                Assert.False(File.Exists(CodeFile));
            });
        }

        [Fact]
        public void ActivationRefusesAnEmptyCodeAndACodeTheServiceDoesNotConfirm()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Cryptography"))
            {
                key.SetValue("MachineGuid", "5b1e2c3d-test-guid");
            }
            try
            {
                Harness.OnUi(() =>
                {
                    using (Dialogs dialogs = new Dialogs())
                    using (ActivationForm form = new ActivationForm())
                    {
                        form.Show();
                        Assert.Equal("5b1e2c3d-test-guid", ((TextBox)Harness.Get(form, "machineCodeTextBox")).Text);
                        Harness.Click(form, "activateButton");
                        ((TextBox)Harness.Get(form, "activationCodeTextBox")).Text = "A1B2C3D4";
                        int before = Harness.Requests("/yxpt/bback/regApply.ashx");
                        Harness.Click(form, "activateButton");
                        Assert.True(Harness.WaitFor(() => dialogs.Messages.Count == 2));
                        Assert.Contains("激活码为空", dialogs.Messages[0]);
                        Assert.Contains("激活码不正确", dialogs.Messages[1]);
                        Assert.Equal(before + 1, Harness.Requests("/yxpt/bback/regApply.ashx"));
                        Assert.Contains("code=5b1e2c3d-test-guid", Harness.ServiceText);
                        Assert.False(File.Exists(CodeFile));
                        Assert.Equal("", form.Message);
                    }
                });
            }
            finally
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Cryptography", true))
                {
                    key.DeleteValue("MachineGuid", false);
                }
            }
        }

        [Fact]
        public void StartStatisticIsPostedUnicodeEscapedWithTheMachineFacts()
        {
            Harness.OnUi(() =>
            {
                long before = File.Exists(Harness.StatisticsFile) ? new FileInfo(Harness.StatisticsFile).Length : 0;
                MainForm form = new MainForm();
                Harness.Call(form, "Send启动");
                Assert.True(Harness.WaitFor(() => File.Exists(Harness.StatisticsFile) && new FileInfo(Harness.StatisticsFile).Length > before));
                string record = File.ReadAllText(Harness.StatisticsFile).Substring((int)before).Trim();
                Assert.StartsWith("data={", record);
                Assert.DoesNotContain(" ", record);
                Assert.Contains("\\u542f\\u52a8", record);
                Assert.StartsWith("速刷器_本地批量下单_" + AppGlobals.VerSion + "_启动_地区_",
                    (string)new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(record.Substring(5))["De_scription"]);
                Assert.Contains("\"Type\":0", record);
                Assert.Contains("\"Identification\":\"" + clsRDHReg.LoadRegGuid() + "\"", record);
                Assert.Contains("\"InternalIp\":\"" + NetSetting.GetLocalIp() + "\"", record);
                Assert.Contains("_" + AppGlobals.VerSion + "_", record);
                form.Dispose();
            });
        }

        [Fact]
        public void ServiceAnswersDecryptWithTheRequestKeyAndTheStoreRoundTrips()
        {
            string secret = ClsSecurity.Encode("<mydoc><FtpHost>h</FtpHost></mydoc>", "YOUR_DB_PASSWORD", "YOUR_DB_IV");
            Assert.NotEqual("<mydoc><FtpHost>h</FtpHost></mydoc>", secret);
            Assert.Equal("<mydoc><FtpHost>h</FtpHost></mydoc>", ClsSecurity.DeCode(secret, "YOUR_DB_PASSWORD", "YOUR_DB_IV"));

            string answer = NetHelper.HttpPost(NetHelper.get_FastUrl(10) + "/yxpt/bback/regApply.ashx", "key=Q1W2E3R4&code=x&appid=0");
            HostStatus status = new JavaScriptSerializer().Deserialize<HostStatus>(ClsSecurity.Decrypt(answer, "Q1W2E3R4", null));
            Assert.Equal(0, status.state);
            Assert.Equal("", status.Timestamp);
            Assert.Equal("", status.Hostname);
            Assert.ThrowsAny<System.Exception>(() => ClsSecurity.Decrypt(answer, "Z9Z9Z9Z9", null));
        }

        [Fact]
        public void RepliesNamingNoCharsetOrUtf8AreReadAsUtf8()
        {
            using (Served served = new Served("启动成功"))
            {
                Assert.Equal("启动成功", NetHelper.HttpGet(served.Url + "/?text/plain"));
                Assert.Equal("启动成功", NetHelper.HttpPost(served.Url + "/?text/plain;charset=utf8", "data=1"));
            }
        }

        [Fact]
        public void AnUnresolvedServerIsReportedUnreachableAndAWildcardAddressIsCorrect()
        {
            Assert.Equal("无法连接到服务器", NetSetting.TryConnectNetServer());
            Assert.True(NetHelper.IsCorrectIP("192.168.1.*"));
        }

        [Fact]
        public void UpdateHelpersReadTheFileVersionJoinWebAddressesAndFindTheAppList()
        {
            Assembly program = typeof(MainForm).Assembly;
            Assert.Equal(program.GetCustomAttribute<AssemblyFileVersionAttribute>().Version, AppGlobals.GetExeVersion(program.Location));
            Assert.Equal("http://service.example/Update_cn/setup.exe", AppGlobals.CombinePath("http://service.example/", "Update_cn\\setup.exe"));
            string line = AppGlobals.AppName + "=http://service.example/Update_cn/setup.exe";
            string resolved = NetHelper.ResolvedUrl;
            using (Served served = new Served(line))
            {
                NetHelper.ResolvedUrl = served.Url;
                try
                {
                    Assert.EndsWith("&" + line, AppGlobals.GetNetAppUpdatePar());
                }
                finally
                {
                    NetHelper.ResolvedUrl = resolved;
                }
            }
        }

        /// <summary>A loopback server that answers every request with body, typed as the request's query says.</summary>
        private sealed class Served : System.IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly string Url;

            public Served(string body)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                listener.Prefixes.Add(Url + "/");
                listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext context = listener.GetContext();
                            context.Request.InputStream.CopyTo(Stream.Null);
                            context.Response.ContentType = context.Request.Url.Query.TrimStart('?');
                            byte[] bytes = Encoding.UTF8.GetBytes(body);
                            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                            context.Response.Close();
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }) { IsBackground = true }.Start();
            }

            public void Dispose()
            {
                listener.Close();
            }
        }
    }
}
