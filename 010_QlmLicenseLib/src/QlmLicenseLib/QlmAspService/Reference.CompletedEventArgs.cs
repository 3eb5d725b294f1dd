using System;
using System.Web.Services;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.ComponentModel;

using System.Web;

namespace QlmLicenseLib.QlmAspService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CreateActivationKeyWithExpiryDateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pxw;

        internal CreateActivationKeyWithExpiryDateCompletedEventArgs(object[] a, System.Exception b, bool e, object f)
            : base(b, e, f) {
            this.pxw = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pxw[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UpdateOrderStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pxx;

        internal UpdateOrderStatusCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pxx = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pxx[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCode("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    public class AddUserEx5CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pxy;

        internal AddUserEx5CompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pxy = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pxy[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AddUserEx4CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pxz;

        internal AddUserEx4CompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pxz = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pxz[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AddUserEx3CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pya;

        internal AddUserEx3CompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pya = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pya[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AddUserEx2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyb;

        internal AddUserEx2CompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyb = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyb[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AddUserExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyc;

        internal AddUserExCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyc = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyc[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AddUserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyd;

        internal AddUserCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyd = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyd[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DeleteUserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pye;

        internal DeleteUserCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pye = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pye[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DeleteUserExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyf;

        internal DeleteUserExCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyf = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyf[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AddOrganizationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyg;

        internal AddOrganizationCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyg = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyg[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UpdateOrganizationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyh;

        internal UpdateOrganizationCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyh = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyh[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DeleteOrganizationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyi;

        internal DeleteOrganizationCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyi = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyi[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GetOrganizationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyj;

        internal GetOrganizationCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyj = a;
        }

        /// <remarks/>
        public QlmOrganizationInfo Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((QlmOrganizationInfo)(this.pyj[0]));
            }
        }

        /// <remarks/>
        public string response {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyj[1]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UpdatePrivacyConsentCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyk;

        internal UpdatePrivacyConsentCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyk = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyk[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UpgradeLicenseExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyl;

        internal UpgradeLicenseExCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyl = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyl[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateKeyExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pym;

        internal ActivateKeyExCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pym = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pym[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateKeyForUserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyn;

        internal ActivateKeyForUserCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyn = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyn[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateKeyForUserExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyo;

        internal ActivateKeyForUserExCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyo = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyo[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateKeyForUserEx2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyp;

        internal ActivateKeyForUserEx2CompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyp = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyp[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateKeyForUserEx3CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyq;

        internal ActivateKeyForUserEx3CompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyq = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyq[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateKeyForUserEx4CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyr;

        internal ActivateKeyForUserEx4CompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyr = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyr[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateKeyForUserEx5CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pys;

        internal ActivateKeyForUserEx5CompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pys = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pys[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateLicenseKeyFromArgsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyt;

        internal ActivateLicenseKeyFromArgsCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyt = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyt[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ReactivateLicenseCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyu;

        internal ReactivateLicenseCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyu = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyu[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ReactivateLicenseExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyv;

        internal ReactivateLicenseExCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyv = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyv[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ReactivateLicenseEx2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyw;

        internal ReactivateLicenseEx2CompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyw = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyw[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateKeyByFieldCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyx;

        internal ActivateKeyByFieldCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyx = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyx[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateKeyByEmailCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyy;

        internal ActivateKeyByEmailCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyy = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyy[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RequestAuthorizationCodeForActivationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pyz;

        internal RequestAuthorizationCodeForActivationCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pyz = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pyz[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RequestAuthorizationCodeForActivationExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pza;

        internal RequestAuthorizationCodeForActivationExCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pza = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pza[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateKeyByAuthorizationCodeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pzb;

        internal ActivateKeyByAuthorizationCodeCompletedEventArgs(System.Object[] a, System.Exception b, bool e, System.Object f) : base(b, e, f) {
            this.pzb = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pzb[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateKeyByAuthorizationCodeExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pzc;

        internal ActivateKeyByAuthorizationCodeExCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pzc = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pzc[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateKeyByAuthorizationCodeEx2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pzd;

        internal ActivateKeyByAuthorizationCodeEx2CompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pzd = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pzd[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ActivateKeyByBasicAuthenticationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pze;

        internal ActivateKeyByBasicAuthenticationCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pze = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pze[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AuthenticateUserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pzf;

        internal AuthenticateUserCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pzf = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pzf[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class IsLicenseKeyValidCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pzg;

        internal IsLicenseKeyValidCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pzg = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pzg[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class IsLicenseKeyActivatedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pzh;

        internal IsLicenseKeyActivatedCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pzh = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pzh[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GetRemainingActivationsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pzi;

        internal GetRemainingActivationsCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pzi = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pzi[0]));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategoryAttribute("code")]

    public class GetOrderStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] pzj;

        internal GetOrderStatusCompletedEventArgs(object[] a, System.Exception b, bool e, object f) : base(b, e, f) {
            this.pzj = a;
        }

        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.pzj[0]));
            }
        }
    }
}
