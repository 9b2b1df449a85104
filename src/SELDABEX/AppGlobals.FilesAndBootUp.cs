/*
 * Writes text and byte files, strips characters from names meant for paths, manages a value under
 * the local-machine Run key that starts the program at logon, shrinks fonts on high-DPI forms, and
 * builds a desktop shortcut path. addAppToBootUp stores the file name plus " startup" under the
 * product name. GetAppBootUpName reads it back, strips the suffix and keeps it only if it begins
 * with the running executable's path. CheckAppInBootUps relies on that result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Drawing;
using Microsoft.Win32;
using System.Management;

namespace SELDABEX
{
    static public partial class AppGlobals
    {
        /// <summary>
        /// With no encoding given, the text is written with code page 20936. Errors are swallowed,
        /// and a message box reports them only when ShowErr is true.
        /// </summary>
        public static void SaveFile(string Fn, string txt, Encoding end = null, bool ShowErr = false)
        {
            try
            {
                if (end == null) end = Encoding.GetEncoding(20936);

                // For a bare name such as "log.txt" the directory part is empty, so no folder is
                // created and the file lands in the current working directory.
                string FP = System.IO.Path.GetDirectoryName(Fn);
                if (!string.IsNullOrEmpty(FP) && System.IO.Directory.Exists(FP) == false)
                {
                    System.IO.Directory.CreateDirectory(FP);
                }
                System.IO.File.WriteAllText(Fn, txt, end);
            }
            catch (System.Exception ex)
            {
                if (ShowErr == true)
                {
                    MsgBox.ShowOk("系统提示", "保存到文件失败：" + ex.Message, null, 0);
                }
            }
        }

        /// <summary>
        /// Uses the same folder handling as the text overload, but every exception is discarded, so
        /// the caller cannot tell whether the bytes were written.
        /// </summary>
        public static void SaveFile(string Fn, byte[] Bts)
        {
            try
            {
                string FP = System.IO.Path.GetDirectoryName(Fn);
                if (!string.IsNullOrEmpty(FP) && System.IO.Directory.Exists(FP) == false)
                {
                    System.IO.Directory.CreateDirectory(FP);
                }
                System.IO.File.WriteAllBytes(Fn, Bts);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Unlike SaveFile, this does not create a missing folder, and that failure is silently
        /// ignored like any other.
        /// </summary>
        public static void AppendFile(string Fn, string txt, Encoding end = null)
        {
            try
            {
                if (end == null) end = Encoding.GetEncoding(20936);

                System.IO.File.AppendAllText(Fn, txt, end);
            }
            catch { }
        }

        /// <summary>
        /// Removes these nine characters rather than replacing them, so "a:b/c?.txt" becomes
        /// "abc.txt". A null argument throws.
        /// </summary>
        public static string c_去除不支持的路径字符(String p)
        {
            p = p.Replace(">", "");//大于
            p = p.Replace("<", "");//小于
            p = p.Replace("/", "");
            p = p.Replace("\"", "");
            p = p.Replace("?", "");
            p = p.Replace("*", "");
            p = p.Replace(":", "");
            p = p.Replace("\\", "");//反斜杠
            p = p.Replace("|", "");
            return p;
        }

        /// <summary>
        /// Writing under the local-machine hive needs administrator rights. A refusal lands in the
        /// catch and is shown in a message box.
        /// </summary>
        public static void addAppToBootUp(string FileName)
        {
            try
            {
                RegistryKey rgkLocalMachine = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (rgkLocalMachine == null)
                {
                    rgkLocalMachine = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
                if (rgkLocalMachine != null)
                {
                    rgkLocalMachine.SetValue(Application.ProductName, FileName + " startup");
                    rgkLocalMachine.Close();
                }
            }
            catch (System.Exception x)
            {
                System.Windows.Forms.MessageBox.Show("开机运行设置失败，可能是因为安全设置影响也，请尝试 \n" + x.Message);
            }
        }

        /// <summary>
        /// Returns false only when an exception occurs, such as a null key or a refused delete on
        /// the read-only fallback key. A missing value is not an error because DeleteValue is told
        /// not to throw.
        /// </summary>
        public static bool RemovAppFromBootUp()
        {
            bool r = true;
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                if (key == null)
                {
                    key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
                }
                key.DeleteValue(Application.ProductName, false);
                key.Close();
            }
            catch (System.Exception)
            {
                r = false;
            }

            return r;
        }

        public static bool CheckAppInBootUps()
        {
            bool r = false;
            string FN = GetAppBootUpName();
            // An empty result from GetAppBootUpName gives false.
            if (FN.StartsWith(Application.ExecutablePath) == true) r = true;
            return r;
        }

        public static string GetAppBootUpName()
        {
            string FN = Application.ProductName;
            string r = "";

            try
            {
                // When this key is not found, the plain Run key is opened read-only, which is
                // enough for reading.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run" + appDisplayName, true);
                if (rk == null)
                {
                    rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
                }
                string[] AppNames = rk.GetValueNames();
                for (int i = 0; i < AppNames.Length; i++)
                {
                    string k = AppNames[i];
                    if (FN == k)
                    {
                        // A stored "C:\App\x.exe startup" becomes "C:\App\x.exe". It is returned
                        // only if it starts with the running executable's path; otherwise the
                        // result stays empty.
                        string bootCommand = rk.GetValue(k).ToString().Replace(" startup", "").Trim();//开启启动
                        if (bootCommand.StartsWith(Application.ExecutablePath) == true) r = bootCommand;
                        break;
                    }
                }
                rk.Close();
            }
            catch (System.Exception)
            {
                // Any failure, including a null key reaching GetValueNames, yields an empty
                // string.
                r = "";
            }
            return r;
        }

        /// <summary>
        /// 牛窗体字体缩放
        /// </summary>
        public static void ResetFont(Form fm)
        {
            // Sizes are divided by DPI/96, so at 144 DPI a 9-point label becomes 6 points. At 96
            // DPI the method returns at once.
            float dpiScale = fm.DeviceDpi / 96f;
            if (dpiScale == 1) return;

            foreach (Control item in fm.Controls)
            {
                // Top-level user controls are skipped along with everything inside them.
                if (item is System.Windows.Forms.UserControl) continue;

                if ((item is System.Windows.Forms.Panel) || (item is GroupBox))
                {
                    // Only leaf descendants are returned, so a nested group box that holds
                    // controls is not resized here, although its leaves are.
                    var children = AppGlobals.GetAllCotrol(item);
                    foreach (Control child in children)
                    {
                        if ((child is TextBox) || (child is ComboBox) || (child is GroupBox) || (child is Label)) child.Font = new System.Drawing.Font(child.Font.FontFamily, child.Font.Size / dpiScale);
                    }
                }

                if ((item is TextBox) || (item is ComboBox) || (item is GroupBox) || (item is Label))
                    item.Font = new System.Drawing.Font(item.Font.FontFamily, item.Font.Size / dpiScale);
            }
        }

        /// <summary>
        /// Recursively collects only controls with no children. Containers that hold controls are
        /// not added themselves, and an empty container yields an empty list.
        /// </summary>
        public static List<Control> GetAllCotrol(Control T)
        {
            List<Control> list = new List<Control>();
            foreach (Control control in T.Controls)
            {
                //迭代
                if (control.Controls.Count > 0)
                    list.AddRange(GetAllCotrol(control));
                else
                    list.Add(control);
            }
            return list;
        }

        /// <summary>
        /// 获取桌面快捷方式路径
        /// </summary>
        public static string GetDesktopShortcutPath(string exePath)
        {
            // For example, "C:\Tools\Tool.exe" gives the desktop folder plus "Tool" plus resource
            // string 5190.
            string fileName = Path.GetFileNameWithoutExtension(exePath);
            string lnkPath = null;

            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\";
            lnkPath = desktop + fileName + StringResources.ResourceStrings.GetString(5190);

            return lnkPath;
        }
    }
}
