/*
 * Parses a semicolon-separated list of key=value entries once, at construction, into an ordered
 * list and an index by key, with keys trimmed and upper-cased. Lookups then read only from these
 * two collections, and the raw text stays in Query.
 */
using System;
using System.Collections.Generic;

internal class QueryString2
{
    internal readonly string Query;

    private List<KeyValuePair<string, string>> _pairs;

    private Dictionary<string, List<KeyValuePair<string, string>>> _pairsByKey;

    internal QueryString2() : this(null)
    {
    }

    internal QueryString2(string a_line)
    {
        Query = a_line;
        _pairs = new List<KeyValuePair<string, string>>();
        _pairsByKey = new Dictionary<string, List<KeyValuePair<string, string>>>();
        Parse(a_line);
    }

    internal static string ComposeKey(string A_0, string A_1)
    {
        return KeyJoiner.Join(KeyEncoder.Encode(A_0), A_1);
    }

    internal List<KeyValuePair<string, string>> GetPairs(string A_0)
    {
        if (A_0 == null)
        {
            return _pairs;
        }
        // A null key returns every pair in input order. An unknown key yields a new empty list
        // rather than null.
        if (!_pairsByKey.TryGetValue(A_0, out var value))
        {
            return new List<KeyValuePair<string, string>>();
        }
        return value;
    }

    internal string GetValue(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("sKey");
        }
        // Stored keys are upper-case but this argument is not normalized, so callers must pass
        // upper-case names; only the first match is used, trimmed.
        List<KeyValuePair<string, string>> list = GetPairs(A_0);
        if (list.Count == 0)
        {
            return string.Empty;
        }
        return list[0].Value.Trim();
    }

    private void Parse(string A_0)
    {
        _pairs.Clear();
        _pairsByKey.Clear();
        if (A_0 == null)
        {
            return;
        }
        string[] array = A_0.Split(new char[1] { ';' }, StringSplitOptions.None);
        for (int i = 0; i < array.Length; i++)
        {
            string text = array[i];
            if (text.Length == 0)
            {
                continue;
            }
            // A limit of 2 keeps any later '=' in the value, so "A=b=c" gives key A and value
            // "b=c".
            string[] array2 = text.Split(new char[1] { '=' }, 2);
            if (array2.Length == 0)
            {
                continue;
            }
            // An entry without '=' gets an empty value, and duplicate keys are all kept.
            KeyValuePair<string, string> keyValuePair = new KeyValuePair<string, string>(array2[0].Trim().ToUpper(), (array2.Length >= 2) ? array2[1] : "");
            _pairs.Add(keyValuePair);
            if (!_pairsByKey.TryGetValue(keyValuePair.Key, out var value))
            {
                value = new List<KeyValuePair<string, string>>();
                _pairsByKey.Add(keyValuePair.Key, value);
            }
            value.Add(keyValuePair);
        }
    }
}
