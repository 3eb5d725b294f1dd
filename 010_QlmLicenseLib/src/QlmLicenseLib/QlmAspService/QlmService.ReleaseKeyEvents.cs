/*
 * Manages subscriptions to six completion events on the SOAP client, each backed by its own
 * delegate field, without taking a lock. Every add and remove accessor reads a snapshot of its
 * field, builds a new combined or reduced delegate from it, and publishes that with
 * Interlocked.CompareExchange. If another thread changed the field in the meantime, the accessor
 * retries from the value it found. Handlers can therefore be attached or detached from several
 * threads at once without losing a concurrent change.
 */
namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event ReleaseKeyExCompletedEventHandler ReleaseKeyExCompleted {
            // Delegates are immutable, so Combine below returns a new instance and never alters
            // the snapshot that other threads may still be holding or invoking.
            add {
                // This first read is only a starting guess; the loop replaces it with the field's
                // actual value whenever the exchange fails.
                ReleaseKeyExCompletedEventHandler current = releaseKeyExCompletedHandler;
                ReleaseKeyExCompletedEventHandler comparand;
                // The object casts in the loop condition force a reference comparison, because
                // delegate == compares invocation lists and could end the loop on an equal but
                // distinct instance that was never stored.
                do {
                    comparand = current;
                    // With a null snapshot (no subscribers yet), Combine returns value itself, so
                    // the first handler becomes the whole list; a null value leaves the snapshot
                    // unchanged.
                    ReleaseKeyExCompletedEventHandler combined = (ReleaseKeyExCompletedEventHandler)Delegate.Combine(comparand, value);
                    // CompareExchange stores combined only if the field still holds comparand, and
                    // it returns what it found. Example: the snapshot is A, another thread stores
                    // A+Y first, the call returns A+Y, the loop repeats and builds A+Y+X, so
                    // neither handler is lost.
                    current = System.Threading.Interlocked.CompareExchange(ref releaseKeyExCompletedHandler, combined, comparand);
                } while ((object)current != (object)comparand);
            }
            // Unsubscribing follows the same snapshot, build and exchange loop, with
            // Delegate.Remove in place of Combine.
            remove {
                ReleaseKeyExCompletedEventHandler current = releaseKeyExCompletedHandler;
                ReleaseKeyExCompletedEventHandler comparand;
                do {
                    comparand = current;
                    // Remove drops the last occurrence of value's invocation list. If it is
                    // absent, the snapshot comes back unchanged and the exchange still succeeds.
                    // Removing the only handler yields null, which leaves the event with no
                    // subscribers.
                    ReleaseKeyExCompletedEventHandler remaining = (ReleaseKeyExCompletedEventHandler)Delegate.Remove(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange(ref releaseKeyExCompletedHandler, remaining, comparand);
                } while ((object)current != (object)comparand);
            }
        }
        
        /// <remarks/>
        public event ReleaseKeyEx2CompletedEventHandler ReleaseKeyEx2Completed {
            // Same pattern as ReleaseKeyExCompleted, but on a separate field, so contention on one
            // event never forces retries on another.
            add {
                ReleaseKeyEx2CompletedEventHandler current = releaseKeyEx2CompletedHandler;
                ReleaseKeyEx2CompletedEventHandler comparand;
                do {
                    comparand = current;
                    ReleaseKeyEx2CompletedEventHandler combined = (ReleaseKeyEx2CompletedEventHandler)Delegate.Combine(comparand, value);
                    // A failed exchange here only means another add or remove on this event won
                    // the race; the returned value becomes the next comparand.
                    current = System.Threading.Interlocked.CompareExchange(ref releaseKeyEx2CompletedHandler, combined, comparand);
                } while ((object)current != (object)comparand);
            }
            // Detaching mirrors the add accessor above.
            remove {
                ReleaseKeyEx2CompletedEventHandler current = releaseKeyEx2CompletedHandler;
                ReleaseKeyEx2CompletedEventHandler comparand;
                do {
                    comparand = current;
                    // A handler that was attached twice needs two removals, because each Remove
                    // strips only one occurrence.
                    ReleaseKeyEx2CompletedEventHandler remaining = (ReleaseKeyEx2CompletedEventHandler)Delegate.Remove(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange(ref releaseKeyEx2CompletedHandler, remaining, comparand);
                } while ((object)current != (object)comparand);
            }
        }
        
        /// <remarks/>
        public event ReleaseKeyEx3CompletedEventHandler ReleaseKeyEx3Completed {
            // Same lock-free add as the events above, applied to its own backing field.
            add {
                ReleaseKeyEx3CompletedEventHandler current = releaseKeyEx3CompletedHandler;
                ReleaseKeyEx3CompletedEventHandler comparand;
                do {
                    comparand = current;
                    ReleaseKeyEx3CompletedEventHandler combined = (ReleaseKeyEx3CompletedEventHandler)Delegate.Combine(comparand, value);
                    // The loop ends only once the field held exactly the snapshot that combined
                    // was built from.
                    current = System.Threading.Interlocked.CompareExchange(ref releaseKeyEx3CompletedHandler, combined, comparand);
                } while ((object)current != (object)comparand);
            }
            // Detaching uses the same retry loop as the other remove accessors.
            remove {
                ReleaseKeyEx3CompletedEventHandler current = releaseKeyEx3CompletedHandler;
                ReleaseKeyEx3CompletedEventHandler comparand;
                do {
                    comparand = current;
                    ReleaseKeyEx3CompletedEventHandler remaining = (ReleaseKeyEx3CompletedEventHandler)Delegate.Remove(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange(ref releaseKeyEx3CompletedHandler, remaining, comparand);
                } while ((object)current != (object)comparand);
            }
        }
        
        /// <remarks/>
        public event ReleaseKeyEx4CompletedEventHandler ReleaseKeyEx4Completed {
            // Same compare-exchange subscription pattern, on its own field.
            add {
                ReleaseKeyEx4CompletedEventHandler current = releaseKeyEx4CompletedHandler;
                ReleaseKeyEx4CompletedEventHandler comparand;
                do {
                    comparand = current;
                    ReleaseKeyEx4CompletedEventHandler combined = (ReleaseKeyEx4CompletedEventHandler)Delegate.Combine(comparand, value);
                    // Retries repeat Combine on the fresh value, so a handler added by a racing
                    // thread stays in the list.
                    current = System.Threading.Interlocked.CompareExchange(ref releaseKeyEx4CompletedHandler, combined, comparand);
                } while ((object)current != (object)comparand);
            }
            // Removal mirrors the add above; a missing handler leaves the list as it was.
            remove {
                ReleaseKeyEx4CompletedEventHandler current = releaseKeyEx4CompletedHandler;
                ReleaseKeyEx4CompletedEventHandler comparand;
                do {
                    comparand = current;
                    ReleaseKeyEx4CompletedEventHandler remaining = (ReleaseKeyEx4CompletedEventHandler)Delegate.Remove(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange(ref releaseKeyEx4CompletedHandler, remaining, comparand);
                } while ((object)current != (object)comparand);
            }
        }
        
        /// <remarks/>
        public event RenewMaintenancePlanExCompletedEventHandler RenewMaintenancePlanExCompleted {
            // Same lock-free add as the other events, applied to its own backing field.
            add {
                RenewMaintenancePlanExCompletedEventHandler current = renewMaintenancePlanExCompletedHandler;
                RenewMaintenancePlanExCompletedEventHandler comparand;
                do {
                    comparand = current;
                    RenewMaintenancePlanExCompletedEventHandler combined = (RenewMaintenancePlanExCompletedEventHandler)Delegate.Combine(comparand, value);
                    // The exchange only publishes combined when no other thread has replaced the
                    // field since the snapshot.
                    current = System.Threading.Interlocked.CompareExchange(ref renewMaintenancePlanExCompletedHandler, combined, comparand);
                } while ((object)current != (object)comparand);
            }
            // Same retry loop, reducing the list with Delegate.Remove.
            remove {
                RenewMaintenancePlanExCompletedEventHandler current = renewMaintenancePlanExCompletedHandler;
                RenewMaintenancePlanExCompletedEventHandler comparand;
                do {
                    comparand = current;
                    RenewMaintenancePlanExCompletedEventHandler remaining = (RenewMaintenancePlanExCompletedEventHandler)Delegate.Remove(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange(ref renewMaintenancePlanExCompletedHandler, remaining, comparand);
                } while ((object)current != (object)comparand);
            }
        }
        
        /// <remarks/>
        public event SubscribeToMailListCompletedEventHandler SubscribeToMailListCompleted {
            // The final event follows the identical compare-exchange pattern on its own field.
            add {
                SubscribeToMailListCompletedEventHandler current = subscribeToMailListCompletedHandler;
                SubscribeToMailListCompletedEventHandler comparand;
                do {
                    comparand = current;
                    SubscribeToMailListCompletedEventHandler combined = (SubscribeToMailListCompletedEventHandler)Delegate.Combine(comparand, value);
                    // On a lost race the loop rebuilds the list from the returned value rather
                    // than overwriting it.
                    current = System.Threading.Interlocked.CompareExchange(ref subscribeToMailListCompletedHandler, combined, comparand);
                } while ((object)current != (object)comparand);
            }
            // Detaching mirrors the other remove accessors; removing the last handler sets the
            // field to null.
            remove {
                SubscribeToMailListCompletedEventHandler current = subscribeToMailListCompletedHandler;
                SubscribeToMailListCompletedEventHandler comparand;
                do {
                    comparand = current;
                    SubscribeToMailListCompletedEventHandler remaining = (SubscribeToMailListCompletedEventHandler)Delegate.Remove(comparand, value);
                    current = System.Threading.Interlocked.CompareExchange(ref subscribeToMailListCompletedHandler, remaining, comparand);
                } while ((object)current != (object)comparand);
            }
        }
    }
}
