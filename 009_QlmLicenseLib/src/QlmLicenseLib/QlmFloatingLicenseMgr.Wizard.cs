// Written for part 009: the empty XML floating-licence store the wizard's floating-licence page copies to a new store's
// path (010 DorleNor/v10/wizardPageFloatingLicense.cs, .ttf.cs); no file of the code base holds it or ships a template.
namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr
    {
        /// <summary>Path of an empty XML store (no seats), written once in the temporary folder by CreateFloatingLicenseFile.</summary>
        public static string XmlTemplatePath
        {
            get
            {
                string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "QlmFloatingLicenseTemplate.xml");
                if (!System.IO.File.Exists(path))
                {
                    new QlmFloatingLicenseMgr().CreateFloatingLicenseFile(path);
                }
                return path;
            }
        }
    }
}
