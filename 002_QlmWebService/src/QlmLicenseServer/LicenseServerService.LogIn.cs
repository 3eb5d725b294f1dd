using System;
using sysDiag = System.Diagnostics;
namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        #region Web Methods (3 / 9)

        /// <summary>
        /// Log on using the given username and password.
        /// </summary>
        /// <param name="qlmContext">Qlm context for this operation.</param>
        /// <param name="qlmIdentityUserManager">Manage (add, lookup, remove, etc) user accounts for a given user store.</param>
        /// <param name="username">The name of the user to verify; username can either be encrypted or not depending on the client side encryption method.</param>
        /// <param name="ePassword">The password for this user; password must be encrypted with the client side encryption method.</param>
        /// <param name="response">
        /// Xml string containing information about the request.  
        /// The response will be valid Xml starting with a &lt;Response&gt; node.
        /// </param>
        public static void LogIn(QlmServerHelper.QlmContext qlmContext,
                                 QlmServerUtils.QlmIdentityUserManager qlmIdentityUserManager,
                                 String username,
                                 String ePassword,
                                 out String response)
        {
            String decPassword = String.Empty;
            String errorMessage = String.Empty;
            response = String.Empty;
            QlmLicenseLib.EServerErrorCode errorCode;
            Brilanor.IsResult resp = new Brilanor.IsResult();
            try
            {
                resp.WriteStartElement(ReadmeStrings.WEBMETHOD_LOGIN);
                // Unlike the admin methods, this runs no license check and decrypts the password
                // with the communication key; the username is passed through exactly as received.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext,
                                                                         ePassword,
                                                                         QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(),
                                                                         ReadmeStrings.WEBMETHOD_LOGIN,
                                                                         ref decPassword,
                                                                         ref errorMessage, out errorCode) == false)
                {
                    resp.WriteError(errorMessage, (int)errorCode);
                    return;
                }

                // .Result blocks until the check completes; an exception thrown by the task is
                // caught below.
                if (qlmIdentityUserManager.ValidateUserAsync(username, decPassword, qlmContext).Result == false)
                {
                    // Code 2103 is used both for bad credentials and for exceptions during login.
                    resp.WriteError(ReadmeStrings.RESOURCE_ERROR_UsernameOrPasswordInvalid, 2103);
                }
                else
                {
                    // On success the result is just the username as it was sent.
                    String strResult = String.Format("{0}", username);
                    resp.WriteResult(strResult);
                }
            }
            catch (Exception ex)
            {
                // The username is included in both the reply and the event log entry (event 6040).
                String eMessage = String.Format("An error has occured for username '{0}'. The error message was: {1}",
                                                username,
                                                ex.Message);
                LogEvent(qlmContext, ReadmeStrings.WEBMETHOD_LOGIN, 6040, QlmLicenseLib.QlmEventType.Error, ReadmeStrings.WEBMETHOD_LOGIN, String.Empty, eMessage);
                resp.WriteError(eMessage, 2103);
            }
            finally
            {
                resp.WriteFullEndElement();
                response = resp.GetResult();
            }
        }
        #endregion
    }
}
