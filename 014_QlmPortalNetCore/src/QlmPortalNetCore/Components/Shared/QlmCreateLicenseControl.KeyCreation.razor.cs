/*
 * Runs the license-creation component's key-creation flow, loads the data its form needs on
 * demand, and applies a product's templates. CreateLicenseKeysAsync sets the busy flag isLoaded2
 * and re-renders, checks two preconditions, passes an empty list to ab, and only when that
 * succeeds with a non-empty list clears the current query, invokes both callbacks and
 * reinitialises the form. LoadLicenseDataAsync uses isDirty so it loads once while the control is
 * visible, and hiding the control resets that guard. Failures are reported through WriteEvent
 * rather than thrown to the caller.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using static QlmServerUtils.QlmApp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmCreateLicenseControl : ComponentBase
    {
        private async Task CreateLicenseKeysAsync()
        {
            // Setting the flag, re-rendering and yielding lets the busy state reach the screen
            // before the work below runs.
            isLoaded2 = true;
            StateHasChanged();
            await Task.Yield();

            try
            {
                try
                {
                    // Both early returns still pass through the outer finally, so isLoaded2 is
                    // cleared and the component re-renders on every path.
                    if (!y())
                    {
                        WriteEvent(ResourceStrings.GetString(57960), BlobArrayReader.GetInt32(358), (EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(58289), string.Empty, ResourceStrings.GetString(58303));
                        return;
                    }

                    if (!IsModelValid())
                    {
                        WriteEvent(ResourceStrings.GetString(57960), BlobArrayReader.GetInt32(359), (EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(58289), string.Empty, ResourceStrings.GetString(6845));
                        return;
                    }

                    List<string> list = new List<string>();
                    bool flag = false;
                    try
                    {
                        // The result of ab is also stored on the portal app's u field; an
                        // exception here is logged and treated as failure rather than propagated.
                        flag = ab(list);
                        GetPortalApp().u = flag;
                    }
                    catch (Exception ex)
                    {
                        WriteEvent(ResourceStrings.GetString(57960), BlobArrayReader.GetInt32(360), (EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(58289), string.Empty, ResourceStrings.GetString(6909) + ex.Message);
                        flag = false;
                    }

                    // Success needs both a true result and at least one entry in the list; a true
                    // result with an empty list goes to the else branch and is logged with a
                    // different event type.
                    if (flag && list.Count > 0)
                    {
                        // The message holds the count and every entry, so three entries give the
                        // count 3 followed by those three values joined by the resource separator.
                        string message = $"{ResourceStrings.GetString(6704)}{list.Count}{ResourceStrings.GetString(6782)}{string.Join(ResourceStrings.GetString(7044), list)}";
                        WriteEvent(ResourceStrings.GetString(57960), BlobArrayReader.GetInt32(361), (EventType)BlobArrayReader.GetInt32(8), ResourceStrings.GetString(58289), string.Empty, message);
                        // Each of the next three steps has its own empty catch, so a failure
                        // clearing CurrentQuery or inside either callback does not stop the later
                        // steps or the reinitialisation.
                        try
                        {
                            GetPortalApp().CurrentQuery = null;
                        }
                        catch
                        {
                        }

                        try
                        {
                            await LicenseKeysCreated.InvokeAsync(list);
                        }
                        catch
                        {
                        }

                        try
                        {
                            await OnLicenseCreated.InvokeAsync();
                        }
                        catch
                        {
                        }

                        // Reinitialisation runs only after both callbacks have completed, and the
                        // closing event is written after it.
                        await InitializeAsync();
                        WriteEvent(ResourceStrings.GetString(57960), BlobArrayReader.GetInt32(363), (EventType)BlobArrayReader.GetInt32(8), ResourceStrings.GetString(58289), string.Empty, ResourceStrings.GetString(7153));
                    }
                    else
                    {
                        WriteEvent(ResourceStrings.GetString(57960), BlobArrayReader.GetInt32(364), (EventType)BlobArrayReader.GetInt32(4), ResourceStrings.GetString(58289), string.Empty, ResourceStrings.GetString(6959));
                    }
                }
                catch (Exception ex2)
                {
                    WriteEvent(ResourceStrings.GetString(57960), BlobArrayReader.GetInt32(365), (EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(58289), string.Empty, ex2.Message);
                }
            }
            finally
            {
                isLoaded2 = false;
                StateHasChanged();
            }
        }

        private async Task LoadLicenseDataAsync()
        {
            // A hidden control resets isDirty, so the next call made while visible loads
            // everything again.
            if (!IsVisible)
            {
                isDirty = false;
                return;
            }

            // isDirty is set before loading and is not cleared in this method, so repeated calls
            // while visible return at once, even after a load that failed partway.
            if (isDirty)
            {
                return;
            }

            isDirty = true;
            ResetFieldFlags();
            WriteEvent(ResourceStrings.GetString(57599), BlobArrayReader.GetInt32(366), (EventType)BlobArrayReader.GetInt32(26), ResourceStrings.GetString(57371), "", ResourceStrings.GetString(57452));

            if (UserGroups.Count == 0)
            {
                LoadUserGroups();
            }

            // The engine version is fetched only when it is unset or equals the default resource
            // value, and the license models are cleared and reloaded only when an HttpContext is
            // available to fetch it.
            if (string.IsNullOrEmpty(EngineVersion) || EngineVersion == ResourceStrings.GetString(57416))
            {
                try
                {
                    IHttpContextAccessor httpContextAccessor = HttpContextAccessor;
                    HttpContext httpContext = (httpContextAccessor != null) ? httpContextAccessor.HttpContext : null;
                    if (httpContext != null)
                    {
                        string text = GetPortalApp().spMgr.GetServerPropertyNow(httpContext, ResourceStrings.GetString(57427), ResourceStrings.GetString(57435), ResourceStrings.GetString(57416));
                        EngineVersion = text;
                        LicenseModels.Clear();
                        LoadLicenseModels();
                    }
                }
                catch (Exception ex)
                {
                    WriteEvent(ResourceStrings.GetString(57599), BlobArrayReader.GetInt32(367), (EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(57371), "", ResourceStrings.GetString(57769) + ex.Message);
                }
            }

            // Templates and defaults load on every pass; products, features and user groups load
            // only when empty, organisations when they hold one entry or fewer, and emails every
            // time.
            LoadSettingsTemplates();
            await LoadDefaultsAsync();

            if (Products.Count == 0)
            {
                WriteEvent(ResourceStrings.GetString(57599), BlobArrayReader.GetInt32(368), (EventType)BlobArrayReader.GetInt32(26), ResourceStrings.GetString(57371), "", ResourceStrings.GetString(58018));
                LoadProducts();
            }

            if (FeaturesList.Count == 0)
            {
                LoadFeatures();
            }

            LoadEmails();
            if (Organizations.Count <= 1)
            {
                LoadOrganizations();
            }

            // bb is called only when no product properties are loaded and the model already names
            // a product.
            if (ProductPropertiesList.Count == 0 && !string.IsNullOrEmpty(Model.Product))
            {
                bb();
            }

            LoadAffiliateDefaults();
        }

        private async Task ApplyProductTemplateAsync(string productName)
        {
            // Both template steps share one try, so if the first throws, the second is skipped and
            // only the exception message is logged.
            try
            {
                await ApplyTemplateAsync2(productName);
                ApplyLicenseTemplate(productName);
            }
            catch (Exception ex)
            {
                WriteEvent(ResourceStrings.GetString(57381), BlobArrayReader.GetInt32(369), (EventType)BlobArrayReader.GetInt32(4), ResourceStrings.GetString(57405), string.Empty, ex.Message);
            }
        }
    }
}
