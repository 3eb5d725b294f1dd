// Written for part 010: what the PDF reader (QlmPdfReader.cs) calls and that stands nowhere in the code base, from its calls
// and comments: the licence validator built on the packed licence (its settings: title, product, document key, last valid
// index; the product check of the keys stored on this computer through the library's QlmLicense, as QlmServerUtils'
// LicenseValidator checks them), the About form where the user activates, the argument and licence-file helpers, the
// error text, the reader's message box, its viewer, its stored window settings and the About button's picture.
// The packed licence is an XML text (the code base holds no packed document, so its form is written here):
// <QlmPdfLicense><Title/><ProductCode/><ProductName/><MajorVersion/><MinorVersion/><EncryptionKey/><PersistenceKey/>
// <PublicKey/><DocumentKey/><LastValidIndex/></QlmPdfLicense> (the public key of the product's key pair, which the
// library validates its keys with).
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraPdfViewer;
using DorleNor;
using MelleVio;
using QlmLicenseLib;

namespace QLM
{
    /// <summary>The settings the packed licence holds.</summary>
    public class LicenseSettings
    {
        private readonly XmlDocument xml = new XmlDocument();

        public LicenseSettings(string licenseText)
        {
            xml.LoadXml(licenseText);
        }

        private string Read(string name) => xml.DocumentElement[name]?.InnerText ?? string.Empty;

        private int ReadNumber(string name) => int.TryParse(Read(name), out int value) ? value : 0;

        public string Title => Read("Title");
        public int ProductCode => ReadNumber("ProductCode");
        public string ProductName => Read("ProductName");
        public int MajorVersion => ReadNumber("MajorVersion");
        public int MinorVersion => ReadNumber("MinorVersion");
        public string EncryptionKey => Read("EncryptionKey");
        public string PersistenceKey => Read("PersistenceKey");
        public string PublicKey => Read("PublicKey");

        /// <summary>The key the packed document is enciphered with.</summary>
        public string GetDocumentKey() => Read("DocumentKey");

        /// <summary>The number of days after expiry during which the reader still asks for activation.</summary>
        public int GetLastValidIndex() => ReadNumber("LastValidIndex");
    }

    /// <summary>The reader's licence check: the keys stored on this computer for the licence's product.</summary>
    public class LicenseValidator
    {
        public QlmLicense license = new QlmLicense();

        public LicenseValidator(string licenseText, bool allowGenericKeys)
        {
            Settings = new LicenseSettings(licenseText);
            license.AllowGenericKeys = allowGenericKeys;
            license.PublicKey = Settings.PublicKey;
        }

        public LicenseSettings Settings { get; }

        /// <summary>Validates the stored keys (the computer key, else the activation key) for the product: true for a
        /// permanent or evaluation key of it; expiry is checked by checkExpiration.</summary>
        public bool checkProduct(int productCode, ref bool needsActivation, ref string message)
        {
            string activationKey = string.Empty;
            string computerKey = string.Empty;
            license.DefineProduct(productCode, Settings.ProductName, Settings.MajorVersion, Settings.MinorVersion, Settings.EncryptionKey, Settings.PersistenceKey);
            license.ReadKeys(ref activationKey, ref computerKey);
            message = license.ValidateLicenseEx(string.IsNullOrEmpty(computerKey) ? activationKey : computerKey, license.ComputerIdentifier);
            ELicenseStatus status = license.GetStatus();
            needsActivation = (status & ELicenseStatus.EKeyNeedsActivation) != 0;
            ELicenseStatus refused = ELicenseStatus.EKeyInvalid | ELicenseStatus.EKeyProductInvalid | ELicenseStatus.EKeyVersionInvalid
                | ELicenseStatus.EKeyTampered | ELicenseStatus.EKeyMachineInvalid | ELicenseStatus.EKeyRevoked;
            return (status & (ELicenseStatus.EKeyPermanent | ELicenseStatus.EKeyDemo)) != 0 && (status & refused) == 0;
        }

        /// <summary>True when the key last checked has expired.</summary>
        public bool checkExpiration() => (license.GetStatus() & ELicenseStatus.EKeyExpired) != 0;

        /// <summary>The whole days since the key last checked expired (the engine's days left, negative once expired).</summary>
        public int getValidDaysAfterExpiration() => Math.Max(0, -license.DaysLeft);
    }

