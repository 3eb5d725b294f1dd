/*
 * Gives this SOAP client proxy six public events, each backed by a private delegate field whose
 * add and remove accessors update it without a lock. Each accessor reads the current handler chain
 * and builds a new chain with Delegate.Combine or Delegate.Remove. It then publishes the new chain
 * with Interlocked.CompareExchange, retrying if another thread changed the field in between.
 * Nothing in this file invokes the fields, and the six accessor pairs differ only in delegate type
 * and backing field.
 */
namespace QlmLicenseLib.QlmAspService {
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Backing store for LogToAuditTrailCompleted; null means no subscribers. The accessors
        /// replace it with a whole new delegate and never change a chain in place, so a copy
        /// someone already holds stays as it was.
        /// </summary>
        private LogToAuditTrailCompletedEventHandler logToAuditTrailCompleted;
        
        /// <summary>
        /// This and the fields below follow the same rule, each owned by the event of matching
        /// name.
        /// </summary>
        private AddLicenseSettingsTemplateCompletedEventHandler addLicenseSettingsTemplateCompleted;
        
        private DeleteLicenseSettingsTemplateCompletedEventHandler deleteLicenseSettingsTemplateCompleted;

        private UpdateLicenseSettingsTemplateCompletedEventHandler updateLicenseSettingsTemplateCompleted;

        private IsOperationEnabledCompletedEventHandler isOperationEnabledCompleted;

        private UpdateLicenseInfoCompletedEventHandler updateLicenseInfoCompleted;

        public event LogToAuditTrailCompletedEventHandler LogToAuditTrailCompleted {
            add {
                // The snapshot serves as the expected value for the first compare-exchange.
                LogToAuditTrailCompletedEventHandler h1 = logToAuditTrailCompleted;
                LogToAuditTrailCompletedEventHandler h2;
                for (;;) {
                    h2 = h1;
                    // Combine returns a new delegate: if h2 is null the result is just value, and
                    // if value is null it is h2. Adding the same handler twice puts it in the
                    // chain twice.
                    LogToAuditTrailCompletedEventHandler h3 = (LogToAuditTrailCompletedEventHandler)System.Delegate.Combine(h2, value);
                    // The field is set to h3 only if it still holds h2; the call returns whatever
                    // the field held just before, whether or not the write happened.
                    h1 = System.Threading.Interlocked.CompareExchange(ref logToAuditTrailCompleted, h3, h2);
                    // The casts to object force a reference check, because the delegate ==
                    // operator compares invocation lists by content. For example, thread A reads
                    // null while thread B stores handler X first; A's exchange returns X, so A
                    // loops, combines X with its own handler and stores both, and neither
                    // subscription is lost.
                    if ((object)h1 == (object)h2) break;
                }
            }
            remove {
                LogToAuditTrailCompletedEventHandler h1 = logToAuditTrailCompleted;
                LogToAuditTrailCompletedEventHandler h2;
                for (;;) {
                    h2 = h1;
                    // Remove drops the last occurrence of value. If value is not in the chain, h2
                    // comes back unchanged; if it was the only handler, the result is null.
                    LogToAuditTrailCompletedEventHandler h3 = (LogToAuditTrailCompletedEventHandler)System.Delegate.Remove(h2, value);
                    h1 = System.Threading.Interlocked.CompareExchange(ref logToAuditTrailCompleted, h3, h2);
                    // The same retry rule as in add applies, so a concurrent add or remove made
                    // between the read and the exchange is kept.
                    if ((object)h1 == (object)h2) break;
                }
            }
        }
        
        /// <summary>
        /// The same lock-free combine and retry is used here against
        /// addLicenseSettingsTemplateCompleted.
        /// </summary>
        public event AddLicenseSettingsTemplateCompletedEventHandler AddLicenseSettingsTemplateCompleted {
            add {
                AddLicenseSettingsTemplateCompletedEventHandler h1 = addLicenseSettingsTemplateCompleted;
                AddLicenseSettingsTemplateCompletedEventHandler h2;
                for (;;) {
                    h2 = h1;
                    AddLicenseSettingsTemplateCompletedEventHandler h3 = (AddLicenseSettingsTemplateCompletedEventHandler)System.Delegate.Combine(h2, value);
                    h1 = System.Threading.Interlocked.CompareExchange(ref addLicenseSettingsTemplateCompleted, h3, h2);
                    if ((object)h1 == (object)h2) break;
                }
            }
            remove {
                AddLicenseSettingsTemplateCompletedEventHandler h1 = addLicenseSettingsTemplateCompleted;
                AddLicenseSettingsTemplateCompletedEventHandler h2;
                for (;;) {
                    h2 = h1;
                    // A handler that was added more than once must be removed the same number of
                    // times to leave the chain.
                    AddLicenseSettingsTemplateCompletedEventHandler h3 = (AddLicenseSettingsTemplateCompletedEventHandler)System.Delegate.Remove(h2, value);
                    h1 = System.Threading.Interlocked.CompareExchange(ref addLicenseSettingsTemplateCompleted, h3, h2);
                    if ((object)h1 == (object)h2) break;
                }
            }
        }
        
