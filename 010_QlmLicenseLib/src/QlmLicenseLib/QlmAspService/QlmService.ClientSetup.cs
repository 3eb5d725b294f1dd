/*
 * Holds the client-side state of a SOAP web service proxy built on SoapHttpClientProtocol: a
 * header object and six completion-event subscriber lists. The constructor passes the new instance
 * and a looked-up resource string to ServiceBootstrap.agje before any caller can use it. Each
 * event keeps its subscribers in one private delegate field and changes that field only through a
 * compare-and-swap retry loop, so concurrent adds and removes do not overwrite each other. The
 * header is a plain field with no synchronization, so the last write wins.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Backing store for QlmSoapHeaderValue; it stays null until a caller assigns one, and
        /// nothing here copies or checks it.
        /// </summary>
        private QlmSoapHeader soapHeader;
        
        /// <summary>
        /// Each of these six fields is the whole subscriber list for one event below; null means no
        /// subscribers, and each field is replaced with a new delegate rather than edited in place.
        /// </summary>
        private MobileAppLogoutCompletedEventHandler logoutCompletedHandler;
        
        private MobileAppResetSessionsCompletedEventHandler mobileAppResetSessionsCompleted;
        
        private PingHttpCompletedEventHandler pingHttpCompleted;
        
        private PingCompletedEventHandler pingCompleted;
        
        private IsIllegalComputerCompletedEventHandler isIllegalComputerCompleted;
        
        private IsIllegalComputerExCompletedEventHandler isIllegalComputerExCompleted;
        
        /// <remarks/>
        public QlmService() {
            // The resource is fetched by number when the proxy is built; all further set-up is
            // left to agje, so the proxy is only usable once this call returns normally.
            ServiceBootstrap.agje(this, StringResources.GetString(24787));
        }
        
        /// <remarks/>
        public QlmSoapHeader QlmSoapHeaderValue {
            // Returns the stored reference itself, so changes made to the returned object are seen
            // by later reads.
            get {
                return this.soapHeader;
            }
            // No locking or validation: concurrent setters race with each other, and null is
            // accepted.
            set {
                this.soapHeader = value;
            }
        }
        
        /// <remarks/>
        public event MobileAppLogoutCompletedEventHandler MobileAppLogoutCompleted {
            add {
                // Snapshot of the list taken before the loop; if another thread changes the field
                // before the swap, the loop retries from the newer value.
                MobileAppLogoutCompletedEventHandler current = this.logoutCompletedHandler;
                MobileAppLogoutCompletedEventHandler original;
                // The loop ends only when the exchange returns the very reference that was read;
                // the casts to object in the condition force a reference comparison instead of the
                // delegate equality operator, which compares invocation lists.
                do {
                    original = current;
                    // Builds the new list from the snapshot plus the handler; the field itself
                    // stays untouched until the swap below succeeds.
                    MobileAppLogoutCompletedEventHandler combined = (MobileAppLogoutCompletedEventHandler)DelegateCombiner.Combine(original, value);
                    // CompareExchange stores the combined list only if the field still holds the
                    // snapshot, and returns what it found either way. Example: thread A reads X,
                    // thread B swaps X for Y, A's exchange returns Y, which differs from X, so A
                    // loops, recombines from Y and tries again.
                    current = System.Threading.Interlocked.CompareExchange(ref this.logoutCompletedHandler, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                // Removal follows the same retry pattern as add, reading a snapshot first and
                // swapping in the reduced list only if the field is unchanged.
                MobileAppLogoutCompletedEventHandler current = this.logoutCompletedHandler;
                MobileAppLogoutCompletedEventHandler original;
                do {
                    original = current;
                    // The reduced list is computed from the snapshot alone, so a handler added by
                    // another thread after the read is not lost: the swap fails and the removal is
                    // redone against the newer list.
                    MobileAppLogoutCompletedEventHandler reduced = (MobileAppLogoutCompletedEventHandler)DelegateRemover.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.logoutCompletedHandler, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        /// <remarks/>
        public event MobileAppResetSessionsCompletedEventHandler MobileAppResetSessionsCompleted {
            // Same lock-free add and remove as MobileAppLogoutCompleted, but on its own field, so
            // subscribers of different events never share a list.
            add {
                MobileAppResetSessionsCompletedEventHandler current = this.mobileAppResetSessionsCompleted;
                MobileAppResetSessionsCompletedEventHandler original;
                do {
                    original = current;
                    MobileAppResetSessionsCompletedEventHandler combined = (MobileAppResetSessionsCompletedEventHandler)DelegateCombiner.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.mobileAppResetSessionsCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                MobileAppResetSessionsCompletedEventHandler current = this.mobileAppResetSessionsCompleted;
                MobileAppResetSessionsCompletedEventHandler original;
                do {
                    original = current;
                    MobileAppResetSessionsCompletedEventHandler reduced = (MobileAppResetSessionsCompletedEventHandler)DelegateRemover.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.mobileAppResetSessionsCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        /// <remarks/>
        public event PingHttpCompletedEventHandler PingHttpCompleted {
            // Uses the same compare-and-swap loop over pingHttpCompleted; a failed exchange only
            // costs another pass.
            add {
                PingHttpCompletedEventHandler current = this.pingHttpCompleted;
                PingHttpCompletedEventHandler original;
                do {
                    original = current;
                    PingHttpCompletedEventHandler combined = (PingHttpCompletedEventHandler)DelegateCombiner.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.pingHttpCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                PingHttpCompletedEventHandler current = this.pingHttpCompleted;
                PingHttpCompletedEventHandler original;
                do {
                    original = current;
                    PingHttpCompletedEventHandler reduced = (PingHttpCompletedEventHandler)DelegateRemover.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.pingHttpCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        /// <remarks/>
        public event PingCompletedEventHandler PingCompleted {
            // Kept in a field separate from PingHttpCompleted, so handlers for one ping event are
            // never invoked through the other's list.
            add {
                PingCompletedEventHandler current = this.pingCompleted;
                PingCompletedEventHandler original;
                do {
                    original = current;
                    PingCompletedEventHandler combined = (PingCompletedEventHandler)DelegateCombiner.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.pingCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                PingCompletedEventHandler current = this.pingCompleted;
                PingCompletedEventHandler original;
                do {
                    original = current;
                    PingCompletedEventHandler reduced = (PingCompletedEventHandler)DelegateRemover.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.pingCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        /// <remarks/>
        public event IsIllegalComputerCompletedEventHandler IsIllegalComputerCompleted {
            // Same retry loop over isIllegalComputerCompleted; each pass recasts the combined or
            // reduced delegate to this event's handler type before the swap.
            add {
                IsIllegalComputerCompletedEventHandler current = this.isIllegalComputerCompleted;
                IsIllegalComputerCompletedEventHandler original;
                do {
                    original = current;
                    IsIllegalComputerCompletedEventHandler combined = (IsIllegalComputerCompletedEventHandler)DelegateCombiner.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.isIllegalComputerCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                IsIllegalComputerCompletedEventHandler current = this.isIllegalComputerCompleted;
                IsIllegalComputerCompletedEventHandler original;
                do {
                    original = current;
                    IsIllegalComputerCompletedEventHandler reduced = (IsIllegalComputerCompletedEventHandler)DelegateRemover.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.isIllegalComputerCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        /// <remarks/>
        public event IsIllegalComputerExCompletedEventHandler IsIllegalComputerExCompleted {
            // Last of the six events, with the same pattern over isIllegalComputerExCompleted; it
            // keeps its own subscriber list apart from IsIllegalComputerCompleted.
            add {
                IsIllegalComputerExCompletedEventHandler current = this.isIllegalComputerExCompleted;
                IsIllegalComputerExCompletedEventHandler original;
                do {
                    original = current;
                    IsIllegalComputerExCompletedEventHandler combined = (IsIllegalComputerExCompletedEventHandler)DelegateCombiner.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.isIllegalComputerExCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            // As in each remove accessor here, the loop exits only once the field still held the
            // snapshot at the moment of the exchange.
            remove {
                IsIllegalComputerExCompletedEventHandler current = this.isIllegalComputerExCompleted;
                IsIllegalComputerExCompletedEventHandler original;
                do {
                    original = current;
                    IsIllegalComputerExCompletedEventHandler reduced = (IsIllegalComputerExCompletedEventHandler)DelegateRemover.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.isIllegalComputerExCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }
    }
}
