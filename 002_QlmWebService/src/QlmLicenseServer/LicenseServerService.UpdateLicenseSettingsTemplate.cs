/*
 * Handles a web-method request that replaces the name, category and settings XML of an existing
 * license settings template row, reporting the outcome as XML from one Brilanor.IsResult writer.
 * The steps run in a fixed order: server license check, then ValidateRequest, which fills
 * templateName from the admin-encrypted eTemplateName, then UpdateTemplate on the context's
 * connection. The first failure writes an error and returns. Exceptions are logged and reported,
 * and the finally block always closes the element and stores the XML in response.
 */
using System;
using sysDiag = System.Diagnostics;
namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        #region Web Methods (9 / 9)
        /// <summary>
        /// Updates an existing license settings template.
        /// </summary>
        /// <param name="qlmContext">Qlm context for this operation.</param>
        /// <param name="eTemplateName">A brief name for the license settings template (encrypted with the admin encryption method).</param>
        /// <param name="templateID">Unique license settings template identifier.</param>
        /// <param name="templateCategory">A brief text describing the template category</param>
        /// <param name="licenseInfoXml">Xml string containing the license settings to be associated with this template</param>
        /// <param name="response">
        /// Xml string containing information about the request.  
        /// The response will be valid Xml starting with a &lt;Response&gt; node.
        /// </param>
        public static void UpdateLicenseSettingsTemplate(QlmServerHelper.QlmContext qlmContext,
                                                         string eTemplateName,
                                                         int templateID,
                                                         string templateCategory,
                                                         string licenseInfoXml,
                                                         out string response)
        {
            int rowCount = 0;
            string templateName = String.Empty;
            response = String.Empty;
            // A single writer is shared by the success, failure and exception paths.
            Brilanor.IsResult resp = new Brilanor.IsResult();
            try
            {
                // Opened first so that every result or error is written inside this method's
                // element.
                resp.WriteStartElement(ReadmeStrings.WEBMETHOD_UPDATE_LICENSE_SETTINGS_TEMPLATE);
                string strErrorMsg = String.Empty;
                // Check License using License Key
                bool lvc = QlmRestService.QlmLicenseServiceRest.CheckLicense(resp, out strErrorMsg);
                // A failed license check ends the request before validation or any database
                // access; its error is written without a numeric code.
                if (lvc == false)
                {
                    resp.WriteError(strErrorMsg);
                    return;
                }

                string errorMessage = String.Empty;
                QlmLicenseLib.EServerErrorCode errorCode;
                // Uses the admin encryption key, not the communication key; on success
                // templateName holds the value that is written into the row and used in the
                // messages.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext,
                                                                         eTemplateName,
                                                                         QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(),
                                                                         ReadmeStrings.WEBMETHOD_UPDATE_LICENSE_SETTINGS_TEMPLATE,
                                                                         ref templateName,
                                                                         ref errorMessage,
                                                                         out errorCode) == false)
                {
                    resp.WriteError(errorMessage, (int)errorCode);
                    return;
                }

                CalneLio.LicenseSettingsTemplatesDsTableAdapters.LicenseSettingsTemplatesTableAdapter templatesAdapter = new CalneLio.LicenseSettingsTemplatesDsTableAdapters.LicenseSettingsTemplatesTableAdapter();
                // Must be assigned before UpdateTemplate, because the update runs over this
                // connection.
                templatesAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                // Unlike AddTemplate, templateID is passed last here; it selects the row, and the
                // three values before it are the new contents.
                rowCount = templatesAdapter.UpdateTemplate(templateName,
                                                           templateCategory,
                                                           licenseInfoXml,
                                                           templateID);


                // Zero affected rows, for example when templateID matches no row, is reported as
                // not updated with code 3000 rather than as an exception.
                if (rowCount > 0)
                {
                    // The success text uses RESOURCE_RetString28, the same format string
                    // AddLicenseSettingsTemplate uses, with templateName filled in.
                    resp.WriteResult(String.Format(ReadmeStrings.RESOURCE_RetString28, templateName));
                }
                else
                {
                    String strError = String.Format(ReadmeStrings.RESOURCE_ERROR_RET_LicenseSettingsTemplateNotUpdated, templateName);
                    resp.WriteError(strError, 3000);
                }
            }
            catch (Exception ex)
            {
                // The client receives the exception message wrapped in this sentence, while
                // LogEvent records the bare message under "Update License Settings Template".
                String eMessage = String.Format("An error has occured. The error message was: {0}",
                        ex.Message);
                LogEvent(qlmContext,
                     "Update License Settings Template",
                     6155,
                     QlmLicenseLib.QlmEventType.Error,
                     ReadmeStrings.WEBMETHOD_UPDATE_LICENSE_SETTINGS_TEMPLATE,
                     String.Empty,
                     ex.Message);
                resp.WriteError(eMessage, 3000);
            }
            finally
            {
                // Runs after the early returns as well, so the element is closed before GetResult
                // produces the response text.
                resp.WriteFullEndElement();
                response = resp.GetResult();
            }
        }
        #endregion
    }
}
