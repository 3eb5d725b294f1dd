/*
 * Declares six completion events on the SOAP client class, each backed by a private delegate
 * field, and sends every subscribe and unsubscribe through two generic helpers. The helpers update
 * a field without a lock. They build a new delegate from the field's current value and publish it
 * with a compare-and-swap, retrying if another thread changed the field in between, so concurrent
 * subscriptions are not lost.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Holds the current handler list for its event; it is null while no handler is attached.
        /// Because delegates are immutable, the helpers replace it as a whole rather than changing
        /// it in place.
        /// </summary>
        private DeleteMultipleActivationsKeyLicenseExCompletedEventHandler deleteMultipleActivationsKeyLicenseExCompleted;
        
        private ResolveIllegalComputerCompletedEventHandler resolveIllegalComputerCompleted;
        
        private DeleteIllegalComputerCompletedEventHandler deleteIllegalComputerCompleted;
        
        private EnableGenericCompletedEventHandler enableGenericCompleted;
        
        private GetLicenseKeyInformationCompletedEventHandler getLicenseKeyInformationCompleted;
        
        private GetLicenseKeyInformationExCompletedEventHandler getLicenseKeyInformationExCompleted;
        
        /// <remarks/>
        public event DeleteMultipleActivationsKeyLicenseExCompletedEventHandler DeleteMultipleActivationsKeyLicenseExCompleted {
            add { CombineHandler(ref this.deleteMultipleActivationsKeyLicenseExCompleted, value); }
            remove { RemoveHandler(ref this.deleteMultipleActivationsKeyLicenseExCompleted, value); }
        }
        
        /// <remarks/>
        public event ResolveIllegalComputerCompletedEventHandler ResolveIllegalComputerCompleted {
            add { CombineHandler(ref this.resolveIllegalComputerCompleted, value); }
            remove { RemoveHandler(ref this.resolveIllegalComputerCompleted, value); }
        }
        
        /// <remarks/>
        public event DeleteIllegalComputerCompletedEventHandler DeleteIllegalComputerCompleted {
            add { CombineHandler(ref this.deleteIllegalComputerCompleted, value); }
            remove { RemoveHandler(ref this.deleteIllegalComputerCompleted, value); }
        }
        
        /// <remarks/>
        public event EnableGenericCompletedEventHandler EnableGenericCompleted {
            add { CombineHandler(ref this.enableGenericCompleted, value); }
            remove { RemoveHandler(ref this.enableGenericCompleted, value); }
        }
        
        /// <remarks/>
        public event GetLicenseKeyInformationCompletedEventHandler GetLicenseKeyInformationCompleted {
            add { CombineHandler(ref this.getLicenseKeyInformationCompleted, value); }
            remove { RemoveHandler(ref this.getLicenseKeyInformationCompleted, value); }
        }
        
        /// <remarks/>
        public event GetLicenseKeyInformationExCompletedEventHandler GetLicenseKeyInformationExCompleted {
            add { CombineHandler(ref this.getLicenseKeyInformationExCompleted, value); }
            remove { RemoveHandler(ref this.getLicenseKeyInformationExCompleted, value); }
        }
        
        /// <summary>
        /// Loops until CompareExchange confirms the field still held the list the new one was built
        /// from. For example, if another thread adds handler B after the read, the swap fails,
        /// current becomes the list containing B, and the next pass combines value onto that list
        /// so both handlers survive.
        /// </summary>
        private static void CombineHandler<T>(ref T field, T value) where T : class {
            T current = field;
            T previous;
            do {
                previous = current;
                // Combining with a null previous yields value itself, so the first subscriber
                // needs no special case; the object casts let the generic T reach the Delegate
                // methods.
                T combined = (T)(object)Delegate.Combine((Delegate)(object)previous, (Delegate)(object)value);
                // CompareExchange returns the field's prior contents, which equal previous only
                // when the swap took place.
                current = System.Threading.Interlocked.CompareExchange<T>(ref field, combined, previous);
            } while ((object)current != (object)previous);
        }
        
        /// <summary>
        /// Uses the same retry loop as CombineHandler; Delegate.Remove drops the last matching
        /// occurrence of value, leaves the list unchanged if value is absent, and returns null once
        /// no handlers remain.
        /// </summary>
        private static void RemoveHandler<T>(ref T field, T value) where T : class {
            T current = field;
            T previous;
            do {
                previous = current;
                T remaining = (T)(object)Delegate.Remove((Delegate)(object)previous, (Delegate)(object)value);
                current = System.Threading.Interlocked.CompareExchange<T>(ref field, remaining, previous);
            } while ((object)current != (object)previous);
        }
    }
}
