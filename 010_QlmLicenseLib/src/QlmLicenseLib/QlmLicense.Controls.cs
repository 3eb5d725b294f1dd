// Written for the build: the QlmLicense setting that part 010's licence controls read (DorleNor.QlmBaseControl) and
// no copy holds: whether a failed machine-level store of the control's data is reported to the user.
namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        public bool ReportErrors { get; set; }
    }
}
