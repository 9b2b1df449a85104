using System.IO;
using Xunit;

namespace HyperVManager.Tests
{
    public class ImportTests
    {
        [Fact]
        public void OpenButtonImportsEachLineAndReportsTheBadOnes()
        {
            string storage = Path.Combine(Harness.Dir, "import");
            Directory.CreateDirectory(storage);
            string template = Path.Combine(storage, "template.vhdx");
            File.WriteAllText(template, "disk");
            string csv = Path.Combine(storage, "vms.csv");
            File.WriteAllText(csv, "名称,CPU,内存,磁盘,路径,模板,交换机,动态内存,检查点,带宽\n" +
                "csv1,2,4,10," + storage + "," + template + ",External,否,是,0#0\n" +
                "csv2,2,4,0," + storage + "," + template + "-missing,External,否,否,0#0\n" +
                "csv5,2,4,0," + storage + "," + template + ",External,否,否,0#0\n" +
                "csv3,2,4,0," + storage + "," + template + ",External,否,否,100#10\n" +
                "csv4,2,4\n");
            Harness.Replies(Harness.TwoVms + "match ^Add-VMHardDiskDrive -VMName 'csv1'\nerr 磁盘已被占用\nmatch ^New-VM -Name 'csv5'\nerr 虚拟交换机不存在\n");
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                using (new Dialogs { OnDialog = f => Dialogs.Choose(f, csv) })
                {
                    Harness.Click(form, "BtnImportCsv");
                    Assert.True(Harness.WaitFor(() => Harness.Log(form).Contains("最大带宽 10MB/s 小于最小带宽 100MB/s，跳过创建")), Harness.Log(form));
                }
                string log = Harness.Log(form);
                Assert.Contains("挂载数据磁盘失败：", log);
                Assert.Contains("虚拟交换机不存在", log);
                Assert.False(File.Exists(Path.Combine(storage, "csv5", "csv564.vhdx")));
                Assert.False(File.Exists(Path.Combine(storage, "csv3", "csv364.vhdx")));
                Assert.Contains("虚拟机 csv1 已启动", log);
                Assert.Contains("创建虚拟电脑 'csv2' 时出错", log);
                Assert.DoesNotContain("New-VM -Name 'csv2'", Harness.Transcript);
                Assert.DoesNotContain("csv4", Harness.Transcript);
                Harness.Close(form);
            });
        }

        [Fact]
        public void RefreshButtonImportsBehindTheLicenceAndAMalformedFileIsReported()
        {
            string csv = Path.Combine(Harness.Dir, "bad.csv");
            File.WriteAllText(csv, "header\nbad,two,4,0,s,t,External,否,否,0#0\n");
            Harness.Replies(Harness.TwoVms);
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                using (Dialogs dialogs = new Dialogs { OnDialog = f => Dialogs.Choose(f, csv) })
                {
                    Harness.Click(form, "BtnLoadConfig");
                    Assert.True(Harness.WaitFor(() => dialogs.All.Contains("导入失败")), dialogs.All);
                }
                Assert.DoesNotContain("New-VM -Name", Harness.Transcript);
                Harness.Close(form);
            });
        }
    }
}
