/*
 * Sends a multi-factor authentication code to a portal user and reports the outcome as an
 * MFACodeResult carrying a message, an error flag and whether the caller should send the user back
 * to login. SendCodeAsync finds the user from the portal session stored on the HttpContext, then
 * hands off to SendCodeForUserAsync, which can also be called directly with a known user.
 * SendCodeForUserAsync can first run a QR step through QlmMFAUtils. It then checks the server's
 * MFACodeType setting against the user's mobile, asks QlmMultiFactorAuthentication to send the
 * code, and picks a message from how the code was delivered. Each outcome is logged through
 * QlmPortal.LogEvent with its own offset from EErrorCode.Ok.
 */
namespace QlmPortalNetCore.Services;

using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerHelper.Data;
using QlmUtils;

/// <summary>
/// Result of MFA code operation
/// </summary>
public class MFACodeResult
{
    public string Message { get; set; } = String.Empty;
    public bool IsError { get; set; }
    /// <summary>
    /// Only SendCodeAsync's own checks set this to true. SendCodeForUserAsync never sets it, so its
    /// failures leave it false.
    /// </summary>
    public bool ShouldRedirectToLogin { get; set; }
}

/// <summary>
/// Service to handle sending multi-factor authentication codes.
/// Contains logic to work with QlmServerUtils to send email and SMS codes.
/// </summary>
public class MFACodeService
{
    private readonly SignInManager<ApplicationUser> _signInManager;
    /// <summary>
    /// Supplies the connection string, the encryption keys and the server-property manager spMgr
    /// that the send path reads.
    /// </summary>
    private readonly QlmPortalApp QlmPortalApp;
    const String C_QLM_MFACODESERV = "MFACodeService";

    public MFACodeService(
        SignInManager<ApplicationUser> signInManager,
        QlmPortalApp portalApp)
    {
        _signInManager = signInManager;
        QlmPortalApp = portalApp;
    }

    /// <summary>
    /// Sends MFA code to the current logged-in user using the portal session for context
    /// </summary>
    /// <param name="sendQRCode">Whether to send QR code</param>
    /// <param name="httpContext">HttpContext to access session and other resources</param>
    /// <returns>MFACodeResult containing operation result</returns>
    public async Task<MFACodeResult> SendCodeAsync(bool sendQRCode, HttpContext? httpContext)
    {
        // A missing context is handled like a lost session: the caller gets the same
        // expired-session message and is sent back to login.
        if (httpContext == null)
        {
            return new MFACodeResult
            {
                Message = "Session has expired. Please log in again.",
                IsError = true,
                ShouldRedirectToLogin = true
            };
        }

        QlmPortalSession.SessionData? session = QlmPortalSession.RetrieveFromSession(httpContext);
        // Session data without a user ID is treated as no session at all.
        if (session == null || string.IsNullOrEmpty(session.UserId))
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("SendCodeAsync", (int)(EErrorCode.Ok - 51), QlmPortalApp.EventType.Error, "Session", "", "Session lost - user ID not found in session");
            return new MFACodeResult
            {
                Message = "Session has expired. Please log in again.",
                IsError = true,
                ShouldRedirectToLogin = true
            };
        }


        // Get user from session user ID
        // With the user's profile: its mobile is where an SMS code goes.
        var user = await _signInManager.UserManager.Users.Include(u => u.Profile).FirstOrDefaultAsync(u => u.Id == session.UserId);
        // The ID held in session may no longer match a stored user. This message differs from the
        // expired-session one, but it still redirects to login.
        if (user == null)
        {
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("SendCodeAsync", (int)(EErrorCode.Ok - 52), QlmPortalApp.EventType.Error, "Session", "", "Session error - user not found with ID: " + session.UserId);
            return new MFACodeResult
            {
                Message = "User session not found. Please log in again.",
                IsError = true,
                ShouldRedirectToLogin = true
            };
        }


