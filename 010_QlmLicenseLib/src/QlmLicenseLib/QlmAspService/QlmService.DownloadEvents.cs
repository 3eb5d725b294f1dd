/*
 * Declares six completion events on the SOAP client class QlmService. Callers subscribe to them to
 * get the outcome of asynchronous service calls about maintenance plans, subscription expiry, user
 * groups, and downloads of products, affiliates and organizations. Each event keeps its
 * subscribers in a private delegate field named like the event in lower camel case. Its add and
 * remove accessors update that field with a lock-free compare-and-swap loop, so concurrent
 * subscribe and unsubscribe calls from different threads never overwrite each other's changes.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;

    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The accessors below never lock; they build a new delegate and publish it only if the
        /// field has not changed since it was read.
        /// </summary>
        public event CancelMaintenancePlanByFilterCompletedEventHandler CancelMaintenancePlanByFilterCompleted {
            add {
                CancelMaintenancePlanByFilterCompletedEventHandler CancelMaintenancePlanByFilterCompleted;
                // Snapshot of the current subscriber list; it may be null when nobody has
                // subscribed yet.
                CancelMaintenancePlanByFilterCompleted = this.cancelMaintenancePlanByFilterCompleted;
                // Retry until the field is swapped from exactly the snapshot that the new list was
                // built from.
                do {
                    CancelMaintenancePlanByFilterCompletedEventHandler CancelMaintenancePlanByFilterCompleted2 = CancelMaintenancePlanByFilterCompleted;
                    // Delegate.Combine returns a new delegate and leaves the snapshot untouched.
                    // Combining null with a handler yields just that handler, and combining with a
                    // null value yields the snapshot itself, so the swap then changes nothing.
                    CancelMaintenancePlanByFilterCompletedEventHandler CancelMaintenancePlanByFilterCompleted3 = (CancelMaintenancePlanByFilterCompletedEventHandler)System.Delegate.Combine(CancelMaintenancePlanByFilterCompleted2, value);
                    // CompareExchange writes the new list only if the field still holds the
                    // snapshot, and returns whatever it found. Example: threads A and B both read
                    // null; A swaps in its handler first, so B gets back A's handler, which
                    // differs from its snapshot, and B loops to combine onto A's handler instead
                    // of discarding it.
                    CancelMaintenancePlanByFilterCompleted = System.Threading.Interlocked.CompareExchange<CancelMaintenancePlanByFilterCompletedEventHandler>(ref this.cancelMaintenancePlanByFilterCompleted, CancelMaintenancePlanByFilterCompleted3, CancelMaintenancePlanByFilterCompleted2);
                }
                while (((object)CancelMaintenancePlanByFilterCompleted != (object)CancelMaintenancePlanByFilterCompleted2));
            }
            // Mirrors the add accessor, using the same retry loop with Delegate.Remove in place of
            // Combine.
            remove {
                CancelMaintenancePlanByFilterCompletedEventHandler CancelMaintenancePlanByFilterCompleted;
                CancelMaintenancePlanByFilterCompleted = this.cancelMaintenancePlanByFilterCompleted;
                do {
                    CancelMaintenancePlanByFilterCompletedEventHandler CancelMaintenancePlanByFilterCompleted2 = CancelMaintenancePlanByFilterCompleted;
                    // Delegate.Remove drops the last occurrence of value's invocation list. If
                    // that list is absent it returns the snapshot unchanged, and if it was the
                    // only subscriber it returns null, which leaves the event empty.
                    CancelMaintenancePlanByFilterCompletedEventHandler CancelMaintenancePlanByFilterCompleted3 = (CancelMaintenancePlanByFilterCompletedEventHandler)System.Delegate.Remove(CancelMaintenancePlanByFilterCompleted2, value);
                    // A lost race makes the loop recompute the removal against the newer list, so
                    // a handler added meanwhile by another thread is kept.
                    CancelMaintenancePlanByFilterCompleted = System.Threading.Interlocked.CompareExchange<CancelMaintenancePlanByFilterCompletedEventHandler>(ref this.cancelMaintenancePlanByFilterCompleted, CancelMaintenancePlanByFilterCompleted3, CancelMaintenancePlanByFilterCompleted2);
                }
                while (((object)CancelMaintenancePlanByFilterCompleted != (object)CancelMaintenancePlanByFilterCompleted2));
            }
        }
        
        /// <summary>
        /// Uses the same lock-free subscription scheme, backed by the
        /// getSubscriptionExpiryDateCompleted field.
        /// </summary>
        public event GetSubscriptionExpiryDateCompletedEventHandler GetSubscriptionExpiryDateCompleted {
            add {
                GetSubscriptionExpiryDateCompletedEventHandler GetSubscriptionExpiryDateCompleted;
                GetSubscriptionExpiryDateCompleted = this.getSubscriptionExpiryDateCompleted;
                do {
                    GetSubscriptionExpiryDateCompletedEventHandler GetSubscriptionExpiryDateCompleted2 = GetSubscriptionExpiryDateCompleted;
                    GetSubscriptionExpiryDateCompletedEventHandler GetSubscriptionExpiryDateCompleted3 = (GetSubscriptionExpiryDateCompletedEventHandler)System.Delegate.Combine(GetSubscriptionExpiryDateCompleted2, value);
                    // The loop condition casts both sides to object so it compares references;
                    // delegate equality would also treat a different instance with the same
                    // targets as equal and could end the loop without a successful swap.
                    GetSubscriptionExpiryDateCompleted = System.Threading.Interlocked.CompareExchange<GetSubscriptionExpiryDateCompletedEventHandler>(ref this.getSubscriptionExpiryDateCompleted, GetSubscriptionExpiryDateCompleted3, GetSubscriptionExpiryDateCompleted2);
                }
                while (((object)GetSubscriptionExpiryDateCompleted != (object)GetSubscriptionExpiryDateCompleted2));
            }
            // Unsubscribing a handler that was never added leaves the field as it was, and the
            // first compare-and-swap succeeds.
            remove {
                GetSubscriptionExpiryDateCompletedEventHandler GetSubscriptionExpiryDateCompleted;
                GetSubscriptionExpiryDateCompleted = this.getSubscriptionExpiryDateCompleted;
                do {
                    GetSubscriptionExpiryDateCompletedEventHandler GetSubscriptionExpiryDateCompleted2 = GetSubscriptionExpiryDateCompleted;
                    GetSubscriptionExpiryDateCompletedEventHandler GetSubscriptionExpiryDateCompleted3 = (GetSubscriptionExpiryDateCompletedEventHandler)System.Delegate.Remove(GetSubscriptionExpiryDateCompleted2, value);
                    GetSubscriptionExpiryDateCompleted = System.Threading.Interlocked.CompareExchange<GetSubscriptionExpiryDateCompletedEventHandler>(ref this.getSubscriptionExpiryDateCompleted, GetSubscriptionExpiryDateCompleted3, GetSubscriptionExpiryDateCompleted2);
                }
                while (((object)GetSubscriptionExpiryDateCompleted != (object)GetSubscriptionExpiryDateCompleted2));
            }
        }
        
        /// <summary>
        /// Subscribers to DownloadProductsCompleted are held in downloadProductsCompleted and
        /// updated with the same retry loop.
        /// </summary>
        public event DownloadProductsCompletedEventHandler DownloadProductsCompleted {
            add {
                DownloadProductsCompletedEventHandler DownloadProductsCompleted;
                DownloadProductsCompleted = this.downloadProductsCompleted;
                do {
                    DownloadProductsCompletedEventHandler DownloadProductsCompleted2 = DownloadProductsCompleted;
                    DownloadProductsCompletedEventHandler DownloadProductsCompleted3 = (DownloadProductsCompletedEventHandler)System.Delegate.Combine(DownloadProductsCompleted2, value);
                    // Only a swap against the exact snapshot read in this iteration succeeds;
                    // otherwise the returned current value seeds the next attempt.
                    DownloadProductsCompleted = System.Threading.Interlocked.CompareExchange<DownloadProductsCompletedEventHandler>(ref this.downloadProductsCompleted, DownloadProductsCompleted3, DownloadProductsCompleted2);
                }
                while (((object)DownloadProductsCompleted != (object)DownloadProductsCompleted2));
            }
            // Removes a DownloadProductsCompleted subscriber without locking, retrying if another
            // thread changed the list first.
            remove {
                DownloadProductsCompletedEventHandler DownloadProductsCompleted;
                DownloadProductsCompleted = this.downloadProductsCompleted;
                do {
                    DownloadProductsCompletedEventHandler DownloadProductsCompleted2 = DownloadProductsCompleted;
                    DownloadProductsCompletedEventHandler DownloadProductsCompleted3 = (DownloadProductsCompletedEventHandler)System.Delegate.Remove(DownloadProductsCompleted2, value);
                    DownloadProductsCompleted = System.Threading.Interlocked.CompareExchange<DownloadProductsCompletedEventHandler>(ref this.downloadProductsCompleted, DownloadProductsCompleted3, DownloadProductsCompleted2);
                }
                while (((object)DownloadProductsCompleted != (object)DownloadProductsCompleted2));
            }
        }
        
        /// <summary>
        /// DownloadAffiliatesCompleted follows the identical pattern over
        /// downloadAffiliatesCompleted.
        /// </summary>
        public event DownloadAffiliatesCompletedEventHandler DownloadAffiliatesCompleted {
            add {
                DownloadAffiliatesCompletedEventHandler DownloadAffiliatesCompleted;
                DownloadAffiliatesCompleted = this.downloadAffiliatesCompleted;
                do {
                    DownloadAffiliatesCompletedEventHandler DownloadAffiliatesCompleted2 = DownloadAffiliatesCompleted;
                    // Adding the same handler twice stores it twice, so it runs twice per raise
                    // until it is removed twice.
                    DownloadAffiliatesCompletedEventHandler DownloadAffiliatesCompleted3 = (DownloadAffiliatesCompletedEventHandler)System.Delegate.Combine(DownloadAffiliatesCompleted2, value);
                    DownloadAffiliatesCompleted = System.Threading.Interlocked.CompareExchange<DownloadAffiliatesCompletedEventHandler>(ref this.downloadAffiliatesCompleted, DownloadAffiliatesCompleted3, DownloadAffiliatesCompleted2);
                }
                while (((object)DownloadAffiliatesCompleted != (object)DownloadAffiliatesCompleted2));
            }
            // Each successful removal takes out one occurrence of the handler, the most recently
            // added one.
            remove {
                DownloadAffiliatesCompletedEventHandler DownloadAffiliatesCompleted;
                DownloadAffiliatesCompleted = this.downloadAffiliatesCompleted;
                do {
                    DownloadAffiliatesCompletedEventHandler DownloadAffiliatesCompleted2 = DownloadAffiliatesCompleted;
                    DownloadAffiliatesCompletedEventHandler DownloadAffiliatesCompleted3 = (DownloadAffiliatesCompletedEventHandler)System.Delegate.Remove(DownloadAffiliatesCompleted2, value);
                    DownloadAffiliatesCompleted = System.Threading.Interlocked.CompareExchange<DownloadAffiliatesCompletedEventHandler>(ref this.downloadAffiliatesCompleted, DownloadAffiliatesCompleted3, DownloadAffiliatesCompleted2);
                }
                while (((object)DownloadAffiliatesCompleted != (object)DownloadAffiliatesCompleted2));
            }
        }

        /// <summary>
        /// GetUserGroupCompleted keeps its subscribers in getUserGroupCompleted, updated by the
        /// same compare-and-swap loop.
        /// </summary>
        public event GetUserGroupCompletedEventHandler GetUserGroupCompleted {
            add {
                GetUserGroupCompletedEventHandler GetUserGroupCompleted;
                GetUserGroupCompleted = this.getUserGroupCompleted;
                do {
                    GetUserGroupCompletedEventHandler GetUserGroupCompleted2 = GetUserGroupCompleted;
                    GetUserGroupCompletedEventHandler GetUserGroupCompleted3 = (GetUserGroupCompletedEventHandler)System.Delegate.Combine(GetUserGroupCompleted2, value);
                    // The loop ends as soon as CompareExchange reports the snapshot was still
                    // current, meaning this thread's list was stored.
                    GetUserGroupCompleted = System.Threading.Interlocked.CompareExchange<GetUserGroupCompletedEventHandler>(ref this.getUserGroupCompleted, GetUserGroupCompleted3, GetUserGroupCompleted2);
                }
                while (((object)GetUserGroupCompleted != (object)GetUserGroupCompleted2));
            }
            // Removal for GetUserGroupCompleted; a null value leaves the list unchanged.
            remove {
                GetUserGroupCompletedEventHandler GetUserGroupCompleted;
                GetUserGroupCompleted = this.getUserGroupCompleted;
                do {
                    GetUserGroupCompletedEventHandler GetUserGroupCompleted2 = GetUserGroupCompleted;
                    GetUserGroupCompletedEventHandler GetUserGroupCompleted3 = (GetUserGroupCompletedEventHandler)System.Delegate.Remove(GetUserGroupCompleted2, value);
                    GetUserGroupCompleted = System.Threading.Interlocked.CompareExchange<GetUserGroupCompletedEventHandler>(ref this.getUserGroupCompleted, GetUserGroupCompleted3, GetUserGroupCompleted2);
                }
                while (((object)GetUserGroupCompleted != (object)GetUserGroupCompleted2));
            }
        }

        /// <summary>
        /// DownloadOrganizationsCompleted applies the same scheme to
        /// downloadOrganizationsCompleted.
        /// </summary>
        public event DownloadOrganizationsCompletedEventHandler DownloadOrganizationsCompleted {
            add {
                DownloadOrganizationsCompletedEventHandler DownloadOrganizationsCompleted;
                DownloadOrganizationsCompleted = this.downloadOrganizationsCompleted;
                do {
                    DownloadOrganizationsCompletedEventHandler DownloadOrganizationsCompleted2 = DownloadOrganizationsCompleted;
                    DownloadOrganizationsCompletedEventHandler DownloadOrganizationsCompleted3 = (DownloadOrganizationsCompletedEventHandler)System.Delegate.Combine(DownloadOrganizationsCompleted2, value);
                    // Readers of the field always see either the old or the new complete list,
                    // never a partly built one, because the list is replaced whole.
                    DownloadOrganizationsCompleted = System.Threading.Interlocked.CompareExchange<DownloadOrganizationsCompletedEventHandler>(ref this.downloadOrganizationsCompleted, DownloadOrganizationsCompleted3, DownloadOrganizationsCompleted2);
                }
                while (((object)DownloadOrganizationsCompleted != (object)DownloadOrganizationsCompleted2));
            }
            // Removal for DownloadOrganizationsCompleted, retried until the swap lands on the list
            // it was computed from.
            remove {
                DownloadOrganizationsCompletedEventHandler DownloadOrganizationsCompleted;
                DownloadOrganizationsCompleted = this.downloadOrganizationsCompleted;
                do {
                    DownloadOrganizationsCompletedEventHandler DownloadOrganizationsCompleted2 = DownloadOrganizationsCompleted;
                    DownloadOrganizationsCompletedEventHandler DownloadOrganizationsCompleted3 = (DownloadOrganizationsCompletedEventHandler)System.Delegate.Remove(DownloadOrganizationsCompleted2, value);
                    DownloadOrganizationsCompleted = System.Threading.Interlocked.CompareExchange<DownloadOrganizationsCompletedEventHandler>(ref this.downloadOrganizationsCompleted, DownloadOrganizationsCompleted3, DownloadOrganizationsCompleted2);
                }
                while (((object)DownloadOrganizationsCompleted != (object)DownloadOrganizationsCompleted2));
            }
        }
    }
}
