using System.Windows.Forms;
using Xunit;

namespace HyperVManager.Tests
{
    public class CheckpointTests
    {
        [Fact]
        public void ReadsSwitchesAutomaticCheckpointsAndCreatesACheckpoint()
        {
            Harness.Replies("match AutomaticCheckpointsEnabled = \\$data\nout True\n");
            Harness.OnUi(() =>
            {
                using (Dialogs dialogs = new Dialogs())
                using (CheckpointForm form = new CheckpointForm())
                {
                    form.lblVMName.Text = "web01";
                    form.Show();
                    CheckBox auto = (CheckBox)Harness.Get(form, "chkAutoCheckpoint");
                    Button create = (Button)Harness.Get(form, "btnCreateCheckpoint");
                    Assert.True(Harness.WaitFor(() => auto.Checked && create.Enabled));
                    Assert.Contains("Get-VM -Name 'web01' | ForEach-Object", Harness.Transcript);

                    dialogs.Answer = DialogResult.No;
                    auto.Checked = false;
                    Harness.Call(form, "chkAutoCheckpoint_Click", auto, System.EventArgs.Empty);
                    Assert.True(auto.Checked);
                    Assert.Contains("强行关闭自动快照模式", dialogs.All);

                    dialogs.Answer = DialogResult.Yes;
                    auto.Checked = false;
                    Harness.Call(form, "chkAutoCheckpoint_Click", auto, System.EventArgs.Empty);
                    Assert.True(Harness.WaitFor(() => dialogs.All.Contains("快照操作成功")), dialogs.All);
                    Assert.Contains("Set-VM -VMName 'web01' -AutomaticCheckpointsEnabled $False", Harness.Transcript);
                    Assert.False(create.Enabled);

                    create.Enabled = true;
                    create.PerformClick();
                    Assert.True(Harness.WaitFor(() => dialogs.All.Contains("虚拟机 'web01' 检查点创建成功")), dialogs.All);
                    Assert.Contains("Checkpoint-VM -Name 'web01'", Harness.Transcript);
                }
            });
        }

        [Fact]
        public void AnEmptyVmNameIsRefused()
        {
            Harness.Replies("");
            Harness.OnUi(() =>
            {
                using (Dialogs dialogs = new Dialogs())
                using (CheckpointForm form = new CheckpointForm())
                {
                    form.Show();
                    Harness.Pump(300);
                    Harness.Call(form, "btnCreateCheckpoint_Click", form, System.EventArgs.Empty);
                    Harness.Call(form, "chkAutoCheckpoint_Click", Harness.Get(form, "chkAutoCheckpoint"), System.EventArgs.Empty);
                    Assert.True(Harness.WaitFor(() => dialogs.Messages.Count == 2));
                    Assert.All(dialogs.Messages, m => Assert.Contains("虚拟机名称为空", m));
                    Assert.DoesNotContain("Checkpoint-VM", Harness.Transcript);
                }
            });
        }
    }
}
