/*
 * Reports whether the account running the process has a password by querying the local account
 * database at info level 1 and reading the password age. The native buffer is copied into a
 * managed USER_INFO_1 and then released in a finally block.
 */
using System;
using System.Management;
using System.Web.Script.Serialization;
using System.Management.Automation;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ProductActivation
{
    public class PasswordChecker
    {
        /// <summary>
        /// Field order and widths mirror the native level-1 record so PtrToStructure can copy it;
        /// reordering or retyping a field shifts every later field.
        /// </summary>
        public struct USER_INFO_1
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string usr_name;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string password;
            [MarshalAs(UnmanagedType.U4)]
            public uint password_age;
            [MarshalAs(UnmanagedType.U4)]
            public uint priv;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string home_dir;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string comment;
            [MarshalAs(UnmanagedType.U4)]
            public uint flags;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string script_path;
        }

        [DllImport("netapi32.dll")]
        private static extern int NetUserGetInfo([MarshalAs(UnmanagedType.LPWStr)] string servername,
            [MarshalAs(UnmanagedType.LPWStr)] string username, int level, out IntPtr bufPtr);

        [DllImport("netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr buffer);

        public static bool IsCurrentUserPasswordSet()
        {
            string username = Environment.UserName;
            IntPtr bufPtr = IntPtr.Zero;
            try
            {
                // Null server name queries the local machine; level 1 must match USER_INFO_1.
                int result = NetUserGetInfo(null, username, 1, out bufPtr);
                if (result == 0)
                {
                    USER_INFO_1 userInfo = (USER_INFO_1)Marshal.PtrToStructure(bufPtr, typeof(USER_INFO_1));
                    // password_age 不为 0 表示设置过密码
                    return userInfo.password_age != 0;
                }
                // Any nonzero status is reported as no password rather than raised as an error.
                return false;
            }
            finally
            {
                // bufPtr stays zero unless the call filled it, so only an allocated buffer is
                // freed.
                if (bufPtr != IntPtr.Zero)
                    NetApiBufferFree(bufPtr);
            }
        }

        public struct UserInfo
        {
            public int Id;
            public string Password;
        }
    }
}
