#pragma warning disable 1591

namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="QlmServiceSoap", Namespace="http://www.vendor.example/qlmweb")]
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private IsIllegalComputerEx2CompletedEventHandler isIllegalComputerEx2Completed;
        
        private IsIllegalComputerEx3CompletedEventHandler isIllegalComputerEx3Completed;
        
        private UsesAdminEncryptionCompletedEventHandler usesAdminEncryptionCompleted;
        
        private GetFloatingLicenseLocationCompletedEventHandler floatingLicenseLocationCompletedHandler;
        
        private SetFloatingLicenseLocationCompletedEventHandler setFloatingLicenseLocationCompleted;
        
        private ArchiveLicensesCompletedEventHandler archiveLicensesCompleted;
        
        public event IsIllegalComputerEx2CompletedEventHandler IsIllegalComputerEx2Completed {
            add {
                IsIllegalComputerEx2CompletedEventHandler current = this.isIllegalComputerEx2Completed;
                IsIllegalComputerEx2CompletedEventHandler original;
                do {
                    original = current;
                    IsIllegalComputerEx2CompletedEventHandler combined = (IsIllegalComputerEx2CompletedEventHandler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.isIllegalComputerEx2Completed, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                IsIllegalComputerEx2CompletedEventHandler current = this.isIllegalComputerEx2Completed;
                IsIllegalComputerEx2CompletedEventHandler original;
                do {
                    original = current;
                    IsIllegalComputerEx2CompletedEventHandler reduced = (IsIllegalComputerEx2CompletedEventHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.isIllegalComputerEx2Completed, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        public event IsIllegalComputerEx3CompletedEventHandler IsIllegalComputerEx3Completed {
            add {
                IsIllegalComputerEx3CompletedEventHandler current = this.isIllegalComputerEx3Completed;
                IsIllegalComputerEx3CompletedEventHandler original;
                do {
                    original = current;
                    IsIllegalComputerEx3CompletedEventHandler combined = (IsIllegalComputerEx3CompletedEventHandler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.isIllegalComputerEx3Completed, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                IsIllegalComputerEx3CompletedEventHandler current = this.isIllegalComputerEx3Completed;
                IsIllegalComputerEx3CompletedEventHandler original;
                do {
                    original = current;
                    IsIllegalComputerEx3CompletedEventHandler reduced = (IsIllegalComputerEx3CompletedEventHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.isIllegalComputerEx3Completed, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        public event UsesAdminEncryptionCompletedEventHandler UsesAdminEncryptionCompleted {
            add {
                UsesAdminEncryptionCompletedEventHandler current = this.usesAdminEncryptionCompleted;
                UsesAdminEncryptionCompletedEventHandler original;
                do {
                    original = current;
                    UsesAdminEncryptionCompletedEventHandler combined = (UsesAdminEncryptionCompletedEventHandler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.usesAdminEncryptionCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                UsesAdminEncryptionCompletedEventHandler current = this.usesAdminEncryptionCompleted;
                UsesAdminEncryptionCompletedEventHandler original;
                do {
                    original = current;
                    UsesAdminEncryptionCompletedEventHandler reduced = (UsesAdminEncryptionCompletedEventHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.usesAdminEncryptionCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        public event GetFloatingLicenseLocationCompletedEventHandler GetFloatingLicenseLocationCompleted {
            add {
                GetFloatingLicenseLocationCompletedEventHandler current = this.floatingLicenseLocationCompletedHandler;
                GetFloatingLicenseLocationCompletedEventHandler original;
                do {
                    original = current;
                    GetFloatingLicenseLocationCompletedEventHandler combined = (GetFloatingLicenseLocationCompletedEventHandler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.floatingLicenseLocationCompletedHandler, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                GetFloatingLicenseLocationCompletedEventHandler current = this.floatingLicenseLocationCompletedHandler;
                GetFloatingLicenseLocationCompletedEventHandler original;
                do {
                    original = current;
                    GetFloatingLicenseLocationCompletedEventHandler reduced = (GetFloatingLicenseLocationCompletedEventHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.floatingLicenseLocationCompletedHandler, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        public event SetFloatingLicenseLocationCompletedEventHandler SetFloatingLicenseLocationCompleted {
            add {
                SetFloatingLicenseLocationCompletedEventHandler current = this.setFloatingLicenseLocationCompleted;
                SetFloatingLicenseLocationCompletedEventHandler original;
                do {
                    original = current;
                    SetFloatingLicenseLocationCompletedEventHandler combined = (SetFloatingLicenseLocationCompletedEventHandler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.setFloatingLicenseLocationCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                SetFloatingLicenseLocationCompletedEventHandler current = this.setFloatingLicenseLocationCompleted;
                SetFloatingLicenseLocationCompletedEventHandler original;
                do {
                    original = current;
                    SetFloatingLicenseLocationCompletedEventHandler reduced = (SetFloatingLicenseLocationCompletedEventHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.setFloatingLicenseLocationCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }
        
        public event ArchiveLicensesCompletedEventHandler ArchiveLicensesCompleted {
            add {
                ArchiveLicensesCompletedEventHandler current = this.archiveLicensesCompleted;
                ArchiveLicensesCompletedEventHandler original;
                do {
                    original = current;
                    ArchiveLicensesCompletedEventHandler combined = (ArchiveLicensesCompletedEventHandler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.archiveLicensesCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                ArchiveLicensesCompletedEventHandler current = this.archiveLicensesCompleted;
                ArchiveLicensesCompletedEventHandler original;
                do {
                    original = current;
                    ArchiveLicensesCompletedEventHandler reduced = (ArchiveLicensesCompletedEventHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.archiveLicensesCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }
    }
}

#pragma warning restore 1591
