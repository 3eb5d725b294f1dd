/*
 * Keeps the completion-event subscribers for six asynchronous service calls (user data, user data
 * in the activation log, product properties) in private delegate fields. Each event's add and
 * remove accessors pass their field by reference to one of two shared helpers. The helpers update
 * the field without locks, retrying until no other thread has changed it in between.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Threading;
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Each handler field holds the combined subscriber list of its event, and is null while
        /// nothing is subscribed.
        /// </summary>
        private GetUserDataCompletedEventHandler getUserDataCompleted;

        private GetUserDataFromActivationLogCompletedEventHandler getUserDataFromActivationLogCompleted;

        private SetUserDataCompletedEventHandler setUserDataCompleted;

        private SetUserDataInActivationLogCompletedEventHandler setUserDataInActivationLogCompleted;

        private GetProductPropertiesCompletedEventHandler getProductPropertiesCompleted;

        private SetProductPropertiesCompletedEventHandler setProductPropertiesCompleted;

        public event GetUserDataCompletedEventHandler GetUserDataCompleted {
            add { AddEventHandler(ref getUserDataCompleted, value); }
            remove { RemoveEventHandler(ref getUserDataCompleted, value); }
        }

        public event GetUserDataFromActivationLogCompletedEventHandler GetUserDataFromActivationLogCompleted {
            add { AddEventHandler(ref getUserDataFromActivationLogCompleted, value); }
            remove { RemoveEventHandler(ref getUserDataFromActivationLogCompleted, value); }
        }

        public event SetUserDataCompletedEventHandler SetUserDataCompleted {
            add { AddEventHandler(ref setUserDataCompleted, value); }
            remove { RemoveEventHandler(ref setUserDataCompleted, value); }
        }
        
        public event SetUserDataInActivationLogCompletedEventHandler SetUserDataInActivationLogCompleted {
            add { AddEventHandler(ref setUserDataInActivationLogCompleted, value); }
            remove { RemoveEventHandler(ref setUserDataInActivationLogCompleted, value); }
        }
        
        public event GetProductPropertiesCompletedEventHandler GetProductPropertiesCompleted {
            add { AddEventHandler(ref getProductPropertiesCompleted, value); }
            remove { RemoveEventHandler(ref getProductPropertiesCompleted, value); }
        }

        public event SetProductPropertiesCompletedEventHandler SetProductPropertiesCompleted {
            add { AddEventHandler(ref setProductPropertiesCompleted, value); }
            remove { RemoveEventHandler(ref setProductPropertiesCompleted, value); }
        }

        /// <summary>
        /// Reads the field, combines a new delegate from that snapshot, and publishes it only if
        /// the field still holds the snapshot. If another thread subscribed first, the loop
        /// recombines from the newer value, so no concurrent subscription is lost.
        /// </summary>
        private static void AddEventHandler<T>(ref T field, T value) where T : class {
            T current = field;
            T previous;
            do {
                previous = current;
                // Combining with a null snapshot yields value alone, so the first subscriber
                // becomes the whole list.
                T combined = Delegate.Combine(previous as Delegate, value as Delegate) as T;
                // CompareExchange returns what the field held before the call, and the loop ends
                // once that equals the snapshot, meaning the swap happened.
                current = Interlocked.CompareExchange(ref field, combined, previous);
            } while ((object)current != (object)previous);
        }

        /// <summary>
        /// Uses the same retry loop as AddEventHandler, but with Delegate.Remove. Removing a
        /// handler that is not subscribed leaves the list unchanged, and removing the only one sets
        /// the field back to null.
        /// </summary>
        private static void RemoveEventHandler<T>(ref T field, T value) where T : class {
            T current = field;
            T previous;
            do {
                previous = current;
                T remaining = Delegate.Remove(previous as Delegate, value as Delegate) as T;
                current = Interlocked.CompareExchange(ref field, remaining, previous);
            } while ((object)current != (object)previous);
        }
    }
}
