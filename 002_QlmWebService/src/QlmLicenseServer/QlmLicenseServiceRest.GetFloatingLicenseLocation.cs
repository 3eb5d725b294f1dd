using System;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using CalneLio.LicenseKeysDsTableAdapters;
using QlmServerUtils;
using QlmServerLib;
using System.Linq;
using CalneLio;
using sysDiag = System.Diagnostics;
namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        #region Web Methods (7 / 9)
        /// <summary>
        /// Returns floating license location from the given input parameters.
        /// </summary>
        /// <param name="qlmContext">Qlm context for this operation.</param>
        /// <param name="eActivationKey">Activation key to query (encrypted with the common encryption method)</param>
        /// <param name="result">
        /// Xml string containing information about the floating license location from the given input parameters.
        /// The response will be valid Xml starting with a &lt;Response&gt; node.
        /// </param>
        /// <remarks>
        /// This method is used by the QLM client API when a floating license 
        /// has failed its connection with the license server, it then checks the response for 
        /// a server URL to contact and tries to obtain another floating license on the new server.  
        /// This allows the client to connect to another cloned server using a different URI (location)
        /// than the original server.
        /// </remarks>
        public static void GetFloatingLicenseLocation (QlmServerHelper.QlmContext qlmContext,
                                                       String eActivationKey,
                                                       out String result) 
        {
            // Stays at default until the lookup runs.
            LicenseKeysDs.LicenseKeysDataTable licenseKeysDataTable = default;
            Brilanor.IsResult resp = new Brilanor.IsResult();
            String decActivationKey = String.Empty;

            try
            {
                resp.WriteStartElement(ReadmeStrings.WEBMETHOD_GET_FLOATING_LICENSE_LOCATION);
                string errorMessage = String.Empty;
                QlmLicenseLib.EServerErrorCode errorCode;

                // The activation key is decrypted with the communication key, not the admin key.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext,
                                                                  eActivationKey,
                                                                  QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(),
                                                                  ReadmeStrings.WEBMETHOD_GET_FLOATING_LICENSE_LOCATION,
                                                                  ref decActivationKey,
                                                                  ref errorMessage,
                                                                  out errorCode) == false)
                {
                    // Validation failures are logged under event 2705 as well as returned to the
                    // caller.
                    LogEvent(qlmContext,
                            ReadmeStrings.EVENT_RETRIEVE_FLOATING_LICENSE_LOCATION,
                            2705,
                            QlmLicenseLib.QlmEventType.Error,
                            ReadmeStrings.WEBMETHOD_GET_FLOATING_LICENSE_LOCATION,
                            String.Empty,
                            errorMessage);
                    resp.WriteError(errorMessage, (int)errorCode);
                    return;
                }

                LicenseKeysTableAdapter licenseKeysAdapter = new LicenseKeysTableAdapter();
                licenseKeysAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                licenseKeysDataTable = licenseKeysAdapter.GetLicenseInfo(decActivationKey);

                // Only the first matching row is read.
                if (licenseKeysDataTable.Rows.Count > 0)
                {
                    String floatingLicenseLocation = String.Empty;                    
                    // Reading the column can throw, for example on a null value in a typed row;
                    // that is logged under event 2710, the location stays empty, and the reply
                    // still reports success.
                    try
                    {
                        LicenseKeysDs.LicenseKeysRow inRow = (LicenseKeysDs.LicenseKeysRow)licenseKeysDataTable.Rows[0];
                        floatingLicenseLocation = inRow.FloatingLicenseLocation;
                    }
                    catch (Exception ex)
                    {
                        LogEvent(qlmContext,
                        ReadmeStrings.EVENT_RETRIEVE_FLOATING_LICENSE_LOCATION,
                        2710,
                        QlmLicenseLib.QlmEventType.Error,
                        ReadmeStrings.WEBMETHOD_GET_FLOATING_LICENSE_LOCATION,
                        String.Empty,
                        ex.Message);
                    }
                    
                    // The location is written as an extra element alongside the normal result.
                    resp.WriteResultEx(ReadmeStrings.RESOURCE_RetString24, floatingLicenseLocation);
                    resp.WriteResult(QlmRestService.QlmLicenseServiceRest.GetResource(ReadmeStrings.OPERATION_SUCCESSFUL));
                }
                else
                {
                    // An unknown key is written as a Result rather than an Error, with the
                    // decrypted key placed into the message.
                    resp.WriteResult(String.Format(QlmRestService.QlmLicenseServiceRest.GetResource(ReadmeStrings.ERROR_REST_CHECK_LICENSE_NOT_FOUND), decActivationKey));
                }
            }
            catch (Exception ex)
            {
                // Logged under event 2715.
                LogEvent(qlmContext,
                        ReadmeStrings.EVENT_RETRIEVE_FLOATING_LICENSE_LOCATION,
                        2715,
                        QlmLicenseLib.QlmEventType.Error,
                        ReadmeStrings.WEBMETHOD_GET_FLOATING_LICENSE_LOCATION,
                        String.Empty,
                        ex.Message);
            }
            finally
            {
                // Closes the Response element on every exit path before the reply string is
                // produced.
                resp.WriteFullEndElement();
                result = resp.ToString();
            }
        }
        #endregion
    }
}
