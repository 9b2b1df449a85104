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
