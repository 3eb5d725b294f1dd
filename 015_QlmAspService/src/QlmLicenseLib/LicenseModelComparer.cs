/*
 * Ranks boxed int or long license model codes so that 1, 4 and 7 come first, then 3, 6 and 9, then
 * 2, 5 and 8; a value that is not an int or long compares as greater.
 */
using System.Collections.Generic;

namespace QlmLicenseLib
{
	/// <summary>
	/// Summary description for LicenseModelComparer.
	/// </summary>
	public class LicenseModelComparer : IComparer<object>
	{
		public int Compare(object licenseModelA, object licenseModelB)
		{
			int ret;
			try
			{
				// A boxed int must be unboxed as int before widening to long; any other type
				// throws and lands in the catch.
				long a = licenseModelA is long ? (long)licenseModelA : (long)(int)licenseModelA;
				long b = licenseModelB is long ? (long)licenseModelB : (long)(int)licenseModelB;

				if (a == b)
					ret = 0;
				else if (a == 1 || a == 4 || a == 7)
					ret = -1;
				else if (a == 3 || a == 6 || a == 9)
				{
					// For example, Compare(3, 5) returns -1 while Compare(5, 3) returns 1.
					if (b == 2 || b == 5 || b == 8)
						ret = -1;
					else
						ret = 1;
				}
				else if (a == 2 || a == 5 || a == 8)
				{
					if (b == 0)
						ret = -1;
					else
						ret = 1;
				}
				else
					ret = 1;
			}
			catch { return 1; }
			return ret;
		}
	}
}
