// Written for the build: IsApp.CheckPrerequisites, which the tray program's start calls
// (SysTrayFrm: "A prerequisites failure only shows a message; startup goes on") and no copy holds. It checks the
// folders the program works from, one bit each of the number given: 1 the install folder, 2 the user folder (where
// the tasks, backup jobs and logs are kept: made when missing); false with the missing ones listed.
using System.IO;
using System.Text;

namespace IsUtils
{
    public partial class IsApp
    {
        public static bool CheckPrerequisites(int prerequisites, ref string message)
        {
            StringBuilder missing = new StringBuilder();
            string[] folders = { InstallDir, UserDir };
            for (int i = 0; i < folders.Length; i++)
            {
                if ((prerequisites & (1 << i)) == 0)
                {
                    continue;
                }
                if (i == 1 && !string.IsNullOrEmpty(folders[i]))
                {
                    Directory.CreateDirectory(folders[i]);
                }
                if (string.IsNullOrEmpty(folders[i]) || !Directory.Exists(folders[i]))
                {
                    missing.AppendLine(folders[i]);
                }
            }
            message = missing.ToString();
            return missing.Length == 0;
        }
    }
}
