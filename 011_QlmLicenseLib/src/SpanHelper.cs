/// <summary>
/// Reinterprets memory in place, without copying: CreateReadOnlySpan views length T1 elements
/// starting at source, and GetElementRef returns a reference offset T1 elements past source.
/// Neither checks that this memory actually extends that far.
/// </summary>
internal sealed class SpanHelper
{
    internal static System.ReadOnlySpan<T1> CreateReadOnlySpan<T0, T1>(in T0 source, int length) => System.Runtime.InteropServices.MemoryMarshal.CreateReadOnlySpan<T1>(in System.Runtime.CompilerServices.Unsafe.As<T0, T1>(ref System.Runtime.CompilerServices.Unsafe.AsRef(in source)), length);
    internal static ref T1 GetElementRef<T0, T1>(ref T0 source, int offset) => ref System.Runtime.CompilerServices.Unsafe.Add<T1>(ref System.Runtime.CompilerServices.Unsafe.As<T0, T1>(ref source), offset);
}
