/// <summary>
/// Declares no fields, methods or other members, so it holds no state.
/// </summary>
class Module1
{
}
