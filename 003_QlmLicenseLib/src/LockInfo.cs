/// <summary>
/// Holds a name, a value and a description, set once by the constructor.
/// </summary>
internal class LockInfo {
    public string Name;
    public string Value;
    public string Description;

    public LockInfo(string name, string value, string description) {
        Name = name;
        Value = value;
        Description = description;
    }
}
