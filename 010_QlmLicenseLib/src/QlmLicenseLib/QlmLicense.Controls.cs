// Written for the build: the QlmLicense members that part 010's licence controls and dialogs call and no copy holds:
// ReportErrors (read by DorleNor.QlmBaseControl: whether a failed machine-level store of the control's data is
// reported to the user) and GetResourceString (the dialogs' and wizard pages' texts by resource name: the library ships
// no resource file holding them, so the texts they name are here in plain English; another name returns itself).
using System.Collections.Generic;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        public bool ReportErrors { get; set; }

        private static readonly Dictionary<string, string> controlTexts = new Dictionary<string, string>
        {
            { "LicensedTo", "Licensed to:" },
            { "BundleProductInformationHeading", "Product information" },
            { "LicenseIdCaption", "License ID:" },
            { "ExpiryDateCaption", "Expiry date:" },
            { "NumLicensesCaption", "Number of licenses:" },
            { "OK", "OK" },
            { "Unlimited", "Unlimited" },
            { "ActivateOnline", "Activate online" },
            { "ActivateOffline", "Activate offline" },
        };

        internal static string GetResourceString(string name)
        {
            return controlTexts.TryGetValue(name, out string text) ? text : name;
        }
    }
}
