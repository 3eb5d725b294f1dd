/*
 * Handles two license-server requests that read their parameters from the current HTTP request and
 * build a result document through a Brilanor.IsResult writer. ActivateKey reads serial number,
 * activation key, product, release and quantity fields from the query string and passes them to
 * _ActivateKeyForUser, which writes its outcome into the same result object.
 * GetActivationKeyWithExpiryDate, reached through a chain of overloads that default the provider
 * and the extra name/value parameters to null, gathers tokens from the URL, an optional
 * server-stored query string and a caller-supplied collection. It then authenticates through an
 * e-commerce provider and calls IssueActivationKey. Both methods check the server's own license
 * first, log each stage through LogEvent, close the result element in finally and return the
 * result text.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Microsoft.AspNetCore.Http;
using QlmServerHelper;
using QlmServerUtils;
using QlmLicenseLib;

#pragma warning disable CS0219,CS1717
namespace QlmRestService
{
	public partial class QlmLicenseServiceRest
	{
	    /// <summary>
	    /// Static objects usable with lock; being static, each is a single instance shared by every
	    /// request this process serves.
	    /// </summary>
	    public static object lockUpdateRecord = new object();
		public static object lockActivation = new object();
        /// <summary>
        /// Renders dates with a four-digit year and a 24-hour clock to the minute, with no seconds.
        /// </summary>
        public const string RETURN_DATE_FORMAT = "yyyy-MM-dd HH:mm";
        const string NotSetMarker = "<NotSet>";

        /// <summary>
        /// A DateTime tick is 100 nanoseconds, so ten million ticks make one second.
        /// </summary>
        const long TicksPerSecond = 10000000;
        internal static string CachedLicenseKey;
		public const string wsExtension = ".asmx";
        public const string wcfWsExtension = ".svc";
        static string[] ComputerIdList = new string[0]; // the computer ids the analytics calls check against: none is configured
        static object lockSettings = new object();
        const string RestApiName = "QlmRestApi";


        #region "QlmLicenseServiceRest"

        #region "ActivateKey"

        /// <summary>
        /// Builds the activation result in isResult and returns its text. Any exception raised
        /// inside the try, including a failed server license check or a missing serial number,
        /// becomes an error element with code 3000 rather than reaching the caller. The text is
        /// also written to the HTTP response when writeResponse is true.
        /// </summary>
        public static string ActivateKey(QlmContext qlmContext, bool writeResponse)
        {
            var httpContext = QlmContext.GetCurrentContext(qlmContext);
            string strResult = string.Empty;
            string strErrorMessage = string.Empty;
            var isResult = new Brilanor.IsResult();
            // The element is opened before the try so that the finally block always has an open
            // element to close.
            isResult.WriteStartElement(StringTable.GetResourceString(38809));
            try
            {
                // The server's own license is checked inside the try, as GetActivationKeyWithExpiryDate does: a
                // failure is written into the result (it threw to the caller, which answered 405/500 or nothing).
                if (!CheckLicense(null, out strErrorMessage))
                {
                    // Throwing here, inside the try, sends the license message to the catch below,
                    // which records it in the result.
                    throw new Exception(strErrorMessage);
                }

                LogEvent(qlmContext, "ActivateKey", 625, QlmEventType.Information, "QlmLicense", string.Empty, "--- Activate Key");
                LogContextData(qlmContext);

                string strSerialNumber = RequestQueryString(httpContext.Request, StringTable.GetResourceString(46192));
                string strActivationKey = RequestQueryString(httpContext.Request, StringTable.GetResourceString(47305));
                string strProductCode = RequestQueryString(httpContext.Request, StringTable.GetResourceString(46523));
                string strPropertyKey = RequestQueryString(httpContext.Request, StringTable.GetResourceString(46485));
                string strAlternativeKey = RequestQueryString(httpContext.Request, StringTable.GetResourceString(36586));
                string strPropertyValue = RequestQueryString(httpContext.Request, StringTable.GetResourceString(46506));
                string strOrganization = RequestQueryString(httpContext.Request, StringTable.GetResourceString(45916));
                string strEditions = RequestQueryString(httpContext.Request, StringTable.GetResourceString(39225));
                // A missing or empty serial number stops the call here: it is logged as event 145
                // and then written to the result as an error by the catch.
                if (string.IsNullOrEmpty(strSerialNumber))
                {
                    string strError = "QlmLicenseServiceRest.ActivateKey: Edition not valid";
                    LogEvent(qlmContext, "ActivateKey", 145, QlmEventType.Error, "QlmLicense", string.Empty, strError);
                    throw new Exception(strError);
                }

                // editions stays 0 when the field is absent or not a number: "3" gives 3, while
                // "abc" is swallowed by the empty catch and leaves 0.
                int editions = 0;
                if (!string.IsNullOrEmpty(strEditions))
                {
                    try
                    {
                        editions = Convert.ToInt32(strEditions);
                    }
                    catch {
                    }
                }
                strActivationKey = ResolveConfigValue(strActivationKey);
                // Unlike editions, these conversions are unguarded: non-numeric text throws
                // FormatException, which ends in the error result, while a null string converts to
                // 0.
                int iQuantity = Convert.ToInt32(RequestQueryString(httpContext.Request, StringTable.GetResourceString(41319)));
                int iReleaseVersion = Convert.ToInt32(RequestQueryString(httpContext.Request, StringTable.GetResourceString(49017)));
                int iReleaseRevision = Convert.ToInt32(RequestQueryString(httpContext.Request, StringTable.GetResourceString(48999)));
                // Nothing is returned from this call; its success or error output goes straight
                // into isResult, which is read after the finally.
                _ActivateKeyForUser(qlmContext, isResult, strActivationKey, strAlternativeKey, strSerialNumber, strProductCode, iQuantity, iReleaseVersion, iReleaseRevision, strPropertyKey, strPropertyValue, strOrganization, editions, (IsUtils.IsBool)false, true, string.Empty, true, string.Empty);
            }
            catch (System.Exception error)
            {
                // Uses the same error code, 3000, as the general catch in
                // GetActivationKeyWithExpiryDate.
                isResult.WriteError(error.Message, 3000);

                LogEvent(qlmContext, "ActivateKey", 150, QlmEventType.Error, "QlmLicense", string.Empty, error.Message);
            }
            finally
            {
                // Runs on success and on failure, so GetResult below always sees a closed element.
                isResult.WriteFullEndElement();
                   LogEvent(qlmContext, "ActivateKey", 630, QlmEventType.Information, "QlmLicense", string.Empty, "--- End Activate Key");
               }
            // The catch takes every exception from the try, so this line is reached both after a
            // successful activation and after an error.
            strResult = isResult.GetResult();
            if (writeResponse)
            {
                HttpContextWrite(httpContext, strResult);
            }
            return strResult;

        }

        #endregion

        #region "GetActivationKey"

        /// <summary>
        /// Discards the returned text; the overload chain passes writeResponse as true, so the
        /// result is still written to the response.
        /// </summary>
        public static void GetActivationKey(QlmContext qlmContext)
        {
            GetActivationKeyWithExpiryDate(qlmContext);

        }

        /// <summary>
        /// The overloads fill in defaults step by step: writeResponse true, then no provider (one
        /// is created later from the organization), then no extra name/value collection.
        /// </summary>
        public static string GetActivationKeyWithExpiryDate(QlmContext qlmContext)
        {
            return GetActivationKeyWithExpiryDate(qlmContext, true);
        }

        public static string GetActivationKeyWithExpiryDate(QlmContext qlmContext, bool writeResponse)
        {
            return GetActivationKeyWithExpiryDate(qlmContext, null, writeResponse);
        }

        public static string GetActivationKeyWithExpiryDate(QlmContext qlmContext, Brilanor.ECommerceProvider ep, bool writeResponse)
        {
            return GetActivationKeyWithExpiryDate(qlmContext, ep, null, writeResponse);
        }
	    /// <summary>
	    /// Each key of the collection is logged as a verbose event 998. For a key with several
	    /// values, the NameValueCollection indexer returns them joined by commas.
	    /// </summary>
	    private static void LogQueryParameters(QlmContext qlmContext, NameValueCollection nvc)
	    {
		    foreach (var item in nvc)
		    {
			    var itemKey = item as String;
			    string strLogEvent = string.Format("[QueryString: {0}] = {1}", itemKey, nvc[itemKey]);
			    LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 998, QlmEventType.Verbose, "QlmLicense", 
				    string.Empty, strLogEvent);
		    }
	    }



		/// <summary>
		/// Issues an activation key. Parameters come from the URL, from an optional query string
		/// stored as a server property, and from nvc. The commerce provider ep then authenticates
		/// the caller and writes into the shared isResult. The returned string is always the result
		/// document built in finally, never the raw error text.
		/// </summary>
		public static string GetActivationKeyWithExpiryDate(QlmContext qlmContext, Brilanor.ECommerceProvider ep, System.Collections.Specialized.NameValueCollection nvc, bool writeResponse)
        {
            string strResult = string.Empty;
            var isResult = new Brilanor.IsResult();
            HttpContext httpContext= QlmContext.GetCurrentContext(qlmContext);
            // httpResponse stays null without a context; both catch blocks test it before writing
            // plain error text.
            HttpResponse httpResponse = null;
            if (httpContext != null)
            {
	            httpResponse = httpContext.Response;
            }

            try
            {
                isResult.WriteStartElement(StringTable.GetResourceString(57299));
                // strResult doubles as the out parameter for the license message; finally
                // overwrites it with the result document.
                if (!CheckLicense(null, out strResult))
                {
                    throw new Exception(strResult);
                }

                LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 605, QlmEventType.Information, "QlmLicense", string.Empty, "--- Get Activation Key else");
                LogContextData(qlmContext);
                string strEnableGetActivationKeyRef = string.Empty;
                if (httpContext != null && (httpContext.Request != null))
                {
					// A request may name a server property through the EnableGetActivationKeyRef
					// field. This is only honoured when that server setting allows it, and the
					// default passed here is true.
					if (GetServerProperty(qlmContext, "EnableGetActivationKeyRef", StringTable.GetResourceString(44332), true))
					{
						strEnableGetActivationKeyRef = QlmProvider.RequestGetFieldValue(httpContext.Request, "EnableGetActivationKeyRef");
					}

                    var strDeliveryMethodSendActivationMessageRef = QlmProvider.RequestGetFieldValue(httpContext.Request, "DeliveryMethodSendActivationMessageRef");
                    if (!string.IsNullOrEmpty(strDeliveryMethodSendActivationMessageRef))
                    {
                        // The request can override the caller's writeResponse. Convert.ToBoolean
                        // accepts "true" or "false" in any letter case; any other text throws
                        // FormatException and lands in the general catch.
                        writeResponse = Convert.ToBoolean(strDeliveryMethodSendActivationMessageRef);
                    }
                }
                if (!GetServerProperty(qlmContext, "EnableGetActivationKey", QlmWebService.Properties.Settings.Default.enableGetActivationKey))
                {
                    // QlmException is built with isResult. Its catch below only logs the error,
                    // and writes to the response only for the IP restriction code.
                    throw new QlmException(EServerErrorCode.RequestBlocked_OperationDisabled, isResult, "Operation disabled.");
                }
                string strErrorEventIpAccess;
                if (!IsCallerAllowed(qlmContext, GetRemoteIpAddress(qlmContext), "--- Get Activation Key",
                    "EnableIpRestrictionControl", "IpRestrictionControlCsv", out strErrorEventIpAccess))
                {
                    throw new QlmException(EServerErrorCode.RequestBlocked_IpRestriction, isResult, strErrorEventIpAccess);
                }
                // These values are -1, empty or MinValue until ExtractArguments fills them;
                // product code, release version and release revision are checked against -1 once
                // the caller has been authenticated.
                bool isHasDatasharing = true;
                int intProductCode = -1;
                int intReleaseVersion = -1;
                int intReleaseRevision = -1;
                int intQuantity = -1;
                string strOrganization = string.Empty;
                string strQlmVersion = GetServerQlmVersion(qlmContext);
                int[] objProductTokenKeys = null;
                string strOrganizationKey = string.Empty;
                string strDefaultProperty = string.Empty;
                DateTime dtExpiryDate = DateTime.MinValue;
                int iRequiredMaxAttempts = -1;
                string strGuidToUpgrade = string.Empty;
                string strParseUrlMessage = string.Empty;
                bool allowMultipleActivations = false;
                string strDateFormat = GetServerProperty(qlmContext, StringTable.GetResourceString(56476), QlmWebService.Properties.Settings.Default.dateFormat);
                int intAllowRollForward = 1;
                int intAllowBypass = -1;
                IsUtils.IsBool allowSerialNumberEdit = IsUtils.IsBool.IsNotSet;
                EOrderStatus orderStatus = EOrderStatus.ENone;
				// The named server property holds a query string, for example "a=1&b=2". It is
				// converted to a NameValueCollection and merged with nvc, which may be null at
				// this point. A parse failure is only logged as event 9191, and the request
				// continues without it.
				if (!string.IsNullOrEmpty(strEnableGetActivationKeyRef))
				{
					string strQueryStringRef = GetServerProperty(qlmContext, strEnableGetActivationKeyRef, string.Empty);
					LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 9390, QlmEventType.Information, "QlmLicense",
							string.Empty, string.Format("[{0}]: {1}", strEnableGetActivationKeyRef, strQueryStringRef));
                    if (!string.IsNullOrEmpty(strQueryStringRef))
                    {
                        try
                        {
                            NameValueCollection nvcDict;
                            nvcDict = IsUtils.IsMiscPT.ConvertQueryStringToNvc(strQueryStringRef);
                            nvc = QlmProvider.MergeNamedValueCollection(nvc, nvcDict);
                            LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 9395, QlmEventType.Information, "QlmLicense",
                                string.Empty, "QueryStringMerged: " + strQueryStringRef);
                        }
                        catch (Exception error) {
                            LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 9191, QlmEventType.Information, "QlmLicense",
                                string.Empty, error.Message);
                        }

                    }
				}
				else
				{
					LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 9385, QlmEventType.Information, "QlmLicense",
						string.Empty, "EnableGetActivationKeyRef was not defined. Skipping...");
				}


                // Entries from nvc, including any merged server query string, are added to the
                // tokens after the URL has been parsed.
                Hashtable hashTokens = QlmProvider.ParseUrl(httpContext, strDateFormat, ref strParseUrlMessage);
                if (nvc != null)
                {
                    QlmProvider.TransferNvcToHashtable(nvc, hashTokens);
                }

                // A parse message is logged as an error but does not stop the request.
                if (!string.IsNullOrEmpty(strParseUrlMessage))
                {
                    LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 2385, QlmEventType.Error, "QlmLicense", 
                        string.Empty, strParseUrlMessage);
                }


                // Each argument that is absent from the tokens keeps the default set above, so a
                // missing product code stays -1.
                QlmProvider.ExtractArguments(
                	hashTokens, 
                	strDateFormat, 
                	ref intProductCode, 
                	ref intReleaseVersion, 
                	ref intReleaseRevision, 
                	ref strOrganization, 
                	ref strQlmVersion, 
                	ref objProductTokenKeys, 
                	ref strOrganizationKey,
                    ref strDefaultProperty,
                    ref isHasDatasharing,
                    ref strGuidToUpgrade,
                    ref iRequiredMaxAttempts,
                    ref dtExpiryDate,
                    ref allowMultipleActivations,
                    ref intQuantity,
                    ref intAllowRollForward,
                    ref intAllowBypass,
                    ref allowSerialNumberEdit,
                    ref orderStatus
                    );
                LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 9405, QlmEventType.Information, "QlmLicense",
                    string.Empty, StringTable.GetResourceString(50285) + intQuantity);
                // Only the read-only output of the product property parsing is used later, as the
                // last argument to IssueActivationKey.
                string strProductProperties = QlmProvider.RequestGetFieldValue(httpContext.Request, StringTable.GetResourceString(50243));
                string strProductPropertiesReadOnly;
                
                QlmProvider.ParseProductProperties(qlmContext, intProductCode, intReleaseVersion, intReleaseRevision, strProductProperties, EProductPropertyEnforce.None, out strProductPropertiesReadOnly);
                LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 9410, QlmEventType.Verbose, "QlmLicense",
                    string.Empty, string.Format(StringTable.GetResourceString(50099)));

                if (string.IsNullOrEmpty(strOrganization))
                {
                    // With no organization in the request, the server's default commerce provider
                    // name is used to pick the provider.
                    strOrganization = GetDefaultCommerceProvider(qlmContext);
                }
                LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 9415, QlmEventType.Verbose, "QlmLicense",
                    string.Empty, "Provider: " + strOrganization);

                // A provider passed in by the caller is used as given; the organization name then
                // only appears in the log.
                if (ep == null)
                {
	                var qlmProviderCreator = new QlmProviderCreator();
	                ep = qlmProviderCreator.GetECommerceProvider(qlmContext, httpContext
		                , strOrganization, QlmWebService.Global.RefreshExtensions);
                }

                LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 9420, QlmEventType.Verbose, "QlmLicense",
                    string.Empty, "Provider: " + strOrganization);
					


                    {
                        // The provider is given the same isResult, so its writes land in the
                        // document returned here. ActivationKey is cleared so that the check after
                        // IssueActivationKey only sees a key produced by this request.
                        ep.WriteResponse = writeResponse;
                        ep.ActivationKey = string.Empty;
                        ep.SetResultWriter(isResult);
                        ep.WriteStart(Brilanor.ECommerceProvider.EWriteType.CreateKey);
                        ep.HttpApiVersion = GetHttpApiVersion(qlmContext);
                        string strError = string.Empty;
                        // Test suite mode passes false to AuthenticateUser; otherwise true is
                        // passed.
                        bool isResultAsActivationKey = !QlmWebService.Properties.Settings.Default.testSuiteMode;
                        var isValidAuth = ep.AuthenticateUser(isResultAsActivationKey, ref strError);
                        {
                            if (isValidAuth)
                            {
                                LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 5044, QlmEventType.Information, "QlmLicense", string.Empty, strError);

                                string strXmlValidateResultInfo;
                                string strXmlValidateResult;
                                // The HMAC check runs only for methods on the configured list; on
                                // failure the provider writes error code 8 before the throw.
                                if (IsMethodListed(qlmContext, "GetActivationKeyWithExpiryDate"))
                                {
                                    if (!ValidateHmacRequest(qlmContext, ep, out strXmlValidateResult))
                                    {
                                        ep.WriteError(strXmlValidateResult, 8);
                                        LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 10085, QlmEventType.Error, "QlmLicense", 
                                            string.Empty, strXmlValidateResult);
                                        throw new Exception(strXmlValidateResult);
                                    }
                                }

                                string strProductNameValidateResult;
                                if (!ValidateQlmExtensionLicenseInHttpMethod(qlmContext, ep, httpContext, strOrganization, out strProductNameValidateResult))
                                {
                                    throw new System.Exception(strProductNameValidateResult);
                                }
                        
                                // These checks come after authentication, so a missing product
                                // code, version or revision ends up as a general error with code
                                // 3000.
                                if (intProductCode == -1)
                                {
                                    throw new System.Exception("ProductCode was not set.");
                                }
                                if (intReleaseVersion == -1)
                                {
                                    throw new System.Exception("Release version was not set.");
                                }
                                if (intReleaseRevision == -1)
                                {
                                    throw new System.Exception("Release revision was not set.");
                                }
                                // The provider extracts the arguments a second time from the HTTP
                                // context and can change the values that were just checked.
                                ep.ExtractArguments(httpContext, strDateFormat,
                                                    ref intProductCode, ref intReleaseVersion, ref intReleaseRevision, ref strOrganization, ref strQlmVersion, ref objProductTokenKeys, ref strOrganizationKey, ref strDefaultProperty, ref isHasDatasharing);

                                // A failed XML parse is only logged as events 5040 and 5041;
                                // issuing continues either way.
                                if (!ep.ParseXmlRequest(httpContext, string.Empty, out strXmlValidateResult, out strXmlValidateResultInfo))
                                {
                                    LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 5040, QlmEventType.Error, "QlmLicense", string.Empty, strXmlValidateResult);
                                    LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 5041, QlmEventType.Information, "QlmLicense", string.Empty, strXmlValidateResultInfo);
                                }
                                else
                                {
                                    LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 5042, QlmEventType.Information, "QlmLicense", string.Empty, strXmlValidateResult);
                                    LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 5043, QlmEventType.Information, "QlmLicense", string.Empty, strXmlValidateResultInfo);
                                }
                                // A quantity of 1 turns off data sharing. With
                                // allowMultipleActivations, the quantity moves into iQuantity and
                                // the provider is set to 1: a quantity of 5 gives iQuantity 5 and
                                // ep.Quantity 1. Without it, ep.Quantity stays 5 and iQuantity 0.
                                ep.Quantity = ep.GetQuantity(intQuantity);
                                if (ep.Quantity == 1)
                                {
                                    isHasDatasharing = false;
                                }
	                            int iQuantity = 0;
	                            if (allowMultipleActivations)
	                            {
		                            iQuantity = ep.Quantity;
		                            ep.Quantity = 1;
	                            }
                                // Any nonzero plan marks a trial maintenance plan, but an end date
                                // is only computed for plans above 1. For a plan of 1 the end date
                                // stays MinValue.
                                bool isTrialMaintenancePlan = ep.MaintenancePlan != 0;
                                DateTime dtTrialMaintenancePlanEndDate= DateTime.MinValue;
                                if (ep.MaintenancePlan > 1)
                                {
	                                // A MaintenancePlanEnd token that is not a DateTime fails the
	                                // cast silently and falls through to the computed date.
	                                if (hashTokens.ContainsKey("MaintenancePlanEnd"))
	                                {
		                                try
		                                {
			                                dtTrialMaintenancePlanEndDate = (DateTime)hashTokens["MaintenancePlanEnd"];
		                                }
		                                catch
		                                {
		                                }
	                                }
	                                if (dtTrialMaintenancePlanEndDate==DateTime.MinValue)
	                                {
		                                // The fallback end date is the current UTC time plus the
		                                // plan length in months: a plan of 12 ends one year from
		                                // now.
		                                dtTrialMaintenancePlanEndDate = DateTime.UtcNow;
		                                dtTrialMaintenancePlanEndDate = dtTrialMaintenancePlanEndDate.AddMonths(ep.MaintenancePlan);
	                                }
                                }

	                             

                                // The provider carries the issued key. It is written as the
                                // ActivationKey result element only when the call succeeds and the
                                // key is not empty.
                                if (IssueActivationKey(qlmContext, ep, intProductCode, intReleaseVersion, intReleaseRevision,
                                    false, isHasDatasharing, iQuantity, strQlmVersion, objProductTokenKeys, strOrganizationKey,
                                    strDefaultProperty, dtExpiryDate, iRequiredMaxAttempts, 1, hashTokens, string.Empty, isTrialMaintenancePlan,
	                                dtTrialMaintenancePlanEndDate, intAllowRollForward, intAllowBypass, strProductPropertiesReadOnly))
                                {
                                    if (!string.IsNullOrEmpty(ep.ActivationKey))
                                    {
                                        isResult.WriteResultEx("ActivationKey", ep.ActivationKey);
                                    }
                                }
                                
                            }
                            else
                            {
                                // Failed authentication carries the provider's error text from
                                // AuthenticateUser.
                                throw new QlmException(EServerErrorCode.RequestBlocked_AuthenticationError, isResult, strError);
                            }
                        }
                    }
                
            }
            catch (QlmException error)
            {
                LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 174, QlmEventType.Error, "QlmLicense",
                    string.Empty, error.Message);

                // Only an IP restriction error writes its plain message to the response, and only
                // when writeResponse is true and a response exists; other QlmException errors are
                // just logged as event 174.
                if (error.ErrorCode == EServerErrorCode.RequestBlocked_IpRestriction)
                {
                    if (writeResponse)
                    {
                        if (httpResponse != null)
                        {
                            HttpContextWrite(httpContext, error.Message);
                        }
                    }
                }
            }
            catch (System.Exception error)
            {
                LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 175, QlmEventType.Error, "QlmLicense", 
                    string.Empty, error.Message);

                // With a provider, the error is also written through it; without one, the plain
                // message goes to the response when writeResponse allows.
                isResult.WriteError(error.Message, 3000);

                if (ep != null)
                {
                    ep.WriteError(error, "--- Get Activation Key");
                } else
                {
                    if (writeResponse)
                    {
                        if (httpResponse != null)
                        {
                            HttpContextWrite(httpContext, error.Message);
                        }
                    }
                }
            }
            finally
            {
                // The result element is always closed here. When a provider exists, its output is
                // ended and its full log is recorded as event 609 before the final document is
                // read.
                isResult.WriteFullEndElement();
                
                if (ep != null)
                {
                    ep.WriteEnd();
                    LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 609, QlmEventType.Information, "QlmLicense", string.Empty,
                        ep.SbFullLog.ToString());
                }
                
                // Assigning strResult in finally makes the result document the return value on
                // every path, replacing any license error text stored earlier.
                strResult = isResult.GetResult();
                LogEvent(qlmContext, "GetActivationKeyWithExpiryDate", 610, QlmEventType.Information, "QlmLicense", string.Empty,
                strResult);
            }

            
            
            return strResult;
        }

        #endregion

       
        #endregion
    }
}
