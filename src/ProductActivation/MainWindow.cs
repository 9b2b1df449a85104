using System;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Web;
using System.Drawing;
using System.Web.Script.Serialization;
namespace ProductActivation
{
    public class MainWindow : SELDABEX.FWin
    {



        #region == 构造函数 ==
        public MainWindow()
        {



            InitializeComponent();
        }
        #endregion
        SELDABEX.RoundLabel label2;
        private SELDABEX.RoundLabel label1;
        public int Leftx = 0;// 记录窗口移动过程中的坐标值
        public int Topx = 0;
        public int Counter = 0;
        public string StatusText = "";
        private System.ComponentModel.IContainer components = null;


        #region //心跳

        #region //dingshi

        void MainWindow_Load(object sender, EventArgs e)
        {
            UpdateWorker worker = new UpdateWorker();
            worker.Owner = this;
            worker.LicenseKey = "";

            Thread th1 = new Thread(worker.Run);
            th1.IsBackground = true;
            th1.Start();
        }

        public void CloseFromWorker()
        {
            this.Invoke(new Action(closeWindow));
        }

        private void closeWindow()
        {
            this.Close();
        }

        bool gotoxxx = true;

        private void MainWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            gotoxxx = false;
        }

        #endregion
        #endregion
        #region //窗体事件

        private void label2_Click(object sender, EventArgs e)
        {
            ActivationForm sfw = new ActivationForm();
            sfw.StartPosition = FormStartPosition.CenterParent;
            sfw.ShowDialog();
            this.Close();
        }

