/*
 * Saves a grid panel's filter expression to the current user's profile row whenever it changes.
 * The profile is looked up by LicenseDateFilter and created if it doesn't exist. The filter
 * criteria is turned into text, written to the column for that panel, copied into a matching
 * component field, saved and logged. The DbContext comes from a new service scope that is disposed
 * when the method returns, and any exception is logged instead of being thrown.
 */
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QlmLicenseLib;
using static QlmPortalNetCore.QlmPortalApp;
using QlmServerHelper.Data;

namespace QlmPortalNetCore.Components.Pages
{
    partial class QlmPortal
    {
        async Task OnClientFilterChanged(DevExpress.Data.Filtering.CriteriaOperator filter, string panel)
        {
            try
            {
                // Without a key the profile lookup can't run, so the change is logged as risky and
                // dropped without saving.
                if (string.IsNullOrEmpty(LicenseDateFilter))
                {
                    LogEvent(EventLocationType.QlmPortal, 1034, EventType.Risky, EventSourceType.QlmUser, "", "FilterChanged Error: userid=null");
                    return;
                }
                using var tempScope = ServiceScopeFactory.CreateScope();
                var db = tempScope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                // If no profile has this UserId, one is built with the same key and added to the
                // context, so the save below inserts it instead of updating a row.
                var profile = await db.QlmProfiles.FirstOrDefaultAsync(p => p.UserId == LicenseDateFilter);
                if (profile == null)
                {
                    profile = new QlmServerHelper.Data.QlmProfile { UserId = LicenseDateFilter, LastModified = DateTime.UtcNow };
                    await db.QlmProfiles.AddAsync(profile);
                }
                // A cleared filter gives a null string, which is stored as null and logged as
                // "NULL".
                var filterStr = filter?.ToString();
                // Only the two panel types are handled, each with its own profile column and
                // field; any other panel is logged and returns before anything is saved.
                switch (panel)
                {
                    case DataSouceType.LicenseDX: profile.ClientFilterLicenses = filterStr; LicenseProductFilter = filterStr; break;
                    case DataSouceType.CustomerDX: profile.ClientFilterCustomers = filterStr; LicenseTypeFilter = filterStr; break;
                    default: LogEvent(EventLocationType.QlmPortal, 1035, EventType.Risky, EventSourceType.QlmUser, "", $"FilterChanged Error: panel={panel}"); return;
                }
                // LastModified is set again on every save, for both new and existing profiles.
                profile.LastModified = DateTime.UtcNow;
                if (db.Entry(profile).State == Microsoft.EntityFrameworkCore.EntityState.Detached)
                {
                    db.Entry(profile).Property(p => p.LastModified).IsModified = true;
                    if (panel == DataSouceType.LicenseDX) { db.Entry(profile).Property(p => p.ClientFilterLicenses).IsModified = true; db.Entry(profile).Property(p => p.ClientLayoutSplitter).IsModified = false; db.Entry(profile).Property(p => p.ClientLayoutCustomers).IsModified = false; db.Entry(profile).Property(p => p.ClientLayoutLicenses).IsModified = false; }
                    else if (panel == DataSouceType.CustomerDX) { db.Entry(profile).Property(p => p.ClientFilterCustomers).IsModified = true; db.Entry(profile).Property(p => p.ClientLayoutLicenses).IsModified = false; db.Entry(profile).Property(p => p.ClientLayoutCustomers).IsModified = false; db.Entry(profile).Property(p => p.ClientLayoutSplitter).IsModified = false; }
                }
                // Commits the insert or update of the profile the context is tracking.
                await db.SaveChangesAsync();
                LogEvent(EventLocationType.QlmPortal, 1036, EventType.Success, EventSourceType.QlmUser, "", $"Panel: {panel} FilterChanged: " + (filterStr ?? "NULL"));
            }
            catch (Exception ex) { LogEvent(EventLocationType.QlmPortal, 1037, EventType.Error, EventSourceType.QlmUser, "", $"FilterChanged Panel:{panel} Exception: {ex.Message}"); }
        }
    }
}
