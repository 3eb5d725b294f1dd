/*
 * Maintains the subscriber lists for six events on the QlmService SOAP client proxy, each backed
 * by a delegate field that its add and remove accessors update without taking a lock. Every
 * accessor snapshots the field, builds a new combined or reduced delegate from that snapshot, and
 * publishes it with Interlocked.CompareExchange, retrying if another thread changed the field in
 * the meantime. Concurrent subscribes and unsubscribes from several threads therefore never
 * overwrite each other. The six delegate fields are the only state these accessors touch.
 */
namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Threading;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Hand-written accessors stand in for the default ones; each loops until the field still
        /// holds the delegate it started from, so no concurrent change is lost.
        /// </summary>
        public event UpgradeLicenseCompletedEventHandler UpgradeLicenseCompleted {
            add {
                // First snapshot of the field; later passes reuse the value CompareExchange
                // returned instead of reading the field again.
                UpgradeLicenseCompletedEventHandler current = upgradeLicenseCompleted;
                UpgradeLicenseCompletedEventHandler original;
                do {
                    original = current;
                    // Delegate.Combine builds a new invocation list and leaves original untouched;
                    // with original null the result is just value, and with value null it is
                    // original. Adding the same handler twice lists it twice.
                    UpgradeLicenseCompletedEventHandler combined = (UpgradeLicenseCompletedEventHandler)Delegate.Combine(original, value);
                    // Stores combined only if the field still equals original, and returns what
                    // was there. Example: this thread reads null, another thread adds h1; the
                    // exchange finds h1, returns it, and the next pass combines h1 with value.
                    current = Interlocked.CompareExchange(ref upgradeLicenseCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                UpgradeLicenseCompletedEventHandler current = upgradeLicenseCompleted;
                UpgradeLicenseCompletedEventHandler original;
                // The loop ends once the exchange returns the reference it started from; the test
                // casts to object because delegate equality operators compare invocation lists,
                // while CompareExchange matched by reference.
                do {
                    original = current;
                    // Delegate.Remove drops the last occurrence of value; if value is absent,
                    // original comes back unchanged and the exchange still succeeds, and removing
                    // the only handler leaves null.
                    UpgradeLicenseCompletedEventHandler reduced = (UpgradeLicenseCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref upgradeLicenseCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }

        /// <summary>
        /// Same compare-and-swap loop, applied to the updateLicenseHttpCompleted field.
        /// </summary>
        public event UpdateLicenseHttpCompletedEventHandler UpdateLicenseHttpCompleted {
            add {
                UpdateLicenseHttpCompletedEventHandler current = updateLicenseHttpCompleted;
                UpdateLicenseHttpCompletedEventHandler original;
                do {
                    original = current;
                    UpdateLicenseHttpCompletedEventHandler combined = (UpdateLicenseHttpCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref updateLicenseHttpCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                UpdateLicenseHttpCompletedEventHandler current = updateLicenseHttpCompleted;
                UpdateLicenseHttpCompletedEventHandler original;
                do {
                    original = current;
                    UpdateLicenseHttpCompletedEventHandler reduced = (UpdateLicenseHttpCompletedEventHandler)Delegate.Remove(original, value);
                    // A removal that loses the race recomputes from the fresh value, so a handler
                    // another thread added meanwhile survives.
                    current = Interlocked.CompareExchange(ref updateLicenseHttpCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }

        /// <summary>
        /// Same pattern again, against validateLicenseKeyCompleted.
        /// </summary>
        public event ValidateLicenseKeyCompletedEventHandler ValidateLicenseKeyCompleted {
            add {
                ValidateLicenseKeyCompletedEventHandler current = validateLicenseKeyCompleted;
                ValidateLicenseKeyCompletedEventHandler original;
                do {
                    original = current;
                    ValidateLicenseKeyCompletedEventHandler combined = (ValidateLicenseKeyCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref validateLicenseKeyCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                ValidateLicenseKeyCompletedEventHandler current = validateLicenseKeyCompleted;
                ValidateLicenseKeyCompletedEventHandler original;
                do {
                    original = current;
                    ValidateLicenseKeyCompletedEventHandler reduced = (ValidateLicenseKeyCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref validateLicenseKeyCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }

        public event ValidateLicenseKeyExCompletedEventHandler ValidateLicenseKeyExCompleted {
            add {
                // The backing field for this event is pay; both accessors must read and exchange
                // that same field, or handlers added through one would not be seen by the other.
                ValidateLicenseKeyExCompletedEventHandler current = pay;
                ValidateLicenseKeyExCompletedEventHandler original;
                do {
                    original = current;
                    ValidateLicenseKeyExCompletedEventHandler combined = (ValidateLicenseKeyExCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref pay, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                ValidateLicenseKeyExCompletedEventHandler current = pay;
                ValidateLicenseKeyExCompletedEventHandler original;
                do {
                    original = current;
                    ValidateLicenseKeyExCompletedEventHandler reduced = (ValidateLicenseKeyExCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref pay, reduced, original);
                } while ((object)current != (object)original);
            }
        }

        /// <summary>
        /// Same lock-free pattern, against validateLicenseKeyEx2Completed.
        /// </summary>
        public event ValidateLicenseKeyEx2CompletedEventHandler ValidateLicenseKeyEx2Completed {
            add {
                ValidateLicenseKeyEx2CompletedEventHandler current = validateLicenseKeyEx2Completed;
                ValidateLicenseKeyEx2CompletedEventHandler original;
                do {
                    original = current;
                    ValidateLicenseKeyEx2CompletedEventHandler combined = (ValidateLicenseKeyEx2CompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref validateLicenseKeyEx2Completed, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                ValidateLicenseKeyEx2CompletedEventHandler current = validateLicenseKeyEx2Completed;
                ValidateLicenseKeyEx2CompletedEventHandler original;
                do {
                    original = current;
                    ValidateLicenseKeyEx2CompletedEventHandler reduced = (ValidateLicenseKeyEx2CompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref validateLicenseKeyEx2Completed, reduced, original);
                } while ((object)current != (object)original);
            }
        }

        /// <summary>
        /// Same lock-free pattern, against getLicenseFileCompleted.
        /// </summary>
        public event GetLicenseFileCompletedEventHandler GetLicenseFileCompleted {
            add {
                GetLicenseFileCompletedEventHandler current = getLicenseFileCompleted;
                GetLicenseFileCompletedEventHandler original;
                do {
                    original = current;
                    GetLicenseFileCompletedEventHandler combined = (GetLicenseFileCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref getLicenseFileCompleted, combined, original);
                } while ((object)current != (object)original);
            }
            remove {
                GetLicenseFileCompletedEventHandler current = getLicenseFileCompleted;
                GetLicenseFileCompletedEventHandler original;
                do {
                    original = current;
                    GetLicenseFileCompletedEventHandler reduced = (GetLicenseFileCompletedEventHandler)Delegate.Remove(original, value);
                    // As in the other accessors, a failed exchange only repeats the pass; nothing
                    // is written until the field matches the snapshot.
                    current = Interlocked.CompareExchange(ref getLicenseFileCompleted, reduced, original);
                } while ((object)current != (object)original);
            }
        }
    }
}
