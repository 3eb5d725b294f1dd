/*
 * Exposes six completion events for schema requests on the SOAP client, and each one is backed by
 * its own delegate field that no other event touches. Every add and remove accessor reads its
 * field once and builds a new delegate from that snapshot. It then publishes the result with
 * Interlocked.CompareExchange, retrying until no other thread changed the field in between.
 * Subscribing and unsubscribing take no lock, can run on any thread in any order, and need no
 * setup call first.
 */
namespace QlmLicenseLib.QlmAspService {
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event GetActivationAttemptsSchemaCompletedEventHandler GetActivationAttemptsSchemaCompleted {
            // Lock-free subscribe. The loop ends only when the field still held the snapshot at
            // the moment of the swap, so this add never overwrites a handler that another thread
            // added at the same time.
            add {
                // The field is read once before the loop. Later passes reuse the value that
                // CompareExchange returned instead of reading the field again.
                GetActivationAttemptsSchemaCompletedEventHandler l = activationAttemptsHandler;
                GetActivationAttemptsSchemaCompletedEventHandler j, k;
                do {
                    j = l;
                    // k is built from the local snapshot j, never from the field, so the field is
                    // changed only through the CompareExchange below. Combine may run more than
                    // once under contention, so it must have no side effects beyond returning the
                    // new delegate.
                    k = ((GetActivationAttemptsSchemaCompletedEventHandler)(DelegateCombiner.Combine(j, value)));
                    // CompareExchange stores k only if the field still references j, and it
                    // returns the field's prior value either way. For example, this thread reads
                    // null, then another thread publishes handler X. This swap finds X instead of
                    // null, stores nothing and returns X, so the next pass combines onto X.
                    l = System.Threading.Interlocked.CompareExchange(ref activationAttemptsHandler, k, j);
                }
                while (((object)l != (object)j));
            }
            // Unsubscribe follows the same retry pattern as add. It differs only in the call that
            // derives the new delegate from the snapshot.
            remove {
                GetActivationAttemptsSchemaCompletedEventHandler l = activationAttemptsHandler;
                GetActivationAttemptsSchemaCompletedEventHandler j, k;
                do {
                    j = l;
                    // Remove works on the snapshot j. When the loop retries, it is called again
                    // on the newer list, so the removal is applied to whatever list actually gets
                    // published.
                    k = ((GetActivationAttemptsSchemaCompletedEventHandler)(DelegateRemover.Remove(j, value)));
                    // The casts to object in the loop condition force a reference comparison,
                    // which matches the reference check CompareExchange makes. The delegate ==
                    // operator compares invocation lists instead, so it could accept a different
                    // but equal list after a failed swap.
                    l = System.Threading.Interlocked.CompareExchange(ref activationAttemptsHandler, k, j);
                }
                while (((object)l != (object)j));
            }
        }
        
        /// <remarks/>
        public event GetActivationLogSchemaCompletedEventHandler GetActivationLogSchemaCompleted {
            // This is the same compare-and-swap loop over activationLogHandler, with m playing the
            // role that l plays in the other accessors.
            add {
                GetActivationLogSchemaCompletedEventHandler m = activationLogHandler;
                GetActivationLogSchemaCompletedEventHandler j, k;
                do {
                    j = m;
                    k = ((GetActivationLogSchemaCompletedEventHandler)(DelegateCombiner.Combine(j, value)));
                    m = System.Threading.Interlocked.CompareExchange(ref activationLogHandler, k, j);
                }
                while (((object)m != (object)j));
            }
            // This retries the removal against activationLogHandler until the swap succeeds,
            // exactly as for the first event.
            remove {
                GetActivationLogSchemaCompletedEventHandler l = activationLogHandler;
                GetActivationLogSchemaCompletedEventHandler j, k;
                do {
                    j = l;
                    k = ((GetActivationLogSchemaCompletedEventHandler)(DelegateRemover.Remove(j, value)));
                    l = System.Threading.Interlocked.CompareExchange(ref activationLogHandler, k, j);
                }
                while (((object)l != (object)j));
            }
        }
        
        /// <remarks/>
        public event GetAuditTrailSchemaCompletedEventHandler GetAuditTrailSchemaCompleted {
            // Each event guards only its own field, so contention on one event never forces a
            // retry on another.
            add {
                GetAuditTrailSchemaCompletedEventHandler l = auditTrailHandler;
                GetAuditTrailSchemaCompletedEventHandler j, k;
                do {
                    j = l;
                    k = ((GetAuditTrailSchemaCompletedEventHandler)(DelegateCombiner.Combine(j, value)));
                    l = System.Threading.Interlocked.CompareExchange(ref auditTrailHandler, k, j);
                }
                while (((object)l != (object)j));
            }
            // Removal from auditTrailHandler. On a retry, Remove is applied again to the list that
            // another thread just published.
            remove {
                GetAuditTrailSchemaCompletedEventHandler l = auditTrailHandler;
                GetAuditTrailSchemaCompletedEventHandler j, k;
                do {
                    j = l;
                    k = ((GetAuditTrailSchemaCompletedEventHandler)(DelegateRemover.Remove(j, value)));
                    l = System.Threading.Interlocked.CompareExchange(ref auditTrailHandler, k, j);
                }
                while (((object)l != (object)j));
            }
        }
        
