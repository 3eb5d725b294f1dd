/*
 * Turns a DataSet or DataTable into an XML string with an inline schema, restores an archived
 * license key row into the live license key table, and builds a SQL filter clause. Before
 * serializing, both builders pass the data through the QlmDbUtils timezone and invalid-character
 * helpers. When processXml is set, they re-parse the XML and copy it through CopyXmlNodes, which
 * rewrites the text of date-named elements into the sortable "s" format. Failures are logged
 * through LogEvent under fixed event ids and come back as an empty string or false rather than as
 * exceptions.
 */
using QlmLicenseLib;
using QlmServerBase;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio;
using Brilanor;
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.AspNetCore.Http;
using QlmWebService.Model.SOAP;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Returns the XML text of ds, or of dt when ds is null, written by an XmlTextWriter with
        /// an inline schema so a reader can rebuild the column types.
        /// </summary>
        internal static string BuildDataXml(QlmContext qlmContext, DataSet ds, DataTable dt, bool processXml)
        {
            // Set only on success, so any caught exception leaves the empty string as the result.
            string str = string.Empty;
            try
            {
                // Both helpers get the arguments even when they are null, before the null checks
                // below.
                QlmDbUtils.RemoveTimezoneForDataSet(ds);
                QlmDbUtils.RemoveTimezoneForDataTable(dt);
                if (ds != null)
                {
                    string invalidCharacters = string.Empty;
                    // A false result does not stop serialization. It is logged as event 11085 with
                    // the text the helper filled into invalidCharacters, and the data is still
                    // written.
                    if (!QlmDbUtils.RemoveInvalidCharacters(ds, QlmWebService.Properties.Settings.Default.invalidXmlCharactersRegExPattern, ref invalidCharacters))
                    {
                        LogEvent(qlmContext, "QlmLicenseServiceRest.ProcessDataSetAndDataTable(2)", 11085, QlmEventType.Error, "QlmLicenseServiceRest.ProcessDataSetAndDataTable", string.Empty, invalidCharacters);
                    }
                }
                if (dt != null)
                {
                    string invalidCharacters = string.Empty;
                    // Same check for the table, logged as event 11090 so the two sources can be
                    // told apart in the log.
                    if (!QlmDbUtils.RemoveInvalidCharacters(dt, QlmWebService.Properties.Settings.Default.invalidXmlCharactersRegExPattern, ref invalidCharacters))
                    {
                        LogEvent(qlmContext, "QlmLicenseServiceRest.ProcessDataSetAndDataTable(2)", 11090, QlmEventType.Error, "QlmLicenseServiceRest.ProcessDataSetAndDataTable", string.Empty, invalidCharacters);
                    }
                }
                using (MemoryStream outputStream = new MemoryStream())
                {
                    // The false argument turns off the byte-order mark. The writer therefore emits
                    // no preamble, and decoding the buffer does not begin with a stray U+FEFF
                    // character.
                    var encoding = new UTF8Encoding(false);

                    using (var writer = new XmlTextWriter(outputStream, encoding))
                    {
                        // When both are given, only ds is written and dt is ignored. When both are
                        // null, nothing is written, and without processXml the result is an empty
                        // string.
                        if (ds != null)
                        {
                            ds.WriteXml(writer, XmlWriteMode.WriteSchema);
                        }
                        else if (dt != null)
                        {
                            dt.WriteXml(writer, XmlWriteMode.WriteSchema);
                        }
                        // The writer buffers its output, so it must be flushed before outputStream
                        // is read. Otherwise the string would miss the tail of the document.
                        writer.Flush();

                        if (processXml)
                        {
                            // ToArray copies the whole buffer, so the count passed here equals the
                            // array length.
                            string temp = UTF8Encoding.UTF8.GetString(outputStream.ToArray(), 0, (int)outputStream.Length);
                            // This constructor parses the string as document text. The
                            // single-string XmlTextReader constructor would instead treat it as a
                            // URL.
                            using (XmlTextReader xmlReader = new XmlTextReader(temp, XmlNodeType.Document, null))
                            {
                                using (MemoryStream outputStream2 = new MemoryStream())
                                {
                                    using (var xw2 = new XmlTextWriter(outputStream2, encoding))
                                    {
                                        // The copy keeps only elements, attributes, text and end
                                        // tags, and normalizes date text, so this output can
                                        // differ from the raw WriteXml output.
                                        CopyXmlNodes(qlmContext, xmlReader, xw2);
                                        xw2.Flush();
                                        str = UTF8Encoding.UTF8.GetString(outputStream2.ToArray(), 0, (int)outputStream2.Length);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The unprocessed path returns exactly what WriteXml produced.
                            str = UTF8Encoding.UTF8.GetString(outputStream.ToArray(), 0, (int)outputStream.Length);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in cleaning, writing or copying ends up here as event 5585, and the
                // method returns an empty string.
                LogEvent(qlmContext, "QlmLicenseServiceRest.ProcessDataSetAndDataTable(2)", 5585, QlmEventType.Error, "QlmLicenseServiceRest.ProcessDataSetAndDataTable", string.Empty, ex.Message);
            }
            return str;
        }

        /// <summary>
        /// Follows the same steps as BuildDataXml, but the first pass uses XmlWriter.Create with
        /// explicit settings instead of a bare XmlTextWriter.
        /// </summary>
        internal static string BuildDataXmlWithSettings(QlmContext qlmContext, DataSet ds, DataTable dt, bool processXml)
        {
            string str = string.Empty;
            try
            {
                QlmDbUtils.RemoveTimezoneForDataSet(ds);
                QlmDbUtils.RemoveTimezoneForDataTable(dt);
                if (ds != null)
                {
                    string invalidCharacters = string.Empty;
                    if (!QlmDbUtils.RemoveInvalidCharacters(ds, QlmWebService.Properties.Settings.Default.invalidXmlCharactersRegExPattern, ref invalidCharacters))
                    {
                        LogEvent(qlmContext, "QlmLicenseServiceRest.ProcessDataSetAndDataTable(2)", 11085, QlmEventType.Error, "QlmLicenseServiceRest.ProcessDataSetAndDataTable", string.Empty, invalidCharacters);
                    }
                }
                if (dt != null)
                {
                    string invalidCharacters = string.Empty;
                    if (!QlmDbUtils.RemoveInvalidCharacters(dt, QlmWebService.Properties.Settings.Default.invalidXmlCharactersRegExPattern, ref invalidCharacters))
                    {
                        LogEvent(qlmContext, "QlmLicenseServiceRest.ProcessDataSetAndDataTable(2)", 11090, QlmEventType.Error, "QlmLicenseServiceRest.ProcessDataSetAndDataTable", string.Empty, invalidCharacters);
                    }
                }
                using (MemoryStream outputStream = new MemoryStream())
                {
                    var encoding = new UTF8Encoding(false);
                    // No indentation is requested and newlines inside values are left untouched.
                    // With the XML declaration omitted, the unprocessed result starts directly at
                    // the root element.
                    var settings = new XmlWriterSettings();
                    settings.Encoding = encoding;
                    settings.NewLineHandling = NewLineHandling.None;
                    settings.NewLineOnAttributes = false;
                    settings.OmitXmlDeclaration = true;
                    using (var writer = XmlWriter.Create(outputStream, settings))
                    {
                        if (ds != null)
                        {
                            ds.WriteXml(writer, XmlWriteMode.WriteSchema);
                        }
                        else if (dt != null)
                        {
                            dt.WriteXml(writer, XmlWriteMode.WriteSchema);
                        }
                        writer.Flush();

                        if (processXml)
                        {
                            string temp2 = UTF8Encoding.UTF8.GetString(outputStream.ToArray(), 0, (int)outputStream.Length);
                            using (XmlTextReader xmlReader = new XmlTextReader(temp2, XmlNodeType.Document, null))
                            {
                                using (MemoryStream outputStream2 = new MemoryStream())
                                {
                                    // The settings above apply only to the first pass. The
                                    // processed copy is written by a plain XmlTextWriter, and
                                    // CopyXmlNodes starts it with WriteStartDocument, so that copy
                                    // begins with a declaration.
                                    using (var xw2 = new XmlTextWriter(outputStream2, encoding))
                                    {
                                        CopyXmlNodes(qlmContext, xmlReader, xw2);
                                        xw2.Flush();
                                        str = UTF8Encoding.UTF8.GetString(outputStream2.ToArray(), 0, (int)outputStream2.Length);
                                    }
                                }
                            }
                        }
                        else
                        {
                            str = UTF8Encoding.UTF8.GetString(outputStream.ToArray(), 0, (int)outputStream.Length);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, "QlmLicenseServiceRest.ProcessDataSetAndDataTable(2)", 5585, QlmEventType.Error, "QlmLicenseServiceRest.ProcessDataSetAndDataTable", string.Empty, ex.Message);
            }
            return str;
        }

        /// <summary>
        /// Returns the filter unchanged unless authenticationRequired is on and userName holds a
        /// name other than admin or administrator. The name is compared in lowercase, so "Admin" is
        /// also excluded.
        /// </summary>
        internal static string ApplyAuthenticationFilter(string filter)
        {
            string whereFilter = filter;
            if (QlmWebService.Properties.Settings.Default.authenticationRequired)
            {
                string userName = string.Empty;

                if (!String.IsNullOrEmpty(userName))
                {

                    if (userName.ToLower() != "admin")
                    {
                        if (userName.ToLower() != "administrator")
                        {
                            // Doubling quotes keeps the name inside the SQL literal: O'Neil
                            // becomes O''Neil.
                            string safeUserName = userName.Replace("'", "''");
                            // An empty filter gets the bare condition. A non-empty one gets it
                            // joined with AND, so "ProductID = 3" becomes "ProductID = 3 AND
                            // UPPER(Email) LIKE '%name%'".
                            if (String.IsNullOrEmpty(filter))
                            {
                                whereFilter = whereFilter + string.Format(" UPPER(Email) LIKE '%{0}%'", safeUserName);
                            }
                            else
                            {
                                whereFilter = whereFilter + string.Format(" AND UPPER(Email) LIKE '%{0}%'", safeUserName);
                            }
                        }
                    }
                }
            }
            return whereFilter;
        }

        /// <summary>
        /// Rebuilds the document node by node. Only elements, text and end tags are copied.
        /// Whitespace, CDATA, comments and processing instructions are dropped. An exception is
        /// logged and leaves the output cut short at that point.
        /// </summary>
        private static void CopyXmlNodes(QlmContext qlmContext, XmlTextReader tr, XmlWriter tw)
        {
            // Holds the local name of the most recently opened element. Each text node is judged
            // by it to decide whether its value is a date.
            string attributeValueStart = String.Empty;
            try
            {
                tw.WriteStartDocument();
                while (tr.Read())
                {
                    XmlNodeType nType = tr.NodeType;
                    if (nType == XmlNodeType.Element)
                    {
                        // Only the qualified name is passed, and attributes, including any
                        // namespace declarations, are copied separately below.
                        tw.WriteStartElement(tr.Name);
                        if (tr.HasAttributes)
                        {
                            // WriteAttributes copies from the reader's current attribute onward,
                            // so the reader must first sit on the first attribute.
                            tr.MoveToFirstAttribute();
                            tw.WriteAttributes(tr, true);
                            // Returning to the element is required, because IsEmptyElement is only
                            // meaningful on the element node. Without it, a self-closing element
                            // with attributes would never be closed, and later elements would nest
                            // inside it.
                            tr.MoveToElement();
                        }
                        // A self-closing element produces no EndElement node from the reader, so
                        // it is closed here immediately.
                        if (tr.IsEmptyElement)
                        {
                            tw.WriteEndElement();
                        }
                        attributeValueStart = tr.LocalName;
                    }
                    else if (nType == XmlNodeType.Text)
                    {
                        // Uppercasing makes the match case-insensitive: "ExpiryDate" and
                        // "LASTACCESSEDDATE" both contain DATE.
                        string attributeValue = attributeValueStart.ToUpper();
                        if ((attributeValue.IndexOf("DATE") != -1) && (String.Compare(attributeValue, "DATABASE") != 0))
                        {
                            // DATEFORMAT elements hold a format string rather than a date, so
                            // their text is copied unchanged.
                            if (String.Compare(attributeValue, "DATEFORMAT") != 0)
                            {
                                try
                                {
                                    // DateTime.Parse reads the value using the current culture.
                                    // The "s" format then writes it as yyyy-MM-ddTHH:mm:ss, with
                                    // no fractional seconds or offset.
                                    DateTime dt = DateTime.Parse(tr.Value);
                                    tw.WriteString(dt.ToString("s"));
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    // An unparsable value is logged as warning 1140 with the
                                    // element name and raw text, then copied verbatim so no data
                                    // is lost.
                                    LogEvent(qlmContext, "QlmLicenseServiceRest.WriteAttributes(2)", 1140, QlmEventType.Warning, "QlmLicenseServiceRest.WriteAttributes", string.Empty, string.Format("WriteAttributes attributeValue [{0}], DateTime.Parse(tr.Value [{1}]), exception[{2}]", attributeValueStart, tr.Value, ex.Message));
                                    tw.WriteString(tr.Value);
                                    continue;
                                }
                            }
                        }
                        tw.WriteString(tr.Value);
                    }
                    else if (nType == XmlNodeType.EndElement)
                    {
                        // Every end tag read from the reader closes the writer's current element,
                        // keeping both in step.
                        tw.WriteEndElement();
                    }
                }
                tw.WriteEndDocument();
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, "QlmLicenseServiceRest.WriteAttributes(2)", 1115, QlmEventType.Error, "Exception ex", string.Empty, ex.Message);
            }
        }

        /// <summary>
        /// Takes the newest history row for activationKey and inserts it into the live license key
        /// table with orderStatus in place of the archived status. Returns true only when the
        /// insert reports exactly one affected row.
        /// </summary>
        internal static bool InsertLicenseKeyHistory(QlmContext qlmContext, string activationKey, int orderStatus)
        {
            bool result = false;
            try
            {
                // The history adapter reads through the caller's context connection string, while
                // the insert below uses GetConnectionString().
                var ta = new CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter();
                ta.Connection.ConnectionString = qlmContext.ConnectionString;

                // The last history row (the archive's copy) is used if the key has several.
                var dtLicenseKeysHistory = ta.GetDataByActivationKey(activationKey);
                // A key with no history rows is not inserted, and the method returns false.
                if (ta != null && dtLicenseKeysHistory.Rows.Count > 0)
                {
                    var licKeyHistory = (LicenseKeysHistoryDs.LicenseKeysHistoryRow)dtLicenseKeysHistory.Rows[dtLicenseKeysHistory.Rows.Count - 1];
                    CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter taLicenseKeys = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                    // This adapter gets its connection string from GetConnectionString() rather
                    // than from qlmContext.
                    taLicenseKeys.Connection.ConnectionString = GetConnectionString();
                    // Argument order must match the adapter's Insert signature; each value is read
                    // from the history column of the parameter's name (MigrateLicenseKey wrote them
                    // so). The new orderStatus takes the place of the stored one.
                    int rowsUpdated = taLicenseKeys.Insert(
                        activationKey,
                        GetStringField(licKeyHistory, "ComputerKey"),
                        GetStringField(licKeyHistory, "ComputerID"),
                        GetRowInt(licKeyHistory, "UserID"),
                        GetRowInt(licKeyHistory, "ProductID"),
                        GetStringField(licKeyHistory, "MajorVersion"),
                        GetStringField(licKeyHistory, "MinorVersion"),
                        GetNullableDateField(licKeyHistory, "OrderDate"),
                        GetNullableDateField(licKeyHistory, "ActivationDate"),
                        GetNullableDateField(licKeyHistory, "LastAccessedDate"),
                        GetNullableDateField(licKeyHistory, "CreationDate"),
                        GetRowInt(licKeyHistory, "ActivationCount"),
                        GetStringField(licKeyHistory, "OrderID"),
                        GetStringField(licKeyHistory, "Comment"),
                        GetNullableDateField(licKeyHistory, "MaintenanceRenewalDate"),
                        GetBoolField(licKeyHistory, "MaintenancePlanNotification", false),
                        GetBoolField(licKeyHistory, "GenericLicense", false),
                        GetRowInt(licKeyHistory, "ReleaseCount"),
                        GetNullableDateField(licKeyHistory, "ReleaseDate"),
                        GetRowInt(licKeyHistory, "NumLicenses"),
                        GetRowInt(licKeyHistory, "AvailableLicenses"),
                        GetStringField(licKeyHistory, "ComputerName"),
                        GetStringField(licKeyHistory, "ClientVersion"),
                        GetBoolField(licKeyHistory, "Disabled", false),
                        GetStringField(licKeyHistory, "UserData1"),
                        GetStringField(licKeyHistory, "AffiliateID"),
                        GetStringField(licKeyHistory, "ReceiptID"),
                        GetNullableDateField(licKeyHistory, "SubscriptionExpiryDate"),
                        GetRowInt(licKeyHistory, "FloatingSeats"),
                        GetStringField(licKeyHistory, "FloatingLicenseLocation"),
                        GetStringField(licKeyHistory, "Features"),
                        GetStringField(licKeyHistory, "IP_Address"),
                        GetStringField(licKeyHistory, "Properties"),
                        (long)GetRowInt(licKeyHistory, "LicenseModel"),
                        GetRowInt(licKeyHistory, "SubscriptionDuration"),
                        (long)orderStatus,
                        GetRowInt(licKeyHistory, "ComputerType"),
                        GetStringField(licKeyHistory, "BundleID"),
                        GetStringField(licKeyHistory, "LegacyKey"),
                        GetRowInt(licKeyHistory, "MaxReleaseCount"),
                        GetRowInt(licKeyHistory, "MaxReleasePeriodInDays"),
                        GetRowInt(licKeyHistory, "OrganizationID"),
                        DateTime.MinValue
                        );
                    // Any other count, including zero, leaves the result false.
                    if (rowsUpdated == 1)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from either adapter or a field read are logged as event 9335, and the
                // method returns false.
                LogEvent(qlmContext, "QlmLicenseServiceRest.UpdateLastSyncActivationKeyOrderStatus", 9335, QlmEventType.Error, "QlmLicenseServiceRest.UpdateLastSyncActivationKeyOrderStatus", string.Empty, ex.Message);
            }
            return result;
        }
    }
}
