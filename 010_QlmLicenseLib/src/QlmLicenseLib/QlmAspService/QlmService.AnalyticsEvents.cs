/*
 * Keeps the subscriber lists for six completion events of the QlmService SOAP client proxy, one
 * private delegate field per event. Only that event's add and remove accessors write each field.
 * Each accessor reads the field, builds a new delegate from that snapshot and the incoming
 * handler, then publishes it with Interlocked.CompareExchange, retrying if another thread changed
 * the field in between. Concurrent subscribers therefore take no lock and never overwrite each
 * other's changes.
 */
namespace QlmLicenseLib.QlmAspService {
    using System.Threading;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Backing field for AnalyticsGetAllInstallsCompleted. It is replaced only by whole
        /// delegates published through the compare-and-swap loops below, so a reader copying it
        /// into a local always gets one consistent list.
        /// </summary>
        private AnalyticsGetAllInstallsCompletedEventHandler analyticsGetAllInstallsCompleted;
        
        /// <summary>
        /// Backing field for AnalyticsGetInstallsByDayCompleted, written only by that event's
        /// accessors.
        /// </summary>
        private AnalyticsGetInstallsByDayCompletedEventHandler analyticsGetInstallsByDayCompleted;
        
        /// <summary>
        /// Backing field for AnalyticsGetUsersPerDayCompleted, written only by that event's
        /// accessors.
        /// </summary>
        private AnalyticsGetUsersPerDayCompletedEventHandler analyticsGetUsersPerDayCompleted;
        
        /// <summary>
        /// Backing field for AnalyticsDeleteInstallCompleted, the single-install delete; its plural
        /// counterpart follows.
        /// </summary>
        private AnalyticsDeleteInstallCompletedEventHandler analyticsDeleteInstallCompleted;
        
        /// <summary>
        /// Backing field for AnalyticsDeleteInstallsCompleted, kept apart from the single-install
        /// field above.
        /// </summary>
        private AnalyticsDeleteInstallsCompletedEventHandler analyticsDeleteInstallsCompleted;
        
        /// <summary>
        /// Backing field for RemoteLogEventCompleted, updated by the same retry pattern as the
        /// analytics fields.
        /// </summary>
        private RemoteLogEventCompletedEventHandler remoteLogEventCompleted;
        
