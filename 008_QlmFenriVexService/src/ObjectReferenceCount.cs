using System;
using System.Threading;

/// <summary>
/// Counts what holds the local server: live COM objects and LockServer calls. When the count is
/// back at zero the server has nothing left to serve.
/// </summary>
internal static class ObjectReferenceCount
{
    private static int _count;

    public static void Lock()
    {
        Interlocked.Increment(ref _count);
    }

    public static void Unlock()
    {
        Interlocked.Decrement(ref _count);
    }

    /// <summary>
    /// True when nothing holds the server any more, so it may exit.
    /// </summary>
    public static bool CheckZombie()
    {
        return _count <= 0;
    }
}
