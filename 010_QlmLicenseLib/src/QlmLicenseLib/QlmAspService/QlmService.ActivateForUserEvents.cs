/*
 * Exposes six completion events on the SOAP client. Each event keeps its subscribers as a
 * multicast delegate in its own field, and both accessors update that field without a lock. An
 * accessor reads the current delegate, builds a new combined or reduced one, and publishes it with
 * Interlocked.CompareExchange, retrying if another thread changed the field in the meantime.
 * Delegates are immutable, so a copy of the field is always a complete list. Concurrent subscribes
 * and unsubscribes can run in any order and none overwrites another, because each write is checked
 * against the value it was built from.
 */
using System;
using System.Threading;
using System.Web.Services.Protocols;

namespace QlmLicenseLib.QlmAspService
{
		public partial class QlmService : SoapHttpClientProtocol
		{
				/// <summary>
				/// The accessors below read and write updatePrivacyConsentHandler, whose name
				/// differs from the event's own name.
				/// </summary>
				public event UpdatePrivacyConsentHttpCompletedEventHandler UpdatePrivacyConsentHttpCompleted
			{
						add
				{
						// Snapshot of the current subscriber list. It is null when nobody has
						// subscribed yet.
						UpdatePrivacyConsentHttpCompletedEventHandler updatePrivacyConsentHttpCompletedEventHandler = this.updatePrivacyConsentHandler;
						for (; ; )
						{
								// Holds the exact value the new list is built from, so the
								// exchange can confirm the field still contains it.
								UpdatePrivacyConsentHttpCompletedEventHandler updatePrivacyConsentHttpCompletedEventHandler2 = updatePrivacyConsentHttpCompletedEventHandler;
								// Delegate.Combine appends value to the end of the invocation
								// list, so handlers run in subscription order. Combining onto a
								// null list yields value itself, a null value leaves the list
								// unchanged, and subscribing the same handler twice puts it in the
								// list twice.
								UpdatePrivacyConsentHttpCompletedEventHandler value2 = (UpdatePrivacyConsentHttpCompletedEventHandler)Delegate.Combine(updatePrivacyConsentHttpCompletedEventHandler2, value);
								// Writes value2 only if the field still equals the snapshot, and
								// returns what the field held either way. Example: thread A
								// snapshots list L, then thread B swaps in L+h2. A's exchange
								// fails and returns L+h2, so A combines its handler onto L+h2 and
								// neither handler is lost.
								updatePrivacyConsentHttpCompletedEventHandler = Interlocked.CompareExchange<UpdatePrivacyConsentHttpCompletedEventHandler>(ref this.updatePrivacyConsentHandler, value2, updatePrivacyConsentHttpCompletedEventHandler2);
								// Reference equality with the snapshot means the exchange took
								// effect. Otherwise the returned value becomes the next snapshot
								// and the loop builds again from it.
								if (updatePrivacyConsentHttpCompletedEventHandler == updatePrivacyConsentHttpCompletedEventHandler2)
								{
										break;
								}
						}
				}
						// Mirrors add, swapping Delegate.Combine for Delegate.Remove inside the
						// same compare-and-swap retry loop.
						remove
				{
						UpdatePrivacyConsentHttpCompletedEventHandler updatePrivacyConsentHttpCompletedEventHandler = this.updatePrivacyConsentHandler;
						for (; ; )
						{
								UpdatePrivacyConsentHttpCompletedEventHandler updatePrivacyConsentHttpCompletedEventHandler2 = updatePrivacyConsentHttpCompletedEventHandler;
								// Delegate.Remove takes out the last occurrence of value. If value
								// is not subscribed, the list comes back unchanged; removing the
								// only handler gives null, returning the field to its empty state.
								UpdatePrivacyConsentHttpCompletedEventHandler value2 = (UpdatePrivacyConsentHttpCompletedEventHandler)Delegate.Remove(updatePrivacyConsentHttpCompletedEventHandler2, value);
								updatePrivacyConsentHttpCompletedEventHandler = Interlocked.CompareExchange<UpdatePrivacyConsentHttpCompletedEventHandler>(ref this.updatePrivacyConsentHandler, value2, updatePrivacyConsentHttpCompletedEventHandler2);
								if (updatePrivacyConsentHttpCompletedEventHandler == updatePrivacyConsentHttpCompletedEventHandler2)
								{
										break;
								}
						}
				}
		}

