/*
 * A plain holder for an installed program's name, version, install location and product code, each
 * a read/write property over a private field with no validation.
 */
namespace QlmLicenseLib
{
    internal class InstalledProgram
    {
        private string name;
        private string version;
        private string installLocation;
        private string productCode;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        public string InstallLocation
        {
            get { return installLocation; }
            set { installLocation = value; }
        }

        public string ProductCode
        {
            get { return productCode; }
            set { productCode = value; }
        }
    }
}
