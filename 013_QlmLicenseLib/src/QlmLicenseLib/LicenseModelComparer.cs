/*
 * Orders boxed license-model numbers (long or int) by fixed value groups. Equal values give 0, and
 * unmatched cases or any unboxing failure give 1.
 */
using System;
using System.Collections.Generic;

namespace QlmLicenseLib
{
   public class LicenseModelComparer : IComparer<object>
   {
      public int Compare(Object licenseModelA, Object licenseModelB)
      {
         Int64 qlmLicenseModelA;
         Int64 qlmLicenseModelB;
         try
         {
            // Unboxing needs the exact boxed type, so a long is read directly and anything else is
            // cast as int. A null or another type throws into the empty catch.
            if (licenseModelA is Int64)
               qlmLicenseModelA = (Int64)licenseModelA;
            else
               qlmLicenseModelA = (int)licenseModelA;

            if (licenseModelB is Int64)
               qlmLicenseModelB = (Int64)licenseModelB;
            else
               qlmLicenseModelB = (int)licenseModelB;

            if (qlmLicenseModelA == qlmLicenseModelB)
               return (0);

            // An A of 1, 4 or 7 comes before any unequal B.
            if ((qlmLicenseModelA == 1) || (qlmLicenseModelA == 4) || (qlmLicenseModelA == 7))
               return (-1);

            // For example, Compare(3, 5) is -1, while Compare(3, 4) is 1.
            if ((qlmLicenseModelA == 3) || (qlmLicenseModelA == 6) || (qlmLicenseModelA == 9))
            {
               if ((qlmLicenseModelB == 2) || (qlmLicenseModelB == 5) || (qlmLicenseModelB == 8))
                  return (-1);
               else
                  return (1);
            }

            // Compare(5, 0) is -1, while Compare(5, 3) falls through to 1.
            if ((qlmLicenseModelA == 2) || (qlmLicenseModelA == 5) || (qlmLicenseModelA == 8))
            {
               if (qlmLicenseModelB == 0)
                  return (-1);
            }
         }
         catch
         {
         }
         return (1);
      }
   }
}
