#pragma warning disable 1591

namespace QlmLicenseLib.QlmAspService {
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        public event UploadServerPropertiesCompletedEventHandler UploadServerPropertiesCompleted {
            // Adds a handler by retrying a compare-and-swap until the field is replaced from an
            // unchanged snapshot, so concurrent subscribers cannot overwrite each other.
            add {
                UploadServerPropertiesCompletedEventHandler upload;
                // The field is read only once here; every retry takes its snapshot from the value
                // CompareExchange returns instead.
                UploadServerPropertiesCompletedEventHandler intent = this.uploadServerPropertiesCompleted;
                // The loop ends when CompareExchange reports that the field still held this
                // attempt's snapshot. The casts to object make that a reference check, matching
                // the reference comparison CompareExchange itself does, rather than the delegate
                // equality operator.
                do
                {
                    upload = intent;
                    // The replacement is built from the snapshot, never from the live field, so a
                    // concurrent change is either fully seen or causes a retry.
                    UploadServerPropertiesCompletedEventHandler newIntent = (UploadServerPropertiesCompletedEventHandler)(DelegateCombiner.Combine(upload, value));
                    // Writes newIntent only if the field still references upload, and returns the
                    // field's prior value either way. Example: threads A and B both snapshot h1; A
                    // swaps in h1 plus a and gets h1 back, so it stops; B finds h1 plus a instead
                    // of h1, writes nothing, and retries from h1 plus a, so a is kept.
                    intent = System.Threading.Interlocked.CompareExchange(ref this.uploadServerPropertiesCompleted, newIntent, upload);
                }
                while ((object)intent != (object)upload);
            }
            // Mirrors add, replacing the field with the result of DelegateRemover.Remove on the
            // latest snapshot.
            remove {
                UploadServerPropertiesCompletedEventHandler upload;
                UploadServerPropertiesCompletedEventHandler intent = this.uploadServerPropertiesCompleted;
                do
                {
                    upload = intent;
                    // Removal is computed from the snapshot so a handler added by another thread
                    // during this attempt is not discarded; the swap fails and the removal is
                    // redone on the newer list.
                    UploadServerPropertiesCompletedEventHandler newIntent = (UploadServerPropertiesCompletedEventHandler)(DelegateRemover.Remove(upload, value));
                    intent = System.Threading.Interlocked.CompareExchange(ref this.uploadServerPropertiesCompleted, newIntent, upload);
                }
                while ((object)intent != (object)upload);
            }
        }
        
        /// <remarks/>
        public event UploadServerPropertiesExCompletedEventHandler UploadServerPropertiesExCompleted {
            // Same lock-free retry as the events above, applied to the
            // uploadServerPropertiesExCompleted field.
            add {
                UploadServerPropertiesExCompletedEventHandler upload;
                UploadServerPropertiesExCompletedEventHandler intent = this.uploadServerPropertiesExCompleted;
                do
                {
                    upload = intent;
                    // The combined delegate depends only on upload and value, so repeating it on a
                    // retry has no side effect on the field.
                    UploadServerPropertiesExCompletedEventHandler newIntent = (UploadServerPropertiesExCompletedEventHandler)(DelegateCombiner.Combine(upload, value));
                    intent = System.Threading.Interlocked.CompareExchange(ref this.uploadServerPropertiesExCompleted, newIntent, upload);
                }
                while ((object)intent != (object)upload);
            }
            // Retries until the removal is applied to the value the field actually held at the
            // moment of the swap.
            remove {
                UploadServerPropertiesExCompletedEventHandler upload;
                UploadServerPropertiesExCompletedEventHandler intent = this.uploadServerPropertiesExCompleted;
                do
                {
                    upload = intent;
                    UploadServerPropertiesExCompletedEventHandler newIntent = (UploadServerPropertiesExCompletedEventHandler)(DelegateRemover.Remove(upload, value));
                    intent = System.Threading.Interlocked.CompareExchange(ref this.uploadServerPropertiesExCompleted, newIntent, upload);
                }
                while ((object)intent != (object)upload);
            }
        }
        
        /// <remarks/>
        public event SetServerPropertiesCompletedEventHandler SetServerPropertiesCompleted {
            // Uses the setServerPropertiesCompleted field; this field is not shared with
            // SetServerPropertyCompleted below.
            add {
                SetServerPropertiesCompletedEventHandler upload;
                SetServerPropertiesCompletedEventHandler intent = this.setServerPropertiesCompleted;
                do
                {
                    upload = intent;
                    SetServerPropertiesCompletedEventHandler newIntent = (SetServerPropertiesCompletedEventHandler)(DelegateCombiner.Combine(upload, value));
                    // A failed swap leaves the field untouched and returns its current value,
                    // which becomes the next snapshot.
                    intent = System.Threading.Interlocked.CompareExchange(ref this.setServerPropertiesCompleted, newIntent, upload);
                }
                while ((object)intent != (object)upload);
            }
            // Same compare-and-swap removal as the other events, on setServerPropertiesCompleted.
            remove {
                SetServerPropertiesCompletedEventHandler upload;
                SetServerPropertiesCompletedEventHandler intent = this.setServerPropertiesCompleted;
                do
                {
                    upload = intent;
                    SetServerPropertiesCompletedEventHandler newIntent = (SetServerPropertiesCompletedEventHandler)(DelegateRemover.Remove(upload, value));
                    intent = System.Threading.Interlocked.CompareExchange(ref this.setServerPropertiesCompleted, newIntent, upload);
                }
                while ((object)intent != (object)upload);
            }
        }
        
