namespace QlmLicenseLib.QlmAspService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Threading;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="QlmServiceSoap", Namespace="http://www.vendor.example/qlmweb")]
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public event UploadECommerceProvidersCompletedEventHandler UploadECommerceProvidersCompleted {
            add {
                UploadECommerceProvidersCompletedEventHandler current = uploadECommerceProvidersCompleted;
                UploadECommerceProvidersCompletedEventHandler original;
                do {
                    original = current;
                    UploadECommerceProvidersCompletedEventHandler combined = (UploadECommerceProvidersCompletedEventHandler)DelegateCombiner.Combine(original, value);
                    current = Interlocked.CompareExchange(ref uploadECommerceProvidersCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                UploadECommerceProvidersCompletedEventHandler current = uploadECommerceProvidersCompleted;
                UploadECommerceProvidersCompletedEventHandler original;
                do {
                    original = current;
                    UploadECommerceProvidersCompletedEventHandler reduced = (UploadECommerceProvidersCompletedEventHandler)DelegateRemover.Remove(original, value);
                    current = Interlocked.CompareExchange(ref uploadECommerceProvidersCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        public event DeleteLicenseCompletedEventHandler DeleteLicenseCompleted {
            add {
                DeleteLicenseCompletedEventHandler current = deleteLicenseCompleted;
                DeleteLicenseCompletedEventHandler original;
                do {
                    original = current;
                    DeleteLicenseCompletedEventHandler combined = (DeleteLicenseCompletedEventHandler)DelegateCombiner.Combine(original, value);
                    current = Interlocked.CompareExchange(ref deleteLicenseCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                DeleteLicenseCompletedEventHandler current = deleteLicenseCompleted;
                DeleteLicenseCompletedEventHandler original;
                do {
                    original = current;
                    DeleteLicenseCompletedEventHandler reduced = (DeleteLicenseCompletedEventHandler)DelegateRemover.Remove(original, value);
                    current = Interlocked.CompareExchange(ref deleteLicenseCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        public event DeleteLicenseFromHistoryTableCompletedEventHandler DeleteLicenseFromHistoryTableCompleted {
            add {
                DeleteLicenseFromHistoryTableCompletedEventHandler current = deleteLicenseFromHistoryTableCompleted;
                DeleteLicenseFromHistoryTableCompletedEventHandler original;
                do {
                    original = current;
                    DeleteLicenseFromHistoryTableCompletedEventHandler combined = (DeleteLicenseFromHistoryTableCompletedEventHandler)DelegateCombiner.Combine(original, value);
                    current = Interlocked.CompareExchange(ref deleteLicenseFromHistoryTableCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                DeleteLicenseFromHistoryTableCompletedEventHandler current = deleteLicenseFromHistoryTableCompleted;
                DeleteLicenseFromHistoryTableCompletedEventHandler original;
                do {
                    original = current;
                    DeleteLicenseFromHistoryTableCompletedEventHandler reduced = (DeleteLicenseFromHistoryTableCompletedEventHandler)DelegateRemover.Remove(original, value);
                    current = Interlocked.CompareExchange(ref deleteLicenseFromHistoryTableCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        public event DeleteLicenseFromHistoryTableExCompletedEventHandler DeleteLicenseFromHistoryTableExCompleted {
            add {
                DeleteLicenseFromHistoryTableExCompletedEventHandler current = deleteLicenseFromHistoryTableExCompleted;
                DeleteLicenseFromHistoryTableExCompletedEventHandler original;
                do {
                    original = current;
                    DeleteLicenseFromHistoryTableExCompletedEventHandler combined = (DeleteLicenseFromHistoryTableExCompletedEventHandler)DelegateCombiner.Combine(original, value);
                    current = Interlocked.CompareExchange(ref deleteLicenseFromHistoryTableExCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                DeleteLicenseFromHistoryTableExCompletedEventHandler current = deleteLicenseFromHistoryTableExCompleted;
                DeleteLicenseFromHistoryTableExCompletedEventHandler original;
                do {
                    original = current;
                    DeleteLicenseFromHistoryTableExCompletedEventHandler reduced = (DeleteLicenseFromHistoryTableExCompletedEventHandler)DelegateRemover.Remove(original, value);
                    current = Interlocked.CompareExchange(ref deleteLicenseFromHistoryTableExCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        public event DeleteMultipleActivationsKeyLicenseCompletedEventHandler DeleteMultipleActivationsKeyLicenseCompleted {
            add {
                DeleteMultipleActivationsKeyLicenseCompletedEventHandler current = deleteMultipleActivationsKeyLicenseCompleted;
                DeleteMultipleActivationsKeyLicenseCompletedEventHandler original;
                do {
                    original = current;
                    DeleteMultipleActivationsKeyLicenseCompletedEventHandler combined = (DeleteMultipleActivationsKeyLicenseCompletedEventHandler)DelegateCombiner.Combine(original, value);
                    current = Interlocked.CompareExchange(ref deleteMultipleActivationsKeyLicenseCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                DeleteMultipleActivationsKeyLicenseCompletedEventHandler current = deleteMultipleActivationsKeyLicenseCompleted;
                DeleteMultipleActivationsKeyLicenseCompletedEventHandler original;
                do {
                    original = current;
                    DeleteMultipleActivationsKeyLicenseCompletedEventHandler reduced = (DeleteMultipleActivationsKeyLicenseCompletedEventHandler)DelegateRemover.Remove(original, value);
                    current = Interlocked.CompareExchange(ref deleteMultipleActivationsKeyLicenseCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        public event DeleteSingleActivationKeyLicenseCompletedEventHandler DeleteSingleActivationKeyLicenseCompleted {
            add {
                DeleteSingleActivationKeyLicenseCompletedEventHandler current = deleteSingleActivationKeyLicenseCompleted;
                DeleteSingleActivationKeyLicenseCompletedEventHandler original;
                do {
                    original = current;
                    DeleteSingleActivationKeyLicenseCompletedEventHandler combined = (DeleteSingleActivationKeyLicenseCompletedEventHandler)DelegateCombiner.Combine(original, value);
                    current = Interlocked.CompareExchange(ref deleteSingleActivationKeyLicenseCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                DeleteSingleActivationKeyLicenseCompletedEventHandler current = deleteSingleActivationKeyLicenseCompleted;
                DeleteSingleActivationKeyLicenseCompletedEventHandler original;
                do {
                    original = current;
                    DeleteSingleActivationKeyLicenseCompletedEventHandler reduced = (DeleteSingleActivationKeyLicenseCompletedEventHandler)DelegateRemover.Remove(original, value);
                    current = Interlocked.CompareExchange(ref deleteSingleActivationKeyLicenseCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }
    }
}
