/*
 * Groups several licensing helpers: license-type classification, key deletion across storage
 * locations, analytics publishing to a server, terminal-server session limits, XML error
 * responses, and a timer callback that enforces offline-period rules. The key-deletion methods
 * switch the instance's storage location one target at a time and restore the saved location in a
 * finally block. Publishing reads a stored analytics id, then either inserts a new record and
 * stores the returned id, or updates the existing record. The error builders assemble an
 * XmlDocument and return it encoded as a string. The timer callback uses the inTimerCallback field
 * as a re-entry guard and acts according to offlinePeriodExceededAction.
 */
using System;
using System.Xml;
using System.Net;
using System.Collections;
using System.Text;
using IsUtils;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense
    {
        /// <summary>
        /// Returns true only for PermanentGeneric and Trial, so every activation type, floating or
        /// cloud, yields false; it reads no instance state even though it is an instance method.
        /// </summary>
        public bool IsGenericLicense(ELicenseType licenseType)
        {
            if (licenseType == ELicenseType.PermanentGeneric ||
                licenseType == ELicenseType.Trial)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Returns true for exactly the nine listed activation variants, namely plain, trial,
        /// subscription, and their floating and cloud forms; every other license type, including
        /// PermanentGeneric and Trial, gives false.
        /// </summary>
        public static bool IsAnActivationLicense(ELicenseType licenseType)
        {
            if (licenseType == ELicenseType.Activation ||
                licenseType == ELicenseType.TrialActivation ||
                licenseType == ELicenseType.SubscriptionActivation ||
                licenseType == ELicenseType.TrialFloatingActivation ||
                licenseType == ELicenseType.PermanentFloatingActivation ||
                licenseType == ELicenseType.SubscriptionFloatingActivation ||
                licenseType == ELicenseType.TrialCloudActivation ||
                licenseType == ELicenseType.PermanentCloudActivation ||
                licenseType == ELicenseType.SubscriptionCloudActivation)
                return true;
            else
                return false;
        }
        public void ClearValidationResults()
        {
            // What is cleared depends on the state held by netLicenseMgr, which is handed over as
            // is.
            ValidationCacheCleaner.Clear(this.netLicenseMgr);
        }
        public void DeleteAllKeys()
        {
            // Captured before any switching so that the finally block can put the caller's storage
            // location back, even when a delete throws.
            var storageLocation = StoreModeResolver.GetStorageLocation(this);
            try
            {
                // Deletes in a fixed order: file, registry, then common-data file. An exception at
                // one location is swallowed by the empty catch and skips the locations after it,
                // but the finally block still restores the saved location.
                StorageLocationSetter.SetStorageLocation(this, EStoreKeysTo.EFile);
                LicenseKeyStore.DeleteKeys(this);
                StorageLocationSetter.SetStorageLocation(this, EStoreKeysTo.ERegistry);
                LicenseKeyStore.DeleteKeys(this);
                StorageLocationSetter.SetStorageLocation(this, EStoreKeysTo.EFileCommonData);
                LicenseKeyStore.DeleteKeys(this);
            }
            catch
            { }
            finally
            {
                StorageLocationSetter.SetStorageLocation(this, storageLocation);
            }
        }
        public void DeleteComputerKeys()
        {
            // One error string is shared by reference across all three RemoveKeys calls, so each
            // call sees whatever the previous call left in it.
            string strError = null;
            var storageLocation = StoreModeResolver.GetStorageLocation(this);
            try
            {
                StorageLocationSetter.SetStorageLocation(this, EStoreKeysTo.EFile);
                // The same four flags are passed at every location, so only the storage target
                // changes between the three calls.
                ComputerKeyRemover.RemoveKeys(this, false, true, false, false, ref strError);
                StorageLocationSetter.SetStorageLocation(this, EStoreKeysTo.ERegistry);
                ComputerKeyRemover.RemoveKeys(this, false, true, false, false, ref strError);
                StorageLocationSetter.SetStorageLocation(this, EStoreKeysTo.EFileCommonData);
                ComputerKeyRemover.RemoveKeys(this, false, true, false, false, ref strError);
            }
            catch
            { }
            finally
            {
                StorageLocationSetter.SetStorageLocation(this, storageLocation);
            }
        }
        /// <summary>
        /// Does nothing when publishAnalytics is false. Otherwise it logs the keys, creates an
        /// analytics object for this instance, and reads any stored id. It then inserts a new
        /// server record when no id exists and updates the existing record when one does. Any
        /// exception is written both to the diagnostic log and to the error log and is not
        /// rethrown.
        /// </summary>
        public void PublishAnalyticsToServer(string activationKey, string computerKey, string computerID, string customData1, string customData2, string customData3)
        {
            QlmAnalytics analytics = null;
            string responseXML = null, analyticsId = null;
            if (this.publishAnalytics == false)
                return;
            try
            {
                DiagnosticLog.Write(4, 225, StringResources.GetString(161002), ErrorMessageFormatter2.Format(StringResources.GetString(160920), activationKey, computerKey, computerID));
                analytics = AnalyticsFactory.Create(this);
                analyticsId = AnalyticsIdReader.ReadId(analytics, ref responseXML);
                // The key that is checked is the computer key when present, otherwise the
                // activation key. For example, computerKey "" with activationKey "A" checks "A".
                var isProductKey = TrialLicenseKeyChecker.Check(StringEmptyChecker.IsNullOrEmpty(computerKey) ? activationKey : computerKey);
                DiagnosticLog.Write(4, 230, StringResources.GetString(161002), StringFormatter.Format(StringResources.GetString(160945), analyticsId));

                if (StringEmptyChecker.IsNullOrEmpty(analyticsId))
                {
                    DiagnosticLog.Write(4, 475, StringResources.GetString(161002), MessageFormatter.Format(StringResources.GetString(160843), Array.Empty<object>()));
                    // Insert returns the new id through the ref parameter. On success that id is
                    // stored, so the next publish takes the update branch instead of inserting
                    // again.
                    if (AnalyticsInserter.Insert(analytics, ComputerTypeProvider.GetComputerType(this), AnalyticsPropertyReader.GetValue(analytics), ComputerNameProvider.GetComputerName(), computerID, activationKey, computerKey, isProductKey, AnalyticsFieldReader.Read(this), ClientBuildId.Get(this), ClientLocaleId.Get(this), customData1, customData2, customData3, ref analyticsId))
                    {
                        DiagnosticLog.Write(4, 485, StringResources.GetString(161002), StringFormatter.Format(StringResources.GetString(160799), analyticsId));
                        AnalyticsIdWriter.StoreId(analytics, analyticsId, ref responseXML);
                    }
                    else
                    {
                        // responseXML here holds whatever the id read left in it, because Insert
                        // does not take it as a parameter.
                        DiagnosticLog.Write(1, 490, StringResources.GetString(161002), StringFormatter.Format(StringResources.GetString(161739), responseXML));
                    }
                }
                else
                {
                    DiagnosticLog.Write(4, 480, StringResources.GetString(161002), StringFormatter.Format(StringResources.GetString(161675), analyticsId));
                    // Sends the same field set as the insert path, keyed by the existing id; a
                    // false result is only logged and no new id is created.
                    if (AnalyticsUpdater.Update(analytics, analyticsId, ComputerTypeProvider.GetComputerType(this), AnalyticsPropertyReader.GetValue(analytics), ComputerNameProvider.GetComputerName(), computerID, activationKey, computerKey, isProductKey, AnalyticsFieldReader.Read(this), ClientBuildId.Get(this), ClientLocaleId.Get(this), customData1, customData2, customData3))
                    {
                        DiagnosticLog.Write(4, 500, StringResources.GetString(161002), StringFormatter.Format(StringResources.GetString(161617), analyticsId));
                    }
                    else
                    {
                        DiagnosticLog.Write(1, 505, StringResources.GetString(161002), MessageFormatter.Format(StringResources.GetString(161551), Array.Empty<object>()));
                    }
                }
            }
            catch (Exception x)
            {
                DiagnosticLog.Write(1, 240, StringResources.GetString(161002), StringFormatter.Format(StringResources.GetString(161494), ExceptionFormatter.GetText(x)));
                ErrorLogger2.Log(ExceptionFormatter.GetText(x));
            }
        }
        /// <summary>
        /// Removes the server record only when a stored id exists. Any failure, including the id
        /// read itself, is swallowed without logging.
        /// </summary>
        public void UnpublishAnalyticsFromServer()
        {
            string responseXML = null;
            if (this.publishAnalytics == false)
                return;
            try
            {
                var analytics = AnalyticsFactory.Create(this);
                var analyticsId = AnalyticsIdReader.ReadId(analytics, ref responseXML);
                if (StringEmptyChecker.IsNullOrEmpty(analyticsId) == false)
                {
                    AnalyticsRemover.Remove(analytics, analyticsId, ref responseXML);
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Returns subscriptionPathFallback unless the store-path lookup yields a non-empty value.
        /// That value is parsed as a boolean: true selects the EncryptionKeyProvider path from
        /// wsUtils, and false selects the ComputerKeyProvider path. Any exception leaves the
        /// fallback in place because the assignment is the last step in each branch. errorMessage
        /// is filled by the lookup but not returned.
        /// </summary>
        internal string ResolveEndpointUrl(string productKey, string subscriptionKeyName, string licPathOfProductKey, string subscriptionPathFallback)
        {
            string subscriptionPath = subscriptionPathFallback;
            string errorMessage = null;

            try
            {
                var storePath = StorePathReader.GetStorePath(this, productKey, subscriptionKeyName, licPathOfProductKey, ref errorMessage);

                if (StringEmptyChecker.IsNullOrEmpty(storePath) == false)
                {
                    if (BoolParser.Parse(storePath))
                    {
                        subscriptionPath = EncryptionKeyProvider.GetPath(this.wsUtils);
                    }
                    else
                    {
                        subscriptionPath = ComputerKeyProvider.GetPath(this.wsUtils);
                    }
                }
            }
            catch
            { }
            return subscriptionPath;
        }
        /// <summary>
        /// Returns true with a formatted message in error only when limitTerminalServerInstances is
        /// set and the logged-in user count exceeds the configured limit. For example, a limit of 2
        /// with 3 users gives true. In every other case, including a failure while counting users,
        /// it returns false with error left empty.
        /// </summary>
        bool CollectTerminalServerInfo(out string error)
        {
            Hashtable htUsers = null;
            error = string.Empty;

            if (limitTerminalServerInstances == true)
            {
                try
                {
                    var nUsers = LoggedInUsersReader.GetLoggedInUsers(ref htUsers);
                    if (nUsers > TerminalServerLimitReader.GetLimit(this))
                    {
                        var sb = StringBuilderFactory.Create();
                        var strUser = string.Empty;
                        // Enumeration failures are swallowed, so the message is still built from
                        // whatever lines were appended before the failure.
                        try
                        {
                            var myEnumerator = DictionaryEnumeratorFactory.GetEnumerator(htUsers);
                            try
                            {
                                while (EnumeratorAdvancer.MoveNext(myEnumerator))
                                {
                                    // Each hashtable value is cast to ProcessInfo; a value of
                                    // another type throws here and ends the listing early via the
                                    // catch below.
                                    DictionaryEntry de = (DictionaryEntry)EnumeratorCurrent2.GetCurrent(myEnumerator);
                                    var userInfo = (ProcessInfo)EntryValueReader.GetValue(ref de);
                                    strUser = ProcessUserNameReader.GetUserName(userInfo);
                                    StringBuilderFormatter.AppendFormat(sb, StringResources.GetString(161504), new object[] { strUser, ProcessClientNameReader.GetClientName(userInfo), ProcessHostAddressReader.GetHostAddress(userInfo), ProcessNameReader.GetProcessName(userInfo) });
                                }
                            }
                            finally
                            {
                                // The enumerator is released only if it implements IDisposable;
                                // the finally runs whether or not the loop completes.
                                var disposable = myEnumerator as IDisposable;
                                if (disposable != null)
                                    DisposableReleaser.Release(disposable);
                            }
                        }
                        catch
                        { }
                        // strUser is the last user read in the loop, or empty if none was read;
                        // the limit is queried again rather than reusing the earlier value.
                        error = MessageFormatter.Format(StringResources.GetString(161455), new object[] { strUser, nUsers, TerminalServerLimitReader.GetLimit(this), StringConverter.Convert(sb) });
                        DiagnosticLog.Write(4, 100, StringResources.GetString(160216), error);
                        return true;
                    }
                }
                catch (Exception x)
                {
                    DiagnosticLog.Write(1, 110, StringResources.GetString(160216), StringFormatter.Format(StringResources.GetString(160214), ExceptionFormatter.GetText(x)));
                }
            }
            return false;
        }
        /// <summary>
        /// Appends the new element to the document itself when node is null, otherwise under node.
        /// Exceptions are swallowed, so the result is null if element creation failed, or an
        /// element that may not be attached if the append failed.
        /// </summary>
        static XmlNode AppendXmlElement(XmlDocument xd, XmlNode node, string nodeName)
        {
            XmlNode nodeAdded = null;

            try
            {
                nodeAdded = XmlElementCreator.CreateElement(xd, nodeName);
                if (node == null)
                {
                    XmlChildAppender.AppendChild(xd, nodeAdded);
                }
                else
                {
                    XmlChildAppender.AppendChild(node, nodeAdded);
                }
            }
            catch (Exception) { };

            return nodeAdded;
        }
        /// <summary>
        /// Shortcut that passes includeInnerException as false to the handler.
        /// </summary>
        protected string ConstructErrorResponse(string message, WebException ex, string webServiceUrl)
        {
            return PingErrorHandler.ConstructErrorResponse(this, message, ex, webServiceUrl, false);
        }
        /// <summary>
        /// Builds a root element with an error child, a version child set to 100, and, only when ex
        /// is non-null, a child holding the web exception status. The error text joins the encoded
        /// message, the exception text and status with separator resources, the inner exception
        /// when requested and present, and finally the formatted service URL.
        /// </summary>
        protected string ConstructErrorResponse(string message, WebException ex, string webServiceUrl, bool includeInnerException)
        {
            XmlDocument xd = XmlDocumentFactory.Create();
            XmlNode node = XmlNodeAppender.Append(xd, null, StringResources.GetString(160246));
            XmlNode nodeError = XmlNodeAppender.Append(xd, node, StringResources.GetString(160154));

            var errorText = XmlTextEncoder.Encode(message);

            if (ex != null)
            {
                errorText = MessageJoiner.Join(errorText, XmlTextEncoder.Encode(ExceptionFormatter.GetText(ex)));
                errorText = MessageJoiner.Join(errorText, StringResources.GetString(160144));
                errorText = MessageJoiner.Join(errorText, XmlTextEncoder.Encode(WebExceptionStatusReader.GetStatus(ex).ToString()));
                errorText = MessageJoiner.Join(errorText, StringResources.GetString(160144));

                if (includeInnerException)
                {
                    // Requires both the flag and an actual inner exception; with the flag set but
                    // no inner exception, nothing is added.
                    if (InnerExceptionReader.GetInnerException(ex) != null)
                    {
                        errorText = MessageJoiner.Join(errorText, XmlTextEncoder.Encode(StringConverter.Convert(InnerExceptionReader.GetInnerException(ex))));
                        errorText = MessageJoiner.Join(errorText, StringResources.GetString(160144));
                    }
                }
            }
            errorText = MessageJoiner.Join(errorText, StringFormatter.Format(StringResources.GetString(160148), webServiceUrl));

            NodeTextSetter.SetText(nodeError, errorText);

            XmlNode nodeVersion = XmlNodeAppender.Append(xd, node, StringResources.GetString(160141));
            // Held in a local because IntToText takes its argument by reference.
            int responseCode = 100;
            NodeTextSetter.SetText(nodeVersion, IntToText.Convert(ref responseCode));

            // The status is written a second time here as its own element, so a reader can check
            // for a web failure without parsing the error text.
            if (ex != null)
            {
                XmlNode nodeLicenseServerException = XmlNodeAppender.Append(xd, node, StringResources.GetString(160135));
                NodeTextSetter.SetText(nodeLicenseServerException, WebExceptionStatusReader.GetStatus(ex).ToString());
            }

            var encodedXmlResult = XmlResponseEncoder.Encode(xd);
            return encodedXmlResult;
        }
        /// <summary>
        /// Fixes the error code to ConnectionToServer_Error and leaves the document layout to
        /// ErrorReporter.
        /// </summary>
        internal static string BuildConnectionErrorResponse(string method, Exception ex, string commentsFormat)
        {
            return ErrorReporter.BuildErrorResponse(method, ex, commentsFormat, EServerErrorCode.ConnectionToServer_Error);
        }
        /// <summary>
        /// Same layout idea as ConstructErrorResponse, but the text starts with the method name,
        /// appends the exception text only when ex is non-null, and ends with the formatted
        /// comments. The error code is written as its enum name, so ConnectionToServer_Error is
        /// stored as that literal text.
        /// </summary>
        internal static string BuildErrorResponseXml(string method, Exception ex, string commentsFormat, EServerErrorCode serverErrorCode)
        {
            XmlDocument xd = XmlDocumentFactory.Create();
            XmlNode node = XmlNodeAppender.Append(xd, null, StringResources.GetString(160178));
            XmlNode nodeError = XmlNodeAppender.Append(xd, node, StringResources.GetString(160166));

            var errorText = XmlTextEncoder.Encode(method);
            if (ex != null)
            {
                errorText = MessageJoiner.Join(errorText, XmlTextEncoder.Encode(ExceptionFormatter.GetText(ex)));
                errorText = MessageJoiner.Join(errorText, StringResources.GetString(160092));
            }
            errorText = MessageJoiner.Join(errorText, StringFormatter.Format(StringResources.GetString(160080), commentsFormat));

            NodeTextSetter.SetText(nodeError, errorText);

            XmlNode nodeErrorCode = XmlNodeAppender.Append(xd, node, StringResources.GetString(160073));
            NodeTextSetter.SetText(nodeErrorCode, serverErrorCode.ToString());

            var encodedXmlResult = XmlResponseEncoder.Encode(xd);

            return encodedXmlResult;
        }
        /// <summary>
        /// Concatenates two leading resource strings, the XML-encoded message, the encoded
        /// exception text when ex is non-null, and a closing resource. The capacity of 128 is only
        /// the initial buffer size and grows as needed.
        /// </summary>
        internal static string BuildErrorMessage(string errorMessage, Exception ex)
        {
            var sb = StringBuilderCreator.Create(128);
            StringBuilderAppender.Append(sb, StringResources.GetString(160097));
            StringBuilderAppender.Append(sb, StringResources.GetString(160067));

            var encodedMessage = XmlTextEncoder.Encode(errorMessage);
            StringBuilderTextAppender.Append(sb, encodedMessage);
            if (ex != null)
            {
                var encodedErrorText = XmlTextEncoder.Encode(ExceptionFormatter.GetText(ex));
                StringBuilderAppender.Append(sb, encodedErrorText);
            }
            StringBuilderAppender.Append(sb, StringResources.GetString(160056));
            return StringConverter.Convert(sb);
        }
        IntPtr EmptyHandle
        {
            // Always yields IntPtr.Zero.
            get { return IntPtr.Zero; }
        }
        void ReservedFlagsStub(bool hardDiskSerialNum, bool macAddress, bool hostName, bool ipAddress)
        {
        }
        /// <summary>
        /// Timer callback that re-checks activation status against the offline-period rules. It
        /// returns early when a previous callback is still running, when the license state is not
        /// enabled, or when both stored keys are empty. The check runs only when an offline-days
        /// value other than -1 applies and the configured action is not DoNothing. If validation
        /// then fails, the branch taken depends on offlinePeriodExceededAction.
        /// </summary>
        public void QlmTimerEvent(Object stateInfo)
        {
            // Stays false unless this call finds another callback running; the finally then writes
            // it back, so an overlapping call leaves the running call's guard set, while a normal
            // exit clears it.
            bool bSemaphore = false;
            EServerErrorCode offlineErrorCode = default(EServerErrorCode);
            string offlineReason = null;
            try
            {
                DiagnosticLog.Write(4, 570, StringResources.GetString(159999), ErrorMessageFormatter2.Format(StringResources.GetString(159981), (object)OfflineDaysLimitReader.GetLimit(this), (object)OfflineActionReader.GetAction(this), (object)OfflineHandlerStateReader.GetState(this)));
                if (inTimerCallback == true)
                {
                    bSemaphore = true;
                    DiagnosticLog.Write(4, 590, StringResources.GetString(159999), MessageFormatter.Format(StringResources.GetString(159864), Array.Empty<object>()));
                    return;
                }

                // Set before any of the early returns below, so each of them passes through the
                // finally that clears the guard.
                inTimerCallback = true;
                var activationKey = string.Empty;
                var computerKey = string.Empty;
                if (LicenseStateChecker.IsEnabled(this) == false)
                    return;

                KeyPathResolver.ReadKeys(this, ref activationKey, ref computerKey);
                if (StringEmptyChecker.IsNullOrEmpty(activationKey) && StringEmptyChecker.IsNullOrEmpty(computerKey))
                {
                    DiagnosticLog.Write(1, 575, StringResources.GetString(159999), MessageFormatter.Format(StringResources.GetString(159784), Array.Empty<object>()));
                    return;
                }

                if (StringEmptyChecker.IsNullOrEmpty(computerKey) == false)
                {
                    // A computer key without a computerID is dropped, so validation proceeds on
                    // the activation key alone.
                    if (StringEmptyChecker.IsNullOrEmpty(computerID))
                    {
                        computerKey = string.Empty;
                        DiagnosticLog.Write(2, 760, StringResources.GetString(159999), StringResources.GetString(160749));
                    }
                }

                if (OfflineDaysOverride.GetDays(this, activationKey, computerKey) != -1
                    && OfflineActionReader.GetAction(this) != EOfflinePeriodExceededAction.DoNothing)
                {
                    if (ActivationStatusValidator.Validate(this, string.Empty, activationKey, computerKey, computerID, ref offlineErrorCode, ref offlineReason) == false)
                    {
                        DiagnosticLog.Write(2, 580, StringResources.GetString(159999), StringFormatter.Format(StringResources.GetString(160564), (object)OfflineActionReader.GetAction(this)));

                        if (this.offlinePeriodExceededAction == EOfflinePeriodExceededAction.DoNothing)
                        {
                            DiagnosticLog.Write(2, 581, StringResources.GetString(159999), MessageFormatter.Format(StringResources.GetString(160500), Array.Empty<object>()));
                            OfflineActionMarker.Mark(4);
                        }
                        else if (this.offlinePeriodExceededAction == EOfflinePeriodExceededAction.ThrowException)
                        {
                            DiagnosticLog.Write(2, 582, StringResources.GetString(159999), MessageFormatter.Format(StringResources.GetString(160401), Array.Empty<object>()));
                            // The thrown exception is caught by the catch at the end of this
                            // method and only logged, so it does not leave the callback.
                            throw ExceptionFactory5.Create(offlineReason);
                        }
                        else if (this.offlinePeriodExceededAction == EOfflinePeriodExceededAction.FireEvent)
                        {
                            DiagnosticLog.Write(4, 583, StringResources.GetString(159999), MessageFormatter.Format(StringResources.GetString(160437), Array.Empty<object>()));
                            OfflinePeriodExceeded_EventArgs args = OfflineEventArgsFactory.Create();
                            OfflineReasonSetter.SetReason(args, offlineReason);
                            OfflineErrorCodeSetter.SetErrorCode(args, offlineErrorCode);
                            OfflineDaysSetter.SetDays(args, ProductDaysLimit.GetDays(this));
                            // A registered event handler takes precedence; the callback is used
                            // only when no handler exists, and with neither set nothing is raised.
                            if (offlinePeriodExceededHandler != null)
                            {
                                OfflineEventInvoker.Invoke(offlinePeriodExceededHandler, this, args);
                            }
                            else if (offlinePeriodExceededCallack != null)
                            {
                                IOfflinePeriodExceeded_EventArgs callbackArgs = args;
                                OfflineCallbackInvoker.Invoke(offlinePeriodExceededCallack, ref callbackArgs);
                            }
                        }
                    }
                    else
                    {
                        DiagnosticLog.Write(4, 571, StringResources.GetString(159999), MessageFormatter.Format(StringResources.GetString(160339), Array.Empty<object>()));
                    }
                }
                return;
            }
            catch (Exception x)
            {
                // Every failure, including the ThrowException action above, ends here as an
                // error-log entry, so the timer caller never receives an exception.
                ErrorLogger2.Log(ExceptionFormatter.GetText(x));
                return;
            }
            finally
            {
                inTimerCallback = bSemaphore;
            }
        }
    }
}
