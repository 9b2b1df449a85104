using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using Xunit;

namespace HyperVManager.Tests
{
    public class GridTests
    {
        private static void ClickCell(MainForm form, int column, int row = 0)
        {
            Harness.Call(form, "OnGridCellClickAsync", Harness.Grid(form), new DataGridViewCellEventArgs(column, row));
        }

        [Fact]
        public void TimerRefreshUpdatesStatesAndRemovesGoneVmsKeepingChecks()
        {
            Harness.Replies(Harness.TwoVms);
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                DataGridView grid = Harness.Grid(form);
                Harness.Check(form, "db01");
                Harness.Replies("match ^Get-VM \\| ForEach-Object\n" +
                    "out Id=2222-bbbb;Name=db01;State=Saved;Size=5368709120;Uptime=00:00:00;IPAddresses=;Generation=2;IPv4=\n" +
                    "out Id=3333-cccc;Name=app01;State=Stopping;Size=0;Uptime=00:00:00;IPAddresses=;Generation=2;IPv4=\n" +
                    "match Start-Sleep -s 3\nout 正在等待虚拟机启动 ...\nout 正在等待虚拟机启动 ...\nout True,2147483648,7,4\nerr 虚拟机正在启动\n");
                Assert.True(Harness.WaitFor(() => grid.Rows.Count == 2 && (string)grid.Rows[0].Cells["ColumnVMName"].Value == "db01", 8000), "the timer did not refresh");
                Assert.Equal("已保存", grid.Rows[0].Cells["ColumnState"].Value);
                Assert.Equal("<ID>7</ID>名称：开启 内存：2 GB CPU核心数：4", grid.Rows[0].Cells["ColumnExtra2"].Value);
                Assert.Equal(Color.Gray, grid.Rows[0].Cells["ColumnState"].Style.ForeColor);
                Assert.Equal(true, grid.Rows[0].Cells["ColumnSelect"].Value);
                Assert.Equal("关闭中", grid.Rows[1].Cells["ColumnState"].Value);
                Assert.Equal(Color.Magenta, grid.Rows[1].Cells["ColumnState"].Style.ForeColor);
                Assert.Equal(new object[] { 1, 2 }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["ColumnNo"].Value));
                Harness.Close(form);
            });
        }

        [Fact]
        public void PowerOffAndTheHiddenRefreshButtonsReloadTheList()
        {
            Harness.Replies(Harness.TwoVms);
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                DataGridView grid = Harness.Grid(form);
                ((Timer)Harness.Get(form, "refreshTimer")).Stop();
                foreach (string button in new[] { "BtnReloadList", "BtnRefreshList", "BtnRefreshInBackground" })
                {
                    Harness.Replies("match ^Get-VM \\| ForEach-Object\nout Id=1;Name=" + button + ";State=Running;Size=0;Uptime=0;IPAddresses=;Generation=2;IPv4=\n");
                    Harness.Click(form, button);
                    Assert.True(Harness.WaitFor(() => grid.Rows.Count == 1 && (string)grid.Rows[0].Cells["ColumnVMName"].Value == button, 3000), button);
                }
                Assert.Contains("加载vhd命令已执行完毕", Harness.Log(form));
                Harness.Close(form);
            });
        }

        [Fact]
        public void SelectionButtonsHeaderAndCheckBoxClicks()
        {
            Harness.Replies(Harness.TwoVms);
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                DataGridView grid = Harness.Grid(form);
                object[] Checks() => grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["ColumnSelect"].Value).ToArray();
                Harness.Click(form, "BtnCheckAll");
                Assert.Equal(new object[] { true, true }, Checks());
                Harness.Click(form, "BtnCheckAll");
                Assert.Equal(new object[] { false, false }, Checks());
                grid.Rows[1].Cells["ColumnSelect"].Value = true;
                Harness.Click(form, "BtnInvertChecks");
                Assert.Equal(new object[] { true, false }, Checks());
                Harness.Call(form, "OnGridColumnHeaderClick", grid, new DataGridViewCellMouseEventArgs(0, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
                Assert.Equal(new object[] { false, true }, Checks());

                grid.CurrentCell = grid.Rows[0].Cells["ColumnSelect"];
                grid.BeginEdit(false);
                IDataGridViewEditingCell cell = (IDataGridViewEditingCell)grid.CurrentCell;
                cell.EditingCellFormattedValue = true;
                cell.EditingCellValueChanged = true;
                grid.NotifyCurrentCellDirty(true);
                Harness.Call(form, "OnGridCellContentClick", grid, new DataGridViewCellEventArgs(0, 0));
                Assert.Equal(new object[] { true, true }, Checks());
                Harness.Close(form);
            });
        }

        [Fact]
        public void RowButtonsAskThenStopPauseResetAndReadSettings()
        {
            Harness.Replies(Harness.TwoVms + "match ^Get-VM -Name 'web01' \\| Format-List\nout State          : Running\nout ProcessorCount : 4\n");
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                using (Dialogs dialogs = new Dialogs { Answer = DialogResult.No })
                {
                    ClickCell(form, 14);
                    Assert.True(Harness.WaitFor(() => dialogs.Messages.Count == 1));
                    Assert.Contains("确定要停止虚拟机 web01 吗？", dialogs.All);
                    Harness.Pump(300);
                    Assert.DoesNotContain("Stop-VM", Harness.Transcript);

                    dialogs.Answer = DialogResult.Yes;
                    ClickCell(form, 14);
                    Assert.True(Harness.WaitFor(() => Harness.Log(form).Contains("web01: 关闭虚拟机成功")), Harness.Log(form));
                    ClickCell(form, 15);
                    Assert.True(Harness.WaitFor(() => Harness.Log(form).Contains("web01: 暂停虚拟机成功")), Harness.Log(form));
                    ClickCell(form, 16);
                    Assert.True(Harness.WaitFor(() => Harness.Log(form).Contains("web01: 重置虚拟机成功")), Harness.Log(form));
                    ClickCell(form, 17);
                    Assert.True(Harness.WaitFor(() => Harness.Log(form).Contains("web01: ProcessorCount : 4")), Harness.Log(form));
                }
                string transcript = Harness.Transcript;
                Assert.Contains("Stop-VM -Name 'web01' -Force", transcript);
                Assert.Contains("Suspend-VM -Name 'web01'", transcript);
                Assert.Contains("Restart-VM -Name 'web01' -Force", transcript);
                Harness.Close(form);
            });
        }

        [Fact]
        public void RowDeleteRemovesTheVmAndCheckpointButtonOpensTheDialogForIt()
        {
            string folder = Path.Combine(Harness.Dir, "vms", "db01");
            Directory.CreateDirectory(folder);
            Harness.Replies(Harness.TwoVms + "match ^\\(Get-VM -Name 'db01'\\)\\.Path\nout " + folder + "\n");
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                string opened = null;
                using (Dialogs dialogs = new Dialogs { OnDialog = f => { opened = ((CheckpointForm)f).lblVMName.Text; f.Close(); } })
                {
                    ClickCell(form, 18, 0);
                    Assert.True(Harness.WaitFor(() => opened != null));
                    Assert.Equal("web01", opened);
                    opened = null;
                    Harness.Grid(form).ClearSelection();
                    Harness.Click(form, "BtnCheckpoint");
                    Assert.True(Harness.WaitFor(() => dialogs.All.Contains("请先在列表中选择一台虚拟机")), dialogs.All);
                    Harness.Pump(300);
                    Assert.Null(opened);
                    Harness.Grid(form).Rows[1].Selected = true;
                    Harness.Click(form, "BtnCheckpoint");
                    Assert.True(Harness.WaitFor(() => opened != null));
                    Assert.Equal("db01", opened);
                }
                ClickCell(form, 19, 1);
                Assert.True(Harness.WaitFor(() => !Directory.Exists(folder)), Harness.Log(form));
                Assert.Contains("Remove-VM -Name 'db01' -Force", Harness.Transcript);
                Harness.Close(form);
            });
        }

        [Fact]
        public void NicAddressChangeTakesIPv4AddressesOnlyAndReportsScriptErrors()
        {
            Harness.Replies("match Name='vm-7'\nerr 找不到网卡\n");
            Harness.OnUi(() =>
            {
                using (MainForm form = new MainForm())
                {
                    TextBox log = (TextBox)Harness.Get(form, "logTextBox");
                    Harness.Call(form, "ChangeNicIpAddress", true, "vm-7", "10.0.0.254", "2001:db8::1", "8.8.8.8", "255.255.255.0", null);
                    Assert.Contains("不是有效的 IPv4 地址", log.Text);
                    Assert.Equal("", Harness.Transcript);
                    Harness.Call(form, "ChangeNicIpAddress", true, "vm-7", "10.0.0.254", "10.0.0.230", "8.8.8.8", "255.255.255.0", null);
                    Assert.Contains("<vm-7> 执行失败：PowerShell 错误：找不到网卡", log.Text);
                    Assert.Contains("@('10.0.0.230')", Harness.Transcript);
                }
            });
        }

        [Fact]
        public void DoubleClickOnANameOpensItsConsoleOrLogsWhyNot()
        {
            Harness.Replies(Harness.TwoVms);
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                Harness.Call(form, "OnVmCellDoubleClick", Harness.Grid(form), new DataGridViewCellEventArgs(3, 1));
                Assert.True(Harness.WaitFor(() => Harness.Log(form).Contains("打开虚拟机连接 db01 失败：")), Harness.Log(form));
                Harness.Close(form);
            });
        }
    }
}
