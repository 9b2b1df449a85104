using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SELDABEX
{
    public static partial class AppGlobals
    {
        #region 有返回值执行cmd命令
        /// <summary>
        /// Runs one command line through cmd.exe by writing it to the shell's standard input. It
        /// returns the captured standard output only when WaitOutPut is true; otherwise it returns
        /// an empty string, and any exception also yields an empty string.
        /// </summary>
        public static string DoCmd(string nr, string workDirectory = "", bool addExit = true, bool creatNoWindow = true, bool WaitOutPut = false)
        {
            string OutPut = "";
            try
            {
                using Process m_Process = new Process();
                m_Process.StartInfo.FileName = "cmd.exe";
                m_Process.StartInfo.UseShellExecute = false; //是否指定操作系统外壳进程启动程序
                m_Process.StartInfo.RedirectStandardInput = true; //是否从流中读取
                m_Process.StartInfo.RedirectStandardOutput = true; //是否写入流
                m_Process.StartInfo.RedirectStandardError = true; //重定向标准错误输出
                m_Process.StartInfo.CreateNoWindow = creatNoWindow; //是否在新窗口中启动进程
                if (workDirectory != "") m_Process.StartInfo.WorkingDirectory = workDirectory;
                m_Process.Start(); //启动程序
                m_Process.BeginErrorReadLine(); //读走标准错误，以免管道写满
                if (!WaitOutPut) m_Process.BeginOutputReadLine(); //不取输出时也读走标准输出
                // Appending "&exit" makes cmd run the command and then end: "dir" becomes
                // "dir&exit", which gives WaitForExit below an end to wait for.
                if (addExit) nr += "&exit"; //结束
                m_Process.StandardInput.WriteLine(nr);
                m_Process.StandardInput.AutoFlush = true;
                m_Process.StandardInput.Close(); //关闭输入，cmd 执行完命令即退出
                // ReadToEnd blocks until cmd closes its output. This branch and the
                // BeginOutputReadLine branch above are exclusive because one stream cannot be read
                // both asynchronously and synchronously.
                if (WaitOutPut) OutPut = m_Process.StandardOutput.ReadToEnd();
                if (addExit) m_Process.WaitForExit(); //等待程序执行完退出进程
                // When output is not captured, the method pauses a fixed second before closing,
                // which matters most when addExit is false and nothing else has waited for cmd.
                if (!WaitOutPut) System.Threading.Thread.Sleep(1000);
                m_Process.Close();
            }
            catch (Exception) { }
            return OutPut;
        }
        #endregion

        #region 无返回值的执行cmd命令
        /// <summary>
        /// Follows the same pattern as DoCmd, but always hides the window and appends "&amp;exit".
        /// Standard output is read to the end and discarded, which drains the pipe so cmd can
        /// finish before WaitForExit returns.
        /// </summary>
        public static void DoCmdNoReturn(string nr)
        {
            try
            {
                using Process m_Process = new Process();
                m_Process.StartInfo.FileName = "cmd.exe";
                m_Process.StartInfo.UseShellExecute = false; //是否指定操作系统外壳进程启动程序
                m_Process.StartInfo.RedirectStandardInput = true; //是否从流中读取
                m_Process.StartInfo.RedirectStandardOutput = true; //是否写入流
                m_Process.StartInfo.RedirectStandardError = true; //重定向标准错误输出
                m_Process.StartInfo.CreateNoWindow = true; //是否在新窗口中启动进程
                m_Process.Start(); //启动程序
                m_Process.BeginErrorReadLine(); //读走标准错误，以免管道写满
                m_Process.StandardInput.WriteLine(nr + "&exit");
                m_Process.StandardInput.AutoFlush = true;
                string OutPut = m_Process.StandardOutput.ReadToEnd();
                m_Process.WaitForExit(); //等待程序执行完退出进程
                m_Process.Close();
            }
            catch (Exception) { }
        }
        #endregion

        #region 使用进程打开文件夹
        /// <summary>
        /// Builds one explorer "/select," argument from all paths, separating them with spaces and
        /// quoting only paths that contain a space. For example, ["a.txt", "my b.txt"] gives
        /// "/select, a.txt \"my b.txt\"", and an empty list gives "/select, ".
        /// </summary>
        public static void ExplorerFile(List<string> files)
        {
            string allfiles = "";
            foreach (string file in files)
            {
                if (allfiles != "") allfiles += " ";
                if (file.Contains(" ")) allfiles += ("\"" + file + "\"");
                else allfiles += file;
            }
            string argument = "/select, " + allfiles;
            System.Diagnostics.Process.Start("explorer.exe", argument);
        }
        /// <summary>
        /// 用文件管理器打开文件或文件夹并选中文件
        /// </summary>
        /// <param name="filePath">路径</param>
        public static void ExplorerFile(string filePath)
        {
            // A path that is neither an existing file nor an existing directory is ignored
            // silently.
            if (!File.Exists(filePath) && !Directory.Exists(filePath))
            {
                return;
            }
            if (Directory.Exists(filePath))
            {
                // A trailing backslash is added before the directory is passed to /select, so
                // "C:\data" becomes "C:\data\".
                if (!filePath.EndsWith("\\")) filePath += "\\";
                string argument = "/select, \"" + filePath + "\"";
                System.Diagnostics.Process.Start("explorer.exe", argument);
            }
            else
            {
                // Files go through the Windows shell instead: the path becomes an item ID list,
                // the containing folder is opened with that item selected, and a failing HRESULT
                // is rethrown as an exception.
                IntPtr pidlList = ILCreateFromPathW(filePath);
                if (pidlList != IntPtr.Zero)
                {
                    try
                    {
                        Marshal.ThrowExceptionForHR(SHOpenFolderAndSelectItems(pidlList, 0, IntPtr.Zero, 0));
                    }
                    finally
                    {
                        // The finally block frees the ID list even when the HRESULT check throws.
                        ILFree(pidlList);
                    }
                }
            }
        }
        public static void ExplorerDirectory(string DirPath)
        {
            // Only existing directories reach Process.Start; a missing one returns without
            // starting anything.
            if(!Directory.Exists(DirPath))
            {
                return;
            }
            Process.Start(DirPath);
        }
        #endregion

        #region  随机排序函数
        /// <summary>
        /// Shuffles by inserting each item at a random index among the positions built so far, and
        /// returns a new list without changing the input. For [a, b, c], a goes to index 0, b to 0
        /// or 1, and c to anywhere from 0 to 2.
        /// </summary>
        public static List<T> RandomSortList<T>(List<T> ListT)
        {
            Random Seed = new Random();
            List<T> newList = new List<T>();
            foreach (T item in ListT)
            {
                // Next's upper bound is exclusive, so Count + 1 allows indexes 0 through Count,
                // letting an item also land at the end.
                newList.Insert(Seed.Next(newList.Count + 1), item);
            }
            return newList;
        }
        #endregion

        #region 根据进程名结束
        /// <summary>
        /// Ends every process with the given name except the current one. Each process is first
        /// asked to close its main window, and Kill is used only when that request returns false.
        /// Failures on a single process are swallowed so the rest are still handled.
        /// </summary>
        public static void KillProc(string strProcName)
        {
            try
            {
                Process[] processes = Process.GetProcessesByName(strProcName);
                int currentId = Process.GetCurrentProcess().Id;
                foreach (Process thisproc in processes)
                {
                    if (thisproc.Id == currentId)//如果是的本身进程 跳过
                    {
                        continue;
                    }
                    try
                    {
                        if (!thisproc.CloseMainWindow())
                        {
                            thisproc.Kill();
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {

            }
        }
        #endregion

        #region 获取文件已什么格式读取
        /// <summary>
        /// 读取文件文本内容
        /// </summary>
        /// <param name="FileName">文件路径</param>
        /// <param name="defaultEn">编码格式，为空时自动判断</param>
        /// <returns>文件内容</returns>
        public static string GetFile(string FileName, Encoding defaultEn = null)
        {
            // A missing file gives an empty string rather than an exception; when no encoding is
            // passed, GetFileEncodeType chooses one from the leading bytes.
            if (!File.Exists(FileName)) { return ""; }
            Encoding en = defaultEn;
            if (en == null) { en = GetFileEncodeType(FileName); }
            string text = File.ReadAllText(FileName, en);
            return text;
        }
        #endregion

        #region 获取文件byte
        /// <summary>
        /// Copies the file into memory in 10240-byte chunks and returns the bytes, or returns null
        /// if opening or reading throws.
        /// </summary>
        public static byte[] GetFileByte(string FileName)
        {
            try
            {
                byte[] Binary;

                using FileStream crunchStream = new FileStream(FileName,
                FileMode.Open, FileAccess.Read, FileShare.Read);
                MemoryStream ms = new MemoryStream();
                int length;

                while (true)
                {
                    byte[] buffer = new byte[10240];
                    length = crunchStream.Read(buffer, 0, buffer.Length);
                    if (length > 0)
                        ms.Write(buffer, 0, length);
                    // The loop stops after the first read that is shorter than a full buffer. For
                    // a 25000-byte file the reads return 10240, 10240 and 4520 bytes, and the loop
                    // stops after the third.
                    if (length < buffer.Length)
                        break;
                }

                crunchStream.Close();
                Binary = ms.ToArray();
                ms.Close();
                return Binary;
            }
            catch
            {
            }
            return null;
        }


        #endregion

        #region 获取文件编码类型
        /// <summary>
        /// 获取文件编码类型
        /// </summary>
        /// <param name="filename">文件路径</param>
        /// <returns>编码类型</returns>
        public static Encoding GetFileEncodeType(string filename)
        {
            // Missing files, and files shorter than two bytes, default to UTF-8.
            if (!File.Exists(filename)) return Encoding.UTF8;
            using (FileStream fs = new FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                BinaryReader r = new BinaryReader(fs);
                if (r.BaseStream.Length < 2) return Encoding.UTF8;
                byte[] ss = r.ReadBytes(2);
                // Only the first two bytes are compared: EF BB maps to UTF-8, FE FF to big-endian
                // UTF-16 and FF FE to little-endian UTF-16. Any other start falls through to
                // GB2312.
                if (ss[0] == 0xEF && ss[1] == 0xBB) return Encoding.UTF8;
                if (ss[0] == 0xFE && ss[1] == 0xFF) return Encoding.BigEndianUnicode;
                if (ss[0] == 0xFF && ss[1] == 0xFE) return Encoding.Unicode;
                return Encoding.GetEncoding("GB2312");
            }
        }
        #endregion
    }
}
