/*
 * Keeps the handler lists for six completion events of a SOAP HTTP client proxy and gives each
 * event hand-written add and remove accessors. Every accessor changes its private delegate field
 * with the same lock-free loop. It takes a snapshot, builds a new delegate with Delegate.Combine
 * or Delegate.Remove, and stores it with Interlocked.CompareExchange only if the field still holds
 * the snapshot, retrying otherwise. Because delegates are immutable, a reader of a field sees a
 * whole list, and threads subscribing at once do not lose each other's handlers. Each field is
 * null until its first handler is added.
 */
namespace QlmLicenseLib.QlmAspService
{
	using System.CodeDom.Compiler;
	using System.Web.Services;
	using System.Web.Services.Protocols;

	public partial class QlmService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Backing field of ValidateLicenseHttpCompleted. It is written only through the
        /// CompareExchange loops below, and null means no subscribers.
        /// </summary>
        private ValidateLicenseHttpCompletedEventHandler validateLicenseHttpCompleted;

        /// <summary>
        /// Backing field of ValidateLicenseCompleted, kept under the same rule as the field above.
        /// </summary>
        private ValidateLicenseCompletedEventHandler validateLicenseCompleted;

        /// <summary>
        /// Backing field of GetLicenseFileHttpCompleted, updated only by its own accessors.
        /// </summary>
        private GetLicenseFileHttpCompletedEventHandler getLicenseFileHttpCompleted;

        /// <summary>
        /// Backing field of ActivateKeyCompleted, updated only by its own accessors.
        /// </summary>
        private ActivateKeyCompletedEventHandler activateKeyCompleted;

        private RenewSubscriptionCompletedEventHandler renewSubscriptionCompleted;

        /// <summary>
        /// Backing field of RenewSubscriptionExCompleted, separate from renewSubscriptionCompleted
        /// so handlers of the two renew events never mix.
        /// </summary>
        private RenewSubscriptionExCompletedEventHandler renewSubscriptionExCompleted;

        /// <summary>
        /// The explicit accessors below spell out the atomic update, so adding and removing
        /// handlers from different threads at the same moment keeps the list consistent.
        /// </summary>
        public event ValidateLicenseHttpCompletedEventHandler ValidateLicenseHttpCompleted
        {
            add
            {
                // Snapshot of the current list. After a failed exchange it is refreshed from the
                // value CompareExchange returns, so the field is read directly only once per call.
                ValidateLicenseHttpCompletedEventHandler ValidateLicenseHttpCompletedEventHandler2 = this.validateLicenseHttpCompleted;
                ValidateLicenseHttpCompletedEventHandler ValidateLicenseHttpCompletedEventHandler3;
                // The loop repeats until CompareExchange reports that the field still held the
                // expected delegate, that is, until this thread's new list was stored. For
                // example, threads A and B both read null and A stores its handler first. B's
                // exchange then finds A's handler instead of null, fails and returns it, so B
                // loops and stores A plus B.
                do
                {
                    // Expected value for the exchange; the new list is built from this copy, never
                    // from the live field.
                    ValidateLicenseHttpCompletedEventHandler3 = ValidateLicenseHttpCompletedEventHandler2;

                    // Combine puts value at the end of a new invocation list and leaves the old
                    // one untouched, so handlers run in the order they were added. Adding the same
                    // handler twice lists it twice, and a null value leaves the list as it was.
                    ValidateLicenseHttpCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange<ValidateLicenseHttpCompletedEventHandler>(ref this.validateLicenseHttpCompleted, (ValidateLicenseHttpCompletedEventHandler)System.Delegate.Combine(ValidateLicenseHttpCompletedEventHandler3, value), ValidateLicenseHttpCompletedEventHandler3);

                }
                while (ValidateLicenseHttpCompletedEventHandler2 != ValidateLicenseHttpCompletedEventHandler3);

            }
            // Removal mirrors add, with the same snapshot and retry loop.
            remove
            {
                ValidateLicenseHttpCompletedEventHandler ValidateLicenseHttpCompletedEventHandler2 = this.validateLicenseHttpCompleted;
                ValidateLicenseHttpCompletedEventHandler ValidateLicenseHttpCompletedEventHandler3;
                do
                {
                    ValidateLicenseHttpCompletedEventHandler3 = ValidateLicenseHttpCompletedEventHandler2;

                    // Remove drops the last occurrence of value's invocation list from the
                    // snapshot. If value is not subscribed or is null, the same delegate comes
                    // back and the exchange stores it unchanged. Removing the only handler leaves
                    // the field null.
                    ValidateLicenseHttpCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange<ValidateLicenseHttpCompletedEventHandler>(ref this.validateLicenseHttpCompleted, (ValidateLicenseHttpCompletedEventHandler)System.Delegate.Remove(ValidateLicenseHttpCompletedEventHandler3, value), ValidateLicenseHttpCompletedEventHandler3);

                }
                while (ValidateLicenseHttpCompletedEventHandler2 != ValidateLicenseHttpCompletedEventHandler3);

            }
        }

