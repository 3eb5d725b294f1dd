/*
 * Wraps a System.Xml NameTable and forwards each add and lookup to it, so strings atomized here
 * come back as one stored instance per value.
 */
using System.Xml;

/// <summary>
/// Name table that keeps one shared instance of each atomized string.
/// </summary>
internal sealed class SharedNameTable : XmlNameTable
{
    #region --- Fields ---
    private NameTable m_Table = new NameTable();
    #endregion

    public SharedNameTable()
    {
    }

    public override string Add(string key)
    {
        return m_Table.Add(key);
    }

    public override string Add(char[] key, int start, int length)
    {
        return m_Table.Add(key, start, length);
    }

    public override string Get(string value)
    {
        return m_Table.Get(value);
    }

    public override string Get(char[] key, int start, int length)
    {
        return m_Table.Get(key, start, length);
    }

    #region --- Utility methods ---
    /// <summary>
    /// Looks the key up first and adds it only on a miss, returning the stored instance either way.
    /// </summary>
    internal string GetOrAdd(string key)
    {
        string existing = Get(key);
        // NameTable.Get returns null for a key that was never added.
        if (existing == null)
        {
            return Add(key);
        }
        return existing;
    }
    #endregion
}
