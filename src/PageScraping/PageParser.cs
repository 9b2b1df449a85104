using SELDABEX;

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
