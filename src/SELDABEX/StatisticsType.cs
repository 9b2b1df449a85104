/*
 * Statistic event kinds; members without an explicit value take 0 through 6.
 */
namespace SELDABEX
{
	public enum StatisticsType
	{
		OpenApply,
		Login,
		Logout,
		CloseApply,
		Error,
		RemoteOpen,
		OverflowDay,
		/// <summary>
		/// Later members have explicit values 100, 200 and 900.
		/// </summary>
		install = 100,
		Uninstall = 200,
		unkown = 900
	}
}
