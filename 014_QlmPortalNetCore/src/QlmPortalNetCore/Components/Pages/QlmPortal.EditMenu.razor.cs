/*
 * Turns a list of pending license keys into a grid filter and keeps the edit menu's column list in
 * step with the user's choices. ApplyPendingSelection clears the customer location and the app's
 * current query, then awaits RunOperationAsync. It then builds one OR-chained equality filter from
 * the keys, stores it, pushes it to grid2 when that grid exists, and schedules a delayed
 * continuation. The updateEditMenu overloads and setEditButtonCss set or log AvailableColumns,
 * then await RunPendingOperationAsync. CloseEditDialogAsync activates an operation on the last
 * edited key before it clears the edit state.
 */
using QlmPortal;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using DevExpress.Blazor;
using DevExpress.Data.Filtering;
using QlmUtils;
using static QlmPortalNetCore.QlmPortalApp;
using static QlmServerUtils.QlmApp;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Localization;
using System.Collections.Generic;
using System;

namespace QlmPortalNetCore.Components.Pages;

public partial class QlmPortal
{
	/// <summary>
	/// A null or empty list only logs and returns. Exceptions are logged and swallowed, so callers
	/// always see a completed task.
	/// </summary>
	private async Task ApplyPendingSelection(List<string> pendingKeys)
	{
		try
		{
			// V√©rifier qu'on a quelque chose √† s√©lectionner
			if (pendingKeys == null || pendingKeys.Count == 0)
			{
				LogEvent(global::ResourceStrings.GetString(66466), global::BlobArrayReader.GetInt32(986), (QlmServerUtils.QlmApp.EventType)global::BlobArrayReader.GetInt32(4), global::ResourceStrings.GetString(78123), "", global::ResourceStrings.GetString(76267));
				return;
			}
			
			LogEvent(global::ResourceStrings.GetString(66466), global::BlobArrayReader.GetInt32(987), (QlmServerUtils.QlmApp.EventType)global::BlobArrayReader.GetInt32(8), global::ResourceStrings.GetString(78123), "", global::ResourceStrings.GetString(77574) + pendingKeys.Count + global::ResourceStrings.GetString(77666));
			
			// Nettoyer
			CustomerCountry = null;
			// Clears the location fields and the current query before the operation runs and the
			// key filter is built.
			CustomerCity = null;
			GetPortalApp().CurrentQuery = null;
			LogEvent(global::ResourceStrings.GetString(66466), global::BlobArrayReader.GetInt32(758), (QlmServerUtils.QlmApp.EventType)global::BlobArrayReader.GetInt32(8), global::ResourceStrings.GetString(78123), "", global::ResourceStrings.GetString(73778));
			
			// Awaited before the filter is built, so the operation finishes with the full key list
			// first.
			await RunOperationAsync(global::ResourceStrings.GetString(77646), pendingKeys, global::BlobArrayReader.GetInt32(987));
			
			// Starts as null so the first key's comparison becomes the whole criteria and no empty
			// group is created.
			CriteriaOperator filtercriteria = null;
			foreach (var lickey in pendingKeys)
			{
				// Removes a fixed substring from each key before it is compared with the property
				// value.
				var vlickey = lickey.Replace(global::ResourceStrings.GetString(73837), "");
				var pFilter = new BinaryOperator(new OperandProperty(global::ResourceStrings.GetString(73827)), new OperandValue(vlickey), BinaryOperatorType.Equal);
				if (filtercriteria == null)
				{
					filtercriteria = pFilter;
				}
				else
				{
					// Nests to the left. For keys A, B, C the result is ((P = A) Or (P = B)) Or (P
					// = C).
					filtercriteria = new GroupOperator(GroupOperatorType.Or, filtercriteria, pFilter);
				}
			}
			// The list is known to be non-empty at this point, so one loop pass always makes this
			// non-null.
			if (filtercriteria != null)
			{
				// The same criteria object is stored as both the filter and the sort criteria, and
				// the refresh flag is set.
				IsRefreshPending = true;
				FilterPanelCriteria = filtercriteria;
				FilterPanelSortCriteria = filtercriteria;
				// If the grid does not exist yet, only the stored properties hold the filter.
				if (grid2 is not null)
				{
					grid2.SetFilterCriteria(FilterPanelCriteria);
				}

				LogEvent(global::ResourceStrings.GetString(66466), global::BlobArrayReader.GetInt32(988), (QlmServerUtils.QlmApp.EventType)global::BlobArrayReader.GetInt32(8), global::ResourceStrings.GetString(78123), "", global::ResourceStrings.GetString(74147) + pendingKeys.Count + global::ResourceStrings.GetString(74027) + filtercriteria);

				// Not awaited, so the method returns before HandleTaskCompleted runs, and errors
				// in that continuation escape this try block.
				_ = Task.Delay(TimeSpan.FromSeconds(global::BlobArrayReader.GetInt32(21))).ContinueWith<Task>(HandleTaskCompleted);
			}
			LogEvent(global::ResourceStrings.GetString(66466), global::BlobArrayReader.GetInt32(989), (QlmServerUtils.QlmApp.EventType)global::BlobArrayReader.GetInt32(8), global::ResourceStrings.GetString(78123), "", global::ResourceStrings.GetString(74255));
		}
		catch (Exception ex)
		{
			LogEvent(global::ResourceStrings.GetString(66466), global::BlobArrayReader.GetInt32(990), (QlmServerUtils.QlmApp.EventType)global::BlobArrayReader.GetInt32(1), global::ResourceStrings.GetString(78123), "", global::ResourceStrings.GetString(74325) + ex.Message);
			// Error already logged, silent fail
		}
	}

