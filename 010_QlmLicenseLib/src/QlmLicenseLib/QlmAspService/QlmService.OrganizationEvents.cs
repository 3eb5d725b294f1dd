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
    [System.Web.Services.WebServiceBindingAttribute(Name="QlmServiceSoap", Namespace="http://qlmweb.example/qlmweb")]
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private DeleteUserExCompletedEventHandler deleteUserExCompleted;
        
        private AddOrganizationCompletedEventHandler addOrganizationCompleted;
        
        private UpdateOrganizationCompletedEventHandler updateOrganizationCompleted;
        
        private DeleteOrganizationCompletedEventHandler deleteOrganizationCompleted;
        
        private GetOrganizationCompletedEventHandler getOrganizationCompleted;
        
        private UpdatePrivacyConsentCompletedEventHandler updatePrivacyConsentCompleted;
        
        public event DeleteUserExCompletedEventHandler DeleteUserExCompleted {
            add {
                DeleteUserExCompletedEventHandler current = deleteUserExCompleted;
                DeleteUserExCompletedEventHandler previous;
                do {
                    previous = current;
                    DeleteUserExCompletedEventHandler combined = (DeleteUserExCompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref deleteUserExCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                DeleteUserExCompletedEventHandler current = deleteUserExCompleted;
                DeleteUserExCompletedEventHandler previous;
                do {
                    previous = current;
                    DeleteUserExCompletedEventHandler reduced = (DeleteUserExCompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref deleteUserExCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        public event AddOrganizationCompletedEventHandler AddOrganizationCompleted {
            add {
                AddOrganizationCompletedEventHandler current = addOrganizationCompleted;
                AddOrganizationCompletedEventHandler previous;
                do {
                    previous = current;
                    AddOrganizationCompletedEventHandler combined = (AddOrganizationCompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref addOrganizationCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                AddOrganizationCompletedEventHandler current = addOrganizationCompleted;
                AddOrganizationCompletedEventHandler previous;
                do {
                    previous = current;
                    AddOrganizationCompletedEventHandler reduced = (AddOrganizationCompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref addOrganizationCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        public event UpdateOrganizationCompletedEventHandler UpdateOrganizationCompleted {
            add {
                UpdateOrganizationCompletedEventHandler current = updateOrganizationCompleted;
                UpdateOrganizationCompletedEventHandler previous;
                do {
                    previous = current;
                    UpdateOrganizationCompletedEventHandler combined = (UpdateOrganizationCompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref updateOrganizationCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                UpdateOrganizationCompletedEventHandler current = updateOrganizationCompleted;
                UpdateOrganizationCompletedEventHandler previous;
                do {
                    previous = current;
                    UpdateOrganizationCompletedEventHandler reduced = (UpdateOrganizationCompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref updateOrganizationCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        public event DeleteOrganizationCompletedEventHandler DeleteOrganizationCompleted {
            add {
                DeleteOrganizationCompletedEventHandler current = deleteOrganizationCompleted;
                DeleteOrganizationCompletedEventHandler previous;
                do {
                    previous = current;
                    DeleteOrganizationCompletedEventHandler combined = (DeleteOrganizationCompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref deleteOrganizationCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                DeleteOrganizationCompletedEventHandler current = deleteOrganizationCompleted;
                DeleteOrganizationCompletedEventHandler previous;
                do {
                    previous = current;
                    DeleteOrganizationCompletedEventHandler reduced = (DeleteOrganizationCompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref deleteOrganizationCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        public event GetOrganizationCompletedEventHandler GetOrganizationCompleted {
            add {
                GetOrganizationCompletedEventHandler current = getOrganizationCompleted;
                GetOrganizationCompletedEventHandler previous;
                do {
                    previous = current;
                    GetOrganizationCompletedEventHandler combined = (GetOrganizationCompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref getOrganizationCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                GetOrganizationCompletedEventHandler current = getOrganizationCompleted;
                GetOrganizationCompletedEventHandler previous;
                do {
                    previous = current;
                    GetOrganizationCompletedEventHandler reduced = (GetOrganizationCompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref getOrganizationCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        public event UpdatePrivacyConsentCompletedEventHandler UpdatePrivacyConsentCompleted {
            add {
                UpdatePrivacyConsentCompletedEventHandler current = updatePrivacyConsentCompleted;
                UpdatePrivacyConsentCompletedEventHandler previous;
                do {
                    previous = current;
                    UpdatePrivacyConsentCompletedEventHandler combined = (UpdatePrivacyConsentCompletedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref updatePrivacyConsentCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                UpdatePrivacyConsentCompletedEventHandler current = updatePrivacyConsentCompleted;
                UpdatePrivacyConsentCompletedEventHandler previous;
                do {
                    previous = current;
                    UpdatePrivacyConsentCompletedEventHandler reduced = (UpdatePrivacyConsentCompletedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref updatePrivacyConsentCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
    }
}
