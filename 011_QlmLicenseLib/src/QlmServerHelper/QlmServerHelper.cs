/*
 * Reads per-request client settings from HTTP headers and exposes helpers that derive a server
 * name from the request. The header fields are gathered once by FromHttpContext into a
 * QlmRequestContext, and ApplyCulture can then push the chosen culture onto the current thread.
 * QlmHardwareServer inspects the request host and falls back to the machine name. The remaining
 * classes are plain data holders for a paged license listing: an offset, a batch size, a record
 * count and an optional error.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace QlmServerHelper
{
    public class QlmRequestContext
    {
        private string? _cultureName;
        private string? _user;
        private string? _password;
        /// <summary>
        /// Stays 0 unless the offset header parses as an integer.
        /// </summary>
        private int _utcOffset;
        private string? _clientVersion;
        private string? _encKeyHint;

        public string? CultureName
        {
            get { return _cultureName; }
            set { _cultureName = value; }
        }
        public string? User
        {
            get { return _user; }
            set { _user = value; }
        }
        public string? Password
        {
            get { return _password; }
            set { _password = value; }
        }
        public int UtcOffset
        {
            get { return _utcOffset; }
            set { _utcOffset = value; }
        }
        public string? ClientVersion
        {
            get { return _clientVersion; }
            set { _clientVersion = value; }
        }
        public string? EncKeyHint
        {
            get { return _encKeyHint; }
            set { _encKeyHint = value; }
        }

        /// <summary>
        /// A null context yields an instance with every string null and UtcOffset 0, so callers
        /// never receive null.
        /// </summary>
        public static QlmRequestContext FromHttpContext(Microsoft.AspNetCore.Http.HttpContext context)
        {
            if (context == null)
            {
                return new QlmRequestContext();
            }

            var headers = context.Request.Headers;
            // Each header read takes only the first value; a missing header leaves the field null
            // rather than empty.
            var cultureHeader = headers.TryGetValue(StringTable.Lookup(330886), out var vals) ? vals.FirstOrDefault() : null;
            var clientUser = headers.TryGetValue(StringTable.Lookup(328165), out vals) ? vals.FirstOrDefault() : null;
            var clientPswrd = headers.TryGetValue(StringTable.Lookup(328170), out vals) ? vals.FirstOrDefault() : null;
            var clientVersion = headers.TryGetValue(StringTable.Lookup(328187), out vals) ? vals.FirstOrDefault() : null;
            var encKeyHint = headers.TryGetValue(StringTable.Lookup(328144), out vals) ? vals.FirstOrDefault() : null;
            // The UTC offset is parsed after construction because it needs integer conversion.
            // int.TryParse returns false on null or text such as "5.5", so the offset stays 0;
            // "-300" gives -300.
            var result = new QlmRequestContext
            {
                CultureName = cultureHeader,
                User = clientUser,
                Password = clientPswrd,
                ClientVersion = clientVersion,
                EncKeyHint = encKeyHint
            };
            // Parse UTC offset if present
            if (int.TryParse(headers.TryGetValue(StringTable.Lookup(328111), out vals) ? vals.FirstOrDefault() : null, out int utcOffset))
            {
                result.UtcOffset = utcOffset;
            }
            return result;
        }

        /// <summary>
        /// Sets both the formatting culture and the resource culture of the calling thread. Only
        /// later work on that same thread is affected. With a null or empty CultureName, the thread
        /// keeps its current cultures.
        /// </summary>
        public void ApplyCulture()
        {
            if (!string.IsNullOrEmpty(CultureName))
            {
                try
                {
                    var culture = new CultureInfo(CultureName);
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = culture;
                }
                catch
                {
                    // Ignore invalid culture names
                }
            }
        }
    }
}

namespace QlmServerHelper
{
    public class QlmHardwareServer
    {
        /// <summary>
        /// Uses the value from ServerNameReader when it is non-empty; a null or empty result falls
        /// back to Environment.MachineName. For example, an empty reader result on a host named
        /// BUILD01 returns "BUILD01".
        /// </summary>
        public static string GetLicenseServerName(Microsoft.AspNetCore.Http.HttpContext context)
        {
            string result = string.Empty;
            string serverSubDomain = ServerNameReader.Read(context);
            if (string.IsNullOrEmpty(serverSubDomain))
            {
                result = Environment.MachineName;
            }
            else
            {
                result = serverSubDomain;
            }
            return result;
        }

        /// <summary>
        /// Lowercases the request host and does a substring match against a looked-up string. A
        /// null context, a null request, a null host or any exception during the check all give
        /// false.
        /// </summary>
        public static bool IsRunningOnAzure(Microsoft.AspNetCore.Http.HttpContext context)
        {
            if (context != null)
            {
                var request = context.Request;
                if (request != null)
                {
                    try
                    {
                        var host = request.Host.Host;
                        if (host != null)
                        {
                            if (host.ToLower().Contains(StringTable.Lookup(328076)))
                            {
                                return true;
                            }
                        }
                    }
                    catch
                    {
                        // ignore
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// On a match, returns the whole lowercased host, not just a segment of it. Unlike
        /// IsRunningOnAzure, this method has no try/catch, so exceptions from reading the host
        /// propagate.
        /// </summary>
        public static string GetAzureAppServiceName(Microsoft.AspNetCore.Http.HttpContext context)
        {
            if (context != null)
            {
                var request = context.Request;
                if (request != null)
                {
                    var host = request.Host.Host;
                    if (host != null)
                    {
                        if (host.ToLower().Contains(StringTable.Lookup(389267)))
                        {
                            return host.ToLower();
                        }
                    }
                }
            }
            return string.Empty;
        }
    }
}

namespace QlmServerHelper
{
    /// <summary>
    /// Top-level JSON shape with "metadata" and "data" keys. Data is typed as object, so the
    /// serializer writes whatever runtime value is assigned.
    /// </summary>
    public class GetLicensesJsonResponse
    {
        private GetLicensesJsonMetadata? _metadata;
        private object? _data;
        [System.Text.Json.Serialization.JsonPropertyName("metadata")]
        public GetLicensesJsonMetadata? Metadata
        {
            get { return _metadata; }
            set { _metadata = value; }
        }
        [System.Text.Json.Serialization.JsonPropertyName("data")]
        public object? Data
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}

namespace QlmServerHelper
{
    /// <summary>
    /// Paging information for a license batch. NextOffset is a long while the counts are int.
    /// </summary>
    public class GetLicensesJsonMetadata
    {
        private long _nextOffset;
        private int _batchSize;
        private int _recordCount;
        private string? _error;
        [System.Text.Json.Serialization.JsonPropertyName("nextOffset")]
        public long NextOffset
        {
            get { return _nextOffset; }
            set { _nextOffset = value; }
        }
        [System.Text.Json.Serialization.JsonPropertyName("batchSize")]
        public int BatchSize
        {
            get { return _batchSize; }
            set { _batchSize = value; }
        }
        [System.Text.Json.Serialization.JsonPropertyName("recordCount")]
        public int RecordCount
        {
            get { return _recordCount; }
            set { _recordCount = value; }
        }
        /// <summary>
        /// When Error is null, the "error" key is left out of the JSON entirely instead of being
        /// written as null.
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("error")]
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
        public string? Error
        {
            get { return _error; }
            set { _error = value; }
        }
    }
}

namespace QlmServerHelper
{
    /// <summary>
    /// Has the same four fields as GetLicensesJsonMetadata but no JSON attributes, so its
    /// serialized names depend on the serializer's settings.
    /// </summary>
    public class LicenseResponseMetadata
    {
        private long _nextOffset;
        private int _batchSize;
        private int _recordCount;
        private string? _error;

        public long NextOffset
        {
            get { return _nextOffset; }
            set { _nextOffset = value; }
        }
        public int BatchSize
        {
            get { return _batchSize; }
            set { _batchSize = value; }
        }
        public int RecordCount
        {
            get { return _recordCount; }
            set { _recordCount = value; }
        }
        public string? Error
        {
            get { return _error; }
            set { _error = value; }
        }
    }
}
