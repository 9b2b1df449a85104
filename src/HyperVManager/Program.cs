using System;
using System.Threading;
using System.Windows.Forms;
using SELDABEX;

namespace HyperVManager
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            AppGlobals.StartTime = DateTime.Now;
            // Mono 的同步 HTTP 请求占用线程池线程：NetHelper 并发探测地址时需要足够的线程
            ThreadPool.SetMinThreads(16, 16);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
