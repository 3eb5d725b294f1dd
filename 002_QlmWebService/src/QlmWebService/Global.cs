/*
 * Process-wide static state for the web service: license status, a logging level, event source and
 * category names, cached server objects, and seven refresh flags. All the flags start true so the
 * first consumer loads its data. QlmWebServiceHelper.GetServerPropertyMgr reads
 * RefreshServerProperties, sets it to true when it builds a new manager and sets it to false after
 * loading. The class takes no locks itself; the helper serializes the server-property path with
 * its own lock object.
 */
using QlmServerUtils;
using QlmServerHelper;
using System;
using System.Collections;
using System.Globalization;
using System.ServiceModel;
using ZallaTra;
using IsUtils;
using QlmLicenseLib;
using CalneLio;

namespace QlmWebService
{
    public class Global
    {
        public static Boolean licenseValid = false;
        public static String licenseMessage = string.Empty;
        /// <summary>
        /// QlmWebServiceHelper.LoggingLevel reads this field, but WriteEventLog filters on the
        /// logging level in the configured settings instead.
        /// </summary>
        public static Int32 loggingLevel = 3;
        // The source and category names the server's events are logged under.
        public const string QlmServiceSource = "QlmLicenseService";
        public const string QlmServiceSourceAPI = "QlmApi";
        public const string QlmWebServiceEventCategory = "QlmWebService";
        public const string EventIdUpdateDataSetEx = "UpdateDataSetEx";

        /// <summary>
        /// Setting one of these flags back to true makes its next reader reload instead of reusing
        /// its cache.
        /// </summary>
        private static bool refreshLoggingLevel = true;
        private static bool refreshServerProperties = true;
        private static bool refreshProducts = true;
        private static bool refreshExtensions = true;
        private static bool refreshServerInfo = true;
        private static bool refreshLicenseSettingsTemplates = true;
        private static bool refreshUserGroups = true;

        public static ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable;
        /// <summary>
        /// A non-generic Hashtable, so keys and values are typed as object and readers must cast
        /// what they fetch.
        /// </summary>
        public static Hashtable activationsInProgress = new Hashtable();
        /// <summary>
        /// Built lazily by QlmWebServiceHelper.GetServerPropertyMgr under its lock and reused by
        /// later calls.
        /// </summary>
        public static QlmServerPropertyMgr serverPropertyMgr;
        public static QlmProductMgr productMgr;
        public static DbInfoDs.DbInfoRow serverInfo;
        public static CultureInfo eventLogCulture;

        /// <summary>
        /// These static properties only wrap the private flags, with no locking or side effects on
        /// set.
        /// </summary>
        public static Boolean RefreshLoggingLevel
        {
            get
            {
                return refreshLoggingLevel;
            }
            set
            {
                refreshLoggingLevel = value;
            }
        }
        public static Boolean RefreshServerProperties
        {
            get
            {
                return refreshServerProperties;
            }
            set
            {
                refreshServerProperties = value;
            }
        }
        public static Boolean RefreshProducts
        {
            get
            {
                return refreshProducts;
            }
            set
            {
                refreshProducts = value;
            }
        }
        public static Boolean RefreshExtensions
        {
            get
            {
                return refreshExtensions;
            }
            set
            {
                refreshExtensions = value;
            }
        }
        public static Boolean RefreshServerInfo
        {
            get
            {
                return refreshServerInfo;
            }
            set
            {
                refreshServerInfo = value;
            }
        }
        public static Boolean RefreshLicenseSettingsTemplates
        {
            get
            {
                return refreshLicenseSettingsTemplates;
            }
            set
            {
                refreshLicenseSettingsTemplates = value;
            }
        }
        public static Boolean RefreshUserGroups
        {
            get
            {
                return refreshUserGroups;
            }
            set
            {
                refreshUserGroups = value;
            }
        }
    }
}
