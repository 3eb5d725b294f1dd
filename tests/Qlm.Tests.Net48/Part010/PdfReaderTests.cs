using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraPdfViewer;
using LanviTia;
using QlmLicenseLib;
using Xunit;

// Part 010, job 4: the licence-protected PDF reader (LanviTia.QlmPdfReader) reads the licence and the enciphered document
// packed at the end of its program file, deciphers the document with the licence's key, and its licence check (the key
// stored on this computer for the licence's product) refuses when none is stored. The test begins behind the check: it
// loads the deciphered document into the reader's viewer by its own call, as the check would once it passed. The reader's
// designer stops at its file dialog's filter (a hidden string: an error box, closed here) before it hooks its Load handler.
public class PdfReaderTests
{
    private const string Licence = "<QlmPdfLicense><Title>Test Manual</Title><ProductCode>7</ProductCode><ProductName>PdfReaderTest</ProductName>"
        + "<MajorVersion>1</MajorVersion><MinorVersion>0</MinorVersion><EncryptionKey>{0F1E2D3C-4B5A-6978-8796-A5B4C3D2E1F0}</EncryptionKey>"
        + "<PersistenceKey>PdfReaderTest</PersistenceKey><DocumentKey>test-document-key</DocumentKey><LastValidIndex>0</LastValidIndex></QlmPdfLicense>";

    // A two-page document, written with the PDF package the viewer stand-in reads with.
    private static byte[] Pdf()
    {
        var builder = new UglyToad.PdfPig.Writer.PdfDocumentBuilder();
        var font = builder.AddStandard14Font(UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font.Helvetica);
        builder.AddPage(UglyToad.PdfPig.Content.PageSize.A4).AddText("Licensed manual", 24, new UglyToad.PdfPig.Core.PdfPoint(72, 700), font);
        builder.AddPage(UglyToad.PdfPig.Content.PageSize.A4).AddText("Chapter two", 18, new UglyToad.PdfPig.Core.PdfPoint(72, 700), font);
        return builder.Build();
    }

    private static object Field(QlmPdfReader reader, string name) =>
        typeof(QlmPdfReader).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(reader);