        /// <summary>
        /// Same lock-free pattern as ValidateLicenseHttpCompleted, applied to the
        /// validateLicenseCompleted field; only the delegate type and the field differ.
        /// </summary>
        public event ValidateLicenseCompletedEventHandler ValidateLicenseCompleted
        {
            add
            {
                ValidateLicenseCompletedEventHandler ValidateLicenseCompletedEventHandler2 = this.validateLicenseCompleted;
                ValidateLicenseCompletedEventHandler ValidateLicenseCompletedEventHandler3;
                do
                {
                    ValidateLicenseCompletedEventHandler3 = ValidateLicenseCompletedEventHandler2;

                    // A new subscriber is appended here, and the surrounding do-while retries if
                    // another thread changed the field after the snapshot.
                    ValidateLicenseCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange<ValidateLicenseCompletedEventHandler>(ref this.validateLicenseCompleted, (ValidateLicenseCompletedEventHandler)System.Delegate.Combine(ValidateLicenseCompletedEventHandler3, value), ValidateLicenseCompletedEventHandler3);

                }
                while (ValidateLicenseCompletedEventHandler2 != ValidateLicenseCompletedEventHandler3);

            }
            // Removing a handler that was added twice takes away one copy; a second removal is
            // needed for the other.
            remove
            {
                ValidateLicenseCompletedEventHandler ValidateLicenseCompletedEventHandler2 = this.validateLicenseCompleted;
                ValidateLicenseCompletedEventHandler ValidateLicenseCompletedEventHandler3;
                do
                {
                    ValidateLicenseCompletedEventHandler3 = ValidateLicenseCompletedEventHandler2;

                    ValidateLicenseCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange<ValidateLicenseCompletedEventHandler>(ref this.validateLicenseCompleted, (ValidateLicenseCompletedEventHandler)System.Delegate.Remove(ValidateLicenseCompletedEventHandler3, value), ValidateLicenseCompletedEventHandler3);

                }
                while (ValidateLicenseCompletedEventHandler2 != ValidateLicenseCompletedEventHandler3);

            }
        }

