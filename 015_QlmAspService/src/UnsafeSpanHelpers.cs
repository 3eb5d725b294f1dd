/// <summary>
/// Views memory as another type without copying: one method returns a read-only span of length T1
/// elements starting at a value, the other a T1 reference offset elements past a reinterpreted
/// reference; callers must keep both within the source.
/// </summary>
internal sealed class UnsafeSpanHelpers
{
    // methods

    internal static System.ReadOnlySpan<T1> ReinterpretReadOnlySpan<T0, T1>(in T0 value, int length)
    {
        return System.Runtime.InteropServices.MemoryMarshal.CreateReadOnlySpan<T1>(ref System.Runtime.CompilerServices.Unsafe.As<T0, T1>(ref System.Runtime.CompilerServices.Unsafe.AsRef<T0>(in value)), length);
    }

    internal static ref T1 ReinterpretRefOffset<T0, T1>(ref T0 source, int offset)
    {
        return ref System.Runtime.CompilerServices.Unsafe.Add<T1>(ref System.Runtime.CompilerServices.Unsafe.As<T0, T1>(ref source), offset);
    }
}
