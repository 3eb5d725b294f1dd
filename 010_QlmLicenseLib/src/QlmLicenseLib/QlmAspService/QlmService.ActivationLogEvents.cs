#pragma warning disable 1591

namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Backing field for RetrieveActivationKeyHttpCompleted: null while nothing is subscribed,
        /// otherwise a delegate whose invocation list holds the subscribed handlers in the order
        /// they were added.
        /// </summary>
        private RetrieveActivationKeyHttpCompletedEventHandler retrieveActivationKeyHttpCompleted;
        
        /// <summary>
        /// Backing field for GetActivationLogCompleted, replaced as a whole by its accessors below
        /// rather than mutated, since delegates are immutable.
        /// </summary>
        private GetActivationLogCompletedEventHandler activationLogHandler3;
        
        /// <summary>
        /// Backing field for GetActivatedSystemsCompleted, following the same
        /// null-or-invocation-list rule.
        /// </summary>
        private GetActivatedSystemsCompletedEventHandler activatedSystemsHandler;
        
        /// <summary>
        /// Backing field for GetGenericEmailProvidersCompleted.
        /// </summary>
        private GetGenericEmailProvidersCompletedEventHandler genericEmailProvidersCompletedHandler;
        
        /// <summary>
        /// Backing field for GetBannedEmailProvidersCompleted.
        /// </summary>
        private GetBannedEmailProvidersCompletedEventHandler bannedEmailProvidersCompletedHandler;
        
        /// <summary>
        /// Backing field for GetActivationKeyFromOrderCompleted.
        /// </summary>
        private GetActivationKeyFromOrderCompletedEventHandler activationKeyFromOrderCompletedHandler;
        
        /// <summary>
        /// Custom accessors replace the field-like default so that subscribing and unsubscribing
        /// from several threads cannot lose an update.
        /// </summary>
        public event RetrieveActivationKeyHttpCompletedEventHandler RetrieveActivationKeyHttpCompleted {
            add {
                // The field is read once here; later loop passes reuse the value CompareExchange
                // returned instead of reading the field again.
                RetrieveActivationKeyHttpCompletedEventHandler current = this.retrieveActivationKeyHttpCompleted;
                RetrieveActivationKeyHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    // Combine with a null previous returns value itself, so the first subscriber
                    // becomes the field directly; adding the same handler twice puts it in the
                    // list twice, and it then runs twice.
                    RetrieveActivationKeyHttpCompletedEventHandler updated = ((RetrieveActivationKeyHttpCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    // CompareExchange stores updated only if the field still holds previous, and
                    // returns what the field held. Example: threads adding A and B both read null;
                    // the first stores A and gets null back, so it stops; the second gets A back,
                    // which differs from null, so it loops, combines A with B and stores A+B. The
                    // loop test casts to object so reference identity is compared, not the
                    // delegates' list equality.
                    current = System.Threading.Interlocked.CompareExchange(ref this.retrieveActivationKeyHttpCompleted, updated, previous);
                } while ((object)current != (object)previous);
            }
            // Removal uses the same snapshot-and-retry loop, with Remove in place of Combine.
            remove {
                RetrieveActivationKeyHttpCompletedEventHandler current = this.retrieveActivationKeyHttpCompleted;
                RetrieveActivationKeyHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    // Remove takes out the last occurrence of value's invocation list; if value is
                    // not subscribed the result equals previous, and removing the only handler
                    // yields null, so the event goes back to having no subscribers.
                    RetrieveActivationKeyHttpCompletedEventHandler updated = ((RetrieveActivationKeyHttpCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    // If another thread changed the field meanwhile, the returned value differs
                    // from previous and the removal is redone against the newer list, so neither
                    // change is lost.
                    current = System.Threading.Interlocked.CompareExchange(ref this.retrieveActivationKeyHttpCompleted, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <summary>
        /// Same lock-free add and remove as above, applied to activationLogHandler3.
        /// </summary>
        public event GetActivationLogCompletedEventHandler GetActivationLogCompleted {
            add {
                GetActivationLogCompletedEventHandler current = this.activationLogHandler3;
                GetActivationLogCompletedEventHandler previous;
                do {
                    previous = current;
                    GetActivationLogCompletedEventHandler updated = ((GetActivationLogCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    // Retries until activationLogHandler3 still holds the snapshot that updated
                    // was built from.
                    current = System.Threading.Interlocked.CompareExchange(ref this.activationLogHandler3, updated, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                GetActivationLogCompletedEventHandler current = this.activationLogHandler3;
                GetActivationLogCompletedEventHandler previous;
                do {
                    previous = current;
                    GetActivationLogCompletedEventHandler updated = ((GetActivationLogCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    // A handler added twice needs two removals before it stops being invoked.
                    current = System.Threading.Interlocked.CompareExchange(ref this.activationLogHandler3, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <summary>
        /// Same pattern for activatedSystemsHandler.
        /// </summary>
        public event GetActivatedSystemsCompletedEventHandler GetActivatedSystemsCompleted {
            add {
                GetActivatedSystemsCompletedEventHandler current = this.activatedSystemsHandler;
                GetActivatedSystemsCompletedEventHandler previous;
                do {
                    previous = current;
                    GetActivatedSystemsCompletedEventHandler updated = ((GetActivatedSystemsCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.activatedSystemsHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                GetActivatedSystemsCompletedEventHandler current = this.activatedSystemsHandler;
                GetActivatedSystemsCompletedEventHandler previous;
                do {
                    previous = current;
                    GetActivatedSystemsCompletedEventHandler updated = ((GetActivatedSystemsCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.activatedSystemsHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <summary>
        /// Same pattern for genericEmailProvidersCompletedHandler.
        /// </summary>
        public event GetGenericEmailProvidersCompletedEventHandler GetGenericEmailProvidersCompleted {
            add {
                GetGenericEmailProvidersCompletedEventHandler current = this.genericEmailProvidersCompletedHandler;
                GetGenericEmailProvidersCompletedEventHandler previous;
                do {
                    previous = current;
                    GetGenericEmailProvidersCompletedEventHandler updated = ((GetGenericEmailProvidersCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.genericEmailProvidersCompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                GetGenericEmailProvidersCompletedEventHandler current = this.genericEmailProvidersCompletedHandler;
                GetGenericEmailProvidersCompletedEventHandler previous;
                do {
                    previous = current;
                    GetGenericEmailProvidersCompletedEventHandler updated = ((GetGenericEmailProvidersCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.genericEmailProvidersCompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <summary>
        /// Same pattern for bannedEmailProvidersCompletedHandler.
        /// </summary>
        public event GetBannedEmailProvidersCompletedEventHandler GetBannedEmailProvidersCompleted {
            add {
                GetBannedEmailProvidersCompletedEventHandler current = this.bannedEmailProvidersCompletedHandler;
                GetBannedEmailProvidersCompletedEventHandler previous;
                do {
                    previous = current;
                    GetBannedEmailProvidersCompletedEventHandler updated = ((GetBannedEmailProvidersCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.bannedEmailProvidersCompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                GetBannedEmailProvidersCompletedEventHandler current = this.bannedEmailProvidersCompletedHandler;
                GetBannedEmailProvidersCompletedEventHandler previous;
                do {
                    previous = current;
                    GetBannedEmailProvidersCompletedEventHandler updated = ((GetBannedEmailProvidersCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.bannedEmailProvidersCompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <summary>
        /// Same pattern for activationKeyFromOrderCompletedHandler.
        /// </summary>
        public event GetActivationKeyFromOrderCompletedEventHandler GetActivationKeyFromOrderCompleted {
            add {
                GetActivationKeyFromOrderCompletedEventHandler current = this.activationKeyFromOrderCompletedHandler;
                GetActivationKeyFromOrderCompletedEventHandler previous;
                do {
                    previous = current;
                    GetActivationKeyFromOrderCompletedEventHandler updated = ((GetActivationKeyFromOrderCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.activationKeyFromOrderCompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                GetActivationKeyFromOrderCompletedEventHandler current = this.activationKeyFromOrderCompletedHandler;
                GetActivationKeyFromOrderCompletedEventHandler previous;
                do {
                    previous = current;
                    GetActivationKeyFromOrderCompletedEventHandler updated = ((GetActivationKeyFromOrderCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    // Unsubscribing a handler that was never added still runs one exchange,
                    // writing the unchanged delegate back, and then ends the loop.
                    current = System.Threading.Interlocked.CompareExchange(ref this.activationKeyFromOrderCompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
    }
}

#pragma warning restore 1591
