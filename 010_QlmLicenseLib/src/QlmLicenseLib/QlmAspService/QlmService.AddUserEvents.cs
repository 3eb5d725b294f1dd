/*
 * Keeps subscriber lists for six completion events of a SOAP client proxy, one private delegate
 * field per event, and changes them through hand-written add and remove accessors. Each accessor
 * takes a snapshot of the field, builds a new delegate with Delegate.Combine or Delegate.Remove,
 * and publishes it with Interlocked.CompareExchange, retrying if another thread changed the field
 * in between. Because delegates are immutable, the field always holds either null or one complete
 * delegate, so concurrent subscribe and unsubscribe calls cannot lose each other's handlers and
 * need no lock.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Backing delegate for AddUserEx4Completed. Null means no subscribers, and the field is
        /// only ever replaced as a whole by the accessors below.
        /// </summary>
        private AddUserEx4CompletedEventHandler addUserEx4Completed;
        
        /// <summary>
        /// Backing delegate for AddUserEx3Completed, with the same null-or-whole-delegate rule as
        /// the field above.
        /// </summary>
        private AddUserEx3CompletedEventHandler addUserEx3Completed;
        
        /// <summary>
        /// Backing delegate for AddUserEx2Completed.
        /// </summary>
        private AddUserEx2CompletedEventHandler addUserEx2Completed;
        
        /// <summary>
        /// Backing delegate for AddUserExCompleted.
        /// </summary>
        private AddUserExCompletedEventHandler addUserExCompleted;
        
        /// <summary>
        /// Backing delegate for AddUserCompleted.
        /// </summary>
        private AddUserCompletedEventHandler addUserCompleted;
        
        /// <summary>
        /// Backing delegate for DeleteUserCompleted.
        /// </summary>
        private DeleteUserCompletedEventHandler deleteUserCompleted;
        
        /// <remarks/>
        public event AddUserEx4CompletedEventHandler AddUserEx4Completed {
            // Adds a handler without a lock, by retrying until this thread's update is the one
            // stored.
            add {
                // Snapshot of the field. Later passes take the snapshot from CompareExchange's
                // return value instead of reading the field again.
                AddUserEx4CompletedEventHandler current = addUserEx4Completed;
                AddUserEx4CompletedEventHandler previous;
                do {
                    previous = current;
                    // Combine returns the other argument when one side is null, so the first
                    // subscriber is stored as itself, and adding null leaves the list unchanged.
                    AddUserEx4CompletedEventHandler updated = (AddUserEx4CompletedEventHandler)Delegate.Combine(previous, value);
                    // The write happens only if the field still equals the snapshot, and the
                    // field's prior value is returned either way. Example: threads A and B both
                    // read null, and A stores handlerA first. B's call then returns handlerA,
                    // which is not B's snapshot of null, so B loops and combines handlerA with
                    // handlerB.
                    current = System.Threading.Interlocked.CompareExchange(ref addUserEx4Completed, updated, previous);
                } while ((object)current != (object)previous);
            }
            // Removes a handler with the same retry loop as add.
            remove {
                AddUserEx4CompletedEventHandler current = addUserEx4Completed;
                AddUserEx4CompletedEventHandler previous;
                do {
                    previous = current;
                    // Remove takes out the last matching occurrence. If value is not subscribed,
                    // the same instance comes back and the loop stores it and exits after one
                    // pass. Removing the only handler yields null.
                    AddUserEx4CompletedEventHandler updated = (AddUserEx4CompletedEventHandler)Delegate.Remove(previous, value);
                    // Reference comparison on the returned value decides whether another thread
                    // won the race and the removal must be recomputed.
                    current = System.Threading.Interlocked.CompareExchange(ref addUserEx4Completed, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event AddUserEx3CompletedEventHandler AddUserEx3Completed {
            // Same compare-and-swap add loop as AddUserEx4Completed, applied to
            // addUserEx3Completed.
            add {
                AddUserEx3CompletedEventHandler current = addUserEx3Completed;
                AddUserEx3CompletedEventHandler previous;
                do {
                    previous = current;
                    AddUserEx3CompletedEventHandler updated = (AddUserEx3CompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref addUserEx3Completed, updated, previous);
                } while ((object)current != (object)previous);
            }
            // Same lock-free removal as above, targeting addUserEx3Completed.
            remove {
                AddUserEx3CompletedEventHandler current = addUserEx3Completed;
                AddUserEx3CompletedEventHandler previous;
                do {
                    previous = current;
                    AddUserEx3CompletedEventHandler updated = (AddUserEx3CompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref addUserEx3Completed, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event AddUserEx2CompletedEventHandler AddUserEx2Completed {
            // Compare-and-swap add for addUserEx2Completed. The loop ends once the field still
            // held this thread's snapshot when the write was attempted.
            add {
                AddUserEx2CompletedEventHandler current = addUserEx2Completed;
                AddUserEx2CompletedEventHandler previous;
                do {
                    previous = current;
                    AddUserEx2CompletedEventHandler updated = (AddUserEx2CompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref addUserEx2Completed, updated, previous);
                } while ((object)current != (object)previous);
            }
            // Lock-free removal for addUserEx2Completed. Removing a handler that was never added
            // leaves the field as it was.
            remove {
                AddUserEx2CompletedEventHandler current = addUserEx2Completed;
                AddUserEx2CompletedEventHandler previous;
                do {
                    previous = current;
                    AddUserEx2CompletedEventHandler updated = (AddUserEx2CompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref addUserEx2Completed, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event AddUserExCompletedEventHandler AddUserExCompleted {
            // Compare-and-swap add for addUserExCompleted.
            add {
                AddUserExCompletedEventHandler current = addUserExCompleted;
                AddUserExCompletedEventHandler previous;
                do {
                    previous = current;
                    AddUserExCompletedEventHandler updated = (AddUserExCompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref addUserExCompleted, updated, previous);
                } while ((object)current != (object)previous);
            }
            // Lock-free removal for addUserExCompleted.
            remove {
                AddUserExCompletedEventHandler current = addUserExCompleted;
                AddUserExCompletedEventHandler previous;
                do {
                    previous = current;
                    AddUserExCompletedEventHandler updated = (AddUserExCompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref addUserExCompleted, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event AddUserCompletedEventHandler AddUserCompleted {
            // Compare-and-swap add for addUserCompleted.
            add {
                AddUserCompletedEventHandler current = addUserCompleted;
                AddUserCompletedEventHandler previous;
                do {
                    previous = current;
                    AddUserCompletedEventHandler updated = (AddUserCompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref addUserCompleted, updated, previous);
                } while ((object)current != (object)previous);
            }
            // Lock-free removal for addUserCompleted.
            remove {
                AddUserCompletedEventHandler current = addUserCompleted;
                AddUserCompletedEventHandler previous;
                do {
                    previous = current;
                    AddUserCompletedEventHandler updated = (AddUserCompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref addUserCompleted, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event DeleteUserCompletedEventHandler DeleteUserCompleted {
            // Compare-and-swap add for deleteUserCompleted, following the same snapshot, combine
            // and publish order as the other events.
            add {
                DeleteUserCompletedEventHandler current = deleteUserCompleted;
                DeleteUserCompletedEventHandler previous;
                do {
                    previous = current;
                    DeleteUserCompletedEventHandler updated = (DeleteUserCompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref deleteUserCompleted, updated, previous);
                } while ((object)current != (object)previous);
            }
            // Lock-free removal for deleteUserCompleted. Once the last handler is removed the
            // field returns to null.
            remove {
                DeleteUserCompletedEventHandler current = deleteUserCompleted;
                DeleteUserCompletedEventHandler previous;
                do {
                    previous = current;
                    DeleteUserCompletedEventHandler updated = (DeleteUserCompletedEventHandler)Delegate.Remove(previous, value);
                    // If another thread changed the field since the snapshot, the returned value
                    // becomes the new snapshot and removal is retried against it.
                    current = System.Threading.Interlocked.CompareExchange(ref deleteUserCompleted, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
    }
}
