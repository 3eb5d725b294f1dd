/*
 * Applies a selection action named by a string to the page's customer list, selection and grid
 * filter. "add" looks up each email and puts the found customers at the top of customerRecords,
 * selecting the first one. If none are found, it opens the create-customer dialog. "delete"
 * removes matching records by email, and "clear" resets the filter state. Each log entry uses
 * nObjectId plus a small offset, so one call's events share a base number.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using QlmPortalNetCore.Models;
using QlmPortalNetCore.Services;
using QlmServerUtils;
using System.Security.Claims;


namespace QlmPortalNetCore.Components.Pages
{
	public partial class QlmPortal : ComponentBase, IAsyncDisposable
	{
		/// <summary>
		/// Adds customers found by email to the selection, removes them from the customer list, or clears the customer filters.
		/// </summary>
		private async Task ModifyCustomerSelection( int nObjectId, string action, List<string>? tEmails)
		{
			try
			{
				LogEvent( _sLogSourceQlmPortal, nObjectId, QlmServerUtils.QlmApp.EventType.Information, "Modify customer selection: " + action, "", $"Action: {action}, email count: {tEmails?.Count ?? 0}");
				// The action is lowered before comparing, so "Add" and "ADD" both match. Any other
				// value falls through to the last branch and is logged at offset 7.
				if (action.ToLower() == "add")
				{
					if ((tEmails == null) || (tEmails.Count == 0))
					{
						LogEvent( _sLogSourceQlmPortal, nObjectId + 1, QlmServerUtils.QlmApp.EventType.Warning, "Customer lookup", "", "No emails found");
						return;
					}
					List<CustomerService.CustomerRecord> lSelected = new List<CustomerService.CustomerRecord>();
					foreach (string sEmail in tEmails)
					{
						try
						{
							// The exact email lookup runs first, and the broader search runs only
							// when that returns null or nothing. Only the first hit is kept, so an
							// email matching three customers adds one record.
							List<CustomerService.CustomerRecord>? lByEmail = await CustomerService.GetCustomersByEmailAsync( sEmail);
							if ((lByEmail == null) || (lByEmail.Count == 0))
							{
								lByEmail = await CustomerService.SearchCustomersAsync( sEmail);
							}
							if (lByEmail != null && lByEmail.Count > 0)
							{
								var match = lByEmail[0];
								lSelected.Add( match);
								LogEvent( _sLogSourceQlmPortal, nObjectId + 2, QlmServerUtils.QlmApp.EventType.Information, "Customer lookup", "", "Found match for email: " + sEmail);
							}
							else
							{
								LogEvent( _sLogSourceQlmPortal, nObjectId + 3, QlmServerUtils.QlmApp.EventType.Warning, "Customer lookup", "", "No match for email: " + sEmail);
							}
						}
						catch ( Exception ex)
						{
							// A failure for one email is logged, and the loop goes on with the
							// remaining emails.
							LogEvent( _sLogSourceQlmPortal, nObjectId + 4, QlmServerUtils.QlmApp.EventType.Error, "Customer lookup", "", "Error for " + sEmail + ": " + ex.Message);
						}
					}
					if (lSelected.Count > 0)
					{
						// Matches are inserted at index 0 in the order of tEmails. For ["a", "b"]
						// both found, a's record ends up first and becomes the only selected item.
						customerRecords.InsertRange( 0, lSelected);
						SelectedCustomerItems = new CustomerService.CustomerRecord[] { lSelected[0] };
						StateHasChanged();
						_lastSelectedCustomerId = lSelected[0].CustomerID;
						LogEvent( _sLogSourceQlmPortal, nObjectId + 5, QlmServerUtils.QlmApp.EventType.Information, "Customer lookup", "", $"Matches: {lSelected.Count}, added customers from emails");
					}
					else
					{
						LogEvent( _sLogSourceQlmPortal, nObjectId + 6, QlmServerUtils.QlmApp.EventType.Warning, "Customer lookup", "", "No matching customers found");
						// This dialog opens only when no email produced any match.
						await ShowCreateCustomerAsync();
					}
				}
				else if (action.ToLower() == "delete")
				{
					if ( (tEmails == null) || (tEmails.Count == 0))
					{
						LogEvent( _sLogSourceQlmPortal, nObjectId + 1, QlmServerUtils.QlmApp.EventType.Warning, "Customer removal", "", "No emails found");
						return;
					}
					int nRemovedCount = 0;
					foreach ( string sEmail in tEmails)
					{
						// The == comparison is exact and case-sensitive, and only the first
						// matching index is removed. An email listed twice removes up to two
						// records carrying it.
						int nIndex = customerRecords.FindIndex( c => c.Email == sEmail);
						if (nIndex >= 0)
						{
							customerRecords.RemoveAt( nIndex);
							LogEvent( _sLogSourceQlmPortal, nObjectId + 2, QlmServerUtils.QlmApp.EventType.Information, "Customer removal", "", $"Removed {nIndex}: {sEmail}");
							nRemovedCount++;
						}
						else
							LogEvent( _sLogSourceQlmPortal, nObjectId + 3, QlmServerUtils.QlmApp.EventType.Warning, "Customer removal", "", "No match for email: " + sEmail);
					}
					if (nRemovedCount > 0)
					{
						// The selection is reset and the page re-rendered only when something was
						// removed. Otherwise the list and selection stay untouched.
						SelectedCustomerItems = Array.Empty<object>();
						LogEvent( _sLogSourceQlmPortal, nObjectId + 4, QlmServerUtils.QlmApp.EventType.Information, "Customer removal", "", $"Removals: {nRemovedCount}, modified customer list");
						StateHasChanged();
					}
				}
				else if (action.ToLower() == "clear")
				{
					filterCriteria = null;
					CustomerFilterCriteria = null;

					var g = grid;
					if (g != null)
					{
						// The grid's own filter is cleared too, but only when the grid reference
						// is set.
						g.ClearFilter();
					}

					LogEvent( _sLogSourceQlmPortal, nObjectId + 1, QlmServerUtils.QlmApp.EventType.Information, "Grid selection updated", "", "Filter cleared");
					StateHasChanged();
				}
				else
				{
					LogEvent( _sLogSourceQlmPortal, nObjectId + 7, QlmServerUtils.QlmApp.EventType.Error, "ModifyCustomerSelection", "", "Action for selection is not supported: " + action);
				}
			}
			catch ( Exception ex)
			{
				LogEvent( _sLogSourceQlmPortal, nObjectId + 8, QlmServerUtils.QlmApp.EventType.Error, "ModifyCustomerSelection", "", $"Error occurred for '{action}': {ex.Message}.");
				// An exception escaping any branch is logged at offset 8 and also opens the
				// create-customer dialog, whatever the action was.
				await ShowCreateCustomerAsync();
			}
		}
	}
}