        /// <summary>
        /// Accessors for GetLicenseFileHttpCompleted, built like those above over
        /// getLicenseFileHttpCompleted.
        /// </summary>
        public event GetLicenseFileHttpCompletedEventHandler GetLicenseFileHttpCompleted
        {
            add
            {
                GetLicenseFileHttpCompletedEventHandler GetLicenseFileHttpCompletedEventHandler2 = this.getLicenseFileHttpCompleted;
                GetLicenseFileHttpCompletedEventHandler GetLicenseFileHttpCompletedEventHandler3;
                do
                {
                    GetLicenseFileHttpCompletedEventHandler3 = GetLicenseFileHttpCompletedEventHandler2;

                    // A failed exchange returns the newer list, which becomes the next snapshot,
                    // so a retry needs no extra read of the field.
                    GetLicenseFileHttpCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange<GetLicenseFileHttpCompletedEventHandler>(ref this.getLicenseFileHttpCompleted, (GetLicenseFileHttpCompletedEventHandler)System.Delegate.Combine(GetLicenseFileHttpCompletedEventHandler3, value), GetLicenseFileHttpCompletedEventHandler3);

                }
                while (GetLicenseFileHttpCompletedEventHandler2 != GetLicenseFileHttpCompletedEventHandler3);

            }
            // Unsubscribing changes only getLicenseFileHttpCompleted; the other five events keep
            // their handlers.
            remove
            {
                GetLicenseFileHttpCompletedEventHandler GetLicenseFileHttpCompletedEventHandler2 = this.getLicenseFileHttpCompleted;
                GetLicenseFileHttpCompletedEventHandler GetLicenseFileHttpCompletedEventHandler3;
                do
                {
                    GetLicenseFileHttpCompletedEventHandler3 = GetLicenseFileHttpCompletedEventHandler2;

                    GetLicenseFileHttpCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange<GetLicenseFileHttpCompletedEventHandler>(ref this.getLicenseFileHttpCompleted, (GetLicenseFileHttpCompletedEventHandler)System.Delegate.Remove(GetLicenseFileHttpCompletedEventHandler3, value), GetLicenseFileHttpCompletedEventHandler3);

                }
                while (GetLicenseFileHttpCompletedEventHandler2 != GetLicenseFileHttpCompletedEventHandler3);

            }
        }

        /// <summary>
        /// Accessors for ActivateKeyCompleted over activateKeyCompleted, with the same snapshot,
        /// build and exchange steps.
        /// </summary>
        public event ActivateKeyCompletedEventHandler ActivateKeyCompleted
        {
            add
            {
                ActivateKeyCompletedEventHandler ActivateKeyCompletedEventHandler2 = this.activateKeyCompleted;
                ActivateKeyCompletedEventHandler ActivateKeyCompletedEventHandler3;
                do
                {
                    ActivateKeyCompletedEventHandler3 = ActivateKeyCompletedEventHandler2;

                    // The cast is needed because Combine returns the base Delegate type. Both
                    // operands here are ActivateKeyCompletedEventHandler, so the result has that
                    // type.
                    ActivateKeyCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange<ActivateKeyCompletedEventHandler>(ref this.activateKeyCompleted, (ActivateKeyCompletedEventHandler)System.Delegate.Combine(ActivateKeyCompletedEventHandler3, value), ActivateKeyCompletedEventHandler3);

                }
                while (ActivateKeyCompletedEventHandler2 != ActivateKeyCompletedEventHandler3);

            }
            remove
            {
                ActivateKeyCompletedEventHandler ActivateKeyCompletedEventHandler2 = this.activateKeyCompleted;
                ActivateKeyCompletedEventHandler ActivateKeyCompletedEventHandler3;
                do
                {
                    ActivateKeyCompletedEventHandler3 = ActivateKeyCompletedEventHandler2;

                    // Remove also returns Delegate, so its result is cast back the same way before
                    // the exchange.
                    ActivateKeyCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange<ActivateKeyCompletedEventHandler>(ref this.activateKeyCompleted, (ActivateKeyCompletedEventHandler)System.Delegate.Remove(ActivateKeyCompletedEventHandler3, value), ActivateKeyCompletedEventHandler3);

                }
                while (ActivateKeyCompletedEventHandler2 != ActivateKeyCompletedEventHandler3);

            }
        }

