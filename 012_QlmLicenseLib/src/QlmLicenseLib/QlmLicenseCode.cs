/*
 * Both methods pass license response text to LicenseResponseParser.ParseResults with this license:
 * one fills a caller-supplied info object and returns the parser's success flag, the other creates
 * a fresh object and returns it.
 */
using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public bool ParseResultsEx(string results, ILicenseInfo licenseInfo, ref string message)
        {
            bool __result = LicenseResponseParser.ParseResults(this, results, ref licenseInfo, ref message);
            return __result;
        }

        public ILicenseInfo ParseResultsEx2(string results, ref string message)
        {
            ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            // The parser's boolean result is discarded here, so callers see the outcome only
            // through message and the returned object.
            LicenseResponseParser.ParseResults(this, results, ref licenseInfo, ref message);
            ILicenseInfo __result = licenseInfo;
            return __result;
        }
    }
}
