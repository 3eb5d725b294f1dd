/*
 * Two HTTP handlers find an existing license from request data and pass it to the shared
 * UpgradeLicense or UpdateLicense routines; helpers beside them resolve the HTTP API version and
 * build the commerce provider. Each handler parses the URL into a hashtable, sets not-supplied
 * defaults, extracts arguments from the table, creates or reuses an ECommerceProvider and lets it
 * parse the same table. It then resolves a list of license keys, runs the gate checks (enable
 * setting, caller IP, authentication, optional HMAC, extension license), lets the provider
 * re-extract core arguments and processes the first key. An IsResult writer is opened at the start
 * and closed in the finally block, which also writes the provider's response, so early returns and
 * caught exceptions still run the closing steps. UpdateLicenseHttp picks a handler by API version.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Cryptography;

using Microsoft.AspNetCore.Http;
using QlmLicenseLib;
using QlmServerUtils;
using QlmServerHelper;
using QlmWebService;

using Brilanor;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Upgrades one existing license found from request data. Gate checks that fail before the
        /// provider exists write to the local writer. Later failures are either thrown, so the
        /// catch block stores their text in errorText, or leave text in errorText directly; the
        /// finally block passes errorText to WriteUpgradeLicenseResponse.
        /// </summary>
        public static void UpgradeLicense(QlmContext qlmContext)
        {

            HttpContext context = QlmContext.GetCurrentContext(qlmContext);
            string errorText = string.Empty;
            ECommerceProvider wsEci = null;
            // Collects the response XML; its start element is written first in the try block and
            // matched by WriteFullEndElement in finally, including on each early return.
            IsResult writer = new IsResult();
            // License identifier taken from the request when supplied, otherwise set to the key
            // actually upgraded; the finally block reports it when no XML document came back.
            string legacyOrderID = string.Empty;
            // Non-empty only after UpgradeLicense has returned; it decides which form of
            // WriteUpgradeLicenseResponse the finally block uses.
            string returnXMLDocument = string.Empty;

            // Optional arguments
            int productID;
            int quantity;
            int seatMode;
            string eCommerceProvider;
            string qlmVersion;
            int[] resellers;
            string renewalKey;
            string newLicenseKey;
            DateTime evalEndDate;
            int maxUses;
            string hashedMachineID;
            string authorization;
            bool floatingLicense;
            int seats;
            string dateFormat;
            int trialDays;
            int licenseModel;
            IsUtils.IsBool partialTrial;
            EOrderStatus newOrderStatus;
            //

            try
            {
                writer.WriteStartElement(StringTable.GetResourceString(152690));
                // Start event 675; the matching completion event 685 is logged in finally.
                LogEvent(qlmContext, StringTable.GetResourceString(152661), 675, QlmEventType.Information, StringTable.GetResourceString(152762), string.Empty, StringTable.GetResourceString(154464));
                LogContextData(qlmContext);

                // Check if license updates from the license owner are enabled.
                if (!GetServerProperty(qlmContext, StringTable.GetResourceString(154454), QlmWebService.Properties.Settings.Default.enableUpgradeLicense))
                {
					// Too bad... using QLM REST with license renewal are disabled.
					writer.WriteError(StringTable.GetResourceString(155264), 7);
                    // Returning here still runs finally, but wsEci is still null, so only the end
                    // element and the completion log are written.
                    return;
                }

                // Check that the caller's IP address is allowed.
                string ipErrorText;
                if (!IsCallerAllowed(qlmContext, GetRemoteIpAddress(qlmContext), StringTable.GetResourceString(152762), StringTable.GetResourceString(154954), StringTable.GetResourceString(155129), out ipErrorText))
                {
                    // Code 3 goes to the local writer because no provider exists yet at this
                    // point.
                    writer.WriteError(ipErrorText, 3);
                    return;
                }

                // Extract API arguments from the query string.
                bool webHookHandshakeMode = true;

                // Initialize optional parameters
                productID = -1;
                // -1, empty strings, null, DateTime.MinValue and IsNotSet act as not-supplied
                // markers; the extraction calls below receive them by ref and may overwrite them.
                quantity = -1;
                seatMode = -1;
                eCommerceProvider = string.Empty;
                // The server's own version is the starting value, which the request may replace
                // during extraction.
                qlmVersion = GetServerQlmVersion(qlmContext);
                resellers = null;
                renewalKey = string.Empty;
                newLicenseKey = string.Empty;
                evalEndDate = DateTime.MinValue;
                maxUses = -1;
                hashedMachineID = string.Empty;
                authorization = string.Empty;
                floatingLicense = false;
                seats = -1;
                // Read before parsing, because ParseUrl and both extraction passes take the date
                // format to read date values.
                dateFormat = GetServerProperty(qlmContext, StringTable.GetResourceString(149101), QlmWebService.Properties.Settings.Default.dateFormat);
                trialDays = 1;
                licenseModel = 0;
                partialTrial = IsUtils.IsBool.IsNotSet;
                newOrderStatus = EOrderStatus.ENone;

                // Parses the request into the key/value table used by every later lookup;
                // authorization is passed by ref so the parser can fill it before it is handed to
                // the provider's ParseUrl.
                Hashtable ht = QlmProvider.ParseUrl(context, dateFormat, ref authorization);
                // A missing product key is only logged, with event 1000; processing continues.
                if (!ht.ContainsKey(StringTable.GetResourceString(154691)))
                {
                    LogEvent(qlmContext, StringTable.GetResourceString(152661), 1000, QlmEventType.Error, StringTable.GetResourceString(152762), string.Empty, 
                        MessageFormatter.FormatSingle(GetResourceForLog(qlmContext, StringTable.GetResourceString(149227)), StringTable.GetResourceString(154691)));
                }

                // First extraction pass over the full argument set; webHookHandshakeMode, which
                // starts true, fills the position the v1 handler uses for requireOrderID.
                QlmProvider.ExtractArguments(ht, dateFormat,
                    ref productID,
                    ref quantity,
                    ref seatMode,
                    ref eCommerceProvider,
                    ref qlmVersion,
                    ref resellers,
                    ref renewalKey,
                    ref newLicenseKey,
                    ref webHookHandshakeMode,
                    ref hashedMachineID,
                    ref maxUses,
                    ref evalEndDate,
                    ref floatingLicense,
                    ref seats,
                    ref trialDays,
                    ref licenseModel,
                    ref partialTrial,
                    ref newOrderStatus);

                // Cannot upgrade a license without a product ID...
                if (productID == -1)
                {
                    // Logged as event 1005 but not fatal; execution continues, and the provider's
                    // extraction pass below receives productID by ref.
                    LogEvent(qlmContext, StringTable.GetResourceString(152661), 1005, QlmEventType.Error, StringTable.GetResourceString(152762), string.Empty, MessageFormatter.FormatSingle(GetResourceForLog(qlmContext, StringTable.GetResourceString(149227)), StringTable.GetResourceString(154691)));
                }


                // If no commerce provider was specified, use the one in settings
                if (string.IsNullOrEmpty(eCommerceProvider))
                {
                    // An empty provider name from the request falls back to the server default
                    // before creation.
                    eCommerceProvider = GetDefaultCommerceProvider(qlmContext);
                }

                // Create the ECommerceProvider instance
                QlmProviderCreator qpc = new QlmProviderCreator();
                wsEci = qpc.GetECommerceProvider(qlmContext, context, eCommerceProvider, Global.RefreshExtensions);

                // Resolved from the query string first, then from server settings, as
                // GetHttpApiVersion does.
                wsEci.HttpApiVersion = GetHttpApiVersion(qlmContext);

                // Runs after creation and before ReceiptID and OrderID are read below, letting the
                // provider take its own values from the same table.
                wsEci.ParseUrl(context, ht, ref authorization);

                // The identifier is looked up first in the parsed table; a null entry leaves it
                // empty.
                if (ht.ContainsKey(StringTable.GetResourceString(149207)))
                {
                    object o = ht[StringTable.GetResourceString(149207)];
                    if (o != null)
                    {
                        legacyOrderID = o.ToString();
                    }
                }

                if (string.IsNullOrEmpty(legacyOrderID))
                {
                    // Falls back to the raw query string when the table gave no usable value.
                    legacyOrderID = RequestQueryString(context.Request, StringTable.GetResourceString(149207));
                }

                List<string> providers = null;

                // Without an explicit identifier, keys are looked up by the provider's receipt ID
                // first. If that finds none, they are looked up by order ID, filtered with the
                // requested product and the first and last names from the table.
                if (string.IsNullOrEmpty(legacyOrderID))
                {
                    providers = GetActivationKeysFromReceiptID(qlmContext, wsEci.ReceiptID, -1, string.Empty, string.Empty);

                    if ((providers == null) || (providers.Count == 0))
                    {
                        int requestedProductID = GetHashInt(ht, StringTable.GetResourceString(154691));

						string firstName = GetHashString(ht, StringTable.GetResourceString(149125), string.Empty);
						string lastName = GetHashString(ht, StringTable.GetResourceString(148853), string.Empty);

						providers = FilterActivationKeysByOrder(qlmContext, wsEci.OrderID, requestedProductID, firstName, lastName, false, false);
                    }
                }
                else
                {
                    // An explicit identifier skips both lookups and becomes the only key.
                    providers = new List<string>(1);
                    providers.Add(legacyOrderID);
                }



                // If no provider found, generate an error. Otherwise, update each license with the provider information
                if ((providers == null) || (providers.Count == 0))
                {
                    // No key found: a message goes straight to the HTTP response and event 65 is
                    // logged; the finally block still runs with wsEci set.
                    HttpContextWrite(context, GetResource(StringTable.GetResourceString(148837)));
                    LogEvent(qlmContext, StringTable.GetResourceString(152661), 65, QlmEventType.Warning, StringTable.GetResourceString(152762), string.Empty, GetResourceForLog(qlmContext, StringTable.GetResourceString(148837)));
                    return;
                }

                // Starts the provider output as an upgrade response before the local writer is
                // attached and before any provider error is written.
                wsEci.WriteStart(ECommerceProvider.EWriteType.UpgradeLicense);

                // Write the response element
                wsEci.SetResultWriter(writer);

                // Failure is logged as event 60 and ends the call; errorText, filled by ref,
                // reaches the response through the finally block.
                if (!wsEci.AuthenticateUser(ref errorText))
                {
                    LogEvent(qlmContext, StringTable.GetResourceString(152661), 60, QlmEventType.Error, StringTable.GetResourceString(152762), string.Empty, errorText);
                    return;
                }

                // HMAC validation applies only when this method is listed. On failure the error is
                // written with code 8, logged as 11035 and thrown, so the catch block records it
                // in errorText.
                if (IsMethodListed(qlmContext, StringTable.GetResourceString(152762)))
                {
                    string hmacError;

                    if (!ValidateHmacRequest(qlmContext, wsEci, out hmacError))
                    {
                        wsEci.WriteError(hmacError, 8);
                        LogEvent(qlmContext, StringTable.GetResourceString(152661), 11035, QlmEventType.Error, StringTable.GetResourceString(152762), string.Empty, hmacError);
                        throw new Exception(hmacError);
                    }
                }

                string extensionLicenseError;

                // A failed extension license check is also thrown, which puts its text into
                // errorText through the catch block.
                if (!ValidateQlmExtensionLicenseInHttpMethod(qlmContext, wsEci, context, eCommerceProvider, out extensionLicenseError))
                {
                    throw new Exception(extensionLicenseError);
                }

                // Extract core API arguments from the query string and place them in the ECommerceProvider object.
                wsEci.ExtractArguments(context, dateFormat,
                    ref productID,
                    ref quantity,
                    ref seatMode,
                    ref eCommerceProvider,
                    ref qlmVersion,
                    ref resellers,
                    ref renewalKey,
                    ref newLicenseKey,
                    ref webHookHandshakeMode);

                // Quantity is derived from the seats argument by the provider; the extracted
                // quantity local is still passed separately to UpgradeLicense.
                wsEci.Quantity = wsEci.GetQuantity(seats);

                // Extract the new product key if any was specified for this upgrade, may be the same as before
                string newProductKey = QlmProvider.RequestGetFieldValue(context.Request, StringTable.GetResourceString(148960));

                // The loop breaks after its first pass, so only the first key is upgraded; that
                // key is kept in legacyOrderID so the response can name it if no XML document came
                // back.
                foreach (string providerLicenseId in providers)
                {
                    // The returned XML document is what the finally block sends with the flag set
                    // to true.
                    returnXMLDocument = UpgradeLicense(qlmContext,
                        wsEci,
                        writer,
                        providerLicenseId,
                        productID,
                        quantity,
                        seatMode,
                        qlmVersion,
                        resellers,
                        evalEndDate,
                        maxUses,
                        string.Empty,
                        newProductKey,
                        string.Empty);

                    legacyOrderID = providerLicenseId;
                    break;
                }
            }
            catch (Exception e)
            {
                // The exception text becomes errorText; returning here still runs finally, which
                // sends that text in the response.
                errorText = ExceptionFormatter.GetExceptionText(e);
                LogEvent(qlmContext, StringTable.GetResourceString(152661), 55, QlmEventType.Error, StringTable.GetResourceString(152762), string.Empty, ExceptionFormatter.GetExceptionText(e));
				return;
            }
            finally
            {
                // Closes the element before the provider writes its response, whereas the v1
                // handler closes it afterward.
                writer.WriteFullEndElement();

                // If there are multiple errors in the process of creating licenses on each provider, then
                // return a consolidated response element with all of those errors.
                if (wsEci != null)
                {
                    if (!string.IsNullOrEmpty(returnXMLDocument))
                    {
                        // The third argument is true with the returned document and false with the
                        // identifier, so the provider receives one or the other.
                        wsEci.WriteUpgradeLicenseResponse(returnXMLDocument, errorText, true);
                    }
                    else
                    {
                        wsEci.WriteUpgradeLicenseResponse(legacyOrderID, errorText, false);
                    }

                    // Write the proper XML return package accordingly to call parameters.
                    wsEci.WriteEnd();
                }

                // Completion event 685 is logged on every exit path, including early returns and
                // caught exceptions.
                LogEvent(qlmContext, StringTable.GetResourceString(152661), 685, QlmEventType.Information, StringTable.GetResourceString(152762), string.Empty, StringTable.GetResourceString(150768));
            }
        }

        public static void UpdateLicenseHttp(QlmContext qlmContext)
        {
            // Passes no provider; the v1 handler then creates one from the request.
            UpdateLicenseHttp(qlmContext, (ECommerceProvider)null);
        }

        /// <summary>
        /// Returns false only when the version parses and compares at or below the threshold
        /// version. An empty value, or one Version cannot parse (a single number such as 5, or
        /// text), yields true. Version compares component by component, so 1.10 counts as above
        /// 1.9.
        /// </summary>
        private static bool IsLegacyHttpApi(QlmContext context)
        {
            string restVersionNumber = GetHttpApiVersion(context);

            if (!string.IsNullOrEmpty(restVersionNumber))
            {
                try
                {
                    Version v = new Version(restVersionNumber);
                    Version v1 = new Version(StringTable.GetResourceString(160033));

                    if (v <= v1) return false;
                }
                catch { }
            }

            return true;
        }

        internal static string GetHttpApiVersion(QlmContext context)
        {
            // The query-string value wins; server settings are consulted only when it is absent or
            // empty.
            string restVersionNumber = QlmContext.HttpContextGetQueryKey(context.HttpContext, StringTable.GetResourceString(160253));

            if (string.IsNullOrEmpty(restVersionNumber))
            {
                restVersionNumber = GetServerProperty(context, StringTable.GetResourceString(160225), StringTable.GetResourceString(160253), StringTable.GetResourceString(160217));
            }

            return restVersionNumber;
        }

        public static void UpdateLicenseHttp(QlmContext qlmContext, ECommerceProvider ep)
        {
            // When IsLegacyHttpApi returns true the v1 handler runs, otherwise the overload taking
            // a NameValueCollection; neither receives extra values from here.
            if (IsLegacyHttpApi(qlmContext))
            {
                UpdateLicenseHttp_v1(qlmContext, ep, null);
            }
            else
            {
                UpdateLicenseHttp(qlmContext, ep, (NameValueCollection)null);
            }
        }

        /// <summary>
        /// Builds a provider for the named vendor, using the server default when the name is empty.
        /// If creation throws, it retries once with the default; if that also throws, null is
        /// returned, so callers get a provider or null rather than an exception.
        /// </summary>
        private static ECommerceProvider CreateCommerceProvider(QlmContext context, string vendor)
        {
            ECommerceProvider ep = null;

            if (string.IsNullOrEmpty(vendor))
            {
                vendor = GetDefaultCommerceProvider(context);
            }

            if (ep == null)
            {
                QlmProviderCreator qpc = new QlmProviderCreator();

                try
                {
                    ep = qpc.GetECommerceProvider(context, context.HttpContext, vendor, Global.RefreshExtensions);
                }
                catch
                {
                    vendor = GetDefaultCommerceProvider(context);

                    try
                    {
                        ep = qpc.GetECommerceProvider(context, context.HttpContext, vendor, Global.RefreshExtensions);
                    }
                    catch { }
                }
            }

            return ep;
        }

        /// <summary>
        /// Updates one existing license; nvc, when not null, supplies extra values merged into the
        /// parsed table. Unlike UpgradeLicense, the enable and IP checks run after the provider has
        /// started its output, so their errors are written through the provider.
        /// </summary>
        public static void UpdateLicenseHttp_v1(QlmContext qlmContext, ECommerceProvider ep, NameValueCollection nvc)
        {
            HttpContext context = qlmContext.HttpContext;
            string errorText = string.Empty;

            // Opened first and closed in finally, after the provider response when a provider
            // exists.
            IsResult writer = new IsResult();
            string returnXMLDocument = string.Empty;
            // License identifier read from the request, later set to the key actually updated; the
            // finally block reports it when no XML document came back.
            string email = string.Empty;
            bool opCancel;

            int productID;
            int quantity;
            int seatMode;
            string eCommerceProvider;
            string qlmVersion;
            int[] resellers;
            string renewalKey;
            string newLicenseKey;
            bool requireOrderID;
            string dateFormat;
            int maxUses;
            string hashedMachineID;
            string authorization;
            DateTime evalEndDate;
            bool floatingLicense;
            int seats;
            int trialDays;
            int licenseModel;
            IsUtils.IsBool partialTrial;
            EOrderStatus newOrderStatus;
            string licenseStatus;
            string productKey;
            int reseller;
            int seatUpgrade;

            try
            {
                writer.WriteStartElement(StringTable.GetResourceString(160213));

                LogEvent(qlmContext, StringTable.GetResourceString(162636), 8075, QlmEventType.Information, StringTable.GetResourceString(162798), 
                    string.Empty, StringTable.GetResourceString(162780));
                LogContextData(qlmContext);

                // Initialize optional parameters
                requireOrderID = true;
                // Not-supplied markers as in UpgradeLicense, except that renewalKey starts as null
                // here.
                productID = -1;
                quantity = -1;
                seatMode = -1;
                eCommerceProvider = string.Empty;
                qlmVersion = GetServerQlmVersion(qlmContext);
                resellers = null;
                renewalKey = null;
                newLicenseKey = string.Empty;
                evalEndDate = DateTime.MinValue;
                maxUses = -1;
                hashedMachineID = string.Empty;
                authorization = string.Empty;
                floatingLicense = false;
                seats = -1;
                // Read before parsing because URL parsing and both extraction passes need the date
                // format.
                dateFormat = GetServerProperty(qlmContext, StringTable.GetResourceString(162770), QlmWebService.Properties.Settings.Default.dateFormat);
                trialDays = 1;
                licenseModel = 0;
                partialTrial = IsUtils.IsBool.IsNotSet;
                newOrderStatus = EOrderStatus.ENone;

                // Extract API arguments from the query string.
                Hashtable ht = QlmProvider.ParseUrl(context, dateFormat, ref authorization);
                if (nvc != null)
                {
                    // Adds the caller's entries to the table parsed from the URL, so the
                    // extraction pass and the provider's ParseUrl both see them.
                    QlmProvider.TransferNvcToHashtable(nvc, ht);
                }

                // A missing product key is only logged, as event 8080.
                if (!ht.ContainsKey(StringTable.GetResourceString(156510)))
                {
                    LogEvent(qlmContext, StringTable.GetResourceString(162636), 8080, QlmEventType.Error, StringTable.GetResourceString(162798),
                        string.Empty, MessageFormatter.FormatSingle(GetResourceForLog(qlmContext, StringTable.GetResourceString(156127)), StringTable.GetResourceString(156510)));
                }

                // requireOrderID starts true and may be changed by this pass.
                QlmProvider.ExtractArguments(ht, dateFormat,
                    ref productID,
                    ref quantity,
                    ref seatMode,
                    ref eCommerceProvider,
                    ref qlmVersion,
                    ref resellers,
                    ref renewalKey,
                    ref newLicenseKey,
                    ref requireOrderID,
                    ref hashedMachineID,
                    ref maxUses,
                    ref evalEndDate,
                    ref floatingLicense,
                    ref seats,
                    ref trialDays,
                    ref licenseModel,
                    ref partialTrial,
                    ref newOrderStatus);

                // Cannot update a license without a product ID...
                if (productID == -1)
                {
                    // Event 8085; execution continues with whatever productID holds.
                    LogEvent(qlmContext, StringTable.GetResourceString(162636), 8085, QlmEventType.Error, StringTable.GetResourceString(162798),
                        string.Empty, MessageFormatter.FormatSingle(GetResourceForLog(qlmContext, StringTable.GetResourceString(156127)), StringTable.GetResourceString(156510)));
                }

                // A provider passed in by the caller is reused; otherwise one is created, and
                // CreateCommerceProvider returns null when both of its attempts throw.
                if (ep == null)
                {
                    // Create the ECommerceProvider instance
                    ep = CreateCommerceProvider(qlmContext, eCommerceProvider);
                }

                // Set to a fixed resource value rather than resolved from the request as
                // UpgradeLicense does.
                ep.HttpApiVersion = StringTable.GetResourceString(158323);

                ep.ParseUrl(context, ht, ref authorization);

                // The identifier is looked up first in the parsed table, then in the raw query
                // string.
                if (ht.ContainsKey(StringTable.GetResourceString(234253)))
                {
                    object o = ht[StringTable.GetResourceString(234253)];
                    if (o != null)
                    {
                        email = o.ToString();
                    }
                }

                if (string.IsNullOrEmpty(email))
                {
                    email = RequestQueryString(context.Request, StringTable.GetResourceString(234253));
                }

                List<string> providers = null;

                if (string.IsNullOrEmpty(email))
                {
                    // Without an explicit identifier, keys come from the receipt ID, then from the
                    // order ID filtered by product and the first and last names from the table.
                    providers = GetActivationKeysFromReceiptID(qlmContext, ep.ReceiptID, -1, string.Empty, string.Empty);

                    if ((providers == null) || (providers.Count == 0))
                    {
                        int requestedProductID = GetHashInt(ht, StringTable.GetResourceString(156510));

                        string firstName = GetHashString(ht, StringTable.GetResourceString(234430), string.Empty);
                        string lastName = GetHashString(ht, StringTable.GetResourceString(234493), string.Empty);

                        providers = FilterActivationKeysByOrder(qlmContext, ep.OrderID, requestedProductID, firstName, lastName, false, false);
                    }
                }
                else
                {
                    // An explicit identifier becomes the only key.
                    providers = new List<string>(1);
                    providers.Add(email);
                }

                // If no provider found, generate an error. Otherwise, update each license with the provider information
                if ((providers == null) || (providers.Count == 0))
                {
                    // No key found: a message goes straight to the HTTP response and event 8090 is
                    // logged before returning through finally.
                    HttpContextWrite(context, GetResource(StringTable.GetResourceString(234377)));
                    LogEvent(qlmContext, StringTable.GetResourceString(162636), 8090, QlmEventType.Warning, StringTable.GetResourceString(162798), 
                        string.Empty, GetResourceForLog(qlmContext, StringTable.GetResourceString(234377)));

                    return;
                }

                // WriteStart comes before the gate checks here, so a refused call still has a
                // started package for finally to end.
                ep.WriteStart(ECommerceProvider.EWriteType.UpdateLicense);

                // Write the response element
                ep.SetResultWriter(writer);
                // Uses the same default setting as UpgradeLicense under its own property key;
                // refusal writes code 7 and keeps the text in errorText for the final response.
                if (!GetServerProperty(qlmContext, StringTable.GetResourceString(234076), QlmWebService.Properties.Settings.Default.enableUpgradeLicense))
                {
                    errorText = StringTable.GetResourceString(234046);
                    ep.WriteError(errorText, 7);
                    return;
                }


                string ipErrorText;
                // Code 3 goes through the provider, since it already exists at this point.
                if (!IsCallerAllowed(qlmContext, GetRemoteIpAddress(qlmContext), StringTable.GetResourceString(162798), StringTable.GetResourceString(233988), StringTable.GetResourceString(234230), out ipErrorText))
                {
                    ep.WriteError(ipErrorText, 3);
                    return;
                }

                // opCancel is the inverse of the test suite setting and is passed on to
                // AuthenticateUser.
                opCancel = !QlmWebService.Properties.Settings.Default.testSuiteMode;

                // Failure writes code 8 with the text filled by ref and logs event 60.
                if (!ep.AuthenticateUser(opCancel, ref errorText))
                {
                    ep.WriteError(errorText, 8);
                    LogEvent(qlmContext, StringTable.GetResourceString(162636), 60, QlmEventType.Error, StringTable.GetResourceString(162798), 
                        string.Empty, errorText);
                    return;
                }

                // HMAC validation applies only when this method is listed; failure writes code 8,
                // logs 11025 and throws so the catch block records the text.
                if (IsMethodListed(qlmContext, StringTable.GetResourceString(162798)))
                {
                    string hmacError;

                    if (!ValidateHmacRequest(qlmContext, ep, out hmacError))
                    {
                        ep.WriteError(hmacError, 8);
                        LogEvent(qlmContext, StringTable.GetResourceString(162636), 11025, QlmEventType.Error, StringTable.GetResourceString(162798), 
                            string.Empty, hmacError);
                        throw new Exception(hmacError);
                    }
                }

                string extensionLicenseError;

                // A failed extension license check is thrown, which puts its text into errorText
                // through the catch block.
                if (!ValidateQlmExtensionLicenseInHttpMethod(qlmContext, ep, context, eCommerceProvider, out extensionLicenseError))
                {
                    throw new Exception(extensionLicenseError);
                }

                // Second pass lets the provider read the core arguments from the request; each ref
                // value starts from what the first pass produced.
                ep.ExtractArguments(context, dateFormat,
                    ref productID,
                    ref quantity,
                    ref seatMode,
                    ref eCommerceProvider,
                    ref qlmVersion,
                    ref resellers,
                    ref renewalKey,
                    ref newLicenseKey,
                    ref requireOrderID);

                // Floating licenses carry the seat count as FloatingSeats with Quantity fixed at
                // 1; others carry it as Quantity with no floating seats. For example,
                // floatingLicense true with seats 5 sets FloatingSeats to GetQuantity(5) and
                // Quantity to 1.
                if (floatingLicense)
                {
                    ep.FloatingSeats = ep.GetQuantity(seats);
                    ep.Quantity = 1;
                }
                else
                {
                    ep.Quantity = ep.GetQuantity(seats);
                    ep.FloatingSeats = 0;
                }

                // Extract new product key from the query string
                productKey = QlmProvider.RequestGetFieldValue(context.Request, StringTable.GetResourceString(234190));

                // -3 is passed as the fallback for a missing reseller value, distinct from the -1
                // used for other absent numbers.
                reseller = QlmProvider.ExtractArgument(ht, StringTable.GetResourceString(233808), -3);

                // Seat upgrade also takes -3 as its fallback when the table lacks the value.
                seatUpgrade = QlmProvider.ExtractArgument(ht, StringTable.GetResourceString(229872), -3);

                // The loop breaks after the first key, which is then stored in email for the
                // response.
                foreach (string providerLicenseId in providers)
                {
                    // The integer license model is cast to ELicenseModel; the returned XML
                    // document is what finally sends with the flag set to true.
                    returnXMLDocument = UpdateLicense(qlmContext, ep, writer, providerLicenseId, 
                        productID,
                        quantity,
                        seatMode,
                        qlmVersion,
                        resellers,
                        evalEndDate,
                        maxUses,
                        string.Empty,
                        productKey,
                        renewalKey,
                        (ELicenseModel)licenseModel,
                        partialTrial,
                        newLicenseKey,
                        reseller,
                        seatUpgrade,
                        out licenseStatus);

                    email = providerLicenseId;
                    break;
                }

            }
            catch (Exception e)
            {
                // The exception text becomes errorText; returning here still runs finally, which
                // sends it in the response.
                errorText = ExceptionFormatter.GetExceptionText(e);
                LogEvent(qlmContext, StringTable.GetResourceString(162636), 8095, QlmEventType.Error, StringTable.GetResourceString(162798), 
                    string.Empty, ExceptionFormatter.GetExceptionText(e));
                return;
            }
            finally
            {
                // With a provider, its response is written before the local element is closed;
                // without one, only the element is closed.
                if (ep != null)
                {
                    // If there are multiple errors in the process of creating licenses on each provider, then
                    // return a consolidated response element with all of those errors.
                    if (!string.IsNullOrEmpty(returnXMLDocument))
                    {
                        ep.WriteUpgradeLicenseResponse(returnXMLDocument, errorText, true);
                    }
                    else
                    {
                        ep.WriteUpgradeLicenseResponse(email, errorText, false);
                    }

                    writer.WriteFullEndElement();

                    // Write the proper XML return package accordingly to call parameters.
                    ep.WriteEnd();
                }
                else
                {
                    writer.WriteFullEndElement();
                }

                // Completion event 8900 is logged on every exit path.
                LogEvent(qlmContext, StringTable.GetResourceString(162636), 8900, QlmEventType.Information, StringTable.GetResourceString(162798), string.Empty, 
                    StringTable.GetResourceString(229795));
            }
        }
    }
}
