/*
 * Six events on this SOAP client class keep their subscribers in delegate fields and change those
 * fields without a lock. Each add accessor reads the field, builds a combined delegate and
 * publishes it with Interlocked.CompareExchange, but only if the field still holds the instance it
 * read; otherwise it retries with the newer value. Each remove accessor runs the same loop with
 * Delegate.Remove. Delegates are immutable, so two threads subscribing at once cannot overwrite
 * each other. Code that raises an event from a copy of the field sees one consistent invocation
 * list.
 */
namespace QlmLicenseLib.QlmAspService {
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Adding the same handler twice appends it twice, so it runs twice on each raise, and one
        /// removal takes out only one of the copies.
        /// </summary>
        public event CreateActivationKeyFromArgsCompletedEventHandler CreateActivationKeyFromArgsCompleted {
            add {
                // This is a snapshot of the current subscribers. On a retry, the loop replaces it
                // with whatever value the failed exchange found in the field.
                CreateActivationKeyFromArgsCompletedEventHandler inplaceValue = this.createActivationKeyFromArgsCompleted;
                CreateActivationKeyFromArgsCompletedEventHandler handler;
                do {
                    handler = inplaceValue;
                    // With no subscribers yet, handler is null and Combine returns value itself.
                    // If value is null, Combine returns handler, and the exchange stores the same
                    // list again.
                    CreateActivationKeyFromArgsCompletedEventHandler newValue = (CreateActivationKeyFromArgsCompletedEventHandler)System.Delegate.Combine(handler, value);
                    // CompareExchange writes newValue only when the field still equals handler,
                    // and it always returns what it found. Example: this thread reads null,
                    // another thread then stores h1, and this call finds h1. It returns h1, so the
                    // loop runs again and combines h1 with value.
                    inplaceValue = System.Threading.Interlocked.CompareExchange(ref this.createActivationKeyFromArgsCompleted, newValue, handler);
                }
                while ((object)inplaceValue != (object)handler);
            }
            // Unsubscribing uses the same read, build and compare-exchange loop, so a concurrent
            // add or remove is never lost.
            remove {
                CreateActivationKeyFromArgsCompletedEventHandler inplaceValue = this.createActivationKeyFromArgsCompleted;
                CreateActivationKeyFromArgsCompletedEventHandler handler;
                do {
                    handler = inplaceValue;
                    // Delegate.Remove takes out the last matching occurrence. For example,
                    // h1+h2+h1 minus h1 gives h1+h2. Removing a handler that was never added
                    // returns handler unchanged. Removing the only subscriber yields null.
                    CreateActivationKeyFromArgsCompletedEventHandler newValue = (CreateActivationKeyFromArgsCompletedEventHandler)System.Delegate.Remove(handler, value);
                    inplaceValue = System.Threading.Interlocked.CompareExchange(ref this.createActivationKeyFromArgsCompleted, newValue, handler);
                }
                while ((object)inplaceValue != (object)handler);
            }
        }

        public event CreateActivationKeyWithExpiryDateEx3CompletedEventHandler CreateActivationKeyWithExpiryDateEx3Completed {
            add {
                CreateActivationKeyWithExpiryDateEx3CompletedEventHandler inplaceValue = this.createActivationKeyWithExpiryDateEx3Completed;
                CreateActivationKeyWithExpiryDateEx3CompletedEventHandler handler;
                do {
                    handler = inplaceValue;
                    CreateActivationKeyWithExpiryDateEx3CompletedEventHandler newValue = (CreateActivationKeyWithExpiryDateEx3CompletedEventHandler)System.Delegate.Combine(handler, value);
                    // The loop condition casts to object so that it tests reference identity. The
                    // delegate == operator compares invocation lists, so a different instance with
                    // an equal list would end the loop even though nothing was written.
                    inplaceValue = System.Threading.Interlocked.CompareExchange(ref this.createActivationKeyWithExpiryDateEx3Completed, newValue, handler);
                }
                while ((object)inplaceValue != (object)handler);
            }
            // When handler is null, Remove returns null, so unsubscribing from an empty event
            // leaves the field null.
            remove {
                CreateActivationKeyWithExpiryDateEx3CompletedEventHandler inplaceValue = this.createActivationKeyWithExpiryDateEx3Completed;
                CreateActivationKeyWithExpiryDateEx3CompletedEventHandler handler;
                do {
                    handler = inplaceValue;
                    CreateActivationKeyWithExpiryDateEx3CompletedEventHandler newValue = (CreateActivationKeyWithExpiryDateEx3CompletedEventHandler)System.Delegate.Remove(handler, value);
                    inplaceValue = System.Threading.Interlocked.CompareExchange(ref this.createActivationKeyWithExpiryDateEx3Completed, newValue, handler);
                }
                while ((object)inplaceValue != (object)handler);
            }
        }

