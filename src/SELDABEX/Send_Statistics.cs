/*
 * Builds a usage-statistics record from the cached user session and application globals, adds
 * machine and network details, and posts it as escaped JSON to a web endpoint. The first SendData
 * either builds the record inline or hands the inputs to SendTask.Run on a new thread. Both paths
 * then call the model overload, which serializes, escapes through GetUnicode and posts, logging
 * any failure.
 */
using System;
using System.Threading;
using System.Web.Script.Serialization;
using CacheCore;
using PageScraping;

namespace SELDABEX
{
	public class Send_Statistics
	{
		/// <summary>
		/// With useThread false the caller waits through the network post; otherwise this returns
		/// at once.
		/// </summary>
		public static void SendData(string scription, StatisticsType tp, int Product_ID = -1, int aTotal = 0, bool useThread = true)
		{
			Send_Statistics.SendTask task = new Send_Statistics.SendTask();
			task.Total = aTotal;
			task.ApplicationId = Product_ID;
			task.Description = scription;
			task.Type = tp;
			if (!useThread)
			{
				StatisticsModel nr = new StatisticsModel();
				nr.Atotal = task.Total;
				nr.UserId = (string)DataCache.UserName;
				nr.UserName = DataCache.UserKey;
				nr.UserLevel = DataCache.LoadStatus;
				nr.StartAppDate = AppGlobals.StartTime;
				nr.ApplictionId = task.ApplicationId;
				nr.De_scription = string.Concat(new object[]
				{
					"速刷器_本地批量下单_",
					AppGlobals.VerSion,
					"_",
					task.Description
				});
				nr.Type = task.Type;
				Send_Statistics.SendData(nr);
			}
			else
			{
				// A new Thread is a foreground thread by default, so a pending upload keeps the
				// process alive until it ends.
				Thread thread = new Thread(new ThreadStart(task.Run));
				thread.Start();
			}
		}

		public static void SendData(StatisticsModel nr)
		{
			string url = "";
			string s = "";
			// num marks the stage reached (1 after machine identifiers, 2 after filling the model,
			// 3 before posting) so the error log shows where it failed.
			int num = 0;
			try
			{
				ScrapeRecord record = PageParser.GetRecord();
				string computerId = Computera.ComputerId;
				string internalIp = Computera.IpAddress;
				num = 1;
				JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
				nr.InternalIp = internalIp;
				nr.InternetIp = record.Primary;
				nr.Identification = computerId;
				nr.De_scription = nr.De_scription + StringResources.ResourceStrings.GetString(3876) + record.Secondary;
				nr.StartAppDate = AppGlobals.StartTime;
				nr.OperationDate = DateTime.Now;
				nr.AgentCode = DataCache.LoadConfigText();
				num = 2;
				s = javaScriptSerializer.Serialize(nr).Replace(StringResources.ResourceStrings.GetString(670), "_");
				s = Send_Statistics.GetUnicode(s);
				num = 3;
				url = NetHelper.get_FastUrl(10) + StringResources.ResourceStrings.GetString(3888);
				NetHelper.HttpPost(url, "data=" + s);
			}
			catch (Exception ex)
			{
				// Exceptions stop here, so callers never see upload failures.
				AppGlobals.AppendAppLog(string.Concat(new object[]
				{
					"上传统计_错误:",
					string.Format("{0}?position={2}", url, s, num),
					ex.Message
				}), true);
			}
		}

		protected static string GetUnicode(string text)
		{
			string escaped = "";
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] > ' ' && text[i] < '\u007f')
				{
					escaped += text[i].ToString();
				}
				else
				{
					escaped += string.Format("\\u{0:x4}", (int)text[i]);
				}
			}
			return escaped;
		}

		private sealed class SendTask
		{
			/// <summary>
			/// Builds the same record as the synchronous branch, from the fields set before the
			/// thread started.
			/// </summary>
			internal void Run()
			{
				StatisticsModel statisticsModel = new StatisticsModel();
				statisticsModel.Atotal = this.Total;
				statisticsModel.UserId = (string)DataCache.UserName;
				statisticsModel.UserName = DataCache.UserKey;
				statisticsModel.UserLevel = DataCache.LoadStatus;
				statisticsModel.StartAppDate = AppGlobals.StartTime;
				statisticsModel.ApplictionId = this.ApplicationId;
				statisticsModel.De_scription = string.Concat(new object[]
				{
					"速刷器_本地批量下单_",
					AppGlobals.VerSion,
					"_",
					this.Description
				});
				statisticsModel.Type = this.Type;
				Send_Statistics.SendData(statisticsModel);
			}

			public int Total;

			public int ApplicationId;

			public string Description;

			public StatisticsType Type;
		}
	}
}
