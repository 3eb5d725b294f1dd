// Written for the build: members that ScheduledTasksMgr reads from a task and its logger and that
// ScheduledTask and ScheduledTaskLogger do not hold (pieces of both classes).
namespace QlmUIUtils
{
	public partial class ScheduledTask
	{
		// a hidden task runs without its missed runs being logged
		public bool IsHidden { get; set; }

		// a task reaches its licence server through its profile: moving it to another server names that profile
		public static void SetLicenseServer(ScheduledTask st, string licenseServer)
		{
			st.WebServiceProfile = licenseServer;
		}
	}

	public partial class ScheduledTaskLogger
	{
		// the form of the dates in the task logs (invariant, sortable, to the second)
		public const string DefaultFormatDate = "yyyy-MM-dd HH:mm:ss";
	}
}
