using System;
using System.IO;
using QlmServerUtils;
using Xunit;

namespace Qlm.Tests.Server
{
    public class WebServiceProfileMgrTests
    {
        // The licence-server profiles that the management tools and the agent connect through: WebServiceProfileMgr
        // reads them from their XML file and finds one by name; a profile without a Guid gets one.
        [Fact]
        public void ProfilesAreLoadedFromTheirFileAndFoundByName()
        {
            // The event log that the programs set up at their start (QlmApp.Initialize), no file.
            IsUtils.IsApp.m_evtLog ??= new IsEventLog(string.Empty, "QlmTests", 0);
            // the file's name holds "%41": the profiles are read from that file (it was read as a URL, "wsp-A...", not found)
            string file = Path.Combine(Path.GetTempPath(), "wsp-%41" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file,
                "<ExamWebServices><WebServiceProfile><Name>Local server</Name><Url>http://127.0.0.1:5000/QlmLicenseService.asmx</Url>" +
                "<DbEngine>MySql</DbEngine><CommunicationEncryptionKey>ck</CommunicationEncryptionKey></WebServiceProfile></ExamWebServices>");
            try
            {
                var mgr = new WebServiceProfileMgr();
                Assert.True(mgr.Load(file, false));

                WebServiceProfile profile = mgr.Find("Local server");
                Assert.NotNull(profile);
                Assert.Equal("http://127.0.0.1:5000/QlmLicenseService.asmx", profile.Url);
                Assert.Equal("MySql", profile.DbEngine);
                Assert.False(string.IsNullOrEmpty(profile.Guid));
                // The Guid made for another file's profile is not saved over the default file (WebService.xml)
                string saved = Path.Combine(IsUtils.IsApp.UserDir, "WebService.xml");
                Assert.False(File.Exists(saved) && File.ReadAllText(saved).Contains(profile.Guid));
                Assert.Null(mgr.Find("Other server"));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
