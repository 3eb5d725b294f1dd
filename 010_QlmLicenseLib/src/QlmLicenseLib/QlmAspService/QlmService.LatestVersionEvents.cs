#pragma warning disable 1591

namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Threading;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="QlmServiceSoap", Namespace="http://www.interactive-studios.net/qlmweb")]
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event GetActivationKeyFromUserDataCompletedEventHandler GetActivationKeyFromUserDataCompleted {
            add {
                GetActivationKeyFromUserDataCompletedEventHandler current = this.activationKeyFromUserDataCompletedHandler;
                GetActivationKeyFromUserDataCompletedEventHandler previous;
                do {
                    previous = current;
                    GetActivationKeyFromUserDataCompletedEventHandler combined = (GetActivationKeyFromUserDataCompletedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this.activationKeyFromUserDataCompletedHandler, combined, previous);
                } while (current != previous);
            }
            remove {
                GetActivationKeyFromUserDataCompletedEventHandler current = this.activationKeyFromUserDataCompletedHandler;
                GetActivationKeyFromUserDataCompletedEventHandler previous;
                do {
                    previous = current;
                    GetActivationKeyFromUserDataCompletedEventHandler remaining = (GetActivationKeyFromUserDataCompletedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.activationKeyFromUserDataCompletedHandler, remaining, previous);
                } while (current != previous);
            }
        }
        
        /// <remarks/>
        public event GetActivationKeyFromLegacyKeyCompletedEventHandler GetActivationKeyFromLegacyKeyCompleted {
            add {
                GetActivationKeyFromLegacyKeyCompletedEventHandler current = this.activationKeyFromLegacyHandler;
                GetActivationKeyFromLegacyKeyCompletedEventHandler previous;
                do {
                    previous = current;
                    GetActivationKeyFromLegacyKeyCompletedEventHandler combined = (GetActivationKeyFromLegacyKeyCompletedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this.activationKeyFromLegacyHandler, combined, previous);
                } while (current != previous);
            }
            remove {
                GetActivationKeyFromLegacyKeyCompletedEventHandler current = this.activationKeyFromLegacyHandler;
                GetActivationKeyFromLegacyKeyCompletedEventHandler previous;
                do {
                    previous = current;
                    GetActivationKeyFromLegacyKeyCompletedEventHandler remaining = (GetActivationKeyFromLegacyKeyCompletedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.activationKeyFromLegacyHandler, remaining, previous);
                } while (current != previous);
            }
        }
        
        /// <remarks/>
        public event GetLatestEligibleVersionCompletedEventHandler GetLatestEligibleVersionCompleted {
            add {
                GetLatestEligibleVersionCompletedEventHandler current = this.getLatestEligibleVersionCompleted;
                GetLatestEligibleVersionCompletedEventHandler previous;
                do {
                    previous = current;
                    GetLatestEligibleVersionCompletedEventHandler combined = (GetLatestEligibleVersionCompletedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this.getLatestEligibleVersionCompleted, combined, previous);
                } while (current != previous);
            }
            remove {
                GetLatestEligibleVersionCompletedEventHandler current = this.getLatestEligibleVersionCompleted;
                GetLatestEligibleVersionCompletedEventHandler previous;
                do {
                    previous = current;
                    GetLatestEligibleVersionCompletedEventHandler remaining = (GetLatestEligibleVersionCompletedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.getLatestEligibleVersionCompleted, remaining, previous);
                } while (current != previous);
            }
        }
        
        /// <remarks/>
        public event GetLatestVersionCompletedEventHandler GetLatestVersionCompleted {
            add {
                GetLatestVersionCompletedEventHandler current = this.getLatestVersionCompleted;
                GetLatestVersionCompletedEventHandler previous;
                do {
                    previous = current;
                    GetLatestVersionCompletedEventHandler combined = (GetLatestVersionCompletedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this.getLatestVersionCompleted, combined, previous);
                } while (current != previous);
            }
            remove {
                GetLatestVersionCompletedEventHandler current = this.getLatestVersionCompleted;
                GetLatestVersionCompletedEventHandler previous;
                do {
                    previous = current;
                    GetLatestVersionCompletedEventHandler remaining = (GetLatestVersionCompletedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.getLatestVersionCompleted, remaining, previous);
                } while (current != previous);
            }
        }
        
        /// <remarks/>
        public event GetProductFeaturesCompletedEventHandler GetProductFeaturesCompleted {
            add {
                GetProductFeaturesCompletedEventHandler current = this.getProductFeaturesCompleted;
                GetProductFeaturesCompletedEventHandler previous;
                do {
                    previous = current;
                    GetProductFeaturesCompletedEventHandler combined = (GetProductFeaturesCompletedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this.getProductFeaturesCompleted, combined, previous);
                } while (current != previous);
            }
            remove {
                GetProductFeaturesCompletedEventHandler current = this.getProductFeaturesCompleted;
                GetProductFeaturesCompletedEventHandler previous;
                do {
                    previous = current;
                    GetProductFeaturesCompletedEventHandler remaining = (GetProductFeaturesCompletedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.getProductFeaturesCompleted, remaining, previous);
                } while (current != previous);
            }
        }
        
        /// <remarks/>
        public event ReleaseKeyCompletedEventHandler ReleaseKeyCompleted {
            add {
                ReleaseKeyCompletedEventHandler current = this.releaseKeyCompleted;
                ReleaseKeyCompletedEventHandler previous;
                do {
                    previous = current;
                    ReleaseKeyCompletedEventHandler combined = (ReleaseKeyCompletedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref this.releaseKeyCompleted, combined, previous);
                } while (current != previous);
            }
            remove {
                ReleaseKeyCompletedEventHandler current = this.releaseKeyCompleted;
                ReleaseKeyCompletedEventHandler previous;
                do {
                    previous = current;
                    ReleaseKeyCompletedEventHandler remaining = (ReleaseKeyCompletedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref this.releaseKeyCompleted, remaining, previous);
                } while (current != previous);
            }
        }
    }
}

#pragma warning restore 1591
