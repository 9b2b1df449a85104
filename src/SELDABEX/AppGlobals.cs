using SELDABEX;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace SELDABEX
{
	public static partial class AppGlobals
	{
		public static int Product_ID = 0;

		public static string NameSpace = "hyper_V_Vm_Station_Batch_Manager";

		public static string AppExeName = "zenmezo Hyper_V_Vm_Station_Batch_Manager";

		public static string AppStartMenuRoot = "hyper_V_Vm_Station_Batch_Manager";

		public static List<Thread> Threads = new List<Thread>();

		public static bool IsForbidAddLog = false;

		private static object logLock = new object();

		public static DateTime _startTime;

		private static DateTime systemStartTime;

		public static bool isExit = false;

		private static string appDisplayName = "";

		public static string AppName
		{
			get
			{
				return Application.ProductName;
			}
		}

		public static string VerSion
		{
			get
			{
				return Application.ProductVersion;
			}
		}

		public static string AppPath
		{
			get
			{
				return Application.StartupPath;
			}
		}

		public static string AppFullName
		{
			get
			{
				return Application.ExecutablePath.Replace(".exe", ".exe");
			}
		}

		public static string AppAutoRunName
		{
			get
			{
				return "HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Windows\\CurrentVersion\\Run\\" + AppName;
			}
		}

		[DllImport("shell32.dll", EntryPoint = "SHOpenFolderAndSelectItems", ExactSpelling = true)]
		private static extern int SHOpenFolderAndSelectItems(IntPtr pidlFolder, uint cidl, IntPtr apidl, uint dwFlags);

		[DllImport("shell32.dll", EntryPoint = "ILCreateFromPathW", ExactSpelling = true, CharSet = CharSet.Unicode)]
		private static extern IntPtr ILCreateFromPathW(string pszPath);

		[DllImport("shell32.dll", EntryPoint = "ILFree", ExactSpelling = true)]
		private static extern void ILFree(IntPtr pidl);

		public static void AppendAppLog(string txt, bool Addtime = true)
		{
			if (Addtime)
			{
				DateTime now = DateTime.Now;
				txt = now.ToString() + " " + txt;
			}
			AppendFile("WebSite.log", "\n" + txt, null);
		}

		public static void AddLog(string logtxt, bool AddTime = false)
		{
			if (!IsForbidAddLog)
			{
				lock (logLock)
				{
					if (AddTime)
					{
						DateTime now = DateTime.Now;
						logtxt = now.ToString("yyyy.MM.dd HH:mm:ss") + " " + logtxt;
					}
					logtxt += "\r\n";
					try
					{
						File.AppendAllText(LogFilePath, logtxt, Encoding.UTF8);
					}
					catch
					{
					}
				}
			}
		}

		public static string LoadLog(DateTime Tm)
		{
			string logFullName = GetRunLogFullName(Tm);
			return GetFile(logFullName, Encoding.UTF8);
		}

		public static string LogFilePath
		{
			get
			{
				string runLog = null;
				if (Application.ProductName.Contains("zenmezo"))
				{
					runLog = Application.StartupPath + "\\zenmezo.net hyper_V_Vm_Station_Batch_Manager_" + DateTime.Now.ToString("yyyyMMddHH") + ".log";
				}
				else
				{
					runLog = LogRoot + "\\stm32_log_" + DateTime.Now.ToString("yyyyMMddHH") + ".log";
				}
				return runLog;
			}
		}

		public static string GetRunLog(DateTime tm)
		{
			string runLog = GetRunLogFullName(tm);
			string result;
			if (!File.Exists(runLog))
			{
				result = "";
			}
			else
			{
				result = GetFile(runLog, null);
			}
			return result;
		}

		public static string GetRunLogFullName(DateTime tm)
		{
			string runLog = (Application.ProductName.Contains("zenmezo") ? Application.StartupPath + "\\zenmezo.net hyper_V_Vm_Station_Batch_Manager_" : LogRoot + "\\stm32_log_") + tm.ToString("yyyyMMddHH") + ".log";
			return runLog;
		}

		public static string LogRoot
		{
			get
			{
				string text = Application.StartupPath + "\\logs\\";
				if (!Directory.Exists(text))
				{
					Directory.CreateDirectory(text);
				}
				return text;
			}
		}

		public static DateTime StartTime
		{
			get;
			set;
		}

		public static DateTime SystemStartTime
		{
			get
			{
				DateTime dateTime;
				if (systemStartTime == default(DateTime))
				{
					DateTime now = DateTime.Now;
					dateTime = now.AddMilliseconds(-(uint)Environment.TickCount);
					systemStartTime = dateTime;
				}
				dateTime = systemStartTime;
				return dateTime;
			}
		}

		public static double EclapseMilliseconds
		{
			get
			{
				DateTime now = DateTime.Now;
				TimeSpan timeSpan = now - StartTime;
				return timeSpan.TotalMilliseconds;
			}
		}

		public static Image GetResourceImage(string MainDirectory, string SourceName)
		{
			Image result;
			try
			{
				System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(MainDirectory, Assembly.GetExecutingAssembly());
				result = resourceManager.GetObject(SourceName) as Image;
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}

		public static Image GetResourceImage(string SourceName)
		{
			Image result;
			try
			{
				System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
				System.IO.Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(SourceName);
				if (manifestResourceStream == null)
				{
					result = null;
				}
				else
				{
					result = Image.FromStream(manifestResourceStream);
				}
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}

		public static byte[] GetResourceB(string SourceName)
		{
			byte[] result;
			try
			{
				Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(SourceName);
				try
				{
					if (manifestResourceStream != null)
					{
						byte[] array = new byte[manifestResourceStream.Length];
						manifestResourceStream.Read(array, 0, array.Length);
						result = array;
					}
					else
					{
						result = null;
					}
				}
				finally
				{
					if (manifestResourceStream != null)
					{
						manifestResourceStream.Dispose();
					}
				}
			}
			catch
			{
				result = null;
			}
			return result;
		}

		public static byte[] GetResource(string SourceName, string ParentDirtory = "lib")
		{
			byte[] result;
			try
			{
				string name = NameSpace + "." + SourceName;
				if (ParentDirtory != "")
				{
					name = string.Concat(new string[]
					{
						NameSpace,
						".",
						ParentDirtory,
						".",
						SourceName
					});
				}
				System.IO.Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
				try
				{
					if (manifestResourceStream != null)
					{
						byte[] array = new byte[manifestResourceStream.Length];
						manifestResourceStream.Read(array, 0, array.Length);
						result = array;
					}
					else
					{
						result = null;
					}
				}
				finally
				{
					if (manifestResourceStream != null)
					{
						manifestResourceStream.Dispose();
					}
				}
			}
			catch
			{
				result = null;
			}
			return result;
		}
	}
}
