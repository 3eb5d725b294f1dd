// Written for part 002: the user-account operations of the licence server (add, update, delete, unlock, upload,
// vendor ID, portal log-in count) over ASP.NET Core Identity, which QlmLicenseService calls and no file holds.
// Members are those the callers use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using QlmServerHelper;
using QlmServerHelper.Data;

namespace QlmServerUtils
{
    public class QlmUserAccountsMgr
    {
        private readonly QlmContext qlmContext;
        private readonly int licenseCount;
        private readonly int loggingLevel;

        /// <param name="licenseCount">The portal licences the server holds (-1: not counted).</param>
        public QlmUserAccountsMgr(QlmContext qlmContext, int licenseCount, int loggingLevel, QlmIdentityUserManager identityManager)
        {
            this.qlmContext = qlmContext;
            this.licenseCount = licenseCount;
            this.loggingLevel = loggingLevel;
            IdentityManager = identityManager;
        }

        public QlmIdentityUserManager IdentityManager { get; }

        private UserManager<QlmIdentityUser> Users => IdentityManager.UserManager;

        private static string Errors(IdentityResult r) => string.Join(" ", r.Errors.Select(e => e.Description));

        public MembershipCreateStatus AddAspUserAccount(QlmUserAccount ua, ref string message)
        {
            if (Users.FindByNameAsync(ua.UserName).GetAwaiter().GetResult() != null)
            {
                message = "The user " + ua.UserName + " already exists.";
                return MembershipCreateStatus.DuplicateUserName;
            }
            var user = new QlmIdentityUser
            {
                UserName = ua.UserName,
                Email = ua.Email,
                PhoneNumber = ua.Mobile,
                SecurityQuestion = ua.SecurityQuestion ?? string.Empty,
                SecurityAnswer = ua.SecurityAnswer ?? string.Empty,
                AffiliateID = ua.AffiliateID ?? string.Empty,
            };
            IdentityResult r = Users.CreateAsync(user, ua.Password).GetAwaiter().GetResult();
            if (!r.Succeeded)
            {
                message = Errors(r);
                if (r.Errors.Any(e => e.Code == nameof(IdentityErrorDescriber.DuplicateEmail)))
                    return MembershipCreateStatus.DuplicateEmail;
                if (r.Errors.Any(e => e.Code.StartsWith("Password", StringComparison.Ordinal)))
                    return MembershipCreateStatus.InvalidPassword;
                return MembershipCreateStatus.ProviderError;
            }
            SaveProfile(user.Id, ua);
            return MembershipCreateStatus.Success;
        }

        public bool UpdateAspUserAccount(QlmUserAccount ua, ref string message)
        {
            string name = string.IsNullOrEmpty(ua.PreviousUserName) ? ua.UserName : ua.PreviousUserName;
            var user = Users.FindByNameAsync(name).GetAwaiter().GetResult();
            if (user == null)
            {
                message = "The user " + name + " does not exist.";
                return false;
            }
            user.UserName = ua.UserName;
            user.Email = ua.Email;
            user.PhoneNumber = ua.Mobile;
            user.SecurityQuestion = ua.SecurityQuestion ?? string.Empty;
            user.SecurityAnswer = ua.SecurityAnswer ?? string.Empty;
            user.AffiliateID = ua.AffiliateID ?? string.Empty;
            IdentityResult r = Users.UpdateAsync(user).GetAwaiter().GetResult();
            if (r.Succeeded && !string.IsNullOrEmpty(ua.Password))
            {
                string token = Users.GeneratePasswordResetTokenAsync(user).GetAwaiter().GetResult();
                r = Users.ResetPasswordAsync(user, token, ua.Password).GetAwaiter().GetResult();
            }
            if (r.Succeeded && ua.IsLocked)
                r = Users.SetLockoutEndDateAsync(user, DateTimeOffset.MaxValue).GetAwaiter().GetResult();
            if (!r.Succeeded)
            {
                message = Errors(r);
                return false;
            }
            SaveProfile(user.Id, ua);
            return true;
        }

