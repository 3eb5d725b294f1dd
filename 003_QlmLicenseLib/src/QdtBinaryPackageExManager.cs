/*
 * Builds SecureString values: SecretStore lazily assembles one secret from a string-table entry
 * and three key-provider results, caches it statically, and can convert a SecureString to a plain
 * string, while each builder class returns a new SecureString filled character by character.
 */
using System;
using System.Security;
using System.Text.Json;

internal class SecretStore {
    private static SecureString cachedSecret;

    /// <summary>
    /// Every call after the first returns the same cached instance, so changes made by one caller
    /// reach later callers.
    /// </summary>
    internal static SecureString CreateCachedSecret() {
        EnsureSecret();
        return cachedSecret;
    }
    internal static String SecureToString(SecureString a) {
        // Starts at zero so the finally block gets a defined value even when the first conversion
        // throws.
        IntPtr b = IntPtr.Zero;
        try {
            b = Holder131.rio(a);
            return Holder132.riq(b);
        } finally {
            Holder133.ris(b);
        }
    }
    private static void EnsureSecret() {
        // Only the first call builds the secret.
        if (cachedSecret != (null)) return;
        cachedSecret = Holder130.rim(
            StringTable.jkz(9685),
            ExceptionMessageBuilder.jwl(
                DecryptionKeyProvider.nfm(Holder127.rig()),
                DecryptionKeyProvider.nfm(Holder128.rii()),
                DecryptionKeyProvider.nfm(Holder129.rik())),
            bai.nfo());
    }
}

internal class KeyBuilder {
    internal static SecureString CreateSecretKey()
    {
        // Each call creates a new instance, so callers never share one.
        SecureString secret = SecureStringFactory.okk();
        bpu.oko(secret,'C');
        bpu.oko(secret,'a');
        bpu.oko(secret,'n');
        bpu.oko(secret,'a');
        bpu.oko(secret,'d');
        bpu.oko(secret,'a');
        return secret;
    }

}

internal class TokenBuilder {
    internal static SecureString CreateSecretToken()
    {
        SecureString secret = SecureStringFactory.okk();
        bpu.oko(secret,'E');
        bpu.oko(secret,'n');
        bpu.oko(secret,'g');
        bpu.oko(secret,'l');
        bpu.oko(secret,'i');
        bpu.oko(secret,'s');
        bpu.oko(secret,'h');
        return secret;
    }

}

internal class CodeBuilder {
    internal static SecureString CreateSecretCode()
    {
        SecureString secret = SecureStringFactory.okk();
        bpu.oko(secret,'E');
        bpu.oko(secret,'n');
        bpu.oko(secret,'c');
        bpu.oko(secret,'o');
        bpu.oko(secret,'d');
        bpu.oko(secret,'i');
        bpu.oko(secret,'n');
        bpu.oko(secret,'g');
        return secret;
    }

}
