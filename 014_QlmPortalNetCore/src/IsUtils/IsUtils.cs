/*
 * Returns true when either value's set bits all lie within the other's, so a zero in either always
 * matches.
 */
using Microsoft.Win32;


namespace IsUtils
{
	public class IsUtils
	{
		static public bool CompareFlag(int n1, int n2)
		{
			if (((n1 & n2) == n2) || ((n1 & n2) == n1))
				return true;
			else
				return false;
		}
	}
}
