/*
 * Keeps an MSAL token cache in a file beside the executing assembly, encrypted with Windows DPAPI
 * for the current user. RegisterCallbacks hooks OnBeforeWrite in as the cache's before-access
 * handler, which loads and decrypts the file into the cache. It hooks OnBeforeAccess in as the
 * after-access handler, which encrypts and saves the cache only when it changed. A shared lock
 * stops these file reads and writes from overlapping within the process.
 */
using Microsoft.Identity.Client;
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.Json;

namespace QlmAuthentication.Azure
{
    public class AzureResponse
    {
        public string Username { get; set; }
        public string Environment { get; set; }
        public string AccessToken { get; set; }
        // Set by AzureAuth (the signed-in account's mail and id) and read by the sign-in dialog.
        public string Email { get; set; }
        public AccountId HomeAccountId { get; set; }
    }
}

internal static class TokenCacheHelper
{
    /// <summary>
    /// For an assembly at C:\app\Lib.dll, the cache file is C:\app\Lib.dll.cache.
    /// </summary>
    public static readonly string AssemblyCacheKey = string.Concat(Assembly.GetExecutingAssembly().Location, ".cache");
    private static readonly object FileLock = new object();

    public static void OnBeforeWrite(TokenCacheNotificationArgs args)
    {
        lock (FileLock)
        {
            // When no file exists yet, null is passed instead of reading from disk.
            args.TokenCache.DeserializeMsalV3(File.Exists(AssemblyCacheKey)
                ? ProtectedData.Unprotect(File.ReadAllBytes(AssemblyCacheKey), null, DataProtectionScope.CurrentUser)
                : null, false);
        }
    }

    public static void OnBeforeAccess(TokenCacheNotificationArgs args)
    {
        if (args.HasStateChanged)
        {
            lock (FileLock)
            {
                // Note: ProtectedData is Windows-only. If running cross-platform later, 
                // this should be swapped for standard encryption or cross-platform Keychain APIs.
                File.WriteAllBytes(AssemblyCacheKey, ProtectedData.Protect(args.TokenCache.SerializeMsalV3(), null, DataProtectionScope.CurrentUser));
            }
        }
    }

    internal static void RegisterCallbacks(ITokenCache tokenCache)
    {
        // Each delegate is built once and then reused, so every token cache registered here gets
        // the same two instances.
        if (CallbackCache.BeforeWriteCallback == null)
        {
            CallbackCache.BeforeWriteCallback = new TokenCacheCallback(OnBeforeWrite);
        }
        tokenCache.SetBeforeAccess(CallbackCache.BeforeWriteCallback);
        if (CallbackCache.BeforeAccessCallback == null)
        {
            CallbackCache.BeforeAccessCallback = new TokenCacheCallback(OnBeforeAccess);
        }
        tokenCache.SetAfterAccess(CallbackCache.BeforeAccessCallback);
    }

    private static class CallbackCache
    {
        public static TokenCacheCallback BeforeWriteCallback;
        public static TokenCacheCallback BeforeAccessCallback;
    }
}
