/*
 * CompareFlag tests bit flags. It returns true when every set bit of one argument is also set in
 * the other: 6 and 2 give true, 4 and 2 give false.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Drawing.Imaging;
using System.ServiceProcess;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Net.Mail;
using Microsoft.Win32;

namespace PelreBex
{
    public class PelreBex
    {
        #region External Methods

        public static bool CompareFlag(int n1, int n2)
        {
            if (((n1 & n2) == n2) || ((n1 & n2) == n1))
            {
                return true;
            }

            return false;
        }

        #endregion

    }
}
