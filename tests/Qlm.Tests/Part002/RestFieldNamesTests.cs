// Written for part 002: the REST operations whose request classes named a field otherwise than
// the client library posts it (and the SOAP message of the same operation names it): the library's calls against the
// licence server started on this machine, behind the server's licence check (the test's own call), arguments plain.
using System;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using QlmLicenseLib;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part002
{
    [Collection("ZallaTraEngine")]
    public class RestFieldNamesTests
    {
        // Jobs 9 and 11 over REST: the library deletes an illegal computer (eId) and an activation attempt (eID) by row id
        // and checks an account's password (ePwd). The request classes read Id, AttemptID and Password, so the id arrived
        // empty (nothing deleted) and every password was refused.
        [Fact]
        public void LibraryFieldsReachTheServer()
        {
            ServerDb.LoadSchema(odbc: true);
            string tag = "REST-" + Guid.NewGuid().ToString("N").Substring(0, 12), name = "rest" + tag.Substring(5, 10);
            long computer = Convert.ToInt64(ServerDb.Scalar("INSERT INTO IllegalComputers (ActivationKey, ComputerID) VALUES ('KEY-ILL', @c); " +
                "SELECT LAST_INSERT_ID()", ("@c", tag)));
            int attempt = Convert.ToInt32(ServerDb.Scalar("INSERT INTO ActivationAttempts (ActivationKey, ComputerID, ActivationDate) VALUES " +
                "('KEY-ATT', @c, NOW()); SELECT LAST_INSERT_ID()", ("@c", tag)));
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";

            license.DeleteIllegalComputer(url, computer, out _);
            Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM IllegalComputers WHERE ID=@i", ("@i", computer))));
            var admin = new QlmAdminLicense(license);
            admin.WebServiceUtils.EncryptArgs = false;
            Assert.True(admin.DeleteActivationAttempt(url, attempt, out string message), message);
            Assert.Equal(0L, Convert.ToInt64(ServerDb.Scalar("SELECT COUNT(*) FROM ActivationAttempts WHERE ID=@i", ("@i", attempt))));

            using var scope = factory.Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<QlmServerUtils.QlmIdentityUser>>();
            try
            {
                Assert.True(users.CreateAsync(new QlmServerUtils.QlmIdentityUser { UserName = name, Email = name + "@example.test" }, "Pw-" + name + "!9").Result.Succeeded);
                license.AuthenticateUser(url, name, "Pw-" + name + "!9", out string reply);
                Assert.Contains("AuthenticationSucceeded", reply);
                // LogIn takes the right password
                Assert.Contains("<result>" + name + "</result>", QlmLicenseWebServiceExtensions.LogIn(license, url, name, "Pw-" + name + "!9"));
                // A user whose old membership password the portal's migration converted ($MEMBERSHIP$v1$, SHA1 of salt
                // and password) is let in by LogIn and AuthenticateUser with that password (Identity's default hasher threw on it).
                byte[] salt = Guid.NewGuid().ToByteArray();
                byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(salt,
                    System.Text.Encoding.Unicode.GetBytes("Membership1!"))));
                ServerDb.Scalar("UPDATE AspNetUsers SET PasswordHash=@h WHERE UserName=@n", ("@h", QlmServerUtils.MembershipPasswordHasher<
                    QlmServerUtils.QlmIdentityUser>.WrapMembershipHash(Convert.ToBase64String(hash), Convert.ToBase64String(salt))), ("@n", name));
                Assert.Contains("<result>" + name + "</result>", QlmLicenseWebServiceExtensions.LogIn(license, url, name, "Membership1!"));
            }
            finally
            {
                var user = users.FindByNameAsync(name).Result;
                if (user != null) users.DeleteAsync(user).Wait();
            }
        }

        // Job 11: wrong passwords given to AuthenticateUser count toward the Identity lockout (5 failures), which locks
        // the account: the right password is refused after them (CheckPasswordAsync alone counted none).
        [Fact]
        public void WrongPasswordsLockTheAccount()
        {
            ServerDb.LoadSchema(odbc: true);
            string name = "lock" + Guid.NewGuid().ToString("N").Substring(0, 10);
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";
            using var scope = factory.Services.CreateScope();
            var users = scope.ServiceProvider.GetRequiredService<UserManager<QlmServerUtils.QlmIdentityUser>>();
            try
            {
                Assert.True(users.CreateAsync(new QlmServerUtils.QlmIdentityUser { UserName = name, Email = name + "@example.test" }, "Pw-" + name + "!9").Result.Succeeded);
                for (int i = 0; i < 5; i++) license.AuthenticateUser(url, name, "wrong-" + i, out _);
                license.AuthenticateUser(url, name, "Pw-" + name + "!9", out string reply);
                Assert.DoesNotContain("AuthenticationSucceeded", reply);
                Assert.NotNull(ServerDb.Scalar("SELECT LockoutEnd FROM AspNetUsers WHERE UserName=@n", ("@n", name)) as DateTime?);
                Assert.True(license.UnlockUserAccount(url, name, out string unlocked), unlocked);
                Assert.Null(ServerDb.Scalar("SELECT LockoutEnd FROM AspNetUsers WHERE UserName=@n", ("@n", name)) as DateTime?);
            }
            finally
            {
                var user = users.FindByNameAsync(name).Result;
                if (user != null) users.DeleteAsync(user).Wait();
            }
        }

        // Job 9 over REST: the library looks a product up by its vendor product id. Its REST branch sent the
        // encrypted text "DownloadVendors" in the vendorProductID field (the SOAP branch sends the id), so no product was found.
        [Fact]
        public void VendorProductIdReachesTheServer()
        {
            ServerDb.LoadSchema(odbc: true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            int product = RestRoutesTests.NewProduct();
            ServerDb.Scalar("UPDATE Products SET VendorProductID=@v WHERE ID=@id", ("@v", "VP-" + product), ("@id", product));
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;

            license.GetProductByVendorProductID(factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi", "VP-" + product,
                out int found, out _, out _);

            Assert.Equal(product, found);
        }

        // Job 4 over REST: the library updates one computer's activation-log row. Its REST branch sent the
        // computer filter without the " and " the server's SQL joins it with (its SOAP branch sends one), so the update
        // failed on every row, and the wrapped reply was not unwrapped, so the refusal read as success. It also left out the
        // computer key and name that the SOAP branch filters by, so a computer given by its key alone was never found.
        [Fact]
        public void ActivationLogRowOfTheComputerIsUpdated()
        {
            ServerDb.LoadSchema(odbc: true);
            string key = "KEYALOG" + Guid.NewGuid().ToString("N").Substring(0, 12);
            ServerDb.Scalar("INSERT INTO ActivationLog (ActivationKey, ComputerID, ComputerKey, UserData1) VALUES (@k, 'PC-A', 'CK-A', 'old'), (@k, 'PC-B', 'CK-B', 'old')", ("@k", key));
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";

            Assert.False(license.UpdateActivationLogInfo(url, key, "PC-A", string.Empty, string.Empty, "<licenseArguments />", out _));
            Assert.True(license.UpdateActivationLogInfo(url, key, "PC-A", string.Empty, string.Empty, "<licenseArguments UserData1=\"'new'\" />", out string reply), reply);
            Assert.True(license.UpdateActivationLogInfo(url, key, string.Empty, "CK-B", string.Empty, "<licenseArguments UserData1=\"'bykey'\" />", out reply), reply);
            Assert.Equal("new|bykey", ServerDb.Scalar("SELECT GROUP_CONCAT(UserData1 ORDER BY ComputerID SEPARATOR '|') FROM ActivationLog WHERE ActivationKey=@k", ("@k", key)));
        }

        // Job 5 over REST: the library updates a key's rows in the history table (historyTable true). Its REST
        // branch named the table ActivationLog where the SOAP branch (and the server's own history calls) name
        // LicenseKeysHistory, so the key's activation-log rows were changed and its history rows were not.
        [Fact]
        public void HistoryRowsOfTheKeyAreUpdated()
        {
            ServerDb.LoadSchema(odbc: true);
            string key = "KEYHIST" + Guid.NewGuid().ToString("N").Substring(0, 12);
            ServerDb.Scalar("INSERT INTO LicenseKeysHistory (ActivationKey, ComputerID, UserData1) VALUES (@k, 'PC-A', 'old'), (@k, 'PC-B', 'old'); " +
                "INSERT INTO ActivationLog (ActivationKey, ComputerID, UserData1) VALUES (@k, 'PC-A', 'old')", ("@k", key));
            using var licence = ServerHost.KeepLicence(true);
            using var factory = ServerHost.Listening(0, "encryptArgs", "false");
            var license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.WebServiceUtils.EncryptArgs = false;
            string url = factory.ClientOptions.BaseAddress.ToString().TrimEnd('/') + "/api/v1/QlmApi";

            Assert.True(license.UpdateLicenseInfoEx(url, key, "<licenseArguments UserData1=\"'new'\" />", true, string.Empty, out string reply), reply);
            license.UpdateLicenseInfoEx2(url, key, "<licenseArguments UserData1=\"'new2'\" />", true, " and ComputerID='PC-B'", out _);
            Assert.Equal("new|new2 old", ServerDb.Scalar("SELECT CONCAT((SELECT GROUP_CONCAT(UserData1 ORDER BY ComputerID SEPARATOR '|') FROM LicenseKeysHistory " +
                "WHERE ActivationKey=@k), ' ', (SELECT UserData1 FROM ActivationLog WHERE ActivationKey=@k))", ("@k", key)));
        }
    }
}
