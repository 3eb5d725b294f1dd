/*
 * Exposes completion events for the asynchronous operations of this SOAP client proxy: deleting
 * one or several activation attempts, logging in, mobile-app login and two mobile-app session
 * checks. Each event keeps its subscribers in its own delegate field through explicit add and
 * remove accessors. The accessors only maintain these invocation lists; they neither raise events
 * nor call the service.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Xml.Serialization;
    using System;
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Adding the same handler twice puts it in the invocation list twice, so it then runs
        /// twice for each completion.
        /// </summary>
        public event DeleteActivationAttemptsCompletedEventHandler DeleteActivationAttemptsCompleted {
            add {
                // Delegate.Combine returns a plain Delegate, hence the cast; while the field is
                // still null, Combine returns value itself, so the first subscriber needs no
                // special case.
                this.deleteActivationAttemptsCompleted = ((DeleteActivationAttemptsCompletedEventHandler)(System.Delegate.Combine(this.deleteActivationAttemptsCompleted, value)));
            }
            remove {
                // Remove drops only the last matching entry; removing a handler that was never
                // added leaves the field unchanged, and removing the only one sets it back to
                // null.
                this.deleteActivationAttemptsCompleted = ((DeleteActivationAttemptsCompletedEventHandler)(System.Delegate.Remove(this.deleteActivationAttemptsCompleted, value)));
            }
        }
        
        public event DeleteActivationAttemptCompletedEventHandler DeleteActivationAttemptCompleted {
            add {
                this.deleteActivationAttemptCompleted = ((DeleteActivationAttemptCompletedEventHandler)(System.Delegate.Combine(this.deleteActivationAttemptCompleted, value)));
            }
            remove {
                this.deleteActivationAttemptCompleted = ((DeleteActivationAttemptCompletedEventHandler)(System.Delegate.Remove(this.deleteActivationAttemptCompleted, value)));
            }
        }
        
        /// <summary>
        /// Login has its own field, separate from the mobile-app login field, so handlers added
        /// here are not part of MobileAppLoginCompleted.
        /// </summary>
        public event LogInCompletedEventHandler LogInCompleted {
            add {
                this.logInCompleted = ((LogInCompletedEventHandler)(System.Delegate.Combine(this.logInCompleted, value)));
            }
            remove {
                this.logInCompleted = ((LogInCompletedEventHandler)(System.Delegate.Remove(this.logInCompleted, value)));
            }
        }
        
        public event MobileAppLoginCompletedEventHandler MobileAppLoginCompleted {
            add {
                this.mobileAppLoginCompleted = ((MobileAppLoginCompletedEventHandler)(System.Delegate.Combine(this.mobileAppLoginCompleted, value)));
            }
            remove {
                this.mobileAppLoginCompleted = ((MobileAppLoginCompletedEventHandler)(System.Delegate.Remove(this.mobileAppLoginCompleted, value)));
            }
        }
        
        public event MobileAppVerifySessionCompletedEventHandler MobileAppVerifySessionCompleted {
            add {
                this.mobileAppVerifySessionCompleted = ((MobileAppVerifySessionCompletedEventHandler)(System.Delegate.Combine(this.mobileAppVerifySessionCompleted, value)));
            }
            remove {
                this.mobileAppVerifySessionCompleted = ((MobileAppVerifySessionCompletedEventHandler)(System.Delegate.Remove(this.mobileAppVerifySessionCompleted, value)));
            }
        }
        
        /// <summary>
        /// The null and duplicate rules above apply here too, since the Ex variant uses the same
        /// Combine and Remove pattern with its own field.
        /// </summary>
        public event MobileAppVerifySessionExCompletedEventHandler MobileAppVerifySessionExCompleted {
            add {
                this.mobileAppVerifySessionExCompleted = ((MobileAppVerifySessionExCompletedEventHandler)(System.Delegate.Combine(this.mobileAppVerifySessionExCompleted, value)));
            }
            remove {
                this.mobileAppVerifySessionExCompleted = ((MobileAppVerifySessionExCompletedEventHandler)(System.Delegate.Remove(this.mobileAppVerifySessionExCompleted, value)));
            }
        }
    }
}
