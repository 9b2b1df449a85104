/*
 * Keeps a small settings store as an XML document held in memory and saved to one file under the
 * application's base directory, encrypted through ClsSecurity when written. The constructor loads
 * the file, renames the tags of the older format and wraps the content in the root element, then
 * starts a file watcher that raises evDbChange on every second change notice. Reads go through
 * GetNode, which looks only at direct children of the root element. Writes go through SaveNode,
 * which edits the node and calls Save; Save writes the file only when the XML differs from the
 * last loaded or saved text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;


namespace SELDABEX
{
    public class ClsIIS7Data
    {
        /// <summary>
        /// Shared instance built when the type is first used, so the file is read and the watcher
        /// started at that point.
        /// </summary>
        public static ClsIIS7Data DB = new ClsIIS7Data();

        #region 属性声明

        /// <summary>
        /// 数据库是否加密
        /// </summary>
        protected bool isEncrypt = true;

        /// <summary>
        /// Any "#" in the resulting path is turned into "/"; Save applies the same replacement to
        /// the full file name.
        /// </summary>
        private string DbPath = (AppDomain.CurrentDomain.BaseDirectory + @"\iis7\UploadIIS7Site\GetIIS7Site\").Replace("#", @"/");

        private string DbSuffix = "IIS7Data.xml";
        /// <summary>
        /// 数据库全路径
        /// </summary>
        protected string DbFullName = "*.xml";
        /// <summary>
        /// 数据库访问密码
        /// </summary>
        protected string Pwd = "";
        /// <summary>
        /// 加解密向量
        /// </summary>
        protected string pwdIv = "";
        /// <summary>
        /// 数据库主节点名称
        /// </summary>
        protected string RootName = "mydoc";
        /// <summary>
        /// 是否在属性赋值期上
        /// </summary>
        private bool IsAssign = false;
        /// <summary>
        /// 数据库的编码，常见gb2312和utf-8两种
        /// </summary>
        protected Encoding mEncoding = Encoding.GetEncoding("utf-8");
        protected XmlDocument xml = new XmlDocument();
        /// <summary>
        /// Static, so every instance compares against the same last loaded or saved XML text in
        /// Save, not only its own.
        /// </summary>
        private static string sSourcedoc = "";

        #endregion

        #region 数据库内存更新相关属性方法

        private System.IO.FileSystemWatcher fsw = new System.IO.FileSystemWatcher();
        public event EventHandler evDbChange;
        private int iEvent = 0;
        private readonly object syncObject = new object();
        private string FtpHost = "FtpHost";
        private string FtpSetting = "FtpSetting";
        private string USER_data = "USER_data";
        private string FtpSD = "FtpSD";
        private string FtpTask = "FtpTask";

        /// <summary>
        /// Changed can fire more than once for a single write, so iEvent flips between 0 and 1 and
        /// evDbChange is raised only when it becomes 1. For example, two notices in a row go 0→1
        /// (raise) and 1→0 (skip).
        /// </summary>
        private void SoueceChange(object obj, System.IO.FileSystemEventArgs arg)
        {
            if (evDbChange == null)
                return;
            iEvent = 1 - iEvent;
            if (iEvent == 1)
            {
                evDbChange(obj, arg);
            }

        }


        #endregion

        //构造函数的使用要谨慎！在不需要的时候不
        //要打开文件，操作数据库比较慢
        public ClsIIS7Data()
        {
            string ss;
            bool bConvert;
            Pwd = "YOUR_DB_PASSWORD";
            pwdIv = "YOUR_DB_IV";
            DbFullName = DbPath + DbSuffix;
            ss = "";
            bConvert = false;
            if (File.Exists(DbPath + DbSuffix))
            {
                ss = File.ReadAllText(DbPath + DbSuffix, mEncoding).Trim();
            }
            // Content that has the older tag names is plain text: its two tags are renamed to the
            // current node names, it is wrapped in the root element and marked for saving in the
            // new form.
            if (ss.Contains("<LegacyFtpHost>"))
            {
                ss = ss.Replace("<LegacyFtpHost>", "<" + FtpHost + ">").Replace("</LegacyFtpHost>", "</" + FtpHost + ">");
                ss = ss.Replace("<LegacyFtpSetting>", "<" + FtpSetting + ">").Replace("</LegacyFtpSetting>", "</" + FtpSetting + ">");
                ss = "<" + RootName + ">" + ss + "</" + RootName + ">";
                bConvert = true;
            }
            else
            {
                // Text longer than 10 characters without the FtpHost tag is taken as encrypted and
                // decoded; shorter text is kept as it is.
                if (ss.Length > 10 && ss.Contains("<" + FtpHost + ">") == false)
                    ss = ClsSecurity.DeCode(ss, Pwd, pwdIv);
                if (ss.Length > 10 && ss.Contains("<" + FtpHost + ">"))
                    IsAssign = false;
            }
            try
            {
                // Content without the root tag, including the empty string from a missing file, is
                // wrapped so LoadXml gets a single root element. If parsing still fails the
                // exception is swallowed and xml keeps its earlier state.
                if (ss.Contains("<" + RootName + ">") == false)
                    ss = "<" + RootName + ">" + ss + "</" + RootName + ">";
                xml.LoadXml(ss);
                // Records the loaded text so a later Save does not write it back unchanged.
                sSourcedoc = xml.OuterXml;
            }
            catch (Exception)
            {
            }
            // Save writes only if the XML differs from sSourcedoc or the file is missing, so these
            // calls may write nothing.
            if (bConvert)
                Save();
            else if (isEncrypt == true && IsAssign == false)
                Save();
            // A missing file gets created here; with empty content it holds only the encrypted
            // empty root element.
            if (!File.Exists(DbPath + DbSuffix))
                Save();
            //以下是监视文件是否改变
            try
            {
                fsw.Path = DbPath;
                fsw.Filter = DbSuffix;
                fsw.EnableRaisingEvents = true;
                fsw.NotifyFilter = NotifyFilters.LastWrite;
                fsw.IncludeSubdirectories = false;
                //因为可能触发该事件多次，所以要特殊处理
                fsw.Changed += new FileSystemEventHandler(SoueceChange);
            }
            catch (Exception ex)
            {
                // A failure to set up the watcher is logged and construction goes on without
                // change notices.
                AppGlobals.AppendAppLog("ClsIIS7Data：" + ex.Message, true);

            }
        }

        /// <summary>
        /// Unlike the constructor, always decodes the file text and does no tag conversion; any
        /// read, decode or parse error leaves xml as it was.
        /// </summary>
        protected virtual void LoadDb()
        {
            try
            {
                string ss = File.ReadAllText(DbFullName, mEncoding);
                ss = ClsSecurity.DeCode(ss, Pwd, pwdIv);
                xml.LoadXml(ss);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Replaces the whole document with an empty root element.
        /// </summary>
        protected void LoadRoot()
        {
            string sRoot;
            sRoot = "<" + RootName + "></" + RootName + ">";
            xml.LoadXml(sRoot);
        }
        /// <summary>
        /// 通过一个正确的节点名称获取节点的内容，如果节点不存在，则返回一个空字符串
        /// 节点名称可以是<xxxxx>中的xxxxx
        /// </summary>
        /// <param name="NodeName"></param>
        /// <returns></returns>
        public string GetNodeString(string NodeName)
        {
            XmlNode Node;
            string sResult;
            Node = GetNode(NodeName, RootName);
            if (Node == null)
                sResult = "";
            else
                sResult = Node.InnerText;
            return sResult;

        }
        public XmlNode GetNode(string NodeName)
        {
            XmlNode Node;
            Node = GetNode(NodeName, RootName);
            return Node;
        }
        /// <summary>
        /// 查找指定父节点下的子节点
        /// </summary>
        /// <param name="NodeName">要查找节点的名称</param>
        /// <param name="parentName">指定父节点的名称</param>
        /// <returns></returns>
        public XmlNode GetNode(string NodeName, string parentName)
        {
            XmlNode result;
            IEnumerator ienum;
            IEnumerator eenum;
            XmlNode cNode;
            XmlNode eNode;
            bool find = false;



            cNode = null;
            eNode = null;
            ienum = xml.ChildNodes.GetEnumerator();
            while (ienum.MoveNext())
            {
                cNode = (XmlNode)ienum.Current;
                if (cNode.Name == parentName)
                {
                    find = true;
                    break;
                }
            }
            if (find == false)
            {
                result = null;
                return result;
            }
            find = false;
            eenum = cNode.ChildNodes.GetEnumerator();
            while (eenum.MoveNext())
            {
                eNode = (XmlNode)eenum.Current;
                if (eNode.Name == NodeName)
                {
                    find = true;
                    break;
                }
            }
            if (find == false)
            {
                result = null;
                return result;
            }
            result = eNode;
            return result;

        }

        /// <summary>
        /// 使用正确的节点名称保存节点信息
        /// 节点名称可以是<xxxxx>中的xxxxx
        /// </summary>
        /// <param name="parentName"></param>
        /// <param name="NodeName"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public bool SetNode(string NodeName, string parentName, string Value)
        {
            IEnumerator ienum;
            XmlNode eNode;
            bool result;

            ienum = xml.SelectNodes("/*/*").GetEnumerator();
            while (ienum.MoveNext())
            {
                eNode = (XmlNode)ienum.Current;
                if ((eNode.Name == NodeName) && (eNode.ParentNode.Name == parentName))
                {
                    eNode.InnerText = Value;
                    result = true;
                    return result;
                }
            }
            result = false;
            return result;

        }
        /// <summary>
        /// 返回一个通过指定字符分割的字串数组
        /// </summary>
        /// <param name="NodeName">节点名称</param>
        /// <param name="splitChar">分割字符</param>
        /// <returns></returns>
        public List<string> GetList(string NodeName, string splitChar = "\r")
        {
            var strNode = GetNodeString(NodeName).Split(splitChar.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            var list = new List<string>();
            list.AddRange(strNode);
            return list;
        }
        /// <summary>
        /// 保存数据库中一个节点的值
        /// </summary>
        /// <param name="nodeName">节点名称</param>
        /// <param name="Innertext">保存文本</param>
        /// <param name="AutoAdd">找不到节点是否自动增加</param>
        /// <returns></returns>
        public bool SaveNode(string nodeName, string Innertext, bool AutoAdd = true)
        {
            XmlNode Node;

            bool result;
            if (xml.ChildNodes.Count < 1)
                LoadRoot();
            Node = GetNode(nodeName, RootName);
            if ((Node == null) & AutoAdd == true)
            {
                Node = xml.CreateElement(nodeName);
                xml.ChildNodes[0].AppendChild(Node);
            }
            result = false;
            if ((Node == null) & (!AutoAdd))
            {
                return result;
            }
            Node.InnerText = Innertext;
            Save();
            result = true;
            return result;

        }
        /// <summary>
        /// 返回整个数据库内容
        /// </summary>
        /// <returns></returns>
        public string Toxml()
        {
            string result;
            result = xml.OuterXml;
            return result;
        }
        /// <summary>
        /// The lock keeps concurrent saves from writing the file together. When nothing changed
        /// since the last load or save and the file exists, it returns without writing. Write
        /// errors are swallowed and sSourcedoc is then left as it was, so the next Save tries
        /// again.
        /// </summary>
        public void Save()
        {
            string dbFile;
            dbFile = (DbPath + DbSuffix).Replace("#", @"/");
            lock (syncObject)
            {
                string ss;
                bool writeit = true;
                ss = xml.OuterXml;
                if (sSourcedoc == xml.OuterXml && File.Exists(dbFile))
                {
                    writeit = false;
                }
                if (writeit == false)
                    return;
                if (isEncrypt == true)
                    ss = ClsSecurity.Encode(ss, Pwd, pwdIv);
                if (!Directory.Exists(DbPath))
                {
                    Directory.CreateDirectory(DbPath);
                }

                try
                {
                    File.WriteAllText(dbFile, ss, mEncoding);
                    sSourcedoc = xml.OuterXml;
                }
                catch
                {
                }

            }
        }

        /// <summary>
        /// 获取公网FTP的用户
        /// </summary>
        /// <returns></returns>
        public string GetFtpHost()
        {
            string result;
            result = GetNodeString(FtpHost);
            return result;
        }
        /// <summary>
        /// 获取FTP任务
        /// </summary>
        /// <returns></returns>
        public string GetFtptask()
        {
            string result;
            result = GetNodeString(FtpTask);
            return result;
        }
        /// <summary>
        /// Splits on either "\r" or "\n", so text saved with the default "\r" joiner or with "\r\n"
        /// line breaks comes back as the same entries.
        /// </summary>
        public List<string> GetFtpHostList()
        {
            return this.GetList(FtpHost, "\r\n");
        }
        public bool SaveFtpHost(string Ftptxt)
        {
            bool result;
            result = SaveNode(FtpHost, Ftptxt);
            return result;
        }

        /// <summary>
        /// Writes the FtpTask node, which GetFtptask reads.
        /// </summary>
        public bool Ftptask(string Ftptxt)
        {
            bool result;
            result = SaveNode(FtpTask, Ftptxt);
            return result;
        }
        /// <summary>
        /// 获取USER_data用户
        /// </summary>
        /// <returns></returns>
        public string GetUSER_data()
        {
            string result;
            result = GetNodeString(USER_data);
            return result;
        }
        /// <summary>
        /// 设置USER_data用户
        /// </summary>
        /// <returns></returns>
        public bool SaveUSER_data(string Ftptx)
        {
            bool result;
            result = SaveNode(USER_data, Ftptx);
            return result;
        }
        /// <summary>
        /// 设置公网FTP的用户
        /// </summary>
        /// <param name="ftps">用户类的对象</param>
        /// <returns>操作是否成功</returns>
        public bool SaveFtpHost(List<string> ftps, string splitChar = "\r")
        {
            return this.SaveNode(FtpHost, string.Join(splitChar, ftps.ToArray()));
        }
        /// <summary>
        /// 获取公网FTP的设置参数
        /// </summary>
        /// <returns>公网FTP的设置参数</returns>
        public string GetFtpSetting()
        {
            return GetNodeString(FtpSetting);
        }
        public bool SaveFtpSetting(string Ftpsettingtxt)
        {
            bool result;
            result = SaveNode(FtpSetting, Ftpsettingtxt);
            return result;
        }
        public bool SaveFtpSetting(List<string> ftps, string splitChar = "\r")
        {
            return this.SaveNode(FtpSetting, string.Join(splitChar, ftps.ToArray()));
        }
        /// <summary>
        /// 获取FtpSD节点的内容
        /// </summary>
        /// <returns>FtpSD节点的内容</returns>
        public string GetFtpTask()
        {
            return GetNodeString(FtpSD);
        }
        public bool SaveFtpTask(string Ftptxt)
        {
            bool result;
            result = SaveNode(FtpSD, Ftptxt);
            return result;
        }



        /// <summary>
        /// Each character of SplitChar is a separator and empty entries are dropped, so ",a,,b"
        /// gives "a" and "b".
        /// </summary>
        public string[] GetArray(string txt, string SplitChar = ",")
        {


            string[] sTemp = txt.Split(SplitChar.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            return sTemp;
        }
    }

}
