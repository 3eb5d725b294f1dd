// Written (session 8, issue 3): SOAP DeleteActivationAttempts with a filter, behind the server's licence check.
using System;
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class SoapDeleteActivationAttemptsTests
    {
        private const string Ns = "http://www.licensing-vendor.example/qlmweb";

        // Job 9 (admin data): the activation attempts that a filter names are deleted, the others stay. The statement
        // "delete from ActivationAttempts where {0}" went through the written FormatString helper, which appended the
        // filter after the text instead of filling {0} in, so MariaDB got "... where {0}: <filter>" (syntax error).
        [Fact]
        public async Task FilteredAttemptsAreDeleted()
        {
            ServerDb.LoadSchema(odbc: true);
            ServerDb.SetProperty("security", "enableLegacyWebService", "true");
            string tag = Guid.NewGuid().ToString("N").Substring(0, 12);
            string gone = "PC-A-" + tag, kept = "PC-B-" + tag;
            ServerDb.Scalar("INSERT INTO ActivationAttempts (ActivationKey, ComputerName, ComputerID, ActivationDate) VALUES " +
                "('KEY-ATT', 'HOST-ATT', @a, NOW()), ('KEY-ATT', 'HOST-ATT', @b, NOW())", ("@a", gone), ("@b", kept));
            using var licence = ServerHost.KeepLicence(true);
            try
            {
                using var factory = ServerHost.Create("encryptArgs", "false");
                using var client = factory.CreateClient();
                string reply = await SoapSelectorTests.Post(client,
                    $"<DeleteActivationAttempts xmlns=\"{Ns}\"><eFilter>ComputerID = '{gone}'</eFilter></DeleteActivationAttempts>");

                Assert.DoesNotContain("<Error", reply);
                Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM ActivationAttempts WHERE ComputerID=@a", ("@a", gone))));
                Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM ActivationAttempts WHERE ComputerID=@b", ("@b", kept))));
            }
            finally
            {
                ServerDb.Scalar("DELETE FROM ActivationAttempts WHERE ComputerID IN (@a, @b)", ("@a", gone), ("@b", kept));
            }
        }
    }
}
