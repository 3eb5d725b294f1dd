/*
 * Resolves the affiliate user group for a portal session and answers permission and default-value
 * questions from it. Every query method goes through GetCurrentAffiliate. It keeps the last group,
 * and the affiliate ID that group was fetched for, in instance fields. It calls
 * QlmPortalApp.GetCachedUserGroup again only when nothing is cached or when the session's ID
 * differs. ClearCache empties both fields to force the next lookup. When no group can be resolved,
 * each Can… check answers false and the default getters return fixed fallbacks, while
 * IsAffiliateValid is static and judges a group passed in, apart from the cache.
 */
using Microsoft.Extensions.Options;
using QlmServerUtils;
using Microsoft.AspNetCore.Http;
using System;

namespace QlmPortalNetCore.Services
{
    public partial class AffiliateService
    {
        private const string _ = nameof(AffiliateService);

        /// <summary>
        /// Group from the last lookup; null means the next call looks up again, including after a
        /// lookup that itself returned null.
        /// </summary>
        private QlmUserGroup? _currentAffiliate = null;

        /// <summary>
        /// Affiliate ID the cached group was fetched for, compared by string value with the
        /// session's ID to decide whether the cache still applies.
        /// </summary>
        private string? _cachedAffiliateId = null;

        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly QlmPortalApp _portalApp;

        /// <summary>
        /// The portal app supplies the group lookup used by GetCurrentAffiliate.
        /// </summary>
        public AffiliateService(

            IHttpContextAccessor httpContextAccessor,
            QlmPortalApp portalApp

            )
        {
            _httpContextAccessor = httpContextAccessor;
            _portalApp = portalApp;
        }


        /// <summary>
        /// A null session or profile yields a null ID, which is still passed to the lookup and
        /// cached like any other ID. Any exception is logged as an error event and turns into a
        /// null result.
        /// </summary>
        public QlmUserGroup? GetCurrentAffiliate(QlmPortalSession? portalSession)
        {

            try
            {
                var currentAffiliateId = portalSession?.UserProfile?.AffiliateID;

                // A cache hit needs both a non-null group and a matching ID: with "A1" cached and
                // "A1" in the session it returns at once, while "B2" in the session falls through
                // to a fresh lookup.
                if (this._currentAffiliate != null && this._cachedAffiliateId == currentAffiliateId) return this._currentAffiliate;

                // The lookup result replaces the cached group even when it is null.
                this._currentAffiliate = _portalApp.GetCachedUserGroup(currentAffiliateId, portalSession);

                // Logs an information event whose detail ends with the affiliate ID just looked
                // up.
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(ResourceStrings.GetString(39605), BlobArrayReader.GetInt32(16), QlmPortalApp.EventType.Information, ResourceStrings.GetString(39523), "", $"{ResourceStrings.GetString(36787)}{currentAffiliateId}");

                // Set only after the lookup and the log succeed; if either throws, the old ID
                // stays and the catch returns null.
                this._cachedAffiliateId = currentAffiliateId;


            }
            catch (Exception ex)
            {
                QlmPortalNetCore.Components.Pages.QlmPortal.LogEvent(ResourceStrings.GetString(39605), BlobArrayReader.GetInt32(118), QlmPortalApp.EventType.Error, ResourceStrings.GetString(39523), "", $"{ResourceStrings.GetString(32924)}{ex.Message}");
                // Returns null even if a group is still cached, so a failure looks to callers like
                // a missing affiliate.
                return null;
            }

            return this._currentAffiliate;
        }

        /// <summary>
        /// Both fields are reset so the next GetCurrentAffiliate call looks the group up again even
        /// when the session's affiliate ID has not changed.
        /// </summary>
        public void ClearCache()
        {
            this._currentAffiliate = null;
            this._cachedAffiliateId = null;
        }


        /// <summary>
        /// Like every Can… method below, resolves the affiliate through the cache, answers false
        /// when none is found and otherwise returns the group's flag of the same name, so a failed
        /// lookup denies the action.
        /// </summary>
        public bool CanCreateKeys(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanCreateKeys;
        }

        public bool CanActivateKeys(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanActivateKeys;
        }


        public bool CanReleaseKeys(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanReleaseKeys;
        }


        public bool CanDeleteKeys(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanDeleteKeys;
        }


        public bool CanEditLicense(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanEditLicense;
        }


        public bool CanRevokeKeys(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanRevokeKeys;
        }


        public bool CanSendMail(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanSendMail;
        }


        public bool CanCreateCustomers(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanCreateCustomers;
        }


        public bool CanDeleteCustomers(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanDeleteCustomers;
        }


        public bool CanExportKeys(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanExportKeys;
        }


        public bool CanSetExpiryDuration(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanSetExpiryDuration;
        }


        public bool CanSetExpiryDate(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanSetExpiryDate;
        }


        public bool CanSetMaintenancePlan(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanSetMaintenancePlan;
        }


        public bool CanSetGenericLicense(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanSetGenericLicense;
        }


        public bool CanRenewSubscription(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanRenewSubscription;
        }


        public bool CanSetFloatingSeats(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanSetFloatingSeats;
        }


        public bool CanSetFeatures(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanSetFeatures;
        }


        public bool CanSetProductProperties(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanSetProductProperties;
        }


        public bool CanSeeAllData(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanSeeAllData;
        }


        public bool CanViewAnalytics(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanViewAnalytics;
        }


        public bool CanSeeAllOrganizations(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanSeeAllOrganizations;
        }

        public bool CanLoginToMobileApp(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanLoginToMobileApp;
        }

        public bool CanAccessLicenseServerEncryptionKeys(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.CanAccessLicenseServerEncryptionKeys;
        }


        /// <summary>
        /// Falls back to -1 when no affiliate resolves, unlike GetDefaultMaintenancePlanDuration,
        /// which falls back to 0.
        /// </summary>
        public long GetDefaultExpiryDuration(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return -1;

            return affiliate.DefaultExpiryDuration;
        }


        public long GetDefaultMaintenancePlanDuration(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return 0;

            return affiliate.DefaultMaintenancePlanDuration;
        }


        /// <summary>
        /// No affiliate means the maintenance plan is not enabled by default.
        /// </summary>
        public bool GetMaintenancePlanEnabledByDefault(QlmPortalSession portalSession)
        {
            QlmUserGroup? affiliate = GetCurrentAffiliate(portalSession);

            if (affiliate == null) return false;

            return affiliate.MaintenancePlanEnabledByDefault;
        }


        /// <summary>
        /// Checks only the group passed in, without the cache: null fails first, then an
        /// AffiliateID that is null, empty or whitespace. When onInvalid is given, it receives a
        /// message for the first failed check only; for example, a group whose AffiliateID is " "
        /// produces the second message and false.
        /// </summary>
        public static bool IsAffiliateValid(QlmUserGroup? affiliate, Action<string>? onInvalid = null)
        {
            if (affiliate == null)
            {
                if (onInvalid != null)
                {
                    onInvalid(ResourceStrings.GetString(33055));
                }

                return false;
            }

            if (String.IsNullOrWhiteSpace(affiliate.AffiliateID))
            {
                if (onInvalid != null)
                {
                    onInvalid(ResourceStrings.GetString(33437));
                }

                return false;
            }


            // A non-null group with any non-whitespace AffiliateID passes; its permission flags
            // are not checked here.
            return true;
        }
    }
}
