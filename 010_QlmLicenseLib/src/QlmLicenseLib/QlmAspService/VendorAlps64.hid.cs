/*
 * Keeps the handler lists for six completion events of a SOAP web-service client class, and lets
 * callers subscribe and unsubscribe from several threads without a lock. Each event has its own
 * private delegate field. Its add and remove accessors build a whole new invocation list with
 * Delegate.Combine or Delegate.Remove, then publish it with Interlocked.CompareExchange. If
 * another thread replaced the field first, the accessor takes the newer list and tries again, so a
 * concurrent change is not overwritten. No two events share a field.
 */
using System;

namespace QlmLicenseLib.QlmAspService {
    
    
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Backing store for GetCompressedDataSetCompleted. It is null while nothing is subscribed,
        /// and otherwise holds an immutable delegate chain that the accessors only ever replace as
        /// a whole.
        /// </summary>
        private GetCompressedDataSetCompletedEventHandler compressedDataSetHandler;
        
        /// <summary>
        /// Backing store for GetCompressedDataSetExCompleted, changed only through that event's
        /// compare-and-swap accessors.
        /// </summary>
        private GetCompressedDataSetExCompletedEventHandler compressedDataSetExHandler;
        
        /// <summary>
        /// Backing store for GetTableDataForBackupCompleted, replaced as a whole by that event's
        /// accessors.
        /// </summary>
        private GetTableDataForBackupCompletedEventHandler getTableDataForBackupCompleted;
        
        /// <summary>
        /// Backing store for GetDataSetFromFeaturesCompleted, replaced as a whole by that event's
        /// accessors.
        /// </summary>
        private GetDataSetFromFeaturesCompletedEventHandler featuresDataSetHandler;
        
        /// <summary>
        /// Backing store for GetDataSetCompleted, replaced as a whole by that event's accessors.
        /// </summary>
        private GetDataSetCompletedEventHandler dataSetHandler;
        
        /// <summary>
        /// Backing store for GetDataSetExCompleted, replaced as a whole by that event's accessors.
        /// </summary>
        private GetDataSetExCompletedEventHandler dataSetExHandler;
        
