/*
 * Fetches license text asynchronously in two ways. FetchLicenseStateMachine builds a list of host
 * strings and picks a key from Endpoint or from a matching argument. It then tries each host with
 * two requests in turn and returns the first non-empty reply, or else throws the last exception it
 * captured. FetchLicenseAsyncStateMachine instead runs a FetchWorker on the thread pool and passes
 * on its string. Both drive an AsyncTaskMethodBuilder by hand: -1 means running, 0 or 1 names the
 * awaiter parked in a field, and -2 means finished. FormEncoder adds blocking Execute calls over
 * its asynchronous PostAsync.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib;

internal static partial class JsonSerialization
{
	internal sealed partial class AsyncLicenseClient : ApiRequestBase
	{
		internal sealed partial class FetchLicenseStateMachine : IAsyncStateMachine
		{
			void IAsyncStateMachine.MoveNext()
			{
				int state = State;
				string result = null;
				try
				{
					// States 0 and 1 mean a resume after an await, so host, key and form setup run
					// only on the first entry.
					if (state != 0 && state != 1)
					{
						// The host source is taken from License through LicenseCodeReader.nki when
						// KeyValidityChecker.nky accepts MethodName; otherwise MethodName itself
						// is used.
						string source = KeyValidityChecker.nky(MethodName) ? LicenseCodeReader.nki(License) : MethodName;
						host = source == null ? null : SingletonHolder274.wwm(source);
						if (KeyValidityChecker.nky(host))
						{
							throw ArgumentErrorFactory.kps(StringTable.jkz(27321));
						}
						hostCandidates = new List<string>();
						// A host that wwo matches against this table string, ignoring case, is the
						// only candidate; any other host gets a separator ensured and then
						// suffixes appended.
						if (SingletonHolder275.wwo(host, StringTable.jkz(27232), StringComparison.OrdinalIgnoreCase))
						{
							hostCandidates.Add(host);
						}
						else
						{
							// Appending the separator only when it is missing keeps it from being
							// doubled before each suffix is joined on.
							if (!StringEndsWith.oig(host, StringTable.jkz(27262)))
							{
								host = StringJoiner.jtx(host, StringTable.jkz(27262));
							}
							hostCandidates.Add(StringJoiner.jtx(host, StringTable.jkz(27258)));
							hostCandidates.Add(StringJoiner.jtx(host, StringTable.jkz(27137)));
							hostCandidates.Add(StringJoiner.jtx(host, StringTable.jkz(27181)));
							hostCandidates.Add(StringJoiner.jtx(host, StringTable.jkz(27258)));
						}
						string endpoint = Endpoint ?? string.Empty;
						// A null Endpoint is treated as empty before normalising, so lhj never
						// receives null.
						currentKey = KeyNormalizer.lhj(endpoint);
						if (Arguments != null)
						{
							remainingArguments = Arguments;
							// The keys are copied with ToList so that Arguments can be replaced
							// inside the loop without breaking enumeration.
							keyEnumerator = remainingArguments.Keys.ToList().GetEnumerator();
							try
							{
								while (keyEnumerator.MoveNext())
								{
									currentValue = keyEnumerator.Current;
									// Only the first key that matches, ignoring case, is used. A
									// non-null value replaces the key. The entry is removed from a
									// copy, so the caller's dictionary stays untouched and the
									// later requests no longer carry it.
									if (StringComparer2.pvy(currentValue, StringTable.jkz(40423), StringComparison.OrdinalIgnoreCase))
									{
										rawValue = remainingArguments[currentValue];
										if (rawValue != null)
										{
											currentKey = KeyNormalizer.lhj(StringBuilderText.jxd(rawValue));
										}
										headerValues = new Dictionary<string, object>(remainingArguments, ContextProvider.nvd());
										headerValues.Remove(currentValue);
										Arguments = headerValues;
										break;
									}
									currentValue = null;
								}
							}
							finally
							{
								if (state < 0)
								{
									keyEnumerator.Dispose();
								}
							}
							keyEnumerator = default(List<string>.Enumerator);
							remainingArguments = null;
						}
						// A trailing table suffix is stripped through wls with '.' before keyName
						// is derived from the key and the remaining arguments.
						if (StringEndsWith.oig(currentKey, StringTable.jkz(40351)))
						{
							currentKey = SingletonHolder134.wls(currentKey, '.');
						}
						keyName = SingletonHolder284.wxg(currentKey, Arguments);
						formFields = new Dictionary<string, string>(ContextProvider.nvd());
						// The first form field wraps currentKey between two table strings; the
						// second field is added only when wxk(License) passes the kqi check.
						formFields.Add(StringTable.jkz(40246), ExceptionMessageBuilder.jwl(StringTable.jkz(39622), currentKey, StringTable.jkz(39661)));
						if (!StringChecks.kqi(SingletonHolder286.wxk(License)))
						{
							formFields.Add(StringTable.jkz(39663), SingletonHolder286.wxk(License));
						}
						failure = null;
						soapKeyEnumerator = hostCandidates.GetEnumerator();
					}
					bool found = false;
					try
					{
						// When resuming in state 0 or 1 the loop condition short-circuits, so the
						// enumerator is not advanced past the host whose request was in flight.
						while (state == 0 || state == 1 || soapKeyEnumerator.MoveNext())
						{
							if (state != 0 && state != 1)
							{
								soapKey = soapKeyEnumerator.Current;
								// Cancellation is checked once per host, before any request is
								// sent, by passing Token by reference to wtu.
								if (Token.IsCancellationRequested)
								{
									SingletonHolder239.wtu(ref Token);
								}
							}
							try
							{
								// State 1 means the second request is resuming, so the first
								// request is skipped for this host.
								if (state != 1)
								{
									try
									{
										ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter fetchAwaiter;
										if (state != 0)
										{
											fetchAwaiter = SingletonHolder287.wxm(License, soapKey, currentKey, Arguments, Token).ConfigureAwait(false).GetAwaiter();
											if (!fetchAwaiter.IsCompleted)
											{
												State = state = 0;
												taskAwaiter = fetchAwaiter;
												FetchLicenseStateMachine machine = this;
												Builder.AwaitUnsafeOnCompleted(ref fetchAwaiter, ref machine);
												return;
											}
										}
										else
										{
											fetchAwaiter = taskAwaiter;
											taskAwaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
											State = state = -1;
										}
										faultText = fetchAwaiter.GetResult();
										resultText = faultText;
										faultText = null;
										// A non-empty first reply ends the search; an empty one
										// falls through to the second request for the same host.
										if (!StringChecks.kqi(resultText))
										{
											result = resultText;
											found = true;
											break;
										}
										resultText = null;
									}
									catch (MissingMethodException)
									{
									}
								}
								ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter sendAwaiter;
								if (state != 1)
								{
									sendAwaiter = SingletonHolder288.wxo(soapKey, keyName, StringTable.jkz(39679), formFields, License, Token).ConfigureAwait(false).GetAwaiter();
									if (!sendAwaiter.IsCompleted)
									{
										State = state = 1;
										taskAwaiter = sendAwaiter;
										FetchLicenseStateMachine machine = this;
										Builder.AwaitUnsafeOnCompleted(ref sendAwaiter, ref machine);
										return;
									}
								}
								else
								{
									sendAwaiter = taskAwaiter;
									taskAwaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
									State = state = -1;
								}
								responseText = sendAwaiter.GetResult();
								soapValue = responseText;
								responseText = null;
								if (!StringChecks.kqi(soapValue))
								{
									result = soapValue;
									found = true;
									break;
								}
								soapValue = null;
							}
							catch (Exception ex)
							{
								lastException = ex;
								failure = lastException;
							}
							soapKey = null;
						}
					}
					finally
					{
						if (state < 0)
						{
							soapKeyEnumerator.Dispose();
						}
					}
					if (!found)
					{
						soapKeyEnumerator = default(List<string>.Enumerator);
						// Once every host has been tried without a non-empty reply, the last
						// recorded exception is thrown; if there is none, a new error from tgo is
						// thrown.
						throw failure ?? ErrorFactory2.tgo(StringTable.jkz(39559));
					}
				}
				catch (Exception error)
				{
					// Clearing fields on completion releases strings and collections that the
					// builder's boxed machine would otherwise keep alive.
					State = -2;
					host = null;
					hostCandidates = null;
					currentKey = null;
					keyName = null;
					formFields = null;
					failure = null;
					Builder.SetException(error);
					return;
				}
				State = -2;
				host = null;
				hostCandidates = null;
				currentKey = null;
				keyName = null;
				formFields = null;
				failure = null;
				Builder.SetResult(result);
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
			}
		}

		/// <summary>
		/// Copies its inputs into a FetchWorker. userName becomes Key and productKey becomes Alias.
		/// It awaits Invoke on the thread pool and completes with the worker's string or its
		/// exception.
		/// </summary>
		internal sealed class FetchLicenseAsyncStateMachine : IAsyncStateMachine
		{
			public int state;

			public AsyncTaskMethodBuilder<string> methodBuilder;

			public QlmLicense license;

			public string productKey;

			public string userName;

			public IDictionary<string, object> properties;

			public CancellationToken cancelToken;

			private FetchWorker worker;

			private string result;

			private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;

			void IAsyncStateMachine.MoveNext()
			{
				int currentState = state;
				string value;
				try
				{
					ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter pending;
					if (currentState != 0)
					{
						worker = new FetchWorker();
						worker.CancelToken = cancelToken;
						worker.Key = userName;
						worker.License = license;
						worker.Options = properties;
						worker.Alias = productKey;
						// If the token is already cancelled, Task.Run never starts Invoke;
						// GetResult then throws and the builder receives the cancellation through
						// SetException.
						pending = Task.Run(new Func<string>(worker.Invoke), worker.CancelToken).ConfigureAwait(false).GetAwaiter();
						if (!pending.IsCompleted)
						{
							state = currentState = 0;
							awaiter = pending;
							FetchLicenseAsyncStateMachine machine = this;
							methodBuilder.AwaitUnsafeOnCompleted(ref pending, ref machine);
							return;
						}
					}
					else
					{
						pending = awaiter;
						awaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
						state = currentState = -1;
					}
					result = pending.GetResult();
					value = result;
				}
				catch (Exception error)
				{
					state = -2;
					worker = null;
					methodBuilder.SetException(error);
					return;
				}
				state = -2;
				worker = null;
				methodBuilder.SetResult(value);
			}

			[DebuggerHidden]
			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
			}
		}
	}

	internal sealed partial class FormEncoder : ApiRequestBase
	{
		private readonly QlmLicense license;

		private static readonly HashSet<string> ReservedNames;

		public FormEncoder()
		{
		}

		public FormEncoder(QlmLicense license)
		{
			this.license = license;
		}

		/// <summary>
		/// Names that kqi rejects are never known, whatever the set holds.
		/// </summary>
		private static bool IsKnownKey(string name)
		{
			return !StringChecks.kqi(name) && ReservedNames.Contains(name);
		}

		/// <summary>
		/// Needs the license passed to the constructor; an encoder made with the parameterless
		/// constructor throws here.
		/// </summary>
		public string Execute(string path, string query, IDictionary<string, object> headers, int timeout)
		{
			if (license == null)
			{
				throw ErrorFactory.ndp(StringTable.jkz(37786));
			}
			return Execute(license, path, query, headers, timeout);
		}

		/// <summary>
		/// Start runs the machine synchronously on this thread until its first incomplete await,
		/// then hands back the builder's task.
		/// </summary>
		public Task<string> PostAsync(string path, string query, IDictionary<string, object> headers, CancellationToken cancelToken)
		{
			FetchAsyncStateMachine machine = new FetchAsyncStateMachine();
			machine.Builder = AsyncTaskMethodBuilder<string>.Create();
			machine.Owner = this;
			machine.Path = path;
			machine.Query = query;
			machine.Headers = headers;
			machine.CancelToken = cancelToken;
			machine.State = -1;
			machine.Builder.Start(ref machine);
			return machine.Builder.Task;
		}

		public string Execute(QlmLicense license, string path, string query, IDictionary<string, object> headers, int timeout)
		{
			// Blocks the calling thread until the task ends; GetAwaiter().GetResult() rethrows the
			// first exception directly rather than wrapping it in an AggregateException.
			return PostAsync(license, path, query, headers, ClientOptionsProvider.pru()).GetAwaiter().GetResult();
		}
	}
}
