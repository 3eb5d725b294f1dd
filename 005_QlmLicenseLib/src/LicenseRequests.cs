/*
 * Starts license-server operations asynchronously and builds the request text they send. Each
 * entry method copies its arguments into its own state machine, sets State to -1, starts it
 * through an AsyncTaskMethodBuilder and returns that builder's Task. ActivationRequest holds an
 * optional license and offers synchronous and asynchronous execution; its async methods give the
 * state machine the instance as Owner. BuildPayload turns a method name and a parameter dictionary
 * into one string, formatting each value according to its runtime type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QlmLicenseLib;

internal static partial class LicenseRequests
{
	private static Task<string> SendRequestAsync(string productCode, string email, string serverUrl, IDictionary<string, string> headers, QlmLicense license, CancellationToken cancellation)
	{
		// Every argument must be stored before Start, because Start runs the first step
		// synchronously on the caller's thread and that step reads these fields.
		AsyncLookupStateMachine stateMachine = new AsyncLookupStateMachine();
		stateMachine.Builder = AsyncTaskMethodBuilder<string>.Create();
		stateMachine.ProductCode = productCode;
		stateMachine.Email = email;
		stateMachine.ServerUrl = serverUrl;
		stateMachine.Headers = headers;
		stateMachine.License = license;
		stateMachine.Cancellation = cancellation;
		stateMachine.State = -1;
		// The returned Task may already be complete if the first step finished without waiting.
		stateMachine.Builder.Start<AsyncLookupStateMachine>(ref stateMachine);
		return stateMachine.Builder.Task;
	}

	private static Task<string> CreateActivationKeyAsync(string requestKey, IDictionary<string, string> headers, QlmLicense license, CancellationToken cancellation)
	{
		ActivateKeyStateMachine stateMachine = new ActivateKeyStateMachine();
		stateMachine.Builder = AsyncTaskMethodBuilder<string>.Create();
		stateMachine.RequestKey = requestKey;
		stateMachine.Headers = headers;
		stateMachine.License = license;
		stateMachine.Cancellation = cancellation;
		stateMachine.State = -1;
		stateMachine.Builder.Start<ActivateKeyStateMachine>(ref stateMachine);
		return stateMachine.Builder.Task;
	}

	/// <summary>
	/// Unlike the private helpers above, this takes object-valued headers and a default value
	/// alongside the value.
	/// </summary>
	internal static Task<string> SubmitLicenseRequestAsync(QlmLicense license, string endpoint, string defaultValue, string value, IDictionary<string, object> headers, CancellationToken token)
	{
		PostAsyncStateMachine stateMachine = new PostAsyncStateMachine();
		stateMachine.Builder = AsyncTaskMethodBuilder<string>.Create();
		stateMachine.License = license;
		stateMachine.Endpoint = endpoint;
		stateMachine.DefaultValue = defaultValue;
		stateMachine.Value = value;
		stateMachine.Headers = headers;
		stateMachine.Token = token;
		stateMachine.State = -1;
		stateMachine.Builder.Start<PostAsyncStateMachine>(ref stateMachine);
		return stateMachine.Builder.Task;
	}

	internal static Task<string> QueryGenericProvidersAsync(QlmLicense license, string productCode, string version, IDictionary<string, object> headers, CancellationToken token)
	{
		QueryProvidersStateMachine stateMachine = new QueryProvidersStateMachine();
		stateMachine.Builder = AsyncTaskMethodBuilder<string>.Create();
		stateMachine.License = license;
		stateMachine.ProductCode = productCode;
		stateMachine.Version = version;
		stateMachine.Headers = headers;
		stateMachine.Token = token;
		stateMachine.State = -1;
		stateMachine.Builder.Start<QueryProvidersStateMachine>(ref stateMachine);
		return stateMachine.Builder.Task;
	}

	/// <summary>
	/// Uses a bool builder, so the returned task yields a true/false outcome instead of response
	/// text.
	/// </summary>
	private static Task<bool> CheckLicenseAsync(string url, QlmLicense license)
	{
		CheckLicenseStateMachine stateMachine = new CheckLicenseStateMachine();
		stateMachine.Builder = AsyncTaskMethodBuilder<bool>.Create();
		stateMachine.Url = url;
		stateMachine.License = license;
		stateMachine.State = -1;
		stateMachine.Builder.Start<CheckLicenseStateMachine>(ref stateMachine);
		return stateMachine.Builder.Task;
	}

	internal sealed partial class ActivationRequest : LicenseRequests.FormatterBase
	{
		/// <summary>
		/// Stays null when the parameterless constructor is used; Execute(server, username, ...)
		/// then throws instead of calling out.
		/// </summary>
		private readonly QlmLicense license;

		public ActivationRequest()
		{
		}

		public ActivationRequest(QlmLicense license)
		{
			this.license = license;
		}

		public string Execute(string server, string username, IDictionary<string, object> options, int timeout)
		{
			if (license == null)
			{
				// The exception message comes from a resource string, so no call to gpq.zmb is
				// made without a license.
				throw SingletonHolder508.oll(ResourceStrings.kol(58362));
			}
			string result = gpq.zmb(this, license, server, username, options, timeout);
			return result;
		}

		public Task<string> ExecuteAsync(string server, string username, IDictionary<string, object> options, CancellationToken cancelToken)
		{
			ExecuteStateMachine stateMachine = new ExecuteStateMachine();
			stateMachine.Builder = AsyncTaskMethodBuilder<string>.Create();
			stateMachine.Server = server;
			stateMachine.Username = username;
			stateMachine.Options = options;
			stateMachine.CancelToken = cancelToken;
			stateMachine.Owner = this;
			stateMachine.State = -1;
			stateMachine.Builder.Start<ExecuteStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		/// <summary>
		/// This overload takes the license as an argument rather than using the field, and returns
		/// the awaiter's result directly instead of awaiting it.
		/// </summary>
		public string Execute(QlmLicense license, string productKey, string edition, IDictionary<string, object> parameters, int timeout)
		{
			TaskAwaiter<string> awaiter = ResponseDecoder.suc(gpr.zmd(this, license, productKey, edition, parameters, SingletonHolder505.olf()));
			string result = AwaiterResultReader.sue(ref awaiter);
			return result;
		}

		public Task<string> ExecuteLicensedAsync(QlmLicense license, string productKey, string edition, IDictionary<string, object> parameters, CancellationToken cancelToken)
		{
			ActivationKeyStateMachine stateMachine = new ActivationKeyStateMachine();
			stateMachine.Builder = AsyncTaskMethodBuilder<string>.Create();
			stateMachine.License = license;
			stateMachine.ProductKey = productKey;
			stateMachine.Edition = edition;
			stateMachine.Parameters = parameters;
			stateMachine.CancelToken = cancelToken;
			stateMachine.Owner = this;
			stateMachine.State = -1;
			stateMachine.Builder.Start<ActivationKeyStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		/// <summary>
		/// Appends five fixed leading segments, an opening segment carrying the encoded method
		/// name, one segment per parameter, then a closing segment with the method name again and a
		/// final trailer.
		/// </summary>
		private static string BuildPayload(string methodName, IDictionary<string, object> parameters)
		{
			StringBuilder builder = StringBuilderPool.loa();
			StringBuilderAppender.kzv(builder, ResourceStrings.kol(57872));
			StringBuilderAppender.kzv(builder, ResourceStrings.kol(58120));
			StringBuilderAppender.kzv(builder, ResourceStrings.kol(58202));
			StringBuilderAppender.kzv(builder, ResourceStrings.kol(58108));
			StringBuilderAppender.kzv(builder, ResourceStrings.kol(58062));
			bib.ows(builder, ResourceStrings.kol(58074), gps.zmf(methodName));
			// A null dictionary yields only the framing segments around the method name.
			if (parameters != null)
			{
				foreach (KeyValuePair<string, object> pair in parameters)
				{
					KeyValuePair<string, object> entry = pair;
					string key = PairKeys.zmh(ref entry);
					// A null key is replaced by an empty string so gps.zmf always receives a
					// string.
					if (key == null)
					{
						key = string.Empty;
					}
					string name = gps.zmf(key);
					object value = PairValues.zmj(ref entry);
					// Null values use a separate template that carries only the name, so no value
					// text is written.
					if (value == null)
					{
						bib.ows(builder, ResourceStrings.kol(65018), name);
						continue;
					}
					string text = value as string;
					if (text != null)
					{
						eam.uhy(builder, ResourceStrings.kol(64898), name, gps.zmf(text));
						continue;
					}
					// Dates are formatted with a resource-defined pattern and the culture from
					// CultureProvider2 before encoding, so the text does not depend on the
					// thread's culture.
					if (value is DateTime)
					{
						DateTime date = (DateTime)value;
						eam.uhy(builder, ResourceStrings.kol(64898), name, gps.zmf(DateFormatter2.mjo(ref date, ResourceStrings.kol(64915), CultureProvider2.loc())));
						continue;
					}
					// Integer arrays are tested before the general IEnumerable case and use the
					// scalar template; for {1, 2, 3} the value is "1", "2", "3" joined by the
					// kol(64917) separator.
					int[] numbers = value as int[];
					if (numbers != null)
					{
						eam.uhy(builder, ResourceStrings.kol(64898), name, gps.zmf(string.Join<int>(ResourceStrings.kol(64917), (IEnumerable<int>)numbers)));
						continue;
					}
					// Strings were handled above and are excluded here as well, since a string is
					// itself an IEnumerable of characters.
					IEnumerable sequence = value as IEnumerable;
					if (sequence != null && !(value is string))
					{
						List<string> items = SingletonHolder129.nif();
						IEnumerator itemEnumerator = SingletonHolder189.nmv(sequence);
						try
						{
							while (EnumeratorMoveNext.mud(itemEnumerator))
							{
								object item = EnumeratorCurrent.mtr(itemEnumerator);
								// Null items become empty strings, so a list like {"a", null}
								// still yields two joined entries.
								string itemText = item != null ? StringConverter.lal(item) : null;
								if (itemText == null)
								{
									itemText = string.Empty;
								}
								SingletonHolder130.nih(items, itemText);
							}
						}
						finally
						{
							// The enumerator is disposed in finally when it implements
							// IDisposable, even if converting an item throws.
							IDisposable disposable = (object)itemEnumerator as IDisposable;
							if (disposable != null)
							{
								DisposeHelper.lpw(disposable);
							}
						}
						// Other sequences use template kol(64936) rather than the scalar one, with
						// items joined by the same separator as integer arrays.
						eam.uhy(builder, ResourceStrings.kol(64936), name, gps.zmf(SingletonHolder353.nzm(ResourceStrings.kol(64917), items)));
					}
					else
					{
						// Any other value goes through StringConverter.lal and the scalar
						// template.
						eam.uhy(builder, ResourceStrings.kol(64898), name, gps.zmf(StringConverter.lal(value)));
					}
				}
			}
			bib.ows(builder, ResourceStrings.kol(65155), gps.zmf(methodName));
			StringBuilderAppender.kzv(builder, ResourceStrings.kol(65072));
			return StringConverter.lal(builder);
		}

		/// <summary>
		/// Null input is mapped to an empty string before gpv.zml, so the result is never computed
		/// from null.
		/// </summary>
		private static string Encode(string value)
		{
			string text = value;
			if (value == null)
			{
				text = string.Empty;
			}
			return gpv.zml(text);
		}
	}
}
