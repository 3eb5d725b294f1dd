/*
 * Handles a web-method request that removes one license settings template row by its numeric
 * identifier and returns the outcome as XML from a single Brilanor.IsResult writer. The request
 * passes a server license check and then ValidateRequest, which fills templateName from the
 * admin-encrypted eTemplateName. That name only appears in the response text; which row is deleted
 * depends solely on templateID. Each failure writes one error into the open element and returns,
 * and the finally block closes the element and sets response.
 */
using System;
using QLicenseSettingsTemplatesTableAdapter = CalneLio.LicenseSettingsTemplatesDsTableAdapters.LicenseSettingsTemplatesTableAdapter;
using sysDiag = System.Diagnostics;
namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        #region Web Methods (8 / 9)
        /// <summary>
        /// Removes the license settings template specified by the given template identifier;
        /// this allows the user to remove any license settings templates that are no longer active.
        /// </summary>
        /// <param name="qlmContext">Qlm context for this operation.</param>
        /// <param name="eTemplateName">A brief text describing the license settings template (encrypted with the admin encryption method).</param>
        /// <param name="templateID">Template identifier.</param>
        /// <param name="response">
        /// Xml string containing information about the request.  
        /// The response will be valid Xml starting with a &lt;Response&gt; node.
        /// </param>
        public static void DeleteLicenseSettingsTemplate(QlmServerHelper.QlmContext qlmContext,
                                                         string eTemplateName,
                                                         int templateID,
                                                         out string response)
        {
            int rowCount = 0;
            string templateName = String.Empty;
            response = String.Empty;
            Brilanor.IsResult resp = new Brilanor.IsResult();
            try
            {
                // The element is opened before any check, so even a license failure produces a
                // complete element around its error.
                resp.WriteStartElement(ReadmeStrings.WEBMETHOD_DELETE_LICENSE_SETTINGS_TEMPLATE);
                
                string strErrorMsg = String.Empty;
                // Check License using License Key
                bool lvc = QlmRestService.QlmLicenseServiceRest.CheckLicense(resp, out strErrorMsg);
                // This check runs before ValidateRequest; on failure nothing is deleted, and the
                // error is written without a numeric code.
                if (lvc == false)
                {
                    resp.WriteError(strErrorMsg);
                    return;
                }
                
                string errorMessage = String.Empty;
                QlmLicenseLib.EServerErrorCode errorCode;
                // ValidateRequest fills templateName from eTemplateName using the admin encryption
                // key; a false return ends the request with its error message and code.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext,
                                                                         eTemplateName,
                                                                         QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(),
                                                                         ReadmeStrings.WEBMETHOD_DELETE_LICENSE_SETTINGS_TEMPLATE,
                                                                         ref templateName,
                                                                         ref errorMessage,
                                                                         out errorCode) == false)
                {
                    resp.WriteError(errorMessage, (int)errorCode);
                    return;
                }

                QLicenseSettingsTemplatesTableAdapter templatesAdapter = new QLicenseSettingsTemplatesTableAdapter();
                // Must be set before DeleteTemplate so that the delete runs against the database
                // named by the context.
                templatesAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                // Only templateID is passed, so the name supplied in the request has no effect on
                // which row is removed.
                rowCount = templatesAdapter.DeleteTemplate(templateID);

                // Example: a templateID that matches one row gives rowCount 1 and the deleted
                // message; an ID that matches no row gives 0 and error code 3000, with
                // templateName in the text.
                if (rowCount > 0)
                {
                    resp.WriteResult(String.Format(ReadmeStrings.RESOURCE_RetString29, templateName));
                }
                else
                {
                    String strErrMsg = String.Format(ReadmeStrings.RESOURCE_ERROR_LicenseSettingsTemplateNotDeleted, templateName);
                    resp.WriteError(strErrMsg, 3000);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the license check, validation or adapter end up here; the raw
                // message goes to the event log under "Delete License Settings Template", and a
                // wrapped version goes to the client.
                String eMessage = String.Format("An error has occured. The error message was: {0}",
                        ex.Message);
                LogEvent(qlmContext,
                                    "Delete License Settings Template",
                                    6145,
                                    QlmLicenseLib.QlmEventType.Error,
                                    ReadmeStrings.WEBMETHOD_DELETE_LICENSE_SETTINGS_TEMPLATE,
                                    String.Empty,
                                    ex.Message);
                resp.WriteError(eMessage, 3000);
            }
            finally
            {
                // Also runs after the early returns, so response always holds a closed element.
                resp.WriteFullEndElement();
                response = resp.GetResult();
            }
        }
        #endregion
    }
}
