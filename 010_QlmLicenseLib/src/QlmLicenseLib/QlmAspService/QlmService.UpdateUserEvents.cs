/*
 * Lets callers attach and detach handlers for six completion events on a class derived from
 * SoapHttpClientProtocol, the .NET base for XML web service clients. Each event keeps its handlers
 * in its own private delegate field, and the add and remove accessors update that field with a
 * lock-free retry loop rather than a lock. The loop reads the field, builds a new combined or
 * reduced delegate, and publishes it with Interlocked.CompareExchange only if the field still
 * holds what was read; otherwise it retries. All six events follow the same pattern and share no
 * state with each other.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

 
namespace QlmLicenseLib.QlmAspService {
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Backing store for one event: the whole invocation list as one delegate, or null when
        /// nothing is subscribed. Delegates are immutable, so the accessors never change this
        /// object; they only swap in a new one.
        /// </summary>
        private IssueActivationKeyEx2CompletedEventHandler issueActivationKeyEx2Completed;
        private IssueActivationKeyEx3CompletedEventHandler issueActivationKeyEx3Completed;
        private IssueActivationKeyEx4CompletedEventHandler issueActivationKeyEx4Completed;
        private IssueActivationKeyEx5CompletedEventHandler issueActivationKeyEx5Completed;
        /// <summary>
        /// Like the four fields above, each of these two holds one event's handler list and is
        /// written only by that event's accessors.
        /// </summary>
        private UpdateUserCompletedEventHandler updateUserCompleted;
        private UpdateUserExCompletedEventHandler updateUserExCompleted;
        /// <summary>
        /// Subscribing the same handler twice adds it twice, and it will then run twice per raise;
        /// unsubscribing removes one of the two.
        /// </summary>
        public event IssueActivationKeyEx2CompletedEventHandler IssueActivationKeyEx2Completed {
            add {
                // Takes a first snapshot outside the loop. After that, the value CompareExchange
                // returns becomes the next snapshot, so the field is read directly only this once.
                var issueActivationKeyEx2CompletedEventHandler2 = issueActivationKeyEx2Completed;
                IssueActivationKeyEx2CompletedEventHandler issueActivationKeyEx2CompletedEventHandler3;
                do
                {
                    // Keeps the value that the new delegate is built from. The exchange below
                    // stores the new delegate only if the field still equals this value.
                    issueActivationKeyEx2CompletedEventHandler3 = issueActivationKeyEx2CompletedEventHandler2;
                    // Delegate.Combine with a null first argument returns value itself. So the
                    // first subscriber on an empty event makes the field hold just that handler.
                    var value2 = (IssueActivationKeyEx2CompletedEventHandler)Delegate.Combine(issueActivationKeyEx2CompletedEventHandler3, value);
                    // Returns whatever the field held before the attempt. Trace: the field holds A
                    // and this thread adds B. It builds A+B; if the field is still A, A+B is
                    // stored, A is returned and the loop ends. If another thread stored A+C first,
                    // A+C is returned and nothing is written. The next pass then builds A+C+B, so
                    // neither subscription is lost.
                    issueActivationKeyEx2CompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref issueActivationKeyEx2Completed, value2, issueActivationKeyEx2CompletedEventHandler3);
                }
                while (issueActivationKeyEx2CompletedEventHandler2 != issueActivationKeyEx2CompletedEventHandler3);
            }
            // Mirrors add, using Delegate.Remove in place of Combine. A handler is never dropped
            // by one thread while another thread adds a different one.
            remove {
                var issueActivationKeyEx2CompletedEventHandler2 = issueActivationKeyEx2Completed;
                IssueActivationKeyEx2CompletedEventHandler issueActivationKeyEx2CompletedEventHandler3;
                do
                {
                    issueActivationKeyEx2CompletedEventHandler3 = issueActivationKeyEx2CompletedEventHandler2;
                    // Delegate.Remove drops the last occurrence of value from the list. It returns
                    // the list unchanged when value is absent, and null when the list becomes
                    // empty, so the field goes back to null after the last handler leaves.
                    var value2 = (IssueActivationKeyEx2CompletedEventHandler)Delegate.Remove(issueActivationKeyEx2CompletedEventHandler3, value);
                    // On failure the freshly returned field value is used for the next pass.
                    // Removing from a stale snapshot could otherwise bring back a handler another
                    // thread had just added.
                    issueActivationKeyEx2CompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref issueActivationKeyEx2Completed, value2, issueActivationKeyEx2CompletedEventHandler3);
                }
                while (issueActivationKeyEx2CompletedEventHandler2 != issueActivationKeyEx2CompletedEventHandler3);
            }
        }
        /// <summary>
        /// Same add and remove retry loop as above, working only on issueActivationKeyEx3Completed.
        /// </summary>
        public event IssueActivationKeyEx3CompletedEventHandler IssueActivationKeyEx3Completed {
            add {
                var issueActivationKeyEx3CompletedEventHandler2 = issueActivationKeyEx3Completed;
                IssueActivationKeyEx3CompletedEventHandler issueActivationKeyEx3CompletedEventHandler3;
                do
                {
                    issueActivationKeyEx3CompletedEventHandler3 = issueActivationKeyEx3CompletedEventHandler2;
                    // Each pass builds a fresh combined delegate, and a pass that loses the race
                    // simply drops its result.
                    var value2 = (IssueActivationKeyEx3CompletedEventHandler)Delegate.Combine(issueActivationKeyEx3CompletedEventHandler3, value);
                    issueActivationKeyEx3CompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref issueActivationKeyEx3Completed, value2, issueActivationKeyEx3CompletedEventHandler3);
                }
                while (issueActivationKeyEx3CompletedEventHandler2 != issueActivationKeyEx3CompletedEventHandler3);
            }
            remove {
                var issueActivationKeyEx3CompletedEventHandler2 = issueActivationKeyEx3Completed;
                IssueActivationKeyEx3CompletedEventHandler issueActivationKeyEx3CompletedEventHandler3;
                do
                {
                    issueActivationKeyEx3CompletedEventHandler3 = issueActivationKeyEx3CompletedEventHandler2;
                    var value2 = (IssueActivationKeyEx3CompletedEventHandler)Delegate.Remove(issueActivationKeyEx3CompletedEventHandler3, value);
                    issueActivationKeyEx3CompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref issueActivationKeyEx3Completed, value2, issueActivationKeyEx3CompletedEventHandler3);
                }
                while (issueActivationKeyEx3CompletedEventHandler2 != issueActivationKeyEx3CompletedEventHandler3);
            }
        }
        /// <summary>
        /// Same retry loop pattern, working only on issueActivationKeyEx4Completed.
        /// </summary>
        public event IssueActivationKeyEx4CompletedEventHandler IssueActivationKeyEx4Completed {
            add {
                var issueActivationKeyEx4CompletedEventHandler2 = issueActivationKeyEx4Completed;
                IssueActivationKeyEx4CompletedEventHandler issueActivationKeyEx4CompletedEventHandler3;
                do
                {
                    issueActivationKeyEx4CompletedEventHandler3 = issueActivationKeyEx4CompletedEventHandler2;
                    var value2 = (IssueActivationKeyEx4CompletedEventHandler)Delegate.Combine(issueActivationKeyEx4CompletedEventHandler3, value);
                    issueActivationKeyEx4CompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref issueActivationKeyEx4Completed, value2, issueActivationKeyEx4CompletedEventHandler3);
                }
                while (issueActivationKeyEx4CompletedEventHandler2 != issueActivationKeyEx4CompletedEventHandler3);
            }
            remove {
                var issueActivationKeyEx4CompletedEventHandler2 = issueActivationKeyEx4Completed;
                IssueActivationKeyEx4CompletedEventHandler issueActivationKeyEx4CompletedEventHandler3;
                do
                {
                    issueActivationKeyEx4CompletedEventHandler3 = issueActivationKeyEx4CompletedEventHandler2;
                    // Removing a handler that was never added leaves the list equal to the
                    // snapshot. The exchange then writes back the same value and the loop ends
                    // after one pass.
                    var value2 = (IssueActivationKeyEx4CompletedEventHandler)Delegate.Remove(issueActivationKeyEx4CompletedEventHandler3, value);
                    issueActivationKeyEx4CompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref issueActivationKeyEx4Completed, value2, issueActivationKeyEx4CompletedEventHandler3);
                }
                while (issueActivationKeyEx4CompletedEventHandler2 != issueActivationKeyEx4CompletedEventHandler3);
            }
        }
        /// <summary>
        /// Same retry loop pattern, working only on issueActivationKeyEx5Completed.
        /// </summary>
        public event IssueActivationKeyEx5CompletedEventHandler IssueActivationKeyEx5Completed {
            add {
                var issueActivationKeyEx5CompletedEventHandler2 = issueActivationKeyEx5Completed;
                IssueActivationKeyEx5CompletedEventHandler issueActivationKeyEx5CompletedEventHandler3;
                do
                {
                    issueActivationKeyEx5CompletedEventHandler3 = issueActivationKeyEx5CompletedEventHandler2;
                    var value2 = (IssueActivationKeyEx5CompletedEventHandler)Delegate.Combine(issueActivationKeyEx5CompletedEventHandler3, value);
                    // Contention only costs extra passes. The loop ends as soon as no other thread
                    // has changed the field between the snapshot and the exchange.
                    issueActivationKeyEx5CompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref issueActivationKeyEx5Completed, value2, issueActivationKeyEx5CompletedEventHandler3);
                }
                while (issueActivationKeyEx5CompletedEventHandler2 != issueActivationKeyEx5CompletedEventHandler3);
            }
            remove {
                var issueActivationKeyEx5CompletedEventHandler2 = issueActivationKeyEx5Completed;
                IssueActivationKeyEx5CompletedEventHandler issueActivationKeyEx5CompletedEventHandler3;
                do
                {
                    issueActivationKeyEx5CompletedEventHandler3 = issueActivationKeyEx5CompletedEventHandler2;
                    var value2 = (IssueActivationKeyEx5CompletedEventHandler)Delegate.Remove(issueActivationKeyEx5CompletedEventHandler3, value);
                    issueActivationKeyEx5CompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref issueActivationKeyEx5Completed, value2, issueActivationKeyEx5CompletedEventHandler3);
                }
                while (issueActivationKeyEx5CompletedEventHandler2 != issueActivationKeyEx5CompletedEventHandler3);
            }
        }
        /// <summary>
        /// Same lock-free subscription pattern for updateUserCompleted. Its handler type differs
        /// from the activation key events, so delegates cannot be mixed between the fields.
        /// </summary>
        public event UpdateUserCompletedEventHandler UpdateUserCompleted {
            add {
                var updateUserCompletedEventHandler2 = updateUserCompleted;
                UpdateUserCompletedEventHandler updateUserCompletedEventHandler3;
                do
                {
                    updateUserCompletedEventHandler3 = updateUserCompletedEventHandler2;
                    // The cast is needed because Delegate.Combine returns the base Delegate type.
                    var value2 = (UpdateUserCompletedEventHandler)Delegate.Combine(updateUserCompletedEventHandler3, value);
                    updateUserCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref updateUserCompleted, value2, updateUserCompletedEventHandler3);
                }
                while (updateUserCompletedEventHandler2 != updateUserCompletedEventHandler3);
            }
            // Unsubscribing uses the same compare-and-retry step, so add and remove calls on this
            // event can overlap from any threads.
            remove {
                var updateUserCompletedEventHandler2 = updateUserCompleted;
                UpdateUserCompletedEventHandler updateUserCompletedEventHandler3;
                do
                {
                    updateUserCompletedEventHandler3 = updateUserCompletedEventHandler2;
                    var value2 = (UpdateUserCompletedEventHandler)Delegate.Remove(updateUserCompletedEventHandler3, value);
                    updateUserCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref updateUserCompleted, value2, updateUserCompletedEventHandler3);
                }
                while (updateUserCompletedEventHandler2 != updateUserCompletedEventHandler3);
            }
        }
        /// <summary>
        /// Last event in the group. Same pattern, with its list kept in updateUserExCompleted.
        /// </summary>
        public event UpdateUserExCompletedEventHandler UpdateUserExCompleted {
            add {
                var updateUserExCompletedEventHandler2 = updateUserExCompleted;
                UpdateUserExCompletedEventHandler updateUserExCompletedEventHandler3;
                do
                {
                    updateUserExCompletedEventHandler3 = updateUserExCompletedEventHandler2;
                    var value2 = (UpdateUserExCompletedEventHandler)Delegate.Combine(updateUserExCompletedEventHandler3, value);
                    // The field changes only when it still matches the snapshot taken at the start
                    // of this pass.
                    updateUserExCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref updateUserExCompleted, value2, updateUserExCompletedEventHandler3);
                }
                while (updateUserExCompletedEventHandler2 != updateUserExCompletedEventHandler3);
            }
            // Removal here never touches the other five fields. Each event's list is independent.
            remove {
                var updateUserExCompletedEventHandler2 = updateUserExCompleted;
                UpdateUserExCompletedEventHandler updateUserExCompletedEventHandler3;
                do
                {
                    updateUserExCompletedEventHandler3 = updateUserExCompletedEventHandler2;
                    // If value is the only remaining handler, Remove yields null and the event
                    // returns to having no subscribers.
                    var value2 = (UpdateUserExCompletedEventHandler)Delegate.Remove(updateUserExCompletedEventHandler3, value);
                    updateUserExCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref updateUserExCompleted, value2, updateUserExCompletedEventHandler3);
                }
                while (updateUserExCompletedEventHandler2 != updateUserExCompletedEventHandler3);
            }
        }
    }
}
