/*
 * Serializes a DataSet to XML, either into a UTF-8 string or into a file, and writes failures to
 * the application event log. The string path retries. When serialization throws, ReduceDataSetSize
 * edits cells in the first table and _ToXml calls itself again with a shared error counter. This
 * repeats until serialization succeeds or the counter reaches errorCountLimit. The file path makes
 * a single attempt and reports success as a bool.
 */
namespace QlmUIUtils
{
    using System;
    using System.Data;
    using IO = System.IO;
    using System.Xml;
    using MigrationLib;

    using IsUtils;
    using IsWinLib;
    using System.Windows.Forms;
    using QlmOfflineTab;
    using System.Diagnostics;
    using static AdvancedTextBoxCommands.AdvancedTextBoxCms;
    using static QlmCommonLib.QlmCommonMethods;
    using static IsWinLib.GeneralWindowIs;

    public static class Extensions
    {
        /// <summary>
        /// Starts the retry counter at zero. A null ds or repeated failure yields an empty string
        /// rather than an exception, because _ToXml catches its own ArgumentNullException.
        /// </summary>
        public static string ToXml(this System.Data.DataSet ds)
        {
            int errorCount = 0;
            return _ToXml(ds, ref errorCount);
        }

        /// <summary>
        /// errorCount is shared across the recursive calls. Each failure raises it by one, and
        /// ReduceDataSetSize may raise it again, which leaves fewer retries. With no extra raises,
        /// counts 1 to 4 each lead to a cleanup and a retry, and the fifth failure is logged,
        /// giving at most five serialization attempts.
        /// </summary>
        public static string _ToXml(this System.Data.DataSet ds, ref int errorCount)
        {
            string output = string.Empty;

            try
            {
                if (ds is null) throw new ArgumentNullException(nameof(ds));

                using (var ms = new IO.MemoryStream())
                {
                    // The XML has an explicit declaration and indentation, and it is encoded as
                    // UTF-8 without a byte-order mark, so the decoded string does not begin with a
                    // BOM character.
                    using (var xmlWriter =
                        XmlWriter.Create(ms,
                            new XmlWriterSettings
                            {
                                OmitXmlDeclaration = false,
                                Indent = true,
                                Encoding = new System.Text.UTF8Encoding(false)
                            }))
                    {
                        var ser = new System.Xml.Serialization.XmlSerializer(typeof(System.Data.DataSet));
                        ser.Serialize(xmlWriter, ds);

                        // The writer may still hold buffered output, so it is flushed before
                        // ms.ToArray() reads the stream; otherwise the end of the document could
                        // be missing.
                        xmlWriter.Flush();
                        output = System.Text.Encoding.UTF8.GetString(ms.ToArray());
                        ds = null;
                    }
                }

                return output;
            }
            catch (Exception ex1)
            {
                errorCount++;

                if (errorCount < errorCountLimit)
                {
                    ReduceDataSetSize(ref ds, ref errorCount);
                    // Retries on the edited DataSet, and the result of the deepest attempt is
                    // passed back up unchanged.
                    return _ToXml(ds, ref errorCount);
                }
                else
                {
                    IsApp.m_evtLog.WriteEntry(FormatException(ex1, $"IsUtils.Extentions.ToXml", 5807, $"CRITICAL ERROR: NO DATA TO BE STORED"),
                        EventLogEntryType.Error, 5807, 808);
                }
            }

            return string.Empty;
        }




        /// <summary>
        /// Single attempt with no cleanup. FileMode.Create replaces any existing file, and any
        /// exception is logged and turned into a false result.
        /// </summary>
        public static bool ToXmlFile(this System.Data.DataSet ds, string filename)
        {
            bool output = false;

            try
            {
                if (ds is null) throw new ArgumentNullException(nameof(ds));

                using (var fs = new IO.FileStream(filename, IO.FileMode.Create, IO.FileAccess.Write))
                {
                    var ser = new System.Xml.Serialization.XmlSerializer(typeof(System.Data.DataSet));
                    ser.Serialize(fs, ds);

                    output = true;
                }
            }
            catch (Exception exc)
            {
                IsApp.m_evtLog.WriteEntry(FormatException(exc, $"IsUtils.Extentions.ToXmlFile", 5807, $"Failed to write dataset to file \"{filename}\"."),
                    EventLogEntryType.Error, 5807, 25);
            }

            return output;
        }

        /// <summary>
        /// Retry ceiling for _ToXml, compared after the counter has been raised in the catch block.
        /// </summary>
        private static int errorCountLimit = 5;

        private static void ReduceDataSetSize(ref DataSet ds, ref int errorCount)
        {
            if (ds is not null)
            {
                var dt = ds.Tables[0];
                if (dt is not null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        for (int c = 0; c < dr.ItemArray.Length; c++)
                        {

                            string valueString = dr[c].ToString();

                            for (int s = 0; s < valueString.Length; s++)
                            {
                                char ch = valueString[s];
                                if (ch == '\u0002' || ch == '\u0003')
                                {
                                    errorCount++;

                                    DataColumn dc = dt.Columns[c];
                                    string rowVersion = string.Empty;
                                    // The RowVersion column may be absent from the first table; the
                                    // value is only used in the log entry.
                                    if (dt.Columns.Contains("RowVersion") && !dr.IsNull("RowVersion"))
                                    {
                                        rowVersion = dr["RowVersion"].ToString();
                                    }

                                    IsApp.m_evtLog.WriteError(string.Format("for RowVersion = {0} ColumnName = {1} Raw Value as string =  {2}", rowVersion, dc.ColumnName, valueString),
                                           5815, "Cell value cannot be \"cleaned\" & is being replaced");

                                    dr[c] = string.Empty;
                                    // Ends the pass at once, so each call blanks at most one such
                                    // cell and leaves later cells for the next retry.
                                    return;
                                }
                            }

                            bool isParsable = false;
                            string outputString = valueString.CleanCTRL(string.Empty, out isParsable);
                            if (isParsable)
                            {
                                dr[c] = outputString;
                            }

                        }
                    }
                }
            }
        }
    }
}