        /// <remarks/>
        public event GetLicenseHistoryInfoSchemaCompletedEventHandler GetLicenseHistoryInfoSchemaCompleted {
            // The backing field's name differs from the event's name only in the case of its first
            // letter, so the ref target in CompareExchange must be that field.
            add {
                GetLicenseHistoryInfoSchemaCompletedEventHandler l = getLicenseHistoryInfoSchemaCompleted;
                GetLicenseHistoryInfoSchemaCompletedEventHandler j, k;
                do {
                    j = l;
                    k = ((GetLicenseHistoryInfoSchemaCompletedEventHandler)(DelegateCombiner.Combine(j, value)));
                    l = System.Threading.Interlocked.CompareExchange(ref getLicenseHistoryInfoSchemaCompleted, k, j);
                }
                while (((object)l != (object)j));
            }
            remove {
                GetLicenseHistoryInfoSchemaCompletedEventHandler l = getLicenseHistoryInfoSchemaCompleted;
                GetLicenseHistoryInfoSchemaCompletedEventHandler j, k;
                do {
                    j = l;
                    k = ((GetLicenseHistoryInfoSchemaCompletedEventHandler)(DelegateRemover.Remove(j, value)));
                    l = System.Threading.Interlocked.CompareExchange(ref getLicenseHistoryInfoSchemaCompleted, k, j);
                }
                while (((object)l != (object)j));
            }
        }
        
        /// <remarks/>
        public event GetIllegalComputersSchemaCompletedEventHandler GetIllegalComputersSchemaCompleted {
            // This is the same add loop over getIllegalComputersSchemaCompleted. The whole loop
            // body, including the Combine call, may run several times before one swap succeeds.
            add {
                GetIllegalComputersSchemaCompletedEventHandler l = getIllegalComputersSchemaCompleted;
                GetIllegalComputersSchemaCompletedEventHandler j, k;
                do {
                    j = l;
                    k = ((GetIllegalComputersSchemaCompletedEventHandler)(DelegateCombiner.Combine(j, value)));
                    l = System.Threading.Interlocked.CompareExchange(ref getIllegalComputersSchemaCompleted, k, j);
                }
                while (((object)l != (object)j));
            }
            remove {
                GetIllegalComputersSchemaCompletedEventHandler l = getIllegalComputersSchemaCompleted;
                GetIllegalComputersSchemaCompletedEventHandler j, k;
                do {
                    j = l;
                    k = ((GetIllegalComputersSchemaCompletedEventHandler)(DelegateRemover.Remove(j, value)));
                    l = System.Threading.Interlocked.CompareExchange(ref getIllegalComputersSchemaCompleted, k, j);
                }
                while (((object)l != (object)j));
            }
        }
        
        /// <remarks/>
        public event GetAnalyticsInstallsSchemaCompletedEventHandler GetAnalyticsInstallsSchemaCompleted {
            // Subscribing to the analytics-installs event uses the same snapshot, combine and swap
            // sequence over analyticsInstallsHandler.
            add {
                GetAnalyticsInstallsSchemaCompletedEventHandler l = analyticsInstallsHandler;
                GetAnalyticsInstallsSchemaCompletedEventHandler j, k;
                do {
                    j = l;
                    k = ((GetAnalyticsInstallsSchemaCompletedEventHandler)(DelegateCombiner.Combine(j, value)));
                    l = System.Threading.Interlocked.CompareExchange(ref analyticsInstallsHandler, k, j);
                }
                while (((object)l != (object)j));
            }
            remove {
                GetAnalyticsInstallsSchemaCompletedEventHandler l = analyticsInstallsHandler;
                GetAnalyticsInstallsSchemaCompletedEventHandler j, k;
                do {
                    j = l;
                    k = ((GetAnalyticsInstallsSchemaCompletedEventHandler)(DelegateRemover.Remove(j, value)));
                    // When the loop exits, analyticsInstallsHandler holds exactly the delegate
                    // this thread computed from the last value it saw. No update made by another
                    // thread in between is lost.
                    l = System.Threading.Interlocked.CompareExchange(ref analyticsInstallsHandler, k, j);
                }
                while (((object)l != (object)j));
            }
        }
    }
}