    /// <summary>The reader's About form: the document's title and product, and where the user enters an activation key
    /// (validated and stored for the product when it is a usable licence).</summary>
    public class QlmAboutForm : Form
    {
        private readonly LicenseValidator validator;
        private readonly TextBox keyBox = new TextBox { Dock = DockStyle.Top };
        private readonly Label messageLabel = new Label { Dock = DockStyle.Fill };

        public QlmAboutForm(string licenseText)
        {
            validator = new LicenseValidator(licenseText, true);
            Text = validator.Settings.Title;
            ClientSize = new Size(420, 160);
            StartPosition = FormStartPosition.CenterParent;
            Button activate = new Button { Text = "Activate", Dock = DockStyle.Bottom };
            activate.Click += (s, e) => Activate(keyBox.Text.Trim());
            Controls.Add(messageLabel);
            Controls.Add(activate);
            Controls.Add(keyBox);
            Controls.Add(new Label { Text = "Activation key:", Dock = DockStyle.Top });
            Controls.Add(new Label { Text = validator.Settings.Title + " (" + validator.Settings.ProductName + ")", Dock = DockStyle.Top });
        }

        private new void Activate(string activationKey)
        {
            string message = string.Empty;
            validator.license.DefineProduct(validator.Settings.ProductCode, validator.Settings.ProductName, validator.Settings.MajorVersion,
                validator.Settings.MinorVersion, validator.Settings.EncryptionKey, validator.Settings.PersistenceKey);
            bool stored = QlmUtility.ValidateAndStoreKeys(validator.license, activationKey, string.Empty, validator.license.ComputerIdentifier, ref message);
            if (stored)
                stored = validator.license.StoreKeysEx(activationKey, string.Empty, out _, out _, out message);
            messageLabel.Text = stored ? "The license key was stored." : message;
        }
    }

    public static class Util
    {
        /// <summary>Reads the number of the first argument that starts with the prefix; value stays as it is
        /// when there is none or it is no number.</summary>
        public static void ParseIntArgument(string[] args, string prefix, ref int value)
        {
            foreach (string arg in args ?? new string[0])
            {
                if (arg.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && int.TryParse(arg.Substring(prefix.Length), out int number))
                {
                    value = number;
                    return;
                }
            }
        }

        /// <summary>The licence file of that name beside the program file (deciphered with the key when one is given);
        /// null when there is none.</summary>
        public static byte[] ReadLicenseData(string exePath, string encryptionKey, string fileName)
        {
            string path = Path.Combine(Path.GetDirectoryName(exePath) ?? string.Empty, fileName);
            if (!File.Exists(path))
            {
                return null;
            }
            byte[] data = File.ReadAllBytes(path);
            return string.IsNullOrEmpty(encryptionKey) ? data : IsLangResource.SetResource(data, encryptionKey);
        }
    }

    public static class Info
    {
        /// <summary>The error's text for a message box: its message and those of its inner errors.</summary>
        public static string GetError(Exception e)
        {
            string text = e.Message;
            for (Exception inner = e.InnerException; inner != null; inner = inner.InnerException)
            {
                text += Environment.NewLine + inner.Message;
            }
            return text;
        }
    }

    public static class QlmMessageBox
    {
        public static DialogResult Show(IWin32Window owner, string text) => MessageBox.Show(owner, text);

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(owner, text, caption, buttons, icon);
    }
}

namespace LanviTia
{
    /// <summary>The reader's PDF viewer.</summary>
    public class QlmXtraPdfViewer : PdfViewer
    {
    }
}

namespace LanviTia.Properties
{
    /// <summary>The reader's window size and place, kept between runs.</summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("1024, 768")]
        public Size FormSize { get => (Size)this["FormSize"]; set => this["FormSize"] = value; }

        [UserScopedSetting]
        [DefaultSettingValue("0, 0")]
        public Point FormLocation { get => (Point)this["FormLocation"]; set => this["FormLocation"] = value; }
    }

    internal static partial class Resources
    {
        /// <summary>The About button's picture: a key.</summary>
        internal static Bitmap License
        {
            get
            {
                Bitmap bitmap = new Bitmap(32, 32);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                using (Pen pen = new Pen(Color.DarkGoldenrod, 3))
                {
                    graphics.DrawEllipse(pen, 3, 3, 12, 12);
                    graphics.DrawLine(pen, 14, 14, 28, 28);
                    graphics.DrawLine(pen, 24, 24, 28, 20);
                }
                return bitmap;
            }
        }
    }
}
