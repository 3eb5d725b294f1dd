using System;

namespace QlmLicenseLib
{
	/// <summary>
	/// Predefined registry root handles.
	/// </summary>
	public static class RegHive
	{
		/// <summary>
		/// The high bit marks these as predefined root handles, so they are passed to the registry
		/// calls as-is and never closed.
		/// </summary>
		public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
		public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
	}
}
