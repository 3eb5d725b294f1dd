// Written for part 002: the server's access to its ASP.NET Core Identity users, which WebServiceController creates
// and the log-in, user-account and mobile-app operations call; no file holds it. Members are those the callers use.
using System;
using System.Data.Common;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using QlmServerHelper.Data;
using ZallaTra;

namespace QlmServerUtils
{
    public class QlmIdentityUserManager
    {
        private readonly UserManager<QlmIdentityUser> userManager;
        private readonly SignInManager<QlmIdentityUser> signInManager;
        private readonly IServiceProvider serviceProvider;

        public QlmIdentityUserManager(UserManager<QlmIdentityUser> userManager, SignInManager<QlmIdentityUser> signInManager, IServiceProvider serviceProvider)
        {
            this.userManager = userManager;
            this.signInManager = signInManager;
            this.serviceProvider = serviceProvider;
        }

        public UserManager<QlmIdentityUser> UserManager => userManager;

        public IServiceProvider Services => serviceProvider;

        public Task<QlmIdentityUser> GetUserAsync(string username) => userManager.FindByNameAsync(username);

        public Task<QlmIdentityUser> FindUserByEmailAsync(string email) => userManager.FindByEmailAsync(email);

        /// <summary>True when the user exists, is not locked out and the password matches; a wrong password counts toward the lockout.</summary>
        public async Task<bool> ValidateUserAsync(string username, string password, QlmServerHelper.QlmContext qlmContext = null)
        {
            if (string.IsNullOrEmpty(username) || password == null)
                return false;
            var user = await userManager.FindByNameAsync(username);
            if (user == null || await userManager.IsLockedOutAsync(user))
                return false;
            bool valid = await userManager.CheckPasswordAsync(user, password);
            await (valid ? userManager.ResetAccessFailedCountAsync(user) : userManager.AccessFailedAsync(user)); // a wrong password counts toward the lockout
            return valid;
        }

        public async Task<QlmProfile> GetProfileByUserIdAsync(string userId)
        {
            var db = (QlmIdentityDbContext)serviceProvider.GetService(typeof(QlmIdentityDbContext));
            return await db.QlmProfiles.FirstOrDefaultAsync(p => p.UserId == userId);
        }

        /// <summary>The group (affiliate) of a user, read from the identity tables through the server's connection.</summary>
        public static string GetUserGroupStatic(string username, string connectionString)
        {
            using (DbConnection conn = ZallaTraFactory.CreateConnection(connectionString))
            {
                conn.Open();
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT AffiliateID FROM AspNetUsers WHERE UserName = ?";
                    DbParameter p = cmd.CreateParameter();
                    p.Value = username;
                    cmd.Parameters.Add(p);
                    object o = cmd.ExecuteScalar();
                    return (o == null || o == DBNull.Value) ? string.Empty : o.ToString();
                }
            }
        }
    }
}
