using System;
using QAuditTableAdapter = CalneLio.AuditTrailDsTableAdapters.AuditTrailTableAdapter;
using EServerErrorCode = QlmLicenseLib.EServerErrorCode;
using sysDiag = System.Diagnostics;
namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        #region Web Methods (2 / 9)
        /// <summary>
        /// Logs information to the log file and database audit trail.
        /// </summary>
        /// <param name="qlmContext">Qlm context for this operation.</param>
        /// <param name="eEventCategory">A brief categorical expression.</param>
        /// <param name="eventDescription">A brief description about the event being logged.</param>
        /// <param name="eventOwner">A brief name or description of the person or application making this call.</param>
        /// <param name="eventID">An event identifier number.</param>
        /// <param name="response">
        /// Xml string containing information about the request.  
        /// The response will be valid Xml starting with a &lt;Response&gt; node.
        /// 
        /// Example response: OK.
        /// <example>
        ///<code language="xml" title="Example Response:">
        ///<![CDATA[
        ///<Response>
        ///  <Result>OK</Result>
        ///</Response>
        ///]]>
        ///</code></example>
        /// </param>
        public static void LogToAuditTrail(QlmServerHelper.QlmContext qlmContext,
                                           string eEventCategory,
                                           string eventDescription,
                                           string eventOwner,
                                           int eventID,
                                           out string response)
        {
            // Stays 0 unless the insert runs; only a positive count is reported as OK.
            int rowCount = 0;
            string eEventDescription = String.Empty;
            // An out parameter must be assigned on every path; the finally block overwrites this
            // with the serialized reply.
            response = String.Empty;
            Brilanor.IsResult resp = new Brilanor.IsResult();
            try
            {
                // The start element is written first so that every early return below still gets
                // closed in finally, giving one Response node.
                resp.WriteStartElement(ReadmeStrings.WEBMETHOD_LOG_TO_AUDIT_TRAIL);

                string strErrorMsg = String.Empty;
                // Check License using License Key
                bool lvc = QlmRestService.QlmLicenseServiceRest.CheckLicense(resp, out strErrorMsg);
                // The license check runs before any request data is decrypted or stored; this
                // error carries no numeric code.
                if (lvc == false)
                {
                    resp.WriteError(strErrorMsg);
                    return;
                }

                string errorMessage = String.Empty;
                QlmLicenseLib.EServerErrorCode errorCode;
                // The encrypted event category is decrypted with the admin key into
                // eEventDescription; on failure the validation's own message and error code go
                // back to the caller.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext,
                                                                  eEventCategory,
                                                                  QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(),
                                                                  ReadmeStrings.WEBMETHOD_LOG_TO_AUDIT_TRAIL,
                                                                  ref eEventDescription,
                                                                  ref errorMessage,
                                                                  out errorCode) == false)
                {
                    resp.WriteError(errorMessage, (int)errorCode);
                    return;
                }

                // A new adapter is made per call, and its connection string comes from the
                // context, so the insert targets whichever database this request's context names.
                QAuditTableAdapter auditAdapter = new QAuditTableAdapter();
                auditAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                // Argument order: event id, decrypted category, plain description, server local
                // time (not UTC), owner.
                rowCount = auditAdapter.Insert(eventID,
                                               eEventDescription,
                                               eventDescription,
                                               DateTime.Now,
                                               eventOwner);

                // Zero inserted rows raise no exception, so they are reported here as error 3000.
                if (rowCount > 0)
                {
                    resp.WriteResult("OK");
                }
                else
                {
                    String errorTxt = String.Format("No Rows inserted for Event Description.");
                    resp.WriteError(errorTxt, 3000);
                }
            }
            catch (Exception ex)
            {
                // The exception text goes into the reply, and the event log records it under event
                // 6130.
                String eMessage = String.Format("An error has occured. The error message was: {0}",
                                                ex.Message);
                LogEvent(qlmContext,
                         "Log to Audit Trail",
                         6130,
                         QlmLicenseLib.QlmEventType.Error,
                         ReadmeStrings.WEBMETHOD_LOG_TO_AUDIT_TRAIL,
                         String.Empty,
                         ex.Message);
                resp.WriteError(eMessage, 3000);
            }
            finally
            {
                // Runs on every exit, including early returns and exceptions, so the Response
                // element is always closed and serialized.
                resp.WriteFullEndElement();
                response = resp.GetResult();
            }
        }
        #endregion
    }
}
