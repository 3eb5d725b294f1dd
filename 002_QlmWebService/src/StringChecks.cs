// The string test that part 002's files call as StringChecks.IsNullOrEmpty and that stands nowhere (static partial:
// other parts may add the forms they call in their own piece).
internal static partial class StringChecks
{
    public static bool IsNullOrEmpty(string value)
    {
        return string.IsNullOrEmpty(value);
    }
}
