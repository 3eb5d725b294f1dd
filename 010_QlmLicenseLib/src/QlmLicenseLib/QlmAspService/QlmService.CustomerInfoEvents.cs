/*
 * Six completion events of the partial QlmService SOAP client proxy keep their subscribers in
 * delegate fields, and each add or remove accessor updates its field without taking a lock. Every
 * accessor reads the field, builds a new delegate from that snapshot with DelegateCombiner.Combine
 * or DelegateRemover.Remove, and publishes it with Interlocked.CompareExchange. If another thread
 * changed the field first, the accessor retries. Each event touches only its own field, so
 * subscribing to one event never contends with subscribing to another.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event GetLicenseInfoCompletedEventHandler GetLicenseInfoCompleted {
            // Lock-free subscribe. Suppose thread A reads the field as null, then thread B adds
            // handler h2 before A publishes. A's CompareExchange finds h2 instead of null and
            // returns h2, so the loop repeats and combines h2 with A's value. B's handler is not
            // lost.
            add {
                GetLicenseInfoCompletedEventHandler current = getLicenseInfoCompletedHandler;
                GetLicenseInfoCompletedEventHandler previous;
                do {
                    previous = current;
                    // Nothing is written to the field here, so a change made by another thread
                    // between the read and this call is detected below instead of being silently
                    // overwritten.
                    GetLicenseInfoCompletedEventHandler combined = (GetLicenseInfoCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    // CompareExchange stores combined only if the field still holds previous, and
                    // always returns the value it found. The loop ends when that value is
                    // previous. The object casts make the test a reference comparison, matching
                    // the one CompareExchange performs, rather than the delegate equality
                    // operator, which compares invocation lists.
                    current = System.Threading.Interlocked.CompareExchange(ref getLicenseInfoCompletedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            // Unsubscribe uses the same read, build and compare-exchange retry as add, so a
            // concurrent add or remove on this event is never undone.
            remove {
                GetLicenseInfoCompletedEventHandler current = getLicenseInfoCompletedHandler;
                GetLicenseInfoCompletedEventHandler previous;
                do {
                    previous = current;
                    // The result is built from the snapshot previous, not from a fresh read of the
                    // field, so a failed CompareExchange below can be retried against the value
                    // another thread wrote.
                    GetLicenseInfoCompletedEventHandler reduced = (GetLicenseInfoCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    // On failure, current receives the other thread's delegate, and the next pass
                    // removes value from that delegate instead.
                    current = System.Threading.Interlocked.CompareExchange(ref getLicenseInfoCompletedHandler, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event GetActivationLogLicenseInfoCompletedEventHandler GetActivationLogLicenseInfoCompleted {
            // Same retry loop as the add above, applied to
            // activationLogLicenseInfoCompletedHandler.
            add {
                GetActivationLogLicenseInfoCompletedEventHandler current = activationLogLicenseInfoCompletedHandler;
                GetActivationLogLicenseInfoCompletedEventHandler previous;
                do {
                    previous = current;
                    GetActivationLogLicenseInfoCompletedEventHandler combined = (GetActivationLogLicenseInfoCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    // Publishes only if activationLogLicenseInfoCompletedHandler still equals the
                    // snapshot; otherwise the loop repeats with the returned value.
                    current = System.Threading.Interlocked.CompareExchange(ref activationLogLicenseInfoCompletedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            // Mirrors the add accessor, passing value to DelegateRemover.Remove against the latest
            // snapshot.
            remove {
                GetActivationLogLicenseInfoCompletedEventHandler current = activationLogLicenseInfoCompletedHandler;
                GetActivationLogLicenseInfoCompletedEventHandler previous;
                do {
                    previous = current;
                    GetActivationLogLicenseInfoCompletedEventHandler reduced = (GetActivationLogLicenseInfoCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref activationLogLicenseInfoCompletedHandler, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event GetAnalyticsInfoCompletedEventHandler GetAnalyticsInfoCompleted {
            // Compare-exchange subscribe loop for analyticsInfoCompletedHandler. Contention only
            // causes extra passes, never a lost update.
            add {
                GetAnalyticsInfoCompletedEventHandler current = analyticsInfoCompletedHandler;
                GetAnalyticsInfoCompletedEventHandler previous;
                do {
                    previous = current;
                    GetAnalyticsInfoCompletedEventHandler combined = (GetAnalyticsInfoCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref analyticsInfoCompletedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            // Compare-exchange unsubscribe loop for analyticsInfoCompletedHandler.
            remove {
                GetAnalyticsInfoCompletedEventHandler current = analyticsInfoCompletedHandler;
                GetAnalyticsInfoCompletedEventHandler previous;
                do {
                    previous = current;
                    GetAnalyticsInfoCompletedEventHandler reduced = (GetAnalyticsInfoCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref analyticsInfoCompletedHandler, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event GetCustomersInfoCompletedEventHandler GetCustomersInfoCompleted {
            // Compare-exchange subscribe loop for customersInfoCompletedHandler. This field is
            // separate from customerInfoCompletedHandler, which serves the singular event further
            // down.
            add {
                GetCustomersInfoCompletedEventHandler current = customersInfoCompletedHandler;
                GetCustomersInfoCompletedEventHandler previous;
                do {
                    previous = current;
                    GetCustomersInfoCompletedEventHandler combined = (GetCustomersInfoCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref customersInfoCompletedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            // Compare-exchange unsubscribe loop for customersInfoCompletedHandler.
            remove {
                GetCustomersInfoCompletedEventHandler current = customersInfoCompletedHandler;
                GetCustomersInfoCompletedEventHandler previous;
                do {
                    previous = current;
                    GetCustomersInfoCompletedEventHandler reduced = (GetCustomersInfoCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref customersInfoCompletedHandler, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event GetCustomerInfoCompletedEventHandler GetCustomerInfoCompleted {
            // Compare-exchange subscribe loop for customerInfoCompletedHandler, the field behind
            // GetCustomerInfoCompleted.
            add {
                GetCustomerInfoCompletedEventHandler current = customerInfoCompletedHandler;
                GetCustomerInfoCompletedEventHandler previous;
                do {
                    previous = current;
                    GetCustomerInfoCompletedEventHandler combined = (GetCustomerInfoCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref customerInfoCompletedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            // Compare-exchange unsubscribe loop for customerInfoCompletedHandler.
            remove {
                GetCustomerInfoCompletedEventHandler current = customerInfoCompletedHandler;
                GetCustomerInfoCompletedEventHandler previous;
                do {
                    previous = current;
                    GetCustomerInfoCompletedEventHandler reduced = (GetCustomerInfoCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref customerInfoCompletedHandler, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event GetCustomerInfoFromActivationKeyCompletedEventHandler GetCustomerInfoFromActivationKeyCompleted {
            // Compare-exchange subscribe loop for customerInfoFromActivationKeyCompletedHandler.
            add {
                GetCustomerInfoFromActivationKeyCompletedEventHandler current = customerInfoFromActivationKeyCompletedHandler;
                GetCustomerInfoFromActivationKeyCompletedEventHandler previous;
                do {
                    previous = current;
                    GetCustomerInfoFromActivationKeyCompletedEventHandler combined = (GetCustomerInfoFromActivationKeyCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref customerInfoFromActivationKeyCompletedHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            // Compare-exchange unsubscribe loop for customerInfoFromActivationKeyCompletedHandler.
            // Like every accessor here, it loops until its own compare-exchange succeeds.
            remove {
                GetCustomerInfoFromActivationKeyCompletedEventHandler current = customerInfoFromActivationKeyCompletedHandler;
                GetCustomerInfoFromActivationKeyCompletedEventHandler previous;
                do {
                    previous = current;
                    GetCustomerInfoFromActivationKeyCompletedEventHandler reduced = (GetCustomerInfoFromActivationKeyCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref customerInfoFromActivationKeyCompletedHandler, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
    }
}
