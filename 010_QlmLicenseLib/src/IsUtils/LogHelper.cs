// Written for the build (missing from the first commit): the log helper that WorkingSetMgr writes its
// failures with; "Write2Win" writes to the Windows event log through IsApp, as the other IsUtils classes do.
namespace IsUtils.Log
{
    public static class LogHelper
    {
        public static void Write2Win(string message, int eventID, string tag)
        {
            IsApp.WriteInformation(message, eventID, tag);
        }
    }
}
