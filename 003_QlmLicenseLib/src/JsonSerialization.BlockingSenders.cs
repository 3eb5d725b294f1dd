/*
 * Sends HTTP requests synchronously and drives async calls through hand-written state machines.
 * BlockingPostSender.Send and BlockingGetSender.Fetch follow the same path: check the cancellation
 * token, create an HttpWebRequest, apply a numeric setting from the license, an optional proxy,
 * optional credentials and extra headers, then read the whole response as a string. Send also
 * encodes Body and writes it before reading the response. A WebException that carries a response
 * is replaced by a new exception whose message holds the URL, the status code and the response
 * text. SendAsyncState and GetAsyncState each await one string-producing task and hand its result
 * or exception to their builder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using QlmLicenseLib;

internal static partial class JsonSerialization
{
	internal sealed partial class BlockingPostSender
	{
		/// <summary>
		/// Returns the full response text, or an empty string when the reader yields null. The
		/// request is built from the instance fields Endpoint, Action, License, Headers and Body.
		/// </summary>
		internal string Send()
		{
			// The token is checked before any request object exists, so a cancelled call creates
			// nothing.
			if (CancelRequested.vmo(ref CancelToken))
			{
				SingletonHolder239.wtu(ref CancelToken);
			}
			HttpWebRequest req = (HttpWebRequest)bqm.oly(Endpoint);
			SingletonHolder321.xac(req, StringTable.jkz(27146));
			SingletonHolder322.xae(req, Action);
			// A positive license value is used as it stands; zero or a negative value falls back
			// to 100000. For example, 0 gives 100000 and 30000 stays 30000.
			SingletonHolder204.wrc(req, (Holder179.rmg(License) > 0) ? Holder179.rmg(License) : 100000);
			SingletonHolder324.xai(req, SingletonHolder323.xag(req));
			try
			{
				// A proxy is built only when the license flag is set and the address is not blank.
				// Null password or domain parts become empty strings.
				if (LicenseKeyReader2.npv(License) && !string.IsNullOrWhiteSpace(LicenseStateReader.npn(License)))
				{
					WebProxy obj = SingletonHolder083.whu(LicenseStateReader.npn(License), bfj.npr(License));
					bool num = !string.IsNullOrWhiteSpace(bfk.npt(License));
					if (num)
					{
						SingletonHolder325.xak(obj, bqq.omg(bfk.npt(License), bfi.npp(License) ?? string.Empty, bfg.npl(License) ?? string.Empty));
					}
					bqs.omk(req, obj);
				}
			}
			catch
			{
				// Any failure while building the proxy resets the same setting to null, so the
				// request is not left holding a half-configured proxy object.
				bqs.omk(req, null);
			}
			try
			{
				// Failures while attaching credentials are swallowed, and the request then goes
				// out without them.
				if (SingletonHolder294.wya(License) != null && !string.IsNullOrWhiteSpace(ProductInfo.vna(SingletonHolder294.wya(License))))
				{
					bqp.ome(req, bqq.omg(ProductInfo.vna(SingletonHolder294.wya(License)), PasswordCopier.vnc(SingletonHolder294.wya(License)) ?? string.Empty, DomainCopier.vne(SingletonHolder294.wya(License)) ?? string.Empty));
				}
			}
			catch
			{
			}
			if (Headers != null)
			{
				using IEnumerator<KeyValuePair<string, string>> enumerator = Headers.GetEnumerator();
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, string> current = enumerator.Current;
					// Each header is applied separately, so one rejected header is skipped without
					// stopping the others.
					try
					{
						SingletonHolder329.xas(SingletonHolder326.xam(req), SingletonHolder327.xao(ref current), SingletonHolder328.xaq(ref current));
					}
					catch
					{
					}
				}
			}
			// A null Body is sent as an empty payload. The encoding value passed here is also used
			// later to decode the response.
			byte[] array = MessageHasher.kys(AppPathProvider.lof(), Body ?? string.Empty);
			// The byte count is passed to the request before the request stream is opened. The
			// stream is then written in one call and closed.
			SingletonHolder330.xau(req, array.Length);
			using (Stream stream = SingletonHolder331.xaw(req))
			{
				DataWriter.lnp(stream, array, 0, array.Length);
				StreamCloser.lnr(stream);
			}
			string result;
			try
			{
				using HttpWebResponse response = (HttpWebResponse)bqt.omm(req);
				// A null response stream is replaced by Stream.Null, so the reader returns empty
				// content instead of failing.
				using (Stream stream2 = bqu.omo(response) ?? Stream.Null)
				{
					using StreamReader streamReader = bqv.omq(stream2, AppPathProvider.lof());
					result = ProductPropertiesReader.kyg(streamReader) ?? string.Empty;
				}
			}
			catch (WebException ex)
			{
				// Only errors that carry a server response are rewrapped. The response body is
				// read so it can appear in the message.
				if (SingletonHolder115.wkg(ex) != null)
				{
					using HttpWebResponse respObj = (HttpWebResponse)SingletonHolder115.wkg(ex);
					using (Stream stream3 = bqu.omo(respObj) ?? Stream.Null)
					{
						using StreamReader streamReader2 = bqv.omq(stream3, AppPathProvider.lof());
						string value = ProductPropertiesReader.kyg(streamReader2);
						// The echoed request body is capped at 1024 characters plus a suffix. For
						// example, a 3000-character body contributes its first 1024 characters and
						// the suffix.
						string text = ((Body ?? string.Empty).Length > 1024) ? StringJoiner.jtx((Body ?? string.Empty)[..1024], StringTable.jkz(27153)) : (Body ?? string.Empty);
						// The constructor arguments are a literal-length hint and the number of
						// holes (five). They only size the initial buffer.
						DefaultInterpolatedStringHandler message = new DefaultInterpolatedStringHandler(28, 5);
						message.AppendLiteral(StringTable.jkz(27598));
						message.AppendFormatted(Endpoint);
						message.AppendLiteral(StringTable.jkz(27635));
						message.AppendFormatted((int)SingletonHolder116.wki(respObj));
						message.AppendLiteral(StringTable.jkz(27546));
						message.AppendFormatted(SingletonHolder332.xay(respObj));
						message.AppendLiteral(StringTable.jkz(27191));
						message.AppendFormatted(value);
						message.AppendLiteral(StringTable.jkz(27614));
						message.AppendFormatted(text);
						// The new exception keeps the WebException as its inner exception.
						throw SingletonHolder333.xba(message.ToStringAndClear(), ex);
					}
				}
				// Errors without a response are rethrown unchanged, which keeps the original stack
				// trace.
				throw;
			}
			return result;
		}
	}

	/// <summary>
	/// Runs the same pipeline as BlockingPostSender.Send, but without an action value or a request
	/// body. Its fields must be set before Fetch is called.
	/// </summary>
	internal sealed class BlockingGetSender
	{
		public CancellationToken Token;

		public string Url;

		public QlmLicense License;

		public IDictionary<string, string> Headers;

		internal string Fetch()
		{
			if (CancelRequested.vmo(ref Token))
			{
				SingletonHolder239.wtu(ref Token);
			}
			HttpWebRequest req = (HttpWebRequest)bqm.oly(Url);
			SingletonHolder321.xac(req, StringTable.jkz(40228));
			SingletonHolder204.wrc(req, (Holder179.rmg(License) > 0) ? Holder179.rmg(License) : 100000);
			SingletonHolder324.xai(req, SingletonHolder323.xag(req));
			try
			{
				if (LicenseKeyReader2.npv(License) && !string.IsNullOrWhiteSpace(LicenseStateReader.npn(License)))
				{
					WebProxy obj = SingletonHolder083.whu(LicenseStateReader.npn(License), bfj.npr(License));
					bool num = !string.IsNullOrWhiteSpace(bfk.npt(License));
					if (num)
					{
						SingletonHolder325.xak(obj, bqq.omg(bfk.npt(License), bfi.npp(License) ?? string.Empty, bfg.npl(License) ?? string.Empty));
					}
					bqs.omk(req, obj);
				}
			}
			catch
			{
				bqs.omk(req, null);
			}
			try
			{
				if (SingletonHolder294.wya(License) != null && !string.IsNullOrWhiteSpace(ProductInfo.vna(SingletonHolder294.wya(License))))
				{
					bqp.ome(req, bqq.omg(ProductInfo.vna(SingletonHolder294.wya(License)), PasswordCopier.vnc(SingletonHolder294.wya(License)) ?? string.Empty, DomainCopier.vne(SingletonHolder294.wya(License)) ?? string.Empty));
				}
			}
			catch
			{
			}
			if (Headers != null)
			{
				using IEnumerator<KeyValuePair<string, string>> enumerator = Headers.GetEnumerator();
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, string> current = enumerator.Current;
					try
					{
						SingletonHolder329.xas(SingletonHolder326.xam(req), SingletonHolder327.xao(ref current), SingletonHolder328.xaq(ref current));
					}
					catch
					{
					}
				}
			}
			string result;
			try
			{
				using HttpWebResponse response = (HttpWebResponse)bqt.omm(req);
				using (Stream stream2 = bqu.omo(response) ?? Stream.Null)
				{
					using StreamReader streamReader = bqv.omq(stream2, AppPathProvider.lof());
					result = ProductPropertiesReader.kyg(streamReader) ?? string.Empty;
				}
			}
			catch (WebException ex)
			{
				if (SingletonHolder115.wkg(ex) != null)
				{
					using HttpWebResponse respObj = (HttpWebResponse)SingletonHolder115.wkg(ex);
					using (Stream stream3 = bqu.omo(respObj) ?? Stream.Null)
					{
						using StreamReader streamReader2 = bqv.omq(stream3, AppPathProvider.lof());
						string value = ProductPropertiesReader.kyg(streamReader2);
						// Four holes are filled here. Unlike the Send message, the request body is
						// not included.
						DefaultInterpolatedStringHandler message = new DefaultInterpolatedStringHandler(14, 4);
						message.AppendLiteral(StringTable.jkz(39627));
						message.AppendFormatted(Url);
						message.AppendLiteral(StringTable.jkz(39528));
						message.AppendFormatted((int)SingletonHolder116.wki(respObj));
						message.AppendLiteral(StringTable.jkz(39534));
						message.AppendFormatted(SingletonHolder332.xay(respObj));
						message.AppendLiteral(StringTable.jkz(40245));
						message.AppendFormatted(value);
						throw SingletonHolder333.xba(message.ToStringAndClear(), ex);
					}
				}
				throw;
			}
			return result;
		}
	}

	/// <summary>
	/// Awaits RequestBuilder.prw for a single string. State is -2 once the result or the exception
	/// has been handed to Builder.
	/// </summary>
	private sealed class SendAsyncState : IAsyncStateMachine
	{
		public int State;

		public AsyncTaskMethodBuilder<string> Builder;

		public QlmLicense License;

		public string Endpoint;

		public string FallbackUrl;

		public string Url;

		public IDictionary<string, object> Parameters;

		public CancellationToken Token;

		private string resolvedUrl;

		private string result;

		private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;

		void IAsyncStateMachine.MoveNext()
		{
			string value;
			try
			{
				ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter taskAwaiter;
				// Any state other than 0 means this is the first entry. A state of 0 means the
				// machine is resuming after the awaited task finished.
				if (State != 0)
				{
					// A blank Url falls back to FallbackUrl. For example, Url "  " resolves to
					// FallbackUrl.
					resolvedUrl = (string.IsNullOrWhiteSpace(Url) ? FallbackUrl : Url);
					ConfiguredTaskAwaitable<string> awaitable = SingletonHolder268.wwa(RequestBuilder.prw(License, Endpoint, resolvedUrl, Parameters, Token), false);
					taskAwaiter = SingletonHolder269.wwc(ref awaitable);
					// If the task has not finished yet, the awaiter is saved, State is set to 0,
					// and a continuation is registered that calls MoveNext again. Control then
					// returns to the caller.
					if (!SingletonHolder270.wwe(ref taskAwaiter))
					{
						State = 0;
						awaiter = taskAwaiter;
						SendAsyncState stateMachine = this;
						Builder.AwaitUnsafeOnCompleted(ref taskAwaiter, ref stateMachine);
						return;
					}
				}
				else
				{
					taskAwaiter = awaiter;
					// The stored awaiter is cleared once it has been copied, so the machine does
					// not keep the completed task.
					awaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
					State = -1;
				}
				// Getting the result rethrows any fault from the task. The catch block then routes
				// that fault into Builder.
				result = SingletonHolder271.wwg(ref taskAwaiter);
				value = result;
			}
			catch (Exception exception)
			{
				State = -2;
				// Fields that hold per-call data are cleared on both exit paths.
				resolvedUrl = null;
				Builder.SetException(exception);
				return;
			}
			State = -2;
			resolvedUrl = null;
			Builder.SetResult(value);
		}

		[DebuggerHidden]
		void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
		{
		}
	}

	private sealed class GetAsyncState : IAsyncStateMachine
	{
		public int State;

		public AsyncTaskMethodBuilder<string> Builder;

		public QlmLicense License;

		public string Url;

		public string Endpoint;

		public IDictionary<string, object> Parameters;

		public CancellationToken Token;

		private bool useFallback;

		private ApiRequestBase handler;

		private string result;

		private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;

		void IAsyncStateMachine.MoveNext()
		{
			string value;
			try
			{
				ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter taskAwaiter;
				if (State != 0)
				{
					useFallback = false;
					try
					{
						// useFallback becomes true exactly when Url is not blank.
						if (!string.IsNullOrWhiteSpace(Url))
						{
							useFallback = true;
						}
					}
					catch
					{
					}
					// A non-blank Url selects the handler from xbe; otherwise the handler comes
					// from xbc. The chosen handler then runs the request.
					handler = ((!useFallback) ? SingletonHolder334.xbc() : SingletonHolder335.xbe());
					ConfiguredTaskAwaitable<string> awaitable = SingletonHolder268.wwa(SingletonHolder336.xbg(handler, License, Url, Endpoint, Parameters, Token), false);
					taskAwaiter = SingletonHolder269.wwc(ref awaitable);
					if (!SingletonHolder270.wwe(ref taskAwaiter))
					{
						State = 0;
						awaiter = taskAwaiter;
						GetAsyncState stateMachine = this;
						Builder.AwaitUnsafeOnCompleted(ref taskAwaiter, ref stateMachine);
						return;
					}
				}
				else
				{
					taskAwaiter = awaiter;
					awaiter = default(ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter);
					State = -1;
				}
				result = SingletonHolder271.wwg(ref taskAwaiter);
				value = result;
			}
			catch (Exception exception)
			{
				State = -2;
				// The handler reference is dropped on completion, whether the call succeeded or
				// failed.
				handler = null;
				Builder.SetException(exception);
				return;
			}
			State = -2;
			handler = null;
			Builder.SetResult(value);
		}

		[DebuggerHidden]
		void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
		{
		}
	}

	private sealed partial class FetchAsyncState : IAsyncStateMachine
	{
		public int State;

		public AsyncTaskMethodBuilder<string> Builder;

		public string Url;

		public IDictionary<string, string> Headers;

		public QlmLicense License;

		public CancellationToken Token;

		/// <summary>
		/// Holds the BlockingGetSender whose fields mirror Url, Headers, License and Token above.
		/// </summary>
		private BlockingGetSender context;

		private string result;

		private ConfiguredTaskAwaitable<string>.ConfiguredTaskAwaiter awaiter;
	}
}
