/*
 * Checks incoming REST request payloads before a service method acts on them, and looks up
 * configured IP and method lists. ValidateRequest first applies an IP blocklist through
 * IsIpRestricted. When the caller presents the admin key, it also applies an allowlist. It then
 * decrypts the payload in one of two formats and rejects requests whose embedded UTC tick stamp is
 * too old. Every decision is logged through LogEvent, and the outcome comes back as a bool plus
 * errorMsg, errorCode and the extracted decData. IsMethodListed and IsCurrentMethodListed read a
 * "Forbidden Methods" server property under two different categories and report whether a name
 * appears in it.
 */
using System;
using System.Data.SqlClient;
using IsUtils;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using QlmWebService.Config;
using QlmWebService.Log;
using QlmWebService.Model;
using QlmWebService.REST;
using QlmWebService.Model.SOAP;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Validate the request (object is valid and not too old)
        /// </summary>
        /// <param name="encData">encrypted data (payload)</param>
        /// <param name="encryptionKey">encryption key</param>
        /// <param name="callingMethod">current method (log only)</param>
        /// <param name="decData">decrypted data (payload)</param>
        /// <param name="errorMsg">error message</param>
        /// <returns>true if the request is valid</returns>
        public static bool ValidateRequestNonStrict(QlmContext qlmContext, string encData, string encryptionKey, string callingMethod, ref string decData, ref string errorMsg, out EServerErrorCode errorCode)
        {
            bool b = false;
            // A value of -1 tells ValidateRequest to skip the request-age check, so this entry
            // point accepts requests of any age.
            int mWebMethodMaximumDelay = -1;

            LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog, 11100, QlmEventType.Information, "QlmLicenseServiceRest.ValidateRequestNonStrict", string.Empty, StringTable.GetResourceString(506959) + callingMethod + "-" + encData);

            // The logs before and after this call wrap the shared validation, so the only
            // behaviour added here is the disabled age limit.
            b = ValidateRequest(qlmContext, encData, encryptionKey, callingMethod, mWebMethodMaximumDelay, ref decData, ref errorMsg, out errorCode);

            if (b)
            {
                LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog, 11105, QlmEventType.Information, "QlmLicenseServiceRest.ValidateRequestNonStrict", string.Empty, StringTable.GetResourceString(506923) + decData + StringTable.GetResourceString(507118));
            }
            else
            {
                LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog, 11106, QlmEventType.Information, "QlmLicenseServiceRest.ValidateRequestNonStrict", string.Empty, StringTable.GetResourceString(507116) + callingMethod + "-" + encData);
            }

            return b;
        }

        public static bool ValidateRequest(QlmContext qlmContext, string encData, string encryptionKey, string callingMethod, int webMethodMaximumDelay, ref string decData, ref string errorMsg, out EServerErrorCode errorCode)
        {
            var validRequest = false;
            var decrypted = string.Empty;

            // The out parameter must be assigned on every path, so it starts as NoError. Failure
            // branches below then overwrite it with a specific code.
            errorCode = EServerErrorCode.NoError;
            // When argument encryption is switched off in settings, the payload is passed through
            // unchanged as decData. The IP checks and the age check are skipped entirely in that
            // case.
            if (!QlmWebService.Properties.Settings.Default.encryptArgs)
            {
                decData = encData;
                return true;
            }

            try
            {
                var ipAddress = GetRemoteIpAddress(qlmContext);

                // The category and name of the blocklist server property come from the string
                // table. A true result means the caller's address matched a blocked entry.
                var ipRestricted = IsIpRestricted(qlmContext, ipAddress, StringTable.GetResourceString(507054), StringTable.GetResourceString(507046), out errorMsg);

                if (ipRestricted)
                {
                    LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                        9200,
                        QlmEventType.Error, "QlmLicenseServiceRest.ValidateRequest", string.Empty, errorMsg);
                    errorCode = EServerErrorCode.RequestBlocked_IpRestriction;
                    return false;
                }

                // The allowlist below applies only when the supplied key equals the admin
                // encryption key. Callers using any other key are not checked against it.
                var mEncryptionKey = GetAdminEncryptionKey();

                if (mEncryptionKey == encryptionKey)
                {
                    if (ipAddress != "::1")
                    {
                        if (ipAddress != "127.0.0.1")
                        {
                            var ipRestriction = GetServerProperty(qlmContext, StringTable.GetResourceString(500571), string.Empty);
                            if (!string.IsNullOrEmpty(ipRestriction))
                            {
                                // The property holds addresses separated by ';' or ',', with empty
                                // entries dropped. Matching is an exact, case-sensitive string
                                // comparison, so only single addresses are recognised here, not
                                // ranges.
                                var ipRangesToKeep = ipRestriction.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                                var ipMatch = false;
                                foreach (var ipRangeToKeep in ipRangesToKeep)
                                {
                                    if (ipRangeToKeep == ipAddress)
                                    {
                                        ipMatch = true;
                                        break;
                                    }
                                }
                                // A non-empty allowlist that does not contain the caller's address
                                // rejects the request. An empty or missing property leaves admin
                                // calls unrestricted.
                                if (!ipMatch)
                                {
                                    errorMsg = string.Format(GetResource("QlmLicenseLib.ServerMsg.ForbiddenServerCall"), ipAddress, callingMethod);
                                    errorCode = EServerErrorCode.RequestBlocked_IpRestriction;
                                    return false;
                                }
                            }
                        }
                    }
                }

                if (GetUseNewEncryption(qlmContext))
                {
                    LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                        1535,
                        QlmEventType.Information, "QlmLicenseServiceRest.ValidateRequest", string.Empty,
                        "Request from " + HttpContextUserAgent(qlmContext.HttpContext));

                    // The new format is decrypted with the caller-supplied key itself. The last
                    // '!'-separated segment must be a UTC tick count. If decryption yields an
                    // empty string, long.Parse throws and the catch block reports an Exception
                    // error.
                    decrypted = IsCrypt.Decrypt_New(encData, encryptionKey);
                    var mArrDecrypted = decrypted.Split('!');

                    long tickFromServer = DateTime.UtcNow.Ticks;
                    long tickFromResquest = long.Parse(mArrDecrypted[mArrDecrypted.Length - 1]);
                    // Ticks are 100-nanosecond units, so dividing by 10,000,000 gives whole
                    // seconds. Example: a difference of 450,000,000 ticks is 45 seconds, which a
                    // limit of 30 rejects and a limit of -1 accepts.
                    long requestAge = (tickFromServer - tickFromResquest) / 10000000L;

                    // The comparison is strict, so a request exactly as old as the limit is
                    // rejected. A negative age, from a request stamped ahead of server time,
                    // always passes.
                    if (webMethodMaximumDelay == -1 || requestAge < webMethodMaximumDelay)
                    {
                        // Everything before the last '!' becomes decData, so '!' characters inside
                        // the payload survive. Example: "a!b!638000000000000000" yields "a!b".
                        decData = decrypted.Substring(0, decrypted.LastIndexOf('!'));
                        validRequest = true;
                    }
                    else
                    {
                        errorMsg = string.Format(GetResource("QlmLicenseLib.ServerMsg.RequestTooOld"), requestAge.ToString(), webMethodMaximumDelay);
                        errorCode = EServerErrorCode.RequestBlocked_TimeDifferenceWithServer;
                    }
                }
                else
                {
                    // The legacy format is decrypted with the cached license key rather than the
                    // supplied key. It is then split on '!' into: license key or "?", encryption
                    // key, payload fields, and tick stamp.
                    decrypted = IsCrypt.Decrypt(encData, LicenseKeyCache.ToPlainString(LicenseKeyCache.GetLicenseKey()));
                    var the1CurrentDateAndTimeAtServer = decrypted.Split('!');

                    // The first segment must be the license key or the literal "?". Otherwise the
                    // error is recorded without returning, and the later validRequest check
                    // rejects the request.
                    if (the1CurrentDateAndTimeAtServer[0] != LicenseKeyCache.ToPlainString(LicenseKeyCache.GetLicenseKey()) && the1CurrentDateAndTimeAtServer[0] != "?")
                    {
                        errorCode = EServerErrorCode.RequestBlocked_InvalidFormat;
                        errorMsg = GetResource(StringTable.GetResourceString(502378)) + encData;
                        LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                            1675,
                            QlmEventType.Error, "QlmLicenseServiceRest.ValidateRequest", string.Empty, errorMsg);
                    }
                    else if (the1CurrentDateAndTimeAtServer[1] != encryptionKey)
                    {
                        errorMsg = GetResource("QlmLicenseLib.ServerMsg.FailedToDecrypt1");
                        errorCode = EServerErrorCode.RequestBlocked_FailedToDecrypt;

                        var eventSource = "QlmLicenseServiceRest.ValidateRequest";
                        LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                            1665,
                            QlmEventType.Error, eventSource, string.Empty, errorMsg + ", " + encData + "\r\n");

                        // For connection strings containing a specific host substring, only the
                        // lengths of the first two segments are logged, not their contents.
                        if (qlmContext.ConnectionString.Contains("amazonaws"))
                        {
                            LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                                1666,
                                QlmEventType.Error, eventSource, string.Empty, $"-y1 length = {the1CurrentDateAndTimeAtServer[0].Length}, -y2 length = {the1CurrentDateAndTimeAtServer[1].Length}");
                        }

                        return false;
                    }
                    else
                    {
                        var lastIndex = the1CurrentDateAndTimeAtServer.Length - 1;

                        long tickFromServer = DateTime.UtcNow.Ticks;
                        long tickFromResquest = long.Parse(the1CurrentDateAndTimeAtServer[lastIndex]);
                        long requestAge = (tickFromServer - tickFromResquest) / 10000000L;
                        // The tick value is turned back into a DateTime purely so it can be logged
                        // next to server time in an ISO-8601 style format.
                        var requestTime = new DateTime(tickFromResquest);

                        var from = requestAge + "\t" + webMethodMaximumDelay;
                        from += " Current Time  : " + requestTime.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss.FFFFFFF'Z'");
                        from += " ServerTime   : " + DateTime.UtcNow.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss.FFFFFFF'Z'");
                        from += " Request Url  : " + HttpContextGetUrl(qlmContext);

                        LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                            1541,
                            QlmEventType.Information, "QlmLicenseServiceRest.ValidateRequest", string.Empty, from);

                        // Segments between the key and the tick stamp are joined with ';' and
                        // appended to whatever decData already holds. Example:
                        // "?!k!a!b!638000000000000000" appends "a;b". A request with only key, key
                        // and ticks appends nothing.
                        for (var index = 2; index < lastIndex; index++)
                        {
                            decData += the1CurrentDateAndTimeAtServer[index];
                            if (index < lastIndex - 1)
                            {
                                decData += ";";
                            }
                        }

                        // The same strict seconds comparison as in the new format applies here,
                        // with -1 disabling it.
                        if (webMethodMaximumDelay == -1 || requestAge < webMethodMaximumDelay)
                        {
                            validRequest = true;
                        }
                        else
                        {
                            errorMsg = string.Format(GetResource("QlmLicenseLib.ServerMsg.RequestTooOld"), requestAge.ToString(), webMethodMaximumDelay);
                            errorCode = EServerErrorCode.RequestBlocked_TimeDifferenceWithServer;
                            LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                                1670,
                                QlmEventType.Error, "QlmLicenseServiceRest.ValidateRequest", string.Empty, errorMsg);
                            // The decrypted payload is logged only at Verbose level when a request
                            // is rejected as too old.
                            LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                                1671,
                                QlmEventType.Verbose, "QlmLicenseServiceRest.ValidateRequest", string.Empty, "INVALID POST REQUEST:\r\nDecrypted Request: " + decData);
                        }
                    }
                }

                // This runs after both formats. An empty decryption result overrides any earlier
                // error code with EmptyData.
                if (string.IsNullOrEmpty(decrypted))
                {
                    LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                        1505,
                        QlmEventType.Error, "QlmLicenseServiceRest.ValidateRequest", string.Empty, "Invalid post data in " + callingMethod);
                    errorCode = EServerErrorCode.RequestBlocked_EmptyData;
                    return false;
                }

                // This catches the legacy invalid-format case and both too-old cases, which set
                // errorMsg and errorCode but do not return.
                if (!validRequest)
                {
                    LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                        1610,
                        QlmEventType.Error, "QlmLicenseServiceRest.ValidateRequest", string.Empty, "INVALID POST REQUEST: " + callingMethod);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a non-numeric tick segment or a legacy payload with
                // fewer than two segments, ends here. The method then returns false as long as
                // validRequest was not yet set.
                errorCode = EServerErrorCode.Exception;
                errorMsg = "ERROR READING POST:" + ex.ToWordyString() + ", callingMethod=" + callingMethod + ", x=" + encData;
                LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                    445,
                    QlmEventType.Error, "QlmLicenseServiceRest.ValidateRequest", string.Empty, errorMsg);
            }

            return validRequest;
        }


        /// <summary>
        /// Check whether the ip address is restricted
        /// </summary>
        internal static bool IsIpRestricted(QlmContext qlmContext, string userIP, string serverPropertyCategory, string serverPropertyName, out string message)
        {
            // The out message stays empty unless a blocklist entry matches, so callers can log it
            // only on rejection.
            message = string.Empty;

            try
            {
                LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                    9230, 
                    QlmEventType.Verbose, "QlmLicenseServiceRest.IsIpAllowed", string.Empty, "userIP = " + userIP);

                // Loopback addresses are never blocked, whatever the list contains.
                if (userIP != "::1" && userIP != "127.0.0.1")
                {
                    var ipRestrictionList = GetServerProperty(qlmContext, serverPropertyCategory, serverPropertyName, string.Empty);
                    if (!string.IsNullOrEmpty(ipRestrictionList))
                    {
                        // Entries are separated by ';' or ','. An empty or missing property means
                        // no address is blocked.
                        var ipRangesToKeep = ipRestrictionList.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);

                        LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                            9210,
                            QlmEventType.Verbose, "QlmLicenseServiceRest.IsIpAllowed", string.Empty, "Number of server ip list to keep = " + ipRangesToKeep.Length + ", server ip list =" + ipRestrictionList + ", userIP = " + userIP);


                        foreach (var localRangeToKeep in ipRangesToKeep)
                        {
                            // Entries containing the string-table marker are treated as ranges and
                            // tested with IpIsInRange. Every entry is also compared
                            // case-insensitively as a literal address, and the first match blocks
                            // the caller.
                            if ((localRangeToKeep.Contains(StringTable.GetResourceString(515347)) && IsMiscPT.IpIsInRange(localRangeToKeep, userIP)) || string.Compare(localRangeToKeep, userIP, true) == 0)
                            {
                                message = "Ip Address not allowed on server: " + localRangeToKeep;
                                LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                                    9216,
                                    QlmEventType.Error, "QlmLicenseServiceRest.IsIpAllowed", string.Empty, message);

                                // A blocked connection is recorded in the audit trail as well as
                                // the event log.
                                WriteAuditTrail(qlmContext, message, userIP, QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Connection_Denied);

                                return true;
                            }
                        }
                    }
                    else
                    {
                        LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                            9205,
                            QlmEventType.Verbose, "QlmLicenseServiceRest.IsIpAllowed", string.Empty, "No IP restriction defined");
                    }
                }
                else
                {
                    LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                        9225,
                        QlmEventType.Verbose, "QlmLicenseServiceRest.IsIpAllowed", string.Empty, "IP restriction not checked for the user IP = " + userIP);
                }
            }
            catch (Exception ex)
            {
                // An exception while reading or matching the list is logged, then the method falls
                // through and reports the address as not restricted.
                LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                9215,
                QlmEventType.Error, "QlmLicenseServiceRest.IsIpAllowed", string.Empty, ex.ToWordyString());
            }

            LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                9220,
                QlmEventType.Verbose, "QlmLicenseServiceRest.IsIpAllowed", string.Empty, "Ip ingress allowed for user ip = " + userIP);

            return false;
        }


        /// <summary>
        /// Reports whether methodName appears in the "Forbidden Methods" property of the "Method
        /// Security" category, using an exact, case-sensitive match on ';' or ','-separated
        /// entries. An empty property or an exception yields false.
        /// </summary>
        private static bool IsMethodListed(QlmContext qlmContext, string methodName)
        {
            var propertyForbiddenMethods = GetServerProperty(qlmContext, "Method Security", "Forbidden Methods", string.Empty);
            if (!string.IsNullOrEmpty(propertyForbiddenMethods))
            {
                try
                {
                    var forbiddenMethods = propertyForbiddenMethods.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var forbiddenMethod in forbiddenMethods)
                    {
                        if (forbiddenMethod == methodName)
                        {
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog, 10090,
                        QlmEventType.Error, "QlmLicenseServiceRest.IsForbidden", string.Empty, ex.ToWordyString());
                }
            }

            return false;
        }

        /// <summary>
        /// Identical matching to IsMethodListed, but it reads the "Forbidden Methods" property from
        /// the "Method Security Setup" category, so the two can return different results for the
        /// same name.
        /// </summary>
        private static bool IsCurrentMethodListed(QlmContext qlmContext, string currentMethod)
        {
            var propertyForbiddenMethods = GetServerProperty(qlmContext, "Method Security Setup", "Forbidden Methods", string.Empty);
            if (!string.IsNullOrEmpty(propertyForbiddenMethods))
            {
                try
                {
                    var forbiddenMethods = propertyForbiddenMethods.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var forbiddenMethod in forbiddenMethods)
                    {
                        if (forbiddenMethod == currentMethod)
                        {
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(qlmContext, QlmSettingsProvider.Current.QlmEventSourceServerServiceLog,
                        9925,
                        QlmEventType.Error, "QlmLicenseServiceRest.IsForbidden2", string.Empty, ex.ToWordyString());
                }
            }

            return false;
        }
    }
}
