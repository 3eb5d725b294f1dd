/*
 * Declares six completion events on the SOAP client proxy, each backed by a private delegate
 * field. Their add and remove accessors go through two generic helpers that update the field
 * without a lock. Each helper builds a new delegate from a snapshot of the field and retries
 * whenever another thread replaced the field in the meantime.
 */
namespace QlmLicenseLib.QlmAspService
{
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Threading;
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Null until a handler is added, and null again once the last handler is removed, because
        /// Delegate.Remove returns null for an empty list.
        /// </summary>
        private DownloadQueriesExCompletedEventHandler downloadQueriesExCompleted;
        
        private GetVendorIDCompletedEventHandler getVendorIdCompleted;
        
        private GetServerPropertyCompletedEventHandler getServerPropertyCompleted;
        
        private GetServerPropertyExCompletedEventHandler getServerPropertyExCompleted;
        
        private DownloadVendorsCompletedEventHandler downloadVendorsCompleted;
        
        private DownloadECommerceProvidersCompletedEventHandler downloadECommerceProvidersCompleted;
        
        public event DownloadQueriesExCompletedEventHandler DownloadQueriesExCompleted {
            add { CombineHandlerSafely(ref this.downloadQueriesExCompleted, value); }
            remove { RemoveHandlerSafely(ref this.downloadQueriesExCompleted, value); }
        }
        
        public event GetVendorIDCompletedEventHandler GetVendorIDCompleted {
            add { CombineHandlerSafely(ref this.getVendorIdCompleted, value); }
            remove { RemoveHandlerSafely(ref this.getVendorIdCompleted, value); }
        }
        
        public event GetServerPropertyCompletedEventHandler GetServerPropertyCompleted {
            add { CombineHandlerSafely(ref this.getServerPropertyCompleted, value); }
            remove { RemoveHandlerSafely(ref this.getServerPropertyCompleted, value); }
        }
        
        public event GetServerPropertyExCompletedEventHandler GetServerPropertyExCompleted {
            add { CombineHandlerSafely(ref this.getServerPropertyExCompleted, value); }
            remove { RemoveHandlerSafely(ref this.getServerPropertyExCompleted, value); }
        }
        
        public event DownloadVendorsCompletedEventHandler DownloadVendorsCompleted {
            add { CombineHandlerSafely(ref this.downloadVendorsCompleted, value); }
            remove { RemoveHandlerSafely(ref this.downloadVendorsCompleted, value); }
        }
        
        public event DownloadECommerceProvidersCompletedEventHandler DownloadECommerceProvidersCompleted {
            add { CombineHandlerSafely(ref this.downloadECommerceProvidersCompleted, value); }
            remove { RemoveHandlerSafely(ref this.downloadECommerceProvidersCompleted, value); }
        }
        
        /// <summary>
        /// Lock-free add by compare-and-swap. Example: this thread reads null and builds handler A,
        /// while another thread stores B. CompareExchange then finds B rather than null and returns
        /// it, so the loop retries with B and stores the combination of B and A.
        /// </summary>
        private static void CombineHandlerSafely<T>(ref T field, T value) where T : class {
            T current = field;
            T previous;
            do {
                previous = current;
                T combined = (T)(object)Delegate.Combine((Delegate)(object)previous, (Delegate)(object)value);
                // Writes the combined delegate only if the field still holds the snapshot, and
                // returns whatever the field held.
                current = Interlocked.CompareExchange<T>(ref field, combined, previous);
            } while (!object.ReferenceEquals(current, previous));
        }
        
        /// <summary>
        /// Same retry loop as adding. If the handler is not in the list, Delegate.Remove returns
        /// the list unchanged and the exchange succeeds. If the handler was added twice, only its
        /// last occurrence is removed.
        /// </summary>
        private static void RemoveHandlerSafely<T>(ref T field, T value) where T : class {
            T current = field;
            T previous;
            do {
                previous = current;
                T reduced = (T)(object)Delegate.Remove((Delegate)(object)previous, (Delegate)(object)value);
                current = Interlocked.CompareExchange<T>(ref field, reduced, previous);
            } while (!object.ReferenceEquals(current, previous));
        }
    }
}
