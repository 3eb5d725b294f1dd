// Missing class of the project's own, written from its caller in IsUtils/IsUtils.IsSetupUpgrade.cs: the setup log.
using System.Diagnostics;

namespace Qlm4UpdateLite
{
    public static class Logger
    {
        public static void Log(string message)
        {
            Trace.WriteLine(message);
        }
    }
}
