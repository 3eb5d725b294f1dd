/*
 * Six public events are declared with explicit add and remove accessors, each keeping its
 * subscribers as one combined delegate in a field of this partial SOAP client class. Every
 * accessor follows the same lock-free pattern: snapshot the field, build a new delegate with
 * Delegate.Combine or Delegate.Remove, and publish it with Interlocked.CompareExchange, retrying
 * until no other thread changed the field in between. Subscribing and unsubscribing can therefore
 * happen from several threads at once with no lock and no lost handler. The accessors share no
 * state across events; each touches only its own field.
 */
namespace QlmLicenseLib.QlmAspService
{
    using System;
    using System.Threading;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// The GetServerInfoEx4Completed subscriber list lives in getServerInfoEx4Completed, which
        /// this event only reads and replaces through compare-exchange.
        /// </summary>
        public event GetServerInfoEx4CompletedEventHandler GetServerInfoEx4Completed {
            // Adding the same handler twice puts it in the invocation list twice, because
            // Delegate.Combine keeps duplicates; a null value leaves the list as it was.
            add {
                GetServerInfoEx4CompletedEventHandler GetServerInfoEx4CompletedEvent;
                // The first snapshot is taken before the loop; later passes reuse the value
                // CompareExchange hands back, so the field is not read again on its own.
                GetServerInfoEx4CompletedEvent = this.getServerInfoEx4Completed;
                GetServerInfoEx4CompletedEventHandler GetServerInfoEx4CompletedEvent2;
                // Each pass copies the current snapshot, because the comparison after the exchange
                // needs the value the new delegate was built from.
                do {
                    GetServerInfoEx4CompletedEvent2 = GetServerInfoEx4CompletedEvent;
                    // CompareExchange writes the combined delegate only if the field still holds
                    // the snapshot, and returns whatever was there. For example, if this thread
                    // read h1 and built h1+h2 while another thread stored h1+h3, the call writes
                    // nothing and returns h1+h3. Since h1+h3 differs from h1, the loop runs again
                    // and builds h1+h3+h2.
                    GetServerInfoEx4CompletedEvent = Interlocked.CompareExchange(ref this.getServerInfoEx4Completed, (GetServerInfoEx4CompletedEventHandler)Delegate.Combine(GetServerInfoEx4CompletedEvent2, value), GetServerInfoEx4CompletedEvent);
                }
                while (GetServerInfoEx4CompletedEvent != GetServerInfoEx4CompletedEvent2);
            }
            // Removal uses the same retry loop, so a remove racing with an add on another thread
            // cannot drop either change.
            remove {
                GetServerInfoEx4CompletedEventHandler GetServerInfoEx4CompletedEvent;
                GetServerInfoEx4CompletedEvent = this.getServerInfoEx4Completed;
                GetServerInfoEx4CompletedEventHandler GetServerInfoEx4CompletedEvent2;
                do {
                    GetServerInfoEx4CompletedEvent2 = GetServerInfoEx4CompletedEvent;
                    // Delegate.Remove takes out the last occurrence of value; if value is not
                    // subscribed, the list stays the same, and removing the only handler leaves
                    // the field null.
                    GetServerInfoEx4CompletedEvent = Interlocked.CompareExchange(ref this.getServerInfoEx4Completed, (GetServerInfoEx4CompletedEventHandler)Delegate.Remove(GetServerInfoEx4CompletedEvent2, value), GetServerInfoEx4CompletedEvent);
                }
                while (GetServerInfoEx4CompletedEvent != GetServerInfoEx4CompletedEvent2);
            }
        }
        
        /// <summary>
        /// GetServerInfoEx5Completed uses the same compare-exchange accessors, here over
        /// getServerInfoEx5Completed.
        /// </summary>
        public event GetServerInfoEx5CompletedEventHandler GetServerInfoEx5Completed {
            add {
                GetServerInfoEx5CompletedEventHandler GetServerInfoEx5CompletedEvent;
                GetServerInfoEx5CompletedEvent = this.getServerInfoEx5Completed;
                GetServerInfoEx5CompletedEventHandler GetServerInfoEx5CompletedEvent2;
                do {
                    GetServerInfoEx5CompletedEvent2 = GetServerInfoEx5CompletedEvent;
                    // A null field is a valid starting point, because Delegate.Combine with a null
                    // first argument returns value itself.
                    GetServerInfoEx5CompletedEvent = Interlocked.CompareExchange(ref this.getServerInfoEx5Completed, (GetServerInfoEx5CompletedEventHandler)Delegate.Combine(GetServerInfoEx5CompletedEvent2, value), GetServerInfoEx5CompletedEvent);
                }
                while (GetServerInfoEx5CompletedEvent != GetServerInfoEx5CompletedEvent2);
            }
            // The loop ends once the returned value equals the snapshot, which means this thread's
            // delegate was the one written.
            remove {
                GetServerInfoEx5CompletedEventHandler GetServerInfoEx5CompletedEvent;
                GetServerInfoEx5CompletedEvent = this.getServerInfoEx5Completed;
                GetServerInfoEx5CompletedEventHandler GetServerInfoEx5CompletedEvent2;
                do {
                    GetServerInfoEx5CompletedEvent2 = GetServerInfoEx5CompletedEvent;
                    GetServerInfoEx5CompletedEvent = Interlocked.CompareExchange(ref this.getServerInfoEx5Completed, (GetServerInfoEx5CompletedEventHandler)Delegate.Remove(GetServerInfoEx5CompletedEvent2, value), GetServerInfoEx5CompletedEvent);
                }
                while (GetServerInfoEx5CompletedEvent != GetServerInfoEx5CompletedEvent2);
            }
        }
        