        /// <remarks/>
        public event GetCompressedDataSetCompletedEventHandler GetCompressedDataSetCompleted {
            // Subscribes without locking. Example: thread A reads chain H1 and builds H1+X while
            // thread B publishes H1+Y. A's CompareExchange finds H1+Y instead of H1 and returns
            // it, so A loops and builds H1+Y+X. Neither subscription is lost.
            add {
                GetCompressedDataSetCompletedEventHandler getCompressedDataSetCompletedEventHandler;
                // Snapshot of the field. It seeds the first attempt, and after a failed swap it
                // holds the chain that the other thread stored.
                GetCompressedDataSetCompletedEventHandler getCompressedDataSetCompletedEventHandler2 = compressedDataSetHandler;
                // The loop ends once CompareExchange returns the snapshot itself. The test is cast
                // to object so it compares references: delegate == compares invocation lists, so
                // an equal but different chain would end the loop even though the swap failed.
                do {
                    getCompressedDataSetCompletedEventHandler = getCompressedDataSetCompletedEventHandler2;
                    // Combine leaves the old chain untouched and returns a new one. Combining onto
                    // a null field gives just the new handler, and combining a null value returns
                    // the current chain. The store happens only if the field still equals the
                    // snapshot.
                    getCompressedDataSetCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref compressedDataSetHandler, (GetCompressedDataSetCompletedEventHandler)Delegate.Combine(getCompressedDataSetCompletedEventHandler, value), getCompressedDataSetCompletedEventHandler);
                }
                while ((object)getCompressedDataSetCompletedEventHandler2 != getCompressedDataSetCompletedEventHandler);
            }
            // Unsubscribing uses the same retry loop, so a removal racing with an add keeps both
            // changes.
            remove {
                GetCompressedDataSetCompletedEventHandler getCompressedDataSetCompletedEventHandler;
                GetCompressedDataSetCompletedEventHandler getCompressedDataSetCompletedEventHandler2 = compressedDataSetHandler;
                do {
                    getCompressedDataSetCompletedEventHandler = getCompressedDataSetCompletedEventHandler2;
                    // Delegate.Remove drops the last occurrence of the handler. If the handler is
                    // not subscribed, the chain comes back unchanged and is stored again. Removing
                    // the only handler leaves the field null.
                    getCompressedDataSetCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref compressedDataSetHandler, (GetCompressedDataSetCompletedEventHandler)Delegate.Remove(getCompressedDataSetCompletedEventHandler, value), getCompressedDataSetCompletedEventHandler);
                }
                while ((object)getCompressedDataSetCompletedEventHandler2 != getCompressedDataSetCompletedEventHandler);
            }
        }
        
        /// <remarks/>
        public event GetCompressedDataSetExCompletedEventHandler GetCompressedDataSetExCompleted {
            // Same pattern on its own field, so subscribers to this event never contend with those
            // of GetCompressedDataSetCompleted.
            add {
                GetCompressedDataSetExCompletedEventHandler getCompressedDataSetExCompletedEventHandler;
                GetCompressedDataSetExCompletedEventHandler getCompressedDataSetExCompletedEventHandler2 = compressedDataSetExHandler;
                do {
                    getCompressedDataSetExCompletedEventHandler = getCompressedDataSetExCompletedEventHandler2;
                    // Appends the handler only if compressedDataSetExHandler still holds the
                    // snapshot; otherwise the loop retries.
                    getCompressedDataSetExCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref compressedDataSetExHandler, (GetCompressedDataSetExCompletedEventHandler)Delegate.Combine(getCompressedDataSetExCompletedEventHandler, value), getCompressedDataSetExCompletedEventHandler);
                }
                while ((object)getCompressedDataSetExCompletedEventHandler2 != getCompressedDataSetExCompletedEventHandler);
            }
            // Removal for GetCompressedDataSetExCompleted, with the same retry rule.
            remove {
                GetCompressedDataSetExCompletedEventHandler getCompressedDataSetExCompletedEventHandler;
                GetCompressedDataSetExCompletedEventHandler getCompressedDataSetExCompletedEventHandler2 = compressedDataSetExHandler;
                do {
                    getCompressedDataSetExCompletedEventHandler = getCompressedDataSetExCompletedEventHandler2;
                    // If the handler is absent, the chain is stored again unchanged; if it was the
                    // only one, the field becomes null.
                    getCompressedDataSetExCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref compressedDataSetExHandler, (GetCompressedDataSetExCompletedEventHandler)Delegate.Remove(getCompressedDataSetExCompletedEventHandler, value), getCompressedDataSetExCompletedEventHandler);
                }
                while ((object)getCompressedDataSetExCompletedEventHandler2 != getCompressedDataSetExCompletedEventHandler);
            }
        }
        
        /// <remarks/>
        public event GetTableDataForBackupCompletedEventHandler GetTableDataForBackupCompleted {
            // Same lock-free subscribe loop, working on getTableDataForBackupCompleted.
            add {
                GetTableDataForBackupCompletedEventHandler getTableDataForBackupCompletedEventHandler;
                GetTableDataForBackupCompletedEventHandler getTableDataForBackupCompletedEventHandler2 = getTableDataForBackupCompleted;
                do {
                    getTableDataForBackupCompletedEventHandler = getTableDataForBackupCompletedEventHandler2;
                    // A failed swap returns the newer chain, which becomes the next attempt's
                    // base.
                    getTableDataForBackupCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref getTableDataForBackupCompleted, (GetTableDataForBackupCompletedEventHandler)Delegate.Combine(getTableDataForBackupCompletedEventHandler, value), getTableDataForBackupCompletedEventHandler);
                }
                while ((object)getTableDataForBackupCompletedEventHandler2 != getTableDataForBackupCompletedEventHandler);
            }
            // Lock-free unsubscribe for GetTableDataForBackupCompleted.
            remove {
                GetTableDataForBackupCompletedEventHandler getTableDataForBackupCompletedEventHandler;
                GetTableDataForBackupCompletedEventHandler getTableDataForBackupCompletedEventHandler2 = getTableDataForBackupCompleted;
                do {
                    getTableDataForBackupCompletedEventHandler = getTableDataForBackupCompletedEventHandler2;
                    // Removes the handler's last occurrence, so a handler added twice stays
                    // subscribed once.
                    getTableDataForBackupCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref getTableDataForBackupCompleted, (GetTableDataForBackupCompletedEventHandler)Delegate.Remove(getTableDataForBackupCompletedEventHandler, value), getTableDataForBackupCompletedEventHandler);
                }
                while ((object)getTableDataForBackupCompletedEventHandler2 != getTableDataForBackupCompletedEventHandler);
            }
        }
        
        /// <remarks/>
        public event GetDataSetFromFeaturesCompletedEventHandler GetDataSetFromFeaturesCompleted {
            // Same pattern on featuresDataSetHandler for GetDataSetFromFeaturesCompleted.
            add {
                GetDataSetFromFeaturesCompletedEventHandler getDataSetFromFeaturesCompletedEventHandler;
                GetDataSetFromFeaturesCompletedEventHandler getDataSetFromFeaturesCompletedEventHandler2 = featuresDataSetHandler;
                do {
                    getDataSetFromFeaturesCompletedEventHandler = getDataSetFromFeaturesCompletedEventHandler2;
                    // The new chain is published only if no other thread replaced the field since
                    // the snapshot.
                    getDataSetFromFeaturesCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref featuresDataSetHandler, (GetDataSetFromFeaturesCompletedEventHandler)Delegate.Combine(getDataSetFromFeaturesCompletedEventHandler, value), getDataSetFromFeaturesCompletedEventHandler);
                }
                while ((object)getDataSetFromFeaturesCompletedEventHandler2 != getDataSetFromFeaturesCompletedEventHandler);
            }
            // Unsubscribe loop for GetDataSetFromFeaturesCompleted.
            remove {
                GetDataSetFromFeaturesCompletedEventHandler getDataSetFromFeaturesCompletedEventHandler;
                GetDataSetFromFeaturesCompletedEventHandler getDataSetFromFeaturesCompletedEventHandler2 = featuresDataSetHandler;
                do {
                    getDataSetFromFeaturesCompletedEventHandler = getDataSetFromFeaturesCompletedEventHandler2;
                    // Removing a handler that was never added still completes: the unchanged chain
                    // swaps in and the loop exits.
                    getDataSetFromFeaturesCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref featuresDataSetHandler, (GetDataSetFromFeaturesCompletedEventHandler)Delegate.Remove(getDataSetFromFeaturesCompletedEventHandler, value), getDataSetFromFeaturesCompletedEventHandler);
                }
                while ((object)getDataSetFromFeaturesCompletedEventHandler2 != getDataSetFromFeaturesCompletedEventHandler);
            }
        }
        
        /// <remarks/>
        public event GetDataSetCompletedEventHandler GetDataSetCompleted {
            // Same pattern on dataSetHandler for GetDataSetCompleted.
            add {
                GetDataSetCompletedEventHandler getDataSetCompletedEventHandler;
                GetDataSetCompletedEventHandler getDataSetCompletedEventHandler2 = dataSetHandler;
                do {
                    getDataSetCompletedEventHandler = getDataSetCompletedEventHandler2;
                    // Combine onto a null field makes the handler the whole chain.
                    getDataSetCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref dataSetHandler, (GetDataSetCompletedEventHandler)Delegate.Combine(getDataSetCompletedEventHandler, value), getDataSetCompletedEventHandler);
                }
                while ((object)getDataSetCompletedEventHandler2 != getDataSetCompletedEventHandler);
            }
            // Unsubscribe loop for GetDataSetCompleted.
            remove {
                GetDataSetCompletedEventHandler getDataSetCompletedEventHandler;
                GetDataSetCompletedEventHandler getDataSetCompletedEventHandler2 = dataSetHandler;
                do {
                    getDataSetCompletedEventHandler = getDataSetCompletedEventHandler2;
                    // Delegate.Remove returns null when the last handler goes, restoring the
                    // field's unsubscribed state.
                    getDataSetCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref dataSetHandler, (GetDataSetCompletedEventHandler)Delegate.Remove(getDataSetCompletedEventHandler, value), getDataSetCompletedEventHandler);
                }
                while ((object)getDataSetCompletedEventHandler2 != getDataSetCompletedEventHandler);
            }
        }
        
        /// <remarks/>
        public event GetDataSetExCompletedEventHandler GetDataSetExCompleted {
            // Same pattern on dataSetExHandler for GetDataSetExCompleted.
            add {
                GetDataSetExCompletedEventHandler getDataSetExCompletedEventHandler;
                GetDataSetExCompletedEventHandler getDataSetExCompletedEventHandler2 = dataSetExHandler;
                do {
                    getDataSetExCompletedEventHandler = getDataSetExCompletedEventHandler2;
                    // Retries until the swap sees the snapshot it was built from.
                    getDataSetExCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref dataSetExHandler, (GetDataSetExCompletedEventHandler)Delegate.Combine(getDataSetExCompletedEventHandler, value), getDataSetExCompletedEventHandler);
                }
                while ((object)getDataSetExCompletedEventHandler2 != getDataSetExCompletedEventHandler);
            }
            // Unsubscribe loop for GetDataSetExCompleted, the last of the six accessor pairs.
            remove {
                GetDataSetExCompletedEventHandler getDataSetExCompletedEventHandler;
                GetDataSetExCompletedEventHandler getDataSetExCompletedEventHandler2 = dataSetExHandler;
                do {
                    getDataSetExCompletedEventHandler = getDataSetExCompletedEventHandler2;
                    // Stores the reduced chain only if dataSetExHandler is unchanged; otherwise it
                    // repeats with the value returned.
                    getDataSetExCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange(ref dataSetExHandler, (GetDataSetExCompletedEventHandler)Delegate.Remove(getDataSetExCompletedEventHandler, value), getDataSetExCompletedEventHandler);
                }
                while ((object)getDataSetExCompletedEventHandler2 != getDataSetExCompletedEventHandler);
            }
        }
    }
}
