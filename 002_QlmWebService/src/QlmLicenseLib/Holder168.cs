namespace QlmLicenseLib
{
    /// <summary>
    /// Platform probe of the library: true where the Windows-only paths (OLE DB, registry, ACLs) can run.
    /// </summary>
    internal static class Holder168
    {
        internal static bool IsWindowsAuthentication()
        {
            return System.OperatingSystem.IsWindows();
        }
    }
}