        public event CreateActivationKeyWithExpiryDateEx2CompletedEventHandler CreateActivationKeyWithExpiryDateEx2Completed {
            add {
                CreateActivationKeyWithExpiryDateEx2CompletedEventHandler inplaceValue = this.createActivationKeyWithExpiryDateEx2Completed;
                CreateActivationKeyWithExpiryDateEx2CompletedEventHandler handler;
                do {
                    handler = inplaceValue;
                    // A contended add may build the combined delegate several times before one
                    // exchange lands, so nothing inside the loop may have side effects.
                    CreateActivationKeyWithExpiryDateEx2CompletedEventHandler newValue = (CreateActivationKeyWithExpiryDateEx2CompletedEventHandler)System.Delegate.Combine(handler, value);
                    inplaceValue = System.Threading.Interlocked.CompareExchange(ref this.createActivationKeyWithExpiryDateEx2Completed, newValue, handler);
                }
                while ((object)inplaceValue != (object)handler);
            }
            // The retry loop matters here too: without it, a removal racing with an add could put
            // back a list that lacks the other thread's handler.
            remove {
                CreateActivationKeyWithExpiryDateEx2CompletedEventHandler inplaceValue = this.createActivationKeyWithExpiryDateEx2Completed;
                CreateActivationKeyWithExpiryDateEx2CompletedEventHandler handler;
                do {
                    handler = inplaceValue;
                    CreateActivationKeyWithExpiryDateEx2CompletedEventHandler newValue = (CreateActivationKeyWithExpiryDateEx2CompletedEventHandler)System.Delegate.Remove(handler, value);
                    // If another thread changed the field, newValue is discarded and rebuilt from
                    // the value returned here.
                    inplaceValue = System.Threading.Interlocked.CompareExchange(ref this.createActivationKeyWithExpiryDateEx2Completed, newValue, handler);
                }
                while ((object)inplaceValue != (object)handler);
            }
        }

        public event CreateActivationKeyWithExpiryDateCompletedEventHandler CreateActivationKeyWithExpiryDateCompleted {
            add {
                CreateActivationKeyWithExpiryDateCompletedEventHandler inplaceValue = this.createActivationKeyWithExpiryDateCompleted;
                CreateActivationKeyWithExpiryDateCompletedEventHandler handler;
                do {
                    handler = inplaceValue;
                    // Combine puts value after the existing entries, so handlers run in the order
                    // they were subscribed.
                    CreateActivationKeyWithExpiryDateCompletedEventHandler newValue = (CreateActivationKeyWithExpiryDateCompletedEventHandler)System.Delegate.Combine(handler, value);
                    inplaceValue = System.Threading.Interlocked.CompareExchange(ref this.createActivationKeyWithExpiryDateCompleted, newValue, handler);
                }
                while ((object)inplaceValue != (object)handler);
            }
            // Taking out the only handler leaves the field null, so code that raises this event
            // has to handle having no subscribers.
            remove {
                CreateActivationKeyWithExpiryDateCompletedEventHandler inplaceValue = this.createActivationKeyWithExpiryDateCompleted;
                CreateActivationKeyWithExpiryDateCompletedEventHandler handler;
                do {
                    handler = inplaceValue;
                    CreateActivationKeyWithExpiryDateCompletedEventHandler newValue = (CreateActivationKeyWithExpiryDateCompletedEventHandler)System.Delegate.Remove(handler, value);
                    inplaceValue = System.Threading.Interlocked.CompareExchange(ref this.createActivationKeyWithExpiryDateCompleted, newValue, handler);
                }
                while ((object)inplaceValue != (object)handler);
            }
        }

        public event UpdateOrderStatusCompletedEventHandler UpdateOrderStatusCompleted {
            add {
                UpdateOrderStatusCompletedEventHandler inplaceValue = this.updateOrderStatusCompleted;
                UpdateOrderStatusCompletedEventHandler handler;
                do {
                    handler = inplaceValue;
                    // The first subscriber turns a null field into a single delegate. Later ones
                    // produce multicast delegates that hold every handler in order.
                    UpdateOrderStatusCompletedEventHandler newValue = (UpdateOrderStatusCompletedEventHandler)System.Delegate.Combine(handler, value);
                    inplaceValue = System.Threading.Interlocked.CompareExchange(ref this.updateOrderStatusCompleted, newValue, handler);
                }
                while ((object)inplaceValue != (object)handler);
            }
            // The remove accessor reads the field afresh on every call and never trusts an earlier
            // copy.
            remove {
                UpdateOrderStatusCompletedEventHandler inplaceValue = this.updateOrderStatusCompleted;
                UpdateOrderStatusCompletedEventHandler handler;
                do {
                    handler = inplaceValue;
                    UpdateOrderStatusCompletedEventHandler newValue = (UpdateOrderStatusCompletedEventHandler)System.Delegate.Remove(handler, value);
                    inplaceValue = System.Threading.Interlocked.CompareExchange(ref this.updateOrderStatusCompleted, newValue, handler);
                }
                while ((object)inplaceValue != (object)handler);
            }
        }

        public event AddUserEx5CompletedEventHandler AddUserEx5Completed {
            add {
                AddUserEx5CompletedEventHandler inplaceValue = this.addUserEx5Completed;
                AddUserEx5CompletedEventHandler handler;
                do {
                    handler = inplaceValue;
                    // Combine keeps its inputs untouched and builds a new delegate, so a thread
                    // that is invoking the old list at that moment still sees the old list.
                    AddUserEx5CompletedEventHandler newValue = (AddUserEx5CompletedEventHandler)System.Delegate.Combine(handler, value);
                    inplaceValue = System.Threading.Interlocked.CompareExchange(ref this.addUserEx5Completed, newValue, handler);
                }
                while ((object)inplaceValue != (object)handler);
            }
            // Removing a handler that is not in the list still completes one exchange, which
            // writes back the same instance.
            remove {
                AddUserEx5CompletedEventHandler inplaceValue = this.addUserEx5Completed;
                AddUserEx5CompletedEventHandler handler;
                do {
                    handler = inplaceValue;
                    AddUserEx5CompletedEventHandler newValue = (AddUserEx5CompletedEventHandler)System.Delegate.Remove(handler, value);
                    // The loop ends once the returned value is the same instance as handler, which
                    // means newValue was stored.
                    inplaceValue = System.Threading.Interlocked.CompareExchange(ref this.addUserEx5Completed, newValue, handler);
                }
                while ((object)inplaceValue != (object)handler);
            }
        }
    }
}
