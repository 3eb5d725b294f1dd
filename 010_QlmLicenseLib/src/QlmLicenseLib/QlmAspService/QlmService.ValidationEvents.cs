/*
 * Keeps six completion-event subscriber lists for this SOAP client class, with one private
 * delegate field behind each public event. Each event's add and remove accessors build a new
 * delegate with Delegate.Combine or Delegate.Remove and store it with Interlocked.CompareExchange.
 * When another thread changed the field in between, the accessor retries, so concurrent
 * subscriptions don't overwrite each other. The events share no state; each accessor pair touches
 * only its own field.
 */
#pragma warning disable 1591

namespace QlmLicenseLib.QlmAspService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.Threading;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Holds the combined subscriber list for GetDataSetSchemaCompleted, and null means nobody
        /// is subscribed. Delegates are immutable, so the accessors replace this field as a whole
        /// and never change the list in place.
        /// </summary>
        private GetDataSetSchemaCompletedEventHandler getDataSetSchemaCompleted = default(GetDataSetSchemaCompletedEventHandler);
        
        /// <summary>
        /// Same role as the field above, for ValidateDbConnectionCompleted; each event in this file
        /// has exactly one such backing field.
        /// </summary>
        private ValidateDbConnectionCompletedEventHandler validateDbConnectionCompleted = default(ValidateDbConnectionCompletedEventHandler);
        
        private ValidateQlmDllCompletedEventHandler validateQlmDllCompleted = default(ValidateQlmDllCompletedEventHandler);
        
        private ValidateProductsXmlCompletedEventHandler validateProductsXmlCompleted = default(ValidateProductsXmlCompletedEventHandler);
        
        private ValidateQlmProvidersCompletedEventHandler validateQlmProvidersCompleted = default(ValidateQlmProvidersCompletedEventHandler);
        
        /// <summary>
        /// Backing list for ValidateEncryptionCompleted, starting as null like the other five
        /// fields.
        /// </summary>
        private ValidateEncryptionCompletedEventHandler validateEncryptionCompleted = default(ValidateEncryptionCompletedEventHandler);
        
        public event GetDataSetSchemaCompletedEventHandler GetDataSetSchemaCompleted {
            add {
                // Reads the field once; each retry then works from the value CompareExchange
                // returned instead of reading the field again.
                GetDataSetSchemaCompletedEventHandler current = getDataSetSchemaCompleted;
                GetDataSetSchemaCompletedEventHandler previous;
                do {
                    previous = current;
                    // Delegate.Combine returns a new delegate: with a null previous it returns
                    // value itself, and with a null value it returns previous. For example,
                    // previous holding A and B plus value C gives a new list A, B, C, while the
                    // field still holds A, B until the exchange below.
                    GetDataSetSchemaCompletedEventHandler combined = (GetDataSetSchemaCompletedEventHandler)Delegate.Combine(previous, value);
                    // Stores combined only if the field still holds previous, and returns whatever
                    // the field held. If another thread stored a newer list meanwhile, current
                    // differs from previous and the loop rebuilds from that list, so the other
                    // thread's handler is kept.
                    current = Interlocked.CompareExchange(ref getDataSetSchemaCompleted, combined, previous);
                } while (current != previous);
            }
            remove {
                GetDataSetSchemaCompletedEventHandler current = getDataSetSchemaCompleted;
                GetDataSetSchemaCompletedEventHandler previous;
                do {
                    previous = current;
                    // Delegate.Remove drops the last occurrence of value's invocation list. If
                    // value isn't subscribed, the result equals previous; removing the only
                    // handler yields null.
                    GetDataSetSchemaCompletedEventHandler remaining = (GetDataSetSchemaCompletedEventHandler)Delegate.Remove(previous, value);
                    // Same compare-and-swap step as in add. Two removes that both started from one
                    // list can't both succeed, so one removal is never undone by the other.
                    current = Interlocked.CompareExchange(ref getDataSetSchemaCompleted, remaining, previous);
                } while (current != previous);
            }
        }
        
        /// <summary>
        /// Same add and remove pattern as GetDataSetSchemaCompleted, over
        /// validateDbConnectionCompleted.
        /// </summary>
        public event ValidateDbConnectionCompletedEventHandler ValidateDbConnectionCompleted {
            add {
                ValidateDbConnectionCompletedEventHandler current = validateDbConnectionCompleted;
                ValidateDbConnectionCompletedEventHandler previous;
                do {
                    previous = current;
                    ValidateDbConnectionCompletedEventHandler combined = (ValidateDbConnectionCompletedEventHandler)Delegate.Combine(previous, value);
                    // Each failed exchange means another thread's update went through, so some
                    // caller always makes progress even though one caller may loop more than once.
                    current = Interlocked.CompareExchange(ref validateDbConnectionCompleted, combined, previous);
                } while (current != previous);
            }
            remove {
                ValidateDbConnectionCompletedEventHandler current = validateDbConnectionCompleted;
                ValidateDbConnectionCompletedEventHandler previous;
                do {
                    previous = current;
                    ValidateDbConnectionCompletedEventHandler remaining = (ValidateDbConnectionCompletedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref validateDbConnectionCompleted, remaining, previous);
                } while (current != previous);
            }
        }
        
        /// <summary>
        /// Same pattern again, over validateQlmDllCompleted.
        /// </summary>
        public event ValidateQlmDllCompletedEventHandler ValidateQlmDllCompleted {
            add {
                ValidateQlmDllCompletedEventHandler current = validateQlmDllCompleted;
                ValidateQlmDllCompletedEventHandler previous;
                do {
                    previous = current;
                    ValidateQlmDllCompletedEventHandler combined = (ValidateQlmDllCompletedEventHandler)Delegate.Combine(previous, value);
                    // Combine keeps duplicates: subscribing the same handler twice stores it
                    // twice, and it is then invoked twice.
                    current = Interlocked.CompareExchange(ref validateQlmDllCompleted, combined, previous);
                } while (current != previous);
            }
            remove {
                ValidateQlmDllCompletedEventHandler current = validateQlmDllCompleted;
                ValidateQlmDllCompletedEventHandler previous;
                do {
                    previous = current;
                    ValidateQlmDllCompletedEventHandler remaining = (ValidateQlmDllCompletedEventHandler)Delegate.Remove(previous, value);
                    // A handler subscribed twice loses only one copy per remove, so it must be
                    // removed as many times as it was added.
                    current = Interlocked.CompareExchange(ref validateQlmDllCompleted, remaining, previous);
                } while (current != previous);
            }
        }
        
        /// <summary>
        /// Same pattern, over validateProductsXmlCompleted.
        /// </summary>
        public event ValidateProductsXmlCompletedEventHandler ValidateProductsXmlCompleted {
            add {
                ValidateProductsXmlCompletedEventHandler current = validateProductsXmlCompleted;
                ValidateProductsXmlCompletedEventHandler previous;
                do {
                    previous = current;
                    ValidateProductsXmlCompletedEventHandler combined = (ValidateProductsXmlCompletedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref validateProductsXmlCompleted, combined, previous);
                } while (current != previous);
            }
            remove {
                ValidateProductsXmlCompletedEventHandler current = validateProductsXmlCompleted;
                ValidateProductsXmlCompletedEventHandler previous;
                do {
                    previous = current;
                    ValidateProductsXmlCompletedEventHandler remaining = (ValidateProductsXmlCompletedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref validateProductsXmlCompleted, remaining, previous);
                } while (current != previous);
            }
        }
        
        /// <summary>
        /// Same pattern, over validateQlmProvidersCompleted.
        /// </summary>
        public event ValidateQlmProvidersCompletedEventHandler ValidateQlmProvidersCompleted {
            add {
                ValidateQlmProvidersCompletedEventHandler current = validateQlmProvidersCompleted;
                ValidateQlmProvidersCompletedEventHandler previous;
                do {
                    previous = current;
                    ValidateQlmProvidersCompletedEventHandler combined = (ValidateQlmProvidersCompletedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref validateQlmProvidersCompleted, combined, previous);
                } while (current != previous);
            }
            remove {
                ValidateQlmProvidersCompletedEventHandler current = validateQlmProvidersCompleted;
                ValidateQlmProvidersCompletedEventHandler previous;
                do {
                    previous = current;
                    ValidateQlmProvidersCompletedEventHandler remaining = (ValidateQlmProvidersCompletedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref validateQlmProvidersCompleted, remaining, previous);
                } while (current != previous);
            }
        }
        
        /// <summary>
        /// Same pattern, over validateEncryptionCompleted, the last of the six events.
        /// </summary>
        public event ValidateEncryptionCompletedEventHandler ValidateEncryptionCompleted {
            add {
                ValidateEncryptionCompletedEventHandler current = validateEncryptionCompleted;
                ValidateEncryptionCompletedEventHandler previous;
                do {
                    previous = current;
                    ValidateEncryptionCompletedEventHandler combined = (ValidateEncryptionCompletedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref validateEncryptionCompleted, combined, previous);
                } while (current != previous);
            }
            remove {
                ValidateEncryptionCompletedEventHandler current = validateEncryptionCompleted;
                ValidateEncryptionCompletedEventHandler previous;
                do {
                    previous = current;
                    ValidateEncryptionCompletedEventHandler remaining = (ValidateEncryptionCompletedEventHandler)Delegate.Remove(previous, value);
                    // After the loop exits, the field holds a list without value, or the unchanged
                    // list if value was never subscribed.
                    current = Interlocked.CompareExchange(ref validateEncryptionCompleted, remaining, previous);
                } while (current != previous);
            }
        }
    }
}

#pragma warning restore 1591
