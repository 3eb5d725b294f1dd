/*
 * Defines a base license engine whose virtual members report license data such as product,
 * version, expiration, seat count and evaluation state, plus an internal accessor for strings in
 * the embedded MelleVio.Strings resource. The base methods return fixed negative answers and the
 * properties only read private fields, so useful values come from subclasses that override them.
 * The resource class builds one ResourceManager on first use, and every string property looks up a
 * fixed key with the shared Culture value. The two types do not call each other here.
 */
using System;
using System.Data;
using System.Globalization;
using System.Resources;

namespace MelleVio
{
    /// <summary>
    /// Every member is virtual, so a subclass can replace decoding, validation and any property;
    /// MachineID is the only value a caller can change after construction.
    /// </summary>
    public class LicenseEngineBase
    {
        /// <summary>
        /// No initializer or constructor in this class assigns these readonly fields, so unless a
        /// subclass overrides the matching property the getters yield defaults: 0 for the integers,
        /// null for the strings, DateTime.MinValue for the date, false for the flag and the zero
        /// value of ELicenseType.
        /// </summary>
        private readonly int m_productId;
        private readonly int m_majorVersion;
        private readonly int m_minorVersion;
        private readonly int m_expirationMonth;
        private readonly int m_expirationYear;
        private readonly int m_expirationDay;
        private readonly System.DateTime m_expirationDate;
        private readonly int m_expirationDuration;
        private readonly int m_numberOfLicenses;
        private readonly string m_encryptionKey;
        /// <summary>
        /// The one mutable field: it starts as null and changes only through the MachineID setter.
        /// </summary>
        private string m_machineId;
        private readonly ELicenseType m_licenseType;
        private readonly bool m_isEvaluation;
        private readonly ELicenseType m_licenseTypePrefix;

        /// <summary>
        /// Reports failure without reading either argument, so a caller holding a plain base
        /// instance never gets a decoded key.
        /// </summary>
        public virtual bool Decode(string encKey, string strEncryptionKey)
        {
            return false;
        }

        /// <summary>
        /// Always false here, so a plain base instance is never treated as valid.
        /// </summary>
        public virtual bool IsValid()
        {
            return false;
        }

        /// <summary>
        /// Returns an empty string rather than null, so callers can compare or concatenate without
        /// a null check.
        /// </summary>
        public virtual string Prefix()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns 0 in the base class; the unsigned type keeps any identifier non-negative.
        /// </summary>
        public virtual uint LicenseID()
        {
            return 0;
        }

        /// <summary>
        /// Returns -1 for every featureSet value, including 0 and negatives, without inspecting the
        /// argument.
        /// </summary>
        public virtual int Features(int featureSet)
        {
            return -1;
        }

        public virtual int ProductID
        {
            get
            {
                return m_productId;
            }
        }

        public virtual int MajorVersion
        {
            get
            {
                return m_majorVersion;
            }
        }

        public virtual int MinorVersion
        {
            get
            {
                return m_minorVersion;
            }
        }

        public virtual int ExpirationMonth
        {
            get
            {
                return m_expirationMonth;
            }
        }

        public virtual int ExpirationYear
        {
            get
            {
                return m_expirationYear;
            }
        }

        public virtual int ExpirationDay
        {
            get
            {
                return m_expirationDay;
            }
        }

        /// <summary>
        /// Stored apart from the day, month and year fields; this class does not derive one from
        /// the others.
        /// </summary>
        public virtual System.DateTime ExpirationDate
        {
            get
            {
                return m_expirationDate;
            }
        }

        public virtual int ExpirationDuration
        {
            get
            {
                return m_expirationDuration;
            }
        }

        public virtual int NumberOfLicenses
        {
            get
            {
                return m_numberOfLicenses;
            }
        }

        public virtual string EncryptionKey
        {
            get
            {
                return m_encryptionKey;
            }
        }

        /// <summary>
        /// Unlike the other properties this one has a setter, so a caller can record a machine
        /// identifier after the object exists; the value is stored exactly as given, null included.
        /// </summary>
        public virtual string MachineID
        {
            get
            {
                return m_machineId;
            }
            set
            {
                m_machineId = value;
            }
        }

        public virtual ELicenseType LicenseType
        {
            get
            {
                return m_licenseType;
            }
        }

        public virtual bool IsEvaluation
        {
            get
            {
                return m_isEvaluation;
            }
        }

