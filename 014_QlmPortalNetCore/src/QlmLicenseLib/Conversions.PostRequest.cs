/*
 * Sends a named web-service call for a license and returns the server's text response. It tries
 * several URLs built from one base address in turn, and for each URL it tries a request-object
 * path and then a raw XML post. InvokeAsync drives that sequence, and JsonSerializer2 offers a
 * blocking wrapper over it plus a header builder drawn from the license's settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    internal static partial class Conversions
    {
        internal sealed partial class LicenseFetcher : ConverterBase
        {
            /// <summary>
            /// Returns the first non-empty response from any candidate URL. If every attempt fails
            /// or comes back empty, it throws the last recorded exception, or a WebException when
            /// none was recorded.
            /// </summary>
            public async Task<string> InvokeAsync(
                QlmLicense license,
                string webServiceUrl,
                string methodName,
                System.Collections.Generic.IDictionary<string, object> parameters,
                CancellationToken ct)
            {
                // A blank or whitespace argument falls back to the license's default URL; that
                // value is trimmed, and if it is still blank the call fails with ArgumentException
                // before any request is made.
                string configuredUrl = string.IsNullOrWhiteSpace(webServiceUrl) ? license.DefaultWebServiceUrl : webServiceUrl;
                string trimmedUrl = ((configuredUrl == null) ? null : configuredUrl.Trim());
                string baseUrl;
                if (!string.IsNullOrWhiteSpace(trimmedUrl))
                {
                    baseUrl = trimmedUrl;
                }
                else
                {
                    throw new ArgumentException(StringLookup.GetString(136839));
                }

                List<string> list = new List<string>();
                // A base that already ends with the looked-up suffix is used as the only
                // candidate. Otherwise a separator is appended once and four suffixed URLs are
                // queued, tried in list order.
                if (baseUrl.EndsWith(StringLookup.GetString(136743), StringComparison.OrdinalIgnoreCase))
                {
                    list.Add(baseUrl);
                }
                else
                {
                    if (!baseUrl.EndsWith(StringLookup.GetString(136767)))
                    {
                        baseUrl += StringLookup.GetString(136767);
                    }

                    list.Add(baseUrl + StringLookup.GetString(136714));
                    list.Add(baseUrl + StringLookup.GetString(137206));
                    list.Add(baseUrl + StringLookup.GetString(134414));
                    list.Add(baseUrl + StringLookup.GetString(136714));
                }

                string actionName = methodName ?? string.Empty;
                actionName = actionName.Trim();
                // A parameter whose key matches the looked-up name case-insensitively overrides
                // methodName, but only when its value is non-null. The key is then dropped from
                // the parameters sent.
                if (parameters != null && parameters.Count > 0)
                {
                    if (parameters != null)
                    {
                        // Iterating a copied key list and breaking after the first match means
                        // only one matching key is handled.
                        foreach (string key in new List<string>(parameters.Keys))
                        {
                            if (string.Equals(key, StringLookup.GetString(134430), StringComparison.OrdinalIgnoreCase))
                            {
                                object value = parameters[key];
                                if (value != null)
                                {
                                    actionName = value.ToString().Trim();
                                }

                                // The copy leaves the caller's dictionary untouched. Because it
                                // uses a case-insensitive comparer, a source holding two keys that
                                // differ only by case makes this constructor throw
                                // ArgumentException.
                                Dictionary<string, object> dictionary = new Dictionary<string, object>(parameters, StringComparer.OrdinalIgnoreCase);
                                dictionary.Remove(key);
                                parameters = dictionary;
                                break;
                            }
                        }
                    }
                }

                if (actionName.EndsWith(StringLookup.GetString(131110)))
                {
                    // Removes every trailing '/', not just one; for example "Foo//" becomes "Foo".
                    actionName = actionName.TrimEnd('/');
                }

                // The XML body and headers are built once, before the loop, and are reused for
                // every candidate URL.
                string requestXml = BuildRequestXml(actionName, parameters);
                Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    {
                        StringLookup.GetString(145836),
                        string.Concat(new string[]
                        {
                            StringLookup.GetString(145803),
                            actionName,
                            StringLookup.GetString(143461)
                        })
                    }
                };
                if (!string.IsNullOrEmpty(license.ClientIpAddress))
                {
                    headers[StringLookup.GetString(143478)] = license.ClientIpAddress;
                }

                Exception finalWebEx = null;
                foreach (string candidateUrl in list)
                {
                    // This check sits outside the try, so cancellation propagates here. A
                    // cancellation thrown inside an attempt is caught as an ordinary failure, and
                    // the next pass through this check then rethrows it.
                    ct.ThrowIfCancellationRequested();
                    try
                    {
                        try
                        {
                            // A MissingMethodException from this path is ignored, and so is an
                            // empty result. In both cases the same URL is retried through
                            // SendAsync.
                            string result = await PostRequestAsync(license, candidateUrl, actionName, parameters, ct).ConfigureAwait(false);
                            if (!string.IsNullOrEmpty(result))
                            {
                                return result;
                            }
                        }
                        catch (MissingMethodException)
                        {
                        }
                        string response = await SendAsync(candidateUrl, requestXml, StringLookup.GetString(143430), headers, license, ct).ConfigureAwait(false);
                        if (!string.IsNullOrEmpty(response))
                        {
                            return response;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the most recent failure is kept; earlier exceptions are
                        // overwritten.
                        finalWebEx = ex;
                    }
                }

                Exception error = finalWebEx;
                if (error == null)
                {
                    error = new WebException(StringLookup.GetString(143780));
                }

                throw error;
            }

            /// <summary>
            /// Packs the call into a RequestArgs and runs its Execute on the thread pool. The
            /// candidate URL travels as FallbackValue.
            /// </summary>
            private static async Task<string> PostRequestAsync(QlmLicense license, string url, string methodName, System.Collections.Generic.IDictionary<string, object> parameters, CancellationToken ct)
            {
                RequestArgs requestArgs = new RequestArgs();
                requestArgs.MethodName = methodName;
                requestArgs.License = license;
                requestArgs.Parameters = parameters;
                requestArgs.FallbackValue = url;
                requestArgs.CancelToken = ct;
                // If the token is already cancelled, Task.Run cancels the task without running
                // Execute, and awaiting it throws.
                return await Task.Run<string>(new Func<string>(requestArgs.Execute), requestArgs.CancelToken).ConfigureAwait(false);
            }
        }

        internal sealed partial class JsonSerializer2 : ConverterBase
        {
            /// <summary>
            /// Stays null when the parameterless constructor is used. In that case the
            /// four-argument Invoke throws InvalidOperationException.
            /// </summary>
            private readonly QlmLicense license;

            public JsonSerializer2()
            {
            }

            public JsonSerializer2(QlmLicense license)
            {
                this.license = license;
            }

            private static bool IsKnownMethod(string methodName)
            {
                // Null or empty names return false without consulting ReservedWords.
                return !string.IsNullOrEmpty(methodName) && ReservedWords.Contains(methodName);
            }

            public string Invoke(string webServiceUrl, string methodName, IDictionary<string, object> parameters, int timeoutMs)
            {
                if (this.license == null)
                {
                    throw new InvalidOperationException(StringLookup.GetString(173698));
                }
                return Invoke(this.license, webServiceUrl, methodName, parameters, timeoutMs);
            }

            public string Invoke(QlmLicense qlmLicense, string webServiceUrl, string methodName, IDictionary<string, object> parameters, int timeoutMs)
            {
                // Blocks the calling thread until the async call completes. GetResult rethrows the
                // original exception rather than an AggregateException.
                return InvokeAsync(qlmLicense, webServiceUrl, methodName, parameters, CancellationToken.None).GetAwaiter().GetResult();
            }

            /// <summary>
            /// Adds each optional value only when it is present. The dictionary's case-insensitive
            /// comparer means the same key with different casing is one entry.
            /// </summary>
            private Dictionary<string, string> BuildHeaders(QlmLicense qlmLicense)
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (!string.IsNullOrEmpty(qlmLicense.Version))
                {
                    dictionary[StringLookup.GetString(184554)] = qlmLicense.Version;
                }
                if (!string.IsNullOrEmpty(qlmLicense.CultureName))
                {
                    dictionary[StringLookup.GetString(184353)] = qlmLicense.CultureName;
                }
                // The user and password entries are each added independently, so credentials with
                // only a user produce just that one entry.
                if (qlmLicense.WSCredentials != null)
                {
                    if (!string.IsNullOrEmpty(qlmLicense.WSCredentials.User))
                    {
                        dictionary[StringLookup.GetString(184369)] = qlmLicense.WSCredentials.User;
                    }
                    if (!string.IsNullOrEmpty(qlmLicense.WSCredentials.Password))
                    {
                        dictionary[StringLookup.GetString(184380)] = qlmLicense.WSCredentials.Password;
                    }
                }
                DateTimeOffset now = DateTimeOffset.Now;
                // The local offset from UTC in minutes, e.g. 330 for UTC+05:30 or -300 for
                // UTC-05:00. A zero offset adds no header.
                double totalMinutes = now.Offset.TotalMinutes;
                if (totalMinutes != 0)
                {
                    dictionary[StringLookup.GetString(185870)] = totalMinutes.ToString(StringLookup.GetString(185943));
                }
                if (!string.IsNullOrEmpty(qlmLicense.ClientIpAddress))
                {
                    dictionary[StringLookup.GetString(186279)] = qlmLicense.ClientIpAddress;
                }
                return dictionary;
            }
        }
    }
}
