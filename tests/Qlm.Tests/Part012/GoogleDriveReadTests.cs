using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Qlm.Tests.Part012
{
    // Part 012, the Google Drive provider (OblaTor.QlmGoogleDrive) as the check-for-updates dialog uses it, over the Drive
    // stand-in (stubs/Google.Apis.Drive.v3), whose drive is a folder on this machine (GOOGLE_DRIVE_ROOT).
    public class GoogleDriveReadTests
    {
        [Fact]
        public async Task DriveReadsAFileByItsShareLinkAndByItsName()
        {
            string root = Path.Combine(Path.GetTempPath(), "qlm-gdrive-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GOOGLE_DRIVE_ROOT", root);
            try
            {
                var drive = new OblaTor.QlmGoogleDrive();
                byte[] content = Encoding.UTF8.GetBytes("setup 2.1.5");
                Assert.True(await drive.WriteBinaryFileAsync("setup-2.1.5.txt", "folder-1", content));
                string id = Path.GetFileNameWithoutExtension(Directory.GetFiles(root, "*.meta")[0]);

                Assert.Equal(content, await drive.ReadBytesFromUrlAsync("https://drive.google.com/file/d/" + id + "/view?usp=sharing"));
                Assert.Equal(content, await drive.ReadBinaryAsync("setup-2.1.5.txt"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("GOOGLE_DRIVE_ROOT", null);
                Directory.Delete(root, true);
            }
        }
    }
}
