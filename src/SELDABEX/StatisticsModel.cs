namespace SELDABEX
{
    using System;

    /// <summary>
    /// 统计实体类
    /// </summary>
    public class StatisticsModel
    {
        private string id;

        /// <summary>
        /// 获取或设置唯一标识
        /// </summary>
        public string Id
        {
            get => id;
            set => id = value;
        }
        private int applictionId;

        /// <summary>
        /// 获取或设置应用程序ID
        /// </summary>
        public int ApplictionId
        {
            get => applictionId;
            set => applictionId = value;
        }
        private System.DateTime startAppDate;

        /// <summary>
        /// 获取或设置应用开始时间
        /// </summary>
        public DateTime StartAppDate
        {
            get => startAppDate;
            set => startAppDate = value;
        }
        private DateTime? closeAppDate;

        /// <summary>
        /// 获取或设置应用关闭时间
        /// </summary>
        public DateTime? CloseAppDate
        {
            get => closeAppDate;
            set => closeAppDate = value;
        }
        private System.DateTime operationDate;

        /// <summary>
        /// 获取或设置操作时间
        /// </summary>
        public DateTime OperationDate
        {
            get => operationDate;
            set => operationDate = value;
        }
        private string userName;

        /// <summary>
        /// 获取或设置用户姓名
        /// </summary>
        public string UserName
        {
            get => userName;
            set => userName = value;
        }
        private string userId;

        /// <summary>
        /// 获取或设置用户id
        /// </summary>
        public string UserId
        {
            get => userId;
            set => userId = value;
        }
        private int userLevel;

        /// <summary>
        /// 获取或设置用户等级
        /// </summary>
        public int UserLevel
        {
            get => userLevel;
            set => userLevel = value;
        }
        private string internetIp;

        /// <summary>
        /// 获取或设置外网ip
        /// </summary>
        public string InternetIp
        {
            get => internetIp;
            set => internetIp = value;
        }
        private string internalIp;

        /// <summary>
        /// 获取或设置局域网ip
        /// </summary>
        public string InternalIp
        {
            get => internalIp;
            set => internalIp = value;
        }
        private string identification;

        /// <summary>
        /// 获取或设置标识
        /// </summary>
        public string Identification
        {
            get => identification;
            set => identification = value;
        }
        private StatisticsType type;

        /// <summary>
        /// 获取或设置操作类型
        /// </summary>
        public StatisticsType Type
        {
            get => type;
            set => type = value;
        }
        private string description;

        /// <summary>
        /// 获取或设置描述
        /// </summary>
        public string De_scription
        {
            get => description;
            set => description = value;
        }
        private string error;

        /// <summary>
        /// 获取或设置错误提示
        /// </summary>
        public string Error
        {
            get => error;
            set => error = value;
        }
        public string EnvironmentInfo => SystemProbe.SystemInfoReader.GetFullOsName();
        private string agentCode;

        /// <summary>
        /// 获取或设置授权码
        /// </summary>
        public string AgentCode
        {
            get => agentCode;
            set => agentCode = value;
        }
        private int atotal;

        public int Atotal
        {
            get => atotal;
            set => atotal = value;
        }
        public StatisticsModel()
        {
        }
    }
}
