/*
 * Ranks boxed int or long license model values by fixed number groups rather than by numeric
 * order.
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
        long num1;

        // A boxed int can't be unboxed straight to long, so non-longs are unboxed as int; any
        // other type throws and the catch returns 1.
        if (!(licenseModelA is long))
        {
          num1 = (long) (int) licenseModelA;
        }
        else
        {
          num1 = (long) licenseModelA;
        }

        long num2;

        if (!(licenseModelB is long))
        {
          num2 = (long) (int) licenseModelB;
        }
        else
        {
          num2 = (long) licenseModelB;
        }

        if (num1 == num2)
        {
          return 0;
        }

        if (num1 == 1L || num1 == 4L || num1 == 7L)
        {
          return -1;
        }

        if (num1 == 3L || num1 == 6L || num1 == 9L)
        {
          // For example, Compare(3, 5) gives -1 but Compare(3, 0) gives 1.
          return (num2 == 2L || num2 == 5L || num2 == 8L) ? -1 : 1;
        }

        if (num1 == 2L || num1 == 5L || num1 == 8L)
        {
          return (num2 == 0L) ? -1 : 1;
        }
      }
      catch
      {
      }
      return 1;
    }
  }
}
