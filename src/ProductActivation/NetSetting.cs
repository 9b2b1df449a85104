/*
 * Works out which server address and ports the activation client uses, and checks whether that
 * server accepts TCP connections. The static constructor loads every address string from resource
 * text. WebDomain picks the local host value over the outer one, and everything below builds on
 * that choice. ServerIp resolves the host through DNS and caches the result. The ports come from
 * an HTTP-style request built from WebDomain, whose reply is split into fields.
 * TryConnectNetServer joins ServerIp and ServerPort into one connection attempt, and two EndPoint
 * extension methods split endpoint text into host and port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace ProductActivation
{
    public static class NetSetting
    {

        /// <summary>
        /// 文件传输流量大小
        /// </summary>
        public const Int32 BufferSize = 1024 * 1024;

        /// <summary>
        /// 服务器id
        /// </summary>
        public const string ServerID = "1";


        /// <summary>
        /// Cache for the resolved server address. ServerIp resolves again whenever this is empty or
        /// equals NoNetIp.
        /// </summary>
        static string _ServerIp = "";

        #region 局域网服务器ip信息
        /// <summary>
        /// 局域网服务器域名
        /// </summary>
        static string WebIpLocal = "";
        #endregion

        #region 外网服务器ip信息
        /// <summary>
        /// 外网服务器域名
        /// </summary>
        static string WebIpOut = "";
        #endregion




        /// <summary>
        /// Host text used for every lookup and port request: the local value when it is non-empty,
        /// otherwise the outer value, which may itself be empty.
        /// </summary>
        public static string WebDomain
        {
            get
            {
                if (WebIpLocal != "")
                {
                    return WebIpLocal;
                }
                else
                {
                    return WebIpOut;
                }
            }
        }

        /// <summary>
        /// 没有网络时的连接地址
        /// </summary>
        public static string NoNetIp;

        public static string NetIpLocalDefault;

        public static string WebOutDomain;

        /// <summary>
        /// Runs once, before first use of any static member. It only loads strings from resources
        /// and does no DNS or network work.
        /// </summary>
        static NetSetting()
        {
            _ServerIp = "";
            WebIpLocal = StringResources.ResourceStrings.GetString(10922);
            WebIpOut = StringResources.ResourceStrings.GetString(10922);

            WebOutDomain = StringResources.ResourceStrings.GetString(10922);

            NoNetIp = StringResources.ResourceStrings.GetString(10948);
            NetIpLocalDefault = StringResources.ResourceStrings.GetString(10970);
        }





        #region 服务端口
        /// <summary>
        /// 内部服务端口
        /// </summary>
        static int _serverPort = 65501;

        /// <summary>
        /// 穿透服务器端口
        /// </summary>
        public static int serverPort_Frps
        {
            get
            {
                // Index 1 selects the second field of the reply. A result of 0 or 1, including the
                // 0 returned on any failure, falls back to 65502.
                var port = GetPortByWebDomain(1);
                if (port > 1)
                {
                    return port;
                }
                else
                {
                    return 65502;
                }
            }
        }


        /// <summary>
        /// 服务器端口
        /// </summary>
        public static int ServerPort
        {
            get
            {
                //如果指定了端口,则优先使用指定数据
                var port = GetPortByWebDomain();
                // Only values above 1 are used. A fetched "1" or a failed fetch falls back to
                // _serverPort, which starts at 65501 and can be changed through the setter.
                if (port > 1)
                {
                    return port;
                }
                else
                {
                    return _serverPort;
                }
                
            }
            set
            {
                // This only changes the fallback. While the fetched first field is above 1, the
                // getter keeps returning that field.
                _serverPort = value;
            }
        }


        /// <summary>
        /// 通过网页域名请求获取端口配置
        /// </summary>
        public static int GetPortByWebDomain(int index = 0)
        {
            // Nothing is cached here, so each read of ServerPort, serverPort_Frps or ServerIpPort
            // sends a fresh request.
            var url = WebDomain;
            var ret = 0;
            if (url.Trim() == "")
            {
                return 0;
            }

            // The suffix is added only when it is missing, so it is never doubled; the fixed path
            // is then appended, and the prefix below is likewise added only once.
            if (!url.EndsWith(StringResources.ResourceStrings.GetString(4548)))
            {
                url = url + StringResources.ResourceStrings.GetString(4548);
            }
            url = url + StringResources.ResourceStrings.GetString(10816);

            if (!url.StartsWith(StringResources.ResourceStrings.GetString(10866)))
            {
                url = StringResources.ResourceStrings.GetString(10866) + url;
            }

            try
            {
                // The reply replaces url and is split on every character of resource string 2080.
                // Example: a reply of fields "7000" and "7001" gives 7000 for index 0 and 7001 for
                // index 1; a non-numeric field or a request error gives 0.
                url = SELDABEX.NetHelper.HttpGet(url);
                string[] ports = url.Split(StringResources.ResourceStrings.GetString(2080).ToCharArray());
                if (ports.Length > index)
                {
                    ret = Int32.Parse(ports[index]);
                }
                else
                {
                    ret = 0;
                }
            }
            catch
            {
                return 0;
            }
            return ret;

        }


        #endregion


        #region 服务器ip
        /// <summary>
        /// 远程服务器域名
        /// </summary>
        public static string ServerIp
        {
            get
            {
                    // A cached real result is returned without DNS.
                    if (_ServerIp != "" && _ServerIp != NoNetIp)
                    {
                        return _ServerIp;
                    }
                    if (WebDomain != "")
                {
                    // The preferred domain is tried first, then the outer value. If both fail, an
                    // empty string is cached, and the next read tries again.
                    _ServerIp = GetIp(WebDomain);
                    if (_ServerIp == "" || _ServerIp == NoNetIp)
                    {
                        _ServerIp = GetIp(WebIpOut);
                    }
                }
                return _ServerIp;
            }
        }
        /// <summary>
        /// Resolves only the local value and neither reads nor sets the ServerIp cache.
        /// </summary>
        public static string GetServerIp()
        {
            return GetIp(WebIpLocal);
        }


        /// <summary>
        /// Joins ServerIp and ServerPort with resource separator 4058, so one read can cause both a
        /// DNS lookup and a port request.
        /// </summary>
        public static string ServerIpPort { get { return ServerIp + StringResources.ResourceStrings.GetString(4058) + ServerPort.ToString(); } }

        /// <summary>
        /// 局域网服务器连接ip地址
        /// </summary>
        public static string WebIp
        {
            get
            {
                // Returns the domain text unresolved when it is present; ServerIp is used only
                // when WebDomain is empty.
                if (WebDomain != "")
                {
                    return WebDomain;
                }
                else
                {
                    return ServerIp;
                }
            }
        }


        public static string GetLocalIp()
        {
            try
            {
                IPAddress[] ipHost = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
                foreach (IPAddress address in ipHost)
                {
                    // The address family is compared by its enum name against a resource string.
                    // The first match wins, and NetIpLocalDefault is returned when nothing matches
                    // or the lookup throws.
                    if (address.AddressFamily.ToString() == StringResources.ResourceStrings.GetString(7956))
                    {
                        return address.ToString();
                    }
                }
            }
            catch
            {
            }
            return NetIpLocalDefault;
        }

        public static List<string> GetLocalIpList()
        {
            var li = new List<string>();
            try
            {
                IPAddress[] ipHost = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
                foreach (IPAddress address in ipHost)
                {
                    if (address.AddressFamily.ToString() == StringResources.ResourceStrings.GetString(7956))
                    {
                        // Same filter as GetLocalIp, but it collects every match without
                        // duplicates and returns an empty list on failure instead of a default.
                        if (!li.Contains(address.ToString()))
                        {
                            li.Add(address.ToString());
                        }
                    }
                }
            }
            catch
            {
            }
            return li;
        }

        /// <summary>
        /// 根据服务器的域名获取当前服务器IP
        /// </summary>
        public static string GetIp(string WebName)
        {
            try
            {
                IPAddress myip = null;
                // Text that already parses as an address is normalized and returned without a DNS
                // lookup.
                if (IPAddress.TryParse(WebName, out myip))//如果输入的就是IP
                {
                    return myip.ToString();
                }

                IPHostEntry host=Dns.GetHostByName(WebName);
                // Only the first returned address is used. A lookup error or an empty list is
                // caught and gives "".
                myip = host.AddressList[0];
                return myip.ToString();
            }
            catch
            {
                return "";
            }
        }




        #endregion



        #region 测试服务器是否已经开启
        public static string TryConnectNetServer()
        {

            string reinfo = "";
            // An empty or unresolved ServerIp returns the failure message before any socket is
            // created.
            if (!IPAddress.TryParse(ServerIp, out IPAddress serverIp))
            {
                return StringResources.ResourceStrings.GetString(10902);
            }
            var port =ServerPort;
            IPEndPoint point = new IPEndPoint(serverIp, port);


            //1.创建套接字
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            try
            {
                try
                {
                    //2.向服务端发起连接的请求
                    socket.Connect(point);
                }
                catch (Exception ex)
                {
                    // The exception message is overwritten by the failure string below whenever
                    // the connection did not succeed.
                    reinfo = ex.Message;
                }
                // Connected is read before Close so the result survives closing; finally disposes
                // the socket on every path.
                bool success = socket.Connected;
                socket.Close();
                if (success)
                {
                    return StringResources.ResourceStrings.GetString(10884);
                }
                reinfo = StringResources.ResourceStrings.GetString(10902);
            }
            finally
            {
                if (socket != null)
                {
                    socket.Dispose();
                }
            }
            return reinfo;
        }




        #endregion

        #region ip类扩展函数
        /// <summary>
        /// endPoint 转换为 ip字符串
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string IP(this EndPoint s)
        {
            string ip;
            string[] str = s.ToString().Split(new char[] { ':' });
            if (str.Length != 0)
            {
                ip = str[0];
            }
            else
            {
                ip = s.ToString();
            }
            return ip;
        }
        /// <summary>
        /// endPoint 转换为 Port
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static int Port(this EndPoint s)
        {
            string[] str = s.ToString().Split(new char[] { ':' });
            int port;
            try
            {
                if (str.Length > 1)
                {
                    port = int.Parse(str[1]);
                }
                else
                {
                    port = 0;
                }
            }
            catch
            {
                port = 0;
            }
            return port;

        }
        #endregion



    }
}
