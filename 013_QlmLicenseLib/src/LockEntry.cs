/// <summary>
/// Holds a key, a value and a label together, set through the constructor.
/// </summary>
internal class LockEntry
{
    public string Key;
    public string Value;
    public string Label;
    public LockEntry(string key, string value, string label)
    {
        this.Key = key;
        this.Value = value;
        this.Label = label;
    }
}
