/*
 * Adds startup logging and feature-name helpers to the QlmPortal page component. The logging
 * methods each write one event through LogEvent, taking their texts from ResourceStrings and their
 * codes and event types from BlobArrayReader. If that call throws, they log again with the
 * exception message. LogInitializationOnce shares the IsSaving flag with the rest of the component
 * and acts only on its first call. PopulateEnabledFeatures fills in the readable feature names of
 * license records in place, using the product manager's definitions.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Http;
using Microsoft.JSInterop;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using QlmPortalNetCore.Resources;
using QlmPortalNetCore.Services;
using DevExpress.Blazor;
using DevExpress.XtraRichEdit;
using QlmServerUtils;
using QlmLicenseLib;
using System.Text.Json;

namespace QlmPortalNetCore.Components.Pages
{
    public partial class QlmPortal : ComponentBase, IAsyncDisposable
    {
        #region Methods

        /// <summary>
        /// Marked JSInvokable so browser script can call it through JS interop. InvokeAsync queues
        /// the render on the component's dispatcher, and the returned task is not awaited.
        /// </summary>
        [JSInvokable]
        public void ClearAllGrouping()
        {
            // called any time we need the QlmPortal page to repaint
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Looks the key up in QlmPortalResources, not in ResourceStrings as the logging methods
        /// do.
        /// </summary>
        private string GetResourceString(string key)
        => QlmPortalResources.GetString(key);

        private void LogPortalOpened()
        {
            // A failed LogEvent call ends in the catch, which logs again with a different code and
            // the exception text.
            try
            {
                LogEvent(ResourceStrings.GetString(201520), BlobArrayReader.GetInt32(795), (QlmServerUtils.QlmApp.EventType)BlobArrayReader.GetInt32(8), ResourceStrings.GetString(201888), "", ResourceStrings.GetString(201912));
            }
            catch (Exception ex)
            {
                LogEvent(ResourceStrings.GetString(201520), BlobArrayReader.GetInt32(796), (QlmServerUtils.QlmApp.EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(201888), "", ex.Message);
            }
        }

        private void LogConfigurationSection()
        {
            try
            {
                // Runs inside the try, so anything thrown here is logged by the catch instead of
                // the success event.
                Configuration.GetSection(ResourceStrings.GetString(201961));
                LogEvent(ResourceStrings.GetString(201925), BlobArrayReader.GetInt32(797), (QlmServerUtils.QlmApp.EventType)BlobArrayReader.GetInt32(8), ResourceStrings.GetString(201761), "", ResourceStrings.GetString(201781));
            }
            catch (Exception ex)
            {
                LogEvent(ResourceStrings.GetString(201925), BlobArrayReader.GetInt32(798), (QlmServerUtils.QlmApp.EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(201761), "", ex.Message);
            }
        }

        private void LogInitializationOnce()
        {
            try
            {
                // IsSaving is set below and never cleared in this method, so only the first call
                // logs.
                if (IsSaving)
                {
                    return;
                }

                // The flag is set before logging, so a call that throws still blocks later
                // attempts.
                IsSaving = true;
                LogEvent(ResourceStrings.GetString(201748), BlobArrayReader.GetInt32(799), (QlmServerUtils.QlmApp.EventType)BlobArrayReader.GetInt32(8), ResourceStrings.GetString(201833), "", ResourceStrings.GetString(198980));
            }
            catch (Exception ex)
            {
                LogEvent(ResourceStrings.GetString(201748), BlobArrayReader.GetInt32(630), (QlmServerUtils.QlmApp.EventType)BlobArrayReader.GetInt32(1), ResourceStrings.GetString(201833), "", ex.Message);
            }
        }

        private void PopulateEnabledFeatures(List<QlmPortalNetCore.Services.LicenseInfoService.LicenseRecord> records)
        {
            try
            {
                // The records are changed in place, and the caller sees the new EnabledFeatures
                // values.
                foreach (var record in records)
                {
                    // Skips records that already have names or have no raw features. For example,
                    // EnabledFeatures "A" or Features "" means nothing is done.
                    if (!string.IsNullOrWhiteSpace(record.EnabledFeatures) || string.IsNullOrWhiteSpace(record.Features))
                    {
                        continue;
                    }

                    // This inner try keeps one bad record from stopping the rest, and its log
                    // entry names the record by ActivationKey.
                    try
                    {
                        // The product is matched on name plus major and minor version, so a
                        // version mismatch lands in the not-found branch.
                        QlmProduct product = QlmServerUtils.QlmApp.productMgr.FindProduct(record.ProductName, record.MajorVersion, record.MinorVersion);
                        if (product == null)
                        {
                            LogEvent("QlmPortal", 1120, QlmServerUtils.QlmApp.EventType.Error, "PopulateEnabledFeatures", "", $"Did not find product: ProductName: {record.ProductName}, Major: {record.MajorVersion}, Minor: {record.MinorVersion}");
                            continue;
                        }

                        // The raw Features value is turned into names joined with ";".
                        string featureNames = product.ConvertToFeatureNames(record.Features, ";");
                        // An empty result is logged as an error, and EnabledFeatures is left
                        // unset.
                        if (string.IsNullOrEmpty(featureNames))
                        {
                            LogEvent("QlmPortal", 1140, QlmServerUtils.QlmApp.EventType.Error, "PopulateEnabledFeatures", "", "Could not convert features " + record.Features + " to string value for product " + record.ProductName);
                            continue;
                        }

                        record.EnabledFeatures = featureNames;
                        LogEvent("QlmPortal", 1145, QlmServerUtils.QlmApp.EventType.Verbose, "PopulateEnabledFeatures", "", "Converted features " + record.Features + " to: " + featureNames);
                    }
                    catch (Exception ex)
                    {
                        LogEvent("QlmPortal", 1130, QlmServerUtils.QlmApp.EventType.Error, "PopulateEnabledFeatures", "", "Error converting features for " + record.ActivationKey + ": " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when the loop itself throws, for example when records is null.
                LogEvent("QlmPortal", 1125, QlmServerUtils.QlmApp.EventType.Error, "PopulateEnabledFeatures", "", "Error in PopulateEnabledFeatures: " + ex.Message);
            }
        }
        #endregion
    }
}
