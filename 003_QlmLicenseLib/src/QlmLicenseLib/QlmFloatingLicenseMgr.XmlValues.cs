/*
 * Reads and writes values in the XML database file at dbPath, whose LicenseLog entries sit under a
 * FloatingLicenseDatabase root. The typed getters fetch a child's text through GetValue and, when
 * dblEncoded is set and the resolved algorithm is Aes, decrypt it with QlmInternalDbAesDec. They
 * then convert the text, falling back to the caller's default on empty text or any failure. The
 * log helpers count LicenseLog entries or join their Message and Metadata into one string, and
 * SaveToXml replaces the file with a navigator's subtree.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;

namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        private string LoadLicenseString()
        {
            // The loop bound comes from LicenseCounter.GetCount, which is called again on each
            // pass, and the first read that succeeds is returned at once.
            for (int attempt = 0; attempt < LicenseCounter.GetCount(this); attempt++)
            {
                try
                {
                    return LicenseReader2.Read(this);
                }
                catch
                {
                    // A failed attempt saves a context and swallows the exception, so the loop
                    // goes on to the next attempt.
                    ContextSaver.Save(ContextProvider2.GetContext(this));
                }
            }

            // Reached when the count is zero or when every attempt threw.
            return String.Empty;
        }

        private int CountRecords()
        {
            XPathNavigator docNav = null;
            XPathNodeIterator nodes = null;
            int logCount = 0;
            try
            {
                XPathDocument doc = new XPathDocument(dbPath);
                docNav = doc.CreateNavigator();
                nodes = docNav.Select("/FloatingLicenseDatabase/LicenseLog");
                logCount = nodes.Count;
            }
            catch (Exception e)
            {
                // Any load or parse failure, such as a missing file, is reported here, and the
                // method returns zero instead of throwing.
                ErrorReporter.Report(1, 90, "LogCount", ExceptionDescriber.Describe(e));
                logCount = 0;
            }

            return logCount;
        }

        private string ReadXmlValue()
        {
            string encodedMessage = String.Empty;
            string message = String.Empty;
            string metadata = String.Empty;
            XPathNavigator docNav = null;
            XPathNodeIterator nav = null;
            XPathNavigator node;
            try
            {
                XPathDocument doc = new XPathDocument(dbPath);
                docNav = doc.CreateNavigator();
                nav = docNav.Select("/FloatingLicenseDatabase/LicenseLog");
                while (nav.MoveNext())
                {
                    node = nav.Current;
                    message = GetValue(node, "Message", "");
                    metadata = GetValue(node, "Metadata", "");
                    // Each entry appends one formatted piece, with Message as argument 0 and
                    // Metadata as argument 1, and a missing child reads as an empty string. For
                    // example, two entries give two pieces joined in document order.
                    encodedMessage += String.Format(ResourceStringLookup.GetString(55920), message, metadata);
                }
            }
            catch (Exception e)
            {
                ErrorReporter.Report(1, 90, "Log", ExceptionDescriber.Describe(e));
                // Unlike CountRecords, this method reports the error and then rethrows it, so
                // callers see the failure.
                throw;
            }

            return encodedMessage;
        }

        private void SaveToXml(XPathNavigator node)
        {
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.OmitXmlDeclaration = true;
            // XmlWriter.Create on a path creates or overwrites the file, so the file ends up
            // holding only the subtree of node, with no XML declaration.
            XmlWriter writer = XmlWriter.Create(dbPath, writerSettings);
            try
            {
                node.WriteSubtree(writer);
                writer.Close();
            }
            finally
            {
                // Dispose in finally releases the file handle even if WriteSubtree throws before
                // Close runs.
                if (writer != null)
                    writer.Dispose();
            }
        }

        private string GetAttributeValue(XmlNode node, string xpathExpr)
        {
            string r = String.Empty;
            try
            {
                // The argument is used directly as an attribute name and is not evaluated as
                // XPath. A missing attribute leaves the empty string.
                XmlAttribute result = node.Attributes[xpathExpr];
                if (result != null)
                {
                    r = result.Value;
                }
            }
            catch { }

            return r;
        }

        private int GetAttributeIntValue(XmlNode node, string xpathExpr, int defaultVal)
        {
            int v = defaultVal;
            try
            {
                XmlAttribute result = node.Attributes[xpathExpr];
                if (result != null)
                {
                    // Convert.ToInt32 throws on non-numeric or out-of-range text, and the empty
                    // catch turns that into defaultVal. For example, "12" gives 12 and "abc" gives
                    // defaultVal.
                    v = Convert.ToInt32(result.Value);
                }
            }
            catch { }
            return v;
        }

        private bool GetBooleanValue(XPathNavigator nav, string xpathExpr, bool defaultVal, bool dblEncoded)
        {
            bool v = defaultVal;
            string strVal = GetValue(nav, xpathExpr, "");
            if (!String.IsNullOrEmpty(strVal))
            {
                try
                {
                    // Decryption runs only when dblEncoded is true and the resolved algorithm is
                    // Aes. Otherwise the stored text is parsed as it is.
                    if (dblEncoded && AlgorithmResolver.Resolve(ConfigProvider.GetSettings(licenseValidator)) == QlmEncryptionAlgorigthm.Aes)
                        strVal = QlmInternalDbAesDec(strVal);

                    v = QlmLicenseLib.GeneralUtil.StringToBool(strVal);
                }
                catch { }
            }
            return v;
        }

        private System.DateTime GetDateTimeValue(XPathNavigator nav, string xpathExpr, System.DateTime defaultVal, bool dblEncoded)
        {
            System.DateTime v = defaultVal;
            string strVal = GetValue(nav, xpathExpr, "");
            if (!String.IsNullOrEmpty(strVal))
            {
                try
                {
                    if (dblEncoded && AlgorithmResolver.Resolve(ConfigProvider.GetSettings(licenseValidator)) == QlmEncryptionAlgorigthm.Aes)
                        strVal = QlmInternalDbAesDec(strVal);

                    // The exact format comes from a resource string, and text that does not match
                    // it leaves defaultVal.
                    v = System.DateTime.ParseExact(strVal, ResourceStringLookup.GetString(55858), CultureInfo.InvariantCulture);
                }
                catch { }
            }
            return v;
        }

        private int GetIntegerValue(XPathNavigator nav, string xpathExpr, int defaultVal, bool dblEncoded)
        {
            int v = defaultVal;
            string strVal = GetValue(nav, xpathExpr, "");
            if (!String.IsNullOrEmpty(strVal))
            {
                try
                {
                    if (dblEncoded && AlgorithmResolver.Resolve(ConfigProvider.GetSettings(licenseValidator)) == QlmEncryptionAlgorigthm.Aes)
                        strVal = QlmInternalDbAesDec(strVal);

                    v = Convert.ToInt32(strVal);
                }
                catch { }
            }
            return v;
        }

        private string GetStringValue(XPathNavigator nav, string xpathExpr, string defaultVal, bool dblEncoded)
        {
            string v = defaultVal;
            string strVal = GetValue(nav, xpathExpr, "");
            if (!String.IsNullOrEmpty(strVal))
            {
                // The raw text is assigned before decryption, so if decryption throws, the stored
                // text is returned rather than defaultVal.
                v = strVal;
                try
                {
                    if (dblEncoded && AlgorithmResolver.Resolve(ConfigProvider.GetSettings(licenseValidator)) == QlmEncryptionAlgorigthm.Aes)
                        v = QlmInternalDbAesDec(strVal);
                }
                catch { }
            }
            return v;
        }

        /// <summary>
        /// Pairs a name with a value string, and both fields are public and can be changed.
        /// </summary>
        internal class LicenseRecord
        {
            public string Name;
            public string Value;
            public LicenseRecord(string name, string value)
            {
                Name = name;
                Value = value;
            }
        }
    }
}
