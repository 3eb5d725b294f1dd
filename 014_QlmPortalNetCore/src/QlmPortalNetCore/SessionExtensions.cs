/*
 * Stores typed values in ASP.NET Core session state as JSON strings and reads them back using
 * System.Text.Json.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Http;


namespace QlmPortalNetCore
{
    public static class SessionExtensions
    {
        public static void SetObject<T>(this ISession session, string key, T value)
        {
            session.SetString(key, JsonSerializer.Serialize(value));
        }

        public static T GetObject<T>(this ISession session, string key)
        {
            var value = session.GetString(key);
            // A missing key yields default(T), such as null for classes or 0 for int.
            return value == null ? default(T) : JsonSerializer.Deserialize<T>(value);
        }
    }
}