        /// <summary>
        /// Unlike the other events, this one keeps its subscribers in a field named
        /// getNumberOfPortalCALsCompletedHandler, and both accessors must name that same field.
        /// </summary>
        public event GetNumberOfPortalCALsCompletedEventHandler GetNumberOfPortalCALsCompleted {
            add {
                GetNumberOfPortalCALsCompletedEventHandler GetNumberOfPortalCALsCompletedEvent;
                // If this field were read again inside the loop instead of taking the exchange
                // result, a change made between the read and the exchange could make the loop exit
                // on a stale comparison.
                GetNumberOfPortalCALsCompletedEvent = this.getNumberOfPortalCALsCompletedHandler;
                GetNumberOfPortalCALsCompletedEventHandler GetNumberOfPortalCALsCompletedEvent2;
                do {
                    GetNumberOfPortalCALsCompletedEvent2 = GetNumberOfPortalCALsCompletedEvent;
                    GetNumberOfPortalCALsCompletedEvent = Interlocked.CompareExchange(ref this.getNumberOfPortalCALsCompletedHandler, (GetNumberOfPortalCALsCompletedEventHandler)Delegate.Combine(GetNumberOfPortalCALsCompletedEvent2, value), GetNumberOfPortalCALsCompletedEvent);
                }
                while (GetNumberOfPortalCALsCompletedEvent != GetNumberOfPortalCALsCompletedEvent2);
            }
            // When a handler was subscribed more than once, one remove takes out only one copy, so
            // it must be removed as many times as it was added to stop all calls.
            remove {
                GetNumberOfPortalCALsCompletedEventHandler GetNumberOfPortalCALsCompletedEvent;
                GetNumberOfPortalCALsCompletedEvent = this.getNumberOfPortalCALsCompletedHandler;
                GetNumberOfPortalCALsCompletedEventHandler GetNumberOfPortalCALsCompletedEvent2;
                do {
                    GetNumberOfPortalCALsCompletedEvent2 = GetNumberOfPortalCALsCompletedEvent;
                    GetNumberOfPortalCALsCompletedEvent = Interlocked.CompareExchange(ref this.getNumberOfPortalCALsCompletedHandler, (GetNumberOfPortalCALsCompletedEventHandler)Delegate.Remove(GetNumberOfPortalCALsCompletedEvent2, value), GetNumberOfPortalCALsCompletedEvent);
                }
                while (GetNumberOfPortalCALsCompletedEvent != GetNumberOfPortalCALsCompletedEvent2);
            }
        }
        
        /// <summary>
        /// ActivateExtensionLicenseCompleted repeats the pattern over
        /// activateExtensionLicenseCompleted; the cast is needed because Delegate.Combine returns
        /// the base Delegate type.
        /// </summary>
        public event ActivateExtensionLicenseCompletedEventHandler ActivateExtensionLicenseCompleted {
            add {
                ActivateExtensionLicenseCompletedEventHandler ActivateExtensionLicenseCompletedEvent;
                ActivateExtensionLicenseCompletedEvent = this.activateExtensionLicenseCompleted;
                ActivateExtensionLicenseCompletedEventHandler ActivateExtensionLicenseCompletedEvent2;
                do {
                    ActivateExtensionLicenseCompletedEvent2 = ActivateExtensionLicenseCompletedEvent;
                    ActivateExtensionLicenseCompletedEvent = Interlocked.CompareExchange(ref this.activateExtensionLicenseCompleted, (ActivateExtensionLicenseCompletedEventHandler)Delegate.Combine(ActivateExtensionLicenseCompletedEvent2, value), ActivateExtensionLicenseCompletedEvent);
                }
                while (ActivateExtensionLicenseCompletedEvent != ActivateExtensionLicenseCompletedEvent2);
            }
            // A removal that finds nothing to remove still goes through the exchange, writing back
            // the same reference it read.
            remove {
                ActivateExtensionLicenseCompletedEventHandler ActivateExtensionLicenseCompletedEvent;
                ActivateExtensionLicenseCompletedEvent = this.activateExtensionLicenseCompleted;
                ActivateExtensionLicenseCompletedEventHandler ActivateExtensionLicenseCompletedEvent2;
                do {
                    ActivateExtensionLicenseCompletedEvent2 = ActivateExtensionLicenseCompletedEvent;
                    ActivateExtensionLicenseCompletedEvent = Interlocked.CompareExchange(ref this.activateExtensionLicenseCompleted, (ActivateExtensionLicenseCompletedEventHandler)Delegate.Remove(ActivateExtensionLicenseCompletedEvent2, value), ActivateExtensionLicenseCompletedEvent);
                }
                while (ActivateExtensionLicenseCompletedEvent != ActivateExtensionLicenseCompletedEvent2);
            }
        }
        
