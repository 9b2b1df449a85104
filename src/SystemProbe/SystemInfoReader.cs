using System;
using System.Management;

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
