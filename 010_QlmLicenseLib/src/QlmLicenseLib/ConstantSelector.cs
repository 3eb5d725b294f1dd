/*
 * Builds a fixed six-character secure string from literal characters, and maps an integer code to
 * a fixed negative constant by its offset from 65.
 */
namespace QlmLicenseLib
{
	internal class ConstantSelector
	{
		internal static System.Security.SecureString CreateSecureCode()
		{
			System.Security.SecureString secureString = SecureStringFactory.vye();
			SecureStringAppender.vyi(secureString, 'C');
			SecureStringAppender.vyi(secureString, 'a');
			SecureStringAppender.vyi(secureString, 'n');
			SecureStringAppender.vyi(secureString, 'a');
			SecureStringAppender.vyi(secureString, 'd');
			SecureStringAppender.vyi(secureString, 'a');
			return secureString;
		}

		internal static int SelectConstant(int value)
		{
			// Offsets are measured from 65, so 65 maps to -128 and 69 (offset 4) maps to -121; any
			// unlisted offset, including every input below 65, yields -1.
			switch (value - 65)
			{
				case 0:
					return -128;
				case 4:
					return -121;
				case 3:
					return -127;
				case 1:
					return -125;
				case 5:
					return -119;
				case 10:
					return -114;
				case 8:
					return -13;
				case 13:
					return -31;
				case 7:
					return -23;
				case 9:
					return -22;
				case 11:
					return -21;
				case 15:
					return -118;
				case 24:
					return -24;
				case 18:
					return -20;
				default:
					return -1;
			}
		}
	}
}
