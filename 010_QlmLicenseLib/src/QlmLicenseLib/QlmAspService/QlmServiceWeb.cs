/*
 * Gives six of the SOAP client's completion events custom add and remove accessors that change
 * each event's backing delegate field without a lock. Every accessor reads the field, builds a new
 * delegate with Delegate.Combine or Delegate.Remove, and publishes it with
 * Interlocked.CompareExchange only if the field still holds the value it read, retrying otherwise.
 * Subscribing and unsubscribing from several threads at once therefore does not lose another
 * thread's change. Each event has its own field, so the six events share no state with one
 * another.
 */
namespace QlmLicenseLib.QlmAspService {
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event ReactivateLicenseEx2CompletedEventHandler ReactivateLicenseEx2Completed {
            // Lock-free append: losing a race to another thread only costs another pass, and the
            // loop ends once this thread's own CompareExchange succeeds.
            add {
                // This snapshot is null while no handler is attached, and Combine(null, value)
                // then returns value itself.
                ReactivateLicenseEx2CompletedEventHandler current = reactivateLicenseEx2Completed;
                ReactivateLicenseEx2CompletedEventHandler previous;
                do {
                    previous = current;
                    // Delegates are immutable, so Combine returns a new invocation list with value
                    // appended and leaves the field alone until the swap; adding the same handler
                    // twice puts it in the list twice.
                    ReactivateLicenseEx2CompletedEventHandler combined = (ReactivateLicenseEx2CompletedEventHandler)System.Delegate.Combine(previous, value);
                    // CompareExchange stores combined only if the field still equals previous, and
                    // it returns whatever the field held. Example: threads adding A and B both
                    // start from null; one swaps null to A, the other gets A back, sees it differs
                    // from null, and retries with previous = A to store A+B. The object casts in
                    // the loop test force a reference comparison, because delegate == compares
                    // invocation lists by content.
                    current = System.Threading.Interlocked.CompareExchange(ref reactivateLicenseEx2Completed, combined, previous);
                } while ((object)current != (object)previous);
            }
            // Removal uses the same retry loop as add.
            remove {
                ReactivateLicenseEx2CompletedEventHandler current = reactivateLicenseEx2Completed;
                ReactivateLicenseEx2CompletedEventHandler previous;
                do {
                    previous = current;
                    // Remove drops the last occurrence of value from the list. If value is not in
                    // the list the same delegate comes back, and removing the only handler yields
                    // null, leaving the event with no subscribers.
                    ReactivateLicenseEx2CompletedEventHandler reduced = (ReactivateLicenseEx2CompletedEventHandler)System.Delegate.Remove(previous, value);
                    // If another thread changed the field in the meantime, the removal is redone
                    // against that thread's new list so its change is kept.
                    current = System.Threading.Interlocked.CompareExchange(ref reactivateLicenseEx2Completed, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event ActivateKeyByFieldCompletedEventHandler ActivateKeyByFieldCompleted {
            // Same compare-and-swap accessors, applied to activateKeyByFieldCompleted.
            add {
                ActivateKeyByFieldCompletedEventHandler current = activateKeyByFieldCompleted;
                ActivateKeyByFieldCompletedEventHandler previous;
                do {
                    previous = current;
                    ActivateKeyByFieldCompletedEventHandler combined = (ActivateKeyByFieldCompletedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref activateKeyByFieldCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            // Unsubscribing a handler that was never added leaves the field as it was, since
            // Remove hands back the unchanged list.
            remove {
                ActivateKeyByFieldCompletedEventHandler current = activateKeyByFieldCompleted;
                ActivateKeyByFieldCompletedEventHandler previous;
                do {
                    previous = current;
                    ActivateKeyByFieldCompletedEventHandler reduced = (ActivateKeyByFieldCompletedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref activateKeyByFieldCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event ActivateKeyByEmailCompletedEventHandler ActivateKeyByEmailCompleted {
            // Same pattern again, applied to activateKeyByEmailCompleted.
            add {
                ActivateKeyByEmailCompletedEventHandler current = activateKeyByEmailCompleted;
                ActivateKeyByEmailCompletedEventHandler previous;
                do {
                    previous = current;
                    ActivateKeyByEmailCompletedEventHandler combined = (ActivateKeyByEmailCompletedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref activateKeyByEmailCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                ActivateKeyByEmailCompletedEventHandler current = activateKeyByEmailCompleted;
                ActivateKeyByEmailCompletedEventHandler previous;
                do {
                    previous = current;
                    ActivateKeyByEmailCompletedEventHandler reduced = (ActivateKeyByEmailCompletedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref activateKeyByEmailCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event RequestAuthorizationCodeForActivationCompletedEventHandler RequestAuthorizationCodeForActivationCompleted {
            // Here the backing field is requestAuthCodeHandler, whose name does not follow the
            // event's name.
            add {
                RequestAuthorizationCodeForActivationCompletedEventHandler current = requestAuthCodeHandler;
                RequestAuthorizationCodeForActivationCompletedEventHandler previous;
                do {
                    previous = current;
                    RequestAuthorizationCodeForActivationCompletedEventHandler combined = (RequestAuthorizationCodeForActivationCompletedEventHandler)System.Delegate.Combine(previous, value);
                    // The snapshot read and the ref target must name the same field; otherwise the
                    // loop would compare against one field while writing another, and could spin
                    // or overwrite handlers.
                    current = System.Threading.Interlocked.CompareExchange(ref requestAuthCodeHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                RequestAuthorizationCodeForActivationCompletedEventHandler current = requestAuthCodeHandler;
                RequestAuthorizationCodeForActivationCompletedEventHandler previous;
                do {
                    previous = current;
                    RequestAuthorizationCodeForActivationCompletedEventHandler reduced = (RequestAuthorizationCodeForActivationCompletedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref requestAuthCodeHandler, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event RequestAuthorizationCodeForActivationExCompletedEventHandler RequestAuthorizationCodeForActivationExCompleted {
            // Same pattern, backed by requestAuthCodeExHandler, a field separate from the non-Ex
            // event's so their subscribers stay distinct.
            add {
                RequestAuthorizationCodeForActivationExCompletedEventHandler current = requestAuthCodeExHandler;
                RequestAuthorizationCodeForActivationExCompletedEventHandler previous;
                do {
                    previous = current;
                    RequestAuthorizationCodeForActivationExCompletedEventHandler combined = (RequestAuthorizationCodeForActivationExCompletedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref requestAuthCodeExHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                RequestAuthorizationCodeForActivationExCompletedEventHandler current = requestAuthCodeExHandler;
                RequestAuthorizationCodeForActivationExCompletedEventHandler previous;
                do {
                    previous = current;
                    RequestAuthorizationCodeForActivationExCompletedEventHandler reduced = (RequestAuthorizationCodeForActivationExCompletedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref requestAuthCodeExHandler, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event ActivateKeyByAuthorizationCodeCompletedEventHandler ActivateKeyByAuthorizationCodeCompleted {
            // Same pattern, backed by activateKeyByAuthCodeHandler; subscribers added here are
            // held apart from those of the authorization-code request events.
            add {
                ActivateKeyByAuthorizationCodeCompletedEventHandler current = activateKeyByAuthCodeHandler;
                ActivateKeyByAuthorizationCodeCompletedEventHandler previous;
                do {
                    previous = current;
                    ActivateKeyByAuthorizationCodeCompletedEventHandler combined = (ActivateKeyByAuthorizationCodeCompletedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref activateKeyByAuthCodeHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                ActivateKeyByAuthorizationCodeCompletedEventHandler current = activateKeyByAuthCodeHandler;
                ActivateKeyByAuthorizationCodeCompletedEventHandler previous;
                do {
                    previous = current;
                    // Removing the last handler sets the field back to null, as in every other
                    // remove accessor here.
                    ActivateKeyByAuthorizationCodeCompletedEventHandler reduced = (ActivateKeyByAuthorizationCodeCompletedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref activateKeyByAuthCodeHandler, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
    }
}
