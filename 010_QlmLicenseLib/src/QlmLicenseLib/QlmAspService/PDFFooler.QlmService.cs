/*
 * Client proxy for a SOAP license web service. Each remote operation has three forms: a blocking
 * call, a Begin/End pair and an event-based Async call, and all three send the same ordered
 * argument array under the operation's name. Only the blocking method carries the SOAP attributes.
 * Invoke, BeginInvoke and InvokeAsync look that method up by the name string, so its action URI,
 * namespaces, header and "response" return element govern every form of the call. Event-based
 * calls build one SendOrPostCallback per operation on first use and cache it in a field; on
 * completion that callback wraps the base class's InvokeCompletedEventArgs in the operation's own
 * args and raises the matching handler field, if it has a subscriber. Every reply is read as
 * element 0 of the returned object array and cast to string.
 */
using System;
using System.CodeDom.Compiler;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Xml.Serialization.Advanced;

namespace QlmLicenseLib.QlmAspService
{
	public partial class QlmService : SoapHttpClientProtocol
	{
		/// <summary>
		/// Event-based start of RequestAuthorizationCodeForActivation with six arguments. It
		/// returns at once, and the outcome arrives later through
		/// OnRequestAuthorizationCodeForActivationCompleted. userState is passed through unchanged,
		/// which lets the completion handler and CancelAsync tell concurrent calls apart.
		/// </summary>
		public void RequestAuthorizationCodeForActivationAsync(string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, object userState)
		{
			// The completion delegate is created only on the first event-based call of this
			// operation; later calls reuse the one cached in operationCallback268.
			bool flag = this.operationCallback268 == null;
			if (flag)
			{
				this.operationCallback268 = new SendOrPostCallback(this.OnRequestAuthorizationCodeForActivationCompleted);
			}
			// The array order must match the parameter order of the method registered under this
			// name, because elements are bound to parameters by position. Swapping productID and
			// majorVersion, both ints, would silently send each value in the other's element.
			this.InvokeAsync("RequestAuthorizationCodeForActivation", new object[]
			{
				eEmail,
				mobile,
				pcid,
				productID,
				majorVersion,
				minorVersion
			}, this.operationCallback268, userState);
		}

