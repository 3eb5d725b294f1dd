/*
 * Declares an internal class holding only a private static Initialize method.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.Win32;

internal class Module1
{
	private static void Initialize()
	{

	}
}
