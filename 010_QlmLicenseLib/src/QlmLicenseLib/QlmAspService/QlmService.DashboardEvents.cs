/*
 * Provides thread-safe subscribe and unsubscribe for six completion events of the QlmService SOAP
 * client, and each event keeps its subscribers in its own delegate field. Every accessor follows
 * the same pattern. It reads the field, builds a new combined or reduced delegate from that
 * snapshot, and publishes it with Interlocked.CompareExchange. It retries until no other thread
 * has changed the field in between. No locks are taken, and concurrent add and remove calls from
 * several threads do not overwrite each other's changes.
 */
using System;
using System.Threading;

namespace QlmLicenseLib.QlmAspService
{
    public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        /// <summary>
        /// Subscribers to this event live in dashboardInfoHandler, which holds null whenever the
        /// invocation list is empty and a multicast delegate otherwise.
        /// </summary>
        public event GetDashboardInfoCompletedEventHandler GetDashboardInfoCompleted
        {
            // Delegates are immutable, so adding builds a new instance rather than changing the
            // stored one. If value is null, Delegate.Combine returns the snapshot unchanged, and
            // the loop exits after a single pass.
            add
            {
                // The snapshot is taken once before the loop. Later passes reuse the value that
                // CompareExchange hands back, so the field is not read again on each attempt.
                GetDashboardInfoCompletedEventHandler current = dashboardInfoHandler;
                GetDashboardInfoCompletedEventHandler original;
                do
                {
                    original = current;
                    GetDashboardInfoCompletedEventHandler combined = (GetDashboardInfoCompletedEventHandler)Delegate.Combine(original, value);
                    // CompareExchange writes combined only if the field still matches original,
                    // and it returns whatever the field held. For example, threads A and B both
                    // read null, and B stores its handler first. A then gets B's delegate back,
                    // sees that it differs from null, loops, and combines into an invocation list
                    // of B then A.
                    current = Interlocked.CompareExchange(ref dashboardInfoHandler, combined, original);
                }
                while (current != original);
            }
            // Removal mirrors adding. Delegate.Remove drops the last matching occurrence of value,
            // and it returns the snapshot unchanged when value is null or not subscribed. It
            // returns null when the last handler goes, which leaves the field empty.
            remove
            {
                GetDashboardInfoCompletedEventHandler current = dashboardInfoHandler;
                GetDashboardInfoCompletedEventHandler original;
                do
                {
                    original = current;
                    GetDashboardInfoCompletedEventHandler reduced = (GetDashboardInfoCompletedEventHandler)Delegate.Remove(original, value);
                    // The retry rule is the same as in add. A mismatch means another thread
                    // changed the list, so the removal is recomputed against the newer list
                    // instead of overwriting it.
                    current = Interlocked.CompareExchange(ref dashboardInfoHandler, reduced, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// This is the same lock-free accessor pair as GetDashboardInfoCompleted, storing its
        /// subscribers in dashboardInfoExHandler.
        /// </summary>
        public event GetDashboardInfoExCompletedEventHandler GetDashboardInfoExCompleted
        {
            add
            {
                GetDashboardInfoExCompletedEventHandler current = dashboardInfoExHandler;
                GetDashboardInfoExCompletedEventHandler original;
                do
                {
                    original = current;
                    GetDashboardInfoExCompletedEventHandler combined = (GetDashboardInfoExCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref dashboardInfoExHandler, combined, original);
                }
                while (current != original);
            }
            remove
            {
                GetDashboardInfoExCompletedEventHandler current = dashboardInfoExHandler;
                GetDashboardInfoExCompletedEventHandler original;
                do
                {
                    original = current;
                    GetDashboardInfoExCompletedEventHandler reduced = (GetDashboardInfoExCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref dashboardInfoExHandler, reduced, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// This uses the same accessor pattern, with subscribers held in
        /// dashboardLicenseInfoHandler.
        /// </summary>
        public event GetDashboardLicenseInfoCompletedEventHandler GetDashboardLicenseInfoCompleted
        {
            add
            {
                GetDashboardLicenseInfoCompletedEventHandler current = dashboardLicenseInfoHandler;
                GetDashboardLicenseInfoCompletedEventHandler original;
                do
                {
                    original = current;
                    GetDashboardLicenseInfoCompletedEventHandler combined = (GetDashboardLicenseInfoCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref dashboardLicenseInfoHandler, combined, original);
                }
                while (current != original);
            }
            remove
            {
                GetDashboardLicenseInfoCompletedEventHandler current = dashboardLicenseInfoHandler;
                GetDashboardLicenseInfoCompletedEventHandler original;
                do
                {
                    original = current;
                    GetDashboardLicenseInfoCompletedEventHandler reduced = (GetDashboardLicenseInfoCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref dashboardLicenseInfoHandler, reduced, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// This uses the same accessor pattern, with subscribers held in
        /// dashboardLicenseInfoExHandler.
        /// </summary>
        public event GetDashboardLicenseInfoExCompletedEventHandler GetDashboardLicenseInfoExCompleted
        {
            add
            {
                GetDashboardLicenseInfoExCompletedEventHandler current = dashboardLicenseInfoExHandler;
                GetDashboardLicenseInfoExCompletedEventHandler original;
                do
                {
                    original = current;
                    GetDashboardLicenseInfoExCompletedEventHandler combined = (GetDashboardLicenseInfoExCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref dashboardLicenseInfoExHandler, combined, original);
                }
                while (current != original);
            }
            remove
            {
                GetDashboardLicenseInfoExCompletedEventHandler current = dashboardLicenseInfoExHandler;
                GetDashboardLicenseInfoExCompletedEventHandler original;
                do
                {
                    original = current;
                    GetDashboardLicenseInfoExCompletedEventHandler reduced = (GetDashboardLicenseInfoExCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref dashboardLicenseInfoExHandler, reduced, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// The backing field here, getLicenseInfoSchemaCompleted, is named like the event rather
        /// than with a Handler suffix, but the accessors work the same way.
        /// </summary>
        public event GetLicenseInfoSchemaCompletedEventHandler GetLicenseInfoSchemaCompleted
        {
            add
            {
                GetLicenseInfoSchemaCompletedEventHandler current = getLicenseInfoSchemaCompleted;
                GetLicenseInfoSchemaCompletedEventHandler original;
                do
                {
                    original = current;
                    GetLicenseInfoSchemaCompletedEventHandler combined = (GetLicenseInfoSchemaCompletedEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref getLicenseInfoSchemaCompleted, combined, original);
                }
                while (current != original);
            }
            remove
            {
                GetLicenseInfoSchemaCompletedEventHandler current = getLicenseInfoSchemaCompleted;
                GetLicenseInfoSchemaCompletedEventHandler original;
                do
                {
                    original = current;
                    GetLicenseInfoSchemaCompletedEventHandler reduced = (GetLicenseInfoSchemaCompletedEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref getLicenseInfoSchemaCompleted, reduced, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// This uses the same accessor pattern, with subscribers held in customersSchemaHandler.
        /// </summary>
        public event GetCustomersSchemaCompletedEventHandler GetCustomersSchemaCompleted
        {
            add
            {
                GetCustomersSchemaCompletedEventHandler current = customersSchemaHandler;
                GetCustomersSchemaCompletedEventHandler original;
                do
                {
                    original = current;
                    GetCustomersSchemaCompletedEventHandler combined = (GetCustomersSchemaCompletedEventHandler)Delegate.Combine(original, value);
                    // Adding the same handler twice puts it in the list twice. It is then invoked
                    // twice per raise until it has been removed twice.
                    current = Interlocked.CompareExchange(ref customersSchemaHandler, combined, original);
                }
                while (current != original);
            }
            remove
            {
                GetCustomersSchemaCompletedEventHandler current = customersSchemaHandler;
                GetCustomersSchemaCompletedEventHandler original;
                do
                {
                    original = current;
                    GetCustomersSchemaCompletedEventHandler reduced = (GetCustomersSchemaCompletedEventHandler)Delegate.Remove(original, value);
                    // The loop ends only when this call finds original still stored, so each
                    // remove takes effect exactly once, even under contention.
                    current = Interlocked.CompareExchange(ref customersSchemaHandler, reduced, original);
                }
                while (current != original);
            }
        }
    }
}