        private void label1_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.ProcessStartInfo proc = new System.Diagnostics.ProcessStartInfo(StringResources.ResourceStrings.GetString(10992) + SELDABEX.AppGlobals.Product_ID.ToString() + StringResources.ResourceStrings.GetString(11106) + clsRDHReg.LoadRegGuid());
                proc.UseShellExecute = true;
                System.Diagnostics.Process.Start(proc);
            }
            catch { }
        }



        private void ShowError(string msg)
        {
            try
            {
                MessageBox.Show(msg, StringResources.ResourceStrings.GetString(11122), MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                                    MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
            }
            catch
            {
                MessageBox.Show(msg);
            }
        }
        #endregion

        #region==验证授权==

        static System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();

        private static int NextRandom(int min, int max)
        {
            byte[] buffer = new byte[4];
            lock (random)
            {
                random.GetBytes(buffer);
            }
            uint value = BitConverter.ToUInt32(buffer, 0);
            return (int)(min + value % (uint)(max - min));
        }

        /// <summary>
        /// 生成指定长度的随机字符
        /// </summary>
        /// <param name="N">指定字符串长度</param>
        /// <returns></returns>
        public static string CreatNewChar(int N)
        {
            String builder = "";
            for (int i = 0; i < N / 2; i++)
            {
                builder = builder + GetRandomLetter() + GetRandomDigit();
            }
            return builder;
        }
        /// <summary>
        /// 生成随机数字
        /// </summary>
        /// <returns></returns>
        static string GetRandomDigit()
        {
            int F = NextRandom(0, 9);
            string QQ = F.ToString();
            return QQ;
        }

        private static string GetRandomLetter()
        {
            int intVal = NextRandom(65, 91); //产生65-91的随机整数
            char chVal = System.Convert.ToChar(intVal); //把整数转换为对应的ascii码
            string charVal = chVal.ToString();//把ascii码转换为字符串
            return charVal;
        }

        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
            label1 = new SELDABEX.RoundLabel(components);
            label2 = new SELDABEX.RoundLabel(components);
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.BackColor = System.Drawing.Color.FromArgb(93, 189, 118);
            this.label1.BorderColor = System.Drawing.Color.FromArgb(93, 189, 118);
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.0F);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(19, 56);
            this.label1.Name = StringResources.ResourceStrings.GetString(11130);
            this.label1.Radian = 6;
            this.label1.Size = new System.Drawing.Size(140, 61);
            this.label1.TabIndex = 97;
            this.label1.Text = StringResources.ResourceStrings.GetString(11156);
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label1.Click += new System.EventHandler(this.label1_Click);
            //
            // label2
            //
            this.label2.BackColor = System.Drawing.Color.FromArgb(93, 189, 118);
            this.label2.BorderColor = System.Drawing.Color.FromArgb(93, 189, 118);
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.0F);
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(168, 56);
            this.label2.Name = StringResources.ResourceStrings.GetString(11168);
            this.label2.Radian = 6;
            this.label2.Size = new System.Drawing.Size(140, 61);
            this.label2.TabIndex = 98;
            this.label2.Text = StringResources.ResourceStrings.GetString(11194);
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label2.Click += new System.EventHandler(this.label2_Click);
            //
            // MainWindow
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(344, 142);
            this.Controls.Add(label2);
            this.Controls.Add(label1);
            this.Icon = (System.Drawing.Icon)resources.GetObject(StringResources.ResourceStrings.GetString(3588));
            this.Name = StringResources.ResourceStrings.GetString(11208);
            this.ShowBorderLine = true;
            this.ShowClose = true;
            this.ShowMax = true;
            this.ShowMiddleLine = true;
            this.ShowMin = true;
            this.ShowTitle = true;
            this.Text = StringResources.ResourceStrings.GetString(11220);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainWindow_FormClosed);
            this.Load += new System.EventHandler(this.MainWindow_Load);
            this.Controls.SetChildIndex(label1, 0);
            this.Controls.SetChildIndex(label2, 0);
            this.ResumeLayout(false);
        }

        private sealed class UpdateWorker
        {
            public MainWindow Owner;
            public string LicenseKey;

            internal void Run()
            {
                while (Owner.gotoxxx)
                {
                    try
                    {
                        string id = MainWindow.CreatNewChar(8);
                        string data = string.Format(StringResources.ResourceStrings.GetString(11228), id, clsRDHReg.LoadRegGuid(), SELDABEX.AppGlobals.Product_ID);
                        string response = SELDABEX.NetHelper.HttpPost(SELDABEX.NetHelper.get_FastUrl(10) + StringResources.ResourceStrings.GetString(11284), data);
                        if (response != "")
                        {
                            response = SELDABEX.ClsSecurity.Decrypt(response, id, null);
                            JavaScriptSerializer serializer = new JavaScriptSerializer();
                            HyperVManager.HostStatus status = serializer.Deserialize<HyperVManager.HostStatus>(response);
                            string stampFile = Application.StartupPath + StringResources.ResourceStrings.GetString(11342);
                            if (File.Exists(stampFile))
                            {
                                string saved = File.ReadAllText(stampFile);
                                if (saved != status.Timestamp && status.Timestamp != "")
                                {
                                    File.WriteAllText(stampFile, status.Timestamp, Encoding.GetEncoding(StringResources.ResourceStrings.GetString(4124)));
                                    Owner.ShowError(StringResources.ResourceStrings.GetString(26120));
                                    Owner.gotoxxx = false;
                                    Owner.StatusText = StringResources.ResourceStrings.GetString(15238);
                                    Owner.CloseFromWorker();
                                }
                                else if (LicenseKey != "" && LicenseKey != status.Hostname)
                                {
                                    Owner.ShowError(StringResources.ResourceStrings.GetString(26136));
                                    Owner.gotoxxx = false;
                                    Owner.StatusText = StringResources.ResourceStrings.GetString(15238);
                                    Owner.CloseFromWorker();
                                }
                                if (LicenseKey == "")
                                {
                                    LicenseKey = status.Hostname;
                                }
                            }
                            else if (status.Timestamp != "")
                            {
                                File.WriteAllText(stampFile, status.Timestamp, Encoding.GetEncoding(StringResources.ResourceStrings.GetString(4124)));
                                Owner.ShowError(StringResources.ResourceStrings.GetString(26120));
                                Owner.gotoxxx = false;
                                Owner.StatusText = StringResources.ResourceStrings.GetString(15238);
                                Owner.CloseFromWorker();
                            }
                        }
                    }
                    catch { }
                    Thread.Sleep(3000);
                }
            }
        }
    }
}
