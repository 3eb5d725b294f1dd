#pragma warning disable 1591

namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="QlmServiceSoap", Namespace="http://www.interactive-studios.net/qlmweb")]
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private RevokeLicenseHttpCompletedEventHandler revokeLicenseHandler;
        
        private GetLatestVersionHttpCompletedEventHandler getLatestVersionHttpCompleted;
        
        private GetRecentOrdersHttpCompletedEventHandler getRecentOrdersHttpCompleted;
        
        private GetLicensesHttpCompletedEventHandler getLicensesHttpCompleted;
        
        private GetActivationLogHttpCompletedEventHandler activationLogHandler2;
        
        private GetAnalyticsInstallsHttpCompletedEventHandler analyticsInstallsHandler2;
        
        /// <remarks/>
        public event RevokeLicenseHttpCompletedEventHandler RevokeLicenseHttpCompleted {
            add {
                RevokeLicenseHttpCompletedEventHandler current = this.revokeLicenseHandler;
                RevokeLicenseHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    RevokeLicenseHttpCompletedEventHandler combined = (RevokeLicenseHttpCompletedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.revokeLicenseHandler, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                RevokeLicenseHttpCompletedEventHandler current = this.revokeLicenseHandler;
                RevokeLicenseHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    RevokeLicenseHttpCompletedEventHandler reduced = (RevokeLicenseHttpCompletedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.revokeLicenseHandler, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event GetLatestVersionHttpCompletedEventHandler GetLatestVersionHttpCompleted {
            add {
                GetLatestVersionHttpCompletedEventHandler current = this.getLatestVersionHttpCompleted;
                GetLatestVersionHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    GetLatestVersionHttpCompletedEventHandler combined = (GetLatestVersionHttpCompletedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.getLatestVersionHttpCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                GetLatestVersionHttpCompletedEventHandler current = this.getLatestVersionHttpCompleted;
                GetLatestVersionHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    GetLatestVersionHttpCompletedEventHandler reduced = (GetLatestVersionHttpCompletedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.getLatestVersionHttpCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event GetRecentOrdersHttpCompletedEventHandler GetRecentOrdersHttpCompleted {
            add {
                GetRecentOrdersHttpCompletedEventHandler current = this.getRecentOrdersHttpCompleted;
                GetRecentOrdersHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    GetRecentOrdersHttpCompletedEventHandler combined = (GetRecentOrdersHttpCompletedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.getRecentOrdersHttpCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                GetRecentOrdersHttpCompletedEventHandler current = this.getRecentOrdersHttpCompleted;
                GetRecentOrdersHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    GetRecentOrdersHttpCompletedEventHandler reduced = (GetRecentOrdersHttpCompletedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.getRecentOrdersHttpCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event GetLicensesHttpCompletedEventHandler GetLicensesHttpCompleted {
            add {
                GetLicensesHttpCompletedEventHandler current = this.getLicensesHttpCompleted;
                GetLicensesHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    GetLicensesHttpCompletedEventHandler combined = (GetLicensesHttpCompletedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.getLicensesHttpCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                GetLicensesHttpCompletedEventHandler current = this.getLicensesHttpCompleted;
                GetLicensesHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    GetLicensesHttpCompletedEventHandler reduced = (GetLicensesHttpCompletedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.getLicensesHttpCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event GetActivationLogHttpCompletedEventHandler GetActivationLogHttpCompleted {
            add {
                GetActivationLogHttpCompletedEventHandler current = this.activationLogHandler2;
                GetActivationLogHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    GetActivationLogHttpCompletedEventHandler combined = (GetActivationLogHttpCompletedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.activationLogHandler2, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                GetActivationLogHttpCompletedEventHandler current = this.activationLogHandler2;
                GetActivationLogHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    GetActivationLogHttpCompletedEventHandler reduced = (GetActivationLogHttpCompletedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.activationLogHandler2, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event GetAnalyticsInstallsHttpCompletedEventHandler GetAnalyticsInstallsHttpCompleted {
            add {
                GetAnalyticsInstallsHttpCompletedEventHandler current = this.analyticsInstallsHandler2;
                GetAnalyticsInstallsHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    GetAnalyticsInstallsHttpCompletedEventHandler combined = (GetAnalyticsInstallsHttpCompletedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsInstallsHandler2, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                GetAnalyticsInstallsHttpCompletedEventHandler current = this.analyticsInstallsHandler2;
                GetAnalyticsInstallsHttpCompletedEventHandler previous;
                do {
                    previous = current;
                    GetAnalyticsInstallsHttpCompletedEventHandler reduced = (GetAnalyticsInstallsHttpCompletedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.analyticsInstallsHandler2, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void RevokeLicenseHttpCompletedEventHandler(object sender, RevokeLicenseHttpCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetLatestVersionHttpCompletedEventHandler(object sender, GetLatestVersionHttpCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetRecentOrdersHttpCompletedEventHandler(object sender, GetRecentOrdersHttpCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetLicensesHttpCompletedEventHandler(object sender, GetLicensesHttpCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetActivationLogHttpCompletedEventHandler(object sender, GetActivationLogHttpCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    public delegate void GetAnalyticsInstallsHttpCompletedEventHandler(object sender, GetAnalyticsInstallsHttpCompletedEventArgs e);
}

#pragma warning restore 1591