        /// <summary>
        /// ValidateExtensionLicenseCompleted keeps its list in validateExtensionLicenseCompleted
        /// with the same add and remove rules as the events above.
        /// </summary>
        public event ValidateExtensionLicenseCompletedEventHandler ValidateExtensionLicenseCompleted {
            add {
                ValidateExtensionLicenseCompletedEventHandler ValidateExtensionLicenseCompletedEvent;
                ValidateExtensionLicenseCompletedEvent = this.validateExtensionLicenseCompleted;
                ValidateExtensionLicenseCompletedEventHandler ValidateExtensionLicenseCompletedEvent2;
                do {
                    ValidateExtensionLicenseCompletedEvent2 = ValidateExtensionLicenseCompletedEvent;
                    ValidateExtensionLicenseCompletedEvent = Interlocked.CompareExchange(ref this.validateExtensionLicenseCompleted, (ValidateExtensionLicenseCompletedEventHandler)Delegate.Combine(ValidateExtensionLicenseCompletedEvent2, value), ValidateExtensionLicenseCompletedEvent);
                }
                while (ValidateExtensionLicenseCompletedEvent != ValidateExtensionLicenseCompletedEvent2);
            }
            // Retries happen only when another thread replaced the field during the pass, so under
            // no contention the loop runs once.
            remove {
                ValidateExtensionLicenseCompletedEventHandler ValidateExtensionLicenseCompletedEvent;
                ValidateExtensionLicenseCompletedEvent = this.validateExtensionLicenseCompleted;
                ValidateExtensionLicenseCompletedEventHandler ValidateExtensionLicenseCompletedEvent2;
                do {
                    ValidateExtensionLicenseCompletedEvent2 = ValidateExtensionLicenseCompletedEvent;
                    ValidateExtensionLicenseCompletedEvent = Interlocked.CompareExchange(ref this.validateExtensionLicenseCompleted, (ValidateExtensionLicenseCompletedEventHandler)Delegate.Remove(ValidateExtensionLicenseCompletedEvent2, value), ValidateExtensionLicenseCompletedEvent);
                }
                while (ValidateExtensionLicenseCompletedEvent != ValidateExtensionLicenseCompletedEvent2);
            }
        }

        /// <summary>
        /// ActivatePortalLicenseKeyCompleted is the last of the six, backed by
        /// activatePortalLicenseKeyCompleted.
        /// </summary>
        public event ActivatePortalLicenseKeyCompletedEventHandler ActivatePortalLicenseKeyCompleted {
            add {
                ActivatePortalLicenseKeyCompletedEventHandler ActivatePortalLicenseKeyCompletedEvent;
                ActivatePortalLicenseKeyCompletedEvent = this.activatePortalLicenseKeyCompleted;
                ActivatePortalLicenseKeyCompletedEventHandler ActivatePortalLicenseKeyCompletedEvent2;
                do {
                    ActivatePortalLicenseKeyCompletedEvent2 = ActivatePortalLicenseKeyCompletedEvent;
                    ActivatePortalLicenseKeyCompletedEvent = Interlocked.CompareExchange(ref this.activatePortalLicenseKeyCompleted, (ActivatePortalLicenseKeyCompletedEventHandler)Delegate.Combine(ActivatePortalLicenseKeyCompletedEvent2, value), ActivatePortalLicenseKeyCompletedEvent);
                }
                while (ActivatePortalLicenseKeyCompletedEvent != ActivatePortalLicenseKeyCompletedEvent2);
            }
            // Because delegates are immutable, code that already copied the field keeps its old
            // list after this removal, and only later reads see the change.
            remove {
                ActivatePortalLicenseKeyCompletedEventHandler ActivatePortalLicenseKeyCompletedEvent;
                ActivatePortalLicenseKeyCompletedEvent = this.activatePortalLicenseKeyCompleted;
                ActivatePortalLicenseKeyCompletedEventHandler ActivatePortalLicenseKeyCompletedEvent2;
                do {
                    ActivatePortalLicenseKeyCompletedEvent2 = ActivatePortalLicenseKeyCompletedEvent;
                    ActivatePortalLicenseKeyCompletedEvent = Interlocked.CompareExchange(ref this.activatePortalLicenseKeyCompleted, (ActivatePortalLicenseKeyCompletedEventHandler)Delegate.Remove(ActivatePortalLicenseKeyCompletedEvent2, value), ActivatePortalLicenseKeyCompletedEvent);
                }
                while (ActivatePortalLicenseKeyCompletedEvent != ActivatePortalLicenseKeyCompletedEvent2);
            }
        }
    }
}
