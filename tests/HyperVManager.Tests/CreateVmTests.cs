using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace HyperVManager.Tests
{
    public class CreateVmTests
    {
        private const string Switches = "match ^Get-VMSwitch\nout Default Switch\nout External\n";

        private static void Fill(Form form, string name, string count, string storage, string template)
        {
            ((TextBox)Harness.Get(form, "txtVMName")).Text = name;
            ((TextBox)Harness.Get(form, "txtVMCount")).Text = count;
            ((ComboBox)Harness.Get(form, "cmbNetworkAdapter")).SelectedIndex = 1;
            ((NumericUpDown)Harness.Get(form, "nudCPUCount")).Value = 4;
            ((NumericUpDown)Harness.Get(form, "nudMemorySize")).Value = 2;
            ((NumericUpDown)Harness.Get(form, "nudDiskSize")).Value = 20;
            ((TextBox)Harness.Get(form, "txtStoragePath")).Text = storage;
            ((TextBox)Harness.Get(form, "txtTemplatePath")).Text = template;
            ((CheckBox)Harness.Get(form, "enableBandwidthLimit")).Checked = true;
            ((NumericUpDown)Harness.Get(form, "nudMinBandwidth")).Value = 10;
            ((NumericUpDown)Harness.Get(form, "nudMaxBandwidth")).Value = 100;
        }

        private static string Folder(string name)
        {
            string path = Path.Combine(Harness.Dir, name + "-" + Guid.NewGuid().ToString("N").Substring(0, 6));
            Directory.CreateDirectory(path);
            return path;
        }

        private static string Template(string storage)
        {
            string template = Path.Combine(storage, "template.vhdx");
            File.WriteAllText(template, "template disk");
            Environment.CurrentDirectory = Folder("cwd");
            return template;
        }

        [Fact]
        public void OkRefusesEachBadInputWithItsMessage()
        {
            Harness.Replies(Switches);
            string storage = Folder("store");
            Harness.OnUi(() =>
            {
                using (Dialogs dialogs = new Dialogs())
                using (CreateVMForm form = new CreateVMForm())
                {
                    form.Show();
                    Fill(form, "app", "0", storage, "t.vhdx");
                    Assert.Equal(2, ((ComboBox)Harness.Get(form, "cmbNetworkAdapter")).Items.Count);
                    string Ok()
                    {
                        int before = dialogs.Messages.Count;
                        Harness.Click(form, "btnOK");
                        Assert.True(Harness.WaitFor(() => dialogs.Messages.Count > before));
                        return dialogs.Messages[before];
                    }
                    Assert.Contains("CPU核心数必须为正整数", Ok());
                    ((TextBox)Harness.Get(form, "txtVMCount")).Text = "2";
                    ((TextBox)Harness.Get(form, "txtVMName")).Text = " ";
                    Assert.Contains("虚拟机名称不能为空", Ok());
                    ((TextBox)Harness.Get(form, "txtVMName")).Text = "app";
                    ((ComboBox)Harness.Get(form, "cmbNetworkAdapter")).SelectedIndex = -1;
                    Assert.Contains("请选择网络适配器", Ok());
                    ((ComboBox)Harness.Get(form, "cmbNetworkAdapter")).SelectedIndex = 1;
                    ((TextBox)Harness.Get(form, "txtStoragePath")).Text = storage + "-missing";
                    Assert.Contains("存储路径不存在", Ok());
                    ((TextBox)Harness.Get(form, "txtStoragePath")).Text = storage;
                    ((TextBox)Harness.Get(form, "txtDNS1")).Text = "";
                    Assert.Contains("首选DNS不能为空", Ok());
                    ((TextBox)Harness.Get(form, "txtDNS1")).Text = "dns.one";
                    Assert.Contains("首选DNS地址格式不正确", Ok());
                    ((TextBox)Harness.Get(form, "txtDNS1")).Text = "114.114.114.114";
                    ((TextBox)Harness.Get(form, "txtDNS2")).Text = "dns.two";
                    Assert.Contains("备用DNS地址格式不正确", Ok());
                    ((TextBox)Harness.Get(form, "txtDNS2")).Text = "";
                    File.WriteAllText(Path.Combine(storage, "app.vhdx"), "");
                    Assert.Contains("虚拟机磁盘已存在", Ok());
                    Assert.NotEqual(DialogResult.OK, form.DialogResult);
                }
            });
        }

        [Fact]
        public void SettingsAreSavedToVmconfigAndReadBack()
        {
            Harness.Replies(Switches);
            string storage = Folder("store");
            Environment.CurrentDirectory = Folder("cwd");
            Harness.OnUi(() =>
            {
                using (CreateVMForm form = new CreateVMForm())
                {
                    form.Show();
                    Fill(form, "app", "3", storage, "t.vhdx");
                    Harness.Click(form, "btnOK");
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    Assert.Equal(3, form.VMConfig.Count);
                    Assert.Equal("External", form.VMConfig.SwitchName);
                    Assert.Equal(100L * 1024 * 1024, form.VMConfig.BandwidthMax);
                }
                Assert.Contains("Switch=External", File.ReadAllText("vmconfig.ini"));
                using (CreateVMForm form = new CreateVMForm())
                {
                    form.Show();
                    Assert.Equal("app", ((TextBox)Harness.Get(form, "txtVMName")).Text);
                    Assert.Equal("External", ((ComboBox)Harness.Get(form, "cmbNetworkAdapter")).SelectedItem);
                    Assert.Equal(4, ((NumericUpDown)Harness.Get(form, "nudCPUCount")).Value);
                    Assert.Equal(20, ((NumericUpDown)Harness.Get(form, "nudDiskSize")).Value);
                    Assert.Equal(storage, ((TextBox)Harness.Get(form, "txtStoragePath")).Text);
                    Assert.Equal("3", ((TextBox)Harness.Get(form, "txtVMCount")).Text);
                    Assert.True(((CheckBox)Harness.Get(form, "enableBandwidthLimit")).Checked);
                    Assert.Equal(100, ((NumericUpDown)Harness.Get(form, "nudMaxBandwidth")).Value);
                }
            });
        }

        [Fact]
        public void EditLabelCreatesTheVmsFromTheTemplate()
        {
            string storage = Folder("store");
            string template = Template(storage);
            Harness.Replies(Harness.TwoVms + Switches + "match ^Get-VM -Name 'app0[12]' \\| Select-Object -ExpandProperty State\nout Off\n");
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                using (Dialogs dialogs = new Dialogs { OnDialog = f => { Fill(f, "app", "2", storage, template); Harness.Click(f, "btnOK"); } })
                {
                    Harness.Click(form, "StatusLabel");
                    Assert.True(Harness.WaitFor(() => dialogs.All.Contains("已触发创建命令")), dialogs.All);
                }
                string transcript = Harness.Transcript;
                string vhd = Path.Combine(storage, "app02", "app0264.vhdx");
                Assert.Equal("template disk", File.ReadAllText(vhd));
                Assert.Contains("New-VM -Name 'app02' -MemoryStartupBytes 2048MB -Path '" + storage + "' -VHDPath '" + vhd + "' -SwitchName 'External' | Out-Null; Set-VMProcessor -VMName 'app02' -Count 4; Set-VMMemory -VMName 'app02' -DynamicMemoryEnabled $false; Set-VM -VMName 'app02' -CheckpointType Disabled; Set-VMNetworkAdapter -VMName 'app02' -MaximumBandwidth 104857600 -MinimumBandwidthAbsolute 10485760", transcript);
                Assert.Contains("New-VHD -Path '" + Path.Combine(storage, "app02", "app02_Data.vhdx") + "' -SizeBytes 21474836480 -Dynamic", transcript);
                Assert.Contains("Add-VMHardDiskDrive -VMName 'app02' -Path '" + Path.Combine(storage, "app02", "app02_Data.vhdx") + "'", transcript);
                Assert.Contains("New-VM -Name 'app01'", transcript);
                Assert.Contains("虚拟机 app02 已启动", Harness.Log(form));
                Harness.Close(form);
            });
        }

        [Fact]
        public void CreateAndStartLogsTheNewVmsAddress()
        {
            string storage = Folder("store");
            string template = Template(storage);
            Harness.Replies(Harness.TwoVms + Switches + "match ^\\(Get-VMNetworkAdapter -VMName 'svc'\\)\nout fe80::5,10.0.0.5\n");
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                using (new Dialogs { OnDialog = f => { Fill(f, "svc", "1", storage, template); ((CreateVMForm)f).ButtonState = "新建虚拟机并启动"; Harness.Click(f, "btnOK"); } })
                {
                    Harness.Click(form, "StatusLabel");
                    Assert.True(Harness.WaitFor(() => Harness.Log(form).Contains("svc 的 IP：10.0.0.5"), 30000), Harness.Log(form));
                }
                Assert.Contains("New-VM -Name 'svc'", Harness.Transcript);
                Assert.Contains("svc: 启动虚拟机成功", Harness.Log(form));
                Assert.Contains("等待虚拟机 IP 分配... 1", Harness.Log(form));
                Assert.Contains("svc 内存:2048MB CPU:4", File.ReadAllText(Path.Combine(Application.StartupPath, "recent_vms.txt")));
                Assert.Contains("创建操作_svc svc", File.ReadAllText(Path.Combine(Application.StartupPath, "batch_history.txt")));
                Harness.Close(form);
            });
        }

        [Fact]
        public void ImportButtonOfTheDialogImportsTheChosenCsv()
        {
            string storage = Folder("store");
            string template = Template(storage);
            string csv = Path.Combine(storage, "vms.csv");
            File.WriteAllText(csv, "名称,CPU,内存,磁盘,路径,模板,交换机,动态内存,检查点,带宽\nimp1,2,4,0," + storage + "," + template + ",External,是,是,10#100\n");
            Harness.Replies(Harness.TwoVms + Switches);
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                using (new Dialogs { OnDialog = f => { ((CreateVMForm)f).ImportFilePath = csv; f.DialogResult = DialogResult.OK; } })
                {
                    Harness.Click(form, "StatusLabel");
                    Assert.True(Harness.WaitFor(() => Harness.Log(form).Contains("虚拟机 imp1 已启动")), Harness.Log(form));
                }
                Assert.Contains("New-VM -Name 'imp1' -MemoryStartupBytes 4096MB", Harness.Transcript);
                Assert.Contains("Set-VMMemory -VMName 'imp1' -DynamicMemoryEnabled $true; Set-VM -VMName 'imp1' -CheckpointType Production", Harness.Transcript);
                Harness.Close(form);
            });
        }
    }
}
