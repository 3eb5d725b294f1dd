/*
 * Saves the user's language and theme choices to a per-user QlmProfile row, and opens the
 * activation popup for a license picked in the grid. Both store methods work the same way. They
 * stop with a warning when LicenseDateFilter is empty, since that value is used as the user id.
 * Otherwise they load or create the profile whose UserId matches it, set one field plus
 * LastModified, and save. Any exception is logged and not rethrown. ActivateSelectedLicense looks
 * up the first selected item's key through LicenseService and passes the result to the popup
 * through SelectedLicenseToActivate and ShowActivateLicense.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QlmServerHelper.Data;
using QlmServerUtils;
using QlmPortalNetCore.Services;

namespace QlmPortalNetCore.Components.Pages
{ 
	public partial class QlmPortal : ComponentBase, IAsyncDisposable
	{
		private async Task StoreSelectedLanguageToDbAsync(string language)
		{
			try
			{
				if (string.IsNullOrEmpty(LicenseDateFilter))
				{
					LogEvent(_mn_QlmPortal, 934, QlmPortalApp.EventType.Warning,
						"No user id, Language not stored to QlmProfile");
					return;
				}

				// A new scope on each call gives each save its own database context, which is
				// disposed when the method returns.
				using var scope = ServiceScopeFactory.CreateScope();
				var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

				var profile = await db.QlmProfiles.FirstOrDefaultAsync(p => p.UserId == LicenseDateFilter);
				if (profile == null)
				{
					profile = new QlmProfile
					{
						UserId = LicenseDateFilter,
						LastModified = DateTime.UtcNow,
					};

					// The new entity is only tracked here. The SaveChangesAsync below inserts it
					// along with the field values set after this point, so one save covers both
					// new and existing profiles.
					await db.QlmProfiles.AddAsync(profile);
				}

				// ------------------
				// Apply the change
				// ------------------
				profile.Language = language.ToUpper();
				// The language was upper-cased on the line above, so "en" is stored as "EN". The
				// log message below still shows the value as it was passed in.
				profile.LastModified = DateTime.UtcNow;

				await db.SaveChangesAsync();

				LogEvent(_mn_QlmPortal, 934, QlmPortalApp.EventType.Info,
					("Language stored to QlmProfile → " + language));
			}
			catch (Exception ex)
			{
				// Failures are only logged. The exception does not reach the caller, and nothing
				// is retried.
				LogEvent(_mn_QlmPortal, 934, QlmPortalApp.EventType.Error,
					("Failed to store Language to QlmProfile → " + ex.Message));
			}
		}

		private async Task StoreSelectedThemeToDbAsync(string theme)
		{
			try
			{
				if (string.IsNullOrEmpty(LicenseDateFilter))
				{
					LogEvent(_mn_QlmPortal, 935, QlmPortalApp.EventType.Warning,
						"No user id, Theme not stored to QlmProfile");
					return;
				}

				using var scope = ServiceScopeFactory.CreateScope();
				var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

				var profile = await db.QlmProfiles.FirstOrDefaultAsync(p => p.UserId == LicenseDateFilter);
				if (profile == null)
				{
					profile = new QlmProfile
					{
						UserId = LicenseDateFilter,
						LastModified = DateTime.UtcNow,
					};

					await db.QlmProfiles.AddAsync(profile);
				}

				// ------------------
				// Apply the change
				// ------------------
				profile.Theme = theme;
				// Unlike the language, the theme is stored exactly as given, with no case change.
				profile.LastModified = DateTime.UtcNow;

				await db.SaveChangesAsync();

				LogEvent(_mn_QlmPortal, 935, QlmPortalApp.EventType.Info,
					("Theme stored to QlmProfile → " + theme));
			}
			catch (Exception ex)
			{
				LogEvent(_mn_QlmPortal, 935, QlmPortalApp.EventType.Error,
					("Failed to store Theme to QlmProfile → " + ex.Message));
			}
		}

		protected async Task ActivateSelectedLicense()
		{
			LogEvent(_mn_QlmPortal, 936, QlmApp.EventType.Info, "");
			if (SelectedDataItems == null || SelectedDataItems.Count == 0)
			{
				ErrorMessage = GetResourceString("$865");

				LogEvent(_mn_QlmPortal, 937, QlmApp.EventType.Warning, "");
				StateHasChanged();
				ShowErrorPopup = true;
				return;
			}

			// Only the first selected item is used. An item that is not a LicenseRecord, or that
			// has an empty activation key, ends in the generic error below.
			var record = SelectedDataItems.FirstOrDefault() as LicenseInfoService.LicenseRecord;
			if (record == null || string.IsNullOrEmpty(record.ActivationKey))
			{
				ErrorMessage = $$"""Unexpected Error""";
				ShowErrorPopup = true;
				StateHasChanged();
				return;
			}

			try
			{
				// The key is recorded before the lookup and cleared on the not-found and exception
				// paths. It therefore stays set only when the popup was opened.
				_lastActivatedLicenseKey = record.ActivationKey;
				LogEvent(_mn_QlmPortal, 942, QlmApp.EventType.Info, "Activating, received: " + record.ActivationKey + ", compare with : " + _lastActivatedLicenseKey);
				var license = await LicenseService.GetLicenseByActivationKeyAsync(record.ActivationKey);

				if (license != null)
				{
					// The license is assigned before the popup flag, so the popup has its data
					// when StateHasChanged re-renders.
					SelectedLicenseToActivate = license;
					ShowActivateLicense = true;
					StateHasChanged();
					LogEvent(_mn_QlmPortal, 943, QlmApp.EventType.Info, $$"""Activation popup opened for key: {{record.ActivationKey}}""");
				}
				else
				{
					_lastActivatedLicenseKey = null;
					ErrorMessage = $$"""License {{record.ActivationKey}} not found.""";
					ShowErrorPopup = true;
					StateHasChanged();
					LogEvent(_mn_QlmPortal, 944, QlmApp.EventType.Warning, $$"""Activation failed: key not found {{record.ActivationKey}}""");
				}
			}
			catch (Exception ex)
			{
				_lastActivatedLicenseKey = null;
				ShowErrorPopup = true;
				ErrorMessage = $$"""Error: {{ex.Message}}""";
				StateHasChanged();
				LogEvent(_mn_QlmPortal, 945, QlmApp.EventType.Error,
				$$"""Error activating the license key: {{record.ActivationKey}} ; error message: {{ex.Message}}""");
				return;
			}
		}
	}
}
