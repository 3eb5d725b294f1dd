/*
 * Stores and restores the signed-in user's default create-license settings in a QlmProfile row
 * through the EF DbContext, and routes status messages into the control. LoadProfileAsync and
 * SaveProfileAsync take the user from HttpContext, get the id from UserManager and look up the
 * profile by that id. LoadProfileAsync deserializes the stored string and, if its first element
 * names one of the SettingsTemplates, selects and applies that template. SaveProfileAsync inserts
 * or updates the row in a single SaveChangesAsync. SetMessage fills one of two pending slots and
 * the matching controlState.JSProperties entry, clears the other and re-renders; every step logs
 * through WriteEvent with an id from BlobArrayReader.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QlmLicenseLib;
using QlmServerHelper.Data;
using static QlmServerUtils.QlmApp;
using QlmUtils;
using QlmPortalNetCore.Services;

namespace QlmPortalNetCore.Components.Shared
{
    /// <summary>
    /// Blazor create-license control that keeps the user's default license
    /// template in the user's QlmProfile.
    /// </summary>
    public partial class QlmCreateLicenseControl
    {
        /// <summary>
        /// Loads the profile of the authenticated user and applies the saved
        /// template when it is one of the available templates.
        /// </summary>
        public async Task LoadProfileAsync()
        {
            // Any exception from the lookup, the deserialization or the template application is
            // caught below and only logged, so the caller just sees SelectedTemplate left as it
            // was.
            try
            {
                //--- Start log ------------------------------------------------------------
                QlmCreateLicenseControl.WriteEvent(
                    QlmMessageRes.LogCategoryLoadProfile,
                    BlobArrayReader.GetInt32(370),
                    QlmServerUtils.QlmApp.EventType.Information,
                    QlmMessageRes.LogEventIdLoad,
                    "",
                    QlmResDefault.LogMessageProfile);

                // A missing accessor or HttpContext gives null here, which is handled like an
                // anonymous user: log and return without changing any state.
                var user = HttpContextAccessor?.HttpContext?.User;
                // The ?? false makes a null Identity count as not authenticated.
                if ((user is null) || !(user.Identity?.IsAuthenticated ?? false))
                {
                    QlmCreateLicenseControl.WriteEvent(
                        QlmMessageRes.LogCategoryLoadProfile,
                        BlobArrayReader.GetInt32(371),
                        QlmServerUtils.QlmApp.EventType.Information,
                        QlmMessageRes.LogEventIdLoad,
                        "",
                        QlmResDefault.LogMessageNotConnected);

                    return;
                }

                // The id is the key for the QlmProfiles lookup below, so a null or empty id ends
                // the load here with an informational log.
                var userId = UserManager.GetUserId(user);
                if (string.IsNullOrEmpty(userId))
                {
                    QlmCreateLicenseControl.WriteEvent(
                        QlmMessageRes.LogCategoryLoadProfile,
                        BlobArrayReader.GetInt32(372),
                        QlmServerUtils.QlmApp.EventType.Information,
                        QlmMessageRes.LogEventIdLoad,
                        "",
                        QlmResDefault.LogMessageUserIdMissing);

                    return;
                }

                //--- Load Profile -----------------------------------------------------------
                QlmProfile profile = await DbContext.QlmProfiles.FirstOrDefaultAsync(p => p.UserId == userId);
                // A missing row and an empty stored string are handled alike: there is nothing to
                // apply and the current template is kept.
                if ((profile == null) || string.IsNullOrEmpty(profile.DefaultCreateLicenseKeyProperties))
                {
                    QlmCreateLicenseControl.WriteEvent(
                        QlmMessageRes.LogCategoryLoadProfile,
                        BlobArrayReader.GetInt32(373),
                        QlmServerUtils.QlmApp.EventType.Information,
                        QlmMessageRes.LogEventIdLoad,
                        "",
                        QlmMessageRes.ProfileNotExit);

                    return;
                }

                // All three must hold: deserialization succeeded, the result is not null and it
                // has more than one element. A list holding only a name (Count 1) is skipped with
                // no log, while ["A", x] (Count 2) goes on with "A".
                if (TryDeserializeValues(profile.DefaultCreateLicenseKeyProperties, out var json) && (json != null) && (json.Count > 1))
                {
                    // First element is the saved template name.
                    var savedTemplate = json[0]?.ToString();

                    // A name that is empty or not in SettingsTemplates is dropped without a log,
                    // so only a listed template can be applied.
                    if (!string.IsNullOrEmpty(savedTemplate) && SettingsTemplates.Contains(savedTemplate))
                    {
                        // The selection and the applied values both come from the same checked
                        // name.
                        SelectedTemplate = savedTemplate;
                        ApplyLicenseTemplate(savedTemplate);

                        QlmCreateLicenseControl.WriteEvent(
                            QlmMessageRes.LogCategoryLoadProfile,
                            BlobArrayReader.GetInt32(374),
                            QlmServerUtils.QlmApp.EventType.Success,
                            QlmMessageRes.LogEventIdLoad,
                            "",
                            ResourceStrings.GetString(58352) + savedTemplate);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the stack trace is not kept.
                QlmCreateLicenseControl.WriteEvent(
                    QlmMessageRes.LogCategoryLoadProfile,
                    BlobArrayReader.GetInt32(375),
                    QlmServerUtils.QlmApp.EventType.Error,
                    QlmMessageRes.LogEventIdLoad,
                    "",
                    ex.Message);
            }
        }

        /// <summary>
        /// Upserts the QlmProfile row for the authenticated user with the given
        /// default properties.
        /// </summary>
        private async Task SaveProfileAsync(string defaultProperties)
        {
            // Nothing is returned and failures are only logged, so callers cannot tell whether the
            // save took place.
            try
            {
                var user = HttpContextAccessor?.HttpContext?.User;
                // Same user checks as in loading, but logged at Warning level because a save was
                // asked for and cannot happen.
                if ((user is null) || !(user.Identity?.IsAuthenticated ?? false))
                {
                    QlmCreateLicenseControl.WriteEvent(
                        QlmMessageRes.LogCategorySaveProfile,
                        BlobArrayReader.GetInt32(376),
                        QlmServerUtils.QlmApp.EventType.Warning,
                        QlmMessageRes.LogEventIdSave,
                        "",
                        QlmResDefault.LogMessageNotConnected);

                    return;
                }

                var userId = UserManager.GetUserId(user);

                //--- Check User -----------------------------------------------------------
                if (string.IsNullOrEmpty(userId))
                {
                    QlmCreateLicenseControl.WriteEvent(
                        QlmMessageRes.LogCategorySaveProfile,
                        BlobArrayReader.GetInt32(377),
                        QlmServerUtils.QlmApp.EventType.Warning,
                        QlmMessageRes.LogEventIdSave,
                        "",
                        QlmResDefault.LogMessageUserIdMissing);
                    return;
                }

                //--- Load Profile -----------------------------------------------------------
                QlmProfile profile = await DbContext.QlmProfiles.FirstOrDefaultAsync(p => p.UserId == userId);
                // With no row yet, a new profile is tracked through AddAsync and filled in below;
                // the insert itself only happens in SaveChangesAsync, after this success event is
                // logged.
                if (profile is null)
                {
                    profile = new QlmProfile
                    {
                        UserId = userId,
                        LastModified = DateTime.UtcNow
                    };
                    await DbContext.QlmProfiles.AddAsync(profile);

                    QlmCreateLicenseControl.WriteEvent(
                        QlmMessageRes.LogCategorySaveProfile,
                        BlobArrayReader.GetInt32(378),
                        QlmServerUtils.QlmApp.EventType.Success,
                        QlmMessageRes.LogEventIdSave,
                        "",
                        ResourceStrings.GetString(7770) + userId);
                }

                // Set on new and existing rows alike; the whole stored string is replaced, not
                // merged.
                profile.DefaultCreateLicenseKeyProperties = defaultProperties;
                profile.LastModified = DateTime.UtcNow;

                // This one call commits either the insert or the update; an exception from it is
                // caught below and logged with a prefix.
                await DbContext.SaveChangesAsync();

                // The log text joins userId and the current SelectedTemplate, not the saved
                // string.
                QlmCreateLicenseControl.WriteEvent(
                    QlmMessageRes.LogCategorySaveProfile,
                    BlobArrayReader.GetInt32(379),
                    QlmServerUtils.QlmApp.EventType.Success,
                    QlmMessageRes.LogEventIdSave,
                    "",
                    ResourceStrings.GetString(8085) + userId + ResourceStrings.GetString(4337) + SelectedTemplate);
            }
            catch (Exception ex)
            {
                QlmCreateLicenseControl.WriteEvent(
                    QlmMessageRes.LogCategorySaveProfile,
                    BlobArrayReader.GetInt32(380),
                    QlmServerUtils.QlmApp.EventType.Error,
                    QlmMessageRes.LogEventIdSave,
                    "",
                    ResourceStrings.GetString(4135) + ex.Message);
            }
        }

        /// <summary>
        /// Stores the message in the JS context properties and, when requested,
        /// reinitializes the control and raises the OnError callback.
        /// </summary>
        private async void SetMessage(bool isReset, string message, bool isErrorShown)
        {
            // isReset picks the slot: true puts the message in pendingFilter and the
            // GetString(5203) property, false puts it in pendingSearch and the GetString(5175)
            // property.
            if (isReset)
            {
                // The two pending fields exclude each other: setting one nulls the other, and the
                // other JS property is emptied the same way.
                pendingFilter = message;
                pendingSearch = null;
                controlState.JSProperties[ResourceStrings.GetString(5203)] = message;
                controlState.JSProperties[ResourceStrings.GetString(5175)] = string.Empty;
                QlmCreateLicenseControl.WriteEvent(
                    QlmMessageRes.LogCategoryErrorHandling,
                    BlobArrayReader.GetInt32(381),
                    QlmServerUtils.QlmApp.EventType.Error,
                    QlmMessageRes.LogEventIdError,
                    string.Empty,
                    message);

                // Only when isErrorShown is true is the control re-initialized, and OnError is
                // raised after InitializeAsync has finished.
                if (isErrorShown)
                {
                    await InitializeAsync();
                    await OnError.InvokeAsync(message);
                }
            }
            else
            {
                // The non-reset path logs the same message as Success instead of Error.
                pendingSearch = message;
                pendingFilter = null;
                controlState.JSProperties[ResourceStrings.GetString(5175)] = message;
                QlmCreateLicenseControl.WriteEvent(
                    QlmMessageRes.LogCategoryErrorHandling,
                    BlobArrayReader.GetInt32(382),
                    QlmServerUtils.QlmApp.EventType.Success,
                    QlmMessageRes.LogEventIdError,
                    string.Empty,
                    message);
                // Cleared after logging, so both JS properties are never set at the same time once
                // this method ends.
                controlState.JSProperties[ResourceStrings.GetString(5203)] = string.Empty;
            }

            // Runs on both paths; on the reset-with-error path it runs only after InitializeAsync
            // and OnError have completed.
            StateHasChanged();
        }
    }
}
