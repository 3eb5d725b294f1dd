/*
 * Wraps license-server calls for computer checks, dashboard data, per-license dashboard details
 * and event logging, and parses the XML replies. Each network method encrypts one argument with a
 * wsUtils key and then takes one of two routes: if UseNetCoreServer is true it calls a same-named
 * method with the URL from GetWebServiceUrl, otherwise it builds a SOAP client with
 * CreateServiceClient and blocks on the async call's Result. Most of these methods turn a
 * WebException into an error string with ConstructErrorResponse, so that string goes through the
 * same parser as a real server reply. The static ParseAllResults and ParseProductResults read
 * documents rooted at SoraDoc. ValidateMachineLicenseEx validates keys locally and decides the
 * outcome from the status flags that GetStatus returns afterwards.
 */
using System;
using System.Net;
using System.Xml.Linq;
using System.Xml;
using System.Data;
using System.Globalization;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Text;
using System.Net.Sockets;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns true, meaning the computer is not allowed, when the reply cannot be parsed or
        /// the parsed status equals ValueLookup.GetInt32(4), and returns false for any other parsed
        /// status. Only WebException is caught. Other exceptions, including the AggregateException
        /// that Result raises when a task faults, reach the caller.
        /// </summary>
        public bool IsIllegalComputerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, out string response)
        {
            // Declared outside the try block but assigned only on the SOAP path. The other path
            // never uses it.
            QlmWebService.QlmService wsp = null;

            // The out parameter gets a value first, so every path that returns has one. On the
            // SOAP path a null reply would also stay null until the parser sees it.
            response = string.Empty;
            // Runs before ValidateLicenseOrThrow and outside the try block, so the nag dialog
            // shows even when validation then throws. Exceptions from either call go to the caller
            // without being converted.
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                // Only the activation key is encrypted, with the communication key. The computer
                // key, ID, name and version are sent as given.
                string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Calls the overload with no out parameter, which returns the raw reply string
                    // for the normalized URL.
                    response = this.IsIllegalComputerEx
                                (GetWebServiceUrl(webServiceUrl),
                                    encActivationKey,
                                    computerKey,
                                    computerID,
                                    computerName,
                                    qlmVersion,
                                    autoActivate
                                );
                }
                else
                {
                    wsp = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    // Blocks the calling thread until the SOAP call finishes. The results field
                    // holds the reply text that is parsed below.
                    response = wsp.IsIllegalComputerExAsync
                                ( QlmWebServiceUtils.soapExtension,
                                    encActivationKey,
                                    computerKey,
                                    computerID,
                                    computerName,
                                    qlmVersion,
                                    autoActivate
                                ).Result.results;
                }
            }
            catch (WebException we)
            {
                // The error text takes the place of a server reply. If ParseResults cannot read
                // it, the method returns true, the same as for an unparseable reply.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;
            // licenseInfo is passed by ref, so ParseResults may fill it or replace it. A false
            // return skips the status check and reports the computer as not allowed.
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
            {
                // Compares the whole status value, not single bits. A status with that value and
                // any other flag combined with it does not match here.
                if ((int)licenseInfo.Status == ValueLookup.GetInt32(4))
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same flow as IsIllegalComputerEx but also sends the computer type. Both branches go
        /// through the same parse-and-compare step, so the return values mean the same thing.
        /// </summary>
        public bool IsIllegalComputerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, out string response)
        {
            QlmWebService.QlmService wsp = null;

            response = string.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.IsIllegalComputerEx2
                                (GetWebServiceUrl(webServiceUrl),
                                    encActivationKey,
                                    computerKey,
                                    computerID,
                                    computerName,
                                    qlmVersion,
                                    autoActivate,
                                    computerType
                                );
                }
                else
                {
                    wsp = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    // The SOAP proxy takes the computer type as an int, so the enum is cast. The
                    // other route passes the enum itself.
                    response = wsp.IsIllegalComputerEx2Async
                            (  QlmWebServiceUtils.soapExtension,
                                encActivationKey,
                                computerKey,
                                computerID,
                                computerName,
                                qlmVersion,
                                autoActivate,
                                (int)computerType
                              ).Result.results;
                }
            }
            catch (WebException we)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
            {
                if ((int)licenseInfo.Status == ValueLookup.GetInt32(4))
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Like IsIllegalComputerEx2, but it also sends an application version and fills in
        /// defaults for the version and the computer type before the call.
        /// </summary>
        public bool IsIllegalComputerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, string _applicationVersion, out string response)
        {
            QlmWebService.QlmService wsp = null;
            string appVersion = null;

            response = string.Empty;
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                // An empty or null argument falls back to the instance field applicationVersion.
                // For example, passing "" sends the field's value, while passing "2.0" sends
                // "2.0".
                appVersion = string.IsNullOrEmpty(_applicationVersion) ? applicationVersion : _applicationVersion;
                // A computer type of 0 is replaced by the result of DetermineComputerType. Any
                // other value is sent as given.
                if (computerType == 0) computerType = DetermineComputerType();

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = this.IsIllegalComputerEx3
                            (GetWebServiceUrl(webServiceUrl),
                                encActivationKey,
                                computerKey,
                                computerID,
                                computerName,
                                qlmVersion,
                                autoActivate,
                                (int)computerType,
                                appVersion);
                } else {
                    wsp = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    response = wsp.IsIllegalComputerEx3Async
                            (QlmWebServiceUtils.soapExtension,
                                encActivationKey,
                                computerKey,
                                computerID,
                                computerName,
                                qlmVersion,
                                autoActivate,
                                (int)computerType,
                                appVersion).Result.results;
                    }
            }
            catch (WebException we)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
            {
                if ((int)licenseInfo.Status == ValueLookup.GetInt32(4))
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Calls GetDashboardInfoEx with an empty filter, which in turn passes an empty affiliate
        /// ID to GetDashboardInfoEx2.
        /// </summary>
        public IDashboardInfo GetDashboardInfo(string webServiceUrl, int recentOrders, int upcomingRenewals)
        {
            return GetDashboardInfoEx(webServiceUrl, recentOrders, upcomingRenewals, string.Empty);
        }

        public IDashboardInfo GetDashboardInfoEx(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter)
        {
            return GetDashboardInfoEx2(webServiceUrl, recentOrders, upcomingRenewals, filter, string.Empty);
        }

        /// <summary>
        /// Gets dashboard content from the server and always returns a new DashboardInfo parsed
        /// from whatever content it ends up with, which may be empty or an error string. On the
        /// SOAP path, several failures lead to a retry through the simpler GetDashboardInfo
        /// operation.
        /// </summary>
        public IDashboardInfo GetDashboardInfoEx2(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
        {
            string content = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            try
            {
                // The filter is encrypted with the admin key. The retry below re-encrypts an empty
                // string with the communication key instead.
                string encFilter = wsUtils.EncryptData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);
                

                if (UseNetCoreServer(webServiceUrl)) {
                    content = this.GetDashboardInfoEx
                                (GetWebServiceUrl(webServiceUrl),
                                encFilter,
                                recentOrders,
                                upcomingRenewals,
                                affiliateID);
                }
                else
                {
                    QlmWebService.QlmService wsp = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        content = wsp.GetDashboardInfoExAsync
                                        (QlmWebServiceUtils.soapExtension, encFilter,
                                            recentOrders, upcomingRenewals, affiliateID).Result.result;

                        // If the reply text contains this phrase, the call is retried once with
                        // GetDashboardInfo, which drops both the filter and the affiliate ID. If
                        // that retry throws, the exception is swallowed and content keeps the
                        // first reply.
                        if (content.Contains("Request format is unrecognized"))
                        {
                            try {
                                encFilter = wsUtils.EncryptData(string.Empty, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                                content = wsp.GetDashboardInfoAsync
                                            (QlmWebServiceUtils.soapExtension, encFilter,
                                                recentOrders, upcomingRenewals).Result.result;
                            }
                            catch
                            {}
                        }
                    }catch(AggregateException aex)
                    {
                        // If the HRESULT of the AggregateException equals the looked-up value, the
                        // call is retried with GetDashboardInfo and the admin-encrypted filter;
                        // otherwise content stays empty. This retry has no catch of its own, so
                        // any failure it raises goes past the outer WebException handler.
                        if (Marshal.GetHRForException(aex) == ValueLookup.GetInt32(1144)) {
                            content = wsp.GetDashboardInfoAsync
                                            (QlmWebServiceUtils.soapExtension, encFilter,
                                                recentOrders, upcomingRenewals).Result.result;
                            }
                    }
                    catch(System.ServiceModel.FaultException<QlmAspService.GetDashboardInfoExRequest>)
                    {
                        // A SOAP fault of this typed kind triggers the same retry. Failures from
                        // the retry are swallowed, which leaves content empty.
                        try
                        {
                            content = wsp.GetDashboardInfoAsync
                                            (QlmWebServiceUtils.soapExtension, encFilter,
                                                recentOrders, upcomingRenewals).Result.result;
                        }
                        catch{}
                    }
                }
            }
            catch (WebException we)
            {
                content = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
            }

            IDashboardInfo dashboardInfo = new DashboardInfo();
            string errorMessage = string.Empty;
            // The error message from parsing is not returned. Callers only see what DashboardInfo
            // kept from parsing.
            dashboardInfo.ParseResults(content, ref errorMessage);

            return dashboardInfo;
        }

        /// <summary>
        /// Gets dashboard details for a single activation key and computer, and always returns a
        /// DashboardLicenseInfo. Any exception from the call sets InternetConnection to false
        /// instead of reaching the caller.
        /// </summary>
        public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey,
            string computerID)
        {
            DashboardLicenseInfo licInfo = new DashboardLicenseInfo();
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            string content = string.Empty;
            try
            {
                string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Calls the extension method in static form, passing this as the receiver, so
                    // the call goes to QlmLicenseWebServiceExtensions and not to an instance
                    // overload.
                    content = QlmLicenseWebServiceExtensions.GetDashboardLicenseInfo
                            (this,
                                GetWebServiceUrl(webServiceUrl),
                                encActivationKey,
                                computerKey,
                                computerID);
                }
                else
                {
                    QlmWebService.QlmService wsp = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    content = wsp.GetDashboardLicenseInfoAsync
                                    (QlmWebServiceUtils.soapExtension, encActivationKey, computerKey, computerID).Result.result;
                }
            }
            catch (WebException we)
            {
                content = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
                // Only the WebException branch supplies error content. For any other exception
                // content stays empty, and the parser below still runs on the empty string.
                licInfo.InternetConnection = false;
            }
            catch (System.Exception)
            {
                licInfo.InternetConnection = false;
            }

            string errorMessage = string.Empty;
            // Parsing runs on every path, so the InternetConnection flag set above is kept
            // alongside whatever the parser fills in.
            licInfo.ParseLicenseInfo(content, ref errorMessage);

            return licInfo;
        }

        /// <summary>
        /// Does not show the nag dialog or validate the license, unlike the other network calls in
        /// this class. It returns true whether or not the call succeeded, swallowing WebException,
        /// so the result says nothing about delivery.
        /// </summary>
        public bool LogEvent(string webServiceUrl, string source, int eventID, QlmEventType type, string category, string details)
        {
            try
            {
                // Only the source is encrypted, and with the admin key. The event ID, type,
                // category and details are sent as given, with the type converted to the int or
                // the SOAP enum that each route expects.
                string encSource = wsUtils.EncryptData(source, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    this.RemoteLogEvent
                        (GetWebServiceUrl(webServiceUrl),
                            encSource, eventID, (int)type, category, details);
                }
                else
                {
                    QlmWebService.QlmService wsp = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    // Wait blocks until the SOAP call completes. A failure surfaces as an
                    // AggregateException, which the WebException handler below does not catch.
                    wsp.RemoteLogEventAsync
                        (QlmWebServiceUtils.soapExtension, encSource, eventID, (QlmAspService.QlmEventType)type, category, details).Wait();
                }
            }
            catch (WebException)
            {}
            return true;
        }

        /// <summary>
        /// licenseInfo is passed by value, so if ParseResults swaps in a new object through its ref
        /// parameter, the caller never sees it. Only changes made to the object the caller passed
        /// in are visible.
        /// </summary>
        public bool ParseResultsEx(string results, ILicenseInfo licenseInfo, ref string message)
        {
            return ParseResults(results, ref licenseInfo, ref message);
        }

        /// <summary>
        /// Returns the new LicenseInfo whether or not parsing succeeded. The success flag is
        /// dropped, so callers must rely on message or on the object's contents.
        /// </summary>
        public ILicenseInfo ParseResultsEx2(string results, ref string message)
        {
            ILicenseInfo licInfo = new LicenseInfo();
            
            ParseResults(results, ref licInfo, ref message);

            return licInfo;
        }

        /// <summary>
        /// Looks up only a direct child element with this name. A missing child gives defaultValue,
        /// while a present but empty child gives an empty string.
        /// </summary>
        private string GetElementValue(XElement parentElement, string property, string defaultValue)
        {
            XElement element = parentElement.Element(property);
            if (element != null)
            {
                return element.Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Calls the full overload with addActivationMessage set to false, so no terms or
        /// activation summary item is added.
        /// </summary>
        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, out string keys, ref bool hasErrors)
        {
            keys = string.Empty;
            return ParseAllResults(results, prefix, encKey, false, out keys, ref hasErrors);
        }

        /// <summary>
        /// Reads each child of the SoraDoc root and turns message elements into ResultDataMgr items
        /// of matching severity. It also collects nag, terms and activation fields that can form a
        /// single summary item. Any parse failure becomes an ERROR item instead of an exception.
        /// The returned manager is never null.
        /// </summary>
        public static ResultDataMgr ParseAllResults(string results, string prefix, string encKey, bool addActivationMessage, out string keys, ref bool hasErrors)
        
        {
            string nagMsg = string.Empty;
            string nagUrl = string.Empty;
            string termsMsg = string.Empty;
            string termsUrl = string.Empty;
            string activateMsg = string.Empty;
            string activateID = string.Empty;
            string activateEmail = string.Empty;
            // Starts as true and is cleared by any message_error element, which suppresses the
            // summary item built after the loop.
            bool hasActivateData = true;

            XmlNodeList nodes;
            ResultDataMgr resultMgr;
            
            keys = string.Empty;
            resultMgr = new ResultDataMgr();
            try
            {
                XmlNode nRoot;

                if (!string.IsNullOrEmpty(results))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, XmlDocument does not fetch external DTDs or entities while
                    // loading the reply.
                    xmlDoc.XmlResolver = null;

                    xmlDoc.LoadXml(results);

                    // If the root element is not SoraDoc this returns null, and reading ChildNodes
                    // on the next lines throws. That exception is caught below and reported as an
                    // ERROR item.
                    nRoot = xmlDoc.SelectSingleNode("/SoraDoc");

                    nagMsg = string.Empty;
                    nagUrl = string.Empty;
                    termsMsg = string.Empty;
                    termsUrl = string.Empty;
                    nodes = nRoot.ChildNodes;
                    if (nodes != null)
                    {
                        foreach (XmlNode nData in nodes)
                        {
                            string value = nData.InnerText;
                            // The prefix goes onto the text of message elements and onto keys, but
                            // not onto the nag or terms text captured further down, which use
                            // InnerText directly.
                            if (!string.IsNullOrEmpty(prefix))
                            {
                                value = prefix + value;
                            }

                            if (nData.Name.Equals("message_information"))
                            {
                                resultMgr.AddItem(value, ResultData.EItemType.INFORMATION);
                            }

                            if (nData.Name.Equals("message_warning"))
                            {
                                resultMgr.AddItem(value, ResultData.EItemType.WARNING);
                            }

                            if (nData.Name.Equals("message_error"))
                            {
                                hasActivateData = false;
                                resultMgr.AddItem(value, ResultData.EItemType.ERROR);
                            }

                            if (nData.Name.Equals("nag_popup"))
                            {
                                nagMsg = nData.InnerText;
                            }
                            if (nData.Name.Equals("nag_url"))
                            {
                                nagUrl = nData.InnerText;
                            }

                            if (nData.Name.Equals("terms_url"))
                            {
                                termsUrl = nData.InnerText;
                            }

                            if (nData.Name.Equals("terms_popup"))
                            {
                                termsMsg = nData.InnerText;
                            }

                            // Sets keys to the prefixed text and also records it as an INFORMATION
                            // item that starts with "TermsAND:".
                            if (nData.Name.Equals("terms_accept"))
                            {
                                keys = value;
                                resultMgr.AddItem(string.Format("TermsAND:{0}", value), ResultData.EItemType.INFORMATION);
                            }

                            // A terms_popup element also captures the three activate_* elements,
                            // using absolute paths rather than siblings, and overwrites keys. When
                            // both terms_accept and terms_popup appear, whichever comes later in
                            // the document decides keys.
                            if (nData.Name.Equals("terms_popup"))
                            {
                                XmlNode nActivateData;

                                nActivateData = nRoot.SelectSingleNode("/SoraDoc/activate_popup");
                                if (nActivateData != null)
                                {
                                    activateMsg = nActivateData.InnerText;
                                }

                                nActivateData = nRoot.SelectSingleNode("/SoraDoc/activate_id");
                                if (nActivateData != null)
                                {
                                    activateID = nActivateData.InnerText;
                                }

                                nActivateData = nRoot.SelectSingleNode("/SoraDoc/activate_email");
                                if (nActivateData != null)
                                {
                                    activateEmail = nActivateData.InnerText;
                                }

                                keys = value;
                            }
                        }

                        // Added only when the caller asked for it and no message_error was seen.
                        // Nag text and URL take priority over the terms ones, each chosen
                        // separately. For example, an empty nag_popup with terms_popup "T" and
                        // nag_url "N" gives message "T" and URL "N".
                        if (addActivationMessage && hasActivateData)
                        {
                            string msg = string.IsNullOrEmpty(nagMsg) ? termsMsg : nagMsg;
                            string url = string.IsNullOrEmpty(nagUrl) ? termsUrl : nagUrl;
                            string termsDetails = "Msg:\"" + msg + "\" URL:\"" + url;
                            // The ActivateData block is added only when at least one activation
                            // field is non-empty. The parts appear in the order ID, message,
                            // email, each preceded by StringLookup 223022 and joined by
                            // StringLookup 303057 only after an earlier part.
                            if(!string.IsNullOrEmpty(activateID) || !string.IsNullOrEmpty(activateMsg) ||
                                !string.IsNullOrEmpty(activateEmail))
                            {
                                termsDetails += "<ActivateData>";
                                if(!string.IsNullOrEmpty(activateID))
                                {
                                    termsDetails += StringLookup.GetString(223022) + activateID;
                                }
                                if(!string.IsNullOrEmpty(activateMsg))
                                {
                                    if(!string.IsNullOrEmpty(activateID))
                                    {
                                        termsDetails += StringLookup.GetString(303057);
                                    }
                                    termsDetails += StringLookup.GetString(223022) + activateMsg;
                                }
                                if(!string.IsNullOrEmpty(activateEmail))
                                {
                                    if(!string.IsNullOrEmpty(activateID) || !string.IsNullOrEmpty(activateMsg))
                                    {
                                        termsDetails += StringLookup.GetString(303057);
                                    }
                                    termsDetails += StringLookup.GetString(223022) + activateEmail;
                                }
                            }
                            resultMgr.AddItem(termsDetails, ResultData.EItemType.INFORMATION);
                        }
                    }
                }
                else
                {
                    // An empty or null reply produces one ERROR item from StringLookup 216837 and
                    // no further parsing.
                    hasErrors = true;
                    resultMgr.AddItem(string.Format(StringLookup.GetString(216837)), ResultData.EItemType.ERROR);
                }
            }
            catch (Exception ex)
            {
                // The raw reply text is included in the error item, so it is passed on to whoever
                // displays the results.
                resultMgr.AddItem(string.Format("Exception parsing results<br>Exception:{0}<br>Results:{1}", ex.Message, results), ResultData.EItemType.ERROR);
                hasErrors = true;
            }
            finally
            {
                // Runs on every path and overwrites hasErrors with resultMgr.HasErrors. The
                // assignments above and the value the caller passed in do not decide the final
                // value.
                hasErrors = resultMgr.HasErrors;
            }
            return resultMgr;
        }

        /// <summary>
        /// Looks only at the first table. It returns null when the XML gives no DataSet, no tables,
        /// or a first table with no rows, so callers must check for null rather than for an empty
        /// collection.
        /// </summary>
        public DataRowCollection ReadDataSet(string dataSet)
        {
            DataRowCollection rows = null;
            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        rows = ds.Tables[0].Rows;
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// Fills the product info from child elements of SoraDoc/Error and returns false only for
        /// an empty reply or an exception. If there is no Error element, it returns true and pi is
        /// left unchanged.
        /// </summary>
        public bool ParseProductResults(string results, ref IQlmProductInfo pi, ref string message)
        {
            bool result = true;
            // message is cleared first and later only appended to, so it holds at most the single
            // exception text from this call.
            message = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(results))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;

                    xmlDoc.LoadXml(results);

                    XmlNode nRoot = xmlDoc.SelectSingleNode("/SoraDoc/Error");
                    if (nRoot != null)
                    {
                        XmlNode nData = nRoot.SelectSingleNode("/SoraDoc/Error/Features");
                        if (nData != null)
                        {
                            try
                            {
                                // An exception from the Features setter is swallowed, so a bad
                                // value leaves the other fields to be filled normally.
                                pi.Features = nData.InnerText;
                            }
                            catch { }
                        }

                        nData = nRoot.SelectSingleNode("/SoraDoc/Error/LatestVersion");
                        if (nData != null)
                        {
                            pi.LatestVersion = nData.InnerText;
                        }

                        nData = nRoot.SelectSingleNode("/SoraDoc/Error/LatestVersionUrl");
                        if (nData != null)
                        {
                            pi.LatestVersionUrl = nData.InnerText;
                        }

                        nData = nRoot.SelectSingleNode("/SoraDoc/Error/LatestVersionNotes");
                        if (nData != null)
                        {
                            pi.LatestVersionNotes = nData.InnerText;
                        }

                        nData = nRoot.SelectSingleNode("/SoraDoc/Error/ReleaseDate");
                        if (nData != null)
                        {
                            try
                            {
                                string dateString = nData.InnerText;
                                // The date must match MM/dd/yyyy exactly with the invariant
                                // culture, with two-digit month and day and a four-digit year. A
                                // value with a one-digit month fails, and that failure is
                                // swallowed, leaving ReleaseDate as it was.
                                DateTime date = DateTime.ParseExact(dateString, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                                pi.ReleaseDate = date;
                            }
                            catch { }
                        }

                        nData = nRoot.SelectSingleNode("/SoraDoc/Error/ProductData");
                        if (nData != null)
                        {
                            pi.ProductData = nData.InnerText;
                        }
                    }
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                message += string.Format("Exception parsing product results<br>Exception:{0}<br>Results:{1}", ex.Message, results);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Reads the stored keys with ReadKeys and returns false, leaving errorMsg unchanged, when
        /// they cannot be read. Otherwise it gives the same result as ValidateMachineLicenseEx.
        /// </summary>
        public bool ValidateMachineLicense(string machineID, ref string errorMsg)
        {
            string activationKey = string.Empty;
            string computerKey = string.Empty;
            if (!ReadKeys(ref activationKey, ref computerKey))
            {
                return false;
            }
            return ValidateMachineLicenseEx(activationKey, computerKey, machineID, ref errorMsg);
        }

        public bool ValidateMachineLicenseEx(string activationKey, string computerKey, string machineID, ref string errorMsg)
        {
            // A non-empty computer key takes priority over the activation key, and only one of
            // them is validated. computerKey must not be null, since its Length is read directly.
            if (computerKey.Length > 0)
            {
                errorMsg = ValidateLicenseEx(computerKey, machineID);
            }
            else
            {
                errorMsg = ValidateLicenseEx(activationKey, machineID);
            }
            bool hasValidation = false;
            // The status is read after ValidateLicenseEx has run, and the decision below depends
            // only on this value, not on errorMsg.
            int lStatus = (int)GetStatus();
            // If any of these five flags is set, the result is false. Otherwise flag 8 gives true
            // unless flag 407 is also set, and failing flag 8, flag 4 gives true. For example, a
            // status with only flag 4 set gives true, and one with flags 8 and 407 gives false.
            if (!HasFlagSet(lStatus, ValueLookup.GetInt32(26)) && !HasFlagSet(lStatus, ValueLookup.GetInt32(705)) &&
                !HasFlagSet(lStatus, ValueLookup.GetInt32(29)) && !HasFlagSet(lStatus, ValueLookup.GetInt32(1119)) &&
                !HasFlagSet(lStatus, ValueLookup.GetInt32(144)))
            {
                if (HasFlagSet(lStatus, ValueLookup.GetInt32(8)))
                {
                    if (HasFlagSet(lStatus, ValueLookup.GetInt32(407)))
                    {
                        hasValidation = false;
                    }
                    else
                    {
                        hasValidation= true;
                    }
                }
                else if (HasFlagSet(lStatus, ValueLookup.GetInt32(4)))
                {
                    hasValidation = true;
                }
            }
            else
            {
                hasValidation = false;
            }
            // Checked last and overrides every earlier outcome, so with this flag set the method
            // returns false even when the checks above gave true.
            if (HasFlagSet(lStatus, ValueLookup.GetInt32(1121)))
            {
                hasValidation = false;
            }
            return hasValidation;
        }
    }
}
