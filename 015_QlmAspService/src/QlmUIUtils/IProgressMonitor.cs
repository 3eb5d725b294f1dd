// Written for the build: the progress monitor that a window hands to ScheduledTasksMgr; the manager
// only keeps it, and calls none of its members.
namespace QlmUIUtils
{
	public interface IProgressMonitor
	{
	}
}
