// Written for the agent's tests: what they repeated, kept once: the process-wide event log (IsUtils.IsApp.m_evtLog, as
// the agent's Program.cs sets it up) and user folder set for a test and given back after it.
using System;

namespace Qlm.Tests.Server
{
    internal sealed class KeptEventLog : IDisposable
    {
        private readonly global::IsEventLog log = IsUtils.IsApp.m_evtLog;
        private readonly string userDir = IsUtils.IsApp.UserDir;

        /// <summary>Sets the agent's event log at the path (writing to the file where toFile is set).</summary>
        public KeptEventLog(string path, bool toFile = false)
        {
            IsUtils.IsApp.m_evtLog = new global::IsEventLog(path, "QlmAgentSvc", 7);
            if (toFile) IsUtils.IsApp.m_evtLog.LogToFile = true;
        }

        public void Dispose()
        {
            IsUtils.IsApp.m_evtLog = log;
            IsUtils.IsApp.UserDir = userDir;
        }
    }
}
