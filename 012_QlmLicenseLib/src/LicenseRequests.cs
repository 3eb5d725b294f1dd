/*
 * Exposes license requests as task-returning methods, plus a requester class that can send them
 * synchronously or asynchronously. Each async entry point copies its arguments into a dedicated
 * state-machine object, sets State to -1 and starts it through an AsyncTaskMethodBuilder, then
 * returns the builder's task. ActivationRequester optionally holds a QlmLicense. Its first
 * SendRequest overload depends on that field, while the other overloads take a license argument
 * instead. BuildQueryString assembles a text body from resolved string-table lines, the method
 * name and one formatted entry per parameter, choosing the format by the value's runtime type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib;

internal static partial class LicenseRequests
{
	/// <summary>
	/// Follows the builder pattern used by every async entry point here. Arguments go into fields,
	/// the task comes from the builder, and any exception raised while the machine runs is stored
	/// in the returned task rather than thrown at this call.
	/// </summary>
	[AsyncStateMachine(typeof(FetchLicenseStateMachine))]
	[DebuggerStepThrough]
	private static Task<string> FetchLicenseAsync(string productId, string version, string edition, IDictionary<string, string> headers, QlmLicense license, CancellationToken cancellationToken)
	{
		FetchLicenseStateMachine stateMachine = new FetchLicenseStateMachine();
		stateMachine.Builder = AsyncTaskMethodBuilder<string>.Create();
		stateMachine.ProductId = productId;
		stateMachine.Version = version;
		stateMachine.Edition = edition;
		stateMachine.Headers = headers;
		stateMachine.License = license;
		stateMachine.CancelToken = cancellationToken;
		// State -1 is the builder's "not yet started" marker, so MoveNext begins from its first
		// step.
		stateMachine.State = -1;
		// Start runs MoveNext synchronously on the caller's thread until the first incomplete
		// await. That is why every field must be assigned before this line.
		stateMachine.Builder.Start<FetchLicenseStateMachine>(ref stateMachine);
		// The task can already be complete here if nothing awaited asynchronously.
		return stateMachine.Builder.Task;
	}

	/// <summary>
	/// Same pattern, carrying a single string value plus headers, license and token.
	/// </summary>
	[AsyncStateMachine(typeof(ProductStringRequest))]
	[DebuggerStepThrough]
	private static Task<string> SubmitLicenseAsync(string value, IDictionary<string, string> headers, QlmLicense license, CancellationToken cancellationToken)
	{
		ProductStringRequest stateMachine = new ProductStringRequest();
		stateMachine.Builder = AsyncTaskMethodBuilder<string>.Create();
		stateMachine.Value = value;
		stateMachine.Headers = headers;
		stateMachine.License = license;
		stateMachine.CancelToken = cancellationToken;
		stateMachine.State = -1;
		stateMachine.Builder.Start<ProductStringRequest>(ref stateMachine);
		return stateMachine.Builder.Task;
	}

	/// <summary>
	/// Both default and preferred values are handed to the state machine unchanged.
	/// </summary>
	[AsyncStateMachine(typeof(LicenseStringRequest))]
	[DebuggerStepThrough]
	internal static Task<string> SendActivationAsync(QlmLicense license, string requestPath, string defaultValue, string preferredValue, IDictionary<string, object> parameters, CancellationToken cancellationToken)
	{
		LicenseStringRequest stateMachine = new LicenseStringRequest();
		stateMachine.Builder = AsyncTaskMethodBuilder<string>.Create();
		stateMachine.License = license;
		stateMachine.RequestPath = requestPath;
		stateMachine.DefaultValue = defaultValue;
		stateMachine.PreferredValue = preferredValue;
		stateMachine.Parameters = parameters;
		stateMachine.CancelToken = cancellationToken;
		stateMachine.State = -1;
		stateMachine.Builder.Start<LicenseStringRequest>(ref stateMachine);
		return stateMachine.Builder.Task;
	}

	[AsyncStateMachine(typeof(LicenseFetchRequest))]
	[DebuggerStepThrough]
	internal static Task<string> SendDeactivationAsync(QlmLicense license, string productCode, string channel, IDictionary<string, object> parameters, CancellationToken cancellationToken)
	{
		LicenseFetchRequest stateMachine = new LicenseFetchRequest();
		stateMachine.Builder = AsyncTaskMethodBuilder<string>.Create();
		stateMachine.License = license;
		stateMachine.ProductCode = productCode;
		stateMachine.Channel = channel;
		stateMachine.Parameters = parameters;
		stateMachine.CancelToken = cancellationToken;
		stateMachine.State = -1;
		stateMachine.Builder.Start<LicenseFetchRequest>(ref stateMachine);
		return stateMachine.Builder.Task;
	}

	/// <summary>
	/// Unlike the other entry points, this one receives no CancellationToken, so callers cannot
	/// cancel it.
	/// </summary>
	[AsyncStateMachine(typeof(UrlReachabilityCheck))]
	[DebuggerStepThrough]
	private static Task<bool> ValidateLicenseAsync(string baseUrl, QlmLicense license)
	{
		UrlReachabilityCheck stateMachine = new UrlReachabilityCheck();
		stateMachine.Builder = AsyncTaskMethodBuilder<bool>.Create();
		stateMachine.BaseUrl = baseUrl;
		stateMachine.License = license;
		stateMachine.State = -1;
		stateMachine.Builder.Start<UrlReachabilityCheck>(ref stateMachine);
		return stateMachine.Builder.Task;
	}

	internal sealed partial class ActivationRequester : LicenseRequestBase
	{
		/// <summary>
		/// Stays null when the parameterless constructor is used, and then the first SendRequest
		/// overload throws.
		/// </summary>
		private readonly QlmLicense license;

		/// <summary>
		/// Leaves license null; only the overloads that take a QlmLicense argument can then run.
		/// </summary>
		public ActivationRequester()
		{
		}

		public ActivationRequester(QlmLicense qlmLicense)
		{
			license = qlmLicense;
		}

		/// <summary>
		/// Throws before any other work when no license was supplied at construction. Otherwise it
		/// delegates, passing this instance, the stored license and the timeout.
		/// </summary>
		public string SendRequest(string soapAction, string endpoint, IDictionary<string, object> arguments, int timeout)
		{
			if (license == null)
			{
				throw InstanceHolder334.adqp(StringTable.Resolve(10415));
			}
			return jik.ampp(this, license, soapAction, endpoint, arguments, timeout);
		}

		/// <summary>
		/// Async counterpart that takes a token instead of a timeout. The license null check of the
		/// synchronous overload is not repeated in this method.
		/// </summary>
		[AsyncStateMachine(typeof(ExecuteStringStateMachine))]
		[DebuggerStepThrough]
		public Task<string> SendRequestAsync(string soapAction, string endpoint, IDictionary<string, object> arguments, CancellationToken cancellationToken)
		{
			ExecuteStringStateMachine stateMachine = new ExecuteStringStateMachine();
			stateMachine.Builder = AsyncTaskMethodBuilder<string>.Create();
			stateMachine.soapAction = soapAction;
			stateMachine.endpoint = endpoint;
			stateMachine.arguments = arguments;
			stateMachine.cancelToken = cancellationToken;
			stateMachine.owner = this;
			stateMachine.State = -1;
			stateMachine.Builder.Start<ExecuteStringStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		/// <summary>
		/// Blocks on the async call with GetAwaiter().GetResult(). That rethrows the original
		/// exception rather than an AggregateException, and CancellationToken.None makes the wait
		/// uncancellable.
		/// </summary>
		public string SendRequest(QlmLicense qlmLicense, string activationKey, string tag, IDictionary<string, object> parameters, int timeout)
		{
			return jil.ampr(this, qlmLicense, activationKey, tag, parameters, CancellationToken.None).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Uses the license passed as an argument, not the instance field.
		/// </summary>
		[AsyncStateMachine(typeof(CallbackStateMachine))]
		[DebuggerStepThrough]
		public Task<string> SendRequestAsync(QlmLicense qlmLicense, string activationKey, string tag, IDictionary<string, object> parameters, CancellationToken cancellationToken)
		{
			CallbackStateMachine stateMachine = new CallbackStateMachine();
			stateMachine.Builder = AsyncTaskMethodBuilder<string>.Create();
			stateMachine.License = qlmLicense;
			stateMachine.ActivationKey = activationKey;
			stateMachine.Tag = tag;
			stateMachine.Parameters = parameters;
			stateMachine.CancelToken = cancellationToken;
			stateMachine.Owner = this;
			stateMachine.State = -1;
			stateMachine.Builder.Start<CallbackStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		/// <summary>
		/// Output order is five fixed lines, an opening entry with the method name, one entry per
		/// parameter in enumeration order, a closing entry with the method name, and a final fixed
		/// line. Every key and value passes through jim.ampt before insertion.
		/// </summary>
		private static string BuildQueryString(string methodName, IDictionary<string, object> parameters)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine(StringTable.Resolve(9140));
			stringBuilder.AppendLine(StringTable.Resolve(8399));
			stringBuilder.AppendLine(StringTable.Resolve(8542));
			stringBuilder.AppendLine(StringTable.Resolve(11166));
			stringBuilder.AppendLine(StringTable.Resolve(8433));
			stringBuilder.AppendFormat(StringTable.Resolve(8660), jim.ampt(methodName));
			// With null parameters, only the fixed lines and the two method-name entries are
			// written.
			bool flag = parameters != null;
			if (flag)
			{
				IEnumerator<KeyValuePair<string, object>> enumerator = parameters.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<string, object> current = enumerator.Current;
						string value = current.Key;
						// A null key becomes empty so the entry is still written.
						if (value == null)
						{
							value = string.Empty;
						}
						string text = jim.ampt(value);
						// A null value uses a key-only format rather than formatting an empty
						// value.
						if (current.Value == null)
						{
							stringBuilder.AppendFormat(StringTable.Resolve(9203), text);
						}
						else if (current.Value is string text2)
						{
							// Strings are matched before the IEnumerable branch, which also
							// excludes them, so text is never split into characters.
							stringBuilder.AppendFormat(StringTable.Resolve(9199), text, jim.ampt(text2));
						}
						else if (current.Value is DateTime dateTime)
						{
							// Invariant culture keeps the date text independent of the current
							// thread culture.
							stringBuilder.AppendFormat(StringTable.Resolve(9199), text, jim.ampt(dateTime.ToString(StringTable.Resolve(8750), CultureInfo.InvariantCulture)));
						}
						else if (current.Value is int[] array)
						{
							// An int array such as {1, 2, 3} becomes "1", separator, "2",
							// separator, "3" as one value.
							stringBuilder.AppendFormat(StringTable.Resolve(9199), text, jim.ampt(string.Join<int>(StringTable.Resolve(8730), array)));
						}
						else if (current.Value is IEnumerable enumerable && !(current.Value is string))
						{
							// Each item is converted with ToString, and null items become empty
							// strings, so element positions are kept. This branch uses a different
							// format string from the int-array branch.
							List<string> list = new List<string>();
							foreach (object item in enumerable)
							{
								List<string> list2 = list;
								string value2 = item?.ToString();
								if (value2 == null)
								{
									value2 = string.Empty;
								}
								list2.Add(value2);
							}
							stringBuilder.AppendFormat(StringTable.Resolve(8830), text, jim.ampt(string.Join(StringTable.Resolve(8730), list)));
						}
						else
						{
							// Any other value uses its own ToString. For numeric types that
							// follows the current culture, unlike the DateTime branch.
							stringBuilder.AppendFormat(StringTable.Resolve(9199), text, jim.ampt(current.Value.ToString()));
						}
					}
				}
				finally
				{
					if (enumerator != null)
					{
						enumerator.Dispose();
					}
				}
			}
			// The closing entry repeats the escaped method name, matching the opening entry.
			stringBuilder.AppendFormat(StringTable.Resolve(8882), jim.ampt(methodName));
			stringBuilder.AppendLine(StringTable.Resolve(15176));
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Null is replaced by an empty string first, so jio.ampx never receives null.
		/// </summary>
		private static string NormalizeValue(string value)
		{
			string text = value;
			if (text == null)
			{
				text = string.Empty;
			}
			return jio.ampx(text);
		}
	}
}
