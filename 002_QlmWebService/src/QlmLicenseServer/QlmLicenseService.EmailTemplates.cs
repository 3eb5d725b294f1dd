/*
 * These partial-class methods are request handlers of the license service. Each one builds an
 * IsResult document under a root element. All but the product lookup first decrypt and check the
 * caller's request through QlmLicenseServiceRest.ValidateRequest. Each then does one database or
 * email-template operation and writes a result or an error into the document. Every method closes
 * the root element in its finally block and copies the text into its out result, so an early
 * return or a caught exception still yields a complete document. Caught exceptions are logged
 * through LogEvent with a per-method event number, then written as errors.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Data.OleDb;

using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio;
using QlmRestService;
using QlmWebService;
using QlmWebService.Model.SOAP;
using Brilanor;

using Newtonsoft.Json;

using IsUtils;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        #region GetOrder

        /// <summary>
        /// Stores the given productProperties string against one license key. The key arrives
        /// encrypted in eActivationKey and is decrypted by ValidateRequest before any database work
        /// is done. The response is always produced in the finally block, so every exit path,
        /// including the early returns and the catch, yields a closed root element.
        /// </summary>
        public static void SetProductProperties(QlmContext qlmContext, string eActivationKey, string productProperties, out string response)
        {
            CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter table = null;
            // Starts at -1 so the catch path never sees a stale row count; it is only replaced by
            // the adapter's return value.
            int result = -1;
            IsResult txtResult = new IsResult();
            string activationKey = string.Empty;
            try
            {
                txtResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
                string sJson = string.Empty;

                // Runs before any decryption: when the check fails, sJson carries the message
                // written as the error, and no key is read or table touched.
                if (!QlmLicenseServiceRest.CheckLicense(txtResult, out sJson))
                {
                    txtResult.WriteError(sJson);
                    return;
                }

                string encryptionKey;

                // The decryption key depends on the enableWebHooks server property, with true
                // passed as its third argument. When the property is on, the admin key is used,
                // otherwise the communication key, so a sender must encrypt with whichever key
                // matches the server's current setting.
                if (QlmLicenseServiceRest.GetServerProperty(qlmContext, "enableWebHooks", true))
                { 
                    encryptionKey = QlmLicenseServiceRest.GetAdminEncryptionKey(); 
                }
                else 
                { 
                    encryptionKey = QlmLicenseServiceRest.GetCommunicationEncryptionKey(); 
                }

                string jContext = string.Empty;
                string sError = string.Empty;
                QlmLicenseLib.EServerErrorCode iErrorCode;

                // On success activationKey holds the decrypted key. On failure the validator's own
                // message and error code go to the caller unchanged.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, encryptionKey, "SetProductProperties", ref activationKey, ref sError, out iErrorCode))
                {
                    txtResult.WriteError(sError, (int)iErrorCode);
                    return;
                }

                // Separators are stripped before the update, so "AB-CD-EF" is sent to the adapter
                // as "ABCDEF". The success or failure message also shows this dashless form.
                activationKey = activationKey.Replace("-", "");

                table = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();

                DbUtils.SetDbConnection(table.Connection, qlmContext.ConnectionString);
                // The connection string is set on the adapter first, so the update runs against
                // the database named by this request's context.
                result = table.SetProductProperties(productProperties, activationKey);

                // Only a positive return counts as an update. Zero or a negative value is reported
                // as "not updated" with code 200, not as an exception.
                if (result > 0)
                {
                    txtResult.WriteResult(String.Format(QlmLicenseServiceRest.GetResource("NLMK_ProductXHasBeenUpdated"), activationKey));
                }
                else
                {
                    txtResult.WriteError(String.Format(QlmLicenseServiceRest.GetResource("NLMK_ProductXHasNotBeenUpdated"), activationKey), 200);
                }
            }
            catch (Exception ex)
            {
                // activationKey is still empty here if the exception came before ValidateRequest
                // filled it, so the logged message then names no key.
                string sError = string.Format(QlmLicenseServiceRest.GetResource("NLMK_ErrorUpdatingProductX_X"), activationKey, LogException(ex));

                LogEvent(qlmContext, QlmLicenseLib.ActivityLogEntryType.UpdateProduct, 5085, QlmLicenseLib.QlmEventType.Error, "SetProductProperties", string.Empty, sError);

                txtResult.WriteError(sError, 3000);
            }
            finally
            {
                txtResult.WriteFullEndElement();
                response = txtResult.GetResult();
            }
        }

        /// <summary>
        /// Decrypts eFilter with the admin key into jContext, then hands it to
        /// GetDataSetWithWriter, which fills dataSet and writes into the same txtResult. Whatever
        /// that call places in result is replaced in the finally block by the document text.
        /// </summary>
        public static void GetOrder(QlmContext qlmContext, string eFilter, ref string dataSet, out string result)
        {
            IsResult txtResult = new IsResult();
            DbConnection connection = null;
            string jContext = string.Empty;
            try
            {
                result = string.Empty;
                txtResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
                // Cleared before validation, so a caller's incoming dataSet never comes back when
                // the request is rejected or throws.
                dataSet = string.Empty;
                string sError = string.Empty;
                QlmLicenseLib.EServerErrorCode iErrorCode;

                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eFilter, QlmLicenseServiceRest.GetAdminEncryptionKey(), "GetOrder", ref jContext, ref sError, out iErrorCode))
                {
                    txtResult.WriteError(sError, (int)iErrorCode);
                    return;
                }

                QlmLicenseServiceRest.GetDataSetWithWriter(qlmContext, "QlmLicenseService", jContext, txtResult, ref dataSet, out result);
            }
            catch (Exception ex)
            {
                // jContext holds the decrypted filter only if validation had already succeeded;
                // otherwise the message carries an empty string.
                string sError = string.Format("Error1_X", jContext, LogException(ex));

                LogEvent(qlmContext, QlmLicenseLib.ActivityLogEntryType.Configuration, 1500, QlmLicenseLib.QlmEventType.Error, "GetOrder", string.Empty, sError);

                txtResult.WriteError(ex, String.Format(QlmLicenseServiceRest.GetResource("Error13")), 3000);

            }
            finally
            {
                if (connection != null)
                {
                    DbUtils.DisposeDbConnection(connection);
                }
                txtResult.WriteFullEndElement();
                result = txtResult.GetResult();
            }
        }

        /// <summary>
        /// Upload email templates.
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="eVersion">Encrypted JSON string: {"version": "14.3", "eValue":"1343"}</param>
        /// <param name="emailTemplates">Email template content.</param>
        /// <param name="result"></param>
        public static void UploadEmailTemplates(QlmContext qlmContext, string eVersion, byte[] emailTemplates, out string result)
        {
            IsResult txtResult = new IsResult();
            result = string.Empty;
            try
            {
                txtResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                // Feature gate: the server property enableUploadEmailTemplates is read, with the
                // application setting of the same name passed as its third argument. When it is
                // off, the call answers with code 7 before any decryption or unpacking.
                if (!QlmLicenseServiceRest.GetServerProperty(qlmContext, "enableUploadEmailTemplates", QlmWebService.Properties.Settings.Default.enableUploadEmailTemplates))
                {
                    txtResult.WriteError(QlmLicenseServiceRest.GetResource("X0009_AccountNotFound_X"), 7);
                    return;
                }

                string sjContext = string.Empty;
                string sError = string.Empty;
                QlmLicenseLib.EServerErrorCode iErrorCode;

                // Uploads are checked with the admin key, the same key used by the download, names
                // and mail handlers below.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eVersion, QlmLicenseServiceRest.GetAdminEncryptionKey(), "UploadEmailTemplates", ref sjContext, ref sError, out iErrorCode))
                {
                    txtResult.WriteError(sError, (int)iErrorCode);
                    return;
                }

                QlmEmailTemplatesMgr templatesMgr = new QlmEmailTemplatesMgr(qlmContext, QlmWebService.Properties.Settings.Default.communicationEncryptionKey, string.Empty);
                // The manager logs its own failure (a package it cannot read, a database it cannot reach) and answers
                // false: written as the error, so the caller does not read a success with nothing stored.
                if (!templatesMgr.UnpackageEmailTemplates(emailTemplates))
                {
                    txtResult.WriteError(QlmLicenseServiceRest.GetResource("GeneralError"), 3000);
                    return;
                }
                // Reached only after a successful unpack, so a rejected or failed upload leaves
                // the configuration timestamp unchanged. Success writes no result element, so the
                // document then holds only the empty root.
                QlmLicenseServiceRest.UpdateServerConfigurationTimestamp(qlmContext);
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, QlmLicenseLib.ActivityLogEntryType.Configuration, 2045, QlmLicenseLib.QlmEventType.Error, "UploadEmailTemplates", string.Empty, LogException(ex));
                txtResult.WriteError(ex, String.Format(QlmLicenseServiceRest.GetResource("GeneralError")), 3000);
            }
            finally
            {
                txtResult.WriteFullEndElement();
                result = txtResult.GetResult();
            }
        }

        /// <summary>
        /// Download email templates
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="eVersion">Encrypted JSON string: {"version": "14.3", "eValue":"1343"}</param>
        /// <param name="emailTemplates"></param>
        /// <param name="result"></param>
        public static void DownloadEmailTemplates(QlmContext qlmContext, string eVersion, ref byte[] emailTemplates, out string result)
        {
            IsResult txtResult = new IsResult();
            result = string.Empty;
            try
            {
                txtResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                string sjContext = string.Empty;
                string sError = string.Empty;
                QlmLicenseLib.EServerErrorCode iErrorCode;
                // The decrypted payload is not passed on; validation alone decides whether the
                // templates are packaged.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eVersion, QlmLicenseServiceRest.GetAdminEncryptionKey(), "DownloadEmailTemplates", ref sjContext, ref sError, out iErrorCode))
                {
                    txtResult.WriteError(sError, (int)iErrorCode);
                    return;
                }

                QlmEmailTemplatesMgr templatesMgr = new QlmEmailTemplatesMgr(qlmContext, QlmWebService.Properties.Settings.Default.communicationEncryptionKey, string.Empty);
                // emailTemplates is filled by reference. On validation failure or an exception it
                // keeps whatever value the caller passed in; the manager's false (a database it cannot reach) is the error.
                if (!templatesMgr.PackageEmailTemplates(ref emailTemplates))
                    txtResult.WriteError(QlmLicenseServiceRest.GetResource("GeneralError"), 3000);
            }
            catch (Exception ex)
            {
                // Event number 2045 is also used by the upload and by the product lookup, so log
                // entries are told apart by the method name passed next to it.
                LogEvent(qlmContext, QlmLicenseLib.ActivityLogEntryType.Configuration, 2045, QlmLicenseLib.QlmEventType.Error, "DownloadEmailTemplates", string.Empty, LogException(ex));
                txtResult.WriteError(ex, String.Format(QlmLicenseServiceRest.GetResource("GeneralError")), 3000);
            }
            finally
            {
                txtResult.WriteFullEndElement();
                result = txtResult.GetResult();
            }
        }

        /// <summary>
        /// Download the names of the email templates
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="eVersion">Encrypted JSON string: {"version": "14.3", "eValue":"1343"}</param>
        /// <param name="emailTemplatesNames"></param>
        /// <param name="result"></param>
        public static void DownloadEmailTemplatesName(QlmContext qlmContext, string eVersion, ref string emailTemplatesNames, out string result)
        {
            IsResult txtResult = new IsResult();
            result = string.Empty;
            // Cleared before the try, so an early return or an exception hands back an empty
            // string rather than the caller's value.
            emailTemplatesNames = string.Empty;
            try
            {
                txtResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                string jContext = string.Empty;
                string sError = string.Empty;
                QlmLicenseLib.EServerErrorCode iErrorCode;
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eVersion, QlmLicenseServiceRest.GetAdminEncryptionKey(), "DownloadEmailTemplatesName", ref jContext, ref sError, out iErrorCode))
                {
                    txtResult.WriteError(sError, (int)iErrorCode);
                    return;
                }

                QlmEmailTemplatesMgr templatesMgr = new QlmEmailTemplatesMgr(qlmContext, QlmWebService.Properties.Settings.Default.communicationEncryptionKey, string.Empty);
                // The names travel back through the out parameter, not inside the result document.
                // The document gets only a "Success" result or an error with code 3000.
                if (!templatesMgr.GetEmailTemplatesName(out emailTemplatesNames))
                    txtResult.WriteError("GeneralError", 3000);
                else
                    txtResult.WriteResult(String.Format("Success"));
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, QlmLicenseLib.ActivityLogEntryType.Configuration, 6310, QlmLicenseLib.QlmEventType.Error, "DownloadEmailTemplatesName", string.Empty, LogException(ex));
                txtResult.WriteError(ex, "GeneralError", 3000);
            }
            finally
            {
                txtResult.WriteFullEndElement();
                result = txtResult.GetResult();
            }
        }

        /// <summary>
        /// Send an email.
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="eEmail">Encrypted JSON string: {"email": "user@example.com", "key":"QLM123XYZ-QLM123XYZ-QLM123XYZ"}</param>
        /// <param name="emailTemplateName"></param>
        /// <param name="result"></param>
        public static void SendMail(QlmContext qlmContext, string eEmail, string emailTemplateName, string activationKey, out string result)
        {
            IsResult txtResult = new IsResult();
            result = string.Empty;
            try
            {
                txtResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
                string jEmail = string.Empty;
                string sError = string.Empty;
                QlmLicenseLib.EServerErrorCode iErrorCode;
                // The decrypted text in jEmail is used as the recipient of the action built below.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eEmail, QlmLicenseServiceRest.GetAdminEncryptionKey(), "SendMail", ref jEmail, ref sError, out iErrorCode))
                {
                    txtResult.WriteError(sError, (int)iErrorCode);
                    return;
                }

                string emailAccount = QlmLicenseServiceRest.GetServerProperty(qlmContext, "NotificationEmailAccount", "DefaultEmailAccount", "DefaultEmailAccount");
                // The bcc and reply values come from the NotificationEmailAccount property group,
                // with an empty string passed as the last argument for each.
                string bcc = QlmLicenseServiceRest.GetServerProperty(qlmContext, "NotificationEmailAccount", "bcc", "");
                string reply = QlmLicenseServiceRest.GetServerProperty(qlmContext, "NotificationEmailAccount", "reply", "");

                // The manager receives a list holding exactly one action. That action carries the
                // template name, the key without dashes, the recipient and sendMail set to true.
                List<WebHookAction> actions = new List<WebHookAction>();
                WebHookAction qlmmailAction = new WebHookAction();
                qlmmailAction.emailTemplate = emailTemplateName;
                // A null activationKey throws here. The exception is caught below, logged with
                // event 6315 and written with code 2327.
                qlmmailAction.keys = activationKey.Replace("-", "");
                qlmmailAction.email = jEmail;
                qlmmailAction.name = "SendMail";
                qlmmailAction.sendMail = true;
                actions.Add(qlmmailAction);

                QlmEmailTemplatesMgr templatesMgr = new QlmEmailTemplatesMgr(qlmContext, QlmWebService.Properties.Settings.Default.communicationEncryptionKey, string.Empty);
                // The HTTP context, reply, bcc and the service's logging level are passed through.
                // The returned result flag alone chooses between the success and error branches.
                SoSendMailResult mailResult = templatesMgr.EmailOrderInformation(qlmContext.HttpContext, actions, emailTemplateName, reply, bcc, QlmLicenseServiceRest.LoggingLevel);
                if (mailResult.result)
                {
                    if (!string.IsNullOrEmpty(mailResult.errorMessage))
                    {
                        SoSendMailResult sentResult = mailResult;
                        sentResult.errorMessage = $"Email to {jEmail} for Template {emailTemplateName} was sent to ";
                    }
                    txtResult.WriteResult(mailResult.errorMessage);
                }
                else
                {
                    // The failure message is formatted from a resource with the recipient and the
                    // manager's own error text. It uses code 2327, the same code as the exception
                    // path.
                    txtResult.WriteError(String.Format(QlmLicenseServiceRest.GetResource("X7000_X_OperationFailed_X"), jEmail, mailResult.errorMessage), 2327);
                }
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, (ActivityLogEntryType.SendNotificationEmail), 6315, QlmLicenseLib.QlmEventType.Error, "SendMail", string.Empty, LogException(ex));
                txtResult.WriteError(ex, "GeneralError", 2327);
            }
            finally
            {
                txtResult.WriteFullEndElement();
                result = txtResult.GetResult();
            }
        }

        /// <summary>
        /// Looks a product up by the vendor's identifier without decrypting or validating anything.
        /// The root element is named after the method rather than the shared root. All three
        /// outputs start at -1, and they stay -1 when no row matches or the query throws.
        /// </summary>
        public static void GetProductByVendorProductID(QlmContext qlmContext, string vendorProductID, out int productID, out int major, out int minor, out string result)
        {
            productID = -1;
            major = -1;
            minor = -1;
            IsResult txtResult = new IsResult();
            try
            {
                txtResult.WriteStartElement("GetProductByVendorProductID");

                CalneLio.ProductsDsTableAdapters.ProductsTableAdapter table = new CalneLio.ProductsDsTableAdapters.ProductsTableAdapter();
                ProductsDs.ProductsDataTable dataTable = null;

                DbUtils.SetDbConnection(table.Connection, qlmContext.ConnectionString);
                dataTable = table.GetProductByVendorProductID(vendorProductID);
                // When several rows match, each one overwrites the outputs, so the last row
                // returned wins. For example, rows with IDs 4 and 9 leave productID as 9.
                foreach (ProductsDs.ProductsRow item in dataTable)
                {
                    productID = item.ID;
                    // Major and Minor are converted with Convert.ToInt32, so a stored value that
                    // cannot be converted throws and lands in the catch block.
                    major = Convert.ToInt32(item.Major);
                    minor = Convert.ToInt32(item.Minor);
                }

                // The summary is written even when nothing matched. A miss therefore reads
                // "productID: -1, Major -1, Minor -1" as a result, not as an error.
                txtResult.WriteResult(string.Format("productID: {0}, Major {1}, Minor {2}", productID, major, minor));
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, QlmLicenseLib.ActivityLogEntryType.Configuration, 2045, QlmLicenseLib.QlmEventType.Error, "GetProductByVendorProductID", string.Empty, LogException(ex));
                // Shares event number 2045 and error code 3000 with the template handlers; the
                // method name argument identifies the source.
                txtResult.WriteError(ex, String.Format(QlmLicenseServiceRest.GetResource("GeneralError")), 3000);
            }
            finally
            {
                txtResult.WriteFullEndElement();
                result = txtResult.GetResult();
            }
        }

        #endregion    
    }
}
