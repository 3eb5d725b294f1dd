/*
 * Six completion events on a partial SOAP client class are given explicit add and remove accessors
 * here, each storing its handlers in a private delegate field of the same class. Every accessor
 * follows one lock-free pattern. It reads the field, builds a new delegate with Delegate.Combine
 * or Delegate.Remove, and publishes it with Interlocked.CompareExchange. If another thread changed
 * the field in between, it retries. Callers can therefore subscribe and unsubscribe from any
 * thread without a lock and without losing a concurrent change.
 */
namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Subscribers to UnacrhiveLicensesCompleted are kept in unarchiveLicensesCompleted, which
        /// is rewritten only through the compare-and-swap loops below.
        /// </summary>
        public event UnacrhiveLicensesCompletedEventHandler UnacrhiveLicensesCompleted {
            add {
                // This snapshot is the value the swap expects to replace. A stale snapshot is
                // detected by the swap rather than by locking.
                UnacrhiveLicensesCompletedEventHandler current = this.unarchiveLicensesCompleted;
                UnacrhiveLicensesCompletedEventHandler previous;
                do {
                    previous = current;
                    // Delegates are immutable, so Combine returns a new list and leaves previous
                    // untouched. Combining with a null field yields value alone, and a null value
                    // yields previous. Adding the same handler twice gives two entries, and that
                    // handler runs twice.
                    UnacrhiveLicensesCompletedEventHandler combined = ((UnacrhiveLicensesCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    // CompareExchange writes combined only if the field still equals previous, and
                    // it returns whatever the field held. For example, suppose the field holds A
                    // and two threads add B and C at once. One thread stores A+B and gets A back,
                    // so it exits. The other gets A+B back, which does not match A, so it retries
                    // with previous set to A+B and stores A+B+C.
                    current = System.Threading.Interlocked.CompareExchange(ref this.unarchiveLicensesCompleted, combined, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
            remove {
                // Removal takes the same snapshot so that a handler added meanwhile by another
                // thread is not dropped.
                UnacrhiveLicensesCompletedEventHandler current = this.unarchiveLicensesCompleted;
                UnacrhiveLicensesCompletedEventHandler previous;
                do {
                    previous = current;
                    // Remove deletes the last occurrence of value's invocation list. It returns
                    // previous unchanged if value is absent or null, and returns null when the
                    // final handler goes. In that case the field becomes null, and raising code
                    // must allow for that.
                    UnacrhiveLicensesCompletedEventHandler reduced = ((UnacrhiveLicensesCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    // On a mismatch, current holds the newer list and the loop removes from that
                    // instead.
                    current = System.Threading.Interlocked.CompareExchange(ref this.unarchiveLicensesCompleted, reduced, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
        }
        
        /// <summary>
        /// DownloadComputerPropertiesCompleted follows the same subscribe and unsubscribe pattern,
        /// backed by downloadComputerPropertiesCompleted.
        /// </summary>
        public event DownloadComputerPropertiesCompletedEventHandler DownloadComputerPropertiesCompleted {
            add {
                DownloadComputerPropertiesCompletedEventHandler current = this.downloadComputerPropertiesCompleted;
                DownloadComputerPropertiesCompletedEventHandler previous;
                do {
                    previous = current;
                    DownloadComputerPropertiesCompletedEventHandler combined = ((DownloadComputerPropertiesCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    // The write succeeds only if no other thread replaced the field since it was
                    // read. Otherwise the loop rebuilds from the returned value.
                    current = System.Threading.Interlocked.CompareExchange(ref this.downloadComputerPropertiesCompleted, combined, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
            remove {
                DownloadComputerPropertiesCompletedEventHandler current = this.downloadComputerPropertiesCompleted;
                DownloadComputerPropertiesCompletedEventHandler previous;
                do {
                    previous = current;
                    // Removing a handler that was never added leaves the field as it was, so the
                    // swap succeeds at once.
                    DownloadComputerPropertiesCompletedEventHandler reduced = ((DownloadComputerPropertiesCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.downloadComputerPropertiesCompleted, reduced, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
        }
        
        /// <summary>
        /// Handlers for UploadComputerPropertiesCompleted live in uploadComputerPropertiesCompleted
        /// and are replaced as a whole on every change.
        /// </summary>
        public event UploadComputerPropertiesCompletedEventHandler UploadComputerPropertiesCompleted {
            add {
                UploadComputerPropertiesCompletedEventHandler current = this.uploadComputerPropertiesCompleted;
                UploadComputerPropertiesCompletedEventHandler previous;
                do {
                    previous = current;
                    UploadComputerPropertiesCompletedEventHandler combined = ((UploadComputerPropertiesCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    // The result is compared by reference, not by equality, because two distinct
                    // delegate lists can contain the same handlers.
                    current = System.Threading.Interlocked.CompareExchange(ref this.uploadComputerPropertiesCompleted, combined, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
            remove {
                UploadComputerPropertiesCompletedEventHandler current = this.uploadComputerPropertiesCompleted;
                UploadComputerPropertiesCompletedEventHandler previous;
                do {
                    previous = current;
                    // A list that shrinks to nothing becomes null rather than an empty delegate.
                    UploadComputerPropertiesCompletedEventHandler reduced = ((UploadComputerPropertiesCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.uploadComputerPropertiesCompleted, reduced, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
        }
        
        /// <summary>
        /// GetNonInstalledOrdersCountCompleted keeps its subscribers in
        /// getNonInstalledOrdersCountCompleted, using the same retry loop.
        /// </summary>
        public event GetNonInstalledOrdersCountCompletedEventHandler GetNonInstalledOrdersCountCompleted {
            add {
                GetNonInstalledOrdersCountCompletedEventHandler current = this.getNonInstalledOrdersCountCompleted;
                GetNonInstalledOrdersCountCompletedEventHandler previous;
                do {
                    previous = current;
                    GetNonInstalledOrdersCountCompletedEventHandler combined = ((GetNonInstalledOrdersCountCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    // Under contention this may run several times, but each attempt starts from
                    // the latest published list.
                    current = System.Threading.Interlocked.CompareExchange(ref this.getNonInstalledOrdersCountCompleted, combined, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
            remove {
                GetNonInstalledOrdersCountCompletedEventHandler current = this.getNonInstalledOrdersCountCompleted;
                GetNonInstalledOrdersCountCompletedEventHandler previous;
                do {
                    previous = current;
                    // The removal is built from the snapshot, so an unrelated handler added
                    // concurrently survives through the retry.
                    GetNonInstalledOrdersCountCompletedEventHandler reduced = ((GetNonInstalledOrdersCountCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.getNonInstalledOrdersCountCompleted, reduced, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
        }
        
        /// <summary>
        /// GetNonInstalledOrdersCountExCompleted is a separate event with its own field, so
        /// subscribing here does not affect GetNonInstalledOrdersCountCompleted.
        /// </summary>
        public event GetNonInstalledOrdersCountExCompletedEventHandler GetNonInstalledOrdersCountExCompleted {
            add {
                GetNonInstalledOrdersCountExCompletedEventHandler current = this.getNonInstalledOrdersCountExCompleted;
                GetNonInstalledOrdersCountExCompletedEventHandler previous;
                do {
                    previous = current;
                    GetNonInstalledOrdersCountExCompletedEventHandler combined = ((GetNonInstalledOrdersCountExCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    // Same publish-or-retry step as the other add accessors, applied to
                    // getNonInstalledOrdersCountExCompleted.
                    current = System.Threading.Interlocked.CompareExchange(ref this.getNonInstalledOrdersCountExCompleted, combined, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
            remove {
                GetNonInstalledOrdersCountExCompletedEventHandler current = this.getNonInstalledOrdersCountExCompleted;
                GetNonInstalledOrdersCountExCompletedEventHandler previous;
                do {
                    previous = current;
                    // When value is not subscribed, the field is left unchanged and the accessor
                    // returns without error.
                    GetNonInstalledOrdersCountExCompletedEventHandler reduced = ((GetNonInstalledOrdersCountExCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.getNonInstalledOrdersCountExCompleted, reduced, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
        }
        
        /// <summary>
        /// CheckOutForOfflineUsageCompleted closes the set with the same lock-free accessors over
        /// checkOutForOfflineUsageCompleted.
        /// </summary>
        public event CheckOutForOfflineUsageCompletedEventHandler CheckOutForOfflineUsageCompleted {
            add {
                CheckOutForOfflineUsageCompletedEventHandler current = this.checkOutForOfflineUsageCompleted;
                CheckOutForOfflineUsageCompletedEventHandler previous;
                do {
                    previous = current;
                    CheckOutForOfflineUsageCompletedEventHandler combined = ((CheckOutForOfflineUsageCompletedEventHandler)(System.Delegate.Combine(previous, value)));
                    // A successful swap returns exactly previous, which ends the loop. Any other
                    // result means a concurrent writer, and the loop tries again.
                    current = System.Threading.Interlocked.CompareExchange(ref this.checkOutForOfflineUsageCompleted, combined, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
            remove {
                CheckOutForOfflineUsageCompletedEventHandler current = this.checkOutForOfflineUsageCompleted;
                CheckOutForOfflineUsageCompletedEventHandler previous;
                do {
                    previous = current;
                    // Only the last matching entry is removed, so a handler added twice needs two
                    // removals before it stops running.
                    CheckOutForOfflineUsageCompletedEventHandler reduced = ((CheckOutForOfflineUsageCompletedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this.checkOutForOfflineUsageCompleted, reduced, previous);
                } while (!object.ReferenceEquals(current, previous));
            }
        }
    }
}
