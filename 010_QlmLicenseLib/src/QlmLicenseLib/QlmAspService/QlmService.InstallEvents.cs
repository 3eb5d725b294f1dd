/*
 * Six events each keep their subscribers in a delegate field and change it with lock-free add and
 * remove accessors, so threads that subscribe or unsubscribe at the same time do not overwrite
 * each other. Each accessor takes a snapshot of the field and builds a new delegate from it. It
 * publishes that delegate with a compare-and-swap that succeeds only if the field still holds the
 * snapshot. When another thread changed the field first, the accessor retries from the value it
 * found there. The accessors need no lock and no particular call order.
 */
namespace QlmLicenseLib.QlmAspService {
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The invocation list of a delegate never changes, so each attempt builds a new combined
        /// delegate instead of editing the stored one.
        /// </summary>
        public event AnalyticsAddInstallHttpCompletedEventHandler AnalyticsAddInstallHttpCompleted {
            add {
                // Snapshot of the current subscribers; every loop pass starts from whatever the
                // field held on the previous attempt.
                AnalyticsAddInstallHttpCompletedEventHandler current = this.analyticsAddInstallHttpCompletedHandler;
                AnalyticsAddInstallHttpCompletedEventHandler original;
                do {
                    original = current;
                    // Combine with a null original returns value itself, and a null value returns
                    // original unchanged. Adding a handler that is already subscribed keeps both
                    // copies, so h then h gives a list of two h entries.
                    AnalyticsAddInstallHttpCompletedEventHandler combined = global::System.Delegate.Combine(original, value) as global::QlmLicenseLib.QlmAspService.AnalyticsAddInstallHttpCompletedEventHandler;
                    // CompareExchange writes combined only if the field still references original,
                    // and it always returns the prior field value. If another thread swapped in a
                    // different list meanwhile, that value differs from original and the loop
                    // rebuilds from it, so neither thread's change is lost.
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsAddInstallHttpCompletedHandler, combined, original);
                } while ((object)current != (object)original);
            }
            // Unsubscribing follows the same snapshot, rebuild and swap cycle as subscribing.
            remove {
                AnalyticsAddInstallHttpCompletedEventHandler current = this.analyticsAddInstallHttpCompletedHandler;
                AnalyticsAddInstallHttpCompletedEventHandler original;
                do {
                    original = current;
                    // Remove takes out the last occurrence of value's invocation list. For h, g,
                    // h, removing h leaves h, g. If value is not subscribed, the result is
                    // original itself, so the swap stores the same reference. Removing the only
                    // handler yields null and empties the field.
                    AnalyticsAddInstallHttpCompletedEventHandler reduced = global::System.Delegate.Remove(original, value) as global::QlmLicenseLib.QlmAspService.AnalyticsAddInstallHttpCompletedEventHandler;
                    // The retry condition compares with object casts because delegate equality is
                    // by value. A different but equal-valued list placed by another thread would
                    // otherwise look like success, even though CompareExchange, which compares
                    // references, did not swap.
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsAddInstallHttpCompletedHandler, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        /// <summary>
        /// Same lock-free pattern, applied to its own delegate field, so this event's subscribers
        /// never affect the others.
        /// </summary>
        public event AnalyticsUpdateInstallHttpCompletedEventHandler AnalyticsUpdateInstallHttpCompleted {
            add {
                AnalyticsUpdateInstallHttpCompletedEventHandler current = this.analyticsUpdateInstallHttpCompletedHandler;
                AnalyticsUpdateInstallHttpCompletedEventHandler original;
                do {
                    original = current;
                    AnalyticsUpdateInstallHttpCompletedEventHandler combined = global::System.Delegate.Combine(original, value) as global::QlmLicenseLib.QlmAspService.AnalyticsUpdateInstallHttpCompletedEventHandler;
                    // A failed swap gives back the newer list, and the next pass combines value
                    // into that list.
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsUpdateInstallHttpCompletedHandler, combined, original);
                } while ((object)current != (object)original);
            }
            // Remove has the same duplicate and missing-handler behavior as the removers above.
            remove {
                AnalyticsUpdateInstallHttpCompletedEventHandler current = this.analyticsUpdateInstallHttpCompletedHandler;
                AnalyticsUpdateInstallHttpCompletedEventHandler original;
                do {
                    original = current;
                    // The result of the as cast is null only when no handlers remain, because
                    // removing from a list of this event type yields the same type.
                    AnalyticsUpdateInstallHttpCompletedEventHandler reduced = global::System.Delegate.Remove(original, value) as global::QlmLicenseLib.QlmAspService.AnalyticsUpdateInstallHttpCompletedEventHandler;
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsUpdateInstallHttpCompletedHandler, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        /// <summary>
        /// Same pattern again, with its own field and handler type.
        /// </summary>
        public event AnalyticsUpdateLastAccessedDateHttpCompletedEventHandler AnalyticsUpdateLastAccessedDateHttpCompleted {
            add {
                AnalyticsUpdateLastAccessedDateHttpCompletedEventHandler current = this.analyticsUpdateLastAccessedDateHttpCompletedHandler;
                AnalyticsUpdateLastAccessedDateHttpCompletedEventHandler original;
                do {
                    original = current;
                    AnalyticsUpdateLastAccessedDateHttpCompletedEventHandler combined = global::System.Delegate.Combine(original, value) as global::QlmLicenseLib.QlmAspService.AnalyticsUpdateLastAccessedDateHttpCompletedEventHandler;
                    // The loop ends on the first pass when no other thread touched the field
                    // between the read and the swap.
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsUpdateLastAccessedDateHttpCompletedHandler, combined, original);
                } while ((object)current != (object)original);
            }
            // Removal retries exactly like addition when a concurrent change wins the race.
            remove {
                AnalyticsUpdateLastAccessedDateHttpCompletedEventHandler current = this.analyticsUpdateLastAccessedDateHttpCompletedHandler;
                AnalyticsUpdateLastAccessedDateHttpCompletedEventHandler original;
                do {
                    original = current;
                    // Removing a handler subscribed twice drops only one copy, so the handler
                    // still runs once per raise.
                    AnalyticsUpdateLastAccessedDateHttpCompletedEventHandler reduced = global::System.Delegate.Remove(original, value) as global::QlmLicenseLib.QlmAspService.AnalyticsUpdateLastAccessedDateHttpCompletedEventHandler;
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsUpdateLastAccessedDateHttpCompletedHandler, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        /// <summary>
        /// Same lock-free subscription pattern for this event's field.
        /// </summary>
        public event AnalyticsRemoveInstallHttpCompletedEventHandler AnalyticsRemoveInstallHttpCompleted {
            add {
                AnalyticsRemoveInstallHttpCompletedEventHandler current = this.analyticsRemoveInstallHttpCompletedHandler;
                AnalyticsRemoveInstallHttpCompletedEventHandler original;
                do {
                    original = current;
                    // Combine keeps the order of subscription: earlier handlers stay ahead of
                    // value in the list.
                    AnalyticsRemoveInstallHttpCompletedEventHandler combined = global::System.Delegate.Combine(original, value) as global::QlmLicenseLib.QlmAspService.AnalyticsRemoveInstallHttpCompletedEventHandler;
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsRemoveInstallHttpCompletedHandler, combined, original);
                } while ((object)current != (object)original);
            }
            // Unsubscribing an absent handler is harmless: the list is unchanged and the swap
            // succeeds at once.
            remove {
                AnalyticsRemoveInstallHttpCompletedEventHandler current = this.analyticsRemoveInstallHttpCompletedHandler;
                AnalyticsRemoveInstallHttpCompletedEventHandler original;
                do {
                    original = current;
                    AnalyticsRemoveInstallHttpCompletedEventHandler reduced = global::System.Delegate.Remove(original, value) as global::QlmLicenseLib.QlmAspService.AnalyticsRemoveInstallHttpCompletedEventHandler;
                    // The swap publishes the reduced list as a single reference write, so a reader
                    // sees either the old list or the new one.
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsRemoveInstallHttpCompletedHandler, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        /// <summary>
        /// Same pattern; its field holds only this event's handlers.
        /// </summary>
        public event AddInstallCompletedEventHandler AddInstallCompleted {
            add {
                AddInstallCompletedEventHandler current = this.addInstallCompletedHandler;
                AddInstallCompletedEventHandler original;
                do {
                    original = current;
                    // Subscribing a null value leaves the stored list unchanged.
                    AddInstallCompletedEventHandler combined = global::System.Delegate.Combine(original, value) as global::QlmLicenseLib.QlmAspService.AddInstallCompletedEventHandler;
                    current = System.Threading.Interlocked.CompareExchange(ref this.addInstallCompletedHandler, combined, original);
                } while ((object)current != (object)original);
            }
            // Removal mirrors the accessors above.
            remove {
                AddInstallCompletedEventHandler current = this.addInstallCompletedHandler;
                AddInstallCompletedEventHandler original;
                do {
                    original = current;
                    // Taking away the last subscriber makes reduced null, which CompareExchange
                    // stores like any other value.
                    AddInstallCompletedEventHandler reduced = global::System.Delegate.Remove(original, value) as global::QlmLicenseLib.QlmAspService.AddInstallCompletedEventHandler;
                    current = System.Threading.Interlocked.CompareExchange(ref this.addInstallCompletedHandler, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        /// <summary>
        /// Last event with the same lock-free add and remove loops over its own field.
        /// </summary>
        public event AnalyticsAddInstallCompletedEventHandler AnalyticsAddInstallCompleted {
            add {
                AnalyticsAddInstallCompletedEventHandler current = this.analyticsAddInstallCompletedHandler;
                AnalyticsAddInstallCompletedEventHandler original;
                do {
                    original = current;
                    // The combined list includes every handler from the snapshot plus value.
                    AnalyticsAddInstallCompletedEventHandler combined = global::System.Delegate.Combine(original, value) as global::QlmLicenseLib.QlmAspService.AnalyticsAddInstallCompletedEventHandler;
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsAddInstallCompletedHandler, combined, original);
                } while ((object)current != (object)original);
            }
            // Same removal loop; no handler is removed twice even when several threads race.
            remove {
                AnalyticsAddInstallCompletedEventHandler current = this.analyticsAddInstallCompletedHandler;
                AnalyticsAddInstallCompletedEventHandler original;
                do {
                    original = current;
                    AnalyticsAddInstallCompletedEventHandler reduced = global::System.Delegate.Remove(original, value) as global::QlmLicenseLib.QlmAspService.AnalyticsAddInstallCompletedEventHandler;
                    // Retrying from current means each unsubscribe takes effect against the latest
                    // published list.
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsAddInstallCompletedHandler, reduced, original);
                } while ((object)current != (object)original);
            }
        }
    }
}
