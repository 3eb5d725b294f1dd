/*
 * Gives the QlmService SOAP client six public events, one per remote operation group, each backed
 * by its own delegate field that holds the current subscriber list. Every add and remove accessor
 * follows the same lock-free pattern. It reads the field, builds a replacement delegate from that
 * snapshot and the incoming handler, then publishes it with Interlocked.CompareExchange. If
 * another thread changed the field in the meantime, it retries. No accessor takes a lock, and the
 * six fields are updated independently of each other.
 */
using System.Threading;
using System.Web.Services.Protocols;

namespace QlmLicenseLib.QlmAspService
{
	public partial class QlmService : SoapHttpClientProtocol
	{
		/// <summary>
		/// Subscribers are kept in the getOrganizationsCompleted field. Both accessors below
		/// rewrite that field only through the compare-and-swap loop, so concurrent subscriptions
		/// from different threads cannot overwrite each other's result.
		/// </summary>
		public event GetOrganizationsCompletedEventHandler GetOrganizationsCompleted
		{
			add
			{
				// Takes the first snapshot outside the loop. Each failed attempt then reuses the
				// value CompareExchange handed back instead of reading the field again.
				GetOrganizationsCompletedEventHandler getOrganizationsCompletedEventHandler2 = getOrganizationsCompleted;
				GetOrganizationsCompletedEventHandler getOrganizationsCompletedEventHandler3;
				do
				{
					// Records which list this attempt is based on. The swap may only succeed if
					// the field still holds exactly this reference.
					getOrganizationsCompletedEventHandler3 = getOrganizationsCompletedEventHandler2;
					// Builds a new delegate from the snapshot and the added handler. The snapshot
					// object itself is never modified, so readers holding the old list keep a
					// consistent view.
					GetOrganizationsCompletedEventHandler getOrganizationsCompletedEventHandler = (GetOrganizationsCompletedEventHandler)(object)DelegateCombiner.Combine(getOrganizationsCompletedEventHandler3, value);
					// Stores the new delegate only if the field still equals the snapshot, and
					// always returns the value that was actually found there. Example: threads A
					// and B both read null. A's swap succeeds and the field becomes A's handler.
					// B's swap returns A's handler, which differs from B's null snapshot, so B
					// loops and retries by combining onto A's handler. The while test casts to
					// object so it compares references, matching what CompareExchange checked,
					// rather than using delegate value equality.
					getOrganizationsCompletedEventHandler2 = Interlocked.CompareExchange<GetOrganizationsCompletedEventHandler>(ref getOrganizationsCompleted, getOrganizationsCompletedEventHandler, getOrganizationsCompletedEventHandler3);
				}
				while ((object)getOrganizationsCompletedEventHandler2 != (object)getOrganizationsCompletedEventHandler3);
			}
			// Removal mirrors the add loop. The only difference is that the replacement is
			// computed by DelegateRemover.Remove from the current snapshot.
			remove
			{
				GetOrganizationsCompletedEventHandler getOrganizationsCompletedEventHandler2 = getOrganizationsCompleted;
				GetOrganizationsCompletedEventHandler getOrganizationsCompletedEventHandler3;
				do
				{
					getOrganizationsCompletedEventHandler3 = getOrganizationsCompletedEventHandler2;
					// Derives the shrunken list from the snapshot only. If a concurrent add lands
					// first, the swap fails and removal is recomputed against the list that now
					// includes that add.
					GetOrganizationsCompletedEventHandler getOrganizationsCompletedEventHandler = (GetOrganizationsCompletedEventHandler)(object)DelegateRemover.Remove(getOrganizationsCompletedEventHandler3, value);
					getOrganizationsCompletedEventHandler2 = Interlocked.CompareExchange<GetOrganizationsCompletedEventHandler>(ref getOrganizationsCompleted, getOrganizationsCompletedEventHandler, getOrganizationsCompletedEventHandler3);
				}
				while ((object)getOrganizationsCompletedEventHandler2 != (object)getOrganizationsCompletedEventHandler3);
			}
		}
		/// <summary>
		/// Same lock-free subscription scheme, applied to the
		/// updateCustomersOrganizationByDomainCompleted field.
		/// </summary>
		public event UpdateCustomersOrganizationByDomainCompletedEventHandler UpdateCustomersOrganizationByDomainCompleted
		{
			add
			{
				// Initial read of the field. Later attempts start from whatever CompareExchange
				// reported.
				UpdateCustomersOrganizationByDomainCompletedEventHandler updateCustomersOrganizationByDomainCompletedEventHandler2 = updateCustomersOrganizationByDomainCompleted;
				UpdateCustomersOrganizationByDomainCompletedEventHandler updateCustomersOrganizationByDomainCompletedEventHandler3;
				do
				{
					updateCustomersOrganizationByDomainCompletedEventHandler3 = updateCustomersOrganizationByDomainCompletedEventHandler2;
					// The combined list is a fresh delegate, so a thread currently iterating the
					// old snapshot is unaffected by this subscription.
					UpdateCustomersOrganizationByDomainCompletedEventHandler updateCustomersOrganizationByDomainCompletedEventHandler = (UpdateCustomersOrganizationByDomainCompletedEventHandler)(object)DelegateCombiner.Combine(updateCustomersOrganizationByDomainCompletedEventHandler3, value);
					// A mismatch between the returned value and the snapshot means another
					// subscriber changed this field first. The loop then repeats with that newer
					// list.
					updateCustomersOrganizationByDomainCompletedEventHandler2 = Interlocked.CompareExchange<UpdateCustomersOrganizationByDomainCompletedEventHandler>(ref updateCustomersOrganizationByDomainCompleted, updateCustomersOrganizationByDomainCompletedEventHandler, updateCustomersOrganizationByDomainCompletedEventHandler3);
				}
				while ((object)updateCustomersOrganizationByDomainCompletedEventHandler2 != (object)updateCustomersOrganizationByDomainCompletedEventHandler3);
			}
			// Unsubscribe loop for the same field, with the same retry rule as the add accessor.
			remove
			{
				UpdateCustomersOrganizationByDomainCompletedEventHandler updateCustomersOrganizationByDomainCompletedEventHandler2 = updateCustomersOrganizationByDomainCompleted;
				UpdateCustomersOrganizationByDomainCompletedEventHandler updateCustomersOrganizationByDomainCompletedEventHandler3;
				do
				{
					updateCustomersOrganizationByDomainCompletedEventHandler3 = updateCustomersOrganizationByDomainCompletedEventHandler2;
					// Result is published only if no other thread replaced the field since the
					// snapshot was taken.
					UpdateCustomersOrganizationByDomainCompletedEventHandler updateCustomersOrganizationByDomainCompletedEventHandler = (UpdateCustomersOrganizationByDomainCompletedEventHandler)(object)DelegateRemover.Remove(updateCustomersOrganizationByDomainCompletedEventHandler3, value);
					updateCustomersOrganizationByDomainCompletedEventHandler2 = Interlocked.CompareExchange<UpdateCustomersOrganizationByDomainCompletedEventHandler>(ref updateCustomersOrganizationByDomainCompleted, updateCustomersOrganizationByDomainCompletedEventHandler, updateCustomersOrganizationByDomainCompletedEventHandler3);
				}
				while ((object)updateCustomersOrganizationByDomainCompletedEventHandler2 != (object)updateCustomersOrganizationByDomainCompletedEventHandler3);
			}
		}
		/// <summary>
		/// Subscriber list for this event lives in updateCustomerOrganizationCompleted. Contention
		/// on any of the other five events never forces a retry here, because each loop watches
		/// only its own field.
		/// </summary>
		public event UpdateCustomerOrganizationCompletedEventHandler UpdateCustomerOrganizationCompleted
		{
			add
			{
				// Snapshot of the current list before the first attempt.
				UpdateCustomerOrganizationCompletedEventHandler updateCustomerOrganizationCompletedEventHandler2 = updateCustomerOrganizationCompleted;
				UpdateCustomerOrganizationCompletedEventHandler updateCustomerOrganizationCompletedEventHandler3;
				do
				{
					updateCustomerOrganizationCompletedEventHandler3 = updateCustomerOrganizationCompletedEventHandler2;
					UpdateCustomerOrganizationCompletedEventHandler updateCustomerOrganizationCompletedEventHandler = (UpdateCustomerOrganizationCompletedEventHandler)(object)DelegateCombiner.Combine(updateCustomerOrganizationCompletedEventHandler3, value);
					// Compare-and-swap publishing the combined list. The retry condition is
					// reference inequality between the found value and the snapshot.
					updateCustomerOrganizationCompletedEventHandler2 = Interlocked.CompareExchange<UpdateCustomerOrganizationCompletedEventHandler>(ref updateCustomerOrganizationCompleted, updateCustomerOrganizationCompletedEventHandler, updateCustomerOrganizationCompletedEventHandler3);
				}
				while ((object)updateCustomerOrganizationCompletedEventHandler2 != (object)updateCustomerOrganizationCompletedEventHandler3);
			}
			// Removal counterpart. It loops until the list derived from the latest snapshot is
			// stored.
			remove
			{
				UpdateCustomerOrganizationCompletedEventHandler updateCustomerOrganizationCompletedEventHandler2 = updateCustomerOrganizationCompleted;
				UpdateCustomerOrganizationCompletedEventHandler updateCustomerOrganizationCompletedEventHandler3;
				do
				{
					updateCustomerOrganizationCompletedEventHandler3 = updateCustomerOrganizationCompletedEventHandler2;
					// Computes the list without the given handler from the snapshot, not from the
					// live field. The swap just after it detects any change in between.
					UpdateCustomerOrganizationCompletedEventHandler updateCustomerOrganizationCompletedEventHandler = (UpdateCustomerOrganizationCompletedEventHandler)(object)DelegateRemover.Remove(updateCustomerOrganizationCompletedEventHandler3, value);
					updateCustomerOrganizationCompletedEventHandler2 = Interlocked.CompareExchange<UpdateCustomerOrganizationCompletedEventHandler>(ref updateCustomerOrganizationCompleted, updateCustomerOrganizationCompletedEventHandler, updateCustomerOrganizationCompletedEventHandler3);
				}
				while ((object)updateCustomerOrganizationCompletedEventHandler2 != (object)updateCustomerOrganizationCompletedEventHandler3);
			}
		}
		/// <summary>
		/// Event backed by updateOrganizationContactsCompleted, using the identical add and remove
		/// loops.
		/// </summary>
		public event UpdateOrganizationContactsCompletedEventHandler UpdateOrganizationContactsCompleted
		{
			add
			{
				UpdateOrganizationContactsCompletedEventHandler updateOrganizationContactsCompletedEventHandler2 = updateOrganizationContactsCompleted;
				UpdateOrganizationContactsCompletedEventHandler updateOrganizationContactsCompletedEventHandler3;
				do
				{
					updateOrganizationContactsCompletedEventHandler3 = updateOrganizationContactsCompletedEventHandler2;
					// Combining produces a new delegate each attempt, so a failed attempt simply
					// discards its result.
					UpdateOrganizationContactsCompletedEventHandler updateOrganizationContactsCompletedEventHandler = (UpdateOrganizationContactsCompletedEventHandler)(object)DelegateCombiner.Combine(updateOrganizationContactsCompletedEventHandler3, value);
					updateOrganizationContactsCompletedEventHandler2 = Interlocked.CompareExchange<UpdateOrganizationContactsCompletedEventHandler>(ref updateOrganizationContactsCompleted, updateOrganizationContactsCompletedEventHandler, updateOrganizationContactsCompletedEventHandler3);
				}
				while ((object)updateOrganizationContactsCompletedEventHandler2 != (object)updateOrganizationContactsCompletedEventHandler3);
			}
			// Unsubscribe accessor. A concurrent add or remove on this event causes at most
			// another pass, never a lost update.
			remove
			{
				UpdateOrganizationContactsCompletedEventHandler updateOrganizationContactsCompletedEventHandler2 = updateOrganizationContactsCompleted;
				UpdateOrganizationContactsCompletedEventHandler updateOrganizationContactsCompletedEventHandler3;
				do
				{
					updateOrganizationContactsCompletedEventHandler3 = updateOrganizationContactsCompletedEventHandler2;
					// Removal is recomputed from the snapshot on every pass so the stored list
					// reflects all earlier winning updates.
					UpdateOrganizationContactsCompletedEventHandler updateOrganizationContactsCompletedEventHandler = (UpdateOrganizationContactsCompletedEventHandler)(object)DelegateRemover.Remove(updateOrganizationContactsCompletedEventHandler3, value);
					updateOrganizationContactsCompletedEventHandler2 = Interlocked.CompareExchange<UpdateOrganizationContactsCompletedEventHandler>(ref updateOrganizationContactsCompleted, updateOrganizationContactsCompletedEventHandler, updateOrganizationContactsCompletedEventHandler3);
				}
				while ((object)updateOrganizationContactsCompletedEventHandler2 != (object)updateOrganizationContactsCompletedEventHandler3);
			}
		}
		/// <summary>
		/// Event backed by downloadUserAccountsCompleted, with the same lock-free subscription
		/// handling as the others.
		/// </summary>
		public event DownloadUserAccountsCompletedEventHandler DownloadUserAccountsCompleted
		{
			add
			{
				DownloadUserAccountsCompletedEventHandler downloadUserAccountsCompletedEventHandler2 = downloadUserAccountsCompleted;
				DownloadUserAccountsCompletedEventHandler downloadUserAccountsCompletedEventHandler3;
				do
				{
					downloadUserAccountsCompletedEventHandler3 = downloadUserAccountsCompletedEventHandler2;
					// New list built from snapshot plus handler. It is published only if the field
					// is still unchanged.
					DownloadUserAccountsCompletedEventHandler downloadUserAccountsCompletedEventHandler = (DownloadUserAccountsCompletedEventHandler)(object)DelegateCombiner.Combine(downloadUserAccountsCompletedEventHandler3, value);
					downloadUserAccountsCompletedEventHandler2 = Interlocked.CompareExchange<DownloadUserAccountsCompletedEventHandler>(ref downloadUserAccountsCompleted, downloadUserAccountsCompletedEventHandler, downloadUserAccountsCompletedEventHandler3);
				}
				while ((object)downloadUserAccountsCompletedEventHandler2 != (object)downloadUserAccountsCompletedEventHandler3);
			}
			// Remove loop for downloadUserAccountsCompleted. It ends once CompareExchange confirms
			// the snapshot was still current.
			remove
			{
				DownloadUserAccountsCompletedEventHandler downloadUserAccountsCompletedEventHandler2 = downloadUserAccountsCompleted;
				DownloadUserAccountsCompletedEventHandler downloadUserAccountsCompletedEventHandler3;
				do
				{
					downloadUserAccountsCompletedEventHandler3 = downloadUserAccountsCompletedEventHandler2;
					// Derives the reduced list from the snapshot. A failed swap throws this result
					// away and retries.
					DownloadUserAccountsCompletedEventHandler downloadUserAccountsCompletedEventHandler = (DownloadUserAccountsCompletedEventHandler)(object)DelegateRemover.Remove(downloadUserAccountsCompletedEventHandler3, value);
					downloadUserAccountsCompletedEventHandler2 = Interlocked.CompareExchange<DownloadUserAccountsCompletedEventHandler>(ref downloadUserAccountsCompleted, downloadUserAccountsCompletedEventHandler, downloadUserAccountsCompletedEventHandler3);
				}
				while ((object)downloadUserAccountsCompletedEventHandler2 != (object)downloadUserAccountsCompletedEventHandler3);
			}
		}
		/// <summary>
		/// Last of the six events. Its subscriber list is kept in downloadQueriesCompleted.
		/// </summary>
		public event DownloadQueriesCompletedEventHandler DownloadQueriesCompleted
		{
			add
			{
				DownloadQueriesCompletedEventHandler downloadQueriesCompletedEventHandler2 = downloadQueriesCompleted;
				DownloadQueriesCompletedEventHandler downloadQueriesCompletedEventHandler3;
				do
				{
					downloadQueriesCompletedEventHandler3 = downloadQueriesCompletedEventHandler2;
					// Builds the candidate list for this attempt from the snapshot taken just
					// above.
					DownloadQueriesCompletedEventHandler downloadQueriesCompletedEventHandler = (DownloadQueriesCompletedEventHandler)(object)DelegateCombiner.Combine(downloadQueriesCompletedEventHandler3, value);
					downloadQueriesCompletedEventHandler2 = Interlocked.CompareExchange<DownloadQueriesCompletedEventHandler>(ref downloadQueriesCompleted, downloadQueriesCompletedEventHandler, downloadQueriesCompletedEventHandler3);
				}
				while ((object)downloadQueriesCompletedEventHandler2 != (object)downloadQueriesCompletedEventHandler3);
			}
			// Removal counterpart for downloadQueriesCompleted, following the same retry rule.
			remove
			{
				DownloadQueriesCompletedEventHandler downloadQueriesCompletedEventHandler2 = downloadQueriesCompleted;
				DownloadQueriesCompletedEventHandler downloadQueriesCompletedEventHandler3;
				do
				{
					downloadQueriesCompletedEventHandler3 = downloadQueriesCompletedEventHandler2;
					// The candidate list without the handler is stored only if the field still
					// matches the snapshot. Otherwise the loop repeats with the value
					// CompareExchange returned.
					DownloadQueriesCompletedEventHandler downloadQueriesCompletedEventHandler = (DownloadQueriesCompletedEventHandler)(object)DelegateRemover.Remove(downloadQueriesCompletedEventHandler3, value);
					downloadQueriesCompletedEventHandler2 = Interlocked.CompareExchange<DownloadQueriesCompletedEventHandler>(ref downloadQueriesCompleted, downloadQueriesCompletedEventHandler, downloadQueriesCompletedEventHandler3);
				}
				while ((object)downloadQueriesCompletedEventHandler2 != (object)downloadQueriesCompletedEventHandler3);
			}
		}
	}
}
