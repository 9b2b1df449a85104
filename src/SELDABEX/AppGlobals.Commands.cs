using System;
using System.IO;
using System.Threading;
using System.Text;
using System.Diagnostics;
using Microsoft.Win32;

namespace SELDABEX {
    public static partial class AppGlobals {


        static public bool GetDotNetVersion(string version) {

            string ver = "1.0.000";
            RegistryKey installedVer;
            installedVer = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, "").OpenSubKey("SOFTWARE\\Microsoft\\");
            using (installedVer) {
                string[] verNames = installedVer.GetSubKeyNames();
                for (int i = 0; i < verNames.Length; i++) {
                    string verName = verNames[i];
                    if (verName.StartsWith("1")) {
                        RegistryKey subKeyD = installedVer.OpenSubKey(verName);
                        string install = (string)subKeyD.GetValue("Install", "");
                        if (String.Compare(install, ver) > 0) {
                            ver = install;
                        }
                        if (install != "") {
                            continue;
                        }
                        string[] subVerNames = subKeyD.GetSubKeyNames();
                        for (int j = 0; j < subVerNames.Length; j++) {
                            string sub = subVerNames[j];
                            string subVersion = (string)subKeyD.OpenSubKey(sub).GetValue("Install", "");
                            if (String.Compare(subVersion, ver) > 0) {
                                ver = subVersion;
                            }
                        }
                    }
                }
            }
            return String.Compare(ver, version) > 0;
        }
        static public void DoCmdA(string nr) {
            try {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
            } catch {
            }
        }

        static public string DoCmdByBat(string nr, string workDirectory, bool creatNoWindow = true) {

            string ret = "";

            string BatFn;
            BatFn = workDirectory +  @"" + System.DateTime.Now.Ticks.ToString() + @".bat";
            ret= DoCmdByBat(nr,  workDirectory, BatFn, creatNoWindow);
            Thread.Sleep(100);
            try {
                System.IO.File.Delete(BatFn);
            } catch {
            }
            return ret;
        }
        static public string DoCmdByBat(string nr, string workDirectory, string BatFn, bool creatNoWindow = true) {
            string ret = "";
            if (BatFn != "") {
                SaveFile(BatFn, nr, Encoding.GetEncoding("GB2312"), false);
            }

            if (workDirectory == "") {
                return "";
            }
            try {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = BatFn;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = creatNoWindow;
                if (workDirectory != "") {
                    p.StartInfo.WorkingDirectory = workDirectory;
                }
                p.Start();
                Thread.Sleep(200);
                Thread waitThread = new Thread(() => {
                    p.WaitForExit(300000);
                });
                waitThread.Start();

                int count = 0;
                while (count < 10) {
                    Thread.Sleep(20);
                    if (ret != "") {
                        break;
                    }
                    count++;
                }

            } catch (Exception ex) {
                ret = ex.Message;
                AddLog(ret, true);
            }
            return ret;

        }

        static public string DoCmdNoWaitExit(string nr, string workDirectory = "", bool addExit = true, bool creatNoWindow = true) {

            string _ret = "";
            string ret = "";
            try {
                Process p1 = new Process();
                p1.StartInfo.FileName = ("cmd.exe");
                p1.StartInfo.UseShellExecute = false;
                p1.StartInfo.RedirectStandardInput = true;
                p1.StartInfo.RedirectStandardOutput = true;
                p1.StartInfo.RedirectStandardError = true;
                p1.StartInfo.CreateNoWindow = creatNoWindow;
                if (workDirectory != "") {
                    p1.StartInfo.WorkingDirectory = workDirectory;
                }
                p1.Start();
                p1.StandardInput.AutoFlush = true;
                if (addExit) {
                    nr = nr + "";
                }
                p1.StandardInput.WriteLine(nr);
                Thread.Sleep(100);
                Thread waitThread = new Thread(() => {
                    p1.WaitForExit();
                });
                waitThread.Start();
                int count = 0;
                while (count < 10) {
                    DealyTime(20);
                    if (_ret != "") {
                        break;
                    }
                    count++;
                }
                if (waitThread.IsAlive) {
                    waitThread.Abort();
                }

            } catch (Exception ex) {
                _ret += "\r\n" + ex.Message;
            }

            return ret;
        }

        static public string DoProcess(string AppFullName, string args) {

            string ret = "";

            try {
                System.Diagnostics.Process myProcess = new System.Diagnostics.Process();


                myProcess.StartInfo.FileName = AppFullName;

                myProcess.StartInfo.UseShellExecute = false;
                myProcess.StartInfo.RedirectStandardError = true;
                myProcess.StartInfo.RedirectStandardInput = true;
                myProcess.StartInfo.RedirectStandardOutput = true;
                myProcess.StartInfo.CreateNoWindow = true;

                myProcess.StartInfo.Arguments = args;
                try {
                    myProcess.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(AppFullName);
                } catch {
                }

                myProcess.Start();

            } catch (Exception) {
            }
            return ret;
        }
    }
}
