/*
 * Lets callers subscribe and unsubscribe completion handlers for six asynchronous activation-key
 * operations on this SOAP client, from any thread and without a lock. Each event has a private
 * delegate field and a pair of add and remove accessors. Each accessor reads its field, builds a
 * new combined or reduced delegate, and stores it only if the field still holds the value it read;
 * otherwise it retries from the newer value. Delegates are immutable, so every change replaces a
 * field's whole invocation list instead of editing it. No other member here reads the fields.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;

    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Current invocation list for GetActivationKeyCompleted, or null when nothing is
        /// subscribed; the five fields below play the same role for their own events.
        /// </summary>
        private GetActivationKeyCompletedEventHandler getActivationKeyCompleted;

        private GetActivationKeyWithExpiryDateCompletedEventHandler getActivationKeyWithExpiryDateCompleted;

        private RequestAuthorizationCodeForActivationHttpCompletedEventHandler requestAuthorizationCodeForActivationHttpCompleted;

        private ActivateKeyByAuthorizationCodeHttpCompletedEventHandler activateKeyByAuthorizationCodeHttpCompleted;

        private IssueActivationKeyCompletedEventHandler issueActivationKeyCompleted;

        private IssueActivationKeyExCompletedEventHandler issueActivationKeyExCompleted;

        /// <summary>
        /// Custom accessors replace the default field-like event so that concurrent add and remove
        /// calls cannot lose one another's changes.
        /// </summary>
        public event GetActivationKeyCompletedEventHandler GetActivationKeyCompleted {
            add {
                // The snapshot is taken once before the loop; each later pass reuses the value
                // CompareExchange returned instead of reading the field again.
                GetActivationKeyCompletedEventHandler current = this.getActivationKeyCompleted;
                GetActivationKeyCompletedEventHandler original;
                do {
                    original = current;
                    // With a null original, Combine returns value; with a null value, it returns
                    // original. For original {A} and value B, the result is {A, B}. Adding A again
                    // gives {A, B, A}, so a duplicate subscription runs twice.
                    GetActivationKeyCompletedEventHandler combined = (GetActivationKeyCompletedEventHandler)Delegate.Combine(original, value);
                    // CompareExchange writes combined only if the field still equals original, and
                    // it returns what the field held. If another thread stored {A, C} in between,
                    // current becomes {A, C}, and the loop combines onto that value, so neither
                    // subscriber is dropped.
                    current = System.Threading.Interlocked.CompareExchange(ref this.getActivationKeyCompleted, combined, original);
                } while (current != original);
            }
            // Uses the same retry pattern as add, so an unsubscribe racing with a subscribe keeps
            // both effects.
            remove {
                GetActivationKeyCompletedEventHandler current = this.getActivationKeyCompleted;
                GetActivationKeyCompletedEventHandler original;
                do {
                    original = current;
                    // Remove drops the last occurrence of value, so {A, B, A} minus A gives {A,
                    // B}. Removing the only handler yields null. Removing a handler that is not
                    // present returns original unchanged, and the exchange then succeeds at once.
                    GetActivationKeyCompletedEventHandler reduced = (GetActivationKeyCompletedEventHandler)Delegate.Remove(original, value);
                    // On success, current equals original and the loop exits; a concurrent change
                    // makes the loop redo the removal against the newer list.
                    current = System.Threading.Interlocked.CompareExchange(ref this.getActivationKeyCompleted, reduced, original);
                } while (current != original);
            }
        }

        /// <summary>
        /// Same lock-free add and remove as GetActivationKeyCompleted, but over its own field, so
        /// subscribers to different events never retry because of one another.
        /// </summary>
        public event GetActivationKeyWithExpiryDateCompletedEventHandler GetActivationKeyWithExpiryDateCompleted {
            add {
                GetActivationKeyWithExpiryDateCompletedEventHandler current = this.getActivationKeyWithExpiryDateCompleted;
                GetActivationKeyWithExpiryDateCompletedEventHandler original;
                do {
                    original = current;
                    GetActivationKeyWithExpiryDateCompletedEventHandler combined = (GetActivationKeyWithExpiryDateCompletedEventHandler)Delegate.Combine(original, value);
                    // The loop ends only when the value CompareExchange returns matches the
                    // snapshot this pass combined from.
                    current = System.Threading.Interlocked.CompareExchange(ref this.getActivationKeyWithExpiryDateCompleted, combined, original);
                } while (current != original);
            }
            remove {
                GetActivationKeyWithExpiryDateCompletedEventHandler current = this.getActivationKeyWithExpiryDateCompleted;
                GetActivationKeyWithExpiryDateCompletedEventHandler original;
                do {
                    original = current;
                    GetActivationKeyWithExpiryDateCompletedEventHandler reduced = (GetActivationKeyWithExpiryDateCompletedEventHandler)Delegate.Remove(original, value);
                    // A handler removed here stays in any invocation list another thread read
                    // earlier, so it can still run once after removal.
                    current = System.Threading.Interlocked.CompareExchange(ref this.getActivationKeyWithExpiryDateCompleted, reduced, original);
                } while (current != original);
            }
        }

        /// <summary>
        /// Follows the same pattern for its own field; only the delegate type and the target field
        /// differ.
        /// </summary>
        public event RequestAuthorizationCodeForActivationHttpCompletedEventHandler RequestAuthorizationCodeForActivationHttpCompleted {
            add {
                RequestAuthorizationCodeForActivationHttpCompletedEventHandler current = this.requestAuthorizationCodeForActivationHttpCompleted;
                RequestAuthorizationCodeForActivationHttpCompletedEventHandler original;
                do {
                    original = current;
                    RequestAuthorizationCodeForActivationHttpCompletedEventHandler combined = (RequestAuthorizationCodeForActivationHttpCompletedEventHandler)Delegate.Combine(original, value);
                    // A retry happens only when another thread changed this particular field
                    // between the read and the exchange.
                    current = System.Threading.Interlocked.CompareExchange(ref this.requestAuthorizationCodeForActivationHttpCompleted, combined, original);
                } while (current != original);
            }
            remove {
                RequestAuthorizationCodeForActivationHttpCompletedEventHandler current = this.requestAuthorizationCodeForActivationHttpCompleted;
                RequestAuthorizationCodeForActivationHttpCompletedEventHandler original;
                do {
                    original = current;
                    RequestAuthorizationCodeForActivationHttpCompletedEventHandler reduced = (RequestAuthorizationCodeForActivationHttpCompletedEventHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.requestAuthorizationCodeForActivationHttpCompleted, reduced, original);
                } while (current != original);
            }
        }

        /// <summary>
        /// Uses its own backing field, so changes here never touch the lists of the other five
        /// events.
        /// </summary>
        public event ActivateKeyByAuthorizationCodeHttpCompletedEventHandler ActivateKeyByAuthorizationCodeHttpCompleted {
            add {
                ActivateKeyByAuthorizationCodeHttpCompletedEventHandler current = this.activateKeyByAuthorizationCodeHttpCompleted;
                ActivateKeyByAuthorizationCodeHttpCompletedEventHandler original;
                do {
                    original = current;
                    ActivateKeyByAuthorizationCodeHttpCompletedEventHandler combined = (ActivateKeyByAuthorizationCodeHttpCompletedEventHandler)Delegate.Combine(original, value);
                    // Combining a null value leaves the list unchanged, and the exchange then
                    // succeeds on the first pass.
                    current = System.Threading.Interlocked.CompareExchange(ref this.activateKeyByAuthorizationCodeHttpCompleted, combined, original);
                } while (current != original);
            }
            remove {
                ActivateKeyByAuthorizationCodeHttpCompletedEventHandler current = this.activateKeyByAuthorizationCodeHttpCompleted;
                ActivateKeyByAuthorizationCodeHttpCompletedEventHandler original;
                do {
                    original = current;
                    ActivateKeyByAuthorizationCodeHttpCompletedEventHandler reduced = (ActivateKeyByAuthorizationCodeHttpCompletedEventHandler)Delegate.Remove(original, value);
                    // Removing the final handler stores null, which returns the event to its
                    // initial, unsubscribed state.
                    current = System.Threading.Interlocked.CompareExchange(ref this.activateKeyByAuthorizationCodeHttpCompleted, reduced, original);
                } while (current != original);
            }
        }

        /// <summary>
        /// Uses the same compare-and-retry accessors, so the order of subscriptions is kept in the
        /// order their exchanges succeed.
        /// </summary>
        public event IssueActivationKeyCompletedEventHandler IssueActivationKeyCompleted {
            add {
                IssueActivationKeyCompletedEventHandler current = this.issueActivationKeyCompleted;
                IssueActivationKeyCompletedEventHandler original;
                do {
                    original = current;
                    IssueActivationKeyCompletedEventHandler combined = (IssueActivationKeyCompletedEventHandler)Delegate.Combine(original, value);
                    // When two threads add at the same moment, one exchange wins and the other
                    // retries on the winner's list. The final list then holds both handlers.
                    current = System.Threading.Interlocked.CompareExchange(ref this.issueActivationKeyCompleted, combined, original);
                } while (current != original);
            }
            remove {
                IssueActivationKeyCompletedEventHandler current = this.issueActivationKeyCompleted;
                IssueActivationKeyCompletedEventHandler original;
                do {
                    original = current;
                    IssueActivationKeyCompletedEventHandler reduced = (IssueActivationKeyCompletedEventHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.issueActivationKeyCompleted, reduced, original);
                } while (current != original);
            }
        }

        /// <summary>
        /// This is the last of the six events, and its accessors behave exactly like the first.
        /// </summary>
        public event IssueActivationKeyExCompletedEventHandler IssueActivationKeyExCompleted {
            add {
                IssueActivationKeyExCompletedEventHandler current = this.issueActivationKeyExCompleted;
                IssueActivationKeyExCompletedEventHandler original;
                do {
                    original = current;
                    IssueActivationKeyExCompletedEventHandler combined = (IssueActivationKeyExCompletedEventHandler)Delegate.Combine(original, value);
                    // Casting back to the specific handler type is needed because Delegate.Combine
                    // returns the base Delegate type.
                    current = System.Threading.Interlocked.CompareExchange(ref this.issueActivationKeyExCompleted, combined, original);
                } while (current != original);
            }
            remove {
                IssueActivationKeyExCompletedEventHandler current = this.issueActivationKeyExCompleted;
                IssueActivationKeyExCompletedEventHandler original;
                do {
                    original = current;
                    IssueActivationKeyExCompletedEventHandler reduced = (IssueActivationKeyExCompletedEventHandler)Delegate.Remove(original, value);
                    // Delegate.Remove also returns the base type, which is why the result is cast
                    // before the exchange.
                    current = System.Threading.Interlocked.CompareExchange(ref this.issueActivationKeyExCompleted, reduced, original);
                } while (current != original);
            }
        }
    }
}
