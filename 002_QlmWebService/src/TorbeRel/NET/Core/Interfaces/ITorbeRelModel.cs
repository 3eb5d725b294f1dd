namespace TorbeRel.NET.Core.Interfaces
{
    /// <summary>
    /// Base contract for TorbeRel models. Both ISearchResults&lt;T&gt; and
    /// ITorbeRelSerializable&lt;T&gt; build on it.
    /// </summary>
    public interface ITorbeRelModel
    {
        bool IsNameValue { get; }
    }
}