        /// <summary>
        /// Accessors for RenewSubscriptionCompleted over renewSubscriptionCompleted, following the
        /// same loop.
        /// </summary>
        public event RenewSubscriptionCompletedEventHandler RenewSubscriptionCompleted
        {
            add
            {
                RenewSubscriptionCompletedEventHandler RenewSubscriptionCompletedEventHandler2 = this.renewSubscriptionCompleted;
                RenewSubscriptionCompletedEventHandler RenewSubscriptionCompletedEventHandler3;
                do
                {
                    RenewSubscriptionCompletedEventHandler3 = RenewSubscriptionCompletedEventHandler2;

                    // Stores the extended list only while renewSubscriptionCompleted still equals
                    // the snapshot; otherwise the loop rebuilds from the returned value.
                    RenewSubscriptionCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange<RenewSubscriptionCompletedEventHandler>(ref this.renewSubscriptionCompleted, (RenewSubscriptionCompletedEventHandler)System.Delegate.Combine(RenewSubscriptionCompletedEventHandler3, value), RenewSubscriptionCompletedEventHandler3);

                }
                while (RenewSubscriptionCompletedEventHandler2 != RenewSubscriptionCompletedEventHandler3);

            }
            // Removal keeps the order of the remaining handlers, since Remove only cuts out the
            // matching run.
            remove
            {
                RenewSubscriptionCompletedEventHandler RenewSubscriptionCompletedEventHandler2 = this.renewSubscriptionCompleted;
                RenewSubscriptionCompletedEventHandler RenewSubscriptionCompletedEventHandler3;
                do
                {
                    RenewSubscriptionCompletedEventHandler3 = RenewSubscriptionCompletedEventHandler2;

                    RenewSubscriptionCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange<RenewSubscriptionCompletedEventHandler>(ref this.renewSubscriptionCompleted, (RenewSubscriptionCompletedEventHandler)System.Delegate.Remove(RenewSubscriptionCompletedEventHandler3, value), RenewSubscriptionCompletedEventHandler3);

                }
                while (RenewSubscriptionCompletedEventHandler2 != RenewSubscriptionCompletedEventHandler3);

            }
        }

        /// <summary>
        /// Last of the six events. Its own delegate type and field keep it apart from
        /// RenewSubscriptionCompleted.
        /// </summary>
        public event RenewSubscriptionExCompletedEventHandler RenewSubscriptionExCompleted
        {
            add
            {
                RenewSubscriptionExCompletedEventHandler RenewSubscriptionExCompletedEventHandler2 = this.renewSubscriptionExCompleted;
                RenewSubscriptionExCompletedEventHandler RenewSubscriptionExCompletedEventHandler3;
                do
                {
                    RenewSubscriptionExCompletedEventHandler3 = RenewSubscriptionExCompletedEventHandler2;

                    // Same compare-and-swap step as the other add accessors, targeting
                    // renewSubscriptionExCompleted.
                    RenewSubscriptionExCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange<RenewSubscriptionExCompletedEventHandler>(ref this.renewSubscriptionExCompleted, (RenewSubscriptionExCompletedEventHandler)System.Delegate.Combine(RenewSubscriptionExCompletedEventHandler3, value), RenewSubscriptionExCompletedEventHandler3);

                }
                while (RenewSubscriptionExCompletedEventHandler2 != RenewSubscriptionExCompletedEventHandler3);

            }
            remove
            {
                RenewSubscriptionExCompletedEventHandler RenewSubscriptionExCompletedEventHandler2 = this.renewSubscriptionExCompleted;
                RenewSubscriptionExCompletedEventHandler RenewSubscriptionExCompletedEventHandler3;
                do
                {
                    RenewSubscriptionExCompletedEventHandler3 = RenewSubscriptionExCompletedEventHandler2;

                    // Once the field has already lost the handler, or never had it, this exchange
                    // writes back the same delegate and the loop ends after one pass.
                    RenewSubscriptionExCompletedEventHandler2 = System.Threading.Interlocked.CompareExchange<RenewSubscriptionExCompletedEventHandler>(ref this.renewSubscriptionExCompleted, (RenewSubscriptionExCompletedEventHandler)System.Delegate.Remove(RenewSubscriptionExCompletedEventHandler3, value), RenewSubscriptionExCompletedEventHandler3);

                }
                while (RenewSubscriptionExCompletedEventHandler2 != RenewSubscriptionExCompletedEventHandler3);

            }
        }
    }
}
