/*
 * Orders license model codes for sorting, taking each argument as a boxed int or long and ranking
 * them by fixed rules between groups of ELicenseModel values. Equal codes give 0, and a per-user
 * first argument gives -1. Site, node and campus codes sort before per-processor and per-core
 * codes and after all others. Any pair the rules do not cover, and any argument that cannot be
 * unboxed, gives 1.
 */
using QlmLicenseLib;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace QlmLicenseLib
{
    public class LicenseModelComparer : IComparer<object>
    {
        //-------------------------------------------------------------------------
        public int Compare(object licenseModelA, object licenseModelB)
        {
            try
            {
                // A boxed short, a string or null fails this cast to int, and the catch below
                // turns that into a result of 1.
                long obj1 = licenseModelA is long?(long)licenseModelA:(int)licenseModelA;
                long obj2 = licenseModelB is long ? (long)licenseModelB : (int)licenseModelB;

                if (obj1 == obj2) return 0;

                if (obj1 == (int)ELicenseModel.ePerUser)
                    return -1;

                if ((obj1 == (int)ELicenseModel.eSite) || (obj1 == (int)ELicenseModel.eNode) || (obj1 == (int)ELicenseModel.eCampus))
                {
                    if ((obj2 == (int)ELicenseModel.ePerPhysicalProcessor) || (obj2 == (int)ELicenseModel.ePerProcessor) || (obj2 == (int)ELicenseModel.ePerCore))
                        return -1;
                    return 1;
                }

                if ((obj1 == (int)ELicenseModel.ePerProcessor) || (obj1 == (int)ELicenseModel.ePerPhysicalProcessor) || (obj1 == (int)ELicenseModel.ePerCore))
                {
                    if ((obj2 == (int)ELicenseModel.eSite) || (obj2 == (int)ELicenseModel.eNode) || (obj2 == (int)ELicenseModel.eCampus) ||
                        (obj2 == (int)ELicenseModel.ePerNode))
                        return -1;

                    // Against named-user or per-user codes a processor-family code sorts after;
                    // against every other code it sorts before.
                    if ((obj2 == (int)ELicenseModel.eNamedUser) || (obj2 == (int)ELicenseModel.ePerUser))
                        return 1;

                    return -1;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message);
            }
            return 1;
        }
    }
}
