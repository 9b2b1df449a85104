using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
namespace SELDABEX
{
    public static partial class AppGlobals
    {
        /// <summary>
        /// 更新程序
        /// </summary>
        /// <param name="AppName"></param>
        /// <param name="UpdateExeName"> </param>
        /// <param name="UpdateExeSource"></param>
        /// <returns></returns>
        public static bool CheckAppNewVersion(string AppName,string UpdateExeName, string UpdateExeSource)
        {
            bool bReturn = false;
            string sUpdateFileName = (Application.StartupPath + "\\" + UpdateExeName).Replace("\\\\", "\\");
            string sErr = "";
            string NewVersion = NetHelper.GetWebAppVersion(AppName, ref sErr);
            if (IsNewVersion(NewVersion, VerSion))
            {
                string updateLog = "自动更新" + NewVersion + "-" + VerSion;
                AddLog(updateLog, true);
                string sPar = GetNetAppUpdatePar();
                if (ReleaseFile(UpdateExeSource, sUpdateFileName, "lib", true))
                {
                    Process.Start(sUpdateFileName, sPar);
                    ExitApp();
                }
                else
                {
                    MessageBox.Show("更新文件不存在！");
                }
                bReturn = true;
            }
            else
            {
                if (File.Exists(sUpdateFileName))
                {
                    File.Delete(sUpdateFileName);
                }
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// 拼接更新参数
        /// </summary>
        /// <returns></returns>
        public static string GetNetAppUpdatePar ()
        {
            string sAppName = Application.ProductName;
            string sReturn = sAppName + "?" + Application.ProductVersion;
            NetHelper.TestResult(null, "测试=");

            int i = 100;
            while (NetHelper.ResolvedUrl == "")
            {
                System.Threading.Thread.Sleep(50);
                i = i - 1;
                if (i < 0)
                {
                    break;
                }
            }

            string Info = NetHelper.HttpGet(NetHelper.ResolvedUrl + "/applist.txt");
            if (Info != "")
            {
                string[] lines = Info.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string line in lines)
                {
                    string[] items = line.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (items[0].ToLower() == sAppName.ToLower())
                    {
                        sReturn = sReturn + "&" + line;
                        break;
                    }
                }
            }
            return sReturn;
        }

        public static bool IsNewVersion(string Nv,string Ov)
        {
            bool bReturn = false;
            if (Nv != "")
            {
             
                string[] nvs = Nv.Split('.');
                string[] ovs = Ov.Split('.');

                string s1, s2;
                int n1, n2;
                for (int i = 0; i < Math.Max(Nv.Length, Ov.Length); i++)
                {
                    s1 = "0";
                    if (i < nvs.Length)
                    {
                        s1 = nvs[i];
                    }

                    s2 = "0";
                    if (i < ovs.Length)
                    {
                        s2 = ovs[i];
                    }
                    try
                    {
                        if (int.Parse(s1) > int.Parse(s2))
                        {
                            bReturn = true;
                            break;
                        }
                        else if (int.Parse(s1) < int.Parse(s2))
                        {
                            bReturn = false;
                            break;
                        }
                    }
                    catch
                    {
                        bReturn = false;
                        break;
                    }
                   
                }

            }
            return bReturn; ;
        }
        public static bool ReleaseFile(string SourceName, string FileName, string ParentName = "lib",bool IsCompress =false)
        {
            bool bReturn = false;
            byte[] buffer = new byte[1];
            try
            {
               
                string DirName = Path.GetDirectoryName(FileName);
                if (Directory.Exists(DirName) == false)
                {
                    Directory.CreateDirectory(DirName);
                }
                buffer = GetResource(SourceName, ParentName);
                if (IsCompress)
                {
                    buffer =clsCompress.Decompress(buffer);
                }
                File.WriteAllBytes(FileName, buffer);
                if (File.Exists(FileName))
                {
                    bReturn = true;
                }
            }
            catch (Exception ec)
            {
                string sErr = ec.Message;
                AppendAppLog("AppGlobals.ReleaseFile:  error:" + sErr, true);
            }
            return bReturn;
        }

        public static bool ReleaseFile(string SourceName, string FileName)
        {
            bool bReturn = false;
            bReturn = ReleaseFile(SourceName, FileName, "lib");
            return bReturn;
        }

        public static bool ReleaseFile(string SourceName, string FileName, string ParentName)
        {
            bool bReturn = false;
            bReturn = ReleaseFile(SourceName, FileName, ParentName,false);
            return bReturn;
        }

        public static void DealyTime(long milliseconds)
        {
            System.DateTime now = System.DateTime.Now;
            System.TimeSpan ts = System.DateTime.Now - now;
            while (ts.TotalMilliseconds < milliseconds)
            {
                Application.DoEvents();
                ts = System.DateTime.Now - now;
            }
        }
        public static System.Drawing.Point GetControlScreenLocation(Control t)
        {
            System.Drawing.Point pRet;
            Control parent;
            pRet = t.Location;
            parent = t;

            while (true)
            {
                parent = parent.Parent;
                if (parent is System.Windows.Forms.Form)
                    break;
                pRet.Offset(parent.Location);
            }
            pRet = parent.PointToScreen(pRet);
            return pRet;
        }
        public static void ExitApp()
        {
            isExit = true;
            Process.GetCurrentProcess().Kill();
        }

        public static string GetNowString()
        {

            string sReturn =System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
            return sReturn;
        }
        public static string GetNowDateTimeString()
        {

            string sReturn;
            DateTime now = System.DateTime.Now;
            sReturn = now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            return sReturn;
        }
        public static string GetDateString(System.DateTime tm)
        {
            string sReturn;
            sReturn = tm.ToString("yyyyMMdd");
            return sReturn;
        }
        public static string GetTimeString(System.DateTime tm)
        {
            string sReturn;
            sReturn = tm.ToString("HHmmssfff");
            return sReturn;
        }
        public static string GetDateTimeString(System.DateTime tm)
        {
            string sReturn;
            sReturn = tm.ToString("yyyy-MM-dd HH:mm:ss");
            return sReturn;
        }

    public static List<string> GetProcessSName()
        {
            List<string> names = new List<string>();
            Process[] localAll = Process.GetProcesses();
            foreach (Process item in localAll)
            {
                try
                {
                    string pr = item.ProcessName;
                    names.Add(pr);
                }
                catch (Exception ex)
                {
                  
                }
            }
            return names;
        }
        /// <summary>
        /// 路径拼接
        /// </summary>
        /// <param name="start"></param>
        /// <param name="ed"></param>
        /// <returns></returns>
        public static string CombinePath(string start, string ed)
        {
            string returnString;
            if (start.Contains(":\\"))
            {
                if (ed.Contains("/"))
                {
                    ed = ed.Replace("/", "\\");
                }
                returnString = (start + "\\" + ed).Replace("\\\\\\", "\\").Replace("\\\\", "\\");
            }
            else
            {
                if (ed.Contains("\\"))
                {
                    ed = ed.Replace("\\", "//");
                }
                returnString = System.Text.RegularExpressions.Regex.Replace(start + "/" + ed, "(?<!:)//+", "/");
            }
            return returnString;
        }
        public static string GetExeVersion( string FileName)
        {
            string sReturn = "";
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(FileName);
            sReturn = versionInfo.FileVersion;
           
            return sReturn;
        }
        /// <summary>
        /// 布尔值转中文是否
        /// </summary>
        /// <param name="bValue"></param>
        /// <returns></returns>
        public static string BoolToYesNo(bool bValue)
        {
            string sReturn = "否";
            if (bValue)
            {
                sReturn = "是";
            }
            return sReturn;
        }

        /// <summary>
        /// 文本是否是=？文本转布尔值
        /// </summary>
        /// <param name="YesNo"></param>
        /// <returns></returns>
        public static bool BoolFromString(string YesNo)
        {
            bool bReturn;
            if (YesNo == "是")
            {
                bReturn = true;
            }
            else
            {
                bReturn = false ;
            }
            return bReturn;
        }
    }
}