        // Use the existing SendCodeForUserAsync method
        return await SendCodeForUserAsync(sendQRCode, user, httpContext);
    }

    /// <summary>
    /// Sends MFA code for a specific user
    /// </summary>
    /// <param name="sendQRCode">Whether to send QR code</param>
    /// <param name="user">User to send code for</param>
    /// <param name="httpContext">HttpContext to access session and other resources</param>
    /// <returns>MFACodeResult containing operation result</returns>
    public async Task<MFACodeResult> SendCodeForUserAsync(
        bool sendQRCode,
        ApplicationUser user,
        HttpContext? httpContext)
    {
        // Starts with IsError false and an empty Message. Every path below sets both fields before
        // it returns.
        MFACodeResult result = new MFACodeResult();

        // Exceptions from the library calls, the settings lookups or the context setup end in the
        // catch below with a generic message. Exceptions from SendCodeAsync's user query are
        // outside this try.
        try
        {
            QlmPortalApp portalApp = QlmPortalApp;
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("SendCodeForUserAsync", (int)(EErrorCode.Ok - 53), QlmPortalApp.EventType.Audit, "Session", "", "SendCodeForUserAsync - Sending code for user " + user.UserName);
            // The MFA sender's logging level: the portal's, read from the server's settings.
            int mfaServerSetting = portalApp.spMgr.LoggingLevel;

            String code = String.Empty;
            String strMfaResponse = String.Empty;
            String? customerExcludeCompanyEmail = null;
            String endCustomerMessage = String.Empty;
            // The QR path first calls QlmMFAUtils.SendCode. An empty strMfaResponse counts as
            // failure, and the library's endCustomerMessage is shown to the user. On success, its
            // response and customerExcludeCompanyEmail are passed to SendAuthorizationCode below.
            // When sendQRCode is false, they stay empty and null.
            if (sendQRCode)
            {
                QlmServerUtils.QlmMFAUtils.SendCode(user.Email, portalApp.connectionString, portalApp.dataEncryptionKey, out code, out strMfaResponse, out customerExcludeCompanyEmail, out endCustomerMessage);
                if (String.IsNullOrEmpty(strMfaResponse))
                {
                    result.Message = endCustomerMessage;
                    result.IsError = true;
                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("SendCodeForUserAsync", (int)(EErrorCode.Ok - 54), QlmPortalApp.EventType.Error, "Session", "", "SendCodeForUserAsync - Error - " + endCustomerMessage);
                    return result;
                }
            }

            // Both SMS and email delivery need an email here. Without one, the else branch reports
            // an error, even if the profile has a mobile.
            if (!String.IsNullOrEmpty(user.Email))
            {
                var strProfileMobile = user.Profile?.Mobile ?? String.Empty;
                var nMFACodeType = portalApp.spMgr.GetServerPropertyNow(httpContext, "Gateway", "MFACodeType", 0);
                // Stops only when the MFACodeType flag test passes for 4 but fails for 1, this is
                // not a QR send, and the profile has no mobile. If the test for 1 also passes, a
                // missing mobile is let through.
                if (IsUtils.IsMiscPT.CompareFlag(nMFACodeType, 4) &&
                    !IsUtils.IsMiscPT.CompareFlag(nMFACodeType, 1) &&
                    !sendQRCode &&
                    String.IsNullOrEmpty(strProfileMobile))
                {
                    result.Message = String.Format(QlmASPClientResources.Res_MFA_NoMobileAssociatedToUser, user.UserName);
                    result.IsError = true;
                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("SendCodeForUserAsync", (int)(EErrorCode.Ok - 55), QlmPortalApp.EventType.Error, "Session", "", "SendCodeForUserAsync - Error - No mobile number associated to user " + user.UserName);
                    return result;
                }
                // When the flag test for 4 fails, the mobile is blanked, so the send below gets no
                // number even if the profile has one.
                if (!IsUtils.IsMiscPT.CompareFlag(nMFACodeType, 4))
                    strProfileMobile = String.Empty;

                // A fresh QlmContext and QlmMultiFactorAuthentication are built on each call from
                // the portal's settings and this request's context. isResult collects the details
                // of a failed send.
                QlmContext context = new QlmContext(portalApp.connectionString, httpContext);
                QlmMultiFactorAuthentication mfa = new QlmMultiFactorAuthentication(context, portalApp.spMgr, portalApp.communicationEncryptionKey, portalApp.connectionString, mfaServerSetting);
                Brilanor.IsResult isResult = new();

                String sendKeyFormat = "";
                // The QR and plain paths read different Gateway properties for the send format,
                // and each defaults to an empty string.
                if (sendQRCode)
                    sendKeyFormat = portalApp.spMgr.GetServerPropertyNow(httpContext, "Gateway", "SendFormat", "");
                else
                    sendKeyFormat = portalApp.spMgr.GetServerPropertyNow(httpContext, "Gateway", "SendEmailFormat", "");

                // The call sets isMobileRequest to say whether the code went out as a text. It is
                // consulted only after a successful non-QR send, because a QR success is reported
                // first.
                if (mfa.SendAuthorizationCode(user.Email, strProfileMobile, user.Email, sendKeyFormat, String.Empty, EAuthProvider.Qlm, isResult, out bool isMobileRequest, customerExcludeCompanyEmail, strMfaResponse) == false)
                {
                    // The failure message is isResult's text, shown to the user and written to the
                    // log unchanged.
                    var strEvent = isResult.ToString();
                    result.Message = strEvent;
                    result.IsError = true;
                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("SendCodeForUserAsync", (int)(EErrorCode.Ok - 59), QlmPortalApp.EventType.Error, "Session", "", "SendCodeForUserAsync - Error - " + strEvent);
                }
                else if (sendQRCode)
                {
                    // A QR success always reports the email address, using a fixed English string
                    // rather than a resource.
                    result.Message = String.Format("Authorization code was sent to your Email {0}", user.Email);
                    result.IsError = false;
                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("SendCodeForUserAsync", (int)(EErrorCode.Ok - 56), QlmPortalApp.EventType.Audit, "Session", "", "SendCodeForUserAsync - QR code sent to " + user.Email);
                }
                else if (isMobileRequest)
                {
                    // strProfileMobile here is the value left after the flag check above, so it is
                    // the profile's mobile.
                    result.Message = String.Format(QlmASPClientResources.Res_MFA_AuthorizationCodeTexted, strProfileMobile);
                    result.IsError = false;
                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("SendCodeForUserAsync", (int)(EErrorCode.Ok - 57), QlmPortalApp.EventType.Audit, "Session", "", "SendCodeForUserAsync - Authorization code texted to " + strProfileMobile);
                }
                else
                {
                    result.Message = String.Format(QlmASPClientResources.Res_MFA_AuthorizationCodeEmailed, user.Email);
                    result.IsError = false;
                    QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("SendCodeForUserAsync", (int)(EErrorCode.Ok - 58), QlmPortalApp.EventType.Audit, "Session", "", "SendCodeForUserAsync - Authorization code emailed to " + user.Email);
                }
            }
            else
            {
                //NO USER NOR MOBILE FOUND
                String strEvent = String.Format("No email or mobile number is associated to user {0}", user.UserName ?? "Unknown");
                // Although the message mentions a mobile number, this branch is reached only when
                // the email is empty.
                result.Message = strEvent;
                result.IsError = true;
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("SendCodeForUserAsync", (int)(EErrorCode.Ok - 60), QlmPortalApp.EventType.Error, "Session", "", "SendCodeForUserAsync - Error - User not found.");
                return result;
            }
        }
        catch (Exception ex)
        {
            // The exception text goes only to the log; the user sees this generic message.
            result.Message = "An error occurred while sending the authorization code.";
            result.IsError = true;
            QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent("SendCodeForUserAsync", (int)(EErrorCode.Ok - 61), QlmPortalApp.EventType.Error, "Session", "", "SendCodeForUserAsync - Error - " + ex.Message);
        }

        // Reached after one of the four send outcomes or after the catch. The other failures have
        // already returned above.
        return result;
    }
}
