using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace HyperVManager.Tests
{
    public class StartupTests
    {
        [Fact]
        public void StartsWithColumnsHostCheckVmListAndUnregisteredStatus()
        {
            Harness.Replies(Harness.TwoVms);
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm(licensed: false);
                DataGridView grid = Harness.Grid(form);
                Assert.StartsWith("Hyper-V 批量管理器", form.Text);
                Assert.Equal(new[] { "ColumnSelect", "ColumnNo", "ColumnState", "ColumnVMName" }, grid.Columns.Cast<DataGridViewColumn>().Take(4).Select(c => c.Name));
                Assert.Equal(2, grid.Rows.Count);
                DataGridViewRow web = grid.Rows[0];
                Assert.Equal("web01", web.Cells["ColumnVMName"].Value);
                Assert.Equal("运行中", web.Cells["ColumnState"].Value);
                Assert.Equal(Color.Green, web.Cells["ColumnState"].Style.ForeColor);
                Assert.Equal("fe80::1,192.168.10.11", web.Cells["ColumnIP"].Value);
                Assert.Equal("10 GB", web.Cells["ColumnExtra1"].Value);
                Assert.Equal("1.02:03:04", web.Cells["ColumnExtra5"].Value);
                Assert.Equal("已关闭", grid.Rows[1].Cells["ColumnState"].Value);
                Assert.Equal(2, grid.Rows[1].Cells["ColumnNo"].Value);

                string transcript = Harness.Transcript;
                Assert.Contains("Get-VMHost", transcript);
                Assert.Contains("New-VMSwitch -Name 'Default Switch'", transcript);
                Assert.Contains("localhost: 交换机创建成功", Harness.Log(form));

                Assert.False(form.IsLoaded);
                Assert.Equal("未注册，请先激活", ((Label)Harness.Get(form, "StatusLabel")).Text);
                Assert.Equal(Color.Red, ((Button)Harness.Get(form, "BtnDeleteVms")).BackColor);
                Harness.Close(form);
            });
        }
    }
}