				/// <summary>
				/// Same lock-free scheme, backed by the upgradeLicenseExCompleted field.
				/// </summary>
				public event UpgradeLicenseExCompletedEventHandler UpgradeLicenseExCompleted
			{
						add
				{
						UpgradeLicenseExCompletedEventHandler upgradeLicenseExCompletedEventHandler = this.upgradeLicenseExCompleted;
						// The loop repeats only when another thread wrote the field between this
						// thread's read and its exchange. With no contention it runs once.
						for (; ; )
						{
								UpgradeLicenseExCompletedEventHandler upgradeLicenseExCompletedEventHandler2 = upgradeLicenseExCompletedEventHandler;
								UpgradeLicenseExCompletedEventHandler value2 = (UpgradeLicenseExCompletedEventHandler)Delegate.Combine(upgradeLicenseExCompletedEventHandler2, value);
								upgradeLicenseExCompletedEventHandler = Interlocked.CompareExchange<UpgradeLicenseExCompletedEventHandler>(ref this.upgradeLicenseExCompleted, value2, upgradeLicenseExCompletedEventHandler2);
								if (upgradeLicenseExCompletedEventHandler == upgradeLicenseExCompletedEventHandler2)
								{
										break;
								}
						}
				}
						remove
				{
						UpgradeLicenseExCompletedEventHandler upgradeLicenseExCompletedEventHandler = this.upgradeLicenseExCompleted;
						for (; ; )
						{
								UpgradeLicenseExCompletedEventHandler upgradeLicenseExCompletedEventHandler2 = upgradeLicenseExCompletedEventHandler;
								// A handler that was never added can be removed without error; the
								// exchange simply writes back the same list.
								UpgradeLicenseExCompletedEventHandler value2 = (UpgradeLicenseExCompletedEventHandler)Delegate.Remove(upgradeLicenseExCompletedEventHandler2, value);
								upgradeLicenseExCompletedEventHandler = Interlocked.CompareExchange<UpgradeLicenseExCompletedEventHandler>(ref this.upgradeLicenseExCompleted, value2, upgradeLicenseExCompletedEventHandler2);
								if (upgradeLicenseExCompletedEventHandler == upgradeLicenseExCompletedEventHandler2)
								{
										break;
								}
						}
				}
		}

				/// <summary>
				/// Subscribers for this event live in activateKeyExCompleted, updated through the
				/// same retry loop as the events above.
				/// </summary>
				public event ActivateKeyExCompletedEventHandler ActivateKeyExCompleted
			{
						add
				{
						ActivateKeyExCompletedEventHandler activateKeyExCompletedEventHandler = this.activateKeyExCompleted;
						for (; ; )
						{
								ActivateKeyExCompletedEventHandler activateKeyExCompletedEventHandler2 = activateKeyExCompletedEventHandler;
								ActivateKeyExCompletedEventHandler value2 = (ActivateKeyExCompletedEventHandler)Delegate.Combine(activateKeyExCompletedEventHandler2, value);
								// Only the field is swapped; a list that someone already copied
								// out of the field keeps its old contents, because delegates are
								// never modified in place.
								activateKeyExCompletedEventHandler = Interlocked.CompareExchange<ActivateKeyExCompletedEventHandler>(ref this.activateKeyExCompleted, value2, activateKeyExCompletedEventHandler2);
								if (activateKeyExCompletedEventHandler == activateKeyExCompletedEventHandler2)
								{
										break;
								}
						}
				}
						remove
				{
						ActivateKeyExCompletedEventHandler activateKeyExCompletedEventHandler = this.activateKeyExCompleted;
						for (; ; )
						{
								ActivateKeyExCompletedEventHandler activateKeyExCompletedEventHandler2 = activateKeyExCompletedEventHandler;
								// Example: with list [h1, h2, h1], removing h1 leaves [h1, h2],
								// since the last match is the one taken out.
								ActivateKeyExCompletedEventHandler value2 = (ActivateKeyExCompletedEventHandler)Delegate.Remove(activateKeyExCompletedEventHandler2, value);
								activateKeyExCompletedEventHandler = Interlocked.CompareExchange<ActivateKeyExCompletedEventHandler>(ref this.activateKeyExCompleted, value2, activateKeyExCompletedEventHandler2);
								if (activateKeyExCompletedEventHandler == activateKeyExCompletedEventHandler2)
								{
										break;
								}
						}
				}
		}

