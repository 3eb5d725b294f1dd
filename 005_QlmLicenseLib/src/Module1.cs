/// <summary>
/// Holds only an empty static Run method that does nothing.
/// </summary>
internal sealed class Module1
{
    private static void Run()
    {
    }

}
