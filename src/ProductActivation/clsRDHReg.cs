using Microsoft.Win32;

namespace ProductActivation
{
    public class clsRDHReg
    {
        /// <summary>
        /// 读取本机的机器码（注册表 MachineGuid）
        /// </summary>
        public static string LoadRegGuid()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Cryptography"))
                {
                    return key?.GetValue("MachineGuid") as string ?? "";
                }
            }
            catch
            {
                return "";
            }
        }
    }
}
