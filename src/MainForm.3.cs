using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace HyperVManager
{

    public partial class MainForm : Form
    {
        private async void OnConnectClick(object sender, EventArgs e)
        {
        }

        private void ToggleAllRows(object sender, EventArgs e)
        {
            bool notLoaded = !IsLoaded;
            if (notLoaded)
            {
                RefreshStatus();
                return;
            }
            Button button = sender as Button;
            bool isActive = button.Text == "全屏";
            foreach (DataGridViewRow row in vmGrid.Rows)
                row.Cells["Slmue"].Value = !isActive;
            button.Text = isActive ? "退出全屏" : "全屏";
        }
        private async void OnCloseClick(object sender, EventArgs e)
        {
        }
        private async void OnDeleteClick(object sender, EventArgs e)
        {
        }
        private async void HandleRefreshClick(object sender, EventArgs e)
        {
        }
        private async void OnSaveClick(object sender, EventArgs e)
        {
        }
        private async void OnRebootClick(object sender, EventArgs e)
        {
        }
        private async void OnRefreshTick(object sender, EventArgs e)
        {
        }
        private void ProcessHostListInput(object sender, EventArgs e)
        {
            string[] lines = gWSceeXOeE.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            if (lines.Length >= 4)
            {
                gWSceeXOeE.Text = string.Join(Environment.NewLine, lines.Skip(lines.Length - 3));
                gWSceeXOeE.SelectionStart = gWSceeXOeE.Text.Length;
                gWSceeXOeE.ScrollToCaret();
            }
        }
        private async void OnCheckpointClick(object sender, EventArgs e)
        {
        }

        private async Task ConnectToHostAsync(string hostName)
        {
        }

        private async Task GetHostStatusAsync(string hostName)
        {
        }

        private async Task RestartHostAsync(string hostName)
        {
        }

        private async Task ShutdownHostAsync(string hostName)
        {
        }

        private void CenterLoadingDialog(LoadingDialog dialog)
        {
            // 将 Loading 居中
            var rect = Bounds;
            Point location = new Point(rect.X + (rect.Width - dialog.Width) / 2, rect.Y + (rect.Height - dialog.Height) / 2);
            dialog.Location = location;
        }
    }
}
