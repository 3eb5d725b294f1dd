// Written for the build: the example program of part 010's Windows Forms library (DorleNor), which has no start of
// its own. It opens one of the library's dialogs, named by the first argument, and prints what the dialog returned:
//   proxy   the proxy settings dialog (DorleNor.QlmProxySettingsFrm)
//   proxy2  the wizard's proxy settings dialog (DorleNor.v10.QlmProxySettingsFrm2)
//   express [url]  the express licence validation control (DorleNor.QlmExpressLicenseValidationControl) in a window,
//           its licence server at url (default http://127.0.0.1:9/qlmservice/qlmservice.asmx, this machine); type a
//           key and press its activate button: the window prints the control's message when it closes
//   activation [url]  the activation control (DorleNor.QlmActivationControl) in a window, as express
//   web [url]  the web activation control (DorleNor.QlmWebBasicActivationControl) in a window, as express
//   msgbox  the wizard's confirmation box (DorleNor.v10.QlmMsgBox): prints OK or Cancel
//   userpwd [user]  the user name and password dialog (DorleNor.v10.QlmUserPwdFrm): prints the user and the password's length
//   bundle  the bundle dialog (DorleNor.v10.QlmAddBundleProduct) on two products, one of them activated: prints the
//           product chosen
//   bundleinfo  the bundle product information dialog (DorleNor.v10.QlmBundleProductInfo) on a product with no
//           expiry date and three licences: prints what its labels show
//   deactivate [url] [key]  the deactivation dialog (DorleNor.v10.QlmDeactivateFrm) for an activation key on this
//           computer, its licence server at url (default this machine, port 9): prints the activations it listed. The
//           arguments go plain (the library's EncryptArgs off): the key the library encrypts them with is a hidden value.
//           For part 002's server give its REST address (its SOAP reply lists nothing here).
//   customer [url] [auto]  the customer information form (QlmLicenseLib.CustomerInformationFrm), its licence server
//           at url (default this machine, port 9, REST): with auto it types a key and an e-mail address and presses OK;
//           prints what the form returned and the server's reply (arguments plain, as for deactivate)
//   database [connection string] [auto]  the database connection dialog (DorleNor.v10.QlmConnectToDbFrm2) on a
//           connection string (default Server=127.0.0.1;Database=qlm): prints the server and database it hands back
//   facebook [token]  with a token: the Facebook sign-in's user lookup (EvveVex.Facebook.FacebookAuth.GetUserDetails)
//           through the Facebook SDK stand-in, whose Graph address is FACEBOOK_GRAPH_URL (default this machine);
//           without: the sign-in dialog (QlmAuthentication.Facebook.FacebookLoginDialog, a WebView2 browser)
//   updates [url] [productID] [major] [minor]  the check for updates of part 012's wizard: asks the licence server at
//           url (default this machine, port 9, REST) for the product's latest version (QlmLicense.GetLatestVersion) and
//           prints the reply; with a download address it opens the check-for-updates dialog (DorleNor.v10.QlmCheckForUpdatesFrm)
//           on it, as the wizard's welcome page does (it opens none without one)
//   wizard [url] [auto]  the activation wizard (DorleNor.v10.QlmWizardControl) in a window, its licence server at url
//           (default this machine, port 9, REST), product 1 version 1.0: prints the licence status it ends with
//           (after the country list that the library prints for its registration page)
//   licenseform [url] [auto]  the licence form (LanviTia.LicenseFrm, the wizard in a borderless window) on a settings
//           XML made here (product 1 version 1.0, its licence server at url, default this machine, port 9, REST): prints
//           the licence status its wizard ends with. The product ID goes plain in its E-element, which the library decodes
//           with a hidden key: the decoding fails and the licence keeps no product (the settings loader stops there, before
//           the URL; the wizard keeps its designer's values, hidden-string lookups)
//           The country list comes first, as for wizard.
//   auth [url] [email] [auto]  the sign-in popup (DorleNor.v10.QlmAuthenticationFrm) for an e-mail address (default
//           user@example.com) and this computer, its licence server at url (default this machine, port 9, REST), on a
//           wizard offering the basic and the vendor sign-in (Google, Facebook and Azure show only with their IDs set:
//           the settings GOOGLE_CLIENT_ID, GOOGLE_AUTHORIZATION_URL, GOOGLE_TOKEN_URL, FACEBOOK_APP_ID, AZURE_CLIENT_ID,
//           AZURE_TENANT in the environment):
//           prints how it closed, whether it verified the user, the provider, the authorization code and the last status
//           (arguments plain, as for deactivate)
//   pdfpack <pdf> <licence.xml> <out.exe>  packs a PDF for the PDF reader: copies this program to out.exe
//           (to lie beside it, so that it finds its libraries) and appends the document, enciphered with the licence's
//           DocumentKey, then the licence text (QlmExePacker.AddFile/AddData; the reader reads them back last first)
//   pdfreader [/licpos:1]  the licence-protected PDF reader (LanviTia.QlmPdfReader) on the tails of this program file
//           (run a copy made by pdfpack): its licence check looks for a key stored on this computer for the licence's
//           product; without one it opens the About form and, once that is closed, exits (code 0) without the document
// A second argument "auto" closes the dialog with OK after its first paint (for runs without a person).
using System;
using System.Security;
using System.Windows.Forms;

