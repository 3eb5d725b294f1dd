// Written for the build: one row (caption and value) of the licence information page, as
// QlmLicenseInfo.cshtml.cs makes them; no file of the code base holds this class.
namespace TelbeDex.Pages
{
    public class LicenseInfoItem
    {
        public string Caption { get; set; }
        public string Value { get; set; }

        public LicenseInfoItem(string caption, string value)
        {
            Caption = caption;
            Value = value;
        }
    }
}
