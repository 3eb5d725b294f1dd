/// <summary>
/// Reinterprets memory without copying. AsReadOnlySpan views a value as a span of another element
/// type, and ElementRefAt returns a reference at an index, neither checking sizes.
/// </summary>
internal sealed class SpanHelpers {
    internal static global::System.ReadOnlySpan<TTo> AsReadOnlySpan<TFrom, TTo>(in TFrom source, int length) => global::System.Runtime.InteropServices.MemoryMarshal.CreateReadOnlySpan(in global::System.Runtime.CompilerServices.Unsafe.As<TFrom, TTo>(ref global::System.Runtime.CompilerServices.Unsafe.AsRef(in source)), length);
    internal static ref TTo ElementRefAt<TFrom, TTo>(ref TFrom source, int index) => ref global::System.Runtime.CompilerServices.Unsafe.Add(ref global::System.Runtime.CompilerServices.Unsafe.As<TFrom, TTo>(ref source), index);
}
