/*
 * CompareFlag reports whether either integer's set bits all lie within the other's.
 */
namespace IsUtils
{
    public class IsUtils
    {
        public static bool CompareFlag(int n1, int n2)
        {
            // 6 and 2 give true; 5 and 2 AND to 0, which matches neither value, so false.
            if ((n1 & n2) == n2 ||
                (n1 & n2) == n1)
            {
                return true;
            }

            return false;
        }
    }
}