        /// <summary>
        /// Typed separately from the string returned by Prefix(); neither is derived from the other
        /// here.
        /// </summary>
        public virtual ELicenseType LicenseTypePrefix
        {
            get
            {
                return m_licenseTypePrefix;
            }
        }
    }

    /// <summary>
    /// Strongly typed access to the "MelleVio.Strings" resources embedded in this assembly.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class MelleVioRes {
        /// <summary>
        /// Null until the ResourceManager getter first runs; afterwards it holds the one manager
        /// reused by every string lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Stays null unless Culture is set; a null culture passed to GetString makes the manager
        /// use the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Instances carry no state; every member is static.
        /// </summary>
        internal MelleVioRes() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // MelleVio.Strings is the manifest base name looked up in this class's own
                    // assembly, so if no resource is embedded under that name GetString throws
                    // MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelleVio.Strings", typeof(MelleVioRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each LocalizedStringNN property returns the entry for one fixed key; GetString returns
        /// null when that key is missing from both the requested culture and the neutral resources.
        /// </summary>
        internal static string LocalizedString01 {
            get {
                return ResourceManager.GetString("Condition_CodeflowElementIGNR", resourceCulture);
            }
        }

        internal static string LocalizedString02 {
            get {
                return ResourceManager.GetString("Actions_DisplayMessageEXEC", resourceCulture);
            }
        }

        internal static string LocalizedString03 {
            get {
                return ResourceManager.GetString("Actions_FilterTypesEXEC", resourceCulture);
            }
        }

        internal static string LocalizedString04 {
            get {
                return ResourceManager.GetString("Condition_CodeflowElementSTEP", resourceCulture);
            }
        }

        internal static string LocalizedString05 {
            get {
                return ResourceManager.GetString("Actions_TrackCoverageEXEC", resourceCulture);
            }
        }

        internal static string LocalizedString06 {
            get {
                return ResourceManager.GetString("Actions_TrackFunctionCoverageEXEC", resourceCulture);
            }
        }

        internal static string LocalizedString07 {
            get {
                return ResourceManager.GetString("Events_ExceptionFILTR", resourceCulture);
            }
        }

        internal static string LocalizedString08 {
            get {
                return ResourceManager.GetString("Events_TaskReturnedFILTR", resourceCulture);
            }
        }

        internal static string LocalizedString09 {
            get {
                return ResourceManager.GetString("Events_TaskExceptionFILTR", resourceCulture);
            }
        }

        internal static string LocalizedString10 {
            get {
                return ResourceManager.GetString("Events_TaskCreatedFILTR", resourceCulture);
            }
        }

        internal static string LocalizedString11 {
            get {
                return ResourceManager.GetString("Events_ThreadCreatedFILTR", resourceCulture);
            }
        }

        internal static string LocalizedString12 {
            get {
                return ResourceManager.GetString("Events_CreateProcessFILTR", resourceCulture);
            }
        }

        internal static string LocalizedString13 {
            get {
                return ResourceManager.GetString("Events_ModuleLoadFILTR", resourceCulture);
            }
        }

        internal static string LocalizedString14 {
            get {
                return ResourceManager.GetString("Events_BreakpointHitFILTR", resourceCulture);
            }
        }

        internal static string LocalizedString15 {
            get {
                return ResourceManager.GetString("Events_StepCompletedFILTR", resourceCulture);
            }
        }

        internal static string LocalizedString16 {
            get {
                return ResourceManager.GetString("Events_StepRequestFILTR", resourceCulture);
            }
        }

        internal static string LocalizedString17 {
            get {
                return ResourceManager.GetString("Actions_IncludeExcludeCodeEXEC", resourceCulture);
            }
        }

        internal static string LocalizedString18 {
            get {
                return ResourceManager.GetString("Methods_WaitForEventMETHD", resourceCulture);
            }
        }

        internal static string LocalizedString19 {
            get {
                return ResourceManager.GetString("Methods_GetDebugEventMETHD", resourceCulture);
            }
        }

        internal static string LocalizedString20 {
            get {
                return ResourceManager.GetString("Properties_ContinueStatusPROP", resourceCulture);
            }
        }

        internal static string LocalizedString21 {
            get {
                return ResourceManager.GetString("Properties_CallBackPROP", resourceCulture);
            }
        }

        internal static string LocalizedString22 {
            get {
                return ResourceManager.GetString("Properties_CallBackDataPROP", resourceCulture);
            }
        }

        internal static string LocalizedString23 {
            get {
                return ResourceManager.GetString("License_ComputedPackedInstructions", resourceCulture);
            }
        }
    }
}
