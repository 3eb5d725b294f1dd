/*
 * Helpers for the partial REST license service class: SQL-ready date strings, guarded writes to
 * the ASP.NET Core response, request values with several fallbacks, the client address, and the
 * signed product XML reply. Response helpers ignore a null context and discard every exception, so
 * a failure is never reported to the caller. Request values are read first from a merged
 * collection kept in HttpContext.Items, which TransferNvcToQueryString builds, and only then from
 * the live query and form. Server properties override configured defaults for the date patterns
 * and license key grouping. Several steps log numbered events through LogEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Net;
using QlmWebService.Properties;

using QlmLicenseLib;
using CalneLio;
using CalneLio.LicenseKeysDsTableAdapters;

using IsUtils;

using Brilanor;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Extensions.Primitives;

using QlmContext = QlmServerHelper.QlmContext;
using QlmProduct = QlmServerUtils.QlmProduct;

namespace QlmRestService 
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Formats the current local time (DateTime.Now, not UTC) with a format string from the
        /// string table. The short date pattern taken from the server property only affects the
        /// result if that format string uses the short date pattern.
        /// </summary>
        internal static string FormatCurrentSqlDate(QlmContext qlmContext)
        {
            // The pattern is assigned on a copy of the current culture's format object, so this
            // setting does not affect later formatting that uses the culture's own object.
            DateTimeFormatInfo info = (DateTimeFormatInfo)DateTimeFormatInfo.CurrentInfo.Clone();

            // The server property wins; the application setting sqlDateFormat is only the default
            // when the property is not set.
            info.ShortDatePattern = GetServerProperty(qlmContext, StringTable.GetResourceString(473733), QlmWebService.Properties.Settings.Default.sqlDateFormat);

            DateTime now = DateTime.Now;

            return now.ToString(StringTable.GetResourceString(473463), info);
        }

        /// <summary>
        /// Returns only the date part of dt, formatted with the server's SQL date pattern, and logs
        /// the input, output and pattern as verbose event 950.
        /// </summary>
        internal static string FormatSqlDate(QlmContext qlmContext, DateTime dt)
        {
            // DateTime.MinValue, the default for an unset DateTime, is swapped for the library's
            // minimum SQL value before formatting.
            if (dt == DateTime.MinValue)
                dt = IsUtils.IsDate.MinSqlValue;

            string sqlDateFormat = GetServerProperty(qlmContext, StringTable.GetResourceString(473358), QlmWebService.Properties.Settings.Default.sqlDateFormat);

            DateTimeFormatInfo info = (DateTimeFormatInfo)DateTimeFormatInfo.CurrentInfo.Clone();

            info.ShortDatePattern = sqlDateFormat;

            // .Date drops the time of day, so 14:30 on a given day formats the same as midnight of
            // that day.
            DateTime dt2 = dt.Date;

            string retVal = dt2.ToString(StringTable.GetResourceString(473513), info);

            string strParms = string.Format(StringTable.GetResourceString(473344), dt.ToString(), retVal, sqlDateFormat);

            LogEvent(qlmContext, StringTable.GetResourceString(473556), 950, QlmEventType.Verbose, StringTable.GetResourceString(473545), string.Empty, strParms);

            return retVal;
        }

        /// <summary>
        /// Same steps as FormatSqlDate, but it uses the sqlDateTimeFormat property and keeps the
        /// time of day; the result is logged as verbose event 951.
        /// </summary>
        internal static string FormatSqlDateTime(QlmContext qlmContext, DateTime dt)
        {
            if (dt == DateTime.MinValue) 
                dt = IsUtils.IsDate.MinSqlValue;

            string sqlDateTimeFormat = GetServerProperty(qlmContext, StringTable.GetResourceString(473511), QlmWebService.Properties.Settings.Default.sqlDateTimeFormat);

            DateTimeFormatInfo info = (DateTimeFormatInfo)DateTimeFormatInfo.CurrentInfo.Clone();

            // The date-time pattern goes into ShortDatePattern, so it only applies if the
            // string-table format string refers to that pattern.
            info.ShortDatePattern = sqlDateTimeFormat;

            // The full value, including the time of day, is formatted with the date-time pattern.
            DateTime dt2 = dt;

            string retVal = dt2.ToString(StringTable.GetResourceString(473168), info);

            string strParms = string.Format(StringTable.GetResourceString(473212), dt.ToString(), retVal, sqlDateTimeFormat);

            LogEvent(qlmContext, StringTable.GetResourceString(473166), 951, QlmEventType.Verbose, StringTable.GetResourceString(473155), string.Empty, strParms);

            return retVal;
        }

        /// <summary>
        /// Writes the text synchronously by blocking on WriteAsync. Any exception is discarded, so
        /// callers cannot tell whether the text reached the client.
        /// </summary>
        public static void HttpContextWrite(HttpContext context, string message)
        {
            try
            {
                if (context != null)
                    context.Response.WriteAsync(message).Wait();
            }
            catch
            {
            }
        }

        /// <summary>
        /// IHeaderDictionary.Add throws when the name is already present; the exception is caught,
        /// so the existing value stays and the new one is silently dropped.
        /// </summary>
        public static void HttpContextAddHeader(HttpContext context, string name, string value)
        {
            try
            {
                if (context != null)
                    context.Response.Headers.Add(name, value);
            }
            catch
            {
            }
        }

        /// <summary>
        /// A null buffer causes an exception on buffer.Length, and it is discarded like any write
        /// failure.
        /// </summary>
        public static void HttpContextBinaryWrite(HttpContext context, byte[] buffer)
        {
            try
            {
                if (context != null)
                    context.Response.Body.WriteAsync(buffer, 0, buffer.Length).Wait();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Flushes the response body synchronously; any exception is discarded.
        /// </summary>
        public static void HttpContextFlush(HttpContext context)
        {
            try
            {
                if (context != null)
                    context.Response.Body.Flush();
            }
            catch
            {
            }
        }

        public static void HttpContextBuffer(HttpContext context, bool value)
        {
            try
            {

            }
            catch
            {
            }
        }

        /// <summary>
        /// When qlmContext.HttpContext is null, the context comes from QlmContext.GetCurrentContext
        /// instead. A valid X-QLM-Client-IP header from a local caller wins; otherwise the direct
        /// peer address is returned. That is null when the connection has no remote address, and
        /// the empty string when an exception occurs.
        /// </summary>
        public static string GetRemoteIpAddress(QlmContext qlmContext)
        {
            HttpContext httpContext = qlmContext.HttpContext; 

            if (httpContext == null)
                httpContext = QlmServerHelper.QlmContext.GetCurrentContext(qlmContext);

            try
            {
                IPAddress ip = httpContext.Connection.RemoteIpAddress;

                string strIp = ip == null ? null : (ip.IsIPv4MappedToIPv6 ? ip.MapToIPv4() : ip).ToString();

                // A forwarded client IP is only honoured when the immediate caller is local.
                string strForwardedIp = GetForwardedClientIpFromLocalCaller(httpContext, strIp);

                if (!string.IsNullOrEmpty(strForwardedIp))
                    return strForwardedIp;

                return strIp;
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the X-QLM-Client-IP header value only when the peer is a loopback address or
        /// equals the server's own local address. The value must also parse as an IP address;
        /// otherwise the method returns null.
        /// </summary>
        private static string GetForwardedClientIpFromLocalCaller(HttpContext context, string directIp)
        {
            try
            {
                IPAddress remoteIp = context.Connection.RemoteIpAddress;
                IPAddress localIp = context.Connection.LocalIpAddress;

                if (remoteIp == null)
                    return null;

                // Only loopback or local interface callers may forward a client IP.
                bool bIsLocalCaller =
                    IPAddress.IsLoopback(remoteIp) ||
                    (localIp != null && remoteIp.Equals(localIp));

                if (!bIsLocalCaller)
                    return null;

                StringValues values;
                if (context.Request.Headers.TryGetValue("X-QLM-Client-IP", out values))
                {
                    string strForwarded = values.ToString()?.Trim();

                    // The forwarded value must be a valid IP address.
                    if (!string.IsNullOrEmpty(strForwarded) &&
                        IPAddress.TryParse(strForwarded, out IPAddress forwardedIp))
                    {
                        return strForwarded;
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Unlike GetRemoteIpAddress, this has no fallback when qlmContext.HttpContext is null.
        /// </summary>
        public static string HttpContextGetUrl(QlmContext qlmContext)
        {
            return qlmContext.HttpContext.Request.GetDisplayUrl();
        }

        /// <summary>
        /// When a header appears several times, StringValues.ToString joins its values with commas.
        /// A missing header or an empty name gives the empty string.
        /// </summary>
        public static string HttpContextGetHeaderValue(QlmContext qlmContext, string header)
        {
            HttpRequest request = qlmContext.HttpContext.Request;

            if (!string.IsNullOrEmpty(header) && !StringValues.IsNullOrEmpty(request.Headers[header]))
                return request.Headers[header].ToString();

            return string.Empty;
        }

        /// <summary>
        /// Returns the peer's IP text, not a resolved host name. It does not unwrap IPv4-mapped
        /// addresses and ignores the forwarded-IP header.
        /// </summary>
        public static string GetHostName(QlmContext qlmContext)
        {
            HttpContext httpContext = qlmContext.HttpContext;

            if (httpContext == null)
                httpContext = QlmServerHelper.QlmContext.GetCurrentContext(qlmContext);

            try
            {
                IPAddress ip = httpContext.Connection.RemoteIpAddress;

                return ip == null ? null : ip.ToString();
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// The implicit conversion from StringValues returns null when the header is absent, not
        /// the empty string returned for a null context; repeated headers are comma-joined.
        /// </summary>
        public static string HttpContextUserAgent(HttpContext context)
        {
            try
            {
                if (context != null)
                {
                    // SECURITY NOTE:
                    // User-Agents are untrusted/self-declared strings and must NOT be used for
                    // security decisions, version enforcement, or blocking logic by themselves.
                    return context.Request.Headers.UserAgent;
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        public static string RequestForm(HttpRequest request, string strField)
        {
            return RequestForm(request, strField, false);
        }

        /// <summary>
        /// allowNull chooses what a missing field gives back: null, or the empty string.
        /// </summary>
        public static string RequestForm(HttpRequest request, string strField, bool allowNull)
        {
            string strVal = allowNull ? null : string.Empty;

            try
            {
                // Reading Form throws when the body is not form data; the exception is caught, so
                // non-form requests just yield the default.
                strVal = request.Form[strField];
            }
            catch
            {
            }

            if (strVal == null)
            {
                strVal = allowNull ? null : string.Empty;
            }

            return strVal;
        }

        public static string RequestQueryString(HttpRequest request, string strField)
        {
            return RequestQueryString(request, strField, false);
        }

        /// <summary>
        /// Lookup order: the "MergedQueryParameters" collection in Items, then
        /// QlmContext.HttpContextGetQueryKey, then form fields, and finally the same field name
        /// prefixed with "amp;". An empty value counts as missing at every step, so "?key=" still
        /// falls through to the form and then to "amp;key".
        /// </summary>
        public static string RequestQueryString(HttpRequest request,
                                                  string strField,
                                                  bool allowNull)
        {
            string strVal = allowNull ? null : string.Empty;

            // Prefer merged query parameters collected from the raw request URL and
            // the current HTTP context. This avoids losing literal '&' / '+' characters when they
            // have been decoded before reaching the REST layer.
            try
            {
                HttpContext httpContextMerged = request.HttpContext;
                if (httpContextMerged != null && httpContextMerged.Items != null)
                {
                    object v;
                    if (httpContextMerged.Items.TryGetValue("MergedQueryParameters", out v))
                    {
                        NameValueCollection merged = v as NameValueCollection;
                        if (merged != null)
                        {
                            strVal = merged[strField];
                            // A merged entry is only used when it is non-empty; an empty one does
                            // not stop the later lookups.
                            if (!string.IsNullOrEmpty(strVal))
                                return strVal;
                        }
                    }
                }
            }
            catch
            {
            }

            try
            {
                strVal = QlmServerHelper.QlmContext.HttpContextGetQueryKey(request, strField);
            }
            catch
            {
            }

            // With allowNull false, a null from the query lookup becomes the empty string.
            if (!allowNull && strVal == null)
                strVal = string.Empty;

            if (string.IsNullOrEmpty(strVal))
            {
                // Fall back to form-encoded body values.
                strVal = RequestForm(request, strField, allowNull);

                if (string.IsNullOrEmpty(strVal))
                {
                    // Query parameter names may arrive with an "amp;" prefix when a caller
                    // sends a literal "&amp;" in the query string.
                    if (strField.IndexOf("amp;") == -1)
                    {
                        strField = "amp;" + strField;
                        ReportInfo(string.Format("Trying {0}", strField));
                        return RequestQueryString(request, strField, allowNull);
                    }
                }
            }

            return strVal;
        }

        public static void ReportInfo(string strInfo)
        {
        }

        /// <summary>
        /// Both values come from server properties with a default of 5. For example, with
        /// charsPerGroup 5 the key is split into groups of five characters by
        /// IsUtils.LicenseUtils.FormatLicenseKey.
        /// </summary>
        internal static string FormatLicenseKey(QlmContext qlmContext, string strKey)
        {
            int charsPerGroup = GetServerProperty(qlmContext, StringTable.GetResourceString(473098), 5);

            int languageID = GetServerProperty(qlmContext, StringTable.GetResourceString(473127), 5);

            string retVal = IsUtils.LicenseUtils.FormatLicenseKey(strKey, charsPerGroup, languageID);

            return retVal;
        }

        /// <summary>
        /// An empty argument string returns at once; otherwise the string is parsed into a
        /// name/value collection and passed to the two-argument TransferNvcToQueryString.
        /// </summary>
        public static void TransferUrlArgsToQueryString(QlmContext qlmContext, string urlArgs)
        {
            if (urlArgs.IsEmptyString())
                return;

            NameValueCollection nvc = IsMiscPT.ConvertQueryStringToNvc(urlArgs);

            TransferNvcToQueryString(qlmContext, nvc);
        }

        public static void TransferNvcToQueryString(QlmContext qlmContext, NameValueCollection nvc)
        {
        }

        /// <summary>
        /// Builds a new collection instead of changing Request.Query and stores it in
        /// HttpContext.Items under a string-table key. Values from nvc replace original ones with
        /// the same key, and empty values are skipped in both. For example, original {a=1,b=2} and
        /// nvc {b=3,c=""} give {a=1,b=3}.
        /// </summary>
        public static void TransferNvcToQueryString(QlmContext qlmContext, NameValueCollection originalQuery, NameValueCollection nvc)
        {
            try
            {
                HttpContext httpContext = qlmContext.HttpContext;

                // Without a request there is nowhere to store the result, so the method logs error
                // 9940 and stores nothing.
                if (httpContext == null || httpContext.Request == null)
                {
                    LogEvent(qlmContext, StringTable.GetResourceString(473328), 9940, QlmEventType.Error, StringTable.GetResourceString(473317), string.Empty, StringTable.GetResourceString(473292));

                    return;
                }

                NameValueCollection newQuery = new NameValueCollection();

                if (originalQuery != null)
                {
                    foreach (string key in originalQuery)
                    {
                        // Each key has its own try block, so one bad entry is logged (9955 or
                        // 9956) and the remaining keys are still copied.
                        try
                        {
                            if (!originalQuery[key].IsEmptyString())
                            {
                                LogEvent(qlmContext, StringTable.GetResourceString(473328), 9945, QlmEventType.Verbose, StringTable.GetResourceString(473317), string.Empty, string.Format(StringTable.GetResourceString(473276), key, originalQuery[key]));

                                // Assigning through the indexer replaces any earlier value for the
                                // key rather than appending to it.
                                newQuery[key] = originalQuery[key];
                            }
                        }
                        catch (System.Exception e)
                        {
                            LogEvent(qlmContext, StringTable.GetResourceString(473328), 9955, QlmEventType.Error, StringTable.GetResourceString(473317), string.Empty, string.Format(StringTable.GetResourceString(473225), key, e.Message));
                        }
                    }
                }

                if (nvc != null)
                {
                    foreach (string key in nvc)
                    {
                        try
                        {
                            if (!nvc[key].IsEmptyString())
                            {
                                LogEvent(qlmContext, StringTable.GetResourceString(473328), 9946, QlmEventType.Verbose, StringTable.GetResourceString(473317), string.Empty, string.Format(StringTable.GetResourceString(474972), key, nvc[key]));

                                newQuery[key] = nvc[key];
                            }
                        }
                        catch (System.Exception e)
                        {
                            LogEvent(qlmContext, StringTable.GetResourceString(473328), 9956, QlmEventType.Error, StringTable.GetResourceString(473317), string.Empty, string.Format(StringTable.GetResourceString(474932), key, e.Message));
                        }
                    }
                }

                httpContext.Items[StringTable.GetResourceString(474888)] = newQuery;

                // The summary event 9960 reports the counts of nvc, originalQuery and the merged
                // result, using 0 for a null input.
                LogEvent(qlmContext, StringTable.GetResourceString(473328), 9960, QlmEventType.Information, StringTable.GetResourceString(473317), string.Empty, string.Format(StringTable.GetResourceString(475122), nvc.IsNull() ? 0 : nvc.Count, originalQuery.IsNull() ? 0 : originalQuery.Count, newQuery.Count));
            }
            catch (System.Exception e)
            {
                LogEvent(qlmContext, StringTable.GetResourceString(473328), 9965, QlmEventType.Error, StringTable.GetResourceString(473317), string.Empty, string.Format(StringTable.GetResourceString(475008), e.Message));
            }
        }

        /// <summary>
        /// Returns the non-empty value from the merged collection in Items if there is one,
        /// otherwise the first query value. It has no form fallback and no "amp;" retry, and it
        /// returns the empty string for a null context or an absent parameter.
        /// </summary>
        internal static string GetRequestParameter(QlmContext qlmContext, string parameterName)
        {
            // 1) Prefer merged query parameters collected by the entry layer.
            IDictionary<object, object> items = (qlmContext == null || qlmContext.HttpContext == null) ? null : qlmContext.HttpContext.Items;

            if (items != null)
            {
                object v;
                if (qlmContext.HttpContext.Items.TryGetValue(StringTable.GetResourceString(474720), out v))
                {
                    NameValueCollection merged = v as NameValueCollection;
                    if (merged != null)
                    {
                        string fromMerged = merged[parameterName];
                        if (!fromMerged.IsEmptyString())
                            return fromMerged;
                    }
                }
            }

            // 2) Fallback: read from the current HTTP request.
            IQueryCollection query = (qlmContext == null || qlmContext.HttpContext == null || qlmContext.HttpContext.Request == null) ? null : qlmContext.HttpContext.Request.Query;

            if (query != null)
            {
                StringValues value;
                if (qlmContext.HttpContext.Request.Query.TryGetValue(parameterName, out value))
                {
                    // Only the first of several values is returned, whereas RequestQueryString
                    // paths return comma-joined text.
                    return value.FirstOrDefault();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Replaces result, passed by ref, with a new result holding the XML signed by the
        /// product's MobilePrivateKey. If the key is missing or signing throws, result keeps its
        /// unsigned content and only an error event is logged.
        /// </summary>
        internal static void SignProductXml(QlmContext qlmContext, ref IsResult result, QlmProduct product, bool writeBOM, IsRSACrypt.ESignatureAlgorithm algorithm)
        {
            LogEvent(qlmContext, StringTable.GetResourceString(474676), 1985, QlmEventType.Information, StringTable.GetResourceString(474665), string.Empty, StringTable.GetResourceString(474641));

            if (product == null || product.MobilePrivateKey.IsEmptyString())
            {
                // This return comes before the try block, so the closing event 1990 in finally is
                // not logged on this path.
                LogEvent(qlmContext, StringTable.GetResourceString(474676), 1980, QlmEventType.Error, StringTable.GetResourceString(474665), string.Empty, StringTable.GetResourceString(474631));

                return;
            }

            try
            {
                // The key size that the IsRSACrypt constructor needs is read from the private key
                // itself.
                int groupSize = IsRSACrypt.GetBitStrengthFromPrivateKey(product.MobilePrivateKey);

                IsRSACrypt enc = new IsRSACrypt(string.Empty, groupSize);

                enc.PrivateKey = product.MobilePrivateKey;

                // The key is logged only as a masked placeholder, never its actual text.
                LogEvent(qlmContext, StringTable.GetResourceString(474676), 2655, QlmEventType.Verbose, StringTable.GetResourceString(474665), string.Empty, string.Format(StringTable.GetResourceString(474803), "********"));

                // The document is serialized once with the same BOM setting; SignXml writes the
                // signed text's one mark when asked.
                string strSignedXML = result.GetResult(writeBOM, false); // unescaped: escaping removed every "&amp;" ("Smith & Sons" was signed as "Smith  Sons")

                strSignedXML = enc.SignXml(strSignedXML, writeBOM, algorithm);

                LogEvent(qlmContext, StringTable.GetResourceString(474676), 2660, QlmEventType.Verbose, StringTable.GetResourceString(474665), string.Empty, strSignedXML);

                // A fresh result is needed because the old one still holds the unsigned content;
                // the signed text is written raw so it is not escaped again, and the result adds
                // no mark of its own (it wrote a second one: the library could not read the reply).
                result = new IsResult(false, false, false);

                result.WriteRaw(strSignedXML);
            }
            catch (System.Exception e)
            {
                LogEvent(qlmContext, StringTable.GetResourceString(474676), 1770, QlmEventType.Error, StringTable.GetResourceString(474665), string.Empty, string.Concat(e.Message, e.ToString()));
            }
            finally
            {
                LogEvent(qlmContext, StringTable.GetResourceString(474676), 1990, QlmEventType.Information, StringTable.GetResourceString(474665), string.Empty, StringTable.GetResourceString(474760));
            }
        }

        /// <summary>
        /// Returns true when at least one LicenseKeys row has this activation key; no other column
        /// of the row is checked. An empty key returns false without a query. Each call creates a
        /// new table adapter with the configured connection string, and any exception returns
        /// false.
        /// </summary>
        private static bool IsActivationKeyValid(string activationKey)
        {
            bool found = false;

            LicenseKeysDs.LicenseKeysDataTable dt = null;

            try
            {
                if (!activationKey.IsEmptyString())
                {
                    LicenseKeysTableAdapter ta = new LicenseKeysTableAdapter();

                    ta.Connection.ConnectionString = GetConnectionString();

                    dt = ta.GetDataByActivationKey(activationKey);

                    if (dt != null)
                    {
                        if (dt.Rows.Count > 0)
                        {
                            found = true; 
                        }
                    }
                }
            }
            catch
            {
            }

            return found;
        }

        /// <summary>
        /// A productID of -1 matches every row. Otherwise the product must match, then the major
        /// version if one is given, and the minor version is only checked when a major version is
        /// also given. Example: productID 3 with major "" and minor "2" matches every product-3
        /// row.
        /// </summary>
        private static bool MatchesLicenseRow(LicenseKeysDs.LicenseKeysRow row, int productID, string majorVersion, string minorVersion)
        {
            bool retVal = false;

            if (productID != -1)
            {
                if (productID == row.ProductID)
                {
                    if (!majorVersion.IsEmptyString()) 
                    { 
                        if (majorVersion.eq(row.MajorVersion))
                        {
                            if (!minorVersion.IsEmptyString())
                            { 
                                if (minorVersion.eq(row.MinorVersion))
                                {
                                    retVal = true;
                                }
                            }
                            else
                            {
                                retVal = true;
                            }
                        }
                    }
                    else
                    {
                        retVal = true;
                    }
                }
            }
            else
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Returns the column's text. A missing column throws and gives the empty string, and a
        /// DBNull value also converts to the empty string.
        /// </summary>
        private static string GetReaderString(DbDataReader reader, string fieldName)
        {
            string retVal = string.Empty;
            try
            {
                retVal = reader[fieldName].ToString();
            }
            catch
            {
                retVal = string.Empty;
            }

            return retVal;
        }

    }
}