        /// <summary>
        /// This accessor pair works the same way, against deleteLicenseSettingsTemplateCompleted.
        /// </summary>
        public event DeleteLicenseSettingsTemplateCompletedEventHandler DeleteLicenseSettingsTemplateCompleted {
            add {
                DeleteLicenseSettingsTemplateCompletedEventHandler h1 = deleteLicenseSettingsTemplateCompleted;
                DeleteLicenseSettingsTemplateCompletedEventHandler h2;
                for (;;) {
                    h2 = h1;
                    DeleteLicenseSettingsTemplateCompletedEventHandler h3 = (DeleteLicenseSettingsTemplateCompletedEventHandler)System.Delegate.Combine(h2, value);
                    h1 = System.Threading.Interlocked.CompareExchange(ref deleteLicenseSettingsTemplateCompleted, h3, h2);
                    if ((object)h1 == (object)h2) break;
                }
            }
            remove {
                DeleteLicenseSettingsTemplateCompletedEventHandler h1 = deleteLicenseSettingsTemplateCompleted;
                DeleteLicenseSettingsTemplateCompletedEventHandler h2;
                for (;;) {
                    h2 = h1;
                    DeleteLicenseSettingsTemplateCompletedEventHandler h3 = (DeleteLicenseSettingsTemplateCompletedEventHandler)System.Delegate.Remove(h2, value);
                    h1 = System.Threading.Interlocked.CompareExchange(ref deleteLicenseSettingsTemplateCompleted, h3, h2);
                    if ((object)h1 == (object)h2) break;
                }
            }
        }
        
        /// <summary>
        /// This accessor pair works the same way, against updateLicenseSettingsTemplateCompleted.
        /// </summary>
        public event UpdateLicenseSettingsTemplateCompletedEventHandler UpdateLicenseSettingsTemplateCompleted {
            add {
                UpdateLicenseSettingsTemplateCompletedEventHandler h1 = updateLicenseSettingsTemplateCompleted;
                UpdateLicenseSettingsTemplateCompletedEventHandler h2;
                for (;;) {
                    h2 = h1;
                    UpdateLicenseSettingsTemplateCompletedEventHandler h3 = (UpdateLicenseSettingsTemplateCompletedEventHandler)System.Delegate.Combine(h2, value);
                    h1 = System.Threading.Interlocked.CompareExchange(ref updateLicenseSettingsTemplateCompleted, h3, h2);
                    if ((object)h1 == (object)h2) break;
                }
            }
            remove {
                UpdateLicenseSettingsTemplateCompletedEventHandler h1 = updateLicenseSettingsTemplateCompleted;
                UpdateLicenseSettingsTemplateCompletedEventHandler h2;
                for (;;) {
                    h2 = h1;
                    UpdateLicenseSettingsTemplateCompletedEventHandler h3 = (UpdateLicenseSettingsTemplateCompletedEventHandler)System.Delegate.Remove(h2, value);
                    h1 = System.Threading.Interlocked.CompareExchange(ref updateLicenseSettingsTemplateCompleted, h3, h2);
                    if ((object)h1 == (object)h2) break;
                }
            }
        }
        
        /// <summary>
        /// This accessor pair works the same way, against isOperationEnabledCompleted.
        /// </summary>
        public event IsOperationEnabledCompletedEventHandler IsOperationEnabledCompleted {
            add {
                IsOperationEnabledCompletedEventHandler h1 = isOperationEnabledCompleted;
                IsOperationEnabledCompletedEventHandler h2;
                for (;;) {
                    h2 = h1;
                    IsOperationEnabledCompletedEventHandler h3 = (IsOperationEnabledCompletedEventHandler)System.Delegate.Combine(h2, value);
                    h1 = System.Threading.Interlocked.CompareExchange(ref isOperationEnabledCompleted, h3, h2);
                    if ((object)h1 == (object)h2) break;
                }
            }
            remove {
                IsOperationEnabledCompletedEventHandler h1 = isOperationEnabledCompleted;
                IsOperationEnabledCompletedEventHandler h2;
                for (;;) {
                    h2 = h1;
                    IsOperationEnabledCompletedEventHandler h3 = (IsOperationEnabledCompletedEventHandler)System.Delegate.Remove(h2, value);
                    h1 = System.Threading.Interlocked.CompareExchange(ref isOperationEnabledCompleted, h3, h2);
                    if ((object)h1 == (object)h2) break;
                }
            }
        }
        
        /// <summary>
        /// This accessor pair works the same way, against updateLicenseInfoCompleted.
        /// </summary>
        public event UpdateLicenseInfoCompletedEventHandler UpdateLicenseInfoCompleted {
            add {
                UpdateLicenseInfoCompletedEventHandler h1 = updateLicenseInfoCompleted;
                UpdateLicenseInfoCompletedEventHandler h2;
                for (;;) {
                    h2 = h1;
                    UpdateLicenseInfoCompletedEventHandler h3 = (UpdateLicenseInfoCompletedEventHandler)System.Delegate.Combine(h2, value);
                    h1 = System.Threading.Interlocked.CompareExchange(ref updateLicenseInfoCompleted, h3, h2);
                    if ((object)h1 == (object)h2) break;
                }
            }
            remove {
                UpdateLicenseInfoCompletedEventHandler h1 = updateLicenseInfoCompleted;
                UpdateLicenseInfoCompletedEventHandler h2;
                for (;;) {
                    h2 = h1;
                    // As with every remove accessor here, removing a handler that was never added
                    // still ends in a successful exchange, because the unchanged chain is written
                    // back over itself.
                    UpdateLicenseInfoCompletedEventHandler h3 = (UpdateLicenseInfoCompletedEventHandler)System.Delegate.Remove(h2, value);
                    h1 = System.Threading.Interlocked.CompareExchange(ref updateLicenseInfoCompleted, h3, h2);
                    if ((object)h1 == (object)h2) break;
                }
            }
        }
    }
}
