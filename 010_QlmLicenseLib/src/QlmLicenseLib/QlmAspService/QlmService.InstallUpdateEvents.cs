/*
 * Lets callers subscribe and unsubscribe handlers on six events of the QlmService SOAP client
 * proxy without taking a lock. Each event has its own backing delegate field, and both accessors
 * of every event use the same compare-and-swap retry loop. The loop reads the field, builds a new
 * combined or reduced delegate from that snapshot, and publishes it only if the field still holds
 * the snapshot. Delegates are immutable, so a thread that already read the field keeps a
 * consistent invocation list while another thread replaces it.
 */
namespace QlmLicenseLib.QlmAspService {
    using System;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event AnalyticsAddInstallExCompletedEventHandler AnalyticsAddInstallExCompleted {
            // Adding a handler works on a snapshot rather than mutating the field directly. Two
            // threads subscribing at once could otherwise both read the same list, and the later
            // write would silently drop the other thread's handler.
            add {
                AnalyticsAddInstallExCompletedEventHandler current = this.analyticsAddInstallExCompleted;
                AnalyticsAddInstallExCompletedEventHandler original;
                do {
                    original = current;
                    // Delegate.Combine returns value alone when original is null, which is the
                    // case for the first subscriber. It returns original unchanged when value is
                    // null, so subscribing null leaves the list as it was. Adding the same handler
                    // twice puts it in the list twice.
                    AnalyticsAddInstallExCompletedEventHandler combined = ((AnalyticsAddInstallExCompletedEventHandler)(System.Delegate.Combine(original, value)));
                    // CompareExchange writes combined only if the field still references original,
                    // and it always returns the field's prior value. For example, the field holds
                    // A and this thread is adding B, but another thread first stores A+C. The
                    // exchange then returns A+C, which is not original, so the loop runs again and
                    // stores A+C+B.
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsAddInstallExCompleted, combined, original);
                } while (!object.ReferenceEquals(current, original));
            }
            // Removal uses the same retry loop as adding, so a concurrent add or remove on this
            // event is not lost.
            remove {
                AnalyticsAddInstallExCompletedEventHandler current = this.analyticsAddInstallExCompleted;
                AnalyticsAddInstallExCompletedEventHandler original;
                do {
                    original = current;
                    // Delegate.Remove takes out the last occurrence of value's invocation list. If
                    // value is not subscribed, it returns original unchanged, and the exchange
                    // stores the same reference. Removing the only handler yields null, so the
                    // event goes back to having no subscribers.
                    AnalyticsAddInstallExCompletedEventHandler removed = ((AnalyticsAddInstallExCompletedEventHandler)(System.Delegate.Remove(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsAddInstallExCompleted, removed, original);
                } while (!object.ReferenceEquals(current, original));
            }
        }
        /// <remarks/>
        public event AnalyticsUpdateInstallCompletedEventHandler AnalyticsUpdateInstallCompleted {
            // Uses the same lock-free combine-and-retry pattern as AnalyticsAddInstallExCompleted,
            // applied to the AnalyticsUpdateInstallCompleted backing field.
            add {
                AnalyticsUpdateInstallCompletedEventHandler current = this.analyticsUpdateInstallCompleted;
                AnalyticsUpdateInstallCompletedEventHandler original;
                do {
                    original = current;
                    AnalyticsUpdateInstallCompletedEventHandler combined = ((AnalyticsUpdateInstallCompletedEventHandler)(System.Delegate.Combine(original, value)));
                    // The loop exits only when the returned value is the snapshot this pass
                    // started from.
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsUpdateInstallCompleted, combined, original);
                } while (!object.ReferenceEquals(current, original));
            }
            // Removing from AnalyticsUpdateInstallCompleted follows the same steps; an unknown
            // handler leaves the list untouched.
            remove {
                AnalyticsUpdateInstallCompletedEventHandler current = this.analyticsUpdateInstallCompleted;
                AnalyticsUpdateInstallCompletedEventHandler original;
                do {
                    original = current;
                    AnalyticsUpdateInstallCompletedEventHandler removed = ((AnalyticsUpdateInstallCompletedEventHandler)(System.Delegate.Remove(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsUpdateInstallCompleted, removed, original);
                } while (!object.ReferenceEquals(current, original));
            }
        }
        /// <remarks/>
        public event AnalyticsUpdateInstallExCompletedEventHandler AnalyticsUpdateInstallExCompleted {
            // Adding to AnalyticsUpdateInstallExCompleted follows the same snapshot, combine and
            // compare-and-swap pattern.
            add {
                AnalyticsUpdateInstallExCompletedEventHandler current = this.analyticsUpdateInstallExCompleted;
                AnalyticsUpdateInstallExCompletedEventHandler original;
                do {
                    original = current;
                    AnalyticsUpdateInstallExCompletedEventHandler combined = ((AnalyticsUpdateInstallExCompletedEventHandler)(System.Delegate.Combine(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsUpdateInstallExCompleted, combined, original);
                } while (!object.ReferenceEquals(current, original));
            }
            // Removing from AnalyticsUpdateInstallExCompleted also retries until no other thread
            // changed the field between its read and its swap.
            remove {
                AnalyticsUpdateInstallExCompletedEventHandler current = this.analyticsUpdateInstallExCompleted;
                AnalyticsUpdateInstallExCompletedEventHandler original;
                do {
                    original = current;
                    AnalyticsUpdateInstallExCompletedEventHandler removed = ((AnalyticsUpdateInstallExCompletedEventHandler)(System.Delegate.Remove(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsUpdateInstallExCompleted, removed, original);
                } while (!object.ReferenceEquals(current, original));
            }
        }
        /// <remarks/>
        public event RemoveInstallCompletedEventHandler RemoveInstallCompleted {
            // Adding to RemoveInstallCompleted uses the same lock-free pattern on that event's own
            // field.
            add {
                RemoveInstallCompletedEventHandler current = this.removeInstallCompleted;
                RemoveInstallCompletedEventHandler original;
                do {
                    original = current;
                    RemoveInstallCompletedEventHandler combined = ((RemoveInstallCompletedEventHandler)(System.Delegate.Combine(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.removeInstallCompleted, combined, original);
                } while (!object.ReferenceEquals(current, original));
            }
            // Removing from RemoveInstallCompleted drops only the last matching subscription when
            // a handler was added more than once.
            remove {
                RemoveInstallCompletedEventHandler current = this.removeInstallCompleted;
                RemoveInstallCompletedEventHandler original;
                do {
                    original = current;
                    RemoveInstallCompletedEventHandler removed = ((RemoveInstallCompletedEventHandler)(System.Delegate.Remove(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.removeInstallCompleted, removed, original);
                } while (!object.ReferenceEquals(current, original));
            }
        }
        /// <remarks/>
        public event AnalyticsUpdateLastAccessedDateCompletedEventHandler AnalyticsUpdateLastAccessedDateCompleted {
            // Adding to AnalyticsUpdateLastAccessedDateCompleted uses the same retry loop.
            add {
                AnalyticsUpdateLastAccessedDateCompletedEventHandler current = this.analyticsUpdateLastAccessedDateCompleted;
                AnalyticsUpdateLastAccessedDateCompletedEventHandler original;
                do {
                    original = current;
                    AnalyticsUpdateLastAccessedDateCompletedEventHandler combined = ((AnalyticsUpdateLastAccessedDateCompletedEventHandler)(System.Delegate.Combine(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsUpdateLastAccessedDateCompleted, combined, original);
                } while (!object.ReferenceEquals(current, original));
            }
            // Removing from AnalyticsUpdateLastAccessedDateCompleted can leave the field null once
            // the final handler is gone.
            remove {
                AnalyticsUpdateLastAccessedDateCompletedEventHandler current = this.analyticsUpdateLastAccessedDateCompleted;
                AnalyticsUpdateLastAccessedDateCompletedEventHandler original;
                do {
                    original = current;
                    AnalyticsUpdateLastAccessedDateCompletedEventHandler removed = ((AnalyticsUpdateLastAccessedDateCompletedEventHandler)(System.Delegate.Remove(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsUpdateLastAccessedDateCompleted, removed, original);
                } while (!object.ReferenceEquals(current, original));
            }
        }
        /// <remarks/>
        public event AnalyticsRemoveInstallCompletedEventHandler AnalyticsRemoveInstallCompleted {
            // Adding to AnalyticsRemoveInstallCompleted uses the same retry loop on its own
            // backing field.
            add {
                AnalyticsRemoveInstallCompletedEventHandler current = this.analyticsRemoveInstallCompleted;
                AnalyticsRemoveInstallCompletedEventHandler original;
                do {
                    original = current;
                    AnalyticsRemoveInstallCompletedEventHandler combined = ((AnalyticsRemoveInstallCompletedEventHandler)(System.Delegate.Combine(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsRemoveInstallCompleted, combined, original);
                } while (!object.ReferenceEquals(current, original));
            }
            // Removing from AnalyticsRemoveInstallCompleted uses the same loop, so a concurrent
            // add on this event cannot cancel out the removal.
            remove {
                AnalyticsRemoveInstallCompletedEventHandler current = this.analyticsRemoveInstallCompleted;
                AnalyticsRemoveInstallCompletedEventHandler original;
                do {
                    original = current;
                    AnalyticsRemoveInstallCompletedEventHandler removed = ((AnalyticsRemoveInstallCompletedEventHandler)(System.Delegate.Remove(original, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsRemoveInstallCompleted, removed, original);
                } while (!object.ReferenceEquals(current, original));
            }
        }
    }
}
