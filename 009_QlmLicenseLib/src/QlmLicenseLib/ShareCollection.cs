// ShareCollection, which QlmFloatingBase.IsFileRemote calls and no part holds, written from its caller:
// the UNC path of a path on a mapped network drive (Windows' WNetGetConnection); elsewhere there are no
// mapped drives, and the answer is empty.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace QlmLicenseLib
{
    internal static class ShareCollection
    {
        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int length);

        public static string PathToUnc(string path)
        {
            string root = Path.GetPathRoot(path);
            if (!OperatingSystem.IsWindows() || string.IsNullOrEmpty(root) || root.StartsWith(@"\\"))
            {
                return string.Empty;
            }
            StringBuilder remote = new StringBuilder(512);
            int length = remote.Capacity;
            if (WNetGetConnection(root.TrimEnd('\\'), remote, ref length) != 0)
            {
                return string.Empty;
            }
            return Path.Combine(remote.ToString(), path.Substring(root.Length));
        }
    }
}