				/// <summary>
				/// Backed by activateKeyForUserCompleted; add and remove follow the same
				/// compare-and-swap pattern.
				/// </summary>
				public event ActivateKeyForUserCompletedEventHandler ActivateKeyForUserCompleted
			{
						add
				{
						ActivateKeyForUserCompletedEventHandler activateKeyForUserCompletedEventHandler = this.activateKeyForUserCompleted;
						for (; ; )
						{
								ActivateKeyForUserCompletedEventHandler activateKeyForUserCompletedEventHandler2 = activateKeyForUserCompletedEventHandler;
								ActivateKeyForUserCompletedEventHandler value2 = (ActivateKeyForUserCompletedEventHandler)Delegate.Combine(activateKeyForUserCompletedEventHandler2, value);
								// If the exchange fails, the freshly built value2 is discarded and
								// rebuilt from the newer list on the next pass.
								activateKeyForUserCompletedEventHandler = Interlocked.CompareExchange<ActivateKeyForUserCompletedEventHandler>(ref this.activateKeyForUserCompleted, value2, activateKeyForUserCompletedEventHandler2);
								if (activateKeyForUserCompletedEventHandler == activateKeyForUserCompletedEventHandler2)
								{
										break;
								}
						}
				}
						remove
				{
						ActivateKeyForUserCompletedEventHandler activateKeyForUserCompletedEventHandler = this.activateKeyForUserCompleted;
						for (; ; )
						{
								ActivateKeyForUserCompletedEventHandler activateKeyForUserCompletedEventHandler2 = activateKeyForUserCompletedEventHandler;
								ActivateKeyForUserCompletedEventHandler value2 = (ActivateKeyForUserCompletedEventHandler)Delegate.Remove(activateKeyForUserCompletedEventHandler2, value);
								// Unsubscribing while another thread subscribes to this event is
								// resolved by the retry: whichever exchange loses recomputes
								// against the winner's result.
								activateKeyForUserCompletedEventHandler = Interlocked.CompareExchange<ActivateKeyForUserCompletedEventHandler>(ref this.activateKeyForUserCompleted, value2, activateKeyForUserCompletedEventHandler2);
								if (activateKeyForUserCompletedEventHandler == activateKeyForUserCompletedEventHandler2)
								{
										break;
								}
						}
				}
		}

