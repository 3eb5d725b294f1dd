/*
 * Handles a web-method request that inserts a license settings template row and reports the
 * outcome as XML, all of it built in one Brilanor.IsResult writer. The request first passes a
 * server license check. ValidateRequest then fills templateName from the admin-encrypted
 * eTemplateName, and the table adapter's AddTemplate runs against the context's connection string.
 * Each failure writes one error into the open element and returns. The finally block closes that
 * element and copies the XML into response, so the caller gets a response even after an early
 * return or an exception.
 */
using System;
using QLicenseSettingsTemplatesTableAdapter = CalneLio.LicenseSettingsTemplatesDsTableAdapters.LicenseSettingsTemplatesTableAdapter;
using sysDiag = System.Diagnostics;
namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        #region Web Methods (7 / 9)
        /// <summary>
        /// Add License Settings Template to the Server's table of license settings templates
        /// </summary>
        /// <param name="qlmContext">Qlm context for this operation.</param>
        /// <param name="eTemplateName">A brief text describing the license settings template (encrypted with the admin encryption method).</param>
        /// <param name="templateCategory">A brief text describing the template category</param>
        /// <param name="licenseInfoXml">Xml string containing the license settings to be associated with this template</param>
        /// <param name="response">
        /// Xml string containing information about the request.  
        /// The response will be valid Xml starting with a &lt;Response&gt; node.
        /// </param>
        public static void AddLicenseSettingsTemplate(QlmServerHelper.QlmContext qlmContext,
                                                      string eTemplateName,
                                                      string templateCategory,
                                                      string licenseInfoXml,
                                                      out string response)
        {
            // Holds the affected-row count from AddTemplate; the success branch below needs it to
            // be above zero.
            int rowCount = 0;
            string templateName = String.Empty;
            response = String.Empty;
            // The same writer collects the output of every path, and GetResult in the finally
            // block reads it back.
            Brilanor.IsResult resp = new Brilanor.IsResult();
            try
            {
                // Opens the element named after this web method; every later WriteResult or
                // WriteError lands inside it until the finally block closes it.
                resp.WriteStartElement(ReadmeStrings.WEBMETHOD_ADD_LICENSE_SETTINGS_TEMPLATE);
                string strErrorMsg = String.Empty;
                // Check License using License Key
                bool lvc = QlmRestService.QlmLicenseServiceRest.CheckLicense(resp, out strErrorMsg);
                // A failed server license check stops before the request is validated, so the
                // template table is never touched; unlike the other failures, this error carries
                // no numeric code.
                if (lvc == false)
                {
                    resp.WriteError(strErrorMsg);
                    return;
                }

                string errorMessage = String.Empty;
                QlmLicenseLib.EServerErrorCode errorCode;
                // ValidateRequest is given the admin encryption key and fills templateName from
                // eTemplateName; templateName is only used for the insert and the messages once
                // this returns true.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext,
                                                                         eTemplateName,
                                                                         QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(),
                                                                         ReadmeStrings.WEBMETHOD_ADD_LICENSE_SETTINGS_TEMPLATE,
                                                                         ref templateName,
                                                                         ref errorMessage,
                                                                         out errorCode) == false)
                {
                    // The error code from ValidateRequest is passed on as its integer value.
                    resp.WriteError(errorMessage, (int)errorCode);
                    return;
                }

                QLicenseSettingsTemplatesTableAdapter templatesAdapter = new QLicenseSettingsTemplatesTableAdapter();
                // Points the adapter at the database named by the context; this has to happen
                // before AddTemplate, which runs on this connection.
                templatesAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                rowCount = templatesAdapter.AddTemplate(templateName,
                                                        templateCategory,
                                                        licenseInfoXml);

                // Example: if AddTemplate returns 1, the success text is written with templateName
                // filled in; if it returns 0, the not-added error is written with code 3000.
                if (rowCount > 0)
                {
                    resp.WriteResult(String.Format(ReadmeStrings.RESOURCE_RetString28, templateName));
                }
                else
                {
                    String strError = String.Format(ReadmeStrings.RESOURCE_ERROR_RET_LicenseSettingsTemplateNotAdded, templateName);
                    resp.WriteError(strError, 3000);
                }

            }
            catch (Exception ex)
            {
                // Any exception thrown in the steps above, including one from the adapter, ends up
                // here; the log entry gets the raw exception message, while the client gets it
                // wrapped in this sentence.
                String eMessage = String.Format("An error has occured. The error message was: {0}",
                        ex.Message);
                LogEvent(qlmContext,
                                    "Post New License Settings Template",
                                    6140,
                                    QlmLicenseLib.QlmEventType.Error,
                                    ReadmeStrings.WEBMETHOD_ADD_LICENSE_SETTINGS_TEMPLATE,
                                    String.Empty,
                                    ex.Message);
                resp.WriteError(eMessage, 3000);
            }
            finally
            {
                // Runs on every path, including the early returns, so the element is always closed
                // before the XML text is read into response.
                resp.WriteFullEndElement();
                response = resp.GetResult();
            }
        }
        #endregion
    }
}
