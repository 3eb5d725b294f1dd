/*
 * Handles two HTTP license operations: updating a license, and validating a license key.
 * UpdateLicenseHttp merges the URL parameters with an optional name-value collection and prepares
 * an e-commerce provider. It then runs a chain of gates, finds the license keys to work on, and
 * updates the first one, writing the reply through the provider in its finally block.
 * ValidateLicenseHttp picks the byte-order-mark setting with GetWriteBom before building its
 * IsResult, runs CheckLicense, and reads the query values with ParseLicenseRequest. Only when
 * parsing succeeds does it hand those values to ValidateLicenseKey2, and its finally block always
 * writes the result to the HTTP context.
 */
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using QlmWebService;
using QlmWebService.Model.SOAP;
using Brilanor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Runs one license-update request from start to finish. A caller may pass a ready provider
        /// in ep; when ep is null, one is built from the request and serial. Gate failures throw
        /// QlmException, which is only logged, because the error was already attached to isResult
        /// or to the text in output. Any other exception adds error 3101 to isResult. The finally
        /// block writes the reply either through the provider or straight to the HTTP context, then
        /// logs the closing event.
        /// </summary>
        public static void UpdateLicenseHttp(QlmContext qlmContext, ECommerceProvider ep, NameValueCollection nvc)
        {
            Microsoft.AspNetCore.Http.HttpContext context = qlmContext.HttpContext;

            // Each gate sets output just before it throws, because the QlmException handler logs
            // output and the finally block sends it with the reply.
            string output = string.Empty;
            IsResult isResult = new IsResult();
            // reply holds the text UpdateLicense returns. reply2 first holds a key taken from the
            // request, then the key that was processed; it is sent instead when reply stays empty.
            string reply = string.Empty;
            string reply2 = string.Empty;

            try
            {
                // The root element opens first so every exit path can close it; the finally block
                // calls WriteFullEndElement on both of its branches.
                isResult.WriteStartElement(StringTable.GetResourceString(230762));

                LogEvent(qlmContext, StringTable.GetResourceString(230702), 8075, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(231741), "", StringTable.GetResourceString(243058));

                LogContextData(qlmContext);

                // These defaults go by ref into both ExtractArguments calls. productID is tested
                // against -1 afterwards to notice a request that named no product.
                int productID = -1;
                int majorVersion = -1;
                int minorVersion = -1;
                string computerID = GetServerQlmVersion(qlmContext);
                string computerName = null;
                int[] featureID = null;
                string userData1 = string.Empty;
                string productVersion = string.Empty;
                bool update_only = true;
                int quantity = -1;
                string serial = string.Empty;
                DateTime licenseExpiration = DateTime.MinValue;
                int licensePeriod = 1;
                bool multiuser = false;
                int lockCode = -1;
                int licenseModel = 0;
                IsUtils.IsBool productUpdateAvailable = IsUtils.IsBool.IsNotSet;
                QlmAspService.EOrderStatus orderStatus = QlmAspService.EOrderStatus.ENone;
                string queryString = string.Empty;

                // The date format comes from server properties, falling back to the dateFormat
                // setting. It is used for URL parsing and for both ExtractArguments calls, so
                // dates in the request must match it.
                string format = GetServerProperty(qlmContext, StringTable.GetResourceString(241043), QlmWebService.Properties.Settings.Default.dateFormat);

                // ParseUrl returns the parameter table and also fills queryString by ref; that
                // string is later handed to ep.ParseUrl.
                Hashtable requestParms = QlmServerUtils.QlmProvider.ParseUrl(context, format, ref queryString);

                // Entries from nvc are copied into the parsed table, so a caller can supply values
                // the URL does not carry.
                if (nvc != null)
                {
                    QlmServerUtils.QlmProvider.TransferNvcToHashtable(nvc, requestParms);
                }

                // A missing entry here is only logged as event 8080; processing goes on.
                if (requestParms.ContainsKey(StringTable.GetResourceString(240764)) == false)
                {
                    LogEvent(qlmContext, StringTable.GetResourceString(230702), 8080, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(231741), "", GetResourceForLog(qlmContext, StringTable.GetResourceString(240723)) + StringTable.GetResourceString(240764));
                }

                QlmServerUtils.QlmProvider.ExtractArguments(requestParms,
                    format, ref productID, ref majorVersion, ref minorVersion,
                    ref serial, ref computerID, ref featureID, ref computerName, ref productVersion,
                    ref update_only, ref userData1, ref quantity, ref licenseExpiration, ref multiuser,
                    ref lockCode, ref licensePeriod, ref licenseModel, ref productUpdateAvailable, ref orderStatus);
                // A missing product is logged as event 8085 but does not stop the update.
                if (productID == -1)
                {
                    LogEvent(qlmContext, StringTable.GetResourceString(230702), 8085, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(231741), "", GetResourceForLog(qlmContext, StringTable.GetResourceString(240723)) + StringTable.GetResourceString(240764));
                }

                // An empty serial is replaced by the default commerce provider value. That value
                // selects the provider below and is checked again by
                // ValidateQlmExtensionLicenseInHttpMethod.
                if (string.IsNullOrEmpty(serial))
                {
                    serial = GetDefaultCommerceProvider(qlmContext);
                }

                if (ep == null)
                {
                    QlmProviderCreator qpCreator = new QlmProviderCreator();
                    ep = qpCreator.GetECommerceProvider(qlmContext, context, serial, QlmWebService.Global.RefreshExtensions);
                }

                // The provider is set up before any gate: API version, result writer, URL parsing,
                // then response writing. This order lets the finally block reply through ep even
                // when a gate throws, and SetResultWriter makes the provider write into the same
                // isResult document.
                ep.HttpApiVersion = GetHttpApiVersion(qlmContext);
                ep.SetResultWriter(isResult);
                ep.ParseUrl(context, requestParms, ref queryString);
                ep.WriteResponse = true;

                // Gates run in this order: operation enabled (enableUpgradeLicense), caller IP,
                // key presence, user authentication, HMAC when the method is listed, then
                // extension license. Each failure throws a QlmException with its own error code.
                if (GetServerProperty(qlmContext, StringTable.GetResourceString(240686), QlmWebService.Properties.Settings.Default.enableUpgradeLicense) == false)
                {
                    // Operation disabled
                    output = StringTable.GetResourceString(250567);
                    throw new QlmServerUtils.QlmException(EServerErrorCode.RequestBlocked_OperationDisabled, isResult, output);
                }

                // ipAddress holds the remote address. On refusal, the blockedIpAddress returned by
                // IsCallerAllowed becomes both the reply text and the exception message.
                string blockedIpAddress, ipAddress = GetRemoteIpAddress(qlmContext);
                if (IsCallerAllowed(qlmContext, ipAddress, StringTable.GetResourceString(231741), StringTable.GetResourceString(250500), StringTable.GetResourceString(250222), out blockedIpAddress) == false)
                {
                    output = blockedIpAddress;
                    throw new QlmServerUtils.QlmException(EServerErrorCode.RequestBlocked_IpRestriction, isResult, blockedIpAddress);
                }

                // The key is looked up first in the merged parameters and then in the raw query
                // string. A key found either way becomes the only entry in keylist.
                if (requestParms.Contains(StringTable.GetResourceString(252472)))
                {
                    object objCertificateChain = requestParms[StringTable.GetResourceString(252472)];
                    if (objCertificateChain != null)
                    {
                        reply2 = objCertificateChain.ToString();
                    }
                }
                if (string.IsNullOrEmpty(reply2))
                {
                    reply2 = RequestQueryString(context.Request, StringTable.GetResourceString(252472));
                }

                List<string> keylist = null;
                // With no key in the request, keys are looked up by the provider's ReceiptID. If
                // that finds none, they are filtered by OrderID together with the cloud account,
                // tenant and subscription values from the parameters.
                if (string.IsNullOrEmpty(reply2))
                {
                    keylist = GetActivationKeysFromReceiptID(qlmContext, ep.ReceiptID, -1, "", "");
                    if (keylist == null || (keylist != null && keylist.Count == 0))
                    {
                        int cloudAccountID = GetHashInt(requestParms, StringTable.GetResourceString(240764));
                        string tenantID = GetHashString(requestParms, StringTable.GetResourceString(252584), "");
                        string subscriptionID = GetHashString(requestParms, StringTable.GetResourceString(252553), "");
                        keylist = FilterActivationKeysByOrder(qlmContext, ep.OrderID, cloudAccountID, tenantID, subscriptionID, false, false);
                    }
                }
                else
                {
                    keylist = new List<string>(1);
                    keylist.Add(reply2);
                }

                // Null and empty lists are treated alike. The request fails with
                // License_NotProvided before ep.WriteStart is reached.
                if (keylist == null || (keylist != null && keylist.Count == 0))
                {
                    throw new QlmServerUtils.QlmException(EServerErrorCode.License_NotProvided, isResult, GetResource(StringTable.GetResourceString(252258)));
                }

                // WriteStart runs only once a key exists. The finally block calls
                // WriteUpgradeLicenseResponse and WriteEnd on ep whether or not WriteStart ran.
                ep.WriteStart(ECommerceProvider.EWriteType.UpdateLicense);

                string reply3 = string.Empty;
                // The argument is true unless the testSuiteMode setting is on; reply3 receives the
                // failure text.
                bool isAuthenticated = ep.AuthenticateUser(QlmWebService.Properties.Settings.Default.testSuiteMode == false, ref reply3);

                if (isAuthenticated == false)
                {
                    output = reply3;
                    throw new QlmServerUtils.QlmException(EServerErrorCode.RequestBlocked_AuthenticationError, isResult, reply3);
                }

                // The HMAC check applies only to methods listed for it. Unlike the other gates,
                // this throw passes null rather than isResult.
                if (IsMethodListed(qlmContext, StringTable.GetResourceString(231741)))
                {
                    reply3 = string.Empty;
                    if (ValidateHmacRequest(qlmContext, ep, out reply3) == false)
                    {
                        output = reply3;
                        throw new QlmServerUtils.QlmException(EServerErrorCode.RequestBlocked_AuthenticationError, null, reply3);
                    }
                }

                if (ValidateQlmExtensionLicenseInHttpMethod(qlmContext, ep, context, serial, out reply3) == false)
                {
                    output = reply3;
                    throw new QlmServerUtils.QlmException(EServerErrorCode.License_NotValid, isResult, reply3);
                }

                // The provider's own extraction runs after all gates have passed. It receives the
                // values from the first extraction by ref and may replace them.
                ep.ExtractArguments(context, format, ref productID, ref majorVersion, ref minorVersion, ref serial,
                    ref computerID, ref featureID, ref computerName, ref productVersion, ref update_only);
                // The lockCode quantity is used in one of two ways. For example, if GetQuantity
                // returns 5, a multiuser request gets FloatingSeats 5 and Quantity 1, while any
                // other request gets Quantity 5 and FloatingSeats -1.
                if (multiuser)
                {
                    ep.FloatingSeats = ep.GetQuantity(lockCode);
                    ep.Quantity = 1;
                }
                else
                {
                    ep.Quantity = ep.GetQuantity(lockCode);
                    ep.FloatingSeats = -1;
                }

                // userData2 is read from the request field itself, not from the merged parameter
                // table, so values that arrived only through nvc are not seen here.
                string userData2 = QlmServerUtils.QlmProvider.RequestGetFieldValue(context.Request, StringTable.GetResourceString(245782));

                // -3 is the fallback when the parameter is absent; both values go to UpdateLicense
                // unchanged.
                int productEditionID = QlmServerUtils.QlmProvider.ExtractArgument(requestParms, StringTable.GetResourceString(245954), -3);
                int expirationExtension = QlmServerUtils.QlmProvider.ExtractArgument(requestParms, StringTable.GetResourceString(245918), -3);

                // The body ends with break, so only the first key is updated even when keylist
                // holds several. That key is kept in reply2 for the reply.
                foreach (string initialReceiptID in keylist)
                {
                    reply = UpdateLicense(qlmContext, ep, isResult,
                        initialReceiptID, productID, majorVersion, minorVersion, computerID, featureID,
                        licenseExpiration, quantity, string.Empty, userData2, computerName,
                        (QlmAspService.ELicenseModel)licenseModel, productUpdateAvailable, productVersion,
                        productEditionID, expirationExtension, out output);

                    reply2 = initialReceiptID;
                    break;
                }
            }
            catch (QlmServerUtils.QlmException)
            {
                LogEvent(qlmContext, StringTable.GetResourceString(230702), 60, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(231741), "", output);
            }
            catch (Exception ex)
            {
                isResult.WriteError(ex.Message, 3101);
                LogEvent(qlmContext, StringTable.GetResourceString(230702), 8095, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(231741), "", ex.Message);
            }
            finally
            {
                // When the update produced a reply, it is sent with the flag true; otherwise
                // reply2 is sent with false. The isResult root is closed before ep.WriteEnd.
                if (ep != null)
                {
                    if (string.IsNullOrEmpty(reply) == false)
                    {
                        ep.WriteUpgradeLicenseResponse(reply, output, true);
                    }
                    else
                    {
                        ep.WriteUpgradeLicenseResponse(reply2, output, false);
                    }
                    isResult.WriteFullEndElement();
                    ep.WriteEnd();
                }
                else
                {
                    // Without a provider, for example when creating one threw, isResult is closed
                    // and written directly. Nothing is written when there is no HTTP context.
                    if (qlmContext != null)
                    {
                        if (qlmContext.HttpContext != null)
                        {
                            isResult.WriteFullEndElement();
                            HttpContextWrite(qlmContext.HttpContext, isResult.GetResult());
                        }
                    }
                }

                LogEvent(qlmContext, StringTable.GetResourceString(230702), 8900, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(231741), "", StringTable.GetResourceString(245898));
            }
        }

        /// <summary>
        /// Reads the validation parameters from the query string. Every out value is given a
        /// default first, so each one is assigned on every return path, including after an
        /// exception. Returns true only when the request names an activation key, or a computer key
        /// together with a computer ID. When it returns false because a key or the ID is missing,
        /// or after an exception, it has written the error into isResult.
        /// </summary>
        private static bool ParseLicenseRequest(QlmContext qlmContext, IsResult isResult, out string activationKey,
            out string computerKey, out string computerID, out string computerName, out string qlmVersion,
            out string userData1, out string aLogUserData1, out string affiliateID, out string email, out bool oaep,
            out bool sign, out int productID, out int majorVersion, out int minorVersion, out bool activateIfNeeded,
            out bool writeBOM, out QlmAspService.EComputerType computerType)
        {
            activationKey = "";
            computerKey = "";
            computerID = "";
            computerName = "";
            qlmVersion = "";
            userData1 = "";
            aLogUserData1 = "";
            affiliateID = "";
            email = "";
            oaep = false;
            // sign and activateIfNeeded default to true and oaep to false. Each is replaced only
            // when the query carries a value Convert.ToBoolean accepts.
            sign = true;
            productID = -1;
            majorVersion = -1;
            minorVersion = -1;
            activateIfNeeded = true;
            writeBOM = true;
            computerType = QlmAspService.EComputerType.None;

            Microsoft.AspNetCore.Http.HttpContext context = qlmContext.HttpContext;

            bool result = false;

            try
            {
                // Same rule as GetWriteBom: an unparseable value keeps the default true because
                // the exception is swallowed, and an absent value takes the writeBOM setting.
                string writeBOMString = RequestQueryString(context.Request, StringTable.GetResourceString(260078));
                if (string.IsNullOrEmpty(writeBOMString) == false)
                {
                    try
                    {
                        writeBOM = Convert.ToBoolean(writeBOMString);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    writeBOM = QlmWebService.Properties.Settings.Default.writeBOM;
                }

                LogEvent(qlmContext, StringTable.GetResourceString(261857), 1270, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(261846), "",
                    StringTable.GetResourceString(255282));

                LogContextData(qlmContext);

                string err = string.Empty;
                if (CheckLicense(isResult, out err) == false)
                {
                    return false;
                }

                string reply = string.Empty;
                computerID = RequestQueryString(context.Request, StringTable.GetResourceString(258031));
                activationKey = RequestQueryString(context.Request, StringTable.GetResourceString(255484));
                computerKey = RequestQueryString(context.Request, StringTable.GetResourceString(255261));
                computerName = RequestQueryString(context.Request, StringTable.GetResourceString(256206));
                qlmVersion = RequestQueryString(context.Request, StringTable.GetResourceString(255447));
                email = RequestQueryString(context.Request, StringTable.GetResourceString(257821));
                userData1 = RequestQueryString(context.Request, StringTable.GetResourceString(257797));
                aLogUserData1 = RequestQueryString(context.Request, StringTable.GetResourceString(257989));
                affiliateID = RequestQueryString(context.Request, StringTable.GetResourceString(257812));
                reply = RequestQueryString(context.Request, StringTable.GetResourceString(258007));
                if (string.IsNullOrEmpty(reply) == false)
                {
                    try
                    {
                        activateIfNeeded = Convert.ToBoolean(reply);
                    }
                    catch
                    {
                    }
                }
                // All identifying values, the keys included, go into one information log entry.
                LogEvent(qlmContext, StringTable.GetResourceString(261857), 2325, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(261846), "",
                    string.Format(StringTable.GetResourceString(257600), computerID, activationKey, computerKey, computerName, qlmVersion, email, userData1, affiliateID));
                // The three numbers are parsed in one try block, so one failure leaves the later
                // ones at -1 and only logs event 1765. For example, product "12" with major "abc"
                // gives productID 12, majorVersion -1 and minorVersion -1, and the request goes
                // on.
                try
                {
                    productID = Convert.ToInt32(RequestQueryString(context.Request, StringTable.GetResourceString(257672)));
                    reply = RequestQueryString(context.Request, StringTable.GetResourceString(257403));
                    majorVersion = Convert.ToInt32(reply);
                    string reply2 = RequestQueryString(context.Request, StringTable.GetResourceString(257532));
                    minorVersion = Convert.ToInt32(reply2);

                    LogEvent(qlmContext, StringTable.GetResourceString(261857), 2326, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(261846), "",
                        string.Format(StringTable.GetResourceString(257373), productID, majorVersion, minorVersion));
                }
                catch (Exception)
                {
                    string str = StringTable.GetResourceString(257516);
                    LogEvent(qlmContext, StringTable.GetResourceString(261857), 1765, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(261846), "", str);
                }

                // A bad oaep or sign value is logged as an error, but the default stays in place
                // and parsing continues.
                string reply3 = RequestQueryString(context.Request, StringTable.GetResourceString(257129));
                if (string.IsNullOrEmpty(reply3) == false)
                {
                    try
                    {
                        oaep = Convert.ToBoolean(reply3);
                    }
                    catch
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(261857), 1760, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(261846), "",
                            StringTable.GetResourceString(257235) + reply3);
                    }
                }
                string reply4 = RequestQueryString(context.Request, StringTable.GetResourceString(201500));
                if (string.IsNullOrEmpty(reply4) == false)
                {
                    try
                    {
                        sign = Convert.ToBoolean(reply4);
                    }
                    catch
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(261857), 1760, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(261846), "",
                            StringTable.GetResourceString(201492) + reply4);
                    }
                }
                // computerIDKey exists only to check that some key was given. A computer key
                // counts only when a computer ID comes with it. For example, computer key "K" with
                // no ID and activation key "A" passes through "A"; with no activation key either,
                // the request is refused below.
                string computerIDKey = string.Empty;
                if (string.IsNullOrEmpty(computerKey) == false)
                {
                    if (string.IsNullOrEmpty(computerID) == false)
                    {
                        computerIDKey = computerKey;
                    }
                }
                if (string.IsNullOrEmpty(activationKey) == false)
                {
                    if (string.IsNullOrEmpty(computerIDKey))
                    {
                        computerIDKey = activationKey;
                    }
                }

                // Enum.Parse here is case-sensitive and also accepts numeric strings. Any failure
                // leaves computerType at None.
                string reply5 = RequestQueryString(context.Request, StringTable.GetResourceString(201717));
                if (string.IsNullOrEmpty(reply5) == false)
                {
                    try
                    {
                        computerType = (QlmAspService.EComputerType)Enum.Parse(typeof(QlmAspService.EComputerType), reply5);
                    }
                    catch
                    {
                    }
                }

                // A request without a usable key gets both an error entry and a result entry with
                // the error activation state before returning false.
                if (string.IsNullOrEmpty(computerIDKey))
                {
                    string err2 = StringTable.GetResourceString(201701);
                    LogEvent(qlmContext, StringTable.GetResourceString(261857), 1275, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(261846), "", err2);

                    isResult.WriteError(err2, (int)EServerErrorCode.Request_ParameterMissing);
                    isResult.WriteResultEx(StringTable.GetResourceString(201617), (int)EActivationState.EActivationStateError);
                    return false;
                }

                // result is set to true before the finally block runs its closing log entry.
                return (result = true);
            }
            catch (Exception ex)
            {
                // result stays false here, so the caller sees failure after the error is written
                // into isResult.
                LogEvent(qlmContext, StringTable.GetResourceString(261857), 1291, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(261846), "", ex.Message);
                isResult.WriteError(ex.Message, (int)EServerErrorCode.Unexpected_Error);
            }
            finally
            {
                LogEvent(qlmContext, StringTable.GetResourceString(261857), 1295, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(261846), "", StringTable.GetResourceString(201610));
            }

            return result;
        }

        /// <summary>
        /// Decides whether the reply starts with a byte-order mark. A parseable "is_writebom" query
        /// value wins, an unparseable one gives true, and an absent one uses the writeBOM setting.
        /// It runs before IsResult is built, because the constructor takes the choice.
        /// </summary>
        private static bool GetWriteBom(Microsoft.AspNetCore.Http.HttpContext context)
        {
            string writeBOMString = RequestQueryString(context.Request, "is_writebom");
            bool writeBOM = true;
            if (string.IsNullOrEmpty(writeBOMString) == false)
            {
                try
                {
                    writeBOM = Convert.ToBoolean(writeBOMString);
                }
                catch
                {
                }
            }
            else
            {
                writeBOM = QlmWebService.Properties.Settings.Default.writeBOM;
            }

            return writeBOM;
        }

        /// <summary>
        /// Validates one license key and always writes isResult to the response. sign tracks who
        /// closes the root element: the finally block closes it only when sign is false. On a
        /// successful parse, sign takes the request's value and the root is left open here.
        /// </summary>
        public static void ValidateLicenseHttp(QlmContext qlmContext)
        {
            Microsoft.AspNetCore.Http.HttpContext context = qlmContext.HttpContext;
            string output = string.Empty;
            bool sign = true;
            IsResult isResult = null;

            try
            {

                bool writeBOM = GetWriteBom(context);
                // The byte-order-mark choice is fixed in the IsResult constructor before any
                // output is written.
                isResult = new IsResult(true, false, writeBOM);
                isResult.WriteStartElement(StringTable.GetResourceString(199574));

                LogEvent(qlmContext, StringTable.GetResourceString(200775), 1270, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(202077), "", StringTable.GetResourceString(202023));
                LogContextData(qlmContext);

                string err = string.Empty;
                if (CheckLicense(isResult, out err) == false)
                {
                    isResult.WriteError(err); // (mend: the refusal written, as the other callers of CheckLicense write it)
                    sign = false; // (mend: not signed, so the finally block closes the root)
                    return;
                }

                // The out arguments match ParseLicenseRequest by position, so its activateIfNeeded
                // fills loadExternalXmlDoc and its aLogUserData1 fills userData2. Reordering
                // either list would silently swap values.
                string activationKey, computerKey, computerID, computerName, qlmVersion;
                string userData1, userData2, affiliateID, email;
                bool oaep, loadExternalXmlDoc;
                QlmAspService.EComputerType computerType;
                int productID, majorVersion, minorVersion;

                // ParseLicenseRequest overwrites writeBOM with its own reading, after isResult was
                // already built with the value from GetWriteBom; only ValidateLicenseKey2 sees the
                // new value.
                if (ParseLicenseRequest(qlmContext, isResult,
                    out activationKey, out computerKey, out computerID, out computerName, out qlmVersion,
                    out userData1, out userData2, out affiliateID, out email,
                    out oaep, out sign, out productID, out majorVersion, out minorVersion,
                    out loadExternalXmlDoc, out writeBOM, out computerType))
                {
                    // isResult is passed by ref, so the finally block writes whichever instance
                    // ValidateLicenseKey2 leaves in it.
                    ValidateLicenseKey2(qlmContext, ref isResult, activationKey, computerKey, computerID, computerName, qlmVersion,
                        userData1, userData2, affiliateID, email,
                        oaep, sign, productID, majorVersion, minorVersion,
                        loadExternalXmlDoc, writeBOM, computerType);
                }
                else
                {
                    sign = false; // (mend: the parse's refusal is not signed either)
                }
            }
            catch (Exception ex)
            {
                // sign is not changed here, so this path closes the root only if sign was already
                // false.
                LogEvent(qlmContext, StringTable.GetResourceString(200775), 1292, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(202077), "", ex.Message);
                isResult.WriteError(ex.Message, (int)EServerErrorCode.Unexpected_Error);
            }
            finally
            {
                LogEvent(qlmContext, StringTable.GetResourceString(200775), 1295, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(202077), "", StringTable.GetResourceString(199278));

                // For example, a CheckLicense refusal or a failed parse leaves sign false and the
                // root is closed here; a request parsed with sign true is written as
                // ValidateLicenseKey2 left it.
                if (sign == false)
                {
                    isResult.WriteFullEndElement();
                }

                // The result is written on every path, including the early return after
                // CheckLicense.
                HttpContextWrite(context, isResult.GetResult());
            }
        }
    }
}