	private async Task setEditButtonCss()
	{
		// Only logs the current columns, then runs any pending operation.
		LogEvent(global::ResourceStrings.GetString(75092), global::BlobArrayReader.GetInt32(991), (QlmPortalNetCore.QlmPortalApp.EventType)global::BlobArrayReader.GetInt32(8), global::ResourceStrings.GetString(75426), "", global::ResourceStrings.GetString(75455) + string.Join(global::ResourceStrings.GetString(89436), AvailableColumns));
		await RunPendingOperationAsync();
	}
	private async Task updateEditMenu()
	{
		// Copies CheckedModels, so later changes to that collection do not alter AvailableColumns.
		var _selectedLicensesToApplyFilter = new List<string>(CheckedModels);
		AvailableColumns = _selectedLicensesToApplyFilter;
		IsExporting = false;
		LogEvent(global::ResourceStrings.GetString(86095), global::BlobArrayReader.GetInt32(991), (QlmPortalNetCore.QlmPortalApp.EventType)global::BlobArrayReader.GetInt32(8), global::ResourceStrings.GetString(84111), "", global::ResourceStrings.GetString(84028) + string.Join(global::ResourceStrings.GetString(84063), AvailableColumns));
		// Requests a re-render before the pending operation is awaited.
		StateHasChanged();
		await RunPendingOperationAsync();
	}

	/// <summary>
	/// A null argument becomes an empty list. Any other argument is stored without a copy.
	/// </summary>
	private async Task updateEditMenu(IEnumerable<string>? _selectedLicensesToApplyFilter)
	{
		AvailableColumns = _selectedLicensesToApplyFilter ?? new List<string>();
		LogEvent(global::ResourceStrings.GetString(65769), global::BlobArrayReader.GetInt32(991), (QlmPortalNetCore.QlmPortalApp.EventType)global::BlobArrayReader.GetInt32(8), global::ResourceStrings.GetString(65746), "", global::ResourceStrings.GetString(65573) + string.Join(global::ResourceStrings.GetString(65547), AvailableColumns));
		await RunPendingOperationAsync();
	}

	private async Task CloseEditDialogAsync()
	{
		// Must run before the key is cleared, or the activation would receive null.
		await ActivateOperationAsync(_lastEditedLicenseKey, global::ResourceStrings.GetString(65836), global::BlobArrayReader.GetInt32(594));
		SelectedLicenseToEdit = null;
		_lastEditedLicenseKey = null;
	}
}
