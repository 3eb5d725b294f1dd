/*
 * Orders boxed int or long codes for sorting: codes 1, 7 and 4 come ahead of every other code, and
 * codes 3, 6 and 9 also order by value among themselves.
 */
using System.Collections.Generic;

namespace QlmLicenseLib
{
	public class LicenseModelComparer : IComparer<object>
	{
		public int Compare(object licenseModelA, object licenseModelB)
		{
			try
			{
				// An int or long becomes a long; any other type, or null, throws and falls to the
				// catch, which returns 1.
				long num = ((!(licenseModelA is long)) ? ((int)licenseModelA) : ((long)licenseModelA));
				long num2 = ((!(licenseModelB is long)) ? ((int)licenseModelB) : ((long)licenseModelB));
				if (num == num2)
				{
					return 0;
				}
				// Codes within the same group order by value.
				if ((num == 1 || num == 7 || num == 4) && (num2 == 1 || num2 == 7 || num2 == 4))
				{
					return num.CompareTo(num2);
				}
				if ((num == 3 || num == 6 || num == 9) && (num2 == 3 || num2 == 6 || num2 == 9))
				{
					return num.CompareTo(num2);
				}
				// Codes 1, 7 and 4 always sort before any code outside that group.
				if (num == 1L)
				{
					return -1;
				}
				switch (num)
				{
				case 7L:
					return -1;
				case 4L:
					return -1;
				}
				// From here the first code is outside 1, 7, 4, 3, 6 and 9; codes 2, 5 and 8 come
				// before 0 only, and any other first code returns 1.
				if (num != 3 && num != 6 && num != 9)
				{
					if (num != 2 && num != 5 && num != 8)
					{
						return 1;
					}
					if (num2 == 0)
					{
						return -1;
					}
					return 1;
				}
				// A first code of 3, 6 or 9 comes before 2, 5 and 8 and after any other code; for
				// example, Compare(3, 5) gives -1 and Compare(3, 0) gives 1.
				if (num2 == 2 || num2 == 5 || num2 == 8)
				{
					return -1;
				}
				return 1;
			}
			catch
			{
			}
			return 1;
		}
	}
}
