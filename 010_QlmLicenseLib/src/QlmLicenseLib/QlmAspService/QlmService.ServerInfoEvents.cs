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
    [System.Web.Services.WebServiceBindingAttribute(Name="QlmServiceSoap", Namespace="http://licensing.example/qlmweb")]
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private UpgradeDatabaseCompletedEventHandler upgradeDatabaseCompleted;
        
        private UpgradeDatabaseExCompletedEventHandler upgradeDatabaseExCompletedHandler;
        
        private GetServerInfoCompletedEventHandler getServerInfoCompletedHandler;
        
        private GetServerInfoExCompletedEventHandler getServerInfoExCompletedHandler;
        
        private GetServerInfoEx2CompletedEventHandler getServerInfoEx2CompletedHandler;
        
        private GetServerInfoEx3CompletedEventHandler getServerInfoEx3CompletedHandler;
        
        /// <remarks/>
        public event UpgradeDatabaseCompletedEventHandler UpgradeDatabaseCompleted {
            add {
                UpgradeDatabaseCompletedEventHandler current = upgradeDatabaseCompleted;
                UpgradeDatabaseCompletedEventHandler previous;
                do {
                    previous = current;
                    UpgradeDatabaseCompletedEventHandler updated = (UpgradeDatabaseCompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref upgradeDatabaseCompleted, updated, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                UpgradeDatabaseCompletedEventHandler current = upgradeDatabaseCompleted;
                UpgradeDatabaseCompletedEventHandler previous;
                do {
                    previous = current;
                    UpgradeDatabaseCompletedEventHandler updated = (UpgradeDatabaseCompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref upgradeDatabaseCompleted, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event UpgradeDatabaseExCompletedEventHandler UpgradeDatabaseExCompleted {
            add {
                UpgradeDatabaseExCompletedEventHandler current = upgradeDatabaseExCompletedHandler;
                UpgradeDatabaseExCompletedEventHandler previous;
                do {
                    previous = current;
                    UpgradeDatabaseExCompletedEventHandler updated = (UpgradeDatabaseExCompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref upgradeDatabaseExCompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                UpgradeDatabaseExCompletedEventHandler current = upgradeDatabaseExCompletedHandler;
                UpgradeDatabaseExCompletedEventHandler previous;
                do {
                    previous = current;
                    UpgradeDatabaseExCompletedEventHandler updated = (UpgradeDatabaseExCompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref upgradeDatabaseExCompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event GetServerInfoCompletedEventHandler GetServerInfoCompleted {
            add {
                GetServerInfoCompletedEventHandler current = getServerInfoCompletedHandler;
                GetServerInfoCompletedEventHandler previous;
                do {
                    previous = current;
                    GetServerInfoCompletedEventHandler updated = (GetServerInfoCompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref getServerInfoCompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                GetServerInfoCompletedEventHandler current = getServerInfoCompletedHandler;
                GetServerInfoCompletedEventHandler previous;
                do {
                    previous = current;
                    GetServerInfoCompletedEventHandler updated = (GetServerInfoCompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref getServerInfoCompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event GetServerInfoExCompletedEventHandler GetServerInfoExCompleted {
            add {
                GetServerInfoExCompletedEventHandler current = getServerInfoExCompletedHandler;
                GetServerInfoExCompletedEventHandler previous;
                do {
                    previous = current;
                    GetServerInfoExCompletedEventHandler updated = (GetServerInfoExCompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref getServerInfoExCompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                GetServerInfoExCompletedEventHandler current = getServerInfoExCompletedHandler;
                GetServerInfoExCompletedEventHandler previous;
                do {
                    previous = current;
                    GetServerInfoExCompletedEventHandler updated = (GetServerInfoExCompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref getServerInfoExCompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event GetServerInfoEx2CompletedEventHandler GetServerInfoEx2Completed {
            add {
                GetServerInfoEx2CompletedEventHandler current = getServerInfoEx2CompletedHandler;
                GetServerInfoEx2CompletedEventHandler previous;
                do {
                    previous = current;
                    GetServerInfoEx2CompletedEventHandler updated = (GetServerInfoEx2CompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref getServerInfoEx2CompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                GetServerInfoEx2CompletedEventHandler current = getServerInfoEx2CompletedHandler;
                GetServerInfoEx2CompletedEventHandler previous;
                do {
                    previous = current;
                    GetServerInfoEx2CompletedEventHandler updated = (GetServerInfoEx2CompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref getServerInfoEx2CompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event GetServerInfoEx3CompletedEventHandler GetServerInfoEx3Completed {
            add {
                GetServerInfoEx3CompletedEventHandler current = getServerInfoEx3CompletedHandler;
                GetServerInfoEx3CompletedEventHandler previous;
                do {
                    previous = current;
                    GetServerInfoEx3CompletedEventHandler updated = (GetServerInfoEx3CompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref getServerInfoEx3CompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                GetServerInfoEx3CompletedEventHandler current = getServerInfoEx3CompletedHandler;
                GetServerInfoEx3CompletedEventHandler previous;
                do {
                    previous = current;
                    GetServerInfoEx3CompletedEventHandler updated = (GetServerInfoEx3CompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref getServerInfoEx3CompletedHandler, updated, previous);
                } while ((object)current != (object)previous);
            }
        }
    }
}

#pragma warning restore 1591
