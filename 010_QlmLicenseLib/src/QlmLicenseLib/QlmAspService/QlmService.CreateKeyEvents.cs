/*
 * Exposes six completion events on the QlmService SOAP client, which derives from
 * SoapHttpClientProtocol, each with hand-written add and remove accessors. Every accessor follows
 * one pattern: snapshot the event's backing delegate field, build a new delegate from that
 * snapshot and the handler passed in, then publish it with Interlocked.CompareExchange, retrying
 * until no other thread changed the field in between. Adding goes through DelegateCombiner.Combine
 * and removing through DelegateRemover.Remove. Each event reads and writes only its own backing
 * field, so the six events share no state.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        public event TestUrlCompletedEventHandler TestUrlCompleted {
            // Subscribes a handler without a lock; concurrent subscribers cannot overwrite each
            // other's additions because a stale write is rejected and retried.
            add {
                // The snapshot taken here is the base for the first attempt; later attempts use
                // whatever CompareExchange reports as the field's current value.
                TestUrlCompletedEventHandler current = testUrlCompletedHandler;
                TestUrlCompletedEventHandler previous;
                do {
                    previous = current;
                    // Built from the snapshot rather than the live field, so this value is only
                    // valid if the field has not moved since the snapshot; the cast throws
                    // InvalidCastException if the combiner returns a delegate of another type.
                    TestUrlCompletedEventHandler combined = (TestUrlCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    // CompareExchange stores combined only if the field still holds previous, and
                    // it returns what it found. Example: threads adding A and B both snapshot
                    // null; the first stores its result, the second gets that result back instead
                    // of null, loops, and combines B onto it, so neither handler is lost.
                    current = System.Threading.Interlocked.CompareExchange(ref testUrlCompletedHandler, combined, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
            // Unsubscribing mirrors the add accessor. The same retry loop keeps a removal from
            // undoing a handler that another thread added at the same time.
            remove {
                TestUrlCompletedEventHandler current = testUrlCompletedHandler;
                TestUrlCompletedEventHandler previous;
                do {
                    previous = current;
                    // The reduced delegate is computed from the snapshot, so a concurrent change
                    // to the field makes it stale and forces another pass.
                    TestUrlCompletedEventHandler reduced = (TestUrlCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    // The loop ends only when the value returned here equals the snapshot, meaning
                    // the reduced delegate was actually stored.
                    current = System.Threading.Interlocked.CompareExchange(ref testUrlCompletedHandler, reduced, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
        }
        
        /// <remarks/>
        public event CreateActivationKeyCompletedEventHandler CreateActivationKeyCompleted {
            // Uses the same compare-and-swap loop, applied to its own backing field.
            add {
                CreateActivationKeyCompletedEventHandler current = createActivationKeyCompletedHandler;
                CreateActivationKeyCompletedEventHandler previous;
                do {
                    previous = current;
                    CreateActivationKeyCompletedEventHandler combined = (CreateActivationKeyCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref createActivationKeyCompletedHandler, combined, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
            // Works like the other remove accessors: it retries until the reduced delegate
            // replaces exactly the snapshot it was computed from.
            remove {
                CreateActivationKeyCompletedEventHandler current = createActivationKeyCompletedHandler;
                CreateActivationKeyCompletedEventHandler previous;
                do {
                    previous = current;
                    CreateActivationKeyCompletedEventHandler reduced = (CreateActivationKeyCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref createActivationKeyCompletedHandler, reduced, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
        }
        
        /// <remarks/>
        public event CreateOrderCompletedEventHandler CreateOrderCompleted {
            add {
                // pdf is the backing field for this event; it appears in both reads and both
                // CompareExchange calls, so a rename must touch all four.
                CreateOrderCompletedEventHandler current = pdf;
                CreateOrderCompletedEventHandler previous;
                do {
                    previous = current;
                    CreateOrderCompletedEventHandler combined = (CreateOrderCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref pdf, combined, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
            // Removes from pdf with the same retry rule; any code raising CreateOrderCompleted has
            // to read pdf for the change to be seen.
            remove {
                CreateOrderCompletedEventHandler current = pdf;
                CreateOrderCompletedEventHandler previous;
                do {
                    previous = current;
                    CreateOrderCompletedEventHandler reduced = (CreateOrderCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref pdf, reduced, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
        }
        
        /// <remarks/>
        public event CreateComputerBoundTrialKeyCompletedEventHandler CreateComputerBoundTrialKeyCompleted {
            // Same lock-free subscription scheme, kept separate so handlers of this event never
            // mix with those of the Ex variant below.
            add {
                CreateComputerBoundTrialKeyCompletedEventHandler current = createComputerBoundTrialKeyCompletedHandler;
                CreateComputerBoundTrialKeyCompletedEventHandler previous;
                do {
                    previous = current;
                    CreateComputerBoundTrialKeyCompletedEventHandler combined = (CreateComputerBoundTrialKeyCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref createComputerBoundTrialKeyCompletedHandler, combined, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
            // The retry matters when handlers are detached while the service call is still in
            // flight.
            remove {
                CreateComputerBoundTrialKeyCompletedEventHandler current = createComputerBoundTrialKeyCompletedHandler;
                CreateComputerBoundTrialKeyCompletedEventHandler previous;
                do {
                    previous = current;
                    CreateComputerBoundTrialKeyCompletedEventHandler reduced = (CreateComputerBoundTrialKeyCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref createComputerBoundTrialKeyCompletedHandler, reduced, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
        }
        
        /// <remarks/>
        public event CreateComputerBoundTrialKeyExCompletedEventHandler CreateComputerBoundTrialKeyExCompleted {
            // Has its own backing field and its own handler type, and the cast inside the loop
            // depends on that type.
            add {
                CreateComputerBoundTrialKeyExCompletedEventHandler current = createComputerBoundTrialKeyExCompletedHandler;
                CreateComputerBoundTrialKeyExCompletedEventHandler previous;
                do {
                    previous = current;
                    CreateComputerBoundTrialKeyExCompletedEventHandler combined = (CreateComputerBoundTrialKeyExCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref createComputerBoundTrialKeyExCompletedHandler, combined, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
            // Removal uses the same snapshot, reduce and swap steps as every other event here.
            remove {
                CreateComputerBoundTrialKeyExCompletedEventHandler current = createComputerBoundTrialKeyExCompletedHandler;
                CreateComputerBoundTrialKeyExCompletedEventHandler previous;
                do {
                    previous = current;
                    CreateComputerBoundTrialKeyExCompletedEventHandler reduced = (CreateComputerBoundTrialKeyExCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref createComputerBoundTrialKeyExCompletedHandler, reduced, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
        }
        
        /// <remarks/>
        public event CreateActivationKeyWithExpiryDateEx4CompletedEventHandler CreateActivationKeyWithExpiryDateEx4Completed {
            // Follows the same pattern for the Ex4 expiry-date key creation event, with a separate
            // delegate field.
            add {
                CreateActivationKeyWithExpiryDateEx4CompletedEventHandler current = createActivationKeyWithExpiryDateEx4CompletedHandler;
                CreateActivationKeyWithExpiryDateEx4CompletedEventHandler previous;
                do {
                    previous = current;
                    CreateActivationKeyWithExpiryDateEx4CompletedEventHandler combined = (CreateActivationKeyWithExpiryDateEx4CompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref createActivationKeyWithExpiryDateEx4CompletedHandler, combined, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
            // The last accessor in the file. It still reads the field again each time round the
            // loop instead of reusing its first snapshot.
            remove {
                CreateActivationKeyWithExpiryDateEx4CompletedEventHandler current = createActivationKeyWithExpiryDateEx4CompletedHandler;
                CreateActivationKeyWithExpiryDateEx4CompletedEventHandler previous;
                do {
                    previous = current;
                    CreateActivationKeyWithExpiryDateEx4CompletedEventHandler reduced = (CreateActivationKeyWithExpiryDateEx4CompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref createActivationKeyWithExpiryDateEx4CompletedHandler, reduced, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
        }
    }
}
