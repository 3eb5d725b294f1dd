/*
 * CompareFlag returns true when either value's set bits all lie within the other's.
 */
namespace IsUtils
{
    public class IsUtils
    {
        public IsUtils()
        {
        }
        public static bool CompareFlag(int n1, int n2)
        {
            if ((n1 & n2) == n2 || ((n1 & n2) == n1))
                return true;
            return false;
        }
    }
}
