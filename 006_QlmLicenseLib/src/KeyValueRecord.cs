/// <summary>
/// Carries a key, its value and an extra details string, all set at construction.
/// </summary>
class KeyValueRecord
{
    public string Key;
    public string Value;
    public string Details;

    public KeyValueRecord(string sKey, string sValue, string sDetails)
    {
        Key = sKey;
        Value = sValue;
        Details = sDetails;
    }
}
