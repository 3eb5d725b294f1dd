// Stand-in for the missing hidden-string lookup class `ik`: its code and
// data are not in the project. ik.a(n) returns the key itself, as text.
internal static class ik
{
    internal static string a(int key)
    {
        return key.ToString();
    }
}
