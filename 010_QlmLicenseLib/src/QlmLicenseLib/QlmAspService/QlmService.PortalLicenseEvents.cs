/*
 * Exposes six completion events on the SOAP client, and every add and remove accessor updates that
 * event's own backing delegate field without taking a lock. Each accessor reads the current
 * delegate, builds a new combined or reduced delegate from that snapshot, and publishes it with
 * Interlocked.CompareExchange. If another thread changed the field in the meantime, the accessor
 * retries with the newer value. This way concurrent subscribe and unsubscribe calls cannot
 * overwrite each other's changes.
 */
namespace QlmLicenseLib.QlmAspService {
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Subscribers live in an immutable multicast delegate, so each accessor installs a whole
        /// new delegate rather than editing the existing one.
        /// </summary>
        public event ReleasePortalLicenseKeyCompletedEventHandler ReleasePortalLicenseKeyCompleted {
            add {
                ReleasePortalLicenseKeyCompletedEventHandler handler2;
                // This snapshot can already be stale when the exchange runs, which is why the swap
                // sits in a retry loop.
                ReleasePortalLicenseKeyCompletedEventHandler handler = this.releasePortalLicenseKeyCompleted;
                do {
                    handler2 = handler;
                    // Delegate.Combine(null, value) returns value, so the first subscriber works
                    // when the field is empty. Combining with a null value returns the snapshot
                    // unchanged.
                    ReleasePortalLicenseKeyCompletedEventHandler handler3 = (ReleasePortalLicenseKeyCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    // CompareExchange stores handler3 only if the field still holds handler2, and
                    // it returns whatever the field held. For example, if another thread installed
                    // D2 after we read D1, it returns D2, the field stays D2, and the loop retries
                    // from D2.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.releasePortalLicenseKeyCompleted, handler3, handler2);
                }
                while ((object)handler != handler2);
            }
            remove {
                ReleasePortalLicenseKeyCompletedEventHandler handler2;
                ReleasePortalLicenseKeyCompletedEventHandler handler = this.releasePortalLicenseKeyCompleted;
                do {
                    handler2 = handler;
                    // Delegate.Remove drops the last occurrence of value's invocation list and
                    // returns null when nothing remains. If value is not subscribed, it returns
                    // handler2 itself, so the exchange writes back the same reference and the loop
                    // ends after one pass.
                    ReleasePortalLicenseKeyCompletedEventHandler handler3 = (ReleasePortalLicenseKeyCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.releasePortalLicenseKeyCompleted, handler3, handler2);
                }
                while ((object)handler != handler2);
            }
        }
        
        /// <summary>
        /// Each event has a separate backing field, so changes to different events never compete in
        /// the same exchange.
        /// </summary>
        public event ActivatePortalCALsCompletedEventHandler ActivatePortalCALsCompleted {
            add {
                ActivatePortalCALsCompletedEventHandler handler2;
                ActivatePortalCALsCompletedEventHandler handler = this.activatePortalCALsCompletedHandler;
                do {
                    handler2 = handler;
                    // Adding the same handler twice gives two entries in the list, and both are
                    // invoked.
                    ActivatePortalCALsCompletedEventHandler handler3 = (ActivatePortalCALsCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.activatePortalCALsCompletedHandler, handler3, handler2);
                }
                while ((object)handler != handler2);
            }
            remove {
                ActivatePortalCALsCompletedEventHandler handler2;
                ActivatePortalCALsCompletedEventHandler handler = this.activatePortalCALsCompletedHandler;
                do {
                    handler2 = handler;
                    // After a failed exchange, the removal is recomputed against the newer
                    // delegate, so a handler added concurrently by another thread is kept.
                    ActivatePortalCALsCompletedEventHandler handler3 = (ActivatePortalCALsCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.activatePortalCALsCompletedHandler, handler3, handler2);
                }
                while ((object)handler != handler2);
            }
        }
        
        public event ReleasePortalCALCompletedEventHandler ReleasePortalCALCompleted {
            add {
                ReleasePortalCALCompletedEventHandler handler2;
                ReleasePortalCALCompletedEventHandler handler = this.releasePortalCALCompletedHandler;
                do {
                    handler2 = handler;
                    // A null value leaves the list unchanged, but the exchange still runs and
                    // succeeds on the first pass unless the field changed.
                    ReleasePortalCALCompletedEventHandler handler3 = (ReleasePortalCALCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.releasePortalCALCompletedHandler, handler3, handler2);
                }
                while ((object)handler != handler2);
            }
            remove {
                ReleasePortalCALCompletedEventHandler handler2;
                ReleasePortalCALCompletedEventHandler handler = this.releasePortalCALCompletedHandler;
                do {
                    handler2 = handler;
                    // If the handler was added twice, one remove call takes away only one of the
                    // two entries.
                    ReleasePortalCALCompletedEventHandler handler3 = (ReleasePortalCALCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.releasePortalCALCompletedHandler, handler3, handler2);
                }
                while ((object)handler != handler2);
            }
        }
        
        /// <summary>
        /// This event uses the same lock-free pattern with its own field, so the same invariants
        /// apply here.
        /// </summary>
        public event UpdateLoggingLevelCompletedEventHandler UpdateLoggingLevelCompleted {
            add {
                UpdateLoggingLevelCompletedEventHandler handler2;
                UpdateLoggingLevelCompletedEventHandler handler = this.updateLoggingLevelCompleted;
                do {
                    handler2 = handler;
                    UpdateLoggingLevelCompletedEventHandler handler3 = (UpdateLoggingLevelCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.updateLoggingLevelCompleted, handler3, handler2);
                }
                while ((object)handler != handler2);
            }
            remove {
                UpdateLoggingLevelCompletedEventHandler handler2;
                UpdateLoggingLevelCompletedEventHandler handler = this.updateLoggingLevelCompleted;
                do {
                    handler2 = handler;
                    // When the field is null, Remove returns null, so unsubscribing from an empty
                    // event is harmless.
                    UpdateLoggingLevelCompletedEventHandler handler3 = (UpdateLoggingLevelCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.updateLoggingLevelCompleted, handler3, handler2);
                }
                while ((object)handler != handler2);
            }
        }
        
        public event DeleteEventsCompletedEventHandler DeleteEventsCompleted {
            add {
                DeleteEventsCompletedEventHandler handler2;
                DeleteEventsCompletedEventHandler handler = this.deleteEventsCompleted;
                do {
                    handler2 = handler;
                    // Under heavy contention the loop may run several times, but each pass either
                    // succeeds or sees a value that another thread has already published.
                    DeleteEventsCompletedEventHandler handler3 = (DeleteEventsCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.deleteEventsCompleted, handler3, handler2);
                }
                while ((object)handler != handler2);
            }
            remove {
                DeleteEventsCompletedEventHandler handler2;
                DeleteEventsCompletedEventHandler handler = this.deleteEventsCompleted;
                do {
                    handler2 = handler;
                    DeleteEventsCompletedEventHandler handler3 = (DeleteEventsCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.deleteEventsCompleted, handler3, handler2);
                }
                while ((object)handler != handler2);
            }
        }
        
        /// <summary>
        /// This event follows the same compare-and-swap pattern as the other five, with its own
        /// backing field.
        /// </summary>
        public event DeleteAuditTrailCompletedEventHandler DeleteAuditTrailCompleted {
            add {
                DeleteAuditTrailCompletedEventHandler handler2;
                DeleteAuditTrailCompletedEventHandler handler = this.deleteAuditTrailCompleted;
                do {
                    handler2 = handler;
                    DeleteAuditTrailCompletedEventHandler handler3 = (DeleteAuditTrailCompletedEventHandler)System.Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.deleteAuditTrailCompleted, handler3, handler2);
                }
                while ((object)handler != handler2);
            }
            remove {
                DeleteAuditTrailCompletedEventHandler handler2;
                DeleteAuditTrailCompletedEventHandler handler = this.deleteAuditTrailCompleted;
                do {
                    handler2 = handler;
                    DeleteAuditTrailCompletedEventHandler handler3 = (DeleteAuditTrailCompletedEventHandler)System.Delegate.Remove(handler2, value);
                    // Until the exchange succeeds, no other thread sees this reduced delegate, so
                    // readers always see a complete invocation list.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.deleteAuditTrailCompleted, handler3, handler2);
                }
                while ((object)handler != handler2);
            }
        }
    }
}
