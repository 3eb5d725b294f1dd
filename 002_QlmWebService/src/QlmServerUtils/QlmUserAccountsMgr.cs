// Written for part 002: the user-account operations of the licence server (add, update, delete, unlock, upload,
// vendor ID, portal log-in count) over ASP.NET Core Identity, which QlmLicenseService calls and no file holds.
// Members are those the callers use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerHelper.Data;

namespace QlmServerUtils
{
    public partial class QlmUserAccountsMgr
    {
        private readonly QlmContext qlmContext;
        private readonly int licenseCount;
        private readonly int loggingLevel;
        private static readonly object addLock = new object();

        /// <param name="licenseCount">The portal licences the server holds (-1: not counted).</param>
        public QlmUserAccountsMgr(QlmContext qlmContext, int licenseCount, int loggingLevel, QlmIdentityUserManager identityManager)
        {
            this.qlmContext = qlmContext;
            this.licenseCount = licenseCount;
            this.loggingLevel = loggingLevel;
            IdentityManager = identityManager;
        }

        /// <summary>
        /// The form the REST service calls (QlmLicenseServiceRest.Webhooks.cs): the Identity users are those of the request's
        /// own services.
        /// </summary>
        public QlmUserAccountsMgr(QlmContext qlmContext, int licenseCount, int loggingLevel)
            : this(qlmContext, licenseCount, loggingLevel, FromRequest(qlmContext))
        {
        }

        private static QlmIdentityUserManager FromRequest(QlmContext qlmContext)
        {
            IServiceProvider services = qlmContext?.HttpContext?.RequestServices;
            if (services == null)
                return null;
            return new QlmIdentityUserManager(
                (UserManager<QlmIdentityUser>)services.GetService(typeof(UserManager<QlmIdentityUser>)),
                (SignInManager<QlmIdentityUser>)services.GetService(typeof(SignInManager<QlmIdentityUser>)),
                services);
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
            IdentityResult r;
            // the store's unique-e-mail check and its insert, under one lock: two accounts of one e-mail added at once were both stored
            lock (addLock)
                r = Users.CreateAsync(user, ua.Password ?? string.Empty).GetAwaiter().GetResult(); // none sent: refused as too short, not thrown
            if (!r.Succeeded)
            {
                message = Errors(r);
                if (r.Errors.Any(e => e.Code == nameof(IdentityErrorDescriber.DuplicateEmail)))
                    return MembershipCreateStatus.DuplicateEmail;
                if (r.Errors.Any(e => e.Code.StartsWith("Password", StringComparison.Ordinal)))
                    return MembershipCreateStatus.InvalidPassword;
                return MembershipCreateStatus.ProviderError;
            }
            if (ua.IsLocked)
                Users.SetLockoutEndDateAsync(user, DateTimeOffset.MaxValue).GetAwaiter().GetResult();
            SaveProfile(user.Id, ua);
            return MembershipCreateStatus.Success;
        }

        /// <summary>
        /// Creates the customer's own account (user name: the customer's login name, else the e-mail) with a new
        /// password, handed back in <paramref name="password"/> for the caller to pass on.
        /// </summary>
        public MembershipCreateStatus AddAspUserAccount(IQlmCustomerInfo ci, out string password, ref string message)
        {
            password = NewPassword();
            var ua = new QlmUserAccount
            {
                UserName = string.IsNullOrEmpty(ci.LoginName) ? ci.Email : ci.LoginName,
                Password = password,
                Email = ci.Email,
                Mobile = ci.Mobile,
                AffiliateID = ci.CreatedByAffiliate,
                UserType = QlmUserAccount.EUserType.Customer,
            };
            return AddAspUserAccount(ua, ref message);
        }

        /// <summary>A password with each kind of character the Identity password rules ask for.</summary>
        private static string NewPassword()
        {
            const string upper = "ABCDEFGHJKLMNPQRSTUVWXYZ", lower = "abcdefghijkmnopqrstuvwxyz", digits = "23456789", symbols = "!#$%*+-=?@";
            string all = upper + lower + digits + symbols;
            var chars = new char[16];
            chars[0] = upper[RandomNumberGenerator.GetInt32(upper.Length)];
            chars[1] = lower[RandomNumberGenerator.GetInt32(lower.Length)];
            chars[2] = digits[RandomNumberGenerator.GetInt32(digits.Length)];
            chars[3] = symbols[RandomNumberGenerator.GetInt32(symbols.Length)];
            for (int i = 4; i < chars.Length; i++)
                chars[i] = all[RandomNumberGenerator.GetInt32(all.Length)];
            return new string(chars.OrderBy(_ => RandomNumberGenerator.GetInt32(int.MaxValue)).ToArray());
        }

        /// <summary>
        /// Changes a user's password when the previous one (ua.PreviousPassword) matches (the customer site's password
        /// update).
        /// </summary>
        public bool ChangeAspUserPassword(QlmUserAccount ua, ref string message)
        {
            var user = Users.FindByNameAsync(ua.UserName).GetAwaiter().GetResult();
            if (user == null)
            {
                message = "The user " + ua.UserName + " does not exist.";
                return false;
            }
            IdentityResult r = Users.ChangePasswordAsync(user, ua.PreviousPassword ?? string.Empty, ua.Password).GetAwaiter().GetResult();
            if (!r.Succeeded)
                message = Errors(r);
            return r.Succeeded;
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
            user.SecurityQuestion = ua.SecurityQuestion ?? user.SecurityQuestion; // none sent (the download has none): kept, as the password
            user.SecurityAnswer = ua.SecurityAnswer ?? user.SecurityAnswer;
            user.AffiliateID = ua.AffiliateID ?? string.Empty;
            IdentityResult r;
            // under the add's lock: an update and an add of one e-mail at once were both stored
            lock (addLock)
                r = Users.UpdateAsync(user).GetAwaiter().GetResult();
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
                // refused: the values set above on the user (the store's context tracks it) are dropped, else the next
                // account's save (an upload's loop) stored them
                ((QlmIdentityDbContext)IdentityManager.Services.GetService(typeof(QlmIdentityDbContext))).Entry(user).Reload();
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
            {
                message = Errors(r);
                // refused (deleted by another at once): the removal the store's context tracks is dropped, else the next
                // account's save (an upload's loop) failed on it
                ((QlmIdentityDbContext)IdentityManager.Services.GetService(typeof(QlmIdentityDbContext))).Entry(user).Reload();
            }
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
