/*
 * Holds a client email and private key as two settable string properties, each stored in its own
 * private field.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;

namespace PelreBex;

public class GmailCredentials
{
    string _client_email;
    string _private_key;
    public string client_email
    {
        get { return _client_email; }
        set { _client_email = value; }
    }
    /// <summary>
    /// Neither setter validates its value, so either key can stay null or empty.
    /// </summary>
    public string private_key
    {
        get { return _private_key; }
        set { _private_key = value; }
    }


}
