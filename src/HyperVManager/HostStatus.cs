namespace HyperVManager
{
    /// <summary>
    /// 授权服务返回的状态
    /// </summary>
    public class HostStatus
    {
        public int state { get; set; }

        /// <summary>
        /// 激活码
        /// </summary>
        public string Timestamp { get; set; }

        /// <summary>
        /// 到期时间
        /// </summary>
        public string Hostname { get; set; }

        public string Qualifier { get; set; }
    }
}
