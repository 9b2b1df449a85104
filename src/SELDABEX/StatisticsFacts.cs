using System;
using System.IO;
using System.Management;
using System.Text;
using System.Windows.Forms;
using SELDABEX;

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

namespace PageScraping
{
    public class ScrapeRecord
    {
        public string Primary = "";

        public string Secondary = "";
    }

    /// <summary>
    /// 向服务端查询本机的外网地址和所在地区，返回格式：ip|地区
    /// </summary>
    public static class PageParser
    {
        public static ScrapeRecord GetRecord()
        {
            ScrapeRecord record = new ScrapeRecord();
            string text = NetHelper.HttpGet(NetHelper.get_FastUrl(10) + "/yxpt/bback/ipApply.ashx");
            if (!string.IsNullOrEmpty(text) && !text.StartsWith(NetHelper.ConnectionError))
            {
                string[] parts = text.Trim().Split('|');
                record.Primary = parts[0];
                record.Secondary = parts.Length > 1 ? parts[1] : "";
            }
            return record;
        }
    }
}

namespace SELDABEX
{
    public static class Computera
    {
        public static string ComputerId
        {
            get { return ProductActivation.clsRDHReg.LoadRegGuid(); }
        }

        public static string IpAddress
        {
            get { return ProductActivation.NetSetting.GetLocalIp(); }
        }
    }
}

namespace SystemProbe
{
    /// <summary>
    /// 通过 WMI 读取操作系统名称
    /// </summary>
    public static class SystemInfoReader
    {
        private static string osCaption = "";

        public static string QueryWmiValue()
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
                {
                    foreach (ManagementBaseObject item in searcher.Get())
                    {
                        osCaption = Convert.ToString(item["Caption"]);
                    }
                }
            }
            catch
            {
            }
            return osCaption;
        }

        public static string GetFullOsName()
        {
            if (string.IsNullOrEmpty(osCaption))
            {
                QueryWmiValue();
            }
            return string.IsNullOrEmpty(osCaption) ? Environment.OSVersion.ToString() : osCaption;
        }
    }
}
