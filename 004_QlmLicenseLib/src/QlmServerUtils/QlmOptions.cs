/*
 * Holds license-server option helpers and an options object. A static check reports whether a
 * field name belongs to a fixed set of required names. A second static check matches a computer ID
 * against a list of regular expressions stored as a server property. The constructor registers one
 * constant string attribute through the IsOptions base. The two static methods share no state: the
 * blocking check needs the caller to supply a context and a property manager, and it records each
 * stage with QlmDbUtils.LogEvent at the caller's logging level.
 */
using System;
using DevExtreme.AspNet.ModelBinding;
using IsUtils;
using System.Text.RegularExpressions;
using QLMPortal.API.Models;
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using Microsoft.Data.SqlClient;
using System.Data.OleDb;
using QlmLicenseLib;
using EntityFramework.Extensions;
using System.Data.Common;

namespace QlmServerUtils
{
    public class QlmOptions : IsOptions
    {
        /// <summary>
        /// Compares field with each QlmMidnight.Hq name using a case-insensitive String.Compare and
        /// returns true at the first equal one; a null field compares unequal to every name.
        /// </summary>
        public static bool IsFieldRequired(string field)
        {
            bool ret = false;
            if (String.Compare(QlmMidnight.Hq("ea2491b8c44bf5d3ed14bf690bf1c2a5"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("ed7fb76ee6eaec401a33cb0891bcd0e9"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("f0c9623fe6028a723216ea8156b95fbd"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("eed44980439f8e196f9d609ad1c6f5ee"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("f0d080189aa755b6fde5d1ad13bebb4cac4dcb90"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("e62b5a540368e3f9931c62340f65a340ae012910"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("eda5f686c8a7960c74a87ecd92ad69fea48d1570"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("c7c2048cf75836a2beb234c7db0d49c0c8fd43c7"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("c7d495675036898b082fd8665fce0828b442d166aef74b00bcb9b36f"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("e3578be4058ac304a1dda96e26f2d8ddf6f93209fc1950cb77b28293"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("b1cbc86b9cfa4638c730b53a0f998060"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("c86a9e029ca7f004e567a640aa0d54824ed8ab40"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("f0c9623fe6028a723216ea8156b95fbdb0d72653"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("c29050a9915cc7fd7aea7fd0a983f66e41c7e84cb5b2854081c468b0"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("bfdaf400aca056a8a86079349ad48b96"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("c0d9cc1f3dde3b48ad03ee1e77eae991"), field, true) == 0)
                return true;
            if (String.Compare(QlmMidnight.Hq("f0df119a9ea60c6c97eb8d3b429ecfc7"), field, true) == 0)
                return true;

            // ret is never changed, so reaching this point always returns false.
            return ret;
        }

        /// <summary>
        /// Returns true only when some pattern in the server-stored list matches computerID; an
        /// empty or missing list, no match, or any exception all give false.
        /// </summary>
        public static bool IsComputerIDBlocked(QlmServerHelper.QlmContext qlmContext, QlmServerPropertyMgr spMgr, string computerID,
            int loggingLevel)
        {
            try
            {
                QlmDbUtils.LogEvent(qlmContext, QlmMidnight.Hq("b8a32c774a68d8e3d204145fd6d842a4135a950f49337bd3bc50362f"), loggingLevel, 5,
                        QlmEventType.Verbose, QlmMidnight.Hq("b5b22240ed1bccb86fd601833c224f3cf5b6b88e"), string.Empty, String.Format(QlmMidnight.Hq("dac81d6f254639d56d29a8c457c22d6f5adf6dc78a9479eb7aba6f84b7ef484e"), computerID));

                string syncList1 = spMgr.GetServerProperty(string.Empty, QlmMidnight.Hq("b86042fdc5bf3055c1d75fdfe1f34ea9"), QlmMidnight.Hq("ba09868d362fc5ec3fab1345d329cb4f"), string.Empty);
                if (!string.IsNullOrEmpty(syncList1))
                {

                    String[] charSeparators = new String[] { QlmMidnight.Hq("ea90705d93b348f87b09144c0402c7b8") };
                    // RemoveEmptyEntries drops blanks left by doubled or trailing separators,
                    // since an empty pattern would match every computer ID.
                    string[] myArray = syncList1.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);

                    QlmDbUtils.LogEvent(qlmContext, QlmMidnight.Hq("b8a32c774a68d8e3d204145fd6d842a4135a950f49337bd3bc50362f"), loggingLevel, 10,
                        QlmEventType.Verbose, QlmMidnight.Hq("b5b22240ed1bccb86fd601833c224f3cf5b6b88e"), string.Empty, String.Format(QlmMidnight.Hq("936fd378a87340ba28d30910081af036b0fd41ba1def333d37e93cb84ae6e8120c54c64f45"), myArray.Length, syncList1, computerID));

                    foreach (string lockStr in myArray)
                    {
                        // Each entry is used as a regular expression, not a literal ID, and is
                        // unanchored. It therefore matches anywhere inside the ID unless it
                        // carries its own ^ and $. A malformed pattern throws, which ends the scan
                        // in the catch below.
                        if (Regex.IsMatch(computerID, lockStr))
                        {
                            // Returning here skips the closing log entry, so that entry is written
                            // only when the result is false.
                            return true;
                        }
                    }
                }
                else
                {
                    QlmDbUtils.LogEvent(qlmContext, QlmMidnight.Hq("b8a32c774a68d8e3d204145fd6d842a4135a950f49337bd3bc50362f"), loggingLevel, 15,
                        QlmEventType.Verbose, QlmMidnight.Hq("b5b22240ed1bccb86fd601833c224f3cf5b6b88e"), string.Empty, QlmMidnight.Hq("5707162218ef50fdb5e3bf72bb08afc2a01b45aeeeec65bdf3c779c3"));
                }
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so control falls through to the closing
                // log and the false result.
                QlmDbUtils.LogEvent(qlmContext, QlmMidnight.Hq("b8a32c774a68d8e3d204145fd6d842a4135a950f49337bd3bc50362f"), loggingLevel, 20,
                        QlmEventType.Error, QlmMidnight.Hq("b5b22240ed1bccb86fd601833c224f3cf5b6b88e"), string.Empty, ex.Message);
            }
            QlmDbUtils.LogEvent(qlmContext, QlmMidnight.Hq("b8a32c774a68d8e3d204145fd6d842a4135a950f49337bd3bc50362f"), loggingLevel, 25,
                QlmEventType.Verbose, QlmMidnight.Hq("b5b22240ed1bccb86fd601833c224f3cf5b6b88e"), string.Empty, String.Format(QlmMidnight.Hq("942942516edc84444b5e29ef46ffcd04636e5703"), computerID));
            return false;
        }

        public enum EAttributeCategory
        {
            /// <summary>
            /// This is the only category; the constructor casts it to int when calling
            /// AddStringAttribute.
            /// </summary>
            Default = 0
        }

        const string METHOD_NAME = "QlmOptions";

        public const string OPTION_KEY_ACTIVATION_URL = "KeyActivationURL";

        public QlmOptions()
        {
            // Registers one attribute whose first two arguments are the same QlmMidnight.Hq
            // string, marked Constant in the Default category. Its value is IsApp.COMPANY_URL with
            // a further QlmMidnight.Hq string appended.
            AddStringAttribute(QlmMidnight.Hq("c52f5a9fb85591d2"),
                QlmMidnight.Hq("c52f5a9fb85591d2"), (int)EAttributeCategory.Default, EAttributeType.Constant,
                IsApp.COMPANY_URL + QlmMidnight.Hq("c36311741f139006"));
        }
    }
}
