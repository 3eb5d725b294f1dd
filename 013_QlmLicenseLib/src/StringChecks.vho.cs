// Part 013's piece of the string test StringChecks (missing; see 002 StringChecks.cs): the form part 013's files
// call as StringChecks.vho.
internal static partial class StringChecks
{
    public static bool vho(string value)
    {
        return string.IsNullOrEmpty(value);
    }
}
