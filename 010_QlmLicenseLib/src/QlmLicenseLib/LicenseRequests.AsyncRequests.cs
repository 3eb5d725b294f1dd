/*
 * Runs license requests asynchronously through explicit async state machines nested in
 * LicenseRequest, plus part of JsonSerializer2. Every state machine here uses the same states: -1
 * starts the work, 0 means an awaiter is parked in a field while the builder waits for it, and -2
 * marks completion with either a result or a captured exception. BuildRequestStateMachine
 * delegates to BuildRequestAsync, which works out a key and a product id and then tries each
 * candidate string against a primary request factory and a fallback factory until one returns
 * content. RunOnThreadStateMachine moves a blocking ActivationRequestData call onto the thread
 * pool, and JsonSerializer2 offers blocking and task-based entry points over a stored license.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib
{
    internal static partial class LicenseRequests
    {
        internal sealed partial class LicenseRequest : JsonSerializerBase
        {
            internal partial struct ActivateKeyStateMachine : IAsyncStateMachine
            {
                /// <summary>
                /// The builder calls this once to start and again on each resumption; any State
                /// other than 0 is treated as a first entry.
                /// </summary>
                void IAsyncStateMachine.MoveNext()
                {
                    ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter currentAwaiter;
                    string result;
                    try
                    {
                        if (State != 0)
                        {
                            // The null check sits inside the try, so a missing license reaches the
                            // caller as a faulted task through Builder.SetException, not as a
                            // synchronous throw.
                            if (Owner.license == null)
                            {
                                throw new InvalidOperationException(StringResources.GetString(18086));
                            }

                            currentAwaiter = Owner.RequestLicenseAsync(Owner.license, Key, Name, Arguments, CancelToken).ConfigureAwait(false).GetAwaiter();
                            if (!currentAwaiter.IsCompleted)
                            {
                                // The awaiter must be copied into the struct before
                                // AwaitUnsafeOnCompleted, because the builder may box this struct
                                // and resume that boxed copy, which would lose the local.
                                State = 0;
                                Awaiter = currentAwaiter;
                                Builder.AwaitUnsafeOnCompleted(ref currentAwaiter, ref this);
                                // Returns with no result yet; the builder calls MoveNext again
                                // when the awaited task completes, and then State is 0.
                                return;
                            }
                        }
                        else
                        {
                            currentAwaiter = Awaiter;
                            // Clearing the parked awaiter drops the struct's reference to the
                            // finished task before the result is read.
                            Awaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                            State = -1;
                        }

                        // GetResult rethrows any exception from the awaited request, and the catch
                        // below turns it into a faulted task.
                        result = currentAwaiter.GetResult();
                    }
                    catch (Exception ex)
                    {
                        // State is set to -2 before the builder is completed, so the machine is
                        // marked finished before any continuation runs.
                        State = -2;
                        Builder.SetException(ex);
                        return;
                    }

                    State = -2;
                    Builder.SetResult(result);
                }

                [DebuggerHidden]
                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
                {
                    // Lets the builder keep a reference to the boxed copy it resumes.
                    Builder.SetStateMachine(stateMachine);
                }
            }

            /// <summary>
            /// Same await pattern as ActivateKeyStateMachine, but the awaited work is
            /// BuildRequestAsync with the values copied into the public fields below.
            /// </summary>
            internal struct BuildRequestStateMachine : IAsyncStateMachine
            {
                /// <summary>
                /// -1 before start, 0 while suspended on awaiter, -2 once completed.
                /// </summary>
                public int state;
                public AsyncTaskMethodBuilder<string> builder;
                public string licenseFile;
                public QlmLicense license;
                public string serverUrl;
                public IDictionary<string, object> parameters;
                public CancellationToken cancellationToken;
                private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;

                void IAsyncStateMachine.MoveNext()
                {
                    ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter currentAwaiter;
                    string result;
                    try
                    {
                        if (state != 0)
                        {
                            // The first entry creates the task. A resumed entry only reads the
                            // stored awaiter, so BuildRequestAsync runs once per machine.
                            currentAwaiter = BuildRequestAsync(licenseFile, license, serverUrl, parameters, cancellationToken).ConfigureAwait(false).GetAwaiter();
                            if (!currentAwaiter.IsCompleted)
                            {
                                state = 0;
                                awaiter = currentAwaiter;
                                builder.AwaitUnsafeOnCompleted(ref currentAwaiter, ref this);
                                return;
                            }
                        }
                        else
                        {
                            currentAwaiter = awaiter;
                            awaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                            state = -1;
                        }

                        result = currentAwaiter.GetResult();
                    }
                    catch (Exception ex)
                    {
                        state = -2;
                        builder.SetException(ex);
                        return;
                    }

                    state = -2;
                    builder.SetResult(result);
                }

                [DebuggerHidden]
                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
                {
                    builder.SetStateMachine(stateMachine);
                }

                /// <summary>
                /// Returns the first non-empty response from the candidate strings, trying the
                /// primary factory and then the fallback for each. It throws the last recorded
                /// failure, or an InvalidOperationException when every attempt came back empty.
                /// </summary>
                private static async Task<string> BuildRequestAsync(string licenseFile, QlmLicense license, string serverUrl, IDictionary<string, object> parameters, CancellationToken cancellationToken)
                {
                    // A blank licenseFile falls back to license.SerialNumber. The chosen value is
                    // trimmed, and a null or whitespace result ends in the ArgumentException
                    // below.
                    string key = string.IsNullOrWhiteSpace(licenseFile) ? license.SerialNumber : licenseFile;
                    key = key == null ? null : key.Trim();
                    if (string.IsNullOrWhiteSpace(key))
                    {
                        throw new ArgumentException(StringResources.GetString(16543));
                    }

                    List<string> candidates = new List<string>();
                    // A key equal to this resource string, compared ignoring case, is sent on its
                    // own. Any other key has a marker ensured and then gets four suffixed
                    // variants, tried in list order.
                    if (string.Equals(key, StringResources.GetString(16570), StringComparison.OrdinalIgnoreCase))
                    {
                        candidates.Add(key);
                    }
                    else
                    {
                        // The marker is appended only when absent, so a key that already contains
                        // it is not extended twice.
                        if (!key.Contains(StringResources.GetString(16560)))
                        {
                            key = string.Concat(key, StringResources.GetString(16560));
                        }
                        candidates.Add(string.Concat(key, StringResources.GetString(16554)));
                        candidates.Add(string.Concat(key, StringResources.GetString(16474)));
                        candidates.Add(string.Concat(key, StringResources.GetString(16458)));
                        candidates.Add(string.Concat(key, StringResources.GetString(16554)));
                    }

                    // serverUrl supplies the starting productId. Null becomes an empty string so
                    // the Contains and TrimEnd calls below never see null.
                    string productId = (serverUrl ?? string.Empty).Trim();
                    if (parameters != null)
                    {
                        // Keys are snapshotted with ToList. The loop stops at the first key that
                        // matches, ignoring case.
                        foreach (string parameterKey in parameters.Keys.ToList())
                        {
                            if (string.Equals(parameterKey, StringResources.GetString(16510), StringComparison.OrdinalIgnoreCase))
                            {
                                object value = parameters[parameterKey];
                                if (value != null)
                                {
                                    // A null value keeps the serverUrl-derived productId. The
                                    // matching key is still removed either way.
                                    productId = Convert.ToString(value).Trim();
                                }
                                // The removal happens on a case-insensitive copy, so the caller's
                                // dictionary is untouched. This copy throws ArgumentException if
                                // the incoming keys collide when case is ignored.
                                Dictionary<string, object> remainingParameters = new Dictionary<string, object>(parameters, StringComparer.OrdinalIgnoreCase);
                                remainingParameters.Remove(parameterKey);
                                parameters = remainingParameters;
                                break;
                            }
                        }
                    }

                    if (productId.Contains(StringResources.GetString(16444)))
                    {
                        // Only trailing periods are removed, e.g. "a.b.." becomes "a.b"; inner
                        // periods stay.
                        productId = productId.TrimEnd(new char[] { '.' });
                    }

                    // The URL and headers are built once and shared by every fallback attempt in
                    // the loop.
                    string requestUrl = RequestUrlFactory.Create(productId, parameters);
                    Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    headers[StringResources.GetString(17356)] = string.Concat(StringResources.GetString(17351), productId, StringResources.GetString(17388));
                    // The product header is added only when license.ProductID is non-empty; the
                    // headers ignore key case.
                    if (!string.IsNullOrEmpty(license.ProductID))
                    {
                        headers[StringResources.GetString(17165)] = license.ProductID;
                    }

                    // Each caught exception overwrites this, so only the last candidate's failure
                    // is rethrown.
                    Exception failure = null;
                    foreach (string responseLine in candidates)
                    {
                        // This check is outside the try, so cancellation between candidates
                        // propagates at once. An OperationCanceledException raised inside the try
                        // is recorded and the loop moves on.
                        cancellationToken.ThrowIfCancellationRequested();
                        try
                        {
                            try
                            {
                                // A MissingMethodException from this factory is swallowed, and an
                                // empty result also falls through, so either case goes to the
                                // fallback factory with the same candidate.
                                string content = await RequestFactory2.Create(license, responseLine, productId, parameters, cancellationToken).ConfigureAwait(false);
                                if (!string.IsNullOrEmpty(content))
                                {
                                    return content;
                                }
                            }
                            catch (MissingMethodException)
                            {
                            }

                            string fallbackContent = await FallbackRequestFactory.Create(responseLine, requestUrl, StringResources.GetString(17109), headers, license, cancellationToken).ConfigureAwait(false);
                            if (!string.IsNullOrEmpty(fallbackContent))
                            {
                                return fallbackContent;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any other failure from either factory is recorded, and the next
                            // candidate is tried.
                            failure = ex;
                        }
                    }

                    throw failure ?? new InvalidOperationException(StringResources.GetString(29883));
                }
            }

            /// <summary>
            /// Moves the blocking ActivationRequestData.Invoke onto the thread pool and awaits it
            /// with the same state scheme.
            /// </summary>
            internal struct RunOnThreadStateMachine : IAsyncStateMachine
            {
                public int state;
                public AsyncTaskMethodBuilder<string> builder;
                public CancellationToken cancellationToken;
                public string productName;
                public QlmLicense license;
                public IDictionary<string, object> extraData;
                public string machineCode;
                private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;

                void IAsyncStateMachine.MoveNext()
                {
                    ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter currentAwaiter;
                    string result;
                    try
                    {
                        if (state != 0)
                        {
                            // The fields map one-to-one: productName becomes ServiceMethodName,
                            // extraData becomes Arguments and machineCode becomes DefaultKey.
                            ActivationRequestData requestData = new ActivationRequestData();
                            requestData.CancelToken = cancellationToken;
                            requestData.ServiceMethodName = productName;
                            requestData.License = license;
                            requestData.Arguments = extraData;
                            requestData.DefaultKey = machineCode;
                            // The token passed to Task.Run only stops the delegate if it is
                            // already cancelled before the delegate starts; after that, only
                            // Invoke can react to it through CancelToken.
                            currentAwaiter = Task.Run<string>(new Func<string>(requestData.Invoke), requestData.CancelToken).ConfigureAwait(false).GetAwaiter();
                            if (!currentAwaiter.IsCompleted)
                            {
                                state = 0;
                                awaiter = currentAwaiter;
                                builder.AwaitUnsafeOnCompleted(ref currentAwaiter, ref this);
                                return;
                            }
                        }
                        else
                        {
                            currentAwaiter = awaiter;
                            awaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
                            state = -1;
                        }

                        result = currentAwaiter.GetResult();
                    }
                    catch (Exception ex)
                    {
                        state = -2;
                        builder.SetException(ex);
                        return;
                    }

                    state = -2;
                    builder.SetResult(result);
                }

                [DebuggerHidden]
                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
                {
                    builder.SetStateMachine(stateMachine);
                }
            }
        }

        internal sealed partial class JsonSerializer2 : JsonSerializerBase
        {
            /// <summary>
            /// Stays null when the parameterless constructor is used. Request then throws, while
            /// RequestLicense takes its license as an argument.
            /// </summary>
            private readonly QlmLicense license;

            private static readonly HashSet<string> ExcludedKeys;

            public JsonSerializer2()
            {
            }

            public JsonSerializer2(QlmLicense license)
            {
                this.license = license;
            }

            /// <summary>
            /// Null or empty values never count as excluded; other values are looked up in
            /// ExcludedKeys.
            /// </summary>
            private static bool IsExcludedValue(string value)
            {
                return !string.IsNullOrEmpty(value) && ExcludedKeys.Contains(value);
            }

            /// <summary>
            /// Uses the stored license and blocks until the request finishes.
            /// </summary>
            public string Request(string url, string body, IDictionary<string, object> parameters, int timeout)
            {
                if (license == null)
                {
                    throw new InvalidOperationException(StringResources.GetString(16446));
                }
                return RequestLicense(license, url, body, parameters, timeout);
            }

            public Task<string> RequestAsync(string url, string body, IDictionary<string, object> parameters, CancellationToken cancellationToken)
            {
                // Starting the machine with state -1 runs it synchronously up to its first
                // incomplete await; the returned Task completes when the builder gets its result
                // or exception.
                ActivateAsyncStateMachine stateMachine = default(ActivateAsyncStateMachine);
                stateMachine.builder = AsyncTaskMethodBuilder<string>.Create();
                stateMachine.owner = this;
                stateMachine.url = url;
                stateMachine.body = body;
                stateMachine.parameters = parameters;
                stateMachine.cancellationToken = cancellationToken;
                stateMachine.state = -1;
                stateMachine.builder.Start(ref stateMachine);
                return stateMachine.builder.Task;
            }

            public string RequestLicense(QlmLicense license, string url, string body, IDictionary<string, object> parameters, int timeout)
            {
                // Blocks on the async path with CancellationToken.None, so the call cannot be
                // cancelled. ConfigureAwait(false) inside the async path keeps its continuations
                // off the caller's context.
                return RequestLicenseAsync(license, url, body, parameters, CancellationToken.None).GetAwaiter().GetResult();
            }

            /// <summary>
            /// Builds a case-insensitive map holding only the license fields that are set. Empty
            /// owner, email, company, title or product values are left out rather than sent as
            /// blanks.
            /// </summary>
            private Dictionary<string, string> CollectLicenseInfo(QlmLicense license)
            {
                var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (!string.IsNullOrEmpty(license.RegisteredOwner))
                {
                    fields[StringResources.GetString(30004)] = license.RegisteredOwner;
                }
                if (!string.IsNullOrEmpty(license.Email))
                {
                    fields[StringResources.GetString(29244)] = license.Email;
                }
                // The company and title are read only when additionalLicenseData exists.
                if (license.additionalLicenseData != null)
                {
                    if (!string.IsNullOrEmpty(license.additionalLicenseData.companyName))
                    {
                        fields[StringResources.GetString(25665)] = license.additionalLicenseData.companyName;
                    }
                    if (!string.IsNullOrEmpty(license.additionalLicenseData.LicenseTitle))
                    {
                        fields[StringResources.GetString(25724)] = license.additionalLicenseData.LicenseTitle;
                    }
                }
                DateTimeOffset now = DateTimeOffset.Now;
                TimeSpan timeZoneOffset = now.Offset;
                // TotalHours keeps fractions, e.g. a +05:30 offset gives 5.5 and -08:00 gives -8.
                // The value is formatted with the resource format string.
                double tzHours = timeZoneOffset.TotalHours;
                // A zero UTC offset adds no time-zone entry at all.
                if (tzHours != 0)
                {
                    fields[StringResources.GetString(25707)] = tzHours.ToString(StringResources.GetString(25627));
                }
                if (!string.IsNullOrEmpty(license.ProductID))
                {
                    fields[StringResources.GetString(25629)] = license.ProductID;
                }
                return fields;
            }
        }
    }
}
