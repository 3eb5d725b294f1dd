/*
 * Reads license node records from an XML store file at dbPath through XPath and turns their
 * attributes into typed values and NodeInfo objects. TryReadLicenseInfo, CountNodes and
 * ConcatenateNodeValues each parse the file anew on every call, and SaveXmlDocument writes a
 * navigator's subtree back over the same file. The Read*Value helpers get an attribute, decrypt it
 * when asked to and the configured algorithm is AES, then parse it, falling back to the caller's
 * default on failure. Failures are handled differently: lookup and concatenation log and rethrow,
 * counting logs and returns 0, and the attribute helpers swallow errors silently.
 */
namespace QlmLicenseLib
{
    #region using directives

    using System;
    using System.Data.OleDb;
    using System.Globalization;
    using System.IO;
    using System.Windows;
    using System.Xml;
    using System.Xml.XPath;

    #endregion

    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        ///     Reads the node records from the license store, counts them and loads the node information
        ///     of the record that matches the given license key.
        /// </summary>
        /// <param name="sLicenseKey">Primary license key to be looked up.</param>
        /// <param name="bAllowExpired">
        ///     When false, the scan stops as soon as the license key is found.
        /// </param>
        /// <param name="outNodeInfo">[OUT] The node information of the matching record, or NULL if none matched.</param>
        /// <param name="nNodesInUse">[OUT] The number of node records scanned.</param>
        /// <returns>
        ///     True if a record with the given license key was found.
        /// </returns>
        bool TryReadLicenseInfo(string sLicenseKey, bool bAllowExpired, out NodeInfo outNodeInfo, out int nNodesInUse)
        {
            // Once a match is found this stays true, so later records are only counted and their
            // attributes are no longer read.
            var blnIsCurrentLicense = false;
            nNodesInUse = 0;
            outNodeInfo = null;

            try
            {
                var xPathDoc = new XPathDocument(dbPath);
                var xNavigator = xPathDoc.CreateNavigator();
                var xIterator = xNavigator.Select(StringTable.Resolve(105151));
                while (xIterator.MoveNext() == true)
                {
                    // The count goes up before the match test. With bAllowExpired true it totals
                    // every record; with false and a match at the third of five records, the loop
                    // breaks and the count is 3.
                    nNodesInUse += 1;

                    if (blnIsCurrentLicense == false)
                    {
                        var xNavigator2 = xIterator.Current;
                        var sKey = xNavigator2.GetAttribute(StringTable.Resolve(105112), string.Empty);
                        // This is a case-insensitive comparison, so "abc" matches "ABC"; a record
                        // with no key attribute yields an empty string and never matches a
                        // non-empty key.
                        if (string.Compare(sKey, sLicenseKey, true) == 0)
                        {
                            blnIsCurrentLicense = true;
                            outNodeInfo = NodeInfo.CreateInstance();

                            NodeInfoStringWriter.Write(outNodeInfo, sKey);
                            // The bool, date and int reads pass true for decryption. Their
                            // defaults (false, DateTime.MinValue, -1) are what end up in NodeInfo
                            // when an attribute is absent or does not parse.
                            NodeInfoBoolWriter.Write(outNodeInfo, ReadBoolValue(xNavigator2, StringTable.Resolve(103764), false, true));
                            LicenseDateWriter.Write(outNodeInfo, ReadDateValue(xNavigator2, StringTable.Resolve(103711), DateTime.MinValue, true));
                            NodeInfoIntWriter.Write(outNodeInfo, ReadIntValue(xNavigator2, StringTable.Resolve(103694), -1, true));
                            // This value is read without decryption and is handed raw to
                            // KeyDecoder.Decode, which gets this manager as context.
                            var sbHstrID = ReadStringValue(xNavigator2, StringTable.Resolve(103768), string.Empty, false);
                            NodeInfoSetter.Set(outNodeInfo, KeyDecoder.Decode(this, sbHstrID));

                            if (bAllowExpired == false)
                                break;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                EventLogger.RecordExceptions(1, ErrorSource.NodesConnectionCriticalError, StringTable.Resolve(103824), ExceptionFormatter.GetExceptionText(Ex));
                // Rethrowing with a bare throw keeps the original stack trace, so callers see the
                // underlying XML or I/O exception after it has been logged.
                throw;
            }

            return blnIsCurrentLicense;
        }

        string ReadConfigString()
        {
            // The config read is tried up to GetCount times, and each failure sends a report
            // before retrying. For example, with a count of 3 and two failures, two reports are
            // sent and the third attempt's result is returned. A count of 0, or failure on every
            // attempt, returns an empty string.
            var i = 0;

            while (i < ItemCounter.GetCount(this))
            {
                try
                {
                    return ConfigReader.Read(this);
                }
                catch
                {
                    ReportSender.Send(ReportBuilder.Build(this));
                }

                i++;
            }

            return string.Empty;
        }

        int CountNodes()
        {
            try
            {
                var xPathDoc = new XPathDocument(dbPath);
                var xNavigator = xPathDoc.CreateNavigator();
                var xIterator = xNavigator.Select(StringTable.Resolve(103086));

                // Count gives the number of nodes the expression selected without the iterator
                // having to be advanced by the caller.
                return xIterator.Count;
            }
            catch (Exception Ex)
            {
                // The exception is not rethrown here, so a failed read returns 0, the same as a
                // store with no matching nodes.
                EventLogger.RecordExceptions(1, ErrorSource.NodesQueryCriticalError, StringTable.Resolve(103157), ExceptionFormatter.GetExceptionText(Ex));
            }

            return 0;
        }

        string ConcatenateNodeValues()
        {
            string query = string.Empty;

            try
            {
                var xPathDoc = new XPathDocument(dbPath);
                var xNavigator = xPathDoc.CreateNavigator();
                var xIterator = xNavigator.Select(StringTable.Resolve(108615));
                
                while (xIterator.MoveNext() == true)
                {
                    var xNavigator2 = xIterator.Current;
                    var sFirstValue = xNavigator2.GetAttribute(StringTable.Resolve(108192), string.Empty);
                    var sSecondValue = xNavigator2.GetAttribute(StringTable.Resolve(108676), string.Empty);
                    // Each selected node adds one formatted fragment built from its two
                    // attributes, in document order. Missing attributes format as empty strings,
                    // and no matches leave the result empty.
                    query = string.Concat(query, string.Format(StringTable.Resolve(108275), sFirstValue, sSecondValue));
                }
            }
            catch (Exception Ex)
            {
                EventLogger.RecordExceptions(1, ErrorSource.NodesQueryCriticalError, StringTable.Resolve(108266), ExceptionFormatter.GetExceptionText(Ex));
                throw;
            }

            return query;
        }

        void SaveXmlDocument(XPathNavigator xFind)
        {
            XmlWriterSettings xLwSet = new XmlWriterSettings();
            xLwSet.Indent = true;
            // Creating the writer on dbPath replaces the file's contents with the subtree,
            // indented; the using block disposes the writer, which closes the file.
            using (XmlWriter xLwrt = XmlWriter.Create(dbPath, xLwSet))
            {
                xFind.WriteSubtree(xLwrt);
                xLwrt.Flush();
            }
        }

        string GetAttributeValue(XmlNode xNav, string strSQL)
        {
            var strValue = string.Empty;

            try
            {
                // XmlNode.Attributes is null for non-element nodes. The resulting exception is
                // caught, so such a node, or a missing attribute, yields an empty string.
                var xAttr = xNav.Attributes[strSQL];
                if (xAttr != null)
                {
                    strValue = xAttr.Value;
                }
            }
            catch
            {
                // ignore
            }

            return strValue;
        }

        int GetAttributeInt(XmlNode xNav, string strSQL, int nDefaultValue)
        {
            int outVal = nDefaultValue;
            try
            {
                var xAttr = xNav.Attributes[strSQL];
                if (xAttr != null)
                {
                    // int.Parse uses the current culture. Text such as "12x" or a value that
                    // overflows Int32 throws, and the catch leaves nDefaultValue in place.
                    outVal = int.Parse(xAttr.Value);
                }
            }
            catch
            {
                // ignore
            }

            return outVal;
        }

        bool ReadBoolValue(XPathNavigator xNavigator, string strXPath, bool blnDefaultValue, bool blnIsEncrypted)
        {
            var outValue = blnDefaultValue;
            var strValue = xNavigator.GetAttribute(strXPath, string.Empty);
            if (string.IsNullOrEmpty(strValue) == false)
            {
                try
                {
                    // Decryption happens only when the caller asks for it and the configured
                    // algorithm is AES; otherwise the raw attribute text is parsed. A decryption
                    // failure is caught and leaves the default.
                    if (blnIsEncrypted == true && ConfigProvider.GetSettings(licenseValidator).EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                        strValue = DecryptExpiryCountryCodeStartDate(strValue);

                    // Convert.ToBoolean accepts only "true" or "false" in any letter case. Text
                    // such as "1" throws, and the default is returned.
                    outValue = Convert.ToBoolean(strValue);
                }
                catch
                {
                    // ignore
                }
            }

            return outValue;
        }

        DateTime ReadDateValue(XPathNavigator xNavigator, string strXPath, DateTime dtDefaultValue, bool blnIsEncrypted)
        {
            var tempDate = dtDefaultValue;
            var strValue = xNavigator.GetAttribute(strXPath, string.Empty);
            if (string.IsNullOrEmpty(strValue) == false)
            {
                try
                {
                    if (blnIsEncrypted == true && ConfigProvider.GetSettings(licenseValidator).EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                        strValue = DecryptExpiryCountryCodeStartDate(strValue);

                    // The text must match the format resolved here exactly, using the invariant
                    // culture; any mismatch leaves dtDefaultValue.
                    tempDate = DateTime.ParseExact(strValue, StringTable.Resolve(106761), CultureInfo.InvariantCulture);
                }
                catch
                {
                    // ignore
                }
            }

            return tempDate;
        }

        int ReadIntValue(XPathNavigator xNavigator, string strXPath, int nDefaultValue, bool blnIsEncrypted)
        {
            int outTemp = nDefaultValue;
            string strValue = xNavigator.GetAttribute(strXPath, string.Empty);
            if (string.IsNullOrEmpty(strValue) == false)
            {
                try
                {
                    if (blnIsEncrypted == true && ConfigProvider.GetSettings(licenseValidator).EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                        strValue = DecryptExpiryCountryCodeStartDate(strValue);

                    // Like GetAttributeInt, non-numeric or out-of-range text falls back to the
                    // default, here nDefaultValue.
                    outTemp = int.Parse(strValue);
                }
                catch
                {
                    // ignore
                }
            }

            return outTemp;
        }

        string ReadStringValue(XPathNavigator xNavigator, string strXPath, string strDefaultValue, bool blnIsEncrypted)
        {
            var strValue = xNavigator.GetAttribute(strXPath, string.Empty);
            if (string.IsNullOrEmpty(strValue) == false)
            {
                try
                {
                    // If decryption throws, strValue keeps the undecrypted attribute text, and
                    // that text is what gets returned.
                    if (blnIsEncrypted == true && ConfigProvider.GetSettings(licenseValidator).EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                        strValue = DecryptExpiryCountryCodeStartDate(strValue);
                }
                catch
                {
                    // ignore
                }
            }

            // A missing attribute comes back as the empty string that XPathNavigator.GetAttribute
            // returns.
            return strValue;
        }
    }
}
