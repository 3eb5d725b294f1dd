/*
 * Builds the navigation menu from the queries manager and runs page actions that wait until after
 * login or rendering. BuildMenuAsync reloads queries from the database when the cache is empty or
 * a rebuild is forced. It then turns favorite queries into collapsible groups in GridRows, limited
 * to the user's group when that group has an affiliate. The other methods spend an activation
 * slot, wrap the pending operation with logging, and load the selected customer after render.
 * Exceptions are logged, not rethrown.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using DevExpress.Blazor;
using DevExpress.Blazor.RichEdit;
using DevExpress.XtraRichEdit;
using QlmPortalNetCore;
using QlmPortalNetCore.Components;
using QlmPortalNetCore.Services;
using QlmLicenseLib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using QlmServerUtils;

namespace QlmPortalNetCore.Components.Pages
{
	public partial class QlmPortal
	{
		private async Task BuildMenuAsync(bool forceRebuild, string groupKey)
		{
			try
			{
				{ LogEvent("QlmPortal", 624, QlmApp.EventType.Debug, "BuildMenu", "", "BuildMenu"); }

				var qm = GetPortalApp().GetQueriesMgr();
				// Both operands of | are evaluated. A failed or throwing load is only logged, so
				// the menu is then built from whatever Queries already holds.
				if (qm.Queries.Count == 0 | forceRebuild)
				{
					{ LogEvent("QlmPortal", 625, QlmApp.EventType.Debug, "BuildMenu", "", "Menu cache is empty, querying database"); }

					try
					{
					string loadError = string.Empty; if(qm.LoadQueriesFromDb( out loadError)) { LogEvent("QlmPortal", 626, QlmApp.EventType.Debug, "BuildMenu", "", "Loaded " + qm.Queries.Count + " queries"); } else { LogEvent("QlmPortal", 627, QlmApp.EventType.Debug, "BuildMenu", "", "Error loading queries: " + loadError); }
					}
					catch(Exception ex)
					{
						{ LogEvent("QlmPortal", 628, QlmApp.EventType.Debug, "BuildMenu", "", "QueriesMgr load error: " + ex.Message); }
					}

                    { LogEvent("QlmPortal", 629, QlmApp.EventType.Debug, "BuildMenu", "", "After load attempt - Queries.Count=" + qm.Queries.Count); }
				}
				else { LogEvent("QlmPortal", 637, QlmApp.EventType.Debug, "BuildMenu", "", qm.Queries.Count + " queries already loaded, skipping rebuild"); }

                GridRows.Clear();
				if (GridRows.Count == 0 | forceRebuild)
				{
					{ LogEvent("QlmPortal", 631, QlmApp.EventType.Debug, "BuildMenu", "", "Rebuilding queries menu tree"); }

					GridRows.Clear();
					var restrict = true;
					var qmgLogged = GetPortalApp().GetCachedUserGroup(groupKey, PortalSession);
					var profile = PortalSession?.UserProfile;
					// Filtering applies only with a profile and a cached group whose trimmed
					// AffiliateID is non-empty and not "None" (any case). For example, " none "
					// turns restriction off.
					if (profile == null || qmgLogged == null || string.IsNullOrEmpty(qmgLogged.AffiliateID) || string.Compare(qmgLogged.AffiliateID.Trim(), "None", true) == 0)
						restrict = false;

                    { LogEvent("QlmPortal", 632, QlmApp.EventType.Debug, "BuildMenu", "", "Profile TopGroup restrict checked"); }

					CollapsibleItem currentMainGroup = null; var currentItems = new List<NavItem>();
					foreach (var m in qm.Queries)
					{
					try
					{
					// Restricted users only see the queries of their group
					if (restrict && !IsQueryInGroup(m, groupKey)) continue;

					// Only favorite rows are shown in the menu
					if (!m.Favorite) continue;

					// A separator row starts a new group
					if (m.Separator)
					{
						// The previous group is stored when the next separator begins a new one.
						// The Favorite check runs first, so a separator row counts only when it is
						// marked favorite.
						if (currentMainGroup != null) GridRows.Add(currentMainGroup);
						currentMainGroup = new CollapsibleItem(m.Name, new List<NavItem>());
						currentItems = currentMainGroup.Items;
					}
					else
					{
						if (currentMainGroup == null) { currentMainGroup = new CollapsibleItem("Menu", new List<NavItem>()); currentItems = currentMainGroup.Items; }
						// For example, "report.png" becomes "/images/icones/24x24/report.png",
						// while "fa-user" or "/img/x.png" pass through unchanged.
						var icon = ResolveImagePath("fa-table" /* default icon */);
						if (!string.IsNullOrEmpty(m.Image))
						{
							// Pass through paths and icon class names; short names are looked up in the image folder.
							if (m.Image.Contains("/") || m.Image.Contains("fa-"))
								icon = ResolveImagePath(m.Image);
							else
								icon = ResolveImagePath("/images/icones/24x24/" + m.Image);
						}
						// The query name serves as both the label and the identifier of the menu
						// entry.
						currentItems . Add( new NavItem( m.Name , m . Name , icon ) );
					}
					}
					catch(Exception ex)
					{
						// A failure on one query is logged and the loop moves on to the next, so
						// one bad row cannot block the rest of the menu.
						if (qmgLogged != null)
						{
							{ LogEvent("QlmPortal", 633, QlmApp.EventType.Error, "BuildMenu", "", "Error adding query in top-level loop: " + m.Name + " Favorite:" + m.Favorite + " Searches:" + qmgLogged.Searches + " Error:" + ex.Message); }
						}
						else
						{
							{ LogEvent("QlmPortal", 634, QlmApp.EventType.Error, "BuildMenu", "", "Error adding query in top-level loop (no toplevel): " + m.Name + " Favorite:" + m.Favorite + " Error:" + ex.Message); }
						}
					}
					}

                    // Add the last menu if it contains items
                    if (currentMainGroup != null)
					{
						GridRows.Add(currentMainGroup);
					{ LogEvent("QlmPortal", 635, QlmApp.EventType.Debug, "BuildMenu", "", "Built " + GridRows.Count + " groups with " + GridRows.Sum(g => g.Items.Count) + " total items"); }
					}

                    // Re-renders through the component's dispatcher, because this method can
                    // resume off the render context after awaits.
                    await InvokeAsync(StateHasChanged);
				}
				else
				{
					{ LogEvent("QlmPortal", 630, QlmApp.EventType.Debug, "BuildMenu", "", "Using cached menu groups"); }
				}
			}
			catch (Exception ex)
			{
				{ LogEvent("QlmPortal", 638, QlmApp.EventType.Error, "BuildMenu", "", ex.Message); }
			}
		}

		private async Task ConsumeActivationSlotAsync()
		{
			// The counter is decremented only while positive, so it never goes below zero here.
			// Re-authentication happens only when a slot is actually consumed.
			if (ActivationSlotsUsed > 0)
			{
				ActivationSlotsUsed = ActivationSlotsUsed - 1;
				await AuthenticateAsync();
			}
		}

		private async Task RunPendingOperationLoggedAsync()
		{
			try
			{
				{ LogEvent("", 643, QlmPortalApp.EventType.Debug, "", "", ""); }
				// Any exception from the pending operation is logged as an error and swallowed.
				await RunPendingOperationAsync();
			}
			catch (Exception ex)
			{
				{ LogEvent("", 644, QlmPortalApp.EventType.Error, "", "", ex.Message); }
			}
		}

        public async Task ProcessPendingSyncAfterRender()
        {
            try
            {
                // Uses the first selected item only if it is a CustomerRecord. Otherwise
                // _lastSelectedCustomerId keeps its previous value, which may be null.
                var customer = (SelectedCustomerItems?.FirstOrDefault()) as CustomerService.CustomerRecord;
                if (customer != null)
                {
					_lastSelectedCustomerId = customer.CustomerID;
					{ LogEvent("QlmPortal", 641, QlmApp.EventType.Debug, "ProcessPendingSync2", "", "NOTE: SelectedCustomerItems not yet propagated from MD to QlmPortal, using servers own SelectedCustomerItems: Customer=" + _lastSelectedCustomerId); }
				}

                // The create-customer view is shown before the customer is loaded into it.
                await ShowCreateCustomerAsync();
				await LoadCustomerAsync(_lastSelectedCustomerId);

				// Clearing the ID stops a later call from reloading the same customer unless a new
				// selection sets it again.
				_lastSelectedCustomerId = null;
            }
            catch (Exception ex)
            {
				{ LogEvent("QlmPortal", 642, QlmApp.EventType.Error, "ProcessPendingSync2", "", "ERROR: " + ex.Message); }
			}
        }
	}
}
