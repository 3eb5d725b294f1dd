// Written for the build: the licence server settings that the agent (QlmAgent.GetScheduledTasksMgr)
// hands to the scheduled tasks manager, a piece of ScheduledTasksMgr.
namespace QlmUIUtils
{
	public partial class ScheduledTasksMgr
	{
		public static string ServerUrl { get; set; }
		public static string ServerName { get; set; }
		public static string DatabaseName { get; set; }
		public static string LoginName { get; set; }
		public static int ServerPort { get; set; }
		public static bool UseSsl { get; set; }
		public static int CommandTimeout { get; set; }
	}
}
