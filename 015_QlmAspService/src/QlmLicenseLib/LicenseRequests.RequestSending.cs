/*
 * Resolves an encrypted endpoint address, sends a named license operation with its arguments to
 * it, and returns the first non-empty reply. The async `SendLicenseRequestAsync` builds a list of
 * candidate addresses, picks out the operation name and request body, then tries each address in
 * turn. For each address it tries a direct invocation first and falls back to a POST.
 * `JsonValueWriter` offers a blocking wrapper around the same flow and gathers license-derived
 * request fields. `RunRequestAsync` runs a packaged request on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace QlmLicenseLib;

internal static partial class LicenseRequests
{
	internal sealed partial class LicenseFetcher : JsonWriterBase
	{
		public async Task<string> SendLicenseRequestAsync(string key, string methodName, IDictionary<string, object> arguments, CancellationToken cancellationToken)
		{
			// The overload without a license argument needs the instance's license, so it fails at
			// once rather than passing null downstream.
			if (license == null)
			{
				throw ExceptionFactory4.Create(ResourceStrings.GetMessage(379178));
			}
			return await SendLicenseRequestAsync(license, key, methodName, arguments, cancellationToken).ConfigureAwait(false);
		}

		public async Task<string> SendLicenseRequestAsync(QlmLicense license, string key, string methodName, IDictionary<string, object> arguments, CancellationToken cancellationToken)
		{
			// An empty key means the address comes from the license itself; a caller-supplied key
			// overrides it.
			string source = NullOrEmptyChecker.IsNullOrEmpty(key) ? LicenseKeyProvider.GetKey(license) : key;
			string url = source == null ? null : CipherHelper.Decrypt(source);
			if (NullOrEmptyChecker.IsNullOrEmpty(url))
			{
				throw ArgumentErrors.CreateInvalidOperation(ResourceStrings.GetMessage(379641));
			}

			List<string> urls = new List<string>();
			// A source that equals this resource string case-insensitively is used as the only
			// candidate. Any other address is normalised to end with a fixed suffix and expanded
			// into four suffixed candidates, tried in list order.
			if (StringEqualityCheck.Matches(url, ResourceStrings.GetMessage(379652), StringComparison.OrdinalIgnoreCase))
			{
				urls.Add(url);
			}
			else
			{
				if (!StringMatcher.Matches(url, ResourceStrings.GetMessage(379674)))
				{
					url = url + ResourceStrings.GetMessage(379674);
				}
				urls.Add(url + ResourceStrings.GetMessage(379676));
				urls.Add(url + ResourceStrings.GetMessage(379692));
				urls.Add(url + ResourceStrings.GetMessage(379708));
				urls.Add(url + ResourceStrings.GetMessage(379676));
			}

			// The method name is the default operation, but a matching argument entry can replace
			// it below.
			string operation = EmailSanitizer.Sanitize(methodName ?? string.Empty);
			if (arguments != null)
			{
				// Keys are iterated from a copy, and the loop stops at the first match, so only
				// one override entry is used even if several keys differ only by case.
				foreach (string name in new List<string>(arguments.Keys))
				{
					if (StringEqualityChecker2.AreEqual(name, ResourceStrings.GetMessage(379712), StringComparison.OrdinalIgnoreCase))
					{
						object value = arguments[name];
						if (value != null)
						{
							operation = EmailSanitizer.Sanitize(ObjectToStringConverter.Convert(value));
						}
						// The entry is removed from a new dictionary, so the caller's `arguments`
						// still contain it, but it is not sent as a normal argument.
						Dictionary<string, object> remaining = new Dictionary<string, object>(arguments, ComparerFactory.Create());
						remaining.Remove(name);
						arguments = remaining;
						break;
					}
				}
			}

			// For operations that match this pattern, trailing periods are trimmed before the
			// operation is used in the body and the header.
			if (StringMatcher.Matches(operation, ResourceStrings.GetMessage(379743)))
			{
				operation = operation.TrimEnd('.');
			}

			string requestString = RequestStringBuilder.Build(operation, arguments);
			Dictionary<string, string> headers = new Dictionary<string, string>(ComparerFactory.Create());
			headers.Add(ResourceStrings.GetMessage(379729), MessageFormatter2.Format(ResourceStrings.GetMessage(390210), operation, ResourceStrings.GetMessage(390251)));
			if (!StringChecker.IsNullOrEmpty(LicenseKeyReader.Read(license)))
			{
				headers[ResourceStrings.GetMessage(390253)] = LicenseKeyReader.Read(license);
			}

			// Keeps only the most recent failure, so the exception finally thrown comes from the
			// last address that threw.
			Exception pendingException = null;
			foreach (string currentKey in urls)
			{
				// Cancellation is checked outside the try, so it ends the whole loop instead of
				// being recorded as a per-address failure.
				cancellationToken.ThrowIfCancellationRequested();
				try
				{
					try
					{
						string invoked = await RequestInvoker.InvokeAsync(license, currentKey, operation, arguments, cancellationToken).ConfigureAwait(false);
						if (!StringChecker.IsNullOrEmpty(invoked))
						{
							return invoked;
						}
					}
					catch (MissingMethodException)
					{
					}

					string posted = await PostRequestBuilder.PostAsync(currentKey, requestString, ResourceStrings.GetMessage(390406), headers, license, cancellationToken).ConfigureAwait(false);
					// An empty reply counts as no answer, and the next address is tried without
					// recording an exception.
					if (!StringChecker.IsNullOrEmpty(posted))
					{
						return posted;
					}
				}
				catch (Exception ex)
				{
					pendingException = ex;
				}
			}

			// If every address returned empty without throwing, a new exception is created
			// instead.
			throw pendingException ?? SharedSlot099.Create(ResourceStrings.GetMessage(391144));
		}

		internal static async Task<string> RunRequestAsync(QlmLicense license, string methodName, string fallbackValue, IDictionary<string, object> arguments, CancellationToken cancellationToken)
		{
			RequestState state = new RequestState();
			state.CancellationToken = cancellationToken;
			state.MethodName = methodName;
			state.License = license;
			state.Arguments = arguments;
			state.FallbackValue = fallbackValue;
			// The token passed to `Task.Run` only stops the work from starting if it is already
			// cancelled. Once running, `Execute` must observe the token itself.
			return await Task.Run(new Func<string>(state.Execute), state.CancellationToken).ConfigureAwait(false);
		}
	}

	internal sealed partial class JsonValueWriter : JsonWriterBase
	{
		private readonly QlmLicense license;

		private static readonly HashSet<string> allowedKeys;

		public JsonValueWriter()
		{
		}

		public JsonValueWriter(QlmLicense license)
		{
			this.license = license;
		}

		private static bool IsAllowedKey(string key)
		{
			// An empty key is rejected before the set lookup.
			return !StringChecker.IsNullOrEmpty(key) && allowedKeys.Contains(key);
		}

		public string SendLicenseRequest(string key, string methodName, IDictionary<string, object> arguments, int timeout)
		{
			if (license == null)
			{
				throw ExceptionFactory4.Create(ResourceStrings.GetMessage(341555));
			}
			return SendLicenseRequest(license, key, methodName, arguments, timeout);
		}

		public string SendLicenseRequest(QlmLicense license, string key, string methodName, IDictionary<string, object> arguments, int timeout)
		{
			// Blocks on the async path with no cancellation.
			return SendLicenseRequestAsync(license, key, methodName, arguments, CancellationToken.None).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Each field is added only when its source value is non-empty. The two auth fields are
		/// read only when auth settings exist on the license.
		/// </summary>
		private Dictionary<string, string> BuildRequestFields(QlmLicense license)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>(ComparerFactory.Create());
			if (!StringChecker.IsNullOrEmpty(LicenseProductReader.Read(license)))
			{
				fields[ResourceStrings.GetMessage(341625)] = LicenseProductReader.Read(license);
			}
			if (!StringChecker.IsNullOrEmpty(LicenseEditionReader.Read(license)))
			{
				fields[ResourceStrings.GetMessage(341693)] = LicenseEditionReader.Read(license);
			}
			if (AuthSettingsReader.Read(license) != null)
			{
				if (!StringChecker.IsNullOrEmpty(AuthUserReader.Read(AuthSettingsReader.Read(license))))
				{
					fields[ResourceStrings.GetMessage(341731)] = AuthUserReader.Read(AuthSettingsReader.Read(license));
				}
				if (!StringChecker.IsNullOrEmpty(AuthPasswordReader.Read(AuthSettingsReader.Read(license))))
				{
					fields[ResourceStrings.GetMessage(342425)] = AuthPasswordReader.Read(AuthSettingsReader.Read(license));
				}
			}

			DateTimeOffset now = ClockProvider.Now();
			TimeSpan offset = SingletonHolder4884.GetOffset(ref now);
			double total = DurationCalculator.GetTotal(ref offset);
			// The time-derived field is written only when the computed total is non-zero; a zero
			// total leaves the key out.
			if (total != 0d)
			{
				fields[ResourceStrings.GetMessage(342530)] = SingletonHolder4894.Format(ref total, ResourceStrings.GetMessage(337751));
			}

			if (!StringChecker.IsNullOrEmpty(LicenseKeyReader.Read(license)))
			{
				fields[ResourceStrings.GetMessage(337781)] = LicenseKeyReader.Read(license);
			}
			return fields;
		}
	}
}
