// Written for part 002: members of QlmServerUtils.QlmDbUtils and QlmProduct (part 002's built copies, made partial
// for them) that the licence service's pieces call and no copy holds, written from those calls.
using System;
using System.Data;

namespace QlmServerUtils
{
    public partial class QlmDbUtils
    {
        // Names of the service's texts (looked up through QlmLicenseServiceRest.GetResource).
        public const string LICENSE_INVALID_NO_MATCH = "LICENSE_INVALID_NO_MATCH";
        public const string LICENSE_NOT_FOUND = "LICENSE_NOT_FOUND";
        public const string LICENSE_INVALID_NO_MODEL = "LICENSE_INVALID_NO_MODEL";
        public const string LICENSE_INVALID_NO_MODEL_FOR_COMPUTER = "LICENSE_INVALID_NO_MODEL_FOR_COMPUTER";
        public const string QLMSERVER_COMPUTERID_BLOCKED = "QLMSERVER_COMPUTERID_BLOCKED";
        public const string END_METHOD = "END_METHOD";

        /// <summary>Points an adapter's (closed) connection at the server's database.</summary>
        public static void SetConnectionString(IDbConnection connection, string connectionString)
        {
            if (connection != null && connection.State == ConnectionState.Closed)
                connection.ConnectionString = connectionString;
        }

        public static void SetupAdapter(IDbConnection connection, string connectionString) => SetConnectionString(connection, connectionString);
    }

    public partial class QlmProduct
    {
        /// <summary>A product property's flag as text: true for "true"/"1"/"yes".</summary>
        public static bool StringToBool(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return false;
            string v = value.Trim();
            return bool.TryParse(v, out bool b) ? b : v == "1" || v.Equals("yes", StringComparison.OrdinalIgnoreCase);
        }
    }
}
