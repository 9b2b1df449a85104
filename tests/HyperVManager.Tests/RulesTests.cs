using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SELDABEX;
using StringResources;
using Xunit;

namespace HyperVManager.Tests
{
    public class RulesTests
    {
        [Fact]
        public void EveryStringIdTheSourcesUseResolvesAndAnUnknownOneThrows()
        {
            string root = Path.GetDirectoryName(typeof(RulesTests).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "HyperVManager.csproj")))
            {
                root = Path.GetDirectoryName(root);
            }
            var ids = Directory.GetFiles(Path.Combine(root, "src"), "*.cs", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"(GetString|ResolveText|GetResourceString)\(([0-9]+)\)").Cast<Match>())
                .Select(m => int.Parse(m.Groups[2].Value)).Distinct().ToList();
            Assert.Equal(264, ids.Count);
            Assert.All(ids, id => Assert.False(string.IsNullOrEmpty(ResourceStrings.GetString(id)) && id != 0));
            Assert.Equal("=", ResourceStrings.GetString(2134));
            Assert.Throws<KeyNotFoundException>(() => ResourceStrings.GetString(1));
        }

        [Fact]
        public void HyperVStatesMapToChineseNamesAndColours()
        {
            Harness.OnUi(() =>
            {
                using (MainForm form = new MainForm())
                {
                    var expected = new[]
                    {
                        ("Running", "运行中", Color.Green), ("Off", "已关闭", Color.Red), ("Paused", "已暂停", Color.Orange),
                        ("Saved", "已保存", Color.Gray), ("Starting", "启动中", Color.Blue), ("Stopping", "关闭中", Color.Magenta),
                        ("Resuming", "未知", Color.Black),
                    };
                    foreach (var (state, name, colour) in expected)
                    {
                        string described = (string)Harness.Call(form, "DescribeState", state);
                        Assert.Equal(name, described);
                        Assert.Equal(colour, (Color)Harness.Call(form, "GetStatusColor", described));
                    }
                }
            });
        }

        [Fact]
        public void ListParsingSkipsShortAndStatusLinesAndAnEmptyHostEmptiesTheGrid()
        {
            Harness.Replies(Harness.TwoVms);
            Harness.OnUi(() =>
            {
                MainForm form = Harness.StartMainForm();
                DataGridView grid = Harness.Grid(form);
                Harness.Replies("match ^Get-VM \\| ForEach-Object\nout Id=9;Name=short;State=Off\nout 执行中;a;b;c;d;e;f;g\n" +
                    "out Id=7;Name=nat01;State=Running;Size=1536;Uptime=5.00:00:00;IPAddresses=10.1.1.1;Generation=1;IPv4=fe80::2,10.1.1.1,10.1.1.2\n");
                Harness.Call(form, "RefreshVmList");
                Assert.Equal(new[] { "nat01" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["ColumnVMName"].Value));
                Assert.Equal("10.1.1.1", grid.Rows[0].Cells["ColumnExtra3"].Value);
                Assert.Equal("1.5 KB", grid.Rows[0].Cells["ColumnExtra1"].Value);
                Harness.Replies("");
                Harness.Call(form, "RefreshVmList");
                Assert.Equal(0, grid.Rows.Count);
                Harness.Close(form);
            });
        }

        [Fact]
        public void NewerVersionsAreFoundPartByPart()
        {
            Assert.True(AppGlobals.IsNewVersion("1.0.1", "1.0.0"));
            Assert.True(AppGlobals.IsNewVersion("1.10", "1.9.9"));
            Assert.False(AppGlobals.IsNewVersion("1.0.0", "1.0.0"));
            Assert.False(AppGlobals.IsNewVersion("0.9", "1.0"));
            Assert.False(AppGlobals.IsNewVersion("", "1.0"));
            Assert.False(AppGlobals.IsNewVersion("1.x", "1.0"));
        }

        [Fact]
        public void HashesAndHexFormsKeepTheLeadingZeroOfEachByte()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", AppGlobals.MD5("abc"));
            Assert.Equal("0A00FF", new byte[] { 0x0A, 0x00, 0xFF }.ToHexString());
        }

        [Fact]
        public void SettingsStoreSavesReloadsAndSetsNodes()
        {
            ClsIIS7Data first = new ClsIIS7Data();
            Assert.True(first.SaveUSER_data("甲"));
            ClsIIS7Data second = new ClsIIS7Data();
            Assert.Equal("甲", second.GetUSER_data());
            first.SaveUSER_data("乙");
            Harness.Call(second, "LoadDb");
            Assert.Equal("乙", second.GetUSER_data());
            Assert.True(second.SetNode("USER_data", "mydoc", "丙"));
            Assert.Equal("丙", second.GetUSER_data());
        }
    }
}
