/*
 * Exposes six public events on the SOAP client proxy class, each backed by its own delegate field,
 * and gives every event explicit add and remove accessors. All twelve accessors use one lock-free
 * pattern. Each reads the field, builds a new delegate with Delegate.Combine or Delegate.Remove,
 * and publishes it with Interlocked.CompareExchange, retrying until no other thread has changed
 * the field in between. Because delegates are immutable, a reader of a field always sees a whole
 * invocation list, old or new. Nothing here raises the events; the accessors only maintain the
 * fields.
 */
namespace QlmLicenseLib.QlmAspService
{
    using System;
    using System.Threading;

    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Subscriptions are stored in activateKeyByAuthCodeExHandler; the field name differs from
        /// the event name, so search for the field when tracing where these handlers are invoked.
        /// </summary>
        public event ActivateKeyByAuthorizationCodeExCompletedEventHandler ActivateKeyByAuthorizationCodeExCompleted {
            add {
                // The field is read once before the loop; after a failed exchange the loop reuses
                // the value CompareExchange returned instead of reading the field again.
                ActivateKeyByAuthorizationCodeExCompletedEventHandler current = activateKeyByAuthCodeExHandler;
                ActivateKeyByAuthorizationCodeExCompletedEventHandler previous;
                do {
                    previous = current;
                    // Combine returns a new list with value appended. A null previous gives just
                    // value, and a null value gives previous unchanged. Adding the same handler
                    // twice stores it twice, so it would run twice.
                    ActivateKeyByAuthorizationCodeExCompletedEventHandler combined = (ActivateKeyByAuthorizationCodeExCompletedEventHandler)Delegate.Combine(previous, value);
                    // CompareExchange stores combined only if the field still holds previous, and
                    // it returns what the field held. Example: thread A reads H1, then thread B
                    // installs H1+H2. A's exchange fails and returns H1+H2, and A retries on top
                    // of that, so B's handler is kept.
                    current = Interlocked.CompareExchange(ref activateKeyByAuthCodeExHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            // Removal follows the same read, build, exchange and retry cycle on the same field.
            remove {
                ActivateKeyByAuthorizationCodeExCompletedEventHandler current = activateKeyByAuthCodeExHandler;
                ActivateKeyByAuthorizationCodeExCompletedEventHandler previous;
                do {
                    previous = current;
                    // Remove drops the last occurrence of value. If value is not subscribed, the
                    // list comes back unchanged. Removing the only handler yields null, which the
                    // field then holds.
                    ActivateKeyByAuthorizationCodeExCompletedEventHandler reduced = (ActivateKeyByAuthorizationCodeExCompletedEventHandler)Delegate.Remove(previous, value);
                    // The reference comparison in the loop condition decides success: equal means
                    // reduced was stored, different means another thread changed the field first
                    // and the returned value is tried again.
                    current = Interlocked.CompareExchange(ref activateKeyByAuthCodeExHandler, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Same pattern as the event above, on the separate activateKeyByAuthCodeEx2Handler field.
        /// </summary>
        public event ActivateKeyByAuthorizationCodeEx2CompletedEventHandler ActivateKeyByAuthorizationCodeEx2Completed {
            add {
                ActivateKeyByAuthorizationCodeEx2CompletedEventHandler current = activateKeyByAuthCodeEx2Handler;
                ActivateKeyByAuthorizationCodeEx2CompletedEventHandler previous;
                do {
                    previous = current;
                    ActivateKeyByAuthorizationCodeEx2CompletedEventHandler combined = (ActivateKeyByAuthorizationCodeEx2CompletedEventHandler)Delegate.Combine(previous, value);
                    // Each event has its own field, so retries caused by contention on one event
                    // never touch another event's subscribers.
                    current = Interlocked.CompareExchange(ref activateKeyByAuthCodeEx2Handler, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                ActivateKeyByAuthorizationCodeEx2CompletedEventHandler current = activateKeyByAuthCodeEx2Handler;
                ActivateKeyByAuthorizationCodeEx2CompletedEventHandler previous;
                do {
                    previous = current;
                    ActivateKeyByAuthorizationCodeEx2CompletedEventHandler reduced = (ActivateKeyByAuthorizationCodeEx2CompletedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref activateKeyByAuthCodeEx2Handler, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Backed by activateKeyByBasicAuthHandler, with accessors identical in shape to the two
        /// events above.
        /// </summary>
        public event ActivateKeyByBasicAuthenticationCompletedEventHandler ActivateKeyByBasicAuthenticationCompleted {
            add {
                ActivateKeyByBasicAuthenticationCompletedEventHandler current = activateKeyByBasicAuthHandler;
                ActivateKeyByBasicAuthenticationCompletedEventHandler previous;
                do {
                    previous = current;
                    // The cast is needed because Combine returns the base Delegate type. Both
                    // operands share the handler type, so the cast holds.
                    ActivateKeyByBasicAuthenticationCompletedEventHandler combined = (ActivateKeyByBasicAuthenticationCompletedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref activateKeyByBasicAuthHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                ActivateKeyByBasicAuthenticationCompletedEventHandler current = activateKeyByBasicAuthHandler;
                ActivateKeyByBasicAuthenticationCompletedEventHandler previous;
                do {
                    previous = current;
                    ActivateKeyByBasicAuthenticationCompletedEventHandler reduced = (ActivateKeyByBasicAuthenticationCompletedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref activateKeyByBasicAuthHandler, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// From here on, the backing field names match their event names apart from leading case,
        /// unlike the three fields above.
        /// </summary>
        public event AuthenticateUserCompletedEventHandler AuthenticateUserCompleted {
            add {
                AuthenticateUserCompletedEventHandler current = authenticateUserCompleted;
                AuthenticateUserCompletedEventHandler previous;
                do {
                    previous = current;
                    AuthenticateUserCompletedEventHandler combined = (AuthenticateUserCompletedEventHandler)Delegate.Combine(previous, value);
                    // If another thread subscribes or unsubscribes between the read and this
                    // exchange, the loop runs again. Under heavy contention it may spin several
                    // times, but each pass either succeeds or sees newer state.
                    current = Interlocked.CompareExchange(ref authenticateUserCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                AuthenticateUserCompletedEventHandler current = authenticateUserCompleted;
                AuthenticateUserCompletedEventHandler previous;
                do {
                    previous = current;
                    AuthenticateUserCompletedEventHandler reduced = (AuthenticateUserCompletedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref authenticateUserCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Same lock-free subscribe and unsubscribe on isLicenseKeyValidCompleted.
        /// </summary>
        public event IsLicenseKeyValidCompletedEventHandler IsLicenseKeyValidCompleted {
            add {
                IsLicenseKeyValidCompletedEventHandler current = isLicenseKeyValidCompleted;
                IsLicenseKeyValidCompletedEventHandler previous;
                do {
                    previous = current;
                    IsLicenseKeyValidCompletedEventHandler combined = (IsLicenseKeyValidCompletedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref isLicenseKeyValidCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                IsLicenseKeyValidCompletedEventHandler current = isLicenseKeyValidCompleted;
                IsLicenseKeyValidCompletedEventHandler previous;
                do {
                    previous = current;
                    // Removing a handler that was added twice takes out only one copy, so it still
                    // runs once afterwards.
                    IsLicenseKeyValidCompletedEventHandler reduced = (IsLicenseKeyValidCompletedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref isLicenseKeyValidCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Last event, backed by isLicenseKeyActivatedCompleted, following the identical accessor
        /// pattern.
        /// </summary>
        public event IsLicenseKeyActivatedCompletedEventHandler IsLicenseKeyActivatedCompleted {
            add {
                IsLicenseKeyActivatedCompletedEventHandler current = isLicenseKeyActivatedCompleted;
                IsLicenseKeyActivatedCompletedEventHandler previous;
                do {
                    previous = current;
                    IsLicenseKeyActivatedCompletedEventHandler combined = (IsLicenseKeyActivatedCompletedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref isLicenseKeyActivatedCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                IsLicenseKeyActivatedCompletedEventHandler current = isLicenseKeyActivatedCompleted;
                IsLicenseKeyActivatedCompletedEventHandler previous;
                do {
                    previous = current;
                    IsLicenseKeyActivatedCompletedEventHandler reduced = (IsLicenseKeyActivatedCompletedEventHandler)Delegate.Remove(previous, value);
                    // After this loop exits, the field holds the reduced list, or null if no
                    // subscribers remain, so any code invoking it must tolerate null.
                    current = Interlocked.CompareExchange(ref isLicenseKeyActivatedCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
    }
}