        /// <summary>
        /// The add and remove accessors here show the pattern that every event below repeats with
        /// only the field and handler type changed.
        /// </summary>
        public event AnalyticsGetAllInstallsCompletedEventHandler AnalyticsGetAllInstallsCompleted {
            add {
                // The field is read once, before the loop; each later pass reuses what
                // CompareExchange returned, so no second read is needed.
                AnalyticsGetAllInstallsCompletedEventHandler current = analyticsGetAllInstallsCompleted;
                AnalyticsGetAllInstallsCompletedEventHandler previous;
                do {
                    previous = current;
                    // The combined delegate is built from the snapshot, not from the live field,
                    // so it is only correct if the field still holds previous when it is
                    // published.
                    AnalyticsGetAllInstallsCompletedEventHandler combined = (AnalyticsGetAllInstallsCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    // Writes combined only if the field still equals previous, and returns
                    // whatever it found. Example: threads A and B both read D0; A stores D0+a; B's
                    // exchange finds D0+a, fails, loops, and publishes D0+a+b.
                    current = Interlocked.CompareExchange(ref analyticsGetAllInstallsCompleted, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            // Mirrors add: the handler's removal is computed against a snapshot and published only
            // if nothing changed meanwhile.
            remove {
                AnalyticsGetAllInstallsCompletedEventHandler current = analyticsGetAllInstallsCompleted;
                AnalyticsGetAllInstallsCompletedEventHandler previous;
                do {
                    previous = current;
                    // Like combined, remaining is derived from the snapshot, so a handler another
                    // thread added meanwhile is not lost by this write.
                    AnalyticsGetAllInstallsCompletedEventHandler remaining = (AnalyticsGetAllInstallsCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    // If the exchange fails, current holds the newer delegate and the next pass
                    // redoes the removal against it.
                    current = Interlocked.CompareExchange(ref analyticsGetAllInstallsCompleted, remaining, previous);
                }
                while ((object)current != (object)previous);
            }
        }
        
        /// <summary>
        /// Same lock-free subscribe and unsubscribe as above, applied to
        /// analyticsGetInstallsByDayCompleted.
        /// </summary>
        public event AnalyticsGetInstallsByDayCompletedEventHandler AnalyticsGetInstallsByDayCompleted {
            add {
                AnalyticsGetInstallsByDayCompletedEventHandler current = analyticsGetInstallsByDayCompleted;
                AnalyticsGetInstallsByDayCompletedEventHandler previous;
                do {
                    previous = current;
                    AnalyticsGetInstallsByDayCompletedEventHandler combined = (AnalyticsGetInstallsByDayCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref analyticsGetInstallsByDayCompleted, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove {
                AnalyticsGetInstallsByDayCompletedEventHandler current = analyticsGetInstallsByDayCompleted;
                AnalyticsGetInstallsByDayCompletedEventHandler previous;
                do {
                    previous = current;
                    AnalyticsGetInstallsByDayCompletedEventHandler remaining = (AnalyticsGetInstallsByDayCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    // The loop test casts both sides to object so it compares references, matching
                    // CompareExchange. The delegate == operator compares invocation lists instead,
                    // and could end the loop after a failed exchange when an equal but distinct
                    // delegate was stored.
                    current = Interlocked.CompareExchange(ref analyticsGetInstallsByDayCompleted, remaining, previous);
                }
                while ((object)current != (object)previous);
            }
        }
        
        /// <summary>
        /// Same retry pattern, applied to analyticsGetUsersPerDayCompleted.
        /// </summary>
        public event AnalyticsGetUsersPerDayCompletedEventHandler AnalyticsGetUsersPerDayCompleted {
            add {
                AnalyticsGetUsersPerDayCompletedEventHandler current = analyticsGetUsersPerDayCompleted;
                AnalyticsGetUsersPerDayCompletedEventHandler previous;
                do {
                    previous = current;
                    AnalyticsGetUsersPerDayCompletedEventHandler combined = (AnalyticsGetUsersPerDayCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    // The exchange succeeds only when no other add or remove on this event ran
                    // between the read and this call.
                    current = Interlocked.CompareExchange(ref analyticsGetUsersPerDayCompleted, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove {
                AnalyticsGetUsersPerDayCompletedEventHandler current = analyticsGetUsersPerDayCompleted;
                AnalyticsGetUsersPerDayCompletedEventHandler previous;
                do {
                    previous = current;
                    AnalyticsGetUsersPerDayCompletedEventHandler remaining = (AnalyticsGetUsersPerDayCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref analyticsGetUsersPerDayCompleted, remaining, previous);
                }
                while ((object)current != (object)previous);
            }
        }
        
        /// <summary>
        /// Same retry pattern, applied to analyticsDeleteInstallCompleted.
        /// </summary>
        public event AnalyticsDeleteInstallCompletedEventHandler AnalyticsDeleteInstallCompleted {
            add {
                AnalyticsDeleteInstallCompletedEventHandler current = analyticsDeleteInstallCompleted;
                AnalyticsDeleteInstallCompletedEventHandler previous;
                do {
                    previous = current;
                    AnalyticsDeleteInstallCompletedEventHandler combined = (AnalyticsDeleteInstallCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref analyticsDeleteInstallCompleted, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove {
                AnalyticsDeleteInstallCompletedEventHandler current = analyticsDeleteInstallCompleted;
                AnalyticsDeleteInstallCompletedEventHandler previous;
                do {
                    previous = current;
                    AnalyticsDeleteInstallCompletedEventHandler remaining = (AnalyticsDeleteInstallCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    // A failed exchange costs only one more pass; the loop ends once a pass sees
                    // no interference.
                    current = Interlocked.CompareExchange(ref analyticsDeleteInstallCompleted, remaining, previous);
                }
                while ((object)current != (object)previous);
            }
        }
        
        /// <summary>
        /// Same retry pattern, applied to analyticsDeleteInstallsCompleted.
        /// </summary>
        public event AnalyticsDeleteInstallsCompletedEventHandler AnalyticsDeleteInstallsCompleted {
            add {
                AnalyticsDeleteInstallsCompletedEventHandler current = analyticsDeleteInstallsCompleted;
                AnalyticsDeleteInstallsCompletedEventHandler previous;
                do {
                    previous = current;
                    AnalyticsDeleteInstallsCompletedEventHandler combined = (AnalyticsDeleteInstallsCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    // The ref argument must name this event's own field; pointing it at a sibling
                    // field would publish handlers under the wrong event.
                    current = Interlocked.CompareExchange(ref analyticsDeleteInstallsCompleted, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove {
                AnalyticsDeleteInstallsCompletedEventHandler current = analyticsDeleteInstallsCompleted;
                AnalyticsDeleteInstallsCompletedEventHandler previous;
                do {
                    previous = current;
                    AnalyticsDeleteInstallsCompletedEventHandler remaining = (AnalyticsDeleteInstallsCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref analyticsDeleteInstallsCompleted, remaining, previous);
                }
                while ((object)current != (object)previous);
            }
        }
        
        /// <summary>
        /// Same retry pattern, applied to remoteLogEventCompleted.
        /// </summary>
        public event RemoteLogEventCompletedEventHandler RemoteLogEventCompleted {
            add {
                RemoteLogEventCompletedEventHandler current = remoteLogEventCompleted;
                RemoteLogEventCompletedEventHandler previous;
                do {
                    previous = current;
                    RemoteLogEventCompletedEventHandler combined = (RemoteLogEventCompletedEventHandler)DelegateCombiner.Combine(previous, value);
                    // Publishes combined only if remoteLogEventCompleted is unchanged since it was
                    // read; otherwise the loop retries with the value returned.
                    current = Interlocked.CompareExchange(ref remoteLogEventCompleted, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove {
                RemoteLogEventCompletedEventHandler current = remoteLogEventCompleted;
                RemoteLogEventCompletedEventHandler previous;
                do {
                    previous = current;
                    // Removal is again computed from the snapshot, so concurrent adds to this
                    // event survive the unsubscribe.
                    RemoteLogEventCompletedEventHandler remaining = (RemoteLogEventCompletedEventHandler)DelegateRemover.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref remoteLogEventCompleted, remaining, previous);
                }
                while ((object)current != (object)previous);
            }
        }
    }
}
