/*
 * Gives the SOAP client proxy custom add and remove accessors for six completion events, covering
 * the Ex3, Ex4 and Ex5 user key activations, activation from arguments, and the two reactivation
 * calls. Each accessor rebuilds its matching delegate field with System.Delegate instead of using
 * a compiler-generated event. Every pair follows one pattern, so a change to one should be
 * mirrored in the rest.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Xml.Serialization;
    using System.Web.Services;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event ActivateKeyForUserEx3CompletedEventHandler ActivateKeyForUserEx3Completed {
            add {
                // Delegate.Combine returns a new delegate with value appended after the existing
                // handlers, so handlers run in subscription order. A null field yields just value.
                // The cast is needed because Combine returns the base Delegate type.
                this.activateKeyForUserEx3Completed = ((ActivateKeyForUserEx3CompletedEventHandler)(System.Delegate.Combine(this.activateKeyForUserEx3Completed, value)));
            }
            remove {
                // Delegate.Remove drops the last occurrence of value, so subscribing A, B, A and
                // then removing A leaves A, B. Removing the only handler sets the field to null,
                // and removing a handler that was never added leaves the field unchanged.
                this.activateKeyForUserEx3Completed = ((ActivateKeyForUserEx3CompletedEventHandler)(System.Delegate.Remove(this.activateKeyForUserEx3Completed, value)));
            }
        }
        
        /// <remarks/>
        public event ActivateKeyForUserEx4CompletedEventHandler ActivateKeyForUserEx4Completed {
            add {
                this.activateKeyForUserEx4Completed = ((ActivateKeyForUserEx4CompletedEventHandler)(System.Delegate.Combine(this.activateKeyForUserEx4Completed, value)));
            }
            remove {
                this.activateKeyForUserEx4Completed = ((ActivateKeyForUserEx4CompletedEventHandler)(System.Delegate.Remove(this.activateKeyForUserEx4Completed, value)));
            }
        }
        
        /// <remarks/>
        public event ActivateKeyForUserEx5CompletedEventHandler ActivateKeyForUserEx5Completed {
            add {
                this.activateKeyForUserEx5Completed = ((ActivateKeyForUserEx5CompletedEventHandler)(System.Delegate.Combine(this.activateKeyForUserEx5Completed, value)));
            }
            remove {
                this.activateKeyForUserEx5Completed = ((ActivateKeyForUserEx5CompletedEventHandler)(System.Delegate.Remove(this.activateKeyForUserEx5Completed, value)));
            }
        }
        
        /// <remarks/>
        public event ActivateLicenseKeyFromArgsCompletedEventHandler ActivateLicenseKeyFromArgsCompleted {
            add {
                this.activateLicenseKeyFromArgsCompleted = ((ActivateLicenseKeyFromArgsCompletedEventHandler)(System.Delegate.Combine(this.activateLicenseKeyFromArgsCompleted, value)));
            }
            remove {
                this.activateLicenseKeyFromArgsCompleted = ((ActivateLicenseKeyFromArgsCompletedEventHandler)(System.Delegate.Remove(this.activateLicenseKeyFromArgsCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event ReactivateLicenseCompletedEventHandler ReactivateLicenseCompleted {
            add {
                // Delegates are immutable, so the field is replaced by a new combined delegate
                // rather than changed in place.
                this.reactivateLicenseCompleted = ((ReactivateLicenseCompletedEventHandler)(System.Delegate.Combine(this.reactivateLicenseCompleted, value)));
            }
            remove {
                this.reactivateLicenseCompleted = ((ReactivateLicenseCompletedEventHandler)(System.Delegate.Remove(this.reactivateLicenseCompleted, value)));
            }
        }
        
        /// <remarks/>
        public event ReactivateLicenseExCompletedEventHandler ReactivateLicenseExCompleted {
            add {
                this.reactivateLicenseExCompleted = ((ReactivateLicenseExCompletedEventHandler)(System.Delegate.Combine(this.reactivateLicenseExCompleted, value)));
            }
            remove {
                // After the last handler is removed the field is null, so code that reads it must
                // check for null before invoking.
                this.reactivateLicenseExCompleted = ((ReactivateLicenseExCompletedEventHandler)(System.Delegate.Remove(this.reactivateLicenseExCompleted, value)));
            }
        }
    }
}