        /// <remarks/>
        public event SetServerPropertyCompletedEventHandler SetServerPropertyCompleted {
            // Add accessor for the single-property event, stored separately in
            // setServerPropertyCompleted.
            add {
                SetServerPropertyCompletedEventHandler upload;
                SetServerPropertyCompletedEventHandler intent = this.setServerPropertyCompleted;
                do
                {
                    upload = intent;
                    SetServerPropertyCompletedEventHandler newIntent = (SetServerPropertyCompletedEventHandler)(DelegateCombiner.Combine(upload, value));
                    // Succeeds only if no other add or remove on this event ran between the
                    // snapshot and this call.
                    intent = System.Threading.Interlocked.CompareExchange(ref this.setServerPropertyCompleted, newIntent, upload);
                }
                while ((object)intent != (object)upload);
            }
            // Removal retries just like add, so an add and a remove racing on this event are
            // applied one after the other.
            remove {
                SetServerPropertyCompletedEventHandler upload;
                SetServerPropertyCompletedEventHandler intent = this.setServerPropertyCompleted;
                do
                {
                    upload = intent;
                    SetServerPropertyCompletedEventHandler newIntent = (SetServerPropertyCompletedEventHandler)(DelegateRemover.Remove(upload, value));
                    intent = System.Threading.Interlocked.CompareExchange(ref this.setServerPropertyCompleted, newIntent, upload);
                }
                while ((object)intent != (object)upload);
            }
        }
        
        /// <remarks/>
        public event UploadUserAccountsCompletedEventHandler UploadUserAccountsCompleted {
            // Same snapshot, combine and swap loop, on uploadUserAccountsCompleted.
            add {
                UploadUserAccountsCompletedEventHandler upload;
                UploadUserAccountsCompletedEventHandler intent = this.uploadUserAccountsCompleted;
                do
                {
                    upload = intent;
                    UploadUserAccountsCompletedEventHandler newIntent = (UploadUserAccountsCompletedEventHandler)(DelegateCombiner.Combine(upload, value));
                    // On contention the loop repeats with the value written by the competing
                    // thread.
                    intent = System.Threading.Interlocked.CompareExchange(ref this.uploadUserAccountsCompleted, newIntent, upload);
                }
                while ((object)intent != (object)upload);
            }
            // Removes from uploadUserAccountsCompleted using the latest snapshot on every attempt.
            remove {
                UploadUserAccountsCompletedEventHandler upload;
                UploadUserAccountsCompletedEventHandler intent = this.uploadUserAccountsCompleted;
                do
                {
                    upload = intent;
                    UploadUserAccountsCompletedEventHandler newIntent = (UploadUserAccountsCompletedEventHandler)(DelegateRemover.Remove(upload, value));
                    intent = System.Threading.Interlocked.CompareExchange(ref this.uploadUserAccountsCompleted, newIntent, upload);
                }
                while ((object)intent != (object)upload);
            }
        }
        
        /// <remarks/>
        public event UnlockUserAccountCompletedEventHandler UnlockUserAccountCompleted {
            // Add accessor for unlockUserAccountCompleted, built the same way as the events above.
            add {
                UnlockUserAccountCompletedEventHandler upload;
                UnlockUserAccountCompletedEventHandler intent = this.unlockUserAccountCompleted;
                do
                {
                    upload = intent;
                    UnlockUserAccountCompletedEventHandler newIntent = (UnlockUserAccountCompletedEventHandler)(DelegateCombiner.Combine(upload, value));
                    // The loop ends on the attempt whose snapshot was still current at the swap.
                    intent = System.Threading.Interlocked.CompareExchange(ref this.unlockUserAccountCompleted, newIntent, upload);
                }
                while ((object)intent != (object)upload);
            }
            // Remove accessor for unlockUserAccountCompleted; like every accessor here, it never
            // blocks and only repeats while other threads keep changing the same field.
            remove {
                UnlockUserAccountCompletedEventHandler upload;
                UnlockUserAccountCompletedEventHandler intent = this.unlockUserAccountCompleted;
                do
                {
                    upload = intent;
                    UnlockUserAccountCompletedEventHandler newIntent = (UnlockUserAccountCompletedEventHandler)(DelegateRemover.Remove(upload, value));
                    intent = System.Threading.Interlocked.CompareExchange(ref this.unlockUserAccountCompleted, newIntent, upload);
                }
                while ((object)intent != (object)upload);
            }
        }
    }
}

#pragma warning restore 1591
