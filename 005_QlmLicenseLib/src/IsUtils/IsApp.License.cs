// IsApp.GetM_License, as its caller (LicenseActivator of this part) calls it: the application's licence object,
// made on first use with the given constructor arguments and kept in m_License.
using QlmLicenseLib;

namespace IsUtils
{
	public partial class IsApp
	{
		public static QlmLicense m_License;

		public static QlmLicense GetM_License(bool initialize, string productName, string productGuid, string encryptionKey, bool useSettingsFile)
		{
			if (m_License == null)
			{
				m_License = new QlmLicense(initialize, productName, productGuid, encryptionKey, useSettingsFile);
			}
			return m_License;
		}
	}
}
