using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using QlmUIUtils;
using QlmLicenseLib;

using G = QlmLicenseLib.General;

namespace QlmUIUtils
{
    /// <summary>
    /// XML conversion helpers for DataSet, with a retry that cleans values after a failure.
    /// </summary>
    public static class Extensions
    {
        static int s_maxConsecutiveErrorsToIgnore = 5;

        /// <summary>
        /// Extension method to serialize DataSet into an XML text.
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        public static string ToXml(this DataSet ds)
        {
            // Starts a fresh retry count for each top-level call.
            int errorCount = 0;

            return _ToXml(ds, ref errorCount);
        }

        /// <summary>
        /// Extension method to serialize DataSet into an XML text.
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="errorCount">number of times serialization error occurred</param>
        /// <returns>XML serialized version of dataset</returns>
        public static string _ToXml(this DataSet ds, ref int errorCount)
        {
            string str = "";

            try
            {
                ds.CheckObj();

                using (MemoryStream ms = new MemoryStream())
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    // Character checking is off so the writer does not reject control characters;
                    // the serializer can still throw for them, which sends control to the retry
                    // path.
                    settings.CheckCharacters = false;
                    settings.Indent = true;
                    // UTF-8 without a byte order mark, so the returned string does not start with
                    // a BOM character.
                    settings.Encoding = new UTF8Encoding(false);
                    settings.OmitXmlDeclaration = false;

                    using (XmlWriter textWriter = XmlWriter.Create(ms, settings))
                    {
                        new XmlSerializer(typeof(DataSet)).Serialize(textWriter, ds);

                        // Clears only the local reference before the generation 0 collection; the
                        // caller's data set is not affected.
                        ds = null;
                        GC.Collect(0);

                        str = Encoding.UTF8.GetString(ms.ToArray());
                        return str;
                    }
                }
            }
            catch (Exception e)
            {
                errorCount++;

                // Error count covers both failed attempts and control characters found; at 5 the
                // failure is logged and an empty string returned instead of retrying again.
                if (errorCount >= s_maxConsecutiveErrorsToIgnore)
                {
                    IsUtils.IsApp.m_evtLog.WriteLine(e, ProcessMessages.OperationNoCompleted, 5807,
                                G.SaveDataBackup);

                    return "";
                }

                // Clean the values so the retry can succeed; each control character found also
                // counts toward the retry limit, so the error limit is reached sooner.
                CheckCfgIntegrity(ref ds, ref errorCount);
                // Recursion depth is bounded by the error limit, because each failed pass raises
                // errorCount by at least one.
                str = ds._ToXml(ref errorCount);
            }

            return str;
        }

        /// <summary>
        /// Extension method to serialize DataSet into a file
        /// </summary>
        /// <param name="ds">DataSet to be serialized</param>
        /// <param name="filename">To be used as backup</param>
        /// <returns>bool indicating whether the Datatset could be serialized</returns>
        public static bool ToXmlFile(this DataSet ds, string filename)
        {
            bool success = false;

            // An error within the following Code section will throw an exception. Usually there are either file system or network errors unrelated 
            // to the serialization of the DataSet
            try
            {
                ds.CheckObj();

                // FileMode.Create overwrites any existing file; there is no cleanup or retry here,
                // and a failure only logs and returns false.
                using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write))
                {
                    new XmlSerializer(typeof(DataSet)).Serialize(stream, ds);
                    success = true;
                }
            }
            catch (Exception e)
            {
                IsUtils.IsApp.m_evtLog.WriteLine(e, ProcessMessages.OperationNoCompleted, 5807,
                                G.MainRecordMovedToBackup);
            }

            return success;
        }

        /// <summary>
        /// Rewrites cells in place in the first table so that a later conversion can succeed.
        /// </summary>
        static void CheckCfgIntegrity(ref DataSet ds, ref int errorCount)
        {
            int colStrVal;

            if (ds != null)
            {
                // Only the first table is checked; Tables[0] needs at least one table in the set.
                DataTable commandsGridTbl = ds.Tables[0];
                if (commandsGridTbl != null && commandsGridTbl.Rows.Count > 0)
                {
                    foreach (DataRow dr in commandsGridTbl.Rows)
                    {
                        string nameVal;

                        for (colStrVal = 0; colStrVal < commandsGridTbl.Columns.Count; colStrVal++)
                        {
                            nameVal = dr[colStrVal].ToString();

                            string text = nameVal;
                            for (int pos = 0; pos < text.Length; pos++)
                            {
                                char ch = text[pos];
                                // Only the first STX or ETX character found is handled: its whole
                                // cell is set to NoValue and the method returns, so each retry
                                // clears at most one such cell.
                                if (ch == '\x02' || ch == '\x03')
                                {
                                    errorCount++;

                                    DataColumn column = commandsGridTbl.Columns[colStrVal];
                                    string idVal = string.Empty;
                                    // The command ID is read only to label the warning and is left
                                    // empty when the row has none.
                                    if (!dr.IsNull(QlmDataSet.IDCMDID))
                                        idVal = dr[QlmDataSet.IDCMDID].ToString();

                                    string str =
                                           string.Format(ProcessMessages.QsbReplaceInvalidXmlName, idVal,
                                                                 column.ColumnName, nameVal);

                                    IsUtils.IsApp.m_evtLog.WriteWarning(str, 5815, ProcessMessages.QsbInvalidXml);

                                    dr[colStrVal] = QlmDataSet.NoValue;
                                    return;
                                }
                            }

                            bool replaced = false;
                            // Values without those characters have other control characters that
                            // XML does not allow replaced, and are written back only when a
                            // replacement happened.
                            string nameNew = nameVal.ReplaceRgxAndTest("[\\x00-\\x08\\x0B\\x0C\\x0E-\\x1F]", ref replaced);
                            if (replaced)
                                dr[colStrVal] = nameNew;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Function of this class is to compare two BackupTableVersionInformation objects
    /// using the backup insertion epoch dates. This helps in sorting the two objects
    /// such that the most recent is the first ordered for display in the checkpoint saves
    /// dialog. 
    /// </summary>
    public class BackupTableVersionInformationComparer : IComparer<BackupTableVersionInformation>
    {
        public int Compare(BackupTableVersionInformation x, BackupTableVersionInformation y)
        {
            // Arguments are reversed so that newer insertion dates sort first.
            return y.GetInsertionEpochDate().CompareTo(x.GetInsertionEpochDate());
        }
    }


}
