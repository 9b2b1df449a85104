using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using SELDABEX;
using static StringResources.ResourceStrings;

namespace HyperVManager
{
    public partial class MainForm : Form
    {
        private bool isLogShow;

        private VmAutomationHelper vmAutomationHelper;

        public MainForm()
        {
            InitializeComponent();
            CenterOnScreen();
            random = new Random();
            logger = new Logger();
            vmAutomationHelper = new VmAutomationHelper(this);
            Instance = this;
        }

        /// <summary>
        /// 未授权时打开注册窗口，关闭后重新读取授权状态
        /// </summary>
        public void RefreshStatus()
        {
            using (ProductActivation.MainWindow window = new ProductActivation.MainWindow())
            {
                window.StartPosition = FormStartPosition.CenterParent;
                window.ShowDialog(this);
            }
            panduanzjuce();
        }

        /// <summary>
        /// 向授权服务确认保存的激活码属于本机
        /// </summary>
        private bool TryLoadSettings(string code)
        {
            object status = QueryHostStatus();
            return status != null && GetZcjxState(status) == 1 && !TextNotEquals(GetZcjxTs(status), code);
        }

        /// <summary>
        /// 没有保存激活码时，向授权服务查询本机的授权
        /// </summary>
        private bool SyncSettings()
        {
            object status = QueryHostStatus();
            return status != null && GetZcjxState(status) == 1 && !IsEmptyText(GetZcjxTs(status));
        }

        private static object QueryHostStatus()
        {
            try
            {
                object key = CreateNewChar(8);
                object data = string.Format(GetString(11228), key, LoadRegisteredGuid(), AppGlobals.Product_ID);
                object text = PostHttpRequest(NetHelper.get_FastUrl(10) + GetString(11284), data);
                return new JavaScriptSerializer().Deserialize<HostStatus>(ClsSecurity.Decrypt((string)text, (string)key, null));
            }
            catch
            {
                return null;
            }
        }

        private async Task InitializeAsync()
        {
            BuildGridColumns();
            await CheckHostAsync("localhost");
            await CreateSwitchAsync("localhost");
            await RefreshVmListAsync();
            StartRefreshTimer();
        }

        private void Send启动()
        {
            Send_Statistics.SendData("启动", StatisticsType.OpenApply, AppGlobals.Product_ID);
        }

        private void ResizeLogPanel()
        {
            logPanel.Height = logTextBox.Font.Height * 3 + 8;
        }

        private void NumberRows()
        {
            if (vmGrid.InvokeRequired)
            {
                vmGrid.Invoke(new MethodInvoker(NumberRows));
                return;
            }
            for (int i = 0; i < vmGrid.Rows.Count; i++)
            {
                vmGrid.Rows[i].Cells[1].Value = i + 1;
            }
        }

        private async void OnRefreshClickAsync(object sender, EventArgs e)
        {
            await RefreshVmListAsync();
        }

        private void OnGridCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && vmGrid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn)
            {
                vmGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void OnGridColumnHeaderClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (vmGrid.Columns[e.ColumnIndex].Name == GetString(15884))
            {
                InvertRowChecks(sender, e);
            }
        }

        private void OnGridSorted(object sender, EventArgs e)
        {
        }

        private void OnGridResize(object sender, EventArgs e)
        {
            ResizeLogPanel();
        }

        /// <summary>
        /// 新建的虚拟机加入列表
        /// </summary>
        private void AddVM(VirtualMachineConfig config)
        {
            AppendOutput("已添加虚拟机：" + config.VMName);
            RefreshVmList();
        }

        /// <summary>
        /// 批量操作记录追加到程序目录下的 batch_history.txt
        /// </summary>
        private void SaveBatchHistory(string batchName, List<string> list)
        {
            File.AppendAllText(Path.Combine(Application.StartupPath, "batch_history.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + batchName + " " + string.Join(",", list) + Environment.NewLine);
        }

        private async Task DelayWithCountdownAsync(int milliseconds, string text, int seconds)
        {
            for (int i = seconds; i > 0; i--)
            {
                AppendOutput(text + " " + i);
                await Task.Delay(milliseconds / seconds);
            }
        }
    }
}
