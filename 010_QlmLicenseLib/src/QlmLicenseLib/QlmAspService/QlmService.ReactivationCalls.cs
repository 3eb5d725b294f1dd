/*
 * Client-side SOAP calls for activating and reactivating license keys, each remote operation
 * offered in three styles that share one wire format. The plain method blocks on Invoke and casts
 * the first returned value to string. The Begin/End pair follows the IAsyncResult pattern, so
 * failures surface when End is called. The ...Async overloads start InvokeAsync, which later
 * routes the result through a private On...Completed handler that raises that operation's
 * completed event. Every request carries the QlmSoapHeaderValue member as a SOAP header, and
 * arguments travel as a positional object array. The delegate handed to InvokeAsync is kept in a
 * per-operation field that is created on first asynchronous use and then reused.
 */
using QlmLicenseLib;
using QlmLicenseLib.QlmAspService;
using System;
using System.Text;
using System.Threading;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace QlmLicenseLib.QlmAspService
{
    public partial class QlmService : SoapHttpClientProtocol
    {
        /// <summary>
        /// Receives the completion for the ActivateKeyForUserEx operation. It is the target of a
        /// SendOrPostCallback, so its argument arrives typed as object even though InvokeAsync
        /// always supplies InvokeCompletedEventArgs.
        /// </summary>
        private void OnActivateKeyForUserExCompleted(object arg)
        {
            // The event may have no subscribers. In that case the result is dropped without error,
            // and a failed call also goes unreported because nothing reads Error.
            if (activateKeyForUserExCompleted != null)
            {
                // The cast is needed because SendOrPostCallback only passes object. Passing any
                // other type here would throw InvalidCastException.
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                // Results, Error, Cancelled and UserState are copied into the operation-specific
                // event args, so the handler sees the same user state it passed in and can tell a
                // fault or a cancellation from a normal reply.
                activateKeyForUserExCompleted(this, new ActivateKeyForUserExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// The SoapHeader attribute makes the client serialize the QlmSoapHeaderValue member into
        /// the request header at call time, so that member must be set before calling. The
        /// document/literal wrapped style sends each parameter as a child element of one wrapper
        /// element, and the reply is read from an element named "response".
        /// </summary>
        [SoapHeader("QlmSoapHeaderValue")]
        [SoapDocumentMethod("http://www.interactive-studios.net/qlmweb/ActivateKeyForUserEx2", RequestNamespace = "http://www.interactive-studios.net/qlmweb", ResponseNamespace = "http://www.interactive-studios.net/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("response")]
        public string ActivateKeyForUserEx2(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent)
        {
            // Invoke finds the proxy method by the name looked up through StringResources and
            // serializes the array against that method's parameter list by position, so the array
            // order must match the signature. Here twelve values are sent, from eActivationKey to
            // privacyConsent. Element 0 of the returned array is the return value, and a null
            // reply passes through the string cast as null. Server faults are thrown from this
            // call as exceptions.
            return (string)Invoke(StringResources.GetString(155545), new object[] { eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent })[0];
        }

        /// <summary>
        /// Starts the same twelve-argument request without blocking and returns the handle that
        /// must later be given to EndActivateKeyForUserEx2. The callback and asyncState are passed
        /// through unchanged to the IAsyncResult machinery.
        /// </summary>
        public IAsyncResult BeginActivateKeyForUserEx2(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, AsyncCallback callback, object asyncState)
        {
            return BeginInvoke(StringResources.GetString(155535), new object[] { eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent }, callback, asyncState);
        }

        /// <summary>
        /// Completes a call started by BeginActivateKeyForUserEx2. It blocks if the reply has not
        /// yet arrived, and it rethrows any transport or SOAP fault that the request hit.
        /// </summary>
        public string EndActivateKeyForUserEx2(IAsyncResult asyncResult)
        {
            // As in the synchronous form, element 0 of the result array holds the operation's
            // single return value.
            return (string)EndInvoke(asyncResult)[0];
        }

        /// <summary>
        /// Convenience overload that passes a null user state. The caller then has no object of its
        /// own to match in the completed event or to pass to cancellation.
        /// </summary>
        public void ActivateKeyForUserEx2Async(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent)
        {
            ActivateKeyForUserEx2Async(eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent, null);
        }

        /// <summary>
        /// Event-based form. Instead of returning the reply, it raises the ActivateKeyForUserEx2
        /// completed event through OnActivateKeyForUserEx2Completed once the call finishes.
        /// </summary>
        public void ActivateKeyForUserEx2Async(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, object userState)
        {
            // The delegate is built on the first asynchronous call and cached in the field, so
            // later calls reuse one instance rather than allocating a new one each time.
            if (activateKeyForUserEx2Callback == null)
            {
                activateKeyForUserEx2Callback = new SendOrPostCallback(OnActivateKeyForUserEx2Completed);
            }
            // InvokeAsync sends the same positional arguments as the synchronous call. It posts
            // the completion through the synchronization context that was current when the call
            // started, so a UI caller's handler runs back on its own thread. userState comes back
            // unchanged in the event args.
            InvokeAsync(StringResources.GetString(155573), new object[] { eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent }, activateKeyForUserEx2Callback, userState);
        }

        /// <summary>
        /// Same shape as the other completion handlers: it casts the argument to
        /// InvokeCompletedEventArgs and raises the ActivateKeyForUserEx2 event only if someone is
        /// subscribed.
        /// </summary>
        private void OnActivateKeyForUserEx2Completed(object arg)
        {
            if (activateKeyForUserEx2Completed != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                // Error and Cancelled are forwarded rather than thrown, because a fault in the
                // asynchronous path reaches the caller only through these event args.
                activateKeyForUserEx2Completed(this, new ActivateKeyForUserEx2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Same request shape as ActivateKeyForUserEx2, with clientVersion appended as a thirteenth
        /// wrapped parameter, so the server sees a distinct operation with one more element.
        /// </summary>
        [SoapHeader("QlmSoapHeaderValue")]
        [SoapDocumentMethod("http://www.interactive-studios.net/qlmweb/ActivateKeyForUserEx3", RequestNamespace = "http://www.interactive-studios.net/qlmweb", ResponseNamespace = "http://www.interactive-studios.net/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("response")]
        public string ActivateKeyForUserEx3(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion)
        {
            // Thirteen positional values go out, and clientVersion must stay last to match the
            // signature that Invoke reflects over. Element 0 of the reply is cast to string.
            return (string)Invoke(StringResources.GetString(155483), new object[] { eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent, clientVersion })[0];
        }

        /// <summary>
        /// Begin half of the thirteen-argument call. The returned IAsyncResult is the only handle
        /// that EndActivateKeyForUserEx3 accepts for this request.
        /// </summary>
        public IAsyncResult BeginActivateKeyForUserEx3(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, AsyncCallback callback, object asyncState)
        {
            return BeginInvoke(StringResources.GetString(155457), new object[] { eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent, clientVersion }, callback, asyncState);
        }

        /// <summary>
        /// Waits for the reply if needed, rethrows any fault, and returns element 0 as the response
        /// string.
        /// </summary>
        public string EndActivateKeyForUserEx3(IAsyncResult asyncResult)
        {
            return (string)EndInvoke(asyncResult)[0];
        }

        /// <summary>
        /// Forwards with a null user state to the overload that does the actual work.
        /// </summary>
        public void ActivateKeyForUserEx3Async(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion)
        {
            ActivateKeyForUserEx3Async(eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent, clientVersion, null);
        }

        /// <summary>
        /// Event-based Ex3 call. Its completion is delivered by OnActivateKeyForUserEx3Completed
        /// through the Ex3 completed event.
        /// </summary>
        public void ActivateKeyForUserEx3Async(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, object userState)
        {
            // The cached delegate is created once and reused by every later Ex3 asynchronous call
            // on this client instance.
            if (activateKeyForUserEx3Callback == null)
            {
                activateKeyForUserEx3Callback = new SendOrPostCallback(OnActivateKeyForUserEx3Completed);
            }
            // The argument order here must match the synchronous Ex3 signature, because
            // InvokeAsync serializes by position exactly as Invoke does.
            InvokeAsync(StringResources.GetString(155511), new object[] { eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent, clientVersion }, activateKeyForUserEx3Callback, userState);
        }

        /// <summary>
        /// Raises the Ex3 completed event when one is subscribed. Otherwise the result, including
        /// any error, is discarded.
        /// </summary>
        private void OnActivateKeyForUserEx3Completed(object arg)
        {
            if (activateKeyForUserEx3Completed != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                activateKeyForUserEx3Completed(this, new ActivateKeyForUserEx3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Adds incrementActivationCount after clientVersion, making fourteen wrapped parameters.
        /// The bool is serialized as an XML boolean element like the other value-type arguments.
        /// </summary>
        [SoapHeader("QlmSoapHeaderValue")]
        [SoapDocumentMethod("http://www.interactive-studios.net/qlmweb/ActivateKeyForUserEx4", RequestNamespace = "http://www.interactive-studios.net/qlmweb", ResponseNamespace = "http://www.interactive-studios.net/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("response")]
        public string ActivateKeyForUserEx4(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount)
        {
            // For example, a call with incrementActivationCount set to false sends that value as
            // element 13 (zero-based), right after clientVersion. Reordering the array would
            // misalign the serialized parameters.
            return (string)Invoke(StringResources.GetString(155421), new object[] { eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent, clientVersion, incrementActivationCount })[0];
        }

        /// <summary>
        /// Begin half of the fourteen-argument Ex4 request. callback and asyncState are passed
        /// through untouched.
        /// </summary>
        public IAsyncResult BeginActivateKeyForUserEx4(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, AsyncCallback callback, object asyncState)
        {
            return BeginInvoke(StringResources.GetString(155345), new object[] { eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent, clientVersion, incrementActivationCount }, callback, asyncState);
        }

        /// <summary>
        /// Must receive the IAsyncResult returned by BeginActivateKeyForUserEx4. It blocks until
        /// the reply arrives and rethrows faults from the request.
        /// </summary>
        public string EndActivateKeyForUserEx4(IAsyncResult asyncResult)
        {
            return (string)EndInvoke(asyncResult)[0];
        }

        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void ActivateKeyForUserEx4Async(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount)
        {
            ActivateKeyForUserEx4Async(eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent, clientVersion, incrementActivationCount, null);
        }

        /// <summary>
        /// Event-based Ex4 call. The completed event is raised through
        /// OnActivateKeyForUserEx4Completed.
        /// </summary>
        public void ActivateKeyForUserEx4Async(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, object userState)
        {
            // Lazily caches the completion delegate in its own field, separate from the fields
            // used by the Ex2, Ex3 and Ex5 operations.
            if (activateKeyForUserEx4Callback == null)
            {
                activateKeyForUserEx4Callback = new SendOrPostCallback(OnActivateKeyForUserEx4Completed);
            }
            // Same fourteen positional values as the synchronous form, with the completion
            // delegate and userState handed to InvokeAsync.
            InvokeAsync(StringResources.GetString(155378), new object[] { eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent, clientVersion, incrementActivationCount }, activateKeyForUserEx4Callback, userState);
        }

        /// <summary>
        /// Converts the generic completion into Ex4 event args and raises the event only when a
        /// handler is attached.
        /// </summary>
        private void OnActivateKeyForUserEx4Completed(object arg)
        {
            if (activateKeyForUserEx4Completed != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                activateKeyForUserEx4Completed(this, new ActivateKeyForUserEx4CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Extends Ex4 with enforceProductProperties, a string placed fifteenth. It is the largest
        /// argument list in this group.
        /// </summary>
        [SoapHeader("QlmSoapHeaderValue")]
        [SoapDocumentMethod("http://www.interactive-studios.net/qlmweb/ActivateKeyForUserEx5", RequestNamespace = "http://www.interactive-studios.net/qlmweb", ResponseNamespace = "http://www.interactive-studios.net/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("response")]
        public string ActivateKeyForUserEx5(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, string enforceProductProperties)
        {
            // Fifteen values are sent. A null string argument is passed through to the XML
            // serializer as null, and the string cast on element 0 of the reply behaves as in the
            // other variants.
            return (string)Invoke(StringResources.GetString(155288), new object[] { eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent, clientVersion, incrementActivationCount, enforceProductProperties })[0];
        }

        /// <summary>
        /// Begin half of the Ex5 request. Finish it with EndActivateKeyForUserEx5 using the same
        /// handle.
        /// </summary>
        public IAsyncResult BeginActivateKeyForUserEx5(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, string enforceProductProperties, AsyncCallback callback, object asyncState)
        {
            return BeginInvoke(StringResources.GetString(155228), new object[] { eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent, clientVersion, incrementActivationCount, enforceProductProperties }, callback, asyncState);
        }

        /// <summary>
        /// Returns the Ex5 response string and rethrows any fault raised while the request was in
        /// flight.
        /// </summary>
        public string EndActivateKeyForUserEx5(IAsyncResult asyncResult)
        {
            return (string)EndInvoke(asyncResult)[0];
        }

        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void ActivateKeyForUserEx5Async(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, string enforceProductProperties)
        {
            ActivateKeyForUserEx5Async(eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent, clientVersion, incrementActivationCount, enforceProductProperties, null);
        }

        /// <summary>
        /// Event-based Ex5 call. Its completion goes through OnActivateKeyForUserEx5Completed.
        /// </summary>
        public void ActivateKeyForUserEx5Async(string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, string enforceProductProperties, object userState)
        {
            // The callback field is filled on first use, so repeated Ex5 calls share one delegate
            // instance.
            if (activateKeyForUserEx5Callback == null)
            {
                activateKeyForUserEx5Callback = new SendOrPostCallback(OnActivateKeyForUserEx5Completed);
            }
            // Sends the same fifteen positional values as the synchronous Ex5 call.
            InvokeAsync(StringResources.GetString(155261), new object[] { eActivationKey, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, privacyConsent, clientVersion, incrementActivationCount, enforceProductProperties }, activateKeyForUserEx5Callback, userState);
        }

        /// <summary>
        /// Raises the Ex5 completed event with the forwarded Results, Error, Cancelled and
        /// UserState, or does nothing if no handler is attached.
        /// </summary>
        private void OnActivateKeyForUserEx5Completed(object arg)
        {
            if (activateKeyForUserEx5Completed != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                activateKeyForUserEx5Completed(this, new ActivateKeyForUserEx5CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Takes a single QlmArguments object in place of a long flat parameter list. The XML
        /// serializer writes its public members as a nested element beside eActivationKey.
        /// </summary>
        [SoapHeader("QlmSoapHeaderValue")]
        [SoapDocumentMethod("http://www.interactive-studios.net/qlmweb/ActivateLicenseKeyFromArgs", RequestNamespace = "http://www.interactive-studios.net/qlmweb", ResponseNamespace = "http://www.interactive-studios.net/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("response")]
        public string ActivateLicenseKeyFromArgs(string eActivationKey, QlmArguments qlmArguments)
        {
            // Only two values are sent. The shape of qlmArguments on the wire depends entirely on
            // how the QlmArguments type serializes.
            return (string)Invoke(StringResources.GetString(155235), new object[] { eActivationKey, qlmArguments })[0];
        }

        /// <summary>
        /// Begin half of the two-argument call. Pair it with EndActivateLicenseKeyFromArgs.
        /// </summary>
        public IAsyncResult BeginActivateLicenseKeyFromArgs(string eActivationKey, QlmArguments qlmArguments, AsyncCallback callback, object asyncState)
        {
            return BeginInvoke(StringResources.GetString(155192), new object[] { eActivationKey, qlmArguments }, callback, asyncState);
        }

        /// <summary>
        /// Waits for the reply if needed, rethrows any fault, and returns element 0 as a string.
        /// </summary>
        public string EndActivateLicenseKeyFromArgs(IAsyncResult asyncResult)
        {
            return (string)EndInvoke(asyncResult)[0];
        }

        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void ActivateLicenseKeyFromArgsAsync(string eActivationKey, QlmArguments qlmArguments)
        {
            ActivateLicenseKeyFromArgsAsync(eActivationKey, qlmArguments, null);
        }

        /// <summary>
        /// Event-based form of the arguments-object activation. Its completion goes through
        /// OnActivateLicenseKeyFromArgsCompleted.
        /// </summary>
        public void ActivateLicenseKeyFromArgsAsync(string eActivationKey, QlmArguments qlmArguments, object userState)
        {
            // Creates and caches the completion delegate on the first asynchronous call.
            if (activateLicenseKeyFromArgsCallback == null)
            {
                activateLicenseKeyFromArgsCallback = new SendOrPostCallback(OnActivateLicenseKeyFromArgsCompleted);
            }
            InvokeAsync(StringResources.GetString(155171), new object[] { eActivationKey, qlmArguments }, activateLicenseKeyFromArgsCallback, userState);
        }

        /// <summary>
        /// Raises the FromArgs completed event if one is subscribed.
        /// </summary>
        private void OnActivateLicenseKeyFromArgsCompleted(object arg)
        {
            if (activateLicenseKeyFromArgsCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                activateLicenseKeyFromArgsCompleted(this, new ActivateLicenseKeyFromArgsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Reactivation that sends only the key, pcid, product id and the two version numbers. No
        /// email or computer name is passed here.
        /// </summary>
        [SoapHeader("QlmSoapHeaderValue")]
        [SoapDocumentMethod("http://www.interactive-studios.net/qlmweb/ReactivateLicense", RequestNamespace = "http://www.interactive-studios.net/qlmweb", ResponseNamespace = "http://www.interactive-studios.net/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("response")]
        public string ReactivateLicense(string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion)
        {
            // Five positional values go out. productID, majorVersion and minorVersion are ints, so
            // they are always serialized and cannot be omitted the way a null string can.
            return (string)Invoke(StringResources.GetString(154062), new object[] { eActivationKey, pcid, productID, majorVersion, minorVersion })[0];
        }

        /// <summary>
        /// Begin half of ReactivateLicense. End it with EndReactivateLicense.
        /// </summary>
        public IAsyncResult BeginReactivateLicense(string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion, AsyncCallback callback, object asyncState)
        {
            return BeginInvoke(StringResources.GetString(154096), new object[] { eActivationKey, pcid, productID, majorVersion, minorVersion }, callback, asyncState);
        }

        /// <summary>
        /// Blocks for the reply if needed, rethrows faults, and returns the response string.
        /// </summary>
        public string EndReactivateLicense(IAsyncResult asyncResult)
        {
            return (string)EndInvoke(asyncResult)[0];
        }

        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void ReactivateLicenseAsync(string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion)
        {
            ReactivateLicenseAsync(eActivationKey, pcid, productID, majorVersion, minorVersion, null);
        }

        /// <summary>
        /// Event-based reactivation. Unlike the activation calls, its delegate is cached in a field
        /// with a numbered name.
        /// </summary>
        public void ReactivateLicenseAsync(string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion, object userState)
        {
            // The field operationCallback263 holds the delegate bound to
            // OnReactivateLicenseCompleted. It is set once here and reused afterwards.
            if (operationCallback263 == null)
            {
                operationCallback263 = new SendOrPostCallback(OnReactivateLicenseCompleted);
            }
            // Sends the same five values as the synchronous ReactivateLicense, in the same order.
            InvokeAsync(StringResources.GetString(154082), new object[] { eActivationKey, pcid, productID, majorVersion, minorVersion }, operationCallback263, userState);
        }

        /// <summary>
        /// Raises the ReactivateLicense completed event when a handler exists.
        /// </summary>
        private void OnReactivateLicenseCompleted(object arg)
        {
            if (reactivateLicenseCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                reactivateLicenseCompleted(this, new ReactivateLicenseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Same as ReactivateLicense, with clientVersion appended as a sixth parameter.
        /// </summary>
        [SoapHeader("QlmSoapHeaderValue")]
        [SoapDocumentMethod("http://www.interactive-studios.net/qlmweb/ReactivateLicenseEx", RequestNamespace = "http://www.interactive-studios.net/qlmweb", ResponseNamespace = "http://www.interactive-studios.net/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("response")]
        public string ReactivateLicenseEx(string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion, string clientVersion)
        {
            // Six values go out, and clientVersion must stay last to match the signature.
            return (string)Invoke(StringResources.GetString(154004), new object[] { eActivationKey, pcid, productID, majorVersion, minorVersion, clientVersion })[0];
        }

        /// <summary>
        /// Begin half of ReactivateLicenseEx. Finish it with EndReactivateLicenseEx.
        /// </summary>
        public IAsyncResult BeginReactivateLicenseEx(string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion, string clientVersion, AsyncCallback callback, object asyncState)
        {
            return BeginInvoke(StringResources.GetString(154040), new object[] { eActivationKey, pcid, productID, majorVersion, minorVersion, clientVersion }, callback, asyncState);
        }

        /// <summary>
        /// Returns element 0 of the reply and rethrows any fault raised during the request.
        /// </summary>
        public string EndReactivateLicenseEx(IAsyncResult asyncResult)
        {
            return (string)EndInvoke(asyncResult)[0];
        }

        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void ReactivateLicenseExAsync(string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion, string clientVersion)
        {
            ReactivateLicenseExAsync(eActivationKey, pcid, productID, majorVersion, minorVersion, clientVersion, null);
        }

        /// <summary>
        /// Event-based ReactivateLicenseEx. Completion goes through OnReactivateLicenseExCompleted,
        /// using the delegate cached in operationCallback264.
        /// </summary>
        public void ReactivateLicenseExAsync(string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion, string clientVersion, object userState)
        {
            // operationCallback264 is created on first use and then reused, separately from the
            // field used by the plain ReactivateLicense call.
            if (operationCallback264 == null)
            {
                operationCallback264 = new SendOrPostCallback(OnReactivateLicenseExCompleted);
            }
            InvokeAsync(StringResources.GetString(154028), new object[] { eActivationKey, pcid, productID, majorVersion, minorVersion, clientVersion }, operationCallback264, userState);
        }

        /// <summary>
        /// Raises the ReactivateLicenseEx completed event if subscribed.
        /// </summary>
        private void OnReactivateLicenseExCompleted(object arg)
        {
            if (reactivateLicenseExCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                reactivateLicenseExCompleted(this, new ReactivateLicenseExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Unlike ReactivateLicenseEx, this inserts computerName between pcid and productID rather
        /// than only appending, and it adds qlmVersion at the end. That gives eight parameters, and
        /// both the array order and the XML element order follow this signature.
        /// </summary>
        [SoapHeader("QlmSoapHeaderValue")]
        [SoapDocumentMethod("http://www.interactive-studios.net/qlmweb/ReactivateLicenseEx2", RequestNamespace = "http://www.interactive-studios.net/qlmweb", ResponseNamespace = "http://www.interactive-studios.net/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("response")]
        public string ReactivateLicenseEx2(string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion)
        {
            // Eight values, with computerName third. Copying an argument array from
            // ReactivateLicenseEx without inserting it would shift every later value by one
            // position.
            return (string)Invoke(StringResources.GetString(153251), new object[] { eActivationKey, pcid, computerName, productID, majorVersion, minorVersion, clientVersion, qlmVersion })[0];
        }

        /// <summary>
        /// Begin half of ReactivateLicenseEx2. Pair it with EndReactivateLicenseEx2.
        /// </summary>
        public IAsyncResult BeginReactivateLicenseEx2(string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion, AsyncCallback callback, object asyncState)
        {
            return BeginInvoke(StringResources.GetString(153190), new object[] { eActivationKey, pcid, computerName, productID, majorVersion, minorVersion, clientVersion, qlmVersion }, callback, asyncState);
        }

        /// <summary>
        /// Waits for the reply if needed, rethrows any fault, and returns the response string.
        /// </summary>
        public string EndReactivateLicenseEx2(IAsyncResult asyncResult)
        {
            return (string)EndInvoke(asyncResult)[0];
        }

        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void ReactivateLicenseEx2Async(string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion)
        {
            ReactivateLicenseEx2Async(eActivationKey, pcid, computerName, productID, majorVersion, minorVersion, clientVersion, qlmVersion, null);
        }

        /// <summary>
        /// Event-based ReactivateLicenseEx2. Its delegate is cached in operationCallback265.
        /// </summary>
        public void ReactivateLicenseEx2Async(string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion, object userState)
        {
            // operationCallback265 is set once and then reused for every asynchronous Ex2
            // reactivation.
            if (operationCallback265 == null)
            {
                operationCallback265 = new SendOrPostCallback(OnReactivateLicenseEx2Completed);
            }
            InvokeAsync(StringResources.GetString(153094), new object[] { eActivationKey, pcid, computerName, productID, majorVersion, minorVersion, clientVersion, qlmVersion }, operationCallback265, userState);
        }

        /// <summary>
        /// Raises the ReactivateLicenseEx2 completed event when a handler is present.
        /// </summary>
        private void OnReactivateLicenseEx2Completed(object arg)
        {
            if (reactivateLicenseEx2Completed != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                reactivateLicenseEx2Completed(this, new ReactivateLicenseEx2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Activation that identifies the license by a field name and value instead of by an
        /// activation key. The remaining parameters mirror ActivateKeyForUserEx2 minus
        /// privacyConsent, giving twelve in total.
        /// </summary>
        [SoapHeader("QlmSoapHeaderValue")]
        [SoapDocumentMethod("http://www.interactive-studios.net/qlmweb/ActivateKeyByField", RequestNamespace = "http://www.interactive-studios.net/qlmweb", ResponseNamespace = "http://www.interactive-studios.net/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("response")]
        public string ActivateKeyByField(string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType)
        {
            // eFieldName and fieldValue lead the array, followed by the same ten values used by
            // the key-based calls, in signature order.
            return (string)Invoke(StringResources.GetString(153126), new object[] { eFieldName, fieldValue, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType })[0];
        }

        /// <summary>
        /// Begin half of ActivateKeyByField. Finish it with EndActivateKeyByField.
        /// </summary>
        public IAsyncResult BeginActivateKeyByField(string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, AsyncCallback callback, object asyncState)
        {
            return BeginInvoke(StringResources.GetString(152009), new object[] { eFieldName, fieldValue, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType }, callback, asyncState);
        }

        /// <summary>
        /// Returns element 0 of the reply and rethrows any fault raised during the request.
        /// </summary>
        public string EndActivateKeyByField(IAsyncResult asyncResult)
        {
            return (string)EndInvoke(asyncResult)[0];
        }

        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void ActivateKeyByFieldAsync(string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType)
        {
            ActivateKeyByFieldAsync(eFieldName, fieldValue, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType, null);
        }

        /// <summary>
        /// Event-based ActivateKeyByField. Completion goes through OnActivateKeyByFieldCompleted.
        /// </summary>
        public void ActivateKeyByFieldAsync(string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, object userState)
        {
            // The delegate is created lazily and cached for reuse by later calls.
            if (activateKeyByFieldCallback == null)
            {
                activateKeyByFieldCallback = new SendOrPostCallback(OnActivateKeyByFieldCompleted);
            }
            InvokeAsync(StringResources.GetString(152055), new object[] { eFieldName, fieldValue, email, pcid, computerName, productID, majorVersion, minorVersion, qlmVersion, userData1, affiliateID, computerType }, activateKeyByFieldCallback, userState);
        }

        /// <summary>
        /// Raises the ActivateKeyByField completed event if any handler is attached.
        /// </summary>
        private void OnActivateKeyByFieldCompleted(object arg)
        {
            if (activateKeyByFieldCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                activateKeyByFieldCompleted(this, new ActivateKeyByFieldCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Activation keyed by email, with pcid, product id and the two version numbers. It takes
        /// five parameters and no activation key.
        /// </summary>
        [SoapHeader("QlmSoapHeaderValue")]
        [SoapDocumentMethod("http://www.interactive-studios.net/qlmweb/ActivateKeyByEmail", RequestNamespace = "http://www.interactive-studios.net/qlmweb", ResponseNamespace = "http://www.interactive-studios.net/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("response")]
        public string ActivateKeyByEmail(string eEmail, string pcid, int productID, int majorVersion, int minorVersion)
        {
            // Five positional values. eEmail must stay first so it lands in the first wrapped
            // element.
            return (string)Invoke(StringResources.GetString(151936), new object[] { eEmail, pcid, productID, majorVersion, minorVersion })[0];
        }

        /// <summary>
        /// Begin half of ActivateKeyByEmail. Pair it with EndActivateKeyByEmail.
        /// </summary>
        public IAsyncResult BeginActivateKeyByEmail(string eEmail, string pcid, int productID, int majorVersion, int minorVersion, AsyncCallback callback, object asyncState)
        {
            return BeginInvoke(StringResources.GetString(151987), new object[] { eEmail, pcid, productID, majorVersion, minorVersion }, callback, asyncState);
        }

        /// <summary>
        /// Waits for the reply if needed, rethrows faults, and returns the response string.
        /// </summary>
        public string EndActivateKeyByEmail(IAsyncResult asyncResult)
        {
            return (string)EndInvoke(asyncResult)[0];
        }

        /// <summary>
        /// Forwards with a null user state.
        /// </summary>
        public void ActivateKeyByEmailAsync(string eEmail, string pcid, int productID, int majorVersion, int minorVersion)
        {
            ActivateKeyByEmailAsync(eEmail, pcid, productID, majorVersion, minorVersion, null);
        }

        /// <summary>
        /// Event-based ActivateKeyByEmail. Completion goes through OnActivateKeyByEmailCompleted.
        /// </summary>
        public void ActivateKeyByEmailAsync(string eEmail, string pcid, int productID, int majorVersion, int minorVersion, object userState)
        {
            // Creates the completion delegate once per client instance.
            if (activateKeyByEmailCallback == null)
            {
                activateKeyByEmailCallback = new SendOrPostCallback(OnActivateKeyByEmailCompleted);
            }
            InvokeAsync(StringResources.GetString(151903), new object[] { eEmail, pcid, productID, majorVersion, minorVersion }, activateKeyByEmailCallback, userState);
        }

        /// <summary>
        /// Raises the ActivateKeyByEmail completed event if subscribed.
        /// </summary>
        private void OnActivateKeyByEmailCompleted(object arg)
        {
            if (activateKeyByEmailCompleted != null)
            {
                InvokeCompletedEventArgs invokeArgs = (InvokeCompletedEventArgs)arg;
                activateKeyByEmailCompleted(this, new ActivateKeyByEmailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Requests an authorization code using an email and a mobile value, plus pcid, product id
        /// and version numbers, for six parameters in all.
        /// </summary>
        [SoapHeader("QlmSoapHeaderValue")]
        [SoapDocumentMethod("http://www.interactive-studios.net/qlmweb/RequestAuthorizationCodeForActivation", RequestNamespace = "http://www.interactive-studios.net/qlmweb", ResponseNamespace = "http://www.interactive-studios.net/qlmweb", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("response")]
        public string RequestAuthorizationCodeForActivation(string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion)
        {
            // Six values go out, with mobile second, right after eEmail, matching the signature
            // order.
            return (string)Invoke(StringResources.GetString(151874), new object[] { eEmail, mobile, pcid, productID, majorVersion, minorVersion })[0];
        }

        /// <summary>
        /// Begin half of RequestAuthorizationCodeForActivation. Finish it with the matching End
        /// method.
        /// </summary>
        public IAsyncResult BeginRequestAuthorizationCodeForActivation(string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, AsyncCallback callback, object asyncState)
        {
            return BeginInvoke(StringResources.GetString(151825), new object[] { eEmail, mobile, pcid, productID, majorVersion, minorVersion }, callback, asyncState);
        }

        /// <summary>
        /// Returns element 0 of the reply and rethrows any fault raised during the request.
        /// </summary>
        public string EndRequestAuthorizationCodeForActivation(IAsyncResult asyncResult)
        {
            return (string)EndInvoke(asyncResult)[0];
        }

        /// <summary>
        /// Forwards to the overload that accepts a user state, passing null, so the caller gets no
        /// state object back in the completion event.
        /// </summary>
        public void RequestAuthorizationCodeForActivationAsync(string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion)
        {
            RequestAuthorizationCodeForActivationAsync(eEmail, mobile, pcid, productID, majorVersion, minorVersion, null);
        }
    }
}
