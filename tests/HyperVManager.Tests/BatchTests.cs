using System.IO;
using System.Windows.Forms;
using Xunit;

namespace HyperVManager.Tests
{
    public class BatchTests
    {
        [Fact]
        public void StartButtonStartsTheCheckedVms()
        {
            Harness.Replies(Harness.TwoVms + "match ^Start-VM -Name 'db01'\nerr 无法启动 db01\n");
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                Harness.Check(form, "web01", "db01");
                using (Dialogs dialogs = new Dialogs())
                {
                    Harness.Click(form, "BtnStartVms");
                    Assert.True(Harness.WaitFor(() => Harness.Log(form).Contains("db01: 启动虚拟机失败 - PowerShell 错误：无法启动 db01")), Harness.Log(form));
                    Assert.Contains("不建议使用本按钮启动", dialogs.All);
                }
                Assert.Contains("Start-VM -Name 'web01'", Harness.Transcript);
                Harness.Close(form);
            });
        }

        [Fact]
        public void ExitButtonShutsDownTheCheckedVmsOnlyAfterYes()
        {
            Harness.Replies(Harness.TwoVms);
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                Harness.Check(form, "db01");
                using (Dialogs dialogs = new Dialogs { Answer = DialogResult.No })
                {
                    Harness.Click(form, "BtnStopVms");
                    Harness.Pump(500);
                    Assert.DoesNotContain("Stop-VM", Harness.Transcript);
                    dialogs.Answer = DialogResult.Yes;
                    Harness.Click(form, "BtnStopVms");
                    Assert.True(Harness.WaitFor(() => Harness.Log(form).Contains("db01: 关闭虚拟机成功")), Harness.Log(form));
                }
                Assert.Contains("Stop-VM -Name 'db01' -Force", Harness.Transcript);
                Assert.DoesNotContain("Stop-VM -Name 'web01'", Harness.Transcript);
                Harness.Close(form);
            });
        }

        [Fact]
        public void ShutdownButtonDeletesTheCheckedVmsAndTheirFolders()
        {
            string folder = Path.Combine(Harness.Dir, "vms", "web01");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "web0164.vhdx"), "disk");
            Harness.Replies(Harness.TwoVms + "match ^\\(Get-VM -Name 'web01'\\)\\.Path\nout " + folder + "\n");
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                Harness.Check(form, "web01");
                using (new Dialogs())
                {
                    Harness.Click(form, "BtnDeleteVms");
                    Assert.True(Harness.WaitFor(() => !Directory.Exists(folder)), Harness.Log(form));
                }
                string transcript = Harness.Transcript;
                Assert.Contains("Stop-VM -Name 'web01' -Force", transcript);
                Assert.Contains("Remove-VM -Name 'web01' -Force", transcript);
                Assert.Contains("if (Get-VM -Name 'web01'", transcript);
                Assert.True(Harness.WaitFor(() => Harness.Log(form).Contains("目录 " + folder + " 已删除")), Harness.Log(form));
                Harness.Close(form);
            });
        }

        [Fact]
        public void SaveButtonPowerCyclesTheCheckedVms()
        {
            Harness.Replies(Harness.TwoVms);
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                Harness.Check(form, "web01");
                using (new Dialogs())
                {
                    Harness.Click(form, "BtnFirstBoot");
                    Assert.True(Harness.WaitFor(() => Harness.Log(form).Contains("web01: 关闭虚拟机成功")), Harness.Log(form));
                }
                string transcript = Harness.Transcript;
                Assert.True(transcript.IndexOf("Start-VM -Name 'web01'") < transcript.IndexOf("Stop-VM -Name 'web01' -Force"));
                Harness.Close(form);
            });
        }

        [Fact]
        public void BatchButtonsSayWhenNothingIsChecked()
        {
            Harness.Replies(Harness.TwoVms);
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                using (Dialogs dialogs = new Dialogs())
                {
                    Harness.Click(form, "BtnDeleteVms");
                    Harness.Click(form, "BtnFirstBoot");
                    Assert.True(Harness.WaitFor(() => dialogs.Messages.Count == 4), dialogs.All);
                    Assert.Contains("请先刷新虚拟机的基础信息!", dialogs.All);
                    Assert.Contains("未勾选任何虚拟机", dialogs.All);
                }
                Assert.DoesNotContain("Stop-VM", Harness.Transcript);
                Harness.Close(form);
            });
        }

        [Fact]
        public void ShowButtonExportsTheCheckedVmsToTheChosenFolder()
        {
            Harness.Replies(Harness.TwoVms + "match ^Export-VM -Name 'db01'\nerr 磁盘空间不足\n" +
                "match \\$mv = Get-VM -Name 'db01'\nerr 找不到虚拟机 db01\nmatch \\$mv = Get-VM -Name 'web01'\nout {\"TpmProperty\": null}\n");
            string target = Path.Combine(Harness.Dir, "export");
            Directory.CreateDirectory(target);
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                using (Dialogs dialogs = new Dialogs { OnDialog = f => Dialogs.Choose(f, target) })
                {
                    Harness.Click(form, "BtnExportVms");
                    Assert.True(Harness.WaitFor(() => dialogs.All.Contains("请先勾选要导出的虚拟机")), dialogs.All);
                    Harness.Check(form, "web01", "db01");
                    Harness.Click(form, "BtnExportVms");
                    Assert.True(Harness.WaitFor(() => Harness.Log(form).Contains("db01: 导出VM信息失败 - PowerShell 错误：找不到虚拟机 db01")), Harness.Log(form));
                }
                string folder = Directory.GetDirectories(target)[0];
                Assert.Contains("Export-VM -Name 'web01' -Path '" + folder + "' -Force", Harness.Transcript);
                Assert.Contains("$mv = Get-VM -Name 'web01'", Harness.Transcript);
                Assert.Contains("web01: 虚拟机导出成功，保存到: " + folder + "\\web01", Harness.Log(form));
                Assert.Contains("导出失败 - PowerShell 错误：磁盘空间不足", Harness.Log(form));
                Assert.Contains("{\"TpmProperty\": null}" + System.Environment.NewLine + "web01: VM信息已导出", Harness.Log(form));
                Assert.DoesNotContain("db01: VM信息已导出", Harness.Log(form));
                Harness.Close(form);
            });
        }
    }
}
