/*
 * Stops with a message unless LicenseCheck reports the enterprise edition, then sets up the global
 * AutoMapper mappings between the QLM customer types and the Office 365 contact types. It then
 * picks a mode. With command-line arguments it joins them into one lowercase switch string and
 * starts one sync direction on an AddContacts form. With no arguments it runs the MainFrm window.
 * An exception thrown during these steps is shown in a message box and sets the exit code to 1.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AutoMapper;
using QLM.Internal;
using QlmLicenseLib;

static class Program
{
    #region Win32
    const int ATTACH_PARENT_PROCESS = -1;
    [DllImport("kernel32.dll", EntryPoint = "AttachConsole")]
    static extern bool AttachConsole(int dwProcessId);
    #endregion

    /// <summary>
    /// WinForms windows and message boxes, used in both modes, need a single-threaded apartment.
    /// </summary>
    [STAThread]
    static void Main(string[] cmdline)
    {
        try
        {
            // This runs before any other setup. On failure Main returns normally, so the exit code
            // stays 0.
            if (!QlmEnterpriseEditionCheck())
            {
                MessageBox.Show(
                    "You need to have QLM Enterprise installed and activated to use the QlmOffice365 tool.", "QLM",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // This must come before any mapping in either mode, because it sets AutoMapper's
            // static global configuration.
            InitializeApp();

            if (cmdline.Length != 0)
            {
                var pName = "";
                foreach (var param in cmdline)
                {
                    // Arguments are lowercased and joined with no separator. So "/FromO365"
                    // "/ToQLM" and the single argument "/fromo365/toqlm" both select the same
                    // case.
                    pName += param.ToString().ToLower();
                }

                var import =
                    new QlmOffice365.ImportToOffice365(
                        QlmOffice365.Properties.Settings.Default.o365AuthorityUrl,
                        QlmOffice365.Properties.Settings.Default.applicationID);

                var frmMain = new QlmOffice365.AddContacts();
                // A switch string that matches none of the four cases does nothing, and the
                // process then exits.
                switch (pName)
                {
                    case "/fromo365/toqlm":
                        frmMain.AddContastsAsync(false);
                        break;
                    case "/fromo365/toqlm/overwrite":
                        frmMain.AddContastsAsync(true);
                        break;
                    case "/fromqlm/too365":
                        frmMain.ImportContactFromQLMAsync(false);
                        break;
                    case "/fromqlm/too365/overwrite":
                        frmMain.ImportContactFromQLMAsync(true);
                        break;
                }
            }
            else
            {
                // Both settings must be made before the first window is created.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new QlmOffice365.MainFrm());
            }
        }
        catch (Exception ex)
        {
            // Report the error and return a failure code
            Environment.ExitCode = 1;
            MessageBox.Show(ex.Message, "QLM", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private static void InitializeApp()
    {
        // Maps both ways between QlmCustomerInfo and Customer, from Contacts to the
        // IQlmCustomerInfo interface, and from QlmCustomerInfo to Contacts.
        Mapper.Initialize(cfg =>
        {
            cfg.CreateMap<QlmCustomerInfo, QlmOffice365.Customer>();
            cfg.CreateMap<QlmOffice365.Customer, QlmCustomerInfo>();

            cfg.CreateMap<QlmOffice365.Contacts, IQlmCustomerInfo>();
            cfg.CreateMap<QlmCustomerInfo, QlmOffice365.Contacts>();
        });
    }

    private static bool QlmEnterpriseEditionCheck()
    {
        var _Lic = new LicenseCheck();
        string Msg = string.Empty;

        return _Lic.IsEnterpriseEdition();
    }
}
