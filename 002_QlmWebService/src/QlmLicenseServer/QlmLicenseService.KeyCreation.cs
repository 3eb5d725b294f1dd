/*
 * Serves license-server requests that look up, create and activate license keys, and answers each
 * with an XML document. Most methods open a root element on an IsResult writer, run a chain of
 * gates (server properties, the server's own license check, decryption and validation of the
 * request argument) and stop at the first that fails after writing an error. Errors and exceptions
 * are written into the response rather than thrown, except in GetProductFeatures. Key creation
 * goes through an ECommerceProvider that shares the same writer, so its output and the method's
 * own output end up in one document.
 */
using System;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.ServiceModel;
using Microsoft.AspNetCore.Http;

using Brilanor;
using QlmRestService;
using QlmLicenseLib;
using QlmWebService;
using QlmLicenseServer;
using QlmServerUtils;
using QlmServerHelper;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        public static void GetActivationKeyFromLegacyKey(QlmContext qlmContext, string eLegacyKey, out string response)
        {
            // Every exit, including the early returns below, leaves through the finally block,
            // which closes the root element and replaces this empty value with the writer's full
            // XML.
            response = String.Empty;
            IsResult r = new IsResult();
            try
            {
                r.WriteStartElement(Properties.Resources.WPFW123097);

                string warningMessage = String.Empty;
                // When the server's own license check fails, this returns without writing anything
                // here; whatever CheckLicense put into r is what the client receives.
                if (QlmLicenseServiceRest.CheckLicense(r, out warningMessage) == false)
                {
                    return;
                }

                string legacyKey = String.Empty;
                string errorMessage = String.Empty;
                EServerErrorCode ec;
                // The encrypted argument is decoded with the communication key into legacyKey; on
                // failure the validator's message and code are returned as the error.
                if (QlmLicenseServiceRest.ValidateRequest(qlmContext, eLegacyKey, QlmLicenseServiceRest.GetCommunicationEncryptionKey(), Properties.Resources.WPFW123094, ref legacyKey, ref errorMessage, out ec) == false)
                {
                    r.WriteError(errorMessage, (int)ec);
                    return;
                }

                CalneLio.LicenseKeysDs.LicenseKeysDataTable dt = null;
                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter adapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                string oa = string.Empty;
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                dt = adapter.GetActivationKeyFromLegacyKey(legacyKey);
                // Picks the first row whose Disabled flag is null or false, stopping at it. If
                // every row is disabled, oa keeps the last row's key. For example, rows [A
                // disabled, B enabled, C] give B, and rows [A disabled, B disabled] give B. An
                // exception while reading a row is swallowed and the next row is tried.
                if (dt.Count > 0)
                {
                    foreach (CalneLio.LicenseKeysDs.LicenseKeysRow dr in dt)
                    {
                        try
                        {
                            oa = dr.ActivationKey;
                            if (dr.IsDisabledNull() || dr.Disabled != true)
                                break;
                        }
                        catch { }
                    }
                }

                // If no row matched, the response is just the empty root element with no result
                // and no error.
                if (!String.IsNullOrEmpty(oa))
                {
                    r.WriteResult(oa);
                    r.WriteResultEx(Properties.Resources.WPFW123119, oa);
                }
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, Properties.Resources.WPFW123113, 5475, QlmLicenseLib.QlmEventType.Error, Properties.Resources.WPFW123094, string.Empty, QlmLicenseLib.General.GetExceptionMessage(ex));
                // Error code 3000 is also used for unexpected exceptions in CreateActivationKey
                // and CreateComputerBoundTrialKey.
                r.WriteError(ex, QlmLicenseServiceRest.GetResource(Properties.Resources.WPFW123085), 3000);
            }
            finally
            {
                r.WriteFullEndElement();
                response = r.GetResult();
            }
        }

        public static void GetProductFeatures(QlmContext qlmContext, string eProductName, int productID, int majorVersion, int minorVersion, out string result)
        {
            string productName = String.Empty;
            string errorMessage = String.Empty;

            // Get information about the product and features
            IsResult r = new IsResult();
            EServerErrorCode ec;
            // There is no catch here: an exception from validation or WriteProductFeatures still
            // closes the element and sets result in finally, then propagates to the caller.
            try
            {
                r.WriteStartElement(Properties.Resources.WPFW123038);

                string requestXmlSource = String.Empty;
                // Decodes the product name with the communication key; a failure is both written
                // to the response and logged as an event.
                if (QlmLicenseServiceRest.ValidateRequest(qlmContext, eProductName, QlmLicenseServiceRest.GetCommunicationEncryptionKey(), Properties.Resources.WPFW123036, ref productName, ref errorMessage, out ec) == false)
                {
                    r.WriteError(errorMessage, (int)ec);
                    QlmLicenseService.LogEvent(qlmContext, Properties.Resources.WPFW123093, 2425, QlmLicenseLib.QlmEventType.Error, Properties.Resources.WPFW123036, string.Empty, String.Format(Properties.Resources.WPFW123020, errorMessage));
                    return;
                }

                WriteProductFeatures(qlmContext, r, productName, productID, majorVersion, minorVersion);

            }
            finally
            {
                r.WriteFullEndElement();
                result = r.GetResult();
            }

        }

        /// <summary>
        /// Forwards to the REST implementation, passing an empty string as the argument between the
        /// activation key and the renewal date.
        /// </summary>
        public static void RenewMaintenancePlanEx(QlmContext qlmContext, string eActivationKey, DateTime renewalDate, out string response)
        {
            response = String.Empty;
            QlmRestService.QlmLicenseServiceRest._RenewMaintenancePlanEx(qlmContext, eActivationKey, string.Empty, renewalDate, out response);
        }

        public static void TestUrl(QlmContext qlmContext, out string result)
        {
            result = String.Empty;

            HttpContext context = qlmContext.HttpContext;

            // Writes the raw query string straight to the HTTP response and logs the context. The
            // returned string separately embeds the same query string into a resource format.
            QlmLicenseServiceRest.HttpContextWrite(qlmContext.HttpContext, QlmContext.HttpContextGetQueryString(context).ToString());
            QlmLicenseServiceRest.LogContextData(qlmContext);

            result = String.Format(Properties.Resources.WPFW123047, context.Request.QueryString);
            return;
        }

        public static void CreateActivationKey(QlmContext qlmContext, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {
            response = String.Empty;
            IsResult r = new IsResult();

            ECommerceProvider p = null;
            try
            {
                r.WriteStartElement(Properties.Resources.WPFW123026);

                // Creation is refused with code 7 unless the server property is true; when the
                // property is not set, the application setting supplies the default.
                if (QlmLicenseServiceRest.GetServerProperty(qlmContext, Properties.Resources.WPFW123777, QlmWebService.Properties.Settings.Default.enableCreateActivationKey) == false)
                {
                    r.WriteError(QlmLicenseServiceRest.GetResource(Properties.Resources.WPFW123543), 7);
                    return;
                }

                string warningMessage = String.Empty;
                if (QlmLicenseServiceRest.CheckLicense(r, out warningMessage) == false)
                {
                    return;
                }

                string requestXmlSource = String.Empty;
                string errorMessage = String.Empty;
                EServerErrorCode ec;
                // Unlike the lookup methods, this request is decoded with the admin encryption
                // key, and the decoded value is used as the customer email.
                if (QlmLicenseServiceRest.ValidateRequest(qlmContext, eEmail, QlmLicenseServiceRest.GetAdminEncryptionKey(), Properties.Resources.WPFW123553, ref requestXmlSource, ref errorMessage, out ec) == false)
                {
                    r.WriteError(errorMessage, (int)ec);
                    return;
                }

                HttpContext context = qlmContext.HttpContext;

                p = new ECommerceProvider(qlmContext);
                p.SetResultWriter(r);
                // The provider writes into the same IsResult, so its elements appear inside this
                // method's root element. Its context is set to null here, whereas
                // CreateComputerBoundTrialKey builds the provider from the context together with
                // the writer.
                p.SetContext(null);
                p.WriteStart(ECommerceProvider.EWriteType.CreateKey);
                p.Quantity = quantity;
                p.CustomerEmail = requestXmlSource;

                // AuthenticateUser fills response with a message on failure, which is then written
                // through the provider as error 8.
                if (p.AuthenticateUser(ref response) == false)
                {
                    p.WriteError(response, 8);
                    return;
                }

                // Issues the key through the provider with no expiry (DateTime.MinValue) and the
                // caller's multiple-activation choice; the resulting key is read back from
                // p.ActivationKey.
                QlmLicenseServiceRest.IssueActivationKey(qlmContext, p, productID, majorVersion, minorVersion, false, useMultipleActivationsKey, 0, qlmVersion, features, userData1, affiliateID,
                    DateTime.MinValue, -1, 1, null, string.Empty, false, DateTime.MinValue, 1, 0, String.Empty);
                r.WriteResult(p.ActivationKey);
            }
            catch (Exception ex)
            {
                QlmLicenseService.LogEvent(qlmContext, StringTable.GetResourceString(53037), 180, QlmLicenseLib.QlmEventType.Error, Properties.Resources.WPFW123553, string.Empty, QlmLicenseLib.General.GetExceptionMessage(ex));
                r.WriteError(ex, QlmLicenseServiceRest.GetResource(Properties.Resources.WPFW123529), 3000);
            }
            finally
            {
                // The root element is closed before the provider's WriteEnd runs;
                // CreateComputerBoundTrialKey calls them in the opposite order.
                r.WriteFullEndElement();
                if (p != null)
                {
                    p.WriteEnd();
                }
                response = r.GetResult();
            }
            return;
        }

        public static void CreateOrder(QlmContext qlmContext, string eEmail, int productID, int majorVersion, int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string response)
        {
            // Delegates to IssueActivationKeyEx, passing fixed literals for the parameters this
            // overload does not take.
            IssueActivationKeyEx(qlmContext, eEmail, productID, majorVersion, minorVersion, 1, quantity, 0, false, false, useMultipleActivationsKey, qlmVersion
                , features, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, out response);
        }

        public static void CreateComputerBoundTrialKey(QlmContext qlmContext, string eComputerid, string computerName, int productID, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion, out string response)
        {
            // The features arrive as a string and are parsed into the int array that
            // IssueActivationKey expects.
            int[] selectedFeatures = QlmProduct.GetSelectedFeatures(features);

            response = String.Empty;

            // The trial length in days comes from a server property, defaulting to 30. For
            // example, a property value of 14 makes the key expire 14 days after the current local
            // time.
            TimeSpan ts = new TimeSpan(QlmLicenseServiceRest.GetServerProperty(qlmContext, Properties.Resources.WPFW123866, 30), 0, 0, 0);

            DateTime now = DateTime.Now;
            DateTime expiryDate = now.Add(ts);

            // An empty qlmVersion falls back to the version configured on the server.
            if (String.IsNullOrEmpty(qlmVersion))
            {
                qlmVersion = QlmLicenseServiceRest.GetServerQlmVersion(qlmContext);
            }
            string emailAddress = String.Empty;
            string errorMessage = String.Empty;

            IsResult r = new IsResult();
            ECommerceProvider p = null;
            try
            {
                r.WriteStartElement(Properties.Resources.WPFW123027);

                EServerErrorCode ec;
                // The decoded computer-id argument is stored in emailAddress. That value is what
                // the per-client trial limit and the later activation receive, while email is the
                // customer email given to the provider.
                if (QlmLicenseServiceRest.ValidateRequest(qlmContext, eComputerid, QlmLicenseServiceRest.GetCommunicationEncryptionKey(), Properties.Resources.WPFW123764, ref emailAddress, ref errorMessage, out ec) == false)
                {
                    r.WriteError(errorMessage, (int)ec);
                    return;
                }

                QlmLicenseService.LogEvent(qlmContext, Properties.Resources.WPFW123776, 5920, QlmLicenseLib.QlmEventType.Error, Properties.Resources.WPFW123764, string.Empty, String.Format(Properties.Resources.WPFW123752, emailAddress, computerName, productID, majorVersion, minorVersion, email));

                // Trial keys are refused with code 7 unless this server property is explicitly
                // true, since it defaults to false.
                if (QlmLicenseServiceRest.GetServerProperty(qlmContext, Properties.Resources.WPFW123863, false) == false)
                {
                    r.WriteError(QlmLicenseServiceRest.GetResource(Properties.Resources.WPFW123512), 7);
                    return;
                }

                string warningMessage = String.Empty;
                // Rejects the request with code 213 when this client already holds too many trial
                // licenses for the product.
                if (QlmLicenseServiceRest.ExceedsNumberOfTrialLicensesPerClient(qlmContext, String.Empty, emailAddress, computerName, productID, out warningMessage))
                {
                    r.WriteError(warningMessage, 213);
                    return;
                }

                HttpContext context = qlmContext.HttpContext;

                string remoteIpAddress = QlmLicenseServiceRest.GetRemoteIpAddress(qlmContext);

                // A restricted caller IP gets the same message as the disabled-feature case above,
                // but with code 3.
                if (QlmLicenseServiceRest.IsIpRestricted(qlmContext, remoteIpAddress, Properties.Resources.WPFW123860, Properties.Resources.WPFW123782, out warningMessage))
                {
                    r.WriteError(QlmLicenseServiceRest.GetResource(Properties.Resources.WPFW123512), 3);
                    return;
                }

                p = new ECommerceProvider(qlmContext, r);

                p.SetResultWriter(r);
                p.WriteStart(ECommerceProvider.EWriteType.CreateKey);
                p.CustomerEmail = email;
                p.Quantity = 1;
                p.FloatingSeats = 0;
                p.MaintenancePlan = 0;
                // Issues a single-seat key with no floating seats and no maintenance plan,
                // expiring at expiryDate, with the multiple-activations flag set to true.
                QlmLicenseServiceRest.IssueActivationKey(qlmContext, p, productID, majorVersion, minorVersion, false, true, 0, qlmVersion, selectedFeatures, userData1, affiliateID, expiryDate, -1, 1, null
                    , string.Empty, false, DateTime.MinValue, 1, 2, String.Empty);

            }
            catch (Exception ex)
            {
                r.WriteError(QlmLicenseLib.General.GetExceptionMessage(ex), 3000);
                LogEvent(qlmContext, Properties.Resources.WPFW123776, 2450, QlmLicenseLib.QlmEventType.Error, Properties.Resources.WPFW123764, string.Empty, QlmLicenseLib.General.GetExceptionMessage(ex));
                // Returning here, like the early returns above, skips the activation phase below;
                // that phase runs only when issuing finished without an error path.
                return;
            }
            finally
            {
                if (p != null)
                {
                    p.WriteEnd();
                }
                r.WriteFullEndElement();
                response = r.GetResult();
            }

            // The second phase parses the XML produced above to get the new activation key. It
            // then activates that key for the decoded client value and computer name, writing into
            // a fresh IsResult with the same root element. When parsing succeeds, that activation
            // output replaces the first response.
            try
            {
                QlmLicenseLib.ILicenseInfo licenseInfo = new QlmLicenseLib.LicenseInfo();
                QlmLicense qlmLicense = new QlmLicense(false, String.Empty, string.Empty, String.Empty, false);
                qlmLicense.EnableMultibyte = QlmWebService.Properties.Settings.Default.enableMultiByte;

                string response1 = String.Empty;
                if (qlmLicense.ParseResults(response, ref licenseInfo, ref response1))
                {
                    string activationKeyFromChildLicense = licenseInfo.ActivationKey;

                    r = new IsResult();
                    r.WriteStartElement(Properties.Resources.WPFW123027);

                    QlmLicenseServiceRest._ActivateKeyForUser(qlmContext, r, activationKeyFromChildLicense, email, emailAddress, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID,
                        0, IsUtils.IsBool.IsNotSet, true, String.Empty, true, String.Empty);

                }
            }
            catch (Exception ex)
            {
                r.WriteError(QlmLicenseLib.General.GetExceptionMessage(ex), 3000);
                LogEvent(qlmContext, Properties.Resources.WPFW123776, 2455, QlmLicenseLib.QlmEventType.Error, Properties.Resources.WPFW123764, string.Empty, QlmLicenseLib.General.GetExceptionMessage(ex));
            }
            finally
            {
                r.WriteFullEndElement();
                response = r.GetResult();
            }

        }
    }
}