		/// <summary>
		/// Runs when the call ends. InvokeAsync captured the caller's synchronization context, so a
		/// call started on a UI thread reports back on that thread.
		/// </summary>
		private void OnRequestAuthorizationCodeForActivationCompleted(object arg)
		{
			// With no subscriber the outcome, including any error, is dropped and nothing is
			// raised.
			bool flag = this.requestAuthCodeHandler != null;
			if (flag)
			{
				// InvokeAsync always hands this callback an InvokeCompletedEventArgs, so the cast
				// holds; its Results array, Error, Cancelled flag and UserState feed the
				// operation-specific args.
				InvokeCompletedEventArgs args = (InvokeCompletedEventArgs)arg;
				this.requestAuthCodeHandler(this, new RequestAuthorizationCodeForActivationCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
			}
		}

		/// <summary>
		/// Whatever the QlmSoapHeaderValue member holds when the call is made is serialized into
		/// the request envelope's header, so set it before calling. The document/literal wrapped
		/// style puts each argument in its own child element of a wrapper named after the
		/// operation, in the request namespace.
		/// </summary>
		[SoapHeader("QlmSoapHeaderValue")]
		[SoapDocumentMethod("http://www.license-service.example/qlmweb/RequestAuthorizationCodeForActivationEx", RequestNamespace = "http://www.license-service.example/qlmweb", ResponseNamespace = "http://www.license-service.example/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("response")]
		public string RequestAuthorizationCodeForActivationEx(string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken)
		{
			// Blocking call with eight arguments. A SOAP fault or transport failure surfaces as an
			// exception from Invoke. Otherwise element 0 of the result array is the "response"
			// element read as a string.
			return (string)this.Invoke("RequestAuthorizationCodeForActivationEx", new object[]
			{
				eEmail,
				mobile,
				pcid,
				productID,
				majorVersion,
				minorVersion,
				authProvider,
				accessToken
			})[0];
		}

		/// <summary>
		/// Starts the same eight-argument call without blocking. The returned IAsyncResult must
		/// later go to EndRequestAuthorizationCodeForActivationEx, and callback, when given, runs
		/// once the reply has arrived.
		/// </summary>
		public IAsyncResult BeginRequestAuthorizationCodeForActivationEx(string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken, AsyncCallback callback, object asyncState)
		{
			// The name string must equal the attributed method's name, because BeginInvoke takes
			// the SOAP metadata from that method and not from this one.
			return this.BeginInvoke("RequestAuthorizationCodeForActivationEx", new object[]
			{
				eEmail,
				mobile,
				pcid,
				productID,
				majorVersion,
				minorVersion,
				authProvider,
				accessToken
			}, callback, asyncState);
		}

		/// <summary>
		/// Blocks until the call begun by the Begin method has finished. Errors from that call are
		/// thrown here, not from Begin.
		/// </summary>
		public string EndRequestAuthorizationCodeForActivationEx(IAsyncResult asyncResult)
		{
			return (string)this.EndInvoke(asyncResult)[0];
		}

		/// <summary>
		/// Overload that passes a null userState.
		/// </summary>
		public void RequestAuthorizationCodeForActivationExAsync(string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken)
		{
			this.RequestAuthorizationCodeForActivationExAsync(eEmail, mobile, pcid, productID, majorVersion, minorVersion, authProvider, accessToken, null);
		}

		/// <summary>
		/// Same call as the blocking Ex method, with the outcome reported through
		/// OnRequestAuthorizationCodeForActivationExCompleted instead of a return value.
		/// </summary>
		public void RequestAuthorizationCodeForActivationExAsync(string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken, object userState)
		{
			// operationCallback269 is filled on first use only, as in the non-Ex operation above,
			// so every Ex call shares one delegate.
			bool flag = this.operationCallback269 == null;
			if (flag)
			{
				this.operationCallback269 = new SendOrPostCallback(this.OnRequestAuthorizationCodeForActivationExCompleted);
			}
			// The eight arguments go in the same order as in the blocking method; authProvider and
			// accessToken occupy positions 7 and 8.
			this.InvokeAsync("RequestAuthorizationCodeForActivationEx", new object[]
			{
				eEmail,
				mobile,
				pcid,
				productID,
				majorVersion,
				minorVersion,
				authProvider,
				accessToken
			}, this.operationCallback269, userState);
		}

		/// <summary>
		/// Completion path for the Ex operation; it raises requestAuthCodeExHandler, not the
		/// handler used by the non-Ex operation.
		/// </summary>
		private void OnRequestAuthorizationCodeForActivationExCompleted(object arg)
		{
			// Without a subscriber, a failed or cancelled Ex call leaves no trace.
			bool flag = this.requestAuthCodeExHandler != null;
			if (flag)
			{
				InvokeCompletedEventArgs args = (InvokeCompletedEventArgs)arg;
				// The typed args receive the raw Results array; element 0 holds the response
				// string, unless Error is set.
				this.requestAuthCodeExHandler(this, new RequestAuthorizationCodeForActivationExCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
			}
		}

		/// <summary>
		/// The action URI names this operation, and the return is read from an element called
		/// "response". Renaming this method would break the Begin and Async forms below, which find
		/// it by the string "ActivateKeyByAuthorizationCode".
		/// </summary>
		[SoapHeader("QlmSoapHeaderValue")]
		[SoapDocumentMethod("http://www.license-service.example/qlmweb/ActivateKeyByAuthorizationCode", RequestNamespace = "http://www.license-service.example/qlmweb", ResponseNamespace = "http://www.license-service.example/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("response")]
		public string ActivateKeyByAuthorizationCode(string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType)
		{
			// Ten arguments: eAuthCode first, then the machine, product and version values, then
			// qlmVersion, userData1, affiliateID and computerType.
			return (string)this.Invoke("ActivateKeyByAuthorizationCode", new object[]
			{
				eAuthCode,
				pcid,
				computerName,
				productID,
				majorVersion,
				minorVersion,
				qlmVersion,
				userData1,
				affiliateID,
				computerType
			})[0];
		}

		/// <summary>
		/// Non-blocking form of the ten-argument activation; pair each call with exactly one
		/// EndActivateKeyByAuthorizationCode.
		/// </summary>
		public IAsyncResult BeginActivateKeyByAuthorizationCode(string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("ActivateKeyByAuthorizationCode", new object[]
			{
				eAuthCode,
				pcid,
				computerName,
				productID,
				majorVersion,
				minorVersion,
				qlmVersion,
				userData1,
				affiliateID,
				computerType
			}, callback, asyncState);
		}

		/// <summary>
		/// Returns the response string from the finished call, or throws the error that ended it.
		/// </summary>
		public string EndActivateKeyByAuthorizationCode(IAsyncResult asyncResult)
		{
			return (string)this.EndInvoke(asyncResult)[0];
		}

		/// <summary>
		/// Overload that passes a null userState.
		/// </summary>
		public void ActivateKeyByAuthorizationCodeAsync(string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType)
		{
			this.ActivateKeyByAuthorizationCodeAsync(eAuthCode, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, null);
		}

		/// <summary>
		/// Event-based activation by authorization code; the outcome goes to
		/// activateKeyByAuthCodeHandler.
		/// </summary>
		public void ActivateKeyByAuthorizationCodeAsync(string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, object userState)
		{
			// Lazily caches the completion delegate, the same scheme every Async method in this
			// class uses.
			bool flag = this.activateKeyByAuthorizationCodeCallback == null;
			if (flag)
			{
				this.activateKeyByAuthorizationCodeCallback = new SendOrPostCallback(this.OnActivateKeyByAuthorizationCodeCompleted);
			}
			// The array must stay aligned with the ten parameters of the blocking method;
			// computerType is last.
			this.InvokeAsync("ActivateKeyByAuthorizationCode", new object[]
			{
				eAuthCode,
				pcid,
				computerName,
				productID,
				majorVersion,
				minorVersion,
				qlmVersion,
				userData1,
				affiliateID,
				computerType
			}, this.activateKeyByAuthorizationCodeCallback, userState);
		}

		/// <summary>
		/// Wraps the base class's completion data into
		/// ActivateKeyByAuthorizationCodeCompletedEventArgs.
		/// </summary>
		private void OnActivateKeyByAuthorizationCodeCompleted(object arg)
		{
			// No handler means the result is discarded.
			bool flag = this.activateKeyByAuthCodeHandler != null;
			if (flag)
			{
				InvokeCompletedEventArgs args = (InvokeCompletedEventArgs)arg;
				this.activateKeyByAuthCodeHandler(this, new ActivateKeyByAuthorizationCodeCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
			}
		}

		/// <summary>
		/// Ex variant of activation by authorization code: the same ten arguments, followed by
		/// email and appVersion.
		/// </summary>
		[SoapHeader("QlmSoapHeaderValue")]
		[SoapDocumentMethod("http://www.license-service.example/qlmweb/ActivateKeyByAuthorizationCodeEx", RequestNamespace = "http://www.license-service.example/qlmweb", ResponseNamespace = "http://www.license-service.example/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("response")]
		public string ActivateKeyByAuthorizationCodeEx(string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion)
		{
			// email and appVersion are elements 11 and 12. Inserting a new argument anywhere but
			// at the end would shift every later value into the wrong element.
			return (string)this.Invoke("ActivateKeyByAuthorizationCodeEx", new object[]
			{
				eAuthCode,
				pcid,
				computerName,
				productID,
				majorVersion,
				minorVersion,
				qlmVersion,
				userData1,
				affiliateID,
				computerType,
				email,
				appVersion
			})[0];
		}

		/// <summary>
		/// Begin form with twelve call arguments, followed by callback and asyncState, which are
		/// not sent to the service.
		/// </summary>
		public IAsyncResult BeginActivateKeyByAuthorizationCodeEx(string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("ActivateKeyByAuthorizationCodeEx", new object[]
			{
				eAuthCode,
				pcid,
				computerName,
				productID,
				majorVersion,
				minorVersion,
				qlmVersion,
				userData1,
				affiliateID,
				computerType,
				email,
				appVersion
			}, callback, asyncState);
		}

		/// <summary>
		/// Returns element 0 of the finished call's results as a string.
		/// </summary>
		public string EndActivateKeyByAuthorizationCodeEx(IAsyncResult asyncResult)
		{
			return (string)this.EndInvoke(asyncResult)[0];
		}

		public void ActivateKeyByAuthorizationCodeExAsync(string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion)
		{
			this.ActivateKeyByAuthorizationCodeExAsync(eAuthCode, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, email, appVersion, null);
		}

		/// <summary>
		/// Event-based Ex activation; its outcome goes to activateKeyByAuthCodeExHandler.
		/// </summary>
		public void ActivateKeyByAuthorizationCodeExAsync(string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, object userState)
		{
			// activateKeyByAuthorizationCodeExCallback is filled on first use only.
			bool flag = this.activateKeyByAuthorizationCodeExCallback == null;
			if (flag)
			{
				this.activateKeyByAuthorizationCodeExCallback = new SendOrPostCallback(this.OnActivateKeyByAuthorizationCodeExCompleted);
			}
			// The order matches the blocking Ex method, with email and appVersion last.
			this.InvokeAsync("ActivateKeyByAuthorizationCodeEx", new object[]
			{
				eAuthCode,
				pcid,
				computerName,
				productID,
				majorVersion,
				minorVersion,
				qlmVersion,
				userData1,
				affiliateID,
				computerType,
				email,
				appVersion
			}, this.activateKeyByAuthorizationCodeExCallback, userState);
		}

		/// <summary>
		/// Raises the Ex activation handler with typed args built from the base class's completion
		/// data.
		/// </summary>
		private void OnActivateKeyByAuthorizationCodeExCompleted(object arg)
		{
			bool flag = this.activateKeyByAuthCodeExHandler != null;
			if (flag)
			{
				InvokeCompletedEventArgs args = (InvokeCompletedEventArgs)arg;
				this.activateKeyByAuthCodeExHandler(this, new ActivateKeyByAuthorizationCodeExCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
			}
		}

		/// <summary>
		/// Ex2 variant: the Ex arguments plus incrementActivationCount as a thirteenth value.
		/// </summary>
		[SoapHeader("QlmSoapHeaderValue")]
		[SoapDocumentMethod("http://www.license-service.example/qlmweb/ActivateKeyByAuthorizationCodeEx2", RequestNamespace = "http://www.license-service.example/qlmweb", ResponseNamespace = "http://www.license-service.example/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("response")]
		public string ActivateKeyByAuthorizationCodeEx2(string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, bool incrementActivationCount)
		{
			// incrementActivationCount goes last and is serialized as an XML boolean, true or
			// false.
			return (string)this.Invoke("ActivateKeyByAuthorizationCodeEx2", new object[]
			{
				eAuthCode,
				pcid,
				computerName,
				productID,
				majorVersion,
				minorVersion,
				qlmVersion,
				userData1,
				affiliateID,
				computerType,
				email,
				appVersion,
				incrementActivationCount
			})[0];
		}

		/// <summary>
		/// Begin form of Ex2. callback and asyncState stay on the client and are not part of the
		/// SOAP request.
		/// </summary>
		public IAsyncResult BeginActivateKeyByAuthorizationCodeEx2(string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, bool incrementActivationCount, AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("ActivateKeyByAuthorizationCodeEx2", new object[]
			{
				eAuthCode,
				pcid,
				computerName,
				productID,
				majorVersion,
				minorVersion,
				qlmVersion,
				userData1,
				affiliateID,
				computerType,
				email,
				appVersion,
				incrementActivationCount
			}, callback, asyncState);
		}

		/// <summary>
		/// Throws the call's error here, if it failed; otherwise returns the response string.
		/// </summary>
		public string EndActivateKeyByAuthorizationCodeEx2(IAsyncResult asyncResult)
		{
			return (string)this.EndInvoke(asyncResult)[0];
		}

		/// <summary>
		/// Overload that passes a null userState.
		/// </summary>
		public void ActivateKeyByAuthorizationCodeEx2Async(string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, bool incrementActivationCount)
		{
			this.ActivateKeyByAuthorizationCodeEx2Async(eAuthCode, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, email, appVersion, incrementActivationCount, null);
		}

		/// <summary>
		/// Event-based Ex2 activation; the outcome goes to activateKeyByAuthCodeEx2Handler.
		/// </summary>
		public void ActivateKeyByAuthorizationCodeEx2Async(string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, bool incrementActivationCount, object userState)
		{
			bool flag = this.activateKeyByAuthorizationCodeEx2Callback == null;
			if (flag)
			{
				this.activateKeyByAuthorizationCodeEx2Callback = new SendOrPostCallback(this.OnActivateKeyByAuthorizationCodeEx2Completed);
			}
			// Thirteen values, ending with incrementActivationCount, in the same order as the
			// blocking Ex2 method.
			this.InvokeAsync("ActivateKeyByAuthorizationCodeEx2", new object[]
			{
				eAuthCode,
				pcid,
				computerName,
				productID,
				majorVersion,
				minorVersion,
				qlmVersion,
				userData1,
				affiliateID,
				computerType,
				email,
				appVersion,
				incrementActivationCount
			}, this.activateKeyByAuthorizationCodeEx2Callback, userState);
		}

		/// <summary>
		/// Completion path for Ex2. It does nothing when activateKeyByAuthCodeEx2Handler has no
		/// subscriber.
		/// </summary>
		private void OnActivateKeyByAuthorizationCodeEx2Completed(object arg)
		{
			bool flag = this.activateKeyByAuthCodeEx2Handler != null;
			if (flag)
			{
				InvokeCompletedEventArgs args = (InvokeCompletedEventArgs)arg;
				this.activateKeyByAuthCodeEx2Handler(this, new ActivateKeyByAuthorizationCodeEx2CompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
			}
		}

		/// <summary>
		/// Activation that identifies the user by username and ePwd instead of an authorization
		/// code. Unlike Ex2 it has no email argument.
		/// </summary>
		[SoapHeader("QlmSoapHeaderValue")]
		[SoapDocumentMethod("http://www.license-service.example/qlmweb/ActivateKeyByBasicAuthentication", RequestNamespace = "http://www.license-service.example/qlmweb", ResponseNamespace = "http://www.license-service.example/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("response")]
		public string ActivateKeyByBasicAuthentication(string username, string ePwd, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string appVersion, bool incrementActivationCount)
		{
			// username and ePwd are elements 1 and 2, and appVersion comes directly before
			// incrementActivationCount at the end.
			return (string)this.Invoke("ActivateKeyByBasicAuthentication", new object[]
			{
				username,
				ePwd,
				pcid,
				computerName,
				productID,
				majorVersion,
				minorVersion,
				qlmVersion,
				userData1,
				affiliateID,
				computerType,
				appVersion,
				incrementActivationCount
			})[0];
		}

		/// <summary>
		/// Begin form of the thirteen-argument basic-authentication activation.
		/// </summary>
		public IAsyncResult BeginActivateKeyByBasicAuthentication(string username, string ePwd, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string appVersion, bool incrementActivationCount, AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("ActivateKeyByBasicAuthentication", new object[]
			{
				username,
				ePwd,
				pcid,
				computerName,
				productID,
				majorVersion,
				minorVersion,
				qlmVersion,
				userData1,
				affiliateID,
				computerType,
				appVersion,
				incrementActivationCount
			}, callback, asyncState);
		}

		/// <summary>
		/// Blocks until the Begin call finishes, then returns its response string.
		/// </summary>
		public string EndActivateKeyByBasicAuthentication(IAsyncResult asyncResult)
		{
			return (string)this.EndInvoke(asyncResult)[0];
		}

		/// <summary>
		/// Overload that passes a null userState.
		/// </summary>
		public void ActivateKeyByBasicAuthenticationAsync(string username, string ePwd, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string appVersion, bool incrementActivationCount)
		{
			this.ActivateKeyByBasicAuthenticationAsync(username, ePwd, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, appVersion, incrementActivationCount, null);
		}

		/// <summary>
		/// Event-based basic-authentication activation; the outcome goes to
		/// activateKeyByBasicAuthHandler.
		/// </summary>
		public void ActivateKeyByBasicAuthenticationAsync(string username, string ePwd, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string appVersion, bool incrementActivationCount, object userState)
		{
			// activateKeyByBasicAuthenticationCallback is created once and reused after that.
			bool flag = this.activateKeyByBasicAuthenticationCallback == null;
			if (flag)
			{
				this.activateKeyByBasicAuthenticationCallback = new SendOrPostCallback(this.OnActivateKeyByBasicAuthenticationCompleted);
			}
			// The order matches the blocking method; changing it would bind values to the wrong
			// parameters.
			this.InvokeAsync("ActivateKeyByBasicAuthentication", new object[]
			{
				username,
				ePwd,
				pcid,
				computerName,
				productID,
				majorVersion,
				minorVersion,
				qlmVersion,
				userData1,
				affiliateID,
				computerType,
				appVersion,
				incrementActivationCount
			}, this.activateKeyByBasicAuthenticationCallback, userState);
		}

		/// <summary>
		/// Wraps the completion data into ActivateKeyByBasicAuthenticationCompletedEventArgs and
		/// raises the handler, if one is subscribed.
		/// </summary>
		private void OnActivateKeyByBasicAuthenticationCompleted(object arg)
		{
			bool flag = this.activateKeyByBasicAuthHandler != null;
			if (flag)
			{
				InvokeCompletedEventArgs args = (InvokeCompletedEventArgs)arg;
				this.activateKeyByBasicAuthHandler(this, new ActivateKeyByBasicAuthenticationCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
			}
		}

		/// <summary>
		/// Two-argument operation that sends username and ePwd, with no product or machine data.
		/// </summary>
		[SoapHeader("QlmSoapHeaderValue")]
		[SoapDocumentMethod("http://www.license-service.example/qlmweb/AuthenticateUser", RequestNamespace = "http://www.license-service.example/qlmweb", ResponseNamespace = "http://www.license-service.example/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("response")]
		public string AuthenticateUser(string username, string ePwd)
		{
			// Returns the service's response element as a string.
			return (string)this.Invoke("AuthenticateUser", new object[]
			{
				username,
				ePwd
			})[0];
		}

		/// <summary>
		/// Begin form of AuthenticateUser; pair it with EndAuthenticateUser.
		/// </summary>
		public IAsyncResult BeginAuthenticateUser(string username, string ePwd, AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("AuthenticateUser", new object[]
			{
				username,
				ePwd
			}, callback, asyncState);
		}

		/// <summary>
		/// Returns the response string, or throws the call's error.
		/// </summary>
		public string EndAuthenticateUser(IAsyncResult asyncResult)
		{
			return (string)this.EndInvoke(asyncResult)[0];
		}

		/// <summary>
		/// Overload that passes a null userState.
		/// </summary>
		public void AuthenticateUserAsync(string username, string ePwd)
		{
			this.AuthenticateUserAsync(username, ePwd, null);
		}

		/// <summary>
		/// Event-based AuthenticateUser; the outcome goes to authenticateUserCompleted.
		/// </summary>
		public void AuthenticateUserAsync(string username, string ePwd, object userState)
		{
			bool flag = this.authenticateUserCallback == null;
			if (flag)
			{
				this.authenticateUserCallback = new SendOrPostCallback(this.OnAuthenticateUserCompleted);
			}
			// username then ePwd, matching the blocking method's parameter order.
			this.InvokeAsync("AuthenticateUser", new object[]
			{
				username,
				ePwd
			}, this.authenticateUserCallback, userState);
		}

		/// <summary>
		/// Raises authenticateUserCompleted only if it has a subscriber.
		/// </summary>
		private void OnAuthenticateUserCompleted(object arg)
		{
			bool flag = this.authenticateUserCompleted != null;
			if (flag)
			{
				InvokeCompletedEventArgs args = (InvokeCompletedEventArgs)arg;
				this.authenticateUserCompleted(this, new AuthenticateUserCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
			}
		}

		/// <summary>
		/// Single-argument query that sends only eActivationKey.
		/// </summary>
		[SoapHeader("QlmSoapHeaderValue")]
		[SoapDocumentMethod("http://www.license-service.example/qlmweb/IsLicenseKeyValid", RequestNamespace = "http://www.license-service.example/qlmweb", ResponseNamespace = "http://www.license-service.example/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("response")]
		public string IsLicenseKeyValid(string eActivationKey)
		{
			// The response is read as a string; this client does not turn it into a bool.
			return (string)this.Invoke("IsLicenseKeyValid", new object[]
			{
				eActivationKey
			})[0];
		}

		/// <summary>
		/// Begin form of IsLicenseKeyValid.
		/// </summary>
		public IAsyncResult BeginIsLicenseKeyValid(string eActivationKey, AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("IsLicenseKeyValid", new object[]
			{
				eActivationKey
			}, callback, asyncState);
		}

		/// <summary>
		/// Returns the response string from the finished call.
		/// </summary>
		public string EndIsLicenseKeyValid(IAsyncResult asyncResult)
		{
			return (string)this.EndInvoke(asyncResult)[0];
		}

		/// <summary>
		/// Overload that passes a null userState.
		/// </summary>
		public void IsLicenseKeyValidAsync(string eActivationKey)
		{
			this.IsLicenseKeyValidAsync(eActivationKey, null);
		}

		/// <summary>
		/// Event-based key validity check; the outcome goes to isLicenseKeyValidCompleted.
		/// </summary>
		public void IsLicenseKeyValidAsync(string eActivationKey, object userState)
		{
			bool flag = this.isLicenseKeyValidCallback == null;
			if (flag)
			{
				this.isLicenseKeyValidCallback = new SendOrPostCallback(this.OnIsLicenseKeyValidCompleted);
			}
			// The one-element array carries eActivationKey.
			this.InvokeAsync("IsLicenseKeyValid", new object[]
			{
				eActivationKey
			}, this.isLicenseKeyValidCallback, userState);
		}

		/// <summary>
		/// Builds IsLicenseKeyValidCompletedEventArgs and raises the handler if it is set.
		/// </summary>
		private void OnIsLicenseKeyValidCompleted(object arg)
		{
			bool flag = this.isLicenseKeyValidCompleted != null;
			if (flag)
			{
				InvokeCompletedEventArgs args = (InvokeCompletedEventArgs)arg;
				this.isLicenseKeyValidCompleted(this, new IsLicenseKeyValidCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
			}
		}

		/// <summary>
		/// Sends the key together with computerID.
		/// </summary>
		[SoapHeader("QlmSoapHeaderValue")]
		[SoapDocumentMethod("http://www.license-service.example/qlmweb/IsLicenseKeyActivated", RequestNamespace = "http://www.license-service.example/qlmweb", ResponseNamespace = "http://www.license-service.example/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("response")]
		public string IsLicenseKeyActivated(string eActivationKey, string computerID)
		{
			// Element order is eActivationKey, then computerID; both are strings, so swapping them
			// would not fail until the service replies.
			return (string)this.Invoke("IsLicenseKeyActivated", new object[]
			{
				eActivationKey,
				computerID
			})[0];
		}

		/// <summary>
		/// Begin form of IsLicenseKeyActivated.
		/// </summary>
		public IAsyncResult BeginIsLicenseKeyActivated(string eActivationKey, string computerID, AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("IsLicenseKeyActivated", new object[]
			{
				eActivationKey,
				computerID
			}, callback, asyncState);
		}

		/// <summary>
		/// Returns the response string, or throws the call's error.
		/// </summary>
		public string EndIsLicenseKeyActivated(IAsyncResult asyncResult)
		{
			return (string)this.EndInvoke(asyncResult)[0];
		}

		/// <summary>
		/// Overload that passes a null userState.
		/// </summary>
		public void IsLicenseKeyActivatedAsync(string eActivationKey, string computerID)
		{
			this.IsLicenseKeyActivatedAsync(eActivationKey, computerID, null);
		}

		/// <summary>
		/// Event-based activation check; the outcome goes to isLicenseKeyActivatedCompleted.
		/// </summary>
		public void IsLicenseKeyActivatedAsync(string eActivationKey, string computerID, object userState)
		{
			bool flag = this.isLicenseKeyActivatedCallback == null;
			if (flag)
			{
				this.isLicenseKeyActivatedCallback = new SendOrPostCallback(this.OnIsLicenseKeyActivatedCompleted);
			}
			// The same two values, in the same order, as the blocking form.
			this.InvokeAsync("IsLicenseKeyActivated", new object[]
			{
				eActivationKey,
				computerID
			}, this.isLicenseKeyActivatedCallback, userState);
		}

		/// <summary>
		/// Raises isLicenseKeyActivatedCompleted if it has a subscriber.
		/// </summary>
		private void OnIsLicenseKeyActivatedCompleted(object arg)
		{
			bool flag = this.isLicenseKeyActivatedCompleted != null;
			if (flag)
			{
				InvokeCompletedEventArgs args = (InvokeCompletedEventArgs)arg;
				this.isLicenseKeyActivatedCompleted(this, new IsLicenseKeyActivatedCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
			}
		}

		/// <summary>
		/// Sends the key alone; the reply comes back as a string, not as a number.
		/// </summary>
		[SoapHeader("QlmSoapHeaderValue")]
		[SoapDocumentMethod("http://www.license-service.example/qlmweb/GetRemainingActivations", RequestNamespace = "http://www.license-service.example/qlmweb", ResponseNamespace = "http://www.license-service.example/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("response")]
		public string GetRemainingActivations(string eActivationKey)
		{
			// Element 0 of the results is the "response" text.
			return (string)this.Invoke("GetRemainingActivations", new object[]
			{
				eActivationKey
			})[0];
		}

		/// <summary>
		/// Begin form of GetRemainingActivations.
		/// </summary>
		public IAsyncResult BeginGetRemainingActivations(string eActivationKey, AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("GetRemainingActivations", new object[]
			{
				eActivationKey
			}, callback, asyncState);
		}

		/// <summary>
		/// Returns the response string from the finished call.
		/// </summary>
		public string EndGetRemainingActivations(IAsyncResult asyncResult)
		{
			return (string)this.EndInvoke(asyncResult)[0];
		}

		/// <summary>
		/// Overload that passes a null userState.
		/// </summary>
		public void GetRemainingActivationsAsync(string eActivationKey)
		{
			this.GetRemainingActivationsAsync(eActivationKey, null);
		}

		/// <summary>
		/// Event-based form; the outcome goes to getRemainingActivationsCompleted.
		/// </summary>
		public void GetRemainingActivationsAsync(string eActivationKey, object userState)
		{
			bool flag = this.getRemainingActivationsCallback == null;
			if (flag)
			{
				this.getRemainingActivationsCallback = new SendOrPostCallback(this.OnGetRemainingActivationsCompleted);
			}
			// The single element is eActivationKey.
			this.InvokeAsync("GetRemainingActivations", new object[]
			{
				eActivationKey
			}, this.getRemainingActivationsCallback, userState);
		}

		/// <summary>
		/// Raises getRemainingActivationsCompleted with typed args, if it is set.
		/// </summary>
		private void OnGetRemainingActivationsCompleted(object arg)
		{
			bool flag = this.getRemainingActivationsCompleted != null;
			if (flag)
			{
				InvokeCompletedEventArgs args = (InvokeCompletedEventArgs)arg;
				this.getRemainingActivationsCompleted(this, new GetRemainingActivationsCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
			}
		}

		/// <summary>
		/// Sends the key alone and returns the reply as a string.
		/// </summary>
		[SoapHeader("QlmSoapHeaderValue")]
		[SoapDocumentMethod("http://www.license-service.example/qlmweb/GetOrderStatus", RequestNamespace = "http://www.license-service.example/qlmweb", ResponseNamespace = "http://www.license-service.example/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("response")]
		public string GetOrderStatus(string eActivationKey)
		{
			// Element 0 of the results holds the response.
			return (string)this.Invoke("GetOrderStatus", new object[]
			{
				eActivationKey
			})[0];
		}

		/// <summary>
		/// Begin form of GetOrderStatus.
		/// </summary>
		public IAsyncResult BeginGetOrderStatus(string eActivationKey, AsyncCallback callback, object asyncState)
		{
			return this.BeginInvoke("GetOrderStatus", new object[]
			{
				eActivationKey
			}, callback, asyncState);
		}

		/// <summary>
		/// Returns the response string, or throws the call's error.
		/// </summary>
		public string EndGetOrderStatus(IAsyncResult asyncResult)
		{
			return (string)this.EndInvoke(asyncResult)[0];
		}

		/// <summary>
		/// Overload that passes a null userState.
		/// </summary>
		public void GetOrderStatusAsync(string eActivationKey)
		{
			this.GetOrderStatusAsync(eActivationKey, null);
		}

		/// <summary>
		/// Event-based form; the outcome goes to getOrderStatusCompleted.
		/// </summary>
		public void GetOrderStatusAsync(string eActivationKey, object userState)
		{
			bool flag = this.getOrderStatusCallback == null;
			if (flag)
			{
				this.getOrderStatusCallback = new SendOrPostCallback(this.OnGetOrderStatusCompleted);
			}
			// The single element is eActivationKey.
			this.InvokeAsync("GetOrderStatus", new object[]
			{
				eActivationKey
			}, this.getOrderStatusCallback, userState);
		}

		/// <summary>
		/// Raises getOrderStatusCompleted only when it has a subscriber.
		/// </summary>
		private void OnGetOrderStatusCompleted(object arg)
		{
			bool flag = this.getOrderStatusCompleted != null;
			if (flag)
			{
				InvokeCompletedEventArgs args = (InvokeCompletedEventArgs)arg;
				this.getOrderStatusCompleted(this, new GetOrderStatusCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
			}
		}

		/// <summary>
		/// Cancels a pending event-based call by the userState it was started with; the completion
		/// callback then reports Cancelled.
		/// </summary>
		public new void CancelAsync(object userState)
		{
			// Forwards to the base class unchanged; "new" only hides the base method and adds no
			// behaviour.
			base.CancelAsync(userState);
		}
	}
}
