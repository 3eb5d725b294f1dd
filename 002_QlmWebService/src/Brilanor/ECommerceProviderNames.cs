// Written for part 002: helpers that Brilanor.ECommerceProvider (the base of the e-commerce providers) calls and no
// file holds, written from its calls: only the members called. In the global namespace, as the server's other
// missing helpers (QlmServerUtils/ServerHelpers.cs), where callers of every namespace find them.
using System.Data.Common;
using System.Net;
using System.Xml;

/// <summary>The order arguments (keys of the parsed URL/form arguments) that give the quantity.</summary>
public static class RaisenOrderEventDataArgumentValueString
{
    /// <summary>The quantity argument of an order (the key QlmProvider and QlmIpn add the quantity under).</summary>
    public const string ITEM_QUANTITY = "is_quantity";
}

public static class NameResolverParameters
{
    /// <summary>The requested quantity when no is_quantity argument is given.</summary>
    public const string RequestedQuantity = "quantity";
    /// <summary>The argument QlmProvider reads as is_allow_quantity_mismatch.</summary>
    public const string AllowQuantityMismatch = "is_allow_quantity_mismatch";
}

/// <summary>Credentials and log details trimmed, as every copy's plain call at the same steps (value.Trim()).</summary>
public static class TextUtilities
{
    public static string AntiXssEncoder(this string value)
    {
        return value == null ? null : value.Trim();
    }
}

public static class XmlUtilities
{
    /// <summary>The text of the child element <paramref name="tag"/>, or empty when there is none.</summary>
    public static string GetElementValue(XmlNode node, string tag)
    {
        XmlNode child = node?.SelectSingleNode(tag);
        return child == null ? string.Empty : child.InnerText;
    }

    public static string EnumerationAntiXssEncoder(string value)
    {
        return value == null ? null : WebUtility.HtmlEncode(value);
    }
}

/// <summary>The database helpers the server's files call.</summary>
public static partial class Sql
{
    /// <summary>Points an adapter's (closed) connection at the database of the request (QlmLicenseService.DataSetUpdate.cs).</summary>
    public static void UpdateSchemaInfo(DbConnection connection, string connectionString) => SetSqlConnectionString(connection, connectionString);

    /// <summary>Points a (closed) connection at the given connection string.</summary>
    public static void SetSqlConnectionString(DbConnection connection, string connectionString)
    {
        if (connection != null && !string.IsNullOrEmpty(connectionString))
            connection.ConnectionString = connectionString;
    }
}
