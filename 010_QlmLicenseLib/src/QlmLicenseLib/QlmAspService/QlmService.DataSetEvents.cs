/*
 * Keeps the subscriber lists for six completion events of this SOAP client proxy, one private
 * delegate field per event. Every add and remove accessor updates its field without a lock. It
 * reads the current delegate, builds a new combined or reduced delegate, and publishes it with
 * Interlocked.CompareExchange, retrying whenever another thread changed the field in between.
 * Because delegates are immutable, a reader of any field sees a whole invocation list, never a
 * half-built one.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Each backing field is null until its first subscriber is added and returns to null when
        /// the last one is removed; it is written only through the matching event's CompareExchange
        /// loop below.
        /// </summary>
        private GetDataSetEx2CompletedEventHandler getDataSetEx2Completed;
        private GetProductByVendorProductIDCompletedEventHandler getProductByVendorProductIDCompletedHandler;
        private GetProductInfoCompletedEventHandler getProductInfoCompleted;
        private UpdateDataSetCompletedEventHandler updateDataSetCompleted;
        private UpdateDataSetExCompletedEventHandler updateDataSetExCompleted;
        private GetCustomersEmailsCompletedEventHandler getCustomersEmailsCompleted;
        /// <summary>
        /// Custom accessors replace the default field-like event so that subscribe and unsubscribe
        /// can run concurrently from several threads without taking a lock on this proxy.
        /// </summary>
        public event GetDataSetEx2CompletedEventHandler GetDataSetEx2Completed {
            add {
                // Snapshot the field once; the loop works from this copy and re-reads only through
                // the CompareExchange result.
                GetDataSetEx2CompletedEventHandler handler = this.getDataSetEx2Completed;
                GetDataSetEx2CompletedEventHandler eventHandler;
                do {
                    eventHandler = handler;
                    // Combine builds a new delegate and leaves the snapshot untouched. Combining
                    // with a null snapshot yields value itself, and adding the same handler twice
                    // puts it in the list twice, so it would run twice.
                    GetDataSetEx2CompletedEventHandler handler2 = ((GetDataSetEx2CompletedEventHandler)(System.Delegate.Combine(eventHandler, value)));
                    // The field is replaced only if it still equals the snapshot; the call returns
                    // the field's prior value. Example: thread 1 snapshots null, thread 2 stores B
                    // first, so thread 1's exchange sees B, returns B, and the loop retries with B
                    // as the snapshot, producing B then A.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getDataSetEx2Completed, handler2, eventHandler);
                }
                while ((object)handler != (object)eventHandler);
            }
            // Unsubscribe follows the same optimistic retry loop as add, with Remove in place of
            // Combine.
            remove {
                GetDataSetEx2CompletedEventHandler handler = this.getDataSetEx2Completed;
                GetDataSetEx2CompletedEventHandler eventHandler;
                do {
                    eventHandler = handler;
                    // Remove drops only the last occurrence of value: a list A, B, A minus A
                    // becomes A, B. If value is absent, the same delegate comes back and the
                    // exchange writes back an equal value; removing the only handler yields null.
                    GetDataSetEx2CompletedEventHandler handler2 = ((GetDataSetEx2CompletedEventHandler)(System.Delegate.Remove(eventHandler, value)));
                    // Retrying on a mismatch keeps a concurrent add or remove from being lost when
                    // this thread's reduced list is written over it.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getDataSetEx2Completed, handler2, eventHandler);
                }
                while ((object)handler != (object)eventHandler);
            }
        }
        
        /// <summary>
        /// Uses the same lock-free subscribe and unsubscribe pattern as GetDataSetEx2Completed,
        /// backed by a field whose name ends in Handler, unlike the other five.
        /// </summary>
        public event GetProductByVendorProductIDCompletedEventHandler GetProductByVendorProductIDCompleted {
            add {
                GetProductByVendorProductIDCompletedEventHandler handler = this.getProductByVendorProductIDCompletedHandler;
                GetProductByVendorProductIDCompletedEventHandler eventHandler;
                do {
                    eventHandler = handler;
                    GetProductByVendorProductIDCompletedEventHandler handler2 = ((GetProductByVendorProductIDCompletedEventHandler)(System.Delegate.Combine(eventHandler, value)));
                    // The exchange targets getProductByVendorProductIDCompletedHandler; pointing
                    // it at another event's field would mix the subscriber lists.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getProductByVendorProductIDCompletedHandler, handler2, eventHandler);
                }
                while ((object)handler != (object)eventHandler);
            }
            remove {
                GetProductByVendorProductIDCompletedEventHandler handler = this.getProductByVendorProductIDCompletedHandler;
                GetProductByVendorProductIDCompletedEventHandler eventHandler;
                do {
                    eventHandler = handler;
                    // Retry until no other thread changed the field between the read and the
                    // exchange.
                    GetProductByVendorProductIDCompletedEventHandler handler2 = ((GetProductByVendorProductIDCompletedEventHandler)(System.Delegate.Remove(eventHandler, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getProductByVendorProductIDCompletedHandler, handler2, eventHandler);
                }
                while ((object)handler != (object)eventHandler);
            }
        }
        
        /// <summary>
        /// Same compare-and-swap subscription scheme for GetProductInfoCompleted, stored in
        /// getProductInfoCompleted.
        /// </summary>
        public event GetProductInfoCompletedEventHandler GetProductInfoCompleted {
            add {
                GetProductInfoCompletedEventHandler handler = this.getProductInfoCompleted;
                GetProductInfoCompletedEventHandler eventHandler;
                do {
                    eventHandler = handler;
                    GetProductInfoCompletedEventHandler handler2 = ((GetProductInfoCompletedEventHandler)(System.Delegate.Combine(eventHandler, value)));
                    // A failed exchange leaves the field as the other thread set it and feeds that
                    // value into the next pass.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getProductInfoCompleted, handler2, eventHandler);
                }
                while ((object)handler != (object)eventHandler);
            }
            remove {
                GetProductInfoCompletedEventHandler handler = this.getProductInfoCompleted;
                GetProductInfoCompletedEventHandler eventHandler;
                do {
                    eventHandler = handler;
                    // Removing a handler that was never added leaves this event's list unchanged.
                    GetProductInfoCompletedEventHandler handler2 = ((GetProductInfoCompletedEventHandler)(System.Delegate.Remove(eventHandler, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getProductInfoCompleted, handler2, eventHandler);
                }
                while ((object)handler != (object)eventHandler);
            }
        }
        
        /// <summary>
        /// Same compare-and-swap subscription scheme for UpdateDataSetCompleted, stored in
        /// updateDataSetCompleted.
        /// </summary>
        public event UpdateDataSetCompletedEventHandler UpdateDataSetCompleted {
            add {
                UpdateDataSetCompletedEventHandler handler = this.updateDataSetCompleted;
                UpdateDataSetCompletedEventHandler eventHandler;
                do {
                    eventHandler = handler;
                    UpdateDataSetCompletedEventHandler handler2 = ((UpdateDataSetCompletedEventHandler)(System.Delegate.Combine(eventHandler, value)));
                    // The loop ends once the exchange returns the same reference it was given as
                    // the snapshot.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.updateDataSetCompleted, handler2, eventHandler);
                }
                while ((object)handler != (object)eventHandler);
            }
            remove {
                UpdateDataSetCompletedEventHandler handler = this.updateDataSetCompleted;
                UpdateDataSetCompletedEventHandler eventHandler;
                do {
                    eventHandler = handler;
                    // If the last subscriber is removed, the field becomes null again.
                    UpdateDataSetCompletedEventHandler handler2 = ((UpdateDataSetCompletedEventHandler)(System.Delegate.Remove(eventHandler, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.updateDataSetCompleted, handler2, eventHandler);
                }
                while ((object)handler != (object)eventHandler);
            }
        }
        
        /// <summary>
        /// Same compare-and-swap subscription scheme for UpdateDataSetExCompleted, kept separate
        /// from UpdateDataSetCompleted's list.
        /// </summary>
        public event UpdateDataSetExCompletedEventHandler UpdateDataSetExCompleted {
            add {
                UpdateDataSetExCompletedEventHandler handler = this.updateDataSetExCompleted;
                UpdateDataSetExCompletedEventHandler eventHandler;
                do {
                    eventHandler = handler;
                    UpdateDataSetExCompletedEventHandler handler2 = ((UpdateDataSetExCompletedEventHandler)(System.Delegate.Combine(eventHandler, value)));
                    // The cast is needed because Delegate.Combine returns the base Delegate type.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.updateDataSetExCompleted, handler2, eventHandler);
                }
                while ((object)handler != (object)eventHandler);
            }
            remove {
                UpdateDataSetExCompletedEventHandler handler = this.updateDataSetExCompleted;
                UpdateDataSetExCompletedEventHandler eventHandler;
                do {
                    eventHandler = handler;
                    // Remove also returns the base Delegate type, so the result is cast back
                    // before the exchange.
                    UpdateDataSetExCompletedEventHandler handler2 = ((UpdateDataSetExCompletedEventHandler)(System.Delegate.Remove(eventHandler, value)));
                    handler = System.Threading.Interlocked.CompareExchange(ref this.updateDataSetExCompleted, handler2, eventHandler);
                }
                while ((object)handler != (object)eventHandler);
            }
        }
        
        /// <summary>
        /// Same compare-and-swap subscription scheme for GetCustomersEmailsCompleted, stored in
        /// getCustomersEmailsCompleted.
        /// </summary>
        public event GetCustomersEmailsCompletedEventHandler GetCustomersEmailsCompleted {
            add {
                GetCustomersEmailsCompletedEventHandler handler = this.getCustomersEmailsCompleted;
                GetCustomersEmailsCompletedEventHandler eventHandler;
                do {
                    eventHandler = handler;
                    GetCustomersEmailsCompletedEventHandler handler2 = ((GetCustomersEmailsCompletedEventHandler)(System.Delegate.Combine(eventHandler, value)));
                    // Duplicate subscriptions are kept here as well, so each added copy is invoked
                    // separately.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getCustomersEmailsCompleted, handler2, eventHandler);
                }
                while ((object)handler != (object)eventHandler);
            }
            // Detaching one copy of a handler added twice leaves the other copy subscribed.
            remove {
                GetCustomersEmailsCompletedEventHandler handler = this.getCustomersEmailsCompleted;
                GetCustomersEmailsCompletedEventHandler eventHandler;
                do {
                    eventHandler = handler;
                    GetCustomersEmailsCompletedEventHandler handler2 = ((GetCustomersEmailsCompletedEventHandler)(System.Delegate.Remove(eventHandler, value)));
                    // The reference comparison in the loop condition matters because two distinct
                    // delegates can be equal by value while the field has still changed.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.getCustomersEmailsCompleted, handler2, eventHandler);
                }
                while ((object)handler != (object)eventHandler);
            }
        }
    }
}
