/*
 * Declares six completion events on the SOAP client proxy QlmService, each backed by a private
 * delegate field. Subscribers are added or removed through custom accessors that update the field
 * without a lock. Each accessor uses the same loop: read the field, build a new delegate with
 * Delegate.Combine or Delegate.Remove, then publish it with Interlocked.CompareExchange. If
 * another thread changed the field in the meantime, the loop retries. Because each event has its
 * own field, handlers for different operations never contend.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Holds the current invocation list, or null when there are no subscribers. Only the
        /// UpdateUserEx2Completed accessors below write it. A reader sees either the old or the new
        /// whole delegate, because each write swaps one reference atomically.
        /// </summary>
        private UpdateUserEx2CompletedEventHandler updateUserEx2Completed;
        
        private UpdateUserEx3CompletedEventHandler updateUserEx3Completed;
        
        private UpdateUserEx4CompletedEventHandler updateUserEx4Completed;
        
        private UpdateUserInformationCompletedEventHandler updateUserInformationCompleted;
        
        /// <summary>
        /// Backs the SubscribeToMailListHttpCompleted event, even though the field name has no Http
        /// part.
        /// </summary>
        private SubscribeToMailListHttpCompletedEventHandler subscribeToMailListCompleted;
        
        /// <summary>
        /// Backs the DisableMaintenancePlanNotificationHttpCompleted event.
        /// </summary>
        private DisableMaintenancePlanNotificationHttpCompletedEventHandler disableMaintenanceCompleted;
        
        /// <summary>
        /// The explicit add and remove accessors replace the compiler-generated ones so that each
        /// update is a single compare-and-swap on the field.
        /// </summary>
        public event UpdateUserEx2CompletedEventHandler UpdateUserEx2Completed {
            add {
                // A snapshot of the field is taken once before the loop. Later passes reuse the
                // value that CompareExchange returns instead of reading the field again.
                UpdateUserEx2CompletedEventHandler current = this.updateUserEx2Completed;
                UpdateUserEx2CompletedEventHandler previous;
                do {
                    previous = current;
                    // Delegates are immutable, so Combine builds a new delegate and leaves
                    // previous unchanged. If previous is null, the result is just value. If value
                    // is null, the result is previous.
                    UpdateUserEx2CompletedEventHandler combined = (UpdateUserEx2CompletedEventHandler)System.Delegate.Combine(previous, value);
                    // The swap succeeds only if the field still equals previous, and the call
                    // always returns what the field held. Example: the field holds A, and this
                    // thread builds A+B. Another thread first stores A+C. The call returns A+C,
                    // which is not A, so the loop combines A+C with B and stores A+C+B. No handler
                    // is lost.
                    current = System.Threading.Interlocked.CompareExchange(ref this.updateUserEx2Completed, combined, previous);
                } while (current != previous);
            }
            remove {
                // Removal uses the same snapshot-and-retry scheme as add, so a concurrent add and
                // remove cannot overwrite each other.
                UpdateUserEx2CompletedEventHandler current = this.updateUserEx2Completed;
                UpdateUserEx2CompletedEventHandler previous;
                do {
                    previous = current;
                    // Remove drops the last occurrence of value's invocation list. If value is not
                    // subscribed, previous comes back unchanged and the swap writes the same
                    // reference. Removing the only handler yields null, which returns the event to
                    // its empty state.
                    UpdateUserEx2CompletedEventHandler reduced = (UpdateUserEx2CompletedEventHandler)System.Delegate.Remove(previous, value);
                    // The loop ends once the swap sees the snapshot it started from. With no
                    // competing writer, that happens on the first pass.
                    current = System.Threading.Interlocked.CompareExchange(ref this.updateUserEx2Completed, reduced, previous);
                } while (current != previous);
            }
        }
        
        /// <summary>
        /// The accessors follow the same lock-free pattern as UpdateUserEx2Completed, but on the
        /// updateUserEx3Completed field.
        /// </summary>
        public event UpdateUserEx3CompletedEventHandler UpdateUserEx3Completed {
            add {
                UpdateUserEx3CompletedEventHandler current = this.updateUserEx3Completed;
                UpdateUserEx3CompletedEventHandler previous;
                do {
                    previous = current;
                    UpdateUserEx3CompletedEventHandler combined = (UpdateUserEx3CompletedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.updateUserEx3Completed, combined, previous);
                } while (current != previous);
            }
            remove {
                UpdateUserEx3CompletedEventHandler current = this.updateUserEx3Completed;
                UpdateUserEx3CompletedEventHandler previous;
                do {
                    previous = current;
                    UpdateUserEx3CompletedEventHandler reduced = (UpdateUserEx3CompletedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.updateUserEx3Completed, reduced, previous);
                } while (current != previous);
            }
        }
        
        /// <summary>
        /// The same pattern applied to updateUserEx4Completed.
        /// </summary>
        public event UpdateUserEx4CompletedEventHandler UpdateUserEx4Completed {
            add {
                UpdateUserEx4CompletedEventHandler current = this.updateUserEx4Completed;
                UpdateUserEx4CompletedEventHandler previous;
                do {
                    previous = current;
                    UpdateUserEx4CompletedEventHandler combined = (UpdateUserEx4CompletedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.updateUserEx4Completed, combined, previous);
                } while (current != previous);
            }
            remove {
                UpdateUserEx4CompletedEventHandler current = this.updateUserEx4Completed;
                UpdateUserEx4CompletedEventHandler previous;
                do {
                    previous = current;
                    UpdateUserEx4CompletedEventHandler reduced = (UpdateUserEx4CompletedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.updateUserEx4Completed, reduced, previous);
                } while (current != previous);
            }
        }
        
        /// <summary>
        /// The same pattern applied to updateUserInformationCompleted.
        /// </summary>
        public event UpdateUserInformationCompletedEventHandler UpdateUserInformationCompleted {
            add {
                UpdateUserInformationCompletedEventHandler current = this.updateUserInformationCompleted;
                UpdateUserInformationCompletedEventHandler previous;
                do {
                    previous = current;
                    UpdateUserInformationCompletedEventHandler combined = (UpdateUserInformationCompletedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.updateUserInformationCompleted, combined, previous);
                } while (current != previous);
            }
            remove {
                UpdateUserInformationCompletedEventHandler current = this.updateUserInformationCompleted;
                UpdateUserInformationCompletedEventHandler previous;
                do {
                    previous = current;
                    UpdateUserInformationCompletedEventHandler reduced = (UpdateUserInformationCompletedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.updateUserInformationCompleted, reduced, previous);
                } while (current != previous);
            }
        }
        
        /// <summary>
        /// The public event name includes Http, while its backing field
        /// subscribeToMailListCompleted does not. The accessors must reference that field by its
        /// own name.
        /// </summary>
        public event SubscribeToMailListHttpCompletedEventHandler SubscribeToMailListHttpCompleted {
            add {
                SubscribeToMailListHttpCompletedEventHandler current = this.subscribeToMailListCompleted;
                SubscribeToMailListHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    SubscribeToMailListHttpCompletedEventHandler combined = (SubscribeToMailListHttpCompletedEventHandler)System.Delegate.Combine(previous, value);
                    // Only this field is swapped, so subscribing here does not touch the other
                    // five events.
                    current = System.Threading.Interlocked.CompareExchange(ref this.subscribeToMailListCompleted, combined, previous);
                } while (current != previous);
            }
            remove {
                SubscribeToMailListHttpCompletedEventHandler current = this.subscribeToMailListCompleted;
                SubscribeToMailListHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    SubscribeToMailListHttpCompletedEventHandler reduced = (SubscribeToMailListHttpCompletedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.subscribeToMailListCompleted, reduced, previous);
                } while (current != previous);
            }
        }
        
        /// <summary>
        /// The last event in the file, backed by disableMaintenanceCompleted, which uses a shorter
        /// name than the event.
        /// </summary>
        public event DisableMaintenancePlanNotificationHttpCompletedEventHandler DisableMaintenancePlanNotificationHttpCompleted {
            add {
                DisableMaintenancePlanNotificationHttpCompletedEventHandler current = this.disableMaintenanceCompleted;
                DisableMaintenancePlanNotificationHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    DisableMaintenancePlanNotificationHttpCompletedEventHandler combined = (DisableMaintenancePlanNotificationHttpCompletedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.disableMaintenanceCompleted, combined, previous);
                } while (current != previous);
            }
            remove {
                DisableMaintenancePlanNotificationHttpCompletedEventHandler current = this.disableMaintenanceCompleted;
                DisableMaintenancePlanNotificationHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    DisableMaintenancePlanNotificationHttpCompletedEventHandler reduced = (DisableMaintenancePlanNotificationHttpCompletedEventHandler)System.Delegate.Remove(previous, value);
                    // Same retry condition as the other accessors. A failed swap loops again with
                    // the delegate another thread just stored.
                    current = System.Threading.Interlocked.CompareExchange(ref this.disableMaintenanceCompleted, reduced, previous);
                } while (current != previous);
            }
        }
    }
}
