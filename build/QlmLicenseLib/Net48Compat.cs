// Built for net48 only (QlmLicenseLib.csproj): the .NET 5+ members that the library's files call and
// the .NET Framework lacks, as static extension members of the framework's own types. The net10.0 build
// uses the framework's own.
using System;
using System.Security.Cryptography;

internal static class Net48Compat
{
    extension(OperatingSystem)
    {
        public static bool IsWindows() => Environment.OSVersion.Platform == PlatformID.Win32NT;
        public static bool IsLinux() => Environment.OSVersion.Platform == PlatformID.Unix;
        public static bool IsIOS() => false;
        public static bool IsAndroid() => false;
    }

    extension(System.Net.HttpStatusCode)
    {
        public static System.Net.HttpStatusCode PermanentRedirect => (System.Net.HttpStatusCode)308;
    }

    extension(string s)
    {
        public bool Contains(char c) => s.IndexOf(c) >= 0;
    }

    extension(RandomNumberGenerator)
    {
        public static void Fill(byte[] data)
        {
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(data);
        }

        // A uniform value in [fromInclusive, toExclusive), drawn without modulo bias.
        public static int GetInt32(int fromInclusive, int toExclusive)
        {
            uint range = (uint)(toExclusive - fromInclusive), limit = uint.MaxValue - uint.MaxValue % range;
            byte[] b = new byte[4];
            uint v;
            do { Fill(b); v = BitConverter.ToUInt32(b, 0); } while (v >= limit);
            return (int)(fromInclusive + v % range);
        }
    }

    // Task.WaitAsync: the task's result, or a TimeoutException once the timeout runs out first.
    public static async System.Threading.Tasks.Task<T> WaitAsync<T>(this System.Threading.Tasks.Task<T> task, TimeSpan timeout)
    {
        if (await System.Threading.Tasks.Task.WhenAny(task, System.Threading.Tasks.Task.Delay(timeout)).ConfigureAwait(false) != task)
            throw new TimeoutException();
        return await task.ConfigureAwait(false);
    }

    extension(SHA256)
    {
        public static byte[] HashData(byte[] source)
        {
            using (SHA256 sha = SHA256.Create()) return sha.ComputeHash(source);
        }
    }

    extension(System.Runtime.InteropServices.MemoryMarshal)
    {
        public static unsafe ReadOnlySpan<T> CreateReadOnlySpan<T>(in T reference, int length) =>
            new ReadOnlySpan<T>(System.Runtime.CompilerServices.Unsafe.AsPointer(ref System.Runtime.CompilerServices.Unsafe.AsRef(in reference)), length);
    }

    extension(Rfc2898DeriveBytes)
    {
        public static byte[] Pbkdf2(string password, byte[] salt, int iterations, HashAlgorithmName hashAlgorithm, int outputLength)
        {
            using (var kdf = new Rfc2898DeriveBytes(password, salt, iterations, hashAlgorithm)) return kdf.GetBytes(outputLength);
        }
    }
}

namespace System.Security.Cryptography
{
    internal static class CryptographicOperations
    {
        public static bool FixedTimeEquals(byte[] left, byte[] right)
        {
            if (left.Length != right.Length) return false;
            int diff = 0;
            for (int i = 0; i < left.Length; i++) diff |= left[i] ^ right[i];
            return diff == 0;
        }
    }
}

namespace System.Runtime.Versioning
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    internal sealed class SupportedOSPlatformAttribute : Attribute
    {
        public SupportedOSPlatformAttribute(string platformName) { PlatformName = platformName; }
        public string PlatformName { get; }
    }
}
