/*
 * Reads and writes a license store kept as an XML file at dbPath. Most readers load a fresh XPath
 * document from that path, select entries with a looked-up expression and walk them with the
 * iterator helpers. TryLoadLicenseInfo builds a NodeInfo through the typed setting readers, which
 * share one rule: an empty or unusable value yields the caller's default. WriteLicenseFile saves a
 * navigator back to the same path. Read failures are logged, then either rethrown or turned into a
 * fallback value.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        /// Returns true if an entry's key matches productKey, ignoring case. failoverCount counts
        /// every entry visited. With wasTrying false the loop stops at the first match, so a match
        /// on the 2nd of 5 entries gives 2. With wasTrying true, entries after the match are
        /// counted but not read, giving 5. With no match, currentNodeInfo stays null and the count
        /// equals the number of entries.
        /// </summary>
        private bool TryLoadLicenseInfo(string productKey, bool wasTrying, out NodeInfo currentNodeInfo, out int failoverCount)
        {
            var result = false;
            failoverCount = 0;
            currentNodeInfo = null;
            try
            {
                XPathDocument doc = LicenseDocumentLoader.atdu(dbPath);
                XPathNavigator nav = DocumentNavigatorFactory.atdw(doc);
                XPathNodeIterator docIterator = XPathSelector.akzp(nav, StringTable.Lookup(149197));
                while (IteratorHasNext.akzx(docIterator))
                {
                    failoverCount += 1;
                    // After a match, only the counting in the line above still runs, so later
                    // entries cannot overwrite currentNodeInfo.
                    if (result)
                    {
                        continue;
                    }
                    XPathNavigator nodeIterator = IteratorCurrent.akzr(docIterator);
                    string dbKey = SelfHolder0052.ayqg(nodeIterator, StringTable.Lookup(149146), "");
                    var keyMatch = StringComparer.StringCompare(dbKey, productKey, true) == 0;
                    if (!keyMatch)
                    {
                        continue;
                    }
                    result = true;
                    currentNodeInfo = SelfHolder0132.ayqw();
                    SelfHolder0142.ayqy(currentNodeInfo, dbKey);
                    // Each field is read with its own default (false, DateTime.MinValue, -1). A
                    // missing or unparsable value therefore never aborts the load.
                    SelfHolder0152.ayra(currentNodeInfo, SelfHolder0082.ayqm(this, nodeIterator, StringTable.Lookup(145700), false, true));
                    SelfHolder0162.ayrc(currentNodeInfo, SelfHolder0102.ayqq(this, nodeIterator, StringTable.Lookup(145765), DateTime.MinValue, true));
                    SelfHolder0172.ayre(currentNodeInfo, SelfHolder0112.ayqs(this, nodeIterator, StringTable.Lookup(145674), -1, true));
                    string userData = SelfHolder0182.ayrg(this, nodeIterator, StringTable.Lookup(145708), "", false);
                    SelfHolder0192.ayri(currentNodeInfo, UserDataDecoder.ayoi(this, userData));
                    if (!wasTrying)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown, so callers see load failures, unlike
                // ReadLicenseCount.
                StaticHolder118.avqg(1, 85, StringTable.Lookup(145690), Holder108.afdh(ex));
                throw;
            }
            return result;
        }

        /// <summary>
        /// Makes up to LicenseEntryCounter.aype(this) attempts and returns the first result that
        /// does not throw. If the count is zero or every attempt throws, the result is an empty
        /// string.
        /// </summary>
        private string ReadLicenseKeys()
        {
            var dataOut = "";
            for (int i = 0; i < LicenseEntryCounter.aype(this); i++)
            {
                try
                {
                    dataOut = SelfHolder0202.ayrk(this);
                    return dataOut;
                }
                catch
                {
                    // A failed attempt is handed to Holder129.afex with the error context and is
                    // not rethrown, so the loop goes on to the next attempt.
                    Holder129.afex(ErrorContext.aypc(this));
                }
            }
            dataOut = string.Empty;
            return dataOut;
        }

        /// <summary>
        /// Returns 0 if loading or selecting throws. Callers cannot tell an error from an empty
        /// store except through the log.
        /// </summary>
        private int ReadLicenseCount()
        {
            var result = 0;
            try
            {
                XPathDocument doc = LicenseDocumentLoader.atdu(dbPath);
                XPathNavigator nav = DocumentNavigatorFactory.atdw(doc);
                XPathNodeIterator docIterator = XPathSelector.akzp(nav, StringTable.Lookup(145553));
                result = SelfHolder0212.ayrm(docIterator);
            }
            catch (Exception ex)
            {
                StaticHolder118.avqg(1, 90, StringTable.Lookup(146248), Holder108.afdh(ex));
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Builds one string from every selected entry. Each name/value pair is formatted with a
        /// looked-up format and combined with the running result in document order. If no entries
        /// are selected, the result is an empty string.
        /// </summary>
        private string ReadLicenseValue()
        {
            var result = string.Empty;
            try
            {
                XPathDocument doc = LicenseDocumentLoader.atdu(dbPath);
                XPathNavigator nav = DocumentNavigatorFactory.atdw(doc);
                XPathNodeIterator docIterator = XPathSelector.akzp(nav, StringTable.Lookup(146382));

                while (IteratorHasNext.akzx(docIterator))
                {
                    XPathNavigator currentIterator = IteratorCurrent.akzr(docIterator);
                    string name = SelfHolder0052.ayqg(currentIterator, StringTable.Lookup(144174), "");
                    string value = SelfHolder0052.ayqg(currentIterator, StringTable.Lookup(146359), "");
                    result = Holder242.afnp(
                        result,
                        ErrorFormatter.aent(StringTable.Lookup(146027), name, value)
                    );

                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so no partial result is returned.
                StaticHolder118.avqg(1, 90, StringTable.Lookup(144098), Holder108.afdh(ex));
                throw;
            }
            return result;
        }

        /// <summary>
        /// Overwrites the file at dbPath with the contents of nav, using the writer settings set up
        /// here.
        /// </summary>
        private void WriteLicenseFile(XPathNavigator nav)
        {
            XmlWriterSettings xmlWriterSettings = Holder443.agdb();
            Holder445.agdf(xmlWriterSettings, true);
            // The writer is created outside the try, so if creation throws there is nothing to
            // release.
            XmlWriter writer = SelfHolder0222.ayro(dbPath, xmlWriterSettings);
            try
            {
                SelfHolder0232.ayrq(
                    nav,
                    writer
                );
                Holder517.agit(writer);
            }
            finally
            {
                if (writer != null)
                {
                    ResourceReleaser.aeff(writer);
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the attribute is absent or any step throws. Callers cannot
        /// tell a missing attribute from an empty one.
        /// </summary>
        private string GetAttributeString(XmlNode xmlNode, string attName)
        {
            string result = string.Empty;
            try
            {
                var xmlAtt = AttributeFinder.ahjb(
                    NodeAttributes.ahiz(xmlNode),
                    attName);
                if (xmlAtt != null)
                {
                    result = InstanceHolder397.ajjn(xmlAtt);
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Returns defaultValue when the attribute is absent or when parsing its text throws. For
        /// example, with a default of -1, a missing attribute gives -1.
        /// </summary>
        private int GetAttributeInt(XmlNode xmlNode, string attName, int defaultValue)
        {
            var result = defaultValue;
            try
            {
                XmlAttribute xmlAtt = AttributeFinder.ahjb(
                        NodeAttributes.ahiz(xmlNode),
                        attName
                        );
                if (xmlAtt != null)
                {
                    result = IntParser2.aeqz(InstanceHolder397.ajjn(xmlAtt));
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Each typed reader starts from xDefault and keeps it when the raw value fails the
        /// StringChecks.aelr test. The value is decrypted only when decrypt is true and the
        /// algorithm resolved from lv is Aes. Any exception from decrypting or parsing is
        /// swallowed, so the default is returned.
        /// </summary>
        private bool ReadBoolSetting(XPathNavigator nav, string xName, bool xDefault, bool decrypt)
        {
            var result = xDefault;
            var attValue = SelfHolder0052.ayqg(nav, xName, "");
            var valid = !StringChecks.aelr(attValue);
            if (valid)
            {
                try
                {
                    var decAttValue = attValue;
                    if (decrypt)
                    {
                        if (AlgorithmResolver.agpp(EncryptionSettingsReader.axvu(lv)) == QlmEncryptionAlgorigthm.Aes)
                        {
                            decAttValue = SelfHolder0242.ayrs(this, attValue);
                        }
                    }
                    result = BoolParser.aeqx(decAttValue);
                }
                catch
                {

                }
            }
            return result;
        }

        /// <summary>
        /// Parses with a looked-up format and the value from Holder290.afrh(). A value that fails
        /// to parse leaves xDefault in place.
        /// </summary>
        private DateTime ReadDateSetting(XPathNavigator nav, string xName, DateTime xDefault, bool decrypt)
        {
            DateTime result = xDefault;
            var attValue = SelfHolder0052.ayqg(nav, xName, "");
            var valid = !StringChecks.aelr(attValue);
            if (valid)
            {
                try
                {
                    var decAttValue = attValue;
                    if (decrypt)
                    {
                        if (AlgorithmResolver.agpp(EncryptionSettingsReader.axvu(lv)) == QlmEncryptionAlgorigthm.Aes)
                        {
                            decAttValue = SelfHolder0242.ayrs(this, attValue);
                        }
                    }
                    result = Holder291.afrj(decAttValue, StringTable.Lookup(145298), Holder290.afrh());
                }
                catch { }
            }
            return result;
        }

        /// <summary>
        /// Like the other readers, when decrypt is true but the resolved algorithm is not Aes, the
        /// stored text is parsed as it is.
        /// </summary>
        private int ReadIntSetting(XPathNavigator nav, string attName, int xDefault, bool decrypt)
        {
            var result = xDefault;
            var attValue = SelfHolder0052.ayqg(nav, attName, "");
            var valid = !StringChecks.aelr(attValue);
            if (valid)
            {
                try
                {
                    var decAttValue = attValue;
                    if (decrypt)
                    {
                        if (AlgorithmResolver.agpp(EncryptionSettingsReader.axvu(lv)) == QlmEncryptionAlgorigthm.Aes)
                        {
                            decAttValue = SelfHolder0242.ayrs(this, attValue);
                        }
                    }
                    result = IntParser2.aeqz(decAttValue);
                }
                catch
                {

                }
            }
            return result;
        }

    }

}
