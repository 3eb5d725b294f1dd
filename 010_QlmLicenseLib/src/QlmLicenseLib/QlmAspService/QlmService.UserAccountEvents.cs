namespace QlmLicenseLib.QlmAspService {
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="QlmServiceSoap", Namespace="http://www.licensing-vendor.example/qlmweb")]
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event CreateUserAccountCompletedEventHandler CreateUserAccountCompleted {
            add {
                CreateUserAccountCompletedEventHandler current = this.createUserAccountCompleted;
                CreateUserAccountCompletedEventHandler previous;
                do {
                    previous = current;
                    CreateUserAccountCompletedEventHandler combined = (CreateUserAccountCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<CreateUserAccountCompletedEventHandler>(ref this.createUserAccountCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                CreateUserAccountCompletedEventHandler current = this.createUserAccountCompleted;
                CreateUserAccountCompletedEventHandler previous;
                do {
                    previous = current;
                    CreateUserAccountCompletedEventHandler reduced = (CreateUserAccountCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<CreateUserAccountCompletedEventHandler>(ref this.createUserAccountCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event UpdateUserAccountCompletedEventHandler UpdateUserAccountCompleted {
            add {
                UpdateUserAccountCompletedEventHandler current = this.updateUserAccountCompleted;
                UpdateUserAccountCompletedEventHandler previous;
                do {
                    previous = current;
                    UpdateUserAccountCompletedEventHandler combined = (UpdateUserAccountCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<UpdateUserAccountCompletedEventHandler>(ref this.updateUserAccountCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                UpdateUserAccountCompletedEventHandler current = this.updateUserAccountCompleted;
                UpdateUserAccountCompletedEventHandler previous;
                do {
                    previous = current;
                    UpdateUserAccountCompletedEventHandler reduced = (UpdateUserAccountCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<UpdateUserAccountCompletedEventHandler>(ref this.updateUserAccountCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event DeleteUserAccountCompletedEventHandler DeleteUserAccountCompleted {
            add {
                DeleteUserAccountCompletedEventHandler current = this.deleteUserAccountCompleted;
                DeleteUserAccountCompletedEventHandler previous;
                do {
                    previous = current;
                    DeleteUserAccountCompletedEventHandler combined = (DeleteUserAccountCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<DeleteUserAccountCompletedEventHandler>(ref this.deleteUserAccountCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                DeleteUserAccountCompletedEventHandler current = this.deleteUserAccountCompleted;
                DeleteUserAccountCompletedEventHandler previous;
                do {
                    previous = current;
                    DeleteUserAccountCompletedEventHandler reduced = (DeleteUserAccountCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<DeleteUserAccountCompletedEventHandler>(ref this.deleteUserAccountCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        /// <remarks/>
        public event UploadAffiliatesCompletedEventHandler UploadAffiliatesCompleted {
            add {
                UploadAffiliatesCompletedEventHandler current = this.uploadAffiliatesCompleted;
                UploadAffiliatesCompletedEventHandler previous;
                do {
                    previous = current;
                    UploadAffiliatesCompletedEventHandler combined = (UploadAffiliatesCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<UploadAffiliatesCompletedEventHandler>(ref this.uploadAffiliatesCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                UploadAffiliatesCompletedEventHandler current = this.uploadAffiliatesCompleted;
                UploadAffiliatesCompletedEventHandler previous;
                do {
                    previous = current;
                    UploadAffiliatesCompletedEventHandler reduced = (UploadAffiliatesCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<UploadAffiliatesCompletedEventHandler>(ref this.uploadAffiliatesCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }

        /// <remarks/>
        public event UploadOrganizationsCompletedEventHandler UploadOrganizationsCompleted {
            add {
                UploadOrganizationsCompletedEventHandler current = this.uploadOrganizationsCompleted;
                UploadOrganizationsCompletedEventHandler previous;
                do {
                    previous = current;
                    UploadOrganizationsCompletedEventHandler combined = (UploadOrganizationsCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<UploadOrganizationsCompletedEventHandler>(ref this.uploadOrganizationsCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                UploadOrganizationsCompletedEventHandler current = this.uploadOrganizationsCompleted;
                UploadOrganizationsCompletedEventHandler previous;
                do {
                    previous = current;
                    UploadOrganizationsCompletedEventHandler reduced = (UploadOrganizationsCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<UploadOrganizationsCompletedEventHandler>(ref this.uploadOrganizationsCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }

        /// <remarks/>
        public event UploadVendorsCompletedEventHandler UploadVendorsCompleted {
            add {
                UploadVendorsCompletedEventHandler current = this.uploadVendorsCompleted;
                UploadVendorsCompletedEventHandler previous;
                do {
                    previous = current;
                    UploadVendorsCompletedEventHandler combined = (UploadVendorsCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<UploadVendorsCompletedEventHandler>(ref this.uploadVendorsCompleted, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove {
                UploadVendorsCompletedEventHandler current = this.uploadVendorsCompleted;
                UploadVendorsCompletedEventHandler previous;
                do {
                    previous = current;
                    UploadVendorsCompletedEventHandler reduced = (UploadVendorsCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<UploadVendorsCompletedEventHandler>(ref this.uploadVendorsCompleted, reduced, previous);
                } while ((object)current != (object)previous);
            }
        }
    }
}
