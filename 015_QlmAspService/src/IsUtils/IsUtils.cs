/*
 * Holds a bitmask helper that tests whether one flag set contains the other.
 */
using System.Net.Sockets;
namespace IsUtils
{
    /// <summary>
    /// Summary description for IsUtils.
    /// </summary>
    public class IsUtils
    {
        #region 构造函数

        // 构造函数
        public IsUtils()
        {
        }
        #endregion //构造函数

        #region 主函数

        //判断位操作
        public static bool CompareFlag(int n1, int n2)
        {
            // True when one value's bits all lie within the other's: 6 and 2 pass since 6&2 is 2,
            // and 5 and 2 fail since 5&2 is 0.
            if (((n1 & n2) == n2) || ((n1 & n2) == n1))
            {
                return true;
            }
            return false;
        }

        #endregion //主函数
    }
}
