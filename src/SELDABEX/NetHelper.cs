/*
 * Resolves the program's service endpoints and does its HTTP calls, downloads and local network
 * queries. A fixed table of named entries is parsed into a static dictionary on first use, and the
 * URL properties read it through _handleurl. Entries that hold only a path get the resolved host
 * put in front of them, which calls TestResult; that method races background GET probes against
 * candidate addresses and stores the scheme and host of a responder in ResolvedUrl. HttpGet and
 * HttpPost return the body text, or ConnectionError plus a message, instead of throwing. All state
 * is static and shared between threads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using SELDABEX;

namespace SELDABEX
{
    public class NetHelper
    {
        #region 定义参数
        /// <summary>
        /// Prefix that HttpGet and HttpPost put before an exception message on failure, so callers
        /// look for it in the returned string instead of catching exceptions.
        /// </summary>
        public const string ConnectionError = "^connectError^";//连接有错误
        /// <summary>
        /// Maps entry names such as "reg" or "login" to either a full URL or a path suffix. LoadUrl
        /// fills it lazily, the first time _handleurl finds it empty.
        /// </summary>
        private static Dictionary<string, string> _dicUrls;
        /// <summary>
        /// The field initializer runs before the static constructor, so the separator is "|" by the
        /// time _readfromUrl and LoadUrl use it to build and split lines.
        /// </summary>
        private static String _site = "";

        /// <summary>
        /// Candidate probe addresses for TestResult when it is called without a list.
        /// AddDefaultTestUrl fills it only when it is empty.
        /// </summary>
        public static List<string> csurl = new List<string>();//可以使用的url地址
        /// <summary>
        /// True while a TestResult race is running, so a concurrent caller waits for ResolvedUrl
        /// instead of starting a second set of probe threads. It is read and written without a
        /// lock.
        /// </summary>
        public static bool IsTesting = false;

        public static string ResolvedUrl = "";
        /// <summary>
        /// Guards TestFastestUrl against starting again while it is still waiting. It is checked
        /// and then set without a lock.
        /// </summary>
        private static bool IsTestingFastest;
        public NetHelper()
        {
        }

        /// <summary>
        /// Resets the shared state once before the class is first used. The dictionary stays empty
        /// until _handleurl needs it.
        /// </summary>
        static NetHelper()
        {
            _dicUrls = new Dictionary<string, string>();
            _site = "|";
            ResolvedUrl = "";
            IsTestingFastest = false;
        }
        #endregion
        #region 给csurl添加默认检测链接
        /// <summary>
        /// Appends the eight default probe addresses with no duplicate check, which is why every
        /// caller first checks that csurl is empty.
        /// </summary>
        protected static void AddDefaultTestUrl()
        {
            csurl.Add("http://service.example/yxpt/bback/siteDomainApply.ashx?");
            csurl.Add("http://alipay.service.example/yxpt/bback/siteDomainApply.ashx?");
            csurl.Add("http://gods.service.example/yxpt/bback/siteDomainApply.ashx?");
            csurl.Add("http://minigame.service.example/yxpt/bback/siteDomainApply.ashx?");
            csurl.Add("http://lol.service.example/yxpt/bback/siteDomainApply.ashx?");
            csurl.Add("http://webgame.service.example/yxpt/bback/siteDomainApply.ashx?");
            csurl.Add("http://bbgame.service.example/yxpt/bback/siteDomainApply.ashx?");
            csurl.Add("http://www.service.example/yxpt/bback/siteDomainApply.ashx?");
        }
        #endregion

        #region 连接页面--设置成属性类型
        /// <summary>
        /// 连接注册验证页面URL
        /// </summary>
        public static string url_Reg
        {
            get {
                    // Passes false, so the stored full URL comes back unchanged and no probing
                    // happens.
                    return _handleurl("reg", false) ;
            }
        }
        /// <summary>
        /// 首页
        /// </summary>
        public static string url_home
        {
            get { return _handleurl("home", false); }
        }
        /// <summary>
        /// 下载页面
        /// </summary>
        public static string url_Exe
        {
            get { return _handleurl("exe", false) ; }
        }
        /// <summary>
        /// 登录页面
        /// </summary>
        public static string url_Login
        {
            // Passes true because the login entry is only a path. The getter can block for several
            // seconds while the host is resolved, and then returns ResolvedUrl followed by the
            // path.
            get { return _handleurl("login",true); }
        }
        /// <summary>
        /// 投诉建议页面
        /// </summary>
        public static string url_Advice{ 
            get { return _handleurl("advice",false) ; }
        }

        /// <summary>
        /// 检测关键在线的公共URL
        /// </summary>
        public static string url_Test
        {
            get { return _handleurl("test", false); }
        }
        /// <summary>
        /// 更新文件的目录
        /// </summary>
        public static string UpdateUriAddress
        {
            // Path-only entry as well. GetWebAppVersion reads this, so checking for a version also
            // triggers host resolution.
            get { return _handleurl("update",true); }
        }
        /// <summary>
        /// 连接值的处理
        /// </summary>
        /// <param name="conname"></param>
        /// <param name="ThrowEx"></param>
        /// <returns></returns>
        private static string _handleurl(object conname, bool ThrowEx = true)
        {
            // The dictionary indexer throws KeyNotFoundException for a name that _readfromUrl
            // never defines. The null check below only covers a key that is present with a null
            // value, so conname must be one of the defined names.
            if (_dicUrls.Count < 1) LoadUrl();
            if (_dicUrls[(string)conname] == null)
            {
                return "";
            }
            // With ThrowEx false the stored value is returned as is. This only suits entries that
            // already hold a full URL.
            if (!ThrowEx)
            {
                return _dicUrls[(string)conname];
            }
            // TestResult(null, "") probes csurl, so csurl must already hold candidates
            // (TestFastestUrl or get_FastUrl fill it). If csurl is empty, no thread starts and
            // ResolvedUrl stays empty.
            if (ResolvedUrl == "") TestResult(null, "");
            // The counter runs from 100 down to -1, which is 101 sleeps of 50 ms, about 5 s,
            // before the loop gives up.
            int i = 100;
            while (ResolvedUrl == "")
            {
                Thread.Sleep(50);
                i--;
                if (i < 0) break;
            }
            // If resolution timed out, ResolvedUrl is still empty, and the caller gets the bare
            // suffix, for example "/Update_cn/".
            return ResolvedUrl + _dicUrls[(string)conname];
        }

        #endregion
        #region 处理URL
        /// <summary>
        /// Builds the entry table as CRLF-separated "name|value" lines. The login and update values
        /// are path suffixes that need ResolvedUrl in front of them; the others are complete URLs.
        /// </summary>
        private static string _readfromUrl()
        {
            string baseRes = "reg" + _site + "http://reg.service.example/yxpt/bback/siteDomainApply.ashx?";
            baseRes = baseRes + "\r\nhome" + _site + "http://www.service.example/yxpt/bback/siteDomainApply.ashx?";
            baseRes = baseRes + "\r\nexe" + _site + "http://exe.service.example/yxpt/bback/siteDomainApply.ashx?";
            baseRes = baseRes + "\r\nlogin" + _site + "/yxpt/bback/siteDomainApply.ashx?";
            baseRes = baseRes + "\r\nadvice" + _site + "http://advice.service.example/yxpt/bback/siteDomainApply.ashx?";
            baseRes = baseRes + "\r\ntest" + _site + "http://test.service.example/yxpt/bback/siteDomainApply.ashx?";
            baseRes = baseRes + "\r\nupdate" + _site + "/Update_cn/";
            return baseRes;
        }
        /// <summary>
        /// 加载URL地址地处理
        /// </summary>
        public static void LoadUrl()
        {
            // Passing "\r\n" as a char array splits on CR and on LF separately. RemoveEmptyEntries
            // drops the empty piece between each CR and LF, so one entry per line remains.
            string[] lineary = _readfromUrl().Split("\r\n".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
                foreach (string linebuffer in lineary)
                {
                    // Lines that give fewer than two parts are skipped. Only the second part is
                    // kept, so a value that itself contained "|" would be cut off at that
                    // character.
                    string[] bufferdata = linebuffer.Split(_site.ToCharArray());  
                    if (bufferdata.Length < 2)
                    {
                        continue;
                    }
                    // The first occurrence of a name wins, so calling LoadUrl again adds nothing
                    // and never throws a duplicate-key exception.
                    if (!_dicUrls.ContainsKey(bufferdata[0]))
                    {
                        _dicUrls.Add(bufferdata[0], bufferdata[1]);
                    }
                }
        }

        public static void TestFastestUrl()
        {
            // Only one call at a time proceeds. A call made while another is waiting returns at
            // once and does not wait for the result.
            bool running = IsTestingFastest;
            if (!running) {
            IsTestingFastest = true;
            if (csurl.Count < 1)
            {
                AddDefaultTestUrl();
            }
            // TestResult already waits up to about 2.7 s. The loop below adds up to 51 sleeps of
            // 100 ms, about 5.1 s, for a result that the probe threads may still set afterwards.
            string handleurl = TestResult();
            int i = 50;
            while (ResolvedUrl == "")
            {
                Thread.Sleep(100);
                i--;
                if (i < 0) break;
            }
                // Cleared after the wait, whether or not a host was found, so a later call can
                // probe again.
                IsTestingFastest = false;
            }
        }
        #endregion

        #region 检测最快响应的网址
        /// <summary>
        /// 检测最快响应的网址
        /// 结果为返回协议和主机名
        /// </summary>
        /// <returns></returns>
        public static string TestResult(List<string> urls = null,string expectedText="")
        {
            // The probe only counts a response whose body contains this marker. "3333" is the
            // default when the caller passes an empty string. An error result from HttpGet fails
            // the check, because it holds only the ConnectionError prefix and a message.
            String SearchText = expectedText;
            if (SearchText == "")
            {
                SearchText = "3333";
            }
            if (urls == null){ urls = csurl; }
            // Starts at int.MaxValue as a double, so the first measured time is always smaller
            // than it.
            double BestTime = 2147483647.0;
            string FoundUrl = "";
            int PendingCount = 0;
            int waitCount = 0;
            // A race is already running. This caller starts no threads; it waits up to 15 sleeps
            // of 300 ms, 4.5 s, and returns whatever ResolvedUrl holds then, possibly "".
            if (IsTesting)
            {
                while (ResolvedUrl == "" &&waitCount<15)
                {
                    waitCount++;
                    Thread.Sleep(300);
                }
                Console.WriteLine(ResolvedUrl);
                return ResolvedUrl;
            }
            else
            {
                // Set before any thread starts, so a concurrent call arriving now takes the
                // waiting branch above.
                IsTesting = true;
                PendingCount = 0;
                try
                {
                    foreach (string candidate in urls)
                    {
                        // Counted before the thread starts, so the wait loop below cannot see zero
                        // while a probe is still pending. Each thread decrements it when it ends.
                        // It is a local captured by the closure, so all the threads share one
                        // variable.
                        Interlocked.Increment(ref PendingCount);
                        // Each candidate gets its own thread. The delegate receives the address
                        // through the thread parameter rather than the loop variable.
                        Thread thread = new Thread(new ParameterizedThreadStart(delegate (object candidateUrl)
                        {
                            // Up to four attempts per candidate. A body without the marker,
                            // including an error string, triggers another attempt. An exception
                            // ends the attempts silently, through the empty catch below.
                            int attempt = 0;
                            try
                            {
                                do
                                {
                                    attempt++;
                                    // The timing covers only the attempt that succeeded, because a
                                    // new stopwatch starts for each try. Earlier failed attempts
                                    // are not added to the measured time.
                                    Stopwatch stopwatch = new Stopwatch();
                                    stopwatch.Start();
                                    string text = HttpGet(candidateUrl.ToString());
                                    Console.WriteLine(text);
                                    if (text.Contains(SearchText))
                                    {
                                        stopwatch.Stop();
                                        TimeSpan elapsed = stopwatch.Elapsed;
                                        double totalMilliseconds = elapsed.TotalMilliseconds;
                                        // Locking the urls list makes the updates of FoundUrl,
                                        // BestTime and ResolvedUrl from competing threads happen
                                        // one at a time.
                                        lock (urls)
                                        {
                                            // The first responder to reach the lock fixes
                                            // FoundUrl. Later responders can only change
                                            // ResolvedUrl, through the else branch.
                                            if (FoundUrl == "")
                                            {
                                                if (BestTime > totalMilliseconds)
                                                {
                                                    BestTime = totalMilliseconds;
                                                }
                                                FoundUrl = candidateUrl.ToString();
                                                Uri url1 = new Uri(candidateUrl.ToString());
                                                ResolvedUrl = url1.Scheme + "://" + url1.Host;
                                                Console.WriteLine(ResolvedUrl + "|" + BestTime.ToString());
                                                Console.WriteLine("");
                                            }
                                            else if (BestTime > totalMilliseconds)
                                            {
                                                BestTime = totalMilliseconds;
                                                Uri url1 = new Uri(candidateUrl.ToString());
                                                ResolvedUrl = url1.Scheme + "://" + url1.Host;
                                                Console.WriteLine(candidateUrl.ToString());
                                                Console.WriteLine("");
                                            }
                                        }
                                        // A success ends this candidate's retry loop.
                                        break;
                                    }
                                }
                                while (attempt < 4);
                            }
                            catch
                            {
                            }
                            // Also reached after an exception, because the catch above is empty.
                            // Without it the wait loop would keep waiting for a thread that has
                            // finished.
                            Interlocked.Decrement(ref PendingCount);
                        }));
                        // Background threads do not keep the process alive, so probes still
                        // running cannot block shutdown.
                        thread.IsBackground = true;
                        thread.Start(candidate);
                    }
                }
                catch
                {
                }
                // Stops waiting once every probe has finished or one has succeeded. Otherwise it
                // gives up after nine sleeps of 300 ms, about 2.7 s; on the tenth round it breaks
                // without sleeping.
                int waitRounds = 0;
                while (PendingCount > 0 && FoundUrl == "")
                {
                    waitRounds++;
                    if (waitRounds < 10)
                    {
                        Thread.Sleep(300);
                    }
                    else
                    {
                        break;
                    }
                }
                // At this point ResolvedUrl is set from FoundUrl, the first responder. Threads
                // that are still running can replace it afterwards through the faster-response
                // branch above.
                if (FoundUrl != "")
                {
                    try
                    {
                        Uri foundUri = new Uri(FoundUrl);
                        ResolvedUrl = foundUri.Scheme + "://" + foundUri.Host;
                    }
                    catch
                    {
                    }
                }
                // Cleared on every outcome of a race. The return value is "" when no candidate
                // answered in time.
                IsTesting = false;
                return ResolvedUrl;
            }
        }
        #endregion

        #region IP访问技术
        /// <summary>
        /// 判断IP地址格式是否正确
        /// </summary>
        /// <param name="ip">输入的Ip地址</param>
        /// <returns>符合Ip地址格式返回true,反之返回false</returns>
        public static bool IsCorrectIP(string ip)
        {
            bool isRight;
            if (Regex.IsMatch(ip, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?|\*)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?|\*)$"))
            {
                // Wildcards become 0 so that int.Parse can handle every octet. A string that
                // passed the regex splits into exactly four parts.
                string[] ipArr = ip.Replace("*", "0").Split('.');
                if (ipArr.Length == 4 || ipArr.Length == 6)
                {
                    if (int.Parse(ipArr[0]) >= 256)
                    {
                        isRight = false;
                    }
                    else
                    {
                        isRight = int.Parse(ipArr[1]) < 256 & int.Parse(ipArr[2]) < 256 & int.Parse(ipArr[3]) < 256;
                    }
                }
                else
                {
                    isRight = false;
                }
            }
            else
            {
                isRight = false;
            }
            return isRight;
        }
        #endregion
        /// <summary>
        /// 采用快速获取服务端数据方法
        /// </summary>
        /// <param name="control">选择确认方式 1每次重新检测，其他值优先使用已检测到的地址</param>
        /// <returns></returns>
        public static string get_FastUrl(int control=10)
        {
            // An empty result means no host could be resolved or an error was logged. Callers such
            // as get_Image_List test for "".
            string resultUrl = "";
            // Values below 1 are clamped to 1. Example: control 0 becomes 1, so every call probes
            // again; the default 10 reuses an earlier ResolvedUrl.
            if (control < 1) control = 1;
            try
            {
                if (NetHelper.csurl.Count < 1)
                {
                    AddDefaultTestUrl();
                }
                resultUrl = NetHelper.ResolvedUrl;
                if (control == 1 || resultUrl == "")
                {
                    // Blocks for up to about 2.7 s while a race runs, or about 4.5 s when another
                    // caller's race is already in progress.
                    NetHelper.TestResult(NetHelper.csurl);
                    resultUrl = NetHelper.ResolvedUrl;
                }
            }
            catch (Exception ex)
            {
                // TestResult swallows its own thread and Uri errors, so this catch mostly covers
                // failures outside it. The error is logged through AppGlobals and "" is returned.
                AppGlobals.AppendAppLog("NetHelper.get_FastUrl:  error:" + ex.Message, true);
                resultUrl = "";
            }
            return resultUrl;
        }
        /// <summary>
        /// Get方式请求
        /// </summary>
        /// <param name="baseUri"></param>
        /// <returns></returns>
        public static string HttpGet(string baseUri)
        {
            string result = null;
            HttpWebRequest request = null;

            try
            {
                // This is a process-wide setting, so it also affects every other request the
                // application makes from now on.
                ServicePointManager.DefaultConnectionLimit = int.MaxValue;//允许最大连接数，可修改
                string charactSet = "";
                // This HTTP/1.0 setting for https URLs is replaced by the HTTP/1.1 assignment
                // further down, so every GET goes out as HTTP/1.1.
                if (baseUri.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // ServerCertificateValidationCallback is static on ServicePointManager, so
                    // CheckValidationResult decides certificate acceptance for the whole process,
                    // not only for this request.
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                    request = WebRequest.Create(baseUri) as HttpWebRequest;
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                else
                {
                    request = WebRequest.Create(baseUri) as HttpWebRequest;
                }
                // The no-cache headers ask caches along the way not to serve a stored copy. This
                // keeps probe timings and version checks fresh.
                request.Headers.Set("Cache-Control", "no-cache");
                request.Headers.Set("Pragma", "no-cache");
                request.Accept = "*/*";
                request.ServicePoint.ConnectionLimit =65536;//设置可以同时连接到一个ServicrPoint对象的最大连接数
                request.ServicePoint.Expect100Continue = false;//指定100-Continue行为是否被自动使用
                request.ProtocolVersion = HttpVersion.Version11;
                // Timeout, 5 s, covers getting the response. ReadWriteTimeout, 10 s, limits each
                // read of the body. Together they bound how long one TestResult attempt takes.
                request.Timeout = 5000;
                request.ReadWriteTimeout = 10000;
                request.Method = "GET";
                // A null Proxy bypasses the system proxy settings, so the probe measures the
                // direct route.
                request.Proxy = null;
                request.KeepAlive = true;//是否保持连接
                request.UserAgent = "Chrome";
                try
                {
                    // SecurityProtocol is also a process-wide setting. The try keeps a protocol
                    // combination the runtime rejects from aborting the request.
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Ssl3 | System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                }
                catch (Exception)
                {
                }
                try
                {
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                }
                catch
                {
                }
                // GetResponse throws WebException for error status codes and timeouts. The catch
                // below turns that into the ConnectionError string.
                HttpWebResponse WebResponse = (HttpWebResponse)request.GetResponse();
                try
                {
                    // The charset is reduced to two choices: gb2312 when the response declares it,
                    // and utf-8 for everything else, including "utf8" and an empty charset.
                    if (WebResponse.CharacterSet == "utf8" || WebResponse.CharacterSet == "")
                    {
                        charactSet = "utf-8";
                    }
                    else if (WebResponse.CharacterSet.ToLower() == "gb2312")
                    {
                        charactSet = "gb2312";
                    }
                    else if (WebResponse.CharacterSet.ToLower() == "utf-8")
                    {
                        charactSet = "utf-8";
                    }
                    else
                    {
                        charactSet = "utf-8";
                    }
                }
                catch
                {
                }
                // AutomaticDecompression is not set, so gzip bodies are decompressed by hand here.
                // Other content encodings are read as plain text.
                if (WebResponse.ContentEncoding.ToLower() == "gzip")
                {
                    using (System.IO.Stream WebStream = WebResponse.GetResponseStream())
                    {
                        using (System.IO.Compression.GZipStream gZipStream = new System.IO.Compression.GZipStream(WebStream, System.IO.Compression.CompressionMode.Decompress))
                        {
                            using (StreamReader sr = new StreamReader(gZipStream, Encoding.GetEncoding(charactSet)))
                            {
                                result = sr.ReadToEnd();
                            }
                        }
                    }
                }
                else
                {
                    using (System.IO.Stream WebStream = WebResponse.GetResponseStream())
                    {
                        using (StreamReader sr = new StreamReader(WebStream, Encoding.GetEncoding(charactSet)))
                        {
                            result = sr.ReadToEnd();
                        }
                    }
                }
            }
            catch (WebException wex)
            {
                // On failure the exception becomes part of the returned string, so HttpGet returns
                // an error string instead of throwing for request failures.
                result = ConnectionError + wex.Message;
            }
            catch (Exception ex)
            {
                result = ConnectionError + ex.Message;
            }
            finally
            {
                bool flag2 = request != null;
                if (flag2)
                {
                    // Abort runs on success as well as on failure. It happens only after the body
                    // has been read completely, so the result is not affected.
                    request.Abort();
                }
            }
            return result;
        }
        /// <summary>
        /// Post方式请求
        /// </summary>
        /// <param name="baseUri"></param>
        /// <param name="postDataStr"></param>
        /// <returns></returns>
        public static string HttpPost(string baseUri, string postDataStr)
        {
            string result = "";
            HttpWebRequest request = null;

            try
            {
                ServicePointManager.DefaultConnectionLimit = int.MaxValue;//允许最大连接数，可修改
                string charactSet = "";
                // The body is encoded as UTF-8, and ContentLength is the byte count, not the
                // character count. Example: "a=中" is 3 characters but 5 bytes.
                Encoding postEncoding = Encoding.GetEncoding("utf-8");
                request = WebRequest.Create(baseUri) as HttpWebRequest;
                request.ContentType = "application/x-www-form-urlencoded";
                request.ServicePoint.ConnectionLimit = 65536;//设置可以同时连接到一个ServicrPoint对象的最大连接数
                request.ServicePoint.Expect100Continue = false;//指定100-Continue行为是否被自动使用
                request.ProtocolVersion = HttpVersion.Version11;
                request.Timeout = 5000;
                request.ReadWriteTimeout = 10000;
                byte[] postData = postEncoding.GetBytes(postDataStr);
                request.Method = "POST";
                request.Proxy = null;
                request.KeepAlive = true;
                request.ContentLength = postData.Length;
                // Writing the body before GetResponse is the order HttpWebRequest requires for
                // POST; ContentLength has to be set first.
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(postData, 0, postData.Length); reqStream.Close();
                }
                request.UserAgent = "Chrome";
                try
                {
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Ssl3 | System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                }
                catch (Exception)
                {
                }
                try
                {
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                }
                catch
                {
                }
                // As in HttpGet, an error status throws WebException, which the catch below turns
                // into the ConnectionError string.
                HttpWebResponse httpwebrsponse = (HttpWebResponse)request.GetResponse();
                result = "";
                try
                {
                    // Same charset reduction as HttpGet: gb2312 when declared, utf-8 otherwise.
                    if (httpwebrsponse.CharacterSet == "utf8" || httpwebrsponse.CharacterSet == "")
                    {
                        charactSet = "utf-8";
                    }
                    else if (httpwebrsponse.CharacterSet.ToLower() == "gb2312")
                    {
                        charactSet = "gb2312";
                    }
                    else if (httpwebrsponse.CharacterSet.ToLower() == "utf-8")
                    {
                        charactSet = "utf-8";
                    }
                    else
                    {
                        charactSet = "utf-8";
                    }
                }
                catch
                {
                }
                // Gzip bodies are decompressed by hand here too, since automatic decompression is
                // not enabled.
                if (httpwebrsponse.ContentEncoding.ToLower() == "gzip")
                {
                    using (System.IO.Stream WebStream = httpwebrsponse.GetResponseStream())
                    {
                        using (System.IO.Compression.GZipStream gZipStream = new System.IO.Compression.GZipStream(WebStream, System.IO.Compression.CompressionMode.Decompress))
                        {
                            using (StreamReader sr = new StreamReader(gZipStream, Encoding.GetEncoding(charactSet)))
                            {
                                result = sr.ReadToEnd();
                            }
                        }
                    }
                }
                else
                {
                    using (System.IO.Stream WebStream = httpwebrsponse.GetResponseStream())
                    {
                        using (StreamReader streamreader = new StreamReader(WebStream, Encoding.GetEncoding(charactSet)))
                        {
                            result = streamreader.ReadToEnd();
                        }
                    }
                }
            }
            catch (WebException wex)
            {
                // As in HttpGet, a failure comes back as ConnectionError followed by the exception
                // message.
                result = ConnectionError + wex.Message;

            }
            catch (Exception ex)
            {
                result = ConnectionError + ex.Message;

            }
            finally
            {
                bool flag2 = request != null;
                if (flag2)
                {
                    request.Abort();
                }
            }
            return result;
        }
        /// <summary>
        /// 下载更新
        /// </summary>
        /// <param name="FileSourceUrl"></param>
        /// <returns></returns>
        public static byte[] DownFile(string FileSourceUrl)
        {
            // The whole body is loaded into memory. Errors from WebRequest.Create or GetResponse
            // happen outside the try and reach the caller as exceptions; only read errors return
            // null.
            byte[] result;
            System.Net.WebRequest webRequest = WebRequest.Create(FileSourceUrl);
            System.Net.WebResponse webResponse = webRequest.GetResponse();
            System.IO.Stream responseStream = webResponse.GetResponseStream();
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
            bool flag;
            try
            {
                // The body is copied in 512-byte chunks until Read returns 0, which marks the end
                // of the stream.
                byte[] array = new byte[512];
                int num;
                do
                {
                    num = responseStream.Read(array, 0, array.Length);
                    flag = (num > 0);
                    if (flag)
                    {
                        memoryStream.Write(array, 0, num);
                    }
                }
                while (flag);
                memoryStream.Close();
                memoryStream.Dispose();
                responseStream.Close();
                responseStream.Dispose();
                webResponse.Close();
            }
            catch
            {
                return null;
            }
            finally
            {
                // This runs after the explicit closes in the try as well. Closing an already
                // closed stream has no effect, and on the failure path these are the only closes.
                if (memoryStream != null)
                {
                    memoryStream.Close();
                    memoryStream.Dispose();
                }
                if (responseStream != null)
                {
                    responseStream.Close();
                    responseStream.Dispose();
                }
                if (webResponse != null)
                {
                    webResponse.Close();
                }
            }
            // MemoryStream.ToArray still works after the stream is closed, so the buffered bytes
            // are returned here.
            result = memoryStream.ToArray();
            return result;
        }
        /// <summary>
        /// 下载更新到文件
        /// </summary>
        /// <param name="FileSourceUrl"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string DownFile(string FileSourceUrl, string filePath)
        {
            // Returns "" on success, a fixed failure message when the source stream cannot be
            // opened, or the exception text when the copy fails. GetImageStream allows up to 3
            // minutes per request.
            string result = "";
            System.IO.Stream stream = GetImageStream(FileSourceUrl);
            if (stream == null)
            {
                result= "下载失败！";
            }
            else
            {
                // FileMode.Create truncates an existing file, so a copy that fails partway leaves
                // a partial file at filePath.
                System.IO.FileStream fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                try
                {
                    // The copy uses 1024-byte chunks and stops when Read returns 0.
                    byte[] array = new byte[1024];
                    int num;
                    bool flag;
                    do
                    {
                        num = 0;
                        num = stream.Read(array, 0, array.Length);
                        flag = (num > 0);
                        if (flag)
                        {
                            fileStream.Write(array, 0, num);
                        }
                    }
                    while (flag);
                    fileStream.Close();
                    fileStream.Dispose();
                    stream.Close();
                    stream.Dispose();
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                }
                finally
                {
                    if (fileStream != null)
                    {
                        fileStream.Close();
                        fileStream.Dispose();
                    }
                    if (stream != null)
                    {
                        stream.Close();
                        stream.Dispose();
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 下载图片返回流
        /// </summary>
        /// <param name="baseUri"></param>
        /// <param name="Get"></param>
        /// <returns></returns>
        public static System.IO.Stream GetImageStreamWithTimeout(string baseUri, bool Get = true)
        {
            // The returned response stream stays open together with its connection, so the caller
            // owns it and must close it. Null signals any failure.
            System.IO.Stream result = null; ;
            HttpWebResponse httpwebrsponse; System.Net.HttpWebRequest request = null;
            try
            {
                System.Net.ServicePointManager.DefaultConnectionLimit = int.MaxValue;//允许最大连接数，可修改（限制最大连接数）
                if (baseUri.StartsWith("https", StringComparison.OrdinalIgnoreCase)) //是https类型的连接
                {
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                    request = System.Net.WebRequest.Create(baseUri) as System.Net.HttpWebRequest;
                    // In this method the HTTP/1.0 setting for https is never overridden, so such
                    // requests really go out as HTTP/1.0.
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                else
                {
                    request = System.Net.WebRequest.Create(baseUri) as System.Net.HttpWebRequest;
                }
                // 3 × 60000 ms is 180000 ms, 3 minutes, both for getting the response and for each
                // read.
                request.Timeout = 3 * 60000;
                request.ReadWriteTimeout = 3 * 60000;
                if (Get)
                {
                    request.Method = "GET"; //提交方式
                }
                else
                {
                    // With Get false the request is a POST with no body written.
                    request.Method = "POST";
                }
                request.Proxy = null;
                request.KeepAlive = true;
                try
                {
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Ssl3 | System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                }
                catch (Exception)
                {
                }
                try
                {
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                }
                catch
                {
                }

                httpwebrsponse = (HttpWebResponse)request.GetResponse();

                {
                    // The reader is used only to reach its BaseStream, which is the raw response
                    // stream, so the encoding has no effect on the bytes.
                    System.Text.Encoding objEncoding = System.Text.Encoding.GetEncoding("utf-8");
                    System.IO.StreamReader objStreamReader = new System.IO.StreamReader(httpwebrsponse.GetResponseStream(), objEncoding);
                    // 不关闭读取器也不终止连接，否则返回的流会被释放
                    result = objStreamReader.BaseStream;
                }
            }
            catch (WebException)
            {
                result = null;
            }
            catch (Exception)
            {
                result = null;
            }


            return result;
        }
        /// <summary>
        /// 用Http方式下载图片
        /// </summary>
        /// <param name="baseUri"></param>
        /// <returns></returns>
        public static Image DownPic(string baseUri)
        {

            System.IO.Stream imgstream;
            Image resultimg;
            // Apart from where DefaultConnectionLimit is set, GetImageStream behaves like
            // GetImageStreamWithTimeout and returns null on any request failure.
            imgstream = GetImageStream(baseUri);
            if (imgstream == null) { resultimg = null; }
            else
            {

                // The stream is left open, as Image.FromStream requires for the image's lifetime.
                // An invalid image throws to the caller.
                resultimg = Image.FromStream(imgstream);
            }
            return resultimg;

        }
        /// <summary>
        /// 下载图片返回流
        /// </summary>
        /// <param name="baseUri"></param>
        /// <param name="Get"></param>
        /// <returns></returns>
        public static System.IO.Stream GetImageStream(string baseUri, bool Get = true)
        {
            // Returns the open response stream or null. The caller must read and close it;
            // DownFile, DownPic and get_Image_List all rely on this.
            System.IO.Stream result = null;

            System.Net.HttpWebRequest request = null;
            try
            {
                if (baseUri.StartsWith("https", StringComparison.OrdinalIgnoreCase)) //是https类型的连接
                {
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                    request = System.Net.WebRequest.Create(baseUri) as System.Net.HttpWebRequest;
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                else
                {
                    request = System.Net.WebRequest.Create(baseUri) as System.Net.HttpWebRequest;
                }
                System.Net.ServicePointManager.DefaultConnectionLimit = int.MaxValue;//允许最大连接数，可修改（限制最大连接数）
                request.Timeout = 3 * 60000;
                request.ReadWriteTimeout = 3 * 60000;
                if (Get)
                {
                    request.Method = "GET"; //提交方式
                }
                else
                {
                    request.Method = "POST";
                }
                request.Proxy = null;
                request.KeepAlive = true;
                try
                {
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Ssl3 | System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                }catch(Exception ex) { string temp = ex.Message; }
                try
                {
                    System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);
                }
                catch
                {
                }
                HttpWebResponse httpwebrsponse = (HttpWebResponse)request.GetResponse();
                System.Text.Encoding objEncoding = System.Text.Encoding.GetEncoding("utf-8");
                // The reader is never closed, because closing it would also close the response
                // stream that is returned.
                System.IO.StreamReader objStreamReader = new System.IO.StreamReader(httpwebrsponse.GetResponseStream(), objEncoding);
                // 不关闭读取器也不终止连接，否则返回的流会被释放
                result = objStreamReader.BaseStream;
            }
            catch (System.Net.WebException)
            {
                result = null;
            }
            catch (Exception)
            {
                result = null;
            }


            return result;
        }
        /// <summary>
        /// 获取下载的图片列表
        /// </summary>
        /// <returns></returns>
        public static List<Dictionary<string, Image>> get_Image_List()
        {
            // Returns null when no host resolves or on an unexpected error, and otherwise a list
            // that may be empty.
            List<Dictionary<string, Image>> image_list = new List<Dictionary<string, Image>>();
            string baseUrl = get_FastUrl();
            try
            {
                if (baseUrl != "")
                {
                    // The list file is read from the resolved host. If the request fails, the
                    // error string is a single line, so the loop below does not run and the result
                    // is an empty list.
                    string res = HttpGet(baseUrl + "/sso_mh/server.txt");
                    string[] imgAry = res.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < imgAry.Length - 1; i += 2)
                    {
                        try
                        {
                            // A URL that cannot be opened gives a null stream, Image.FromStream
                            // then throws, and the empty catch skips that pair.
                            string imgUrl = imgAry[i + 1]; // 截取图片路径
                            System.IO.Stream stream = GetImageStream(imgUrl);
                            Image img = Image.FromStream(stream); // 从返回的流中获取图片
                            // Each image gets its own one-entry dictionary, so a name that repeats
                            // does not cause a duplicate-key error.
                            Dictionary<string, Image> image = new Dictionary<string, Image>();
                            image.Add(imgAry[i], img);
                            image_list.Add(image);
                        }
                        catch { }
                    }
                    // The list is passed through AppGlobals.RandomSortList before it is returned.
                    image_list = AppGlobals.RandomSortList<Dictionary<string, Image>>(image_list);
                    return image_list;

                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #region 证书验证
        /// <summary>
        /// 验证服务器证书
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        private static bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            // Accepts a certificate only when SslPolicyErrors is None. A name mismatch, an
            // unavailable certificate or a chain error makes the https request fail.
            bool result;
            result = errors == System.Net.Security.SslPolicyErrors.None;
            return result;
        }
        #endregion
        /// <summary>
        /// 获取新版本信息
        /// </summary>
        /// <param name="AppName"></param>
        /// <param name="UpUrl"></param>
        /// <returns></returns>
        public static String GetWebAppVersion(String AppName,ref string UpUrl)
        {
            // Returns "" when no line matches. UpdateUriAddress needs host resolution, so this
            // call can block for several seconds first.
            string result = "";
                string res = HttpGet(UpdateUriAddress);
              
                // Fewer than two non-empty lines, which includes the single-line error string from
                // HttpGet, returns "" at once.
                string[] versionLines = res.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (versionLines.Length < 2)
                {
                    return result;
                }
                for (int i = 0; i < versionLines.Length; i++)
                {
                    String ss =versionLines[i].Trim();
                    // The match is a case-sensitive prefix of AppName followed by "&". The first
                    // matching line with enough fields wins.
                    if (!ss.StartsWith(AppName + "&"))
                    {
                        continue;
                    }
                    // Fields are split on "&" and empty ones dropped. Example:
                    // "Game&2.0.1&/pkg/game.zip" returns "2.0.1" and sets UpUrl to
                    // "/pkg/game.zip". A URL containing "&" would be cut at that character.
                    String[] info = ss.Split("&".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if(info.Length > 2)
                    {
                        // UpUrl is only overwritten when the caller passed a non-null value in. A
                        // null argument stays null.
                        if (UpUrl!=null)
                        {
                            UpUrl= info[2];
                        }
                        result = info[1];
                        return result;
                    }
                }
         
            return result;
        }
        /// <summary>
        /// 本机局域网IPv4地址
        /// </summary>
		public static List<String> LocalIpS
        {
            get
            {
                // A new list is built on each read, from a DNS lookup of the local host name.
                // Lookup errors reach the caller.
                List<string> localIps = new List<string>();
                String hostName = string.Empty;
                foreach (IPAddress _ipAddress in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                {
                    // "InterNetwork" is the name of the IPv4 address family, so IPv6 addresses are
                    // left out.
                    if(_ipAddress.AddressFamily.ToString() == "InterNetwork")
                    {
                        localIps.Add(_ipAddress.ToString());
                    }
                }
                // With no IPv4 address, loopback is returned, so the list is never empty.
                if (localIps.Count < 1) localIps.Add("127.0.0.1");
                return localIps;
            }
        }
        /// <summary>
        /// 调用浏览器打开网址
        /// </summary>
        /// <param name="Url"></param>
		public  static void Navcatige(string Url)
        {
            // The URL is given to Process.Start, and the shell opens it with the handler
            // registered for its scheme.
            System.Diagnostics.Process.Start(Url);
        }
        #region 检测端口

        // 获取活动的 TCP 监听器
        /// <summary>
        /// 当前使用的使用监听器端口
        /// </summary>
        /// <returns></returns>
        public static List<int> GetTcpListenersPortIsUsed()
        {
            // The snapshot shows listeners on all local addresses. Each port is added once, even
            // when several addresses listen on it.
            System.Net.NetworkInformation.IPGlobalProperties iPGlobalProperties = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties();

            System.Net.IPEndPoint[] endPoints = iPGlobalProperties.GetActiveTcpListeners();
            List<int> portList = new List<int>();
            foreach (System.Net.IPEndPoint endPoint in endPoints)
            {
                if (!portList.Contains(endPoint.Port)) portList.Add(endPoint.Port);
            }
            return portList;
        }

        // 获取活动的 TCP 连接
        /// <summary>
        /// 当前使用的使用连接端口
        /// </summary>
        /// <returns></returns>
        public static List<int> GetTcpConnectPortIsUsed()
        {
            System.Net.NetworkInformation.IPGlobalProperties iPGlobalProperties = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties();

            // Only the local side of each active connection is recorded. Duplicates are removed
            // within this list.
            System.Net.NetworkInformation.TcpConnectionInformation[] tcpConnections = iPGlobalProperties.GetActiveTcpConnections();
            List<int> portList = new List<int>();
            foreach (System.Net.NetworkInformation.TcpConnectionInformation tcpConnection in tcpConnections)
            {
                if (!portList.Contains(tcpConnection.LocalEndPoint.Port)) portList.Add(tcpConnection.LocalEndPoint.Port);
            }
            return portList;
        }

        // 获取活动的 UDP 侦听器
        /// <summary>
        /// 当前使用的使用 UDP 监听器 端口
        /// </summary>
        /// <returns></returns>
        public static List<int> GetUdpPortIsUsed()
        {
            System.Net.NetworkInformation.IPGlobalProperties iPGlobalProperties = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties();

            // Duplicates are removed within this list, as in the TCP listener method.
            System.Net.IPEndPoint[] endPoints = iPGlobalProperties.GetActiveUdpListeners();
            List<int> portList = new List<int>();
            foreach (System.Net.IPEndPoint endPoint in endPoints)
            {
                if (!portList.Contains(endPoint.Port)) portList.Add(endPoint.Port);
            }
            return portList;
        }

        // 获取活动的 TCP 和 UDP 连接数
        /// <summary>
        /// 已使用端口
        /// </summary>
        /// <returns></returns>
        public static List<int> GetAllPortIsUsed()
        {
            System.Net.NetworkInformation.IPGlobalProperties iPGlobalProperties = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties();
            System.Net.IPEndPoint[] tcpendPoints = iPGlobalProperties.GetActiveTcpListeners();
            System.Net.IPEndPoint[] udpendPoints = iPGlobalProperties.GetActiveUdpListeners();
            System.Net.NetworkInformation.TcpConnectionInformation[] tcpConnections = iPGlobalProperties.GetActiveTcpConnections();
            // The three lists are concatenated without removing duplicates across them. A port
            // that both listens and appears as a connection's local port shows up twice.
            List<int> portList = GetTcpConnectPortIsUsed();
            portList.AddRange(GetTcpListenersPortIsUsed());
            portList.AddRange(GetUdpPortIsUsed());
            return portList;
        }

        /// <summary>
        /// 已使用的端口
        /// </summary>
        /// <returns></returns>
        public static List<int> PortAllIsUsed()
        {
            System.Net.NetworkInformation.IPGlobalProperties iPGlobalProperties = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties();
            System.Net.IPEndPoint[] tcpendPoints = iPGlobalProperties.GetActiveTcpListeners();
            System.Net.IPEndPoint[] udpendPoints = iPGlobalProperties.GetActiveUdpListeners();
            System.Net.NetworkInformation.TcpConnectionInformation[] tcpConnections = iPGlobalProperties.GetActiveTcpConnections();
            // No deduplication is done at all, so a port appears once for each listener or
            // connection that uses it.
            List<int> portList = new List<int>();

            foreach (System.Net.IPEndPoint endPoint in tcpendPoints)
            {
                portList.Add(endPoint.Port);
            }

            foreach (System.Net.IPEndPoint endPoint in udpendPoints)
            {
                portList.Add(endPoint.Port);
            }

            foreach (System.Net.NetworkInformation.TcpConnectionInformation tcpConnection in tcpConnections)
            {
                portList.Add(tcpConnection.LocalEndPoint.Port);
            }
            return portList;
        }
        #endregion
    }
}