				/// <summary>
				/// Backed by activateKeyForUserExCompleted, kept separate from the
				/// ActivateKeyForUserCompleted list so each operation's handlers stay independent.
				/// </summary>
				public event ActivateKeyForUserExCompletedEventHandler ActivateKeyForUserExCompleted
			{
						add
				{
						ActivateKeyForUserExCompletedEventHandler activateKeyForUserExCompletedEventHandler = this.activateKeyForUserExCompleted;
						for (; ; )
						{
								ActivateKeyForUserExCompletedEventHandler activateKeyForUserExCompletedEventHandler2 = activateKeyForUserExCompletedEventHandler;
								ActivateKeyForUserExCompletedEventHandler value2 = (ActivateKeyForUserExCompletedEventHandler)Delegate.Combine(activateKeyForUserExCompletedEventHandler2, value);
								activateKeyForUserExCompletedEventHandler = Interlocked.CompareExchange<ActivateKeyForUserExCompletedEventHandler>(ref this.activateKeyForUserExCompleted, value2, activateKeyForUserExCompletedEventHandler2);
								if (activateKeyForUserExCompletedEventHandler == activateKeyForUserExCompletedEventHandler2)
								{
										break;
								}
						}
				}
						remove
				{
						ActivateKeyForUserExCompletedEventHandler activateKeyForUserExCompletedEventHandler = this.activateKeyForUserExCompleted;
						for (; ; )
						{
								ActivateKeyForUserExCompletedEventHandler activateKeyForUserExCompletedEventHandler2 = activateKeyForUserExCompletedEventHandler;
								ActivateKeyForUserExCompletedEventHandler value2 = (ActivateKeyForUserExCompletedEventHandler)Delegate.Remove(activateKeyForUserExCompletedEventHandler2, value);
								activateKeyForUserExCompletedEventHandler = Interlocked.CompareExchange<ActivateKeyForUserExCompletedEventHandler>(ref this.activateKeyForUserExCompleted, value2, activateKeyForUserExCompletedEventHandler2);
								if (activateKeyForUserExCompletedEventHandler == activateKeyForUserExCompletedEventHandler2)
								{
										break;
								}
						}
				}
		}

				/// <summary>
				/// Backed by activateKeyForUserEx2Completed, using the same lock-free add and
				/// remove.
				/// </summary>
				public event ActivateKeyForUserEx2CompletedEventHandler ActivateKeyForUserEx2Completed
			{
						add
				{
						ActivateKeyForUserEx2CompletedEventHandler activateKeyForUserEx2CompletedEventHandler = this.activateKeyForUserEx2Completed;
						for (; ; )
						{
								ActivateKeyForUserEx2CompletedEventHandler activateKeyForUserEx2CompletedEventHandler2 = activateKeyForUserEx2CompletedEventHandler;
								// Combining never fails on an empty list: with no prior
								// subscribers, value becomes the whole list.
								ActivateKeyForUserEx2CompletedEventHandler value2 = (ActivateKeyForUserEx2CompletedEventHandler)Delegate.Combine(activateKeyForUserEx2CompletedEventHandler2, value);
								activateKeyForUserEx2CompletedEventHandler = Interlocked.CompareExchange<ActivateKeyForUserEx2CompletedEventHandler>(ref this.activateKeyForUserEx2Completed, value2, activateKeyForUserEx2CompletedEventHandler2);
								if (activateKeyForUserEx2CompletedEventHandler == activateKeyForUserEx2CompletedEventHandler2)
								{
										break;
								}
						}
				}
						remove
				{
						ActivateKeyForUserEx2CompletedEventHandler activateKeyForUserEx2CompletedEventHandler = this.activateKeyForUserEx2Completed;
						for (; ; )
						{
								ActivateKeyForUserEx2CompletedEventHandler activateKeyForUserEx2CompletedEventHandler2 = activateKeyForUserEx2CompletedEventHandler;
								// When the last handler is removed, the field becomes null again,
								// the same state as before any subscription.
								ActivateKeyForUserEx2CompletedEventHandler value2 = (ActivateKeyForUserEx2CompletedEventHandler)Delegate.Remove(activateKeyForUserEx2CompletedEventHandler2, value);
								activateKeyForUserEx2CompletedEventHandler = Interlocked.CompareExchange<ActivateKeyForUserEx2CompletedEventHandler>(ref this.activateKeyForUserEx2Completed, value2, activateKeyForUserEx2CompletedEventHandler2);
								if (activateKeyForUserEx2CompletedEventHandler == activateKeyForUserEx2CompletedEventHandler2)
								{
										break;
								}
						}
				}
		}
}
}
