/*
 * Signs portal users in, either by user name or email plus password through ASP.NET Identity, or
 * by an external provider token, and returns an AuthenticationResult that carries a JWT, logo and
 * site title. Both paths read the logo and title from the QLM server, then call
 * ActivateLicenseForAuthenticatedUser, and only hand out a token if the portal's own license
 * validates. That check fetches the stored portal key from the server, splits it with
 * GetPortalLicenseKeys and matches it against GetComputerId. Failures are reported through Success
 * and ErrorMessage rather than thrown.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using QLM.Internal;
using QlmLicenseLib;
using QLMPortal;
using QLMPortal.API.Helpers;

namespace QLMPortal.API;

public class AuthenticationHelper {
    private const string ClassName = "AuthenticationHelper";
    private readonly JwtTokenService _jwtService;
    private readonly UserManager<IdentityUser> _userManager;
    private readonly SignInManager<IdentityUser> _signInManager;

    public AuthenticationHelper(string jwtSecretKey, UserManager<IdentityUser> userManager, SignInManager<IdentityUser> signInManager) {
        _jwtService = new JwtTokenService(jwtSecretKey, 10);
        _userManager = userManager;
        _signInManager = signInManager;
    }

    public async Task<AuthenticationResult> AuthenticateAsync(string userName, string password) {
        var result = new AuthenticationResult();
        try {
            // This license object only carries the web service URL and keys from Settings so the
            // two GetServerProperty calls below can reach the server.
            QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

            license.DefaultWebServiceUrl = Settings.webServiceUrl;
            license.CommunicationEncryptionKey = Settings.communicationEncryptionKey;
            license.AdminEncryptionKey = Settings.adminEncryptionKey;

            // Logo and title are fetched before the user lookup, so a server failure here lands in
            // the catch and yields AuthServiceError even for unknown users.
            var logo = QlmCustomerSiteApp.GetServerProperty(license, QLMConstants.sm_strPropertyNameCustomerLogoPath);
            var siteTitle = QlmCustomerSiteApp.GetServerProperty(license, QLMConstants.sm_strPropertyNameCustomerSiteTitle);

            // Try by username first
            var user = await _userManager.FindByNameAsync(userName);
            
            // If not found by username, try by email
            if (user == null) {
                // The same field accepts an email, but a user whose user name matches the input is
                // preferred over one whose email matches.
                user = await _userManager.FindByEmailAsync(userName);
            }

            if (user != null) {
                // Check if it's a membership format password for migration
                bool isMembershipFormat = QlmServerUtils.MembershipPasswordHasher<IdentityUser>.IsMembershipFormat(user.PasswordHash ?? string.Empty);
                // With lockoutOnFailure set, every wrong password counts toward lockout, which is
                // why the IsLockedOut branch below exists.
                var signInResult = await _signInManager.CheckPasswordSignInAsync(user, password, lockoutOnFailure: true);

                if (signInResult.Succeeded) {
                    // Reset AccessFailedCount on successful login
                    await _userManager.ResetAccessFailedCountAsync(user);
                    
                    // Full migration: Delete or update the old memberships row to empty string
                    // to allow re-creating users in Identity later if needed.
                    if (isMembershipFormat) {
                        // Runs only after a successful sign-in, so the old membership row is
                        // invalidated only once the password has been proven.
                        await QlmServerUtils.MembershipPasswordHasher<IdentityUser>.InvalidateOldMembershipPasswordAsync(Settings.qlmConnectionString, user.UserName ?? string.Empty);
                    }

                    // Activate the portal license for the authenticated user
                    if (!ActivateLicenseForAuthenticatedUser(out var licenseError)) {
                        result.Success = false;
                        result.ErrorMessage = licenseError;
                        return result;
                    }

                    result.Success = true;
                    // The subject is the name as typed, which may be an email when the lookup
                    // matched by email; a missing Email falls back to that same input.
                    result.Token = _jwtService.GenerateToken(userName, user.Email ?? userName, logo, siteTitle);
                    result.UserName = userName;
                    result.SiteTitle = siteTitle;
                    result.Logo = logo;
                } else if (signInResult.IsLockedOut) {
                    result.Success = false;
                    result.ErrorMessage = Resources.AccountLocked;
                } else if (signInResult.IsNotAllowed) {
                    result.Success = false;
                    result.ErrorMessage = Resources.SignInNotAllowed;
                } else {
                    result.Success = false;
                    result.ErrorMessage = Resources.InvalidCredentials;
                }
            } else {
                // An unknown user gets the same message as a wrong password.
                result.Success = false;
                result.ErrorMessage = Resources.InvalidCredentials;
            }
        } catch (Exception ex) {
            result.Success = false;
            // The exception text is appended to the generic message, so it reaches the caller.
            result.ErrorMessage = Resources.AuthServiceError + ex.Message;
        }

        return result;
    }

    public async Task<AuthenticationResult> AuthenticateExternalAsync(ExternalTokenValidator validator, string provider, string token) {
        // this is the expected structure of the result.
        // however this can be done differently if you want. Just make sure that the
        // external login endpoint will return this structure
        var result = new AuthenticationResult();
        try {
            // On a failed validation the validator's own message is passed through, and no server
            // or license calls are made.
            var externalResult = await validator.ValidateAsync(provider, token);
            if (!externalResult.Success) {
                result.Success = false;
                result.ErrorMessage = externalResult.ErrorMessage;
                return result;
            }

            QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);

            license.DefaultWebServiceUrl = Settings.webServiceUrl;
            license.AdminEncryptionKey = Settings.adminEncryptionKey;
            license.CommunicationEncryptionKey = Settings.communicationEncryptionKey;

            var logo = QlmCustomerSiteApp.GetServerProperty(license, QLMConstants.sm_strPropertyNameCustomerLogoPath);
            var siteTitle = QlmCustomerSiteApp.GetServerProperty(license, QLMConstants.sm_strPropertyNameCustomerSiteTitle);

            // Email is asserted non-null here; this path looks up no Identity user, so a QLM
            // customer record for that email is the only account check.
            var customerInfo = QlmHelper.GetCustomerInfo(license, externalResult.Email!);
            if (customerInfo == null) {
                result.Success = false;
                result.ErrorMessage = Resources.NoCustomerFound;
                return result;
            }

            // Activate the portal license for the external authenticated user
            if (!ActivateLicenseForAuthenticatedUser(out var licenseError)) {
                result.Success = false;
                result.ErrorMessage = licenseError;
                return result;
            }

            result.Success = true;
            result.UserName = externalResult.Email;
            result.Logo = logo;
            // The email fills both the user name and email arguments of the token.
            result.Token = _jwtService.GenerateToken(externalResult.Email!, externalResult.Email!, logo, siteTitle);
            result.SiteTitle= siteTitle;
        } catch (Exception ex) {
            result.Success = false;
            result.ErrorMessage = Resources.AuthServiceError + ex.Message;
        }

        return result;
    }

    /// <summary>
    /// Activates the portal license for an authenticated user.
    /// Returns true if the license is valid and user can proceed.
    /// </summary>
    internal bool ActivateLicenseForAuthenticatedUser(out string returnMsg) {
        // Stays false unless the license validates and needs no further activation; every other
        // outcome only sets returnMsg.
        bool bResult = false;
        returnMsg = string.Empty;
        try {
            string sWebServiceUrl = string.Empty;
            string sCommunicationKey = string.Empty;
        DateTime dtPortalExpirationDate = DateTime.MinValue;
        DateTime dtLastCheckDate = DateTime.MinValue;
            string sPortalProductCode = string.Empty;
            string sKey = string.Empty;
        string sAdminKey = string.Empty;
        string sCustomerContactId = string.Empty;

            // Unlike the callers, no DefaultWebServiceUrl is set; the URL goes straight into
            // GetServerInfoEx instead.
            QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
            license.CommunicationEncryptionKey = Settings.communicationEncryptionKey;
            license.AdminEncryptionKey = Settings.adminEncryptionKey;

                // get the server info from the QLM web services
            license.GetServerInfoEx(Settings.webServiceUrl,
                out sWebServiceUrl,
                out sCommunicationKey,
                out dtPortalExpirationDate,
                out dtLastCheckDate,
                out sPortalProductCode,
                out sKey,
            out sAdminKey,
                out sCustomerContactId);

            // Called before the empty check; an empty key has no pipe, so both outputs come back
            // empty.
            GetPortalLicenseKeys(sKey, out var sPortalActivationKey, out var sPortalComputerKey);
                var portalLicense = new LicenseCheck(false, false);
                var sComputerId = GetComputerId();

            // No stored key means the portal was never licensed, and the message names the web
            // service URL that was asked.
            if (!string.IsNullOrEmpty(sKey)) {
                try {
                    bool bNeedsActivation = false;
                    // First validation uses the stored computer key; it may succeed yet report
                    // that activation is still needed.
                    bool bValid = portalLicense.ValidatePortalLicense(sPortalActivationKey, sPortalComputerKey, sComputerId, false, out bNeedsActivation, out returnMsg);
                    if (bValid && bNeedsActivation) {
                        if (!string.IsNullOrEmpty(sPortalActivationKey)) {
                            ILicenseInfo li = new LicenseInfo();
                            // Activation binds the key to this computer ID and machine name; on
                            // success it validates again with the new computer key from li. If
                            // activation fails, bValid and bNeedsActivation both stay true, so the
                            // flow ends in the needs-activation message.
                            if (portalLicense.ActivatePortalLicense(sPortalActivationKey, sComputerId, Environment.MachineName, ref li)) {
                                bValid = portalLicense.ValidatePortalLicense(sPortalActivationKey, li.ComputerKey, sComputerId, false,
                                    out bNeedsActivation, out returnMsg);
                            }
                        }
                    }

                    // Valid and activated gives true; valid but unactivated, or invalid, gives
                    // false with a message naming the activation or computer key.
                    if (bValid) {
                        if (bNeedsActivation) {
                            returnMsg = string.Format(Resources.LicenseNeedsToBeActivated, sPortalActivationKey);
                        } else {
                            bResult = true;
                            returnMsg = string.Format(Resources.LicenseValid, sKey, returnMsg);
                        }
                    } else {
                        returnMsg = string.Format(Resources.InvalidLicense, sPortalComputerKey, returnMsg);
                    }
                } catch (Exception ex) {
                    // This inner catch names the key in its message, while the outer one covers
                    // failures before a key was read.
                    returnMsg = string.Format(Resources.ExceptionValidatingLicense, sKey, ex.Message);
                }
            } else {
                returnMsg = string.Format(Resources.NoLicenseFound, Settings.webServiceUrl);
            }
        } catch (Exception ex) {
            returnMsg = string.Format(Resources.ExceptionValidatingLicense2, ex.Message);
        }
        return bResult;
    }

    private string GetComputerId() {
        string sComputerId;
        if (Settings.azureService) {
            // On Azure the lowercased web service URL is the computer ID, so the ID comes from
            // configuration rather than from the host name.
            sComputerId = Settings.webServiceUrl.ToLower();
        } else {
            sComputerId = System.Environment.MachineName;
        }
        return sComputerId;
    }

    // Used to reverse engineer the activation key and computer key stored 
    // on the customer site database during the portal installation.
    private void GetPortalLicenseKeys(string key, out string portalActivationKey, out string portalComputerKey) {
        portalActivationKey = string.Empty;
        portalComputerKey = string.Empty;
        // Example: "A|B" gives activation key A and computer key B; "A|B|C" ignores C; "A|" gives
        // A and an empty computer key; "K" without a pipe gives computer key K and an empty
        // activation key.
        if (key.Contains("|")) {
            char[] delimiterChars = { '|' };
            string[] sLicenses = key.Split(delimiterChars);
            if (sLicenses != null) {
                portalActivationKey = sLicenses[0];
                if (sLicenses.Length > 1) {
                    portalComputerKey = sLicenses[1];
                }
            }
        } else {
            // With no activation key, the validation step above skips activation even when it is
            // needed.
            portalComputerKey = key;
        }
    }

}