    [Fact]
    public void PackedDocumentIsDecipheredWithTheLicenceKeyAndTheCheckRefusesWithoutAStoredKey()
    {
        string folder = Path.Combine(Path.GetTempPath(), "pdfreader-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        string program = Path.Combine(folder, "Reader.exe");
        string document = Path.Combine(folder, "manual.pdf");
        File.WriteAllBytes(program, new byte[] { 0x4D, 0x5A, 0, 0 });
        byte[] pdf = Pdf();
        File.WriteAllBytes(document, pdf);
        using (var packer = new QlmExePacker(program, false, false))
        {
            packer.AddFile(document, "test-document-key");
            packer.AddData(Encoding.UTF8.GetBytes(Licence));
        }

        var shown = new List<string>();
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !(f is QlmPdfReader)).ToList())
            {
                shown.Add(box.Text);
                box.Close();
            }
        };
        timer.Start();
        try
        {
            using (var reader = new QlmPdfReader(new string[0]))
            {
                typeof(QlmPdfReader).GetField("exePath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(reader, program);
                typeof(QlmPdfReader).GetMethod("LoadPackedData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(reader, null);
                // the reader has let go of its program file: packing it again is not refused ("Sharing violation": its packer stayed open)
                using (new QlmExePacker(program, false, false)) { }

                var validator = (QLM.LicenseValidator)Field(reader, "licenseValidator");
                Assert.Equal("Test Manual", validator.Settings.Title);
                bool needsActivation = false;
                string message = string.Empty;
                Assert.False(validator.checkProduct(validator.Settings.ProductCode, ref needsActivation, ref message));

                var data = (byte[])Field(reader, "documentData");
                Assert.Equal(pdf, data);
                var viewer = (PdfViewer)Field(reader, "pdfViewer");
                viewer.LoadDocument(new MemoryStream(data));
                Assert.Equal(2, viewer.PageCount);
                Assert.Contains("Licensed manual", viewer.Controls[0].Text);
            }
        }
        finally
        {
            timer.Dispose();
            Directory.Delete(folder, true);
        }
        Assert.NotEmpty(shown);
    }

    // The About form's activation (job 4) with a key made for the document's product by the library's own generator
    // under the product's key pair: the form stores it and the reader's check then passes. The packed licence names the
    // product's public key; before the validator took it, every key of the product was refused as not valid.
    // The key is permanent and generic: it needs no activation on a licence server.
    [Fact]
    public void AboutFormStoresAGeneratedKeyAndTheCheckPasses()
    {
        new EvmeVia.ObvaRa(5).GenerateKeyPair(out string privateKey, out string publicKey);
        // The trial records outlive their keys (CommonApplicationData/<persistence key>): a persistence key of this run's
        // own, so no record that earlier runs on this machine left is read (their key list past its 4096 characters).
        string persistenceKey = "PdfReaderKeyTest" + Guid.NewGuid().ToString("N");
        string licence = Licence.Replace("<ProductCode>7<", "<ProductCode>42<").Replace("<PersistenceKey>PdfReaderTest<",
            "<PublicKey>" + System.Security.SecurityElement.Escape(publicKey) + "</PublicKey><PersistenceKey>" + persistenceKey + "<");
        var maker = new QlmLicense { AllowGenericKeys = true };
        maker.DefineProduct(42, "PdfReaderTest", 1, 0, "{0F1E2D3C-4B5A-6978-8796-A5B4C3D2E1F0}", "PdfReaderKeyTest");
        maker.PrivateKey = privateKey;
        maker.PublicKey = publicKey;
        string key = maker.CreateLicenseKeyEx4(DateTime.MinValue, -1, 1, MelleVio.ELicenseType.PermanentGeneric, string.Empty, new[] { 0, 0, 0, 0 });
        maker.DefineProduct(43, "PdfReaderTest", 1, 0, "{0F1E2D3C-4B5A-6978-8796-A5B4C3D2E1F0}", "PdfReaderKeyTest");
        string otherProducts = maker.CreateLicenseKeyEx4(DateTime.MinValue, -1, 1, MelleVio.ELicenseType.PermanentGeneric, string.Empty, new[] { 0, 0, 0, 0 });
        maker.DefineProduct(42, "PdfReaderTest", 1, 0, "{0F1E2D3C-4B5A-6978-8796-A5B4C3D2E1F0}", "PdfReaderKeyTest");
        // The keys go to the file store: the default registry store writes nothing off Windows.
        var validator = new QLM.LicenseValidator(licence, true);
        validator.license.StoreKeysLocation = EStoreKeysTo.EFile;
        string folder = Path.Combine(Path.GetTempPath(), "PdfAboutUnwritable42");
        try
        {
            using (var about = new QLM.QlmAboutForm(licence))
            {
                QlmLicense license = ((QLM.LicenseValidator)typeof(QLM.QlmAboutForm).GetField("validator", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(about)).license;
                MethodInfo activate = typeof(QLM.QlmAboutForm).GetMethod("Activate", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string) }, null);
                var told = (Label)typeof(QLM.QlmAboutForm).GetField("messageLabel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(about);
                // another product's key first: refused, and the form says so
                activate.Invoke(about, new object[] { otherProducts });
                Assert.NotEqual("The license key was stored.", told.Text);
                // the key store unwritable (its file is a folder; kept unencrypted: encrypted, it would need the hidden
                // key): the form tells the store's error (it told the key was stored, and the reader's check then failed)
                Directory.CreateDirectory(Path.Combine(folder, "license.txt"));
                QlmEncryptionAlgorigthm encryption = license.QlmEncryptLicenseKeysInStore;
                license.QlmEncryptLicenseKeysInStore = QlmEncryptionAlgorigthm.None;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.StoreKeysCommonDataFolder = folder;
                activate.Invoke(about, new object[] { key });
                Assert.Contains("denied", told.Text);
                license.QlmEncryptLicenseKeysInStore = encryption;
                license.StoreKeysLocation = EStoreKeysTo.EFile;
                activate.Invoke(about, new object[] { key });
            }
            bool needsActivation = false;
            string message = string.Empty;
            Assert.True(validator.checkProduct(validator.Settings.ProductCode, ref needsActivation, ref message), message);
            Assert.False(validator.checkExpiration());
            // a 20-day trial, run 25 days later: 5 days past expiry (they counted from the end date it lacks: year 1)
            validator.license.StoreKeys(maker.CreateLicenseKeyEx4(DateTime.MinValue, 20, 1, MelleVio.ELicenseType.EvaluationGeneric, string.Empty, new[] { 0, 0, 0, 0 }), string.Empty);
            Assert.True(validator.checkProduct(validator.Settings.ProductCode, ref needsActivation, ref message), message); // a trial in force passes
            validator.license.SimulatedDate = DateTime.Now.AddDays(25);
            validator.checkProduct(validator.Settings.ProductCode, ref needsActivation, ref message);
            Assert.True(validator.checkExpiration());
            Assert.Equal(5, validator.getValidDaysAfterExpiration());
        }
        finally
        {
            validator.license.DeleteKeys();
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            string records = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), persistenceKey);
            if (Directory.Exists(records))
                Directory.Delete(records, true);
        }
    }
}