namespace DorleNorExample
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Under mono a Windows-only call in a control's painting (the drop-down's Gdi32 region) throws: it is
            // printed and the window stays open.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (s, e) => Console.Error.WriteLine(e.Exception.Message);
            string what = args.Length > 0 ? args[0] : "proxy2";
            bool auto = args.Length > 1 && args[1] == "auto";
            switch (what)
            {
                case "proxy":
                {
                    var dialog = new DorleNor.QlmProxySettingsFrm(true, "user", "domain", IsUtils.Strings.toSecureString("secret"), "127.0.0.1", 3128);
                    DialogResult result = Show(dialog, auto);
                    Console.WriteLine("{0}: enabled={1} user={2} domain={3} host={4} port={5}", result, dialog.ProxyEnabled, dialog.ProxyUser, dialog.ProxyDomain, dialog.ProxyHost, dialog.ProxyPort);
                    return 0;
                }
                case "proxy2":
                {
                    var dialog = new DorleNor.v10.QlmProxySettingsFrm2(true, "user", "domain", IsUtils.Strings.toSecureString("secret"), "127.0.0.1", 3128);
                    DialogResult result = Show(dialog, auto);
                    Console.WriteLine("{0}: enabled={1} user={2} domain={3} host={4} port={5}", result, dialog.ProxyEnabled, dialog.ProxyUser, dialog.ProxyDomain, dialog.ProxyHost, dialog.ProxyPort);
                    return 0;
                }
                case "express":
                {
                    DorleNor.QlmExpressLicenseValidationControl control;
                    try
                    {
                        control = new DorleNor.QlmExpressLicenseValidationControl();
                    }
                    catch (Exception ex)
                    {
                        // Its designer reads its image lists from the control's resource file, which the code base lacks.
                        Console.WriteLine("the control cannot be made: " + ex.Message);
                        return 1;
                    }
                    control.QlmWebServiceUrl = args.Length > 1 ? args[1] : "http://127.0.0.1:9/qlmservice/qlmservice.asmx";
                    string message = null;
                    control.QlmActivate += (status, text) => message = status + ": " + text;
                    var window = new Form { Text = "DorleNorExample", ClientSize = control.Size };
                    control.QlmClose += window.Close;
                    control.Dock = DockStyle.Fill;
                    window.Controls.Add(control);
                    Application.Run(window);
                    Console.WriteLine(message ?? "no activation");
                    return 0;
                }
                case "activation":
                {
                    DorleNor.QlmActivationControl control;
                    try
                    {
                        control = new DorleNor.QlmActivationControl();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("the control cannot be made: " + ex.Message);
                        return 1;
                    }
                    control.baseProps.QlmWebServiceUrl = args.Length > 1 ? args[1] : "http://127.0.0.1:9/qlmservice/qlmservice.asmx";
                    string message = null;
                    control.QlmActivate += (sender, e) => message = e.status + ": " + e.message;
                    var window = new Form { Text = "DorleNorExample", ClientSize = control.Size };
                    control.QlmClose += window.Close;
                    control.Dock = DockStyle.Fill;
                    window.Controls.Add(control);
                    Application.Run(window);
                    Console.WriteLine(message ?? "no activation");
                    return 0;
                }
                case "web":
                {
                    DorleNor.QlmWebBasicActivationControl control;
                    try
                    {
                        control = new DorleNor.QlmWebBasicActivationControl();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("the control cannot be made: " + ex.Message);
                        return 1;
                    }
                    control.QlmWebServiceUrl = args.Length > 1 ? args[1] : "http://127.0.0.1:9/qlmservice/qlmservice.asmx";
                    string message = null;
                    control.QlmActivate += (status, text) => message = status + ": " + text;
                    var window = new Form { Text = "DorleNorExample", ClientSize = control.Size };
                    control.QlmClose += window.Close;
                    control.Dock = DockStyle.Fill;
                    window.Controls.Add(control);
                    Application.Run(window);
                    Console.WriteLine(message ?? "no activation");
                    return 0;
                }
                case "msgbox":
                {
                    var dialog = new DorleNor.v10.QlmMsgBox("DorleNorExample", "Release the licence of this computer?");
                    Console.WriteLine(Show(dialog, auto));
                    return 0;
                }
                case "userpwd":
                {
                    var dialog = new DorleNor.v10.QlmUserPwdFrm(args.Length > 1 && !auto ? args[1] : "user");
                    DialogResult result = Show(dialog, auto);
                    Console.WriteLine("{0}: user={1} password length={2}", result, dialog.User, dialog.Password.Length);
                    return 0;
                }
                case "bundle":
                {
                    var products = new System.Collections.Generic.List<DorleNor.v10.BundleProduct>
                    {
                        new DorleNor.v10.BundleProduct { name = "Reader", activationKey = "A1B2C-D3E4F" },
                        new DorleNor.v10.BundleProduct { name = "Editor" }
                    };
                    var dialog = new DorleNor.v10.QlmAddBundleProduct(products);
                    DialogResult result = Show(dialog, auto);
                    Console.WriteLine("{0}: {1}", result, dialog.SelectedProduct == null ? "no product" : dialog.SelectedProduct.name);
                    return 0;
                }
                case "bundleinfo":
                {
                    var product = new DorleNor.v10.BundleProduct { name = "Reader", numLicenses = 3, expiryDate = DateTime.MinValue };
                    var dialog = new DorleNor.v10.QlmBundleProductInfo(product, true);
                    DialogResult result = Show(dialog, auto);
                    string Text(string label) => ((Label)typeof(DorleNor.v10.QlmBundleProductInfo).GetField(label,
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog)).Text;
                    Console.WriteLine("{0}: {1} | {2} {3} | {4} {5}", result, Text("nameValueLabel"), Text("expiryCaption"),
                        Text("expiryValueLabel"), Text("licensesCaption"), Text("licensesValueLabel"));
                    return 0;
                }
                case "deactivate":
                {
                    var license = new QlmLicenseLib.QlmLicense();
                    license.DefaultWebServiceUrl = args.Length > 1 && args[1] != "auto" ? args[1] : "http://127.0.0.1:9/qlmservice/qlmservice.asmx";
                    object utils = typeof(QlmLicenseLib.QlmLicense).GetProperty("WebServiceUtils",
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(license);
                    utils.GetType().GetProperty("EncryptArgs").SetValue(utils, false);
                    var dialog = new DorleNor.v10.QlmDeactivateFrm(license, args.Length > 2 && args[2] != "auto" ? args[2] : "A1B2C-D3E4F", Environment.MachineName);
                    DialogResult result = Show(dialog, auto || (args.Length > 1 && args[args.Length - 1] == "auto"));
                    var list = (ListView)typeof(DorleNor.v10.QlmDeactivateFrm).GetField("LicenseListView",
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog);
                    Console.WriteLine("{0}: {1} activation(s) listed", result, list.Items.Count);
                    return 0;
                }
                case "customer":
                {
                    var license = new QlmLicenseLib.QlmLicense();
                    object utils = typeof(QlmLicenseLib.QlmLicense).GetProperty("WebServiceUtils",
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(license);
                    utils.GetType().GetProperty("EncryptArgs").SetValue(utils, false);
                    var form = new QlmLicenseLib.CustomerInformationFrm();
                    bool typeIn = args[args.Length - 1] == "auto";
                    if (typeIn)
                        form.Shown += (s, e) =>
                        {
                            Control Field(string name) => (Control)typeof(QlmLicenseLib.CustomerInformationFrm).GetField(name,
                                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                            Field("maskedTextBoxLicenseKey").Text = "A1B2C-D3E4F";
                            Field("textBoxKeyEmail").Text = "user@example.test";
                            ((Button)Field("buttonOk")).PerformClick();
                        };
                    string url = args.Length > 1 && args[1] != "auto" ? args[1] : "http://127.0.0.1:9/api/v1/QlmApi";
                    bool ok = form.Show(license, url, Environment.MachineName, string.Empty, null, out string response);
                    Console.WriteLine("{0}: {1}", ok ? "OK" : "Cancel", response);
                    return 0;
                }
                case "database":
                {
                    var dialog = new DorleNor.v10.QlmConnectToDbFrm2(args.Length > 1 && args[1] != "auto" ? args[1] : "Server=127.0.0.1;Database=qlm");
                    DialogResult result = Show(dialog, args[args.Length - 1] == "auto");
                    Console.WriteLine("{0}: server={1} database={2}", result, dialog.DatabaseServer, dialog.DatabaseName);
                    return 0;
                }
                case "updates":
                {
                    var license = new QlmLicenseLib.QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
                    string url = args.Length > 1 ? args[1] : "http://127.0.0.1:9/api/v1/QlmApi";
                    int Number(int i, int otherwise) => args.Length > i ? int.Parse(args[i]) : otherwise;
                    string version = license.GetLatestVersion(url, Number(2, 1), Number(3, 1), Number(4, 0), out string downloadUrl, out string notes, out string response);
                    Console.WriteLine("version={0} url={1} notes={2}\n{3}", version, downloadUrl, notes, response);
                    if (string.IsNullOrEmpty(downloadUrl))
                        return 1;
                    var dialog = new DorleNor.v10.QlmCheckForUpdatesFrm(license, version, downloadUrl, notes, false);
                    dialog.ShowDialog();
                    return 0;
                }
                case "facebook":
                {
                    if (args.Length > 1)
                    {
                        var user = EvveVex.Facebook.FacebookAuth.GetUserDetails(args[1]).Result;
                        Console.WriteLine(user == null ? "not signed in" : string.Format("id={0} email={1} name={2} {3}", user.UserId, user.Email, user.FirstName, user.LastName));
                        return 0;
                    }
                    var response = EvveVex.Facebook.FacebookAuth.Authenticate("example-app", "email", string.Empty).Result;
                    Console.WriteLine(response == null ? "not signed in" : "signed in: " + response.Email);
                    return 0;
                }
                case "wizard":
                {
                    var wizard = new DorleNor.v10.QlmWizardControl();
                    // As a form's designer makes it: its settings between BeginInit and EndInit, which sets it up.
                    ((System.ComponentModel.ISupportInitialize)wizard).BeginInit();
                    wizard.QlmWebServiceUrl = args.Length > 1 && args[1] != "auto" ? args[1] : "http://127.0.0.1:9/api/v1/QlmApi";
                    wizard.QlmProductID = 1;
                    wizard.QlmMajorVersion = 1;
                    wizard.QlmMinorVersion = 0;
                    ((System.ComponentModel.ISupportInitialize)wizard).EndInit();
                    var window = new Form { Text = "DorleNorExample", ClientSize = wizard.Size };
                    wizard.Dock = DockStyle.Fill;
                    window.Controls.Add(wizard);
                    wizard.QlmClose += window.Close;
                    wizard.QlmCancel += window.Close;
                    Show(window, args[args.Length - 1] == "auto");
                    Console.WriteLine("status={0} key={1}", wizard.QlmLicenseStatus, wizard.QlmActivationKey);
                    return 0;
                }
                case "licenseform":
                {
                    string url = args.Length > 1 && args[1] != "auto" ? args[1] : "http://127.0.0.1:9/api/v1/QlmApi";
                    string settingsXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><QlmLicense QlmProductName=\"Example\">"
                        + "<EQlmProductID>1</EQlmProductID><QlmMajorVersion>1</QlmMajorVersion><QlmMinorVersion>0</QlmMinorVersion>"
                        + "<QlmWebServiceUrl>" + SecurityElement.Escape(url) + "</QlmWebServiceUrl></QlmLicense>";
                    var form = new LanviTia.LicenseFrm(settingsXml);
                    var wizard = (DorleNor.v10.QlmWizardControl)form.Controls[0];
                    Show(form, args[args.Length - 1] == "auto");
                    Console.WriteLine("status={0} key={1}", wizard.QlmLicenseStatus, wizard.QlmActivationKey);
                    return 0;
                }
                case "pdfpack":
                {
                    string licence = System.IO.File.ReadAllText(args[2]);
                    System.IO.File.Copy(typeof(Program).Assembly.Location, args[3], true);
                    using (var packer = new QlmLicenseLib.QlmExePacker(args[3], false, false))
                    {
                        packer.AddFile(args[1], new QLM.LicenseSettings(licence).GetDocumentKey());
                        packer.AddData(System.Text.Encoding.UTF8.GetBytes(licence));
                    }
                    Console.WriteLine("packed {0}", args[3]);
                    return 0;
                }
                case "pdfreader":
                {
                    var rest = new string[args.Length - 1];
                    Array.Copy(args, 1, rest, 0, rest.Length);
                    Application.Run(new LanviTia.QlmPdfReader(rest));
                    return 0;
                }
                case "auth":
                {
                    string url = args.Length > 1 && args[1] != "auto" ? args[1] : "http://127.0.0.1:9/api/v1/QlmApi";
                    string email = args.Length > 2 && args[2] != "auto" ? args[2] : "user@example.com";
                    // The popup reads only the wizard's sign-in options and colours: the wizard is made, not set up or shown.
                    var wizard = new DorleNor.v10.QlmWizardControl();
                    wizard.AuthenticationOptions = DorleNor.v10.EAuthenticationOptions.BasicAuthentication | DorleNor.v10.EAuthenticationOptions.QlmAuthentication;
                    var license = new QlmLicenseLib.QlmLicense();
                    object utils = typeof(QlmLicenseLib.QlmLicense).GetProperty("WebServiceUtils", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(license);
                    utils.GetType().GetProperty("EncryptArgs").SetValue(utils, false);
                    var dialog = new DorleNor.v10.QlmAuthenticationFrm(wizard, license, url, email, Environment.MachineName);
                    // The providers' IDs and addresses from settings (environment), so their buttons show.
                    dialog.GoogleClientID = Environment.GetEnvironmentVariable("GOOGLE_CLIENT_ID");
                    dialog.GoogleAuthorizationEndpoint = Environment.GetEnvironmentVariable("GOOGLE_AUTHORIZATION_URL");
                    QlmAuthentication.Google.GoogleAuth.TokenEndpoint = Environment.GetEnvironmentVariable("GOOGLE_TOKEN_URL") ?? QlmAuthentication.Google.GoogleAuth.TokenEndpoint;
                    dialog.FacebookAppId = Environment.GetEnvironmentVariable("FACEBOOK_APP_ID");
                    dialog.AzureClientID = Environment.GetEnvironmentVariable("AZURE_CLIENT_ID");
                    dialog.AzureTenant = Environment.GetEnvironmentVariable("AZURE_TENANT");
                    DialogResult result = Show(dialog, args[args.Length - 1] == "auto");
                    Console.WriteLine("{0}: verified={1} provider={2} code={3} status={4}", result, dialog.Verified, dialog.AuthProvider, dialog.AuthorizationCode, dialog.LastStatus);
                    return 0;
                }
                default:
                    Console.WriteLine("usage: DorleNorExample.exe proxy|proxy2 [auto] | express [url] | activation [url] | web [url] | msgbox [auto] | bundle [auto] | bundleinfo [auto] | deactivate [url] [key] [auto] | customer [url] [auto] | database [connection string] [auto] | userpwd [user|auto] | facebook [token] | updates [url] [productID] [major] [minor] | wizard [url] [auto] | licenseform [url] [auto] | auth [url] [email] [auto] | pdfpack <pdf> <licence.xml> <out.exe> | pdfreader [/licpos:1]");
                    return 3;
            }
        }

        private static DialogResult Show(Form dialog, bool auto)
        {
            if (auto)
                dialog.Shown += (s, e) => { dialog.Refresh(); dialog.DialogResult = DialogResult.OK; };
            return dialog.ShowDialog();
        }
    }
}
