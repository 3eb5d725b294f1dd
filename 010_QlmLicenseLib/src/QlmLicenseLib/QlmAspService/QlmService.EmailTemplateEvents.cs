/*
 * Exposes six completion events on the service client, each backed by its own delegate field, and
 * keeps subscribing and unsubscribing correct when several threads touch the same event at once.
 * Every add and remove accessor uses one lock-free pattern. It reads the field, builds a new
 * combined or reduced delegate, then publishes it with Interlocked.CompareExchange, retrying
 * whenever another thread replaced the field in between. No lock is taken, and code raising an
 * event can read the field at any time because delegates are immutable and each step swaps whole
 * references.
 */
namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Threading;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Subscribers are kept in upgradeProductPropertiesCompleted; these accessors only ever
        /// change that field through a compare-and-swap, never by plain assignment.
        /// </summary>
        public event UpgradeProductPropertiesCompletedEventHandler UpgradeProductPropertiesCompleted {
            add {
                // Snapshot of the field; it may be stale by the time the swap runs, which the loop
                // condition detects.
                UpgradeProductPropertiesCompletedEventHandler current = upgradeProductPropertiesCompleted;
                UpgradeProductPropertiesCompletedEventHandler original;
                do {
                    original = current;
                    // Combine returns a new delegate and leaves original untouched; on a null
                    // field it returns just value, and subscribing the same handler twice adds two
                    // entries, so it runs twice.
                    UpgradeProductPropertiesCompletedEventHandler updated = (UpgradeProductPropertiesCompletedEventHandler)Delegate.Combine(original, value);
                    // CompareExchange stores updated only if the field still holds original, and
                    // returns whatever the field held. Example: with [A], threads adding B and C
                    // both read [A]; the first swap stores [A,B], the second gets [A,B] back, sees
                    // it differ from [A], and recombines to [A,B,C].
                    current = Interlocked.CompareExchange(ref upgradeProductPropertiesCompleted, updated, original);
                } while ((object)current != (object)original);
            }
            // Removal mirrors add with the same retry loop, so an overlapping add and remove
            // cannot overwrite each other's change.
            remove {
                UpgradeProductPropertiesCompletedEventHandler current = upgradeProductPropertiesCompleted;
                UpgradeProductPropertiesCompletedEventHandler original;
                do {
                    original = current;
                    // Remove drops the last matching entry, so [A,B,A] minus A gives [A,B]. An
                    // absent handler leaves the list unchanged, and removing the only handler
                    // yields null, meaning no subscribers.
                    UpgradeProductPropertiesCompletedEventHandler updated = (UpgradeProductPropertiesCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref upgradeProductPropertiesCompleted, updated, original);
                } while ((object)current != (object)original);
            }
        }
        
        /// <summary>
        /// Same compare-and-swap pattern over getOrderCompleted; a change to the pattern should be
        /// made to all six events alike.
        /// </summary>
        public event GetOrderCompletedEventHandler GetOrderCompleted {
            add {
                GetOrderCompletedEventHandler current = getOrderCompleted;
                GetOrderCompletedEventHandler original;
                // The casts to object in the loop test force a reference comparison, so any
                // replacement of the field, even by a delegate with an equal invocation list,
                // causes another pass.
                do {
                    original = current;
                    GetOrderCompletedEventHandler updated = (GetOrderCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref getOrderCompleted, updated, original);
                } while ((object)current != (object)original);
            }
            remove {
                GetOrderCompletedEventHandler current = getOrderCompleted;
                GetOrderCompletedEventHandler original;
                do {
                    original = current;
                    GetOrderCompletedEventHandler updated = (GetOrderCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref getOrderCompleted, updated, original);
                } while ((object)current != (object)original);
            }
        }
        
        /// <summary>
        /// uploadEmailTemplatesCompleted holds this event's subscribers, updated by the same
        /// lock-free retry loop.
        /// </summary>
        public event UploadEmailTemplatesCompletedEventHandler UploadEmailTemplatesCompleted {
            add {
                UploadEmailTemplatesCompletedEventHandler current = uploadEmailTemplatesCompleted;
                UploadEmailTemplatesCompletedEventHandler original;
                do {
                    original = current;
                    UploadEmailTemplatesCompletedEventHandler updated = (UploadEmailTemplatesCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref uploadEmailTemplatesCompleted, updated, original);
                } while ((object)current != (object)original);
            }
            remove {
                UploadEmailTemplatesCompletedEventHandler current = uploadEmailTemplatesCompleted;
                UploadEmailTemplatesCompletedEventHandler original;
                do {
                    original = current;
                    UploadEmailTemplatesCompletedEventHandler updated = (UploadEmailTemplatesCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref uploadEmailTemplatesCompleted, updated, original);
                } while ((object)current != (object)original);
            }
        }
        
        /// <summary>
        /// downloadEmailTemplatesCompleted backs this event; handlers added from several threads
        /// all survive because each failed swap is retried against the latest list.
        /// </summary>
        public event DownloadEmailTemplatesCompletedEventHandler DownloadEmailTemplatesCompleted {
            add {
                DownloadEmailTemplatesCompletedEventHandler current = downloadEmailTemplatesCompleted;
                DownloadEmailTemplatesCompletedEventHandler original;
                do {
                    original = current;
                    DownloadEmailTemplatesCompletedEventHandler updated = (DownloadEmailTemplatesCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref downloadEmailTemplatesCompleted, updated, original);
                } while ((object)current != (object)original);
            }
            remove {
                DownloadEmailTemplatesCompletedEventHandler current = downloadEmailTemplatesCompleted;
                DownloadEmailTemplatesCompletedEventHandler original;
                do {
                    original = current;
                    DownloadEmailTemplatesCompletedEventHandler updated = (DownloadEmailTemplatesCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref downloadEmailTemplatesCompleted, updated, original);
                } while ((object)current != (object)original);
            }
        }
        
        /// <summary>
        /// downloadEmailTemplatesNamesCompleted is a separate field from
        /// downloadEmailTemplatesCompleted, so subscribing to one event has no effect on the other.
        /// </summary>
        public event DownloadEmailTemplatesNamesCompletedEventHandler DownloadEmailTemplatesNamesCompleted {
            add {
                DownloadEmailTemplatesNamesCompletedEventHandler current = downloadEmailTemplatesNamesCompleted;
                DownloadEmailTemplatesNamesCompletedEventHandler original;
                do {
                    original = current;
                    DownloadEmailTemplatesNamesCompletedEventHandler updated = (DownloadEmailTemplatesNamesCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref downloadEmailTemplatesNamesCompleted, updated, original);
                } while ((object)current != (object)original);
            }
            remove {
                DownloadEmailTemplatesNamesCompletedEventHandler current = downloadEmailTemplatesNamesCompleted;
                DownloadEmailTemplatesNamesCompletedEventHandler original;
                do {
                    original = current;
                    DownloadEmailTemplatesNamesCompletedEventHandler updated = (DownloadEmailTemplatesNamesCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref downloadEmailTemplatesNamesCompleted, updated, original);
                } while ((object)current != (object)original);
            }
        }
        
        /// <summary>
        /// sendMailCompleted backs this event with the same add and remove loops.
        /// </summary>
        public event SendMailCompletedEventHandler SendMailCompleted {
            add {
                SendMailCompletedEventHandler current = sendMailCompleted;
                SendMailCompletedEventHandler original;
                do {
                    original = current;
                    SendMailCompletedEventHandler updated = (SendMailCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref sendMailCompleted, updated, original);
                } while ((object)current != (object)original);
            }
            // Passing null to remove leaves the list as it is, since Remove with a null second
            // argument returns the source delegate.
            remove {
                SendMailCompletedEventHandler current = sendMailCompleted;
                SendMailCompletedEventHandler original;
                do {
                    original = current;
                    SendMailCompletedEventHandler updated = (SendMailCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref sendMailCompleted, updated, original);
                } while ((object)current != (object)original);
            }
        }
    }
}
