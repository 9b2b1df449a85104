using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace CacheCore
{
    /// <summary>
    /// 统计用的用户信息：机器码与保存的激活码
    /// </summary>
    public static class DataCache
    {
        public static object UserName
        {
            get { return ProductActivation.clsRDHReg.LoadRegGuid(); }
        }

        public static string UserKey
        {
            get { return Environment.UserName; }
        }

        public static int LoadStatus
        {
            get { return LoadConfigText() == "" ? 0 : 1; }
        }

        /// <summary>
        /// 读取保存的激活码
        /// </summary>
        public static string LoadConfigText()
        {
            string path = Application.StartupPath + StringResources.ResourceStrings.GetString(11342);
            return File.Exists(path) ? File.ReadAllText(path, Encoding.GetEncoding(StringResources.ResourceStrings.GetString(4124))) : "";
        }
    }
}
