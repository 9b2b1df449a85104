/*
 * Static helpers that build shortcut paths, turn data into hex MD5 digests and hex strings,
 * convert between DateTime and millisecond counts from a local-time 1970 epoch, split strings by
 * regex and copy files in chunks while reporting progress. The helpers don't call each other,
 * except that the string MD5 overload hashes the UTF-8 bytes through the byte overload.
 * ConvertDataTimeLong and ConvertLongDateTime are inverses that use the same local epoch. CopyFile
 * keeps its progress and errors in the WebDownUpProgress object the caller passes in.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Management;

namespace SELDABEX
{
    public static partial class AppGlobals
    {
        #region 获取桌面快捷方式路径
        /// <summary>
        /// 获取桌面快捷方式路径
        /// </summary>
        /// <returns>返回</returns>
        public static string GetDesktopShortcutPath()
        {
            string linkPath;
            // Builds only the path string, Desktop\AppExeName.lnk; no shortcut file is created or
            // checked here.
            linkPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\" + AppExeName + @".lnk";
            return linkPath;
        }
        #endregion
        #region 获取开始菜单快捷方式路径
        /// <summary>
        /// 获取开始菜单快捷方式路径
        /// </summary>
        /// <param name="RootName"></param>
        /// <param name="ChildName"></param>
        /// <returns></returns>
        public static string GetStartMenuShortcutPath(string RootName, string ChildName)
        {
            string programsPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Programs);
            string linkPath = programsPath + @"\" + RootName;
            // The result is Programs\RootName\ChildName; ChildName is used as given, so the caller
            // supplies any ".lnk" extension.
            linkPath = Path.Combine(linkPath, ChildName);
            return linkPath;
        }
        #endregion
        #region md5加密
        public static string MD5(byte[] input)
        {
            using MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] data = md5.ComputeHash(input);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" gives two lowercase digits per byte, so the 16-byte digest becomes a
                // 32-character string.
                sb.Append(data[i].ToString("x2"));
            }
            return sb.ToString();
        }
        public static string MD5(string input)
        {
            string hash;
            hash = MD5(Encoding.UTF8.GetBytes(input));
            return hash;
        }

        #endregion




        public static long ConvertDataTimeLong(DateTime dt)
        {

            // The epoch is 1970-01-01 treated as local time, so results differ from UTC Unix time
            // by the machine's offset.
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));


            TimeSpan toNow = dt.Subtract(dtStart);
            long timeStamp = toNow.Ticks;


            // Cutting the last four digits divides by 10000, turning 100 ns ticks into
            // milliseconds: 1.5 s is 15000000 ticks, which becomes 1500.
            timeStamp = long.Parse(timeStamp.ToString().Substring(0, timeStamp.ToString().Length - 4));
            return timeStamp;
        }
        /// <summary>
        /// 时间戳转为C#格式时间
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static System.DateTime ConvertLongDateTime(long d)
        {
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            // Appending "0000" multiplies by 10000, undoing the cut in ConvertDataTimeLong: 1500
            // becomes 15000000 ticks, or 1.5 s.
            long lTime = long.Parse(d + "0000");
            TimeSpan toNow = new TimeSpan(lTime);

            return dtStart.Add(toNow);
        }
        public static System.DateTime ConvertLongDateTime(string longDt)
        {
            DateTime dt = new DateTime();
            try
            {
                {
                    DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                    // Any text that doesn't parse as a long is caught below, and the method then
                    // returns the default DateTime set above.
                    long lTime = long.Parse(longDt + "0000");
                    TimeSpan toNow = new TimeSpan(lTime);
                    dt = dtStart.Add(toNow);
                }
            }
            catch { }

            return dt;
        }

        #region 分割字符串
        public static string[] Split(string Source, string SplitString)
        {
            // SplitString is a regex pattern, not literal text, so characters such as "." or "|"
            // act as regex operators.
            return new Regex(SplitString).Split(Source);
        }
        #endregion

        public static string ToHexString(this byte[] bytes)
        {
            string hexString = string.Empty;
            if (bytes != null)
            {
                StringBuilder strB = new StringBuilder();

                for (int iLoop = 0; iLoop < bytes.Length; iLoop++)
                {

                    // Uppercase two-digit hex per byte, unlike the lowercase MD5 output; null
                    // input returns an empty string.
                    strB.Append(string.Format("{0:X2}", bytes[iLoop]));
                }
                hexString = strB.ToString();
            }
            return hexString;
        }

        #region 文件复制操作
        /// <summary>
        /// 文件复制
        /// </summary>
        /// <param name="Sour"></param>
        /// <param name="Dest"></param>
        /// <param name="pgbar"></param>
        public static void CopyFile(string Sour, string Dest, WebDownUpProgress pgbar)
        {
            FileInfo fileinfo = new FileInfo(Sour);
            // A Size already set by the caller is kept, so one progress object can track several
            // files.
            if (pgbar.Size == 0)
            {
                pgbar.Size = fileinfo.Length;
            }
            FileStream fSourceStream = null;
            FileStream fDestinationStream = null;
            int bufferSize = 128;
            if (fileinfo.Length > 10485760)
            {
                bufferSize = 1024;
            }
            if (fileinfo.Length > 1024L * 1024 * 1024)
            {
                bufferSize = 4086;
            }
            // bufferSize counts kilobytes: 128 KB by default, 1024 KB above 10 MB and 4086 KB
            // above 1 GB.
            byte[] buffer = new byte[bufferSize * 1024];
            int ContentLen = 0;
            try
            {
                fSourceStream = new FileStream(Sour, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // FileMode.Create overwrites any existing destination file.
                fDestinationStream = new FileStream(Dest, FileMode.Create);
                while (true)
                {
                    ContentLen = fSourceStream.Read(buffer, 0, buffer.Length);
                    // A final zero-byte read writes nothing, so the loop ends without adding to
                    // progress.
                    fDestinationStream.Write(buffer, 0, ContentLen);
                    fDestinationStream.Flush();
                    if (ContentLen == 0)
                        break;
                    pgbar.AddDidSize(ContentLen);
                }
            }
            catch (Exception ex)
            {
                // Errors are appended to pgbar.Err instead of thrown, so callers must check Err to
                // detect a failed copy.
                pgbar.Err = pgbar.Err + ex.Message;
            }
            finally
            {
                if (fSourceStream != null)
                {
                    fSourceStream.Close();
                }
                if (fDestinationStream != null)
                {
                    fDestinationStream.Close();
                }
            }
        }
        #endregion
    }

}
