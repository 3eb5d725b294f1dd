using System;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using QlmServerHelper;
using QlmServerUtils;
using Xunit;

namespace Qlm.Tests.Server
{
    [Collection("ZallaTraEngine")]
    public class UserAccountsMgrTests
    {
        // The server's identity services (Program.cs: QlmIdentityUser over QlmIdentityDbContext on MariaDB), handed to the
        // managers as WebServiceController does.
        private static WebApplicationFactory<Program> Server() =>
            new WebApplicationFactory<Program>().WithWebHostBuilder(b => b
                .UseSetting("ConnectionStrings:DefaultConnection", ServerDb.ConnectionString)
                .ConfigureTestServices(s => s.RemoveAll<IHostedService>()));

        private static QlmUserAccountsMgr Manager(IServiceProvider services) =>
            new QlmUserAccountsMgr(new QlmContext(ServerDb.OdbcConnectionString), -1, 3,
                new QlmIdentityUserManager(services.GetRequiredService<UserManager<QlmIdentityUser>>(),
                    services.GetRequiredService<SignInManager<QlmIdentityUser>>(), services));

        // User accounts (AddUser/UpdateUser of the admin tools, the server's AddAspUserAccount): an account is created
        // in MariaDB's identity store with its vendor profile, read back, and a second account of the same name refused.
        [Fact]
        public async System.Threading.Tasks.Task UserAccountIsCreatedAndReadBack()
        {
            ServerDb.LoadSchema();
            using var factory = Server();
            using var scope = factory.Services.CreateScope();
            QlmUserAccountsMgr mgr = Manager(scope.ServiceProvider);
            string name = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var ua = new QlmUserAccount { UserName = name, Password = "Pw-" + name + "!9", Email = name + "@example.test", VendorID = "V7",
                UserType = QlmUserAccount.EUserType.Reseller, SecurityQuestion = "Q?", IsLocked = true };
            string message = string.Empty;

            Assert.Equal(MembershipCreateStatus.Success, mgr.AddAspUserAccount(ua, ref message));

            Assert.Equal(name + "@example.test", ServerDb.Scalar("SELECT Email FROM AspNetUsers WHERE UserName = @n", ("@n", name)));
            Assert.Equal("V7", mgr.GetVendorID(name));
            Assert.Equal(MembershipCreateStatus.DuplicateUserName, mgr.AddAspUserAccount(ua, ref message));
            // Another account of an e-mail differing by an accent only is not refused as the same (MariaDB's collation).
            Assert.Equal(MembershipCreateStatus.Success, mgr.AddAspUserAccount(new QlmUserAccount { UserName = name + "b",
                Password = ua.Password, Email = "ú" + ua.Email.Substring(1) }, ref message));
            // A new account of an upload is stored locked as sent (it was open), and the account downloaded
            // (no security question in the data set) and uploaded back keeps its question (it was blanked).
            Assert.NotEqual(DBNull.Value, ServerDb.Scalar("SELECT LockoutEnd FROM AspNetUsers WHERE UserName = @n", ("@n", name)));
            Assert.True(mgr.UpdateAspUserAccount(new QlmUserAccount { UserName = name, Email = ua.Email, VendorID = "V7" }, ref message), message);
            Assert.Equal("Q?", ServerDb.Scalar("SELECT SecurityQuestion FROM AspNetUsers WHERE UserName = @n", ("@n", name)));
            // Of two accounts of one e-mail added at once (two uploads) one is refused (both were stored)
            using var scope2 = factory.Services.CreateScope();
            var adds = await ServerDb.AtOnce("AspNetUsers", () => System.Threading.Tasks.Task.WhenAll(Array.ConvertAll(new[] { (mgr, "c"), (Manager(scope2.ServiceProvider), "d") },
                m => System.Threading.Tasks.Task.Run(() => m.Item1.AddAspUserAccount(new QlmUserAccount { UserName = name + m.Item2, Password = ua.Password, Email = "o" + ua.Email }, ref message)))));
            Assert.Single(adds.Result, s => s == MembershipCreateStatus.Success);
            // An account updated to an e-mail while another of it is added: one is refused (both were stored)
            var stored = await ServerDb.AtOnce("AspNetUsers", () => System.Threading.Tasks.Task.WhenAll(
                System.Threading.Tasks.Task.Run(() => mgr.UpdateAspUserAccount(new QlmUserAccount { UserName = name, Email = "p" + ua.Email }, ref message)),
                System.Threading.Tasks.Task.Run(() => Manager(scope2.ServiceProvider).AddAspUserAccount(new QlmUserAccount { UserName = name + "e",
                    Password = ua.Password, Email = "p" + ua.Email }, ref message) == MembershipCreateStatus.Success)));
            Assert.Single(stored.Result, ok => ok);
            // An upload's account refused (renamed to another's e-mail) is not stored by the next account's add (it was)
            string error = string.Empty;
            Assert.False(mgr.UpdateUserAccounts("<ArrayOfQlmUserAccount><QlmUserAccount UserName=\"" + name + "f\" PreviousUserName=\"" + name + "b\" Email=\"o" + ua.Email +
                "\" /><QlmUserAccount UserName=\"" + name + "g\" Password=\"" + ua.Password + "\" Email=\"g" + ua.Email + "\" /></ArrayOfQlmUserAccount>", null, ref error));
            Assert.Null(ServerDb.Scalar("SELECT Email FROM AspNetUsers WHERE UserName = @n", ("@n", name + "f")));
            // Two uploads deleting one account at once: the refused delete does not stop its next add (it threw)
            await ServerDb.AtOnce("AspNetUsers", () => System.Threading.Tasks.Task.WhenAll(Array.ConvertAll(new[] { (mgr, "h"), (Manager(scope2.ServiceProvider), "i") },
                m => System.Threading.Tasks.Task.Run(() => m.Item1.UpdateUserAccounts("<ArrayOfQlmUserAccount><QlmUserAccount UserName=\"" + name + "g\" AccountDeleted=\"true\" /><QlmUserAccount UserName=\"" +
                    name + m.Item2 + "\" Password=\"" + ua.Password + "\" Email=\"" + m.Item2 + ua.Email + "\" /></ArrayOfQlmUserAccount>", null, ref error)))));
            Assert.Equal(2L, ServerDb.Scalar("SELECT COUNT(*) FROM AspNetUsers WHERE UserName IN (@h, @i)", ("@h", name + "h"), ("@i", name + "i")));
            // An upload's new account sent without a password is refused, not thrown: the next account is added (it was lost)
            Assert.False(mgr.UpdateUserAccounts("<ArrayOfQlmUserAccount><QlmUserAccount UserName=\"" + name + "j\" Email=\"j" + ua.Email + "\" /><QlmUserAccount UserName=\"" +
                name + "k\" Password=\"" + ua.Password + "\" Email=\"k" + ua.Email + "\" /></ArrayOfQlmUserAccount>", null, ref error));
            Assert.Equal(1L, ServerDb.Scalar("SELECT COUNT(*) FROM AspNetUsers WHERE UserName = @n", ("@n", name + "k")));
        }

        // The customer site's password update: the new password is taken only when the previous one matches.
        [Fact]
        public void PasswordChangeNeedsThePreviousPassword()
        {
            ServerDb.LoadSchema();
            using var factory = Server();
            using var scope = factory.Services.CreateScope();
            QlmUserAccountsMgr mgr = Manager(scope.ServiceProvider);
            string name = "p" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string message = string.Empty;
            mgr.AddAspUserAccount(new QlmUserAccount { UserName = name, Password = "Old-pass-1!", Email = name + "@example.test" }, ref message);

            Assert.False(mgr.ChangeAspUserPassword(new QlmUserAccount { UserName = name, PreviousPassword = "wrong", Password = "New-pass-2!" }, ref message));
            Assert.True(mgr.ChangeAspUserPassword(new QlmUserAccount { UserName = name, PreviousPassword = "Old-pass-1!", Password = "New-pass-2!" }, ref message));
            var users = scope.ServiceProvider.GetRequiredService<UserManager<QlmIdentityUser>>();
            Assert.True(users.CheckPasswordAsync(users.FindByNameAsync(name).Result, "New-pass-2!").Result);
        }
    }
}
