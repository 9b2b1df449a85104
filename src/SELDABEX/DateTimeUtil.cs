/*
 * Converts between DateTime values and numeric offsets in milliseconds or seconds from a fixed
 * reference instant, with string and long overloads.
 */
using System;

namespace SELDABEX
{
	public class DateTimeUtil
	{
		/// <summary>
		/// The reference instant is eight hours after midnight on 1 January 1970, with unspecified
		/// kind, so every offset is measured from 08:00.
		/// </summary>
		private static DateTime unixEpoch = new DateTime(1970, 1, 1, 8, 0, 0);

		public static string GetTimeStamp(DateTime dateTime)
		{
			return GetTimeStampInt64(dateTime).ToString();
		}

		public static long GetTimeStampInt64()
		{
			return GetTimeStampInt64(DateTime.Now);
		}

		public static long GetTimeStampInt64(DateTime dateTime)
		{
			TimeSpan span = dateTime.Subtract(unixEpoch);
			return Convert.ToInt64(span.TotalMilliseconds);
		}

		public static long GetTimeStampInt32()
		{
			return GetTimeStampInt32(DateTime.Now);
		}

		public static long GetTimeStampInt32(DateTime dateTime)
		{
			TimeSpan span = dateTime.Subtract(unixEpoch);
			return Convert.ToInt64(span.TotalSeconds);
		}

		public static DateTime TimeStampToDateTime(string timeStamp)
		{
			return unixEpoch.AddMilliseconds(Convert.ToInt64(timeStamp));
		}

		public static DateTime TimeStampToDateTime(long timeStamp)
		{
			// Zero or negative stamps map to DateTime.MinValue; the string overload has no such
			// check.
			if (timeStamp > 0L)
			{
				return unixEpoch.AddMilliseconds(timeStamp);
			}
			return DateTime.MinValue;
		}
	}
}
