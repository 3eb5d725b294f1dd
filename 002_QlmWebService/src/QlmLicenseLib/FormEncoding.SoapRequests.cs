/*
 * Sends a named web-service operation to a license server and tries a list of candidate endpoint
 * URLs in turn until one returns a non-empty response. AsyncSoapCaller.InvokeAsync resolves the
 * base URL and builds the candidate list. It also takes an operation override out of the
 * parameters. For each URL it first tries a MethodInvocation run on the thread pool, then a direct
 * post through FormEncoding.InvokeWithSettingsAsync with a request body and headers built once
 * beforehand. FormEncoder wraps the same flow in blocking Invoke overloads, using either a license
 * given per call or one fixed at construction, and can build a header dictionary from a license's
 * settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib;
using System.Runtime.CompilerServices;

namespace QlmLicenseLib
{
    internal static partial class FormEncoding
    {
        internal sealed partial class AsyncSoapCaller : SoapClientBase
        {
            /// <summary>
            /// Returns the first non-empty response from any candidate. A cancellation raised
            /// inside an attempt is caught and recorded like any other error, and the check at the
            /// top of the next pass then throws.
            /// </summary>
            public async Task<string> InvokeAsync(QlmLicense license, string webServiceUrl, string methodName, IDictionary<string, object> parameters, CancellationToken cancellationToken)
            {
                // An empty or whitespace URL argument falls back to the license default. The
                // result is trimmed and must be non-blank, otherwise InvalidOperationException is
                // thrown.
                string baseUrl = string.IsNullOrWhiteSpace(webServiceUrl) ? license.DefaultWebServiceUrl : webServiceUrl;
                baseUrl = (baseUrl == null) ? null : baseUrl.Trim();
                if (string.IsNullOrWhiteSpace(baseUrl))
                {
                    throw new InvalidOperationException(StringTable.GetResourceString(28800));
                }

                List<string> candidates = new List<string>();
                // A base URL that already ends with this suffix (compared ignoring case) becomes
                // the only candidate. Otherwise another suffix is appended if missing (a
                // case-sensitive check), and three endpoint paths are tried in the listed order.
                if (baseUrl.EndsWith(StringTable.GetResourceString(30565), StringComparison.OrdinalIgnoreCase))
                {
                    candidates.Add(baseUrl);
                }
                else
                {
                    if (!baseUrl.EndsWith(StringTable.GetResourceString(30559)))
                    {
                        baseUrl = baseUrl + StringTable.GetResourceString(30559);
                    }
                    candidates.Add(baseUrl + StringTable.GetResourceString(30550));
                    candidates.Add(baseUrl + StringTable.GetResourceString(32712));
                    candidates.Add(baseUrl + StringTable.GetResourceString(32696));
                }

                string operation = (methodName ?? string.Empty).Trim();
                if (parameters != null)
                {
                    foreach (string key in new List<string>(parameters.Keys))
                    {
                        // The first key matching this name, ignoring case, overrides the operation
                        // name when its value is non-null. It is then removed from a
                        // case-insensitive copy, so the caller's dictionary is untouched and the
                        // key is not sent as a parameter. Source keys that differ only by case
                        // make the copy throw ArgumentException.
                        if (string.Equals(key, StringTable.GetResourceString(32676), StringComparison.OrdinalIgnoreCase))
                        {
                            object value = parameters[key];
                            if (value != null)
                            {
                                operation = Convert.ToString(value).Trim();
                            }
                            Dictionary<string, object> remaining = new Dictionary<string, object>(parameters, StringComparer.OrdinalIgnoreCase);
                            remaining.Remove(key);
                            parameters = remaining;
                            break;
                        }
                    }
                }

                // TrimEnd strips every trailing period, so "Check.." becomes "Check".
                if (operation.EndsWith(StringTable.GetResourceString(32376)))
                {
                    operation = operation.TrimEnd('.');
                }

                // The body and headers are built once and reused for every candidate URL. The
                // client IP header is added only when the license has one.
                string requestBody = BuildRequestBody(operation, parameters);
                Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                headers.Add(StringTable.GetResourceString(26390), string.Concat(StringTable.GetResourceString(26622), operation, StringTable.GetResourceString(26540)));
                if (!string.IsNullOrEmpty(license.ClientIpAddress))
                {
                    headers[StringTable.GetResourceString(26341)] = license.ClientIpAddress;
                }

                Exception lastError = null;
                foreach (string url in candidates)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    try
                    {
                        // A MissingMethodException from the invocation path is swallowed, so the
                        // direct post still runs; an empty result also falls through to the post.
                        // Any other exception skips the post for this URL and moves on to the next
                        // candidate.
                        try
                        {
                            string result = await ExecuteRequestAsync(license, url, operation, parameters, cancellationToken).ConfigureAwait(false);
                            if (!string.IsNullOrEmpty(result))
                            {
                                return result;
                            }
                        }
                        catch (MissingMethodException)
                        {
                        }

                        string posted = await FormEncoding.InvokeWithSettingsAsync(url, StringTable.GetResourceString(26325), license, headers, requestBody, cancellationToken).ConfigureAwait(false);
                        if (!string.IsNullOrEmpty(posted))
                        {
                            return posted;
                        }
                    }
                    catch (Exception ex)
                    {
                        lastError = ex;
                    }
                }

                // Only the most recent failure is kept. If every candidate answered empty without
                // error, a new generic exception is thrown instead.
                throw lastError ?? new Exception(StringTable.GetResourceString(26301));
            }

            /// <summary>
            /// Packs the call into a MethodInvocation and runs its Invoke on the thread pool.
            /// MethodName receives the URL and OperationName the operation. The token given to
            /// Task.Run only prevents the work from starting if it is already cancelled.
            /// </summary>
            private static async Task<string> ExecuteRequestAsync(QlmLicense license, string webServiceUrl, string methodName, IDictionary<string, object> parameters, CancellationToken cancellationToken)
            {
                MethodInvocation invocation = new MethodInvocation();
                invocation.CancellationToken = cancellationToken;
                invocation.MethodName = webServiceUrl;
                invocation.License = license;
                invocation.Parameters = parameters;
                invocation.OperationName = methodName;
                return await Task.Run<string>(new Func<string>(invocation.Invoke), invocation.CancellationToken).ConfigureAwait(false);
            }
        }

        internal sealed partial class FormEncoder : SoapClientBase
        {
            /// <summary>
            /// Stays null when the parameterless constructor is used, and then the license-less
            /// Invoke throws.
            /// </summary>
            private readonly QlmLicense License;
            public FormEncoder() { }
            public FormEncoder(QlmLicense _license)
            {
                License = _license;
            }
            /// <summary>
            /// Ordinal, case-sensitive set of method names; IsKnownMethod returns false for null or
            /// empty input.
            /// </summary>
            private static readonly HashSet<string> KnownMethods = new HashSet<string>(StringComparer.Ordinal)
            {
                StringTable.GetResourceString(33346),
                StringTable.GetResourceString(33361),
                StringTable.GetResourceString(33380),
                StringTable.GetResourceString(33397)
            };
            private static bool IsKnownMethod(string nrm)
            {
                return !string.IsNullOrEmpty(nrm) && KnownMethods.Contains(nrm);
            }
            public string Invoke(string a, string f, IDictionary<string, object> e, int g)
            {
                if (License == null)
                {
                    throw new InvalidOperationException(StringTable.GetResourceString(103476));
                }

                return Invoke(License, a, f, e, g);
            }
            public string Invoke(QlmLicense l, string a, string f, IDictionary<string, object> e, int g)
            {
                // Blocks the calling thread until the async call finishes, with no cancellation.
                // GetResult rethrows the original exception rather than an AggregateException.
                return InvokeAsync(l, a, f, e, CancellationToken.None).GetAwaiter().GetResult();
            }
            /// <summary>
            /// Each header is added only when its source value is non-empty, and the credential
            /// fields are read only when WSCredentials is set. The case-insensitive dictionary lets
            /// later assignments overwrite keys that differ only by case.
            /// </summary>
            private System.Collections.Generic.Dictionary<string, string> BuildHeaders(QlmLicense length)
            {
                System.Collections.Generic.Dictionary<string, string> ret = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (!string.IsNullOrEmpty(length.Version))
                {
                    ret[StringTable.GetResourceString(105282)] = length.Version;
                }
                if (!string.IsNullOrEmpty(length.CultureName))
                {
                    ret[StringTable.GetResourceString(105241)] = length.CultureName;
                }
                if (length.WSCredentials != null)
                {
                    if (!string.IsNullOrEmpty(length.WSCredentials.User))
                    {
                        ret[StringTable.GetResourceString(105227)] = length.WSCredentials.User;
                    }
                    if (!string.IsNullOrEmpty(length.WSCredentials.Password))
                    {
                        ret[StringTable.GetResourceString(105216)] = length.WSCredentials.Password;
                    }
                }
                // The local UTC offset in hours, sent only when non-zero. For example, +05:30
                // gives 5.5, formatted with the resource format string, while a machine on UTC
                // sends no such header.
                DateTimeOffset now = DateTimeOffset.Now;
                TimeSpan offset = now.Offset;
                double totalHours = offset.TotalHours;
                if (totalHours != 0)
                {
                    ret[StringTable.GetResourceString(105457)] = totalHours.ToString(StringTable.GetResourceString(105441));
                }
                if (!string.IsNullOrEmpty(length.ClientIpAddress))
                {
                    ret[StringTable.GetResourceString(105439)] = length.ClientIpAddress;
                }
                return ret;
            }
        }
    }
}
