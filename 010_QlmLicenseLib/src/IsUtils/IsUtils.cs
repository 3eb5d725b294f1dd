using System.Security.Cryptography;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;

namespace IsUtils
{
    public class IsUtils
    {
        public IsUtils()
        {
        }

        // Compare flags on a list of integer flags, one method to compare each way
        public static bool CompareFlag(int n1, int n2)    // returns true if either flag is set
        {
            // True when either value's bits are all contained in the other, e.g. 6 and 2 match, 4
            // and 2 do not; a zero in either argument always matches.
            if ((n1 & n2) == n2 ||
                (n1 & n2) == n1)
                return true;
            return false;
        }
    }
}
