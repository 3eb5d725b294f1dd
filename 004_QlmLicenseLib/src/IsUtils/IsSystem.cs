// Missing class of the project's own, written from its caller (IsApp.GetBasicSystemInformation): facts about the
// running system.
using System;

namespace IsUtils
{
    public static partial class IsSystem
    {
        /// <summary>The operating system's service pack text (empty when it has none, as on every system but old Windows).</summary>
        public static string ServicePack()
        {
            return Environment.OSVersion.ServicePack;
        }
    }
}
