// QlmLicense.SetBase64EncodedAssemblyLocation, which QlmFloatingLicenseMgr.Initialize calls and no copy
// of the class holds, written from that call: it keeps the location it is given.
namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        private string base64EncodedAssemblyLocation;

        public void SetBase64EncodedAssemblyLocation(string location)
        {
            base64EncodedAssemblyLocation = location;
        }
    }
}