        public bool DeleteUserAccount(string userName, ref string message)
        {
            var user = Users.FindByNameAsync(userName).GetAwaiter().GetResult();
            if (user == null)
            {
                message = "The user " + userName + " does not exist.";
                return false;
            }
            IdentityResult r = Users.DeleteAsync(user).GetAwaiter().GetResult();
            if (!r.Succeeded)
                message = Errors(r);
            return r.Succeeded;
        }

        public bool UnlockUserAccount(string userName, ref string message)
        {
            var user = Users.FindByNameAsync(userName).GetAwaiter().GetResult();
            if (user == null)
            {
                message = "The user " + userName + " does not exist.";
                return false;
            }
            IdentityResult r = Users.SetLockoutEndDateAsync(user, null).GetAwaiter().GetResult();
            if (r.Succeeded)
                r = Users.ResetAccessFailedCountAsync(user).GetAwaiter().GetResult();
            if (!r.Succeeded)
                message = Errors(r);
            return r.Succeeded;
        }

        /// <summary>
        /// Applies an uploaded list of accounts (the XML of a QlmUserAccount list): deleted accounts are removed, known
        /// ones updated and new ones added; each change goes to the audit trail.
        /// </summary>
        public bool UpdateUserAccounts(string userAccountsXml, QlmAuditTrailMgr auditTrailMgr, ref string error)
        {
            List<QlmUserAccount> accounts;
            using (var reader = new StringReader(userAccountsXml))
                accounts = (List<QlmUserAccount>)new XmlSerializer(typeof(List<QlmUserAccount>)).Deserialize(reader);

            bool ok = true;
            foreach (QlmUserAccount ua in accounts)
            {
                string message = string.Empty;
                string name = string.IsNullOrEmpty(ua.PreviousUserName) ? ua.UserName : ua.PreviousUserName;
                bool exists = Users.FindByNameAsync(name).GetAwaiter().GetResult() != null;
                bool done;
                string action;
                if (ua.AccountDeleted)
                {
                    action = "deleted";
                    done = !exists || DeleteUserAccount(name, ref message);
                }
                else if (exists)
                {
                    action = "updated";
                    done = UpdateAspUserAccount(ua, ref message);
                }
                else
                {
                    action = "added";
                    done = AddAspUserAccount(ua, ref message) == MembershipCreateStatus.Success;
                }
                if (done)
                    auditTrailMgr?.AddAuditTrailRecord(0, "UserAccounts", "User account " + ua.UserName + " " + action + ".", QlmContext.GetCallingUser(qlmContext));
                else
                {
                    ok = false;
                    error += ua.UserName + ": " + message + Environment.NewLine;
                }
            }
            return ok;
        }

        public string GetVendorID(string user)
        {
            var identityUser = Users.FindByNameAsync(user).GetAwaiter().GetResult();
            if (identityUser == null)
                return string.Empty;
            QlmProfile profile = IdentityManager.GetProfileByUserIdAsync(identityUser.Id).GetAwaiter().GetResult();
            return profile?.VendorID ?? string.Empty;
        }

        /// <summary>The number of accounts that can log in to the portal (not locked out).</summary>
        public async Task<int> MembershipPortalLoginAccounts()
        {
            DateTimeOffset now = DateTimeOffset.UtcNow;
            return await Users.Users.CountAsync(u => u.LockoutEnd == null || u.LockoutEnd <= now);
        }

        private void SaveProfile(string userId, QlmUserAccount ua)
        {
            QlmProfile profile = IdentityManager.GetProfileByUserIdAsync(userId).GetAwaiter().GetResult();
            var db = (QlmIdentityDbContext)IdentityManager.Services.GetService(typeof(QlmIdentityDbContext));
            if (profile == null)
            {
                profile = new QlmProfile { UserId = userId };
                db.QlmProfiles.Add(profile);
            }
            profile.VendorID = ua.VendorID;
            profile.UserType = (int)ua.UserType;
            profile.Mobile = ua.Mobile;
            db.SaveChanges();
        }
    }
}
