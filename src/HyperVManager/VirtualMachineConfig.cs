namespace HyperVManager
{
    /// <summary>
    /// 新建虚拟机的配置
    /// </summary>
    public class VirtualMachineConfig
    {
        public int Count { get; set; }
        public string VMName { get; set; }
        public int CPUCount { get; set; }
        public long MemorySizeInGB { get; set; }
        public int DiskSizeInGB { get; set; }
        public string StoragePath { get; set; }
        public string TemplatePath { get; set; }
        public string SwitchName { get; set; }
        public bool EnableDynamicMemory { get; set; }
        public bool EnableCheckpoint { get; set; }
        public bool UseAutoIP { get; set; }
        public string IP4Address { get; set; }
        public string SubnetMask { get; set; }
        public string Gateway { get; set; }
        public string DNS1 { get; set; }
        public string DNS2 { get; set; }
        public string SystemAccount { get; set; }
        public string SystemPassword { get; set; }
        public long BandwidthMin { get; set; }
        public long BandwidthMax { get; set; }
    }
}
