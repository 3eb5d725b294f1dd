/*
 * Holds a client email and private key string as two settable properties, with no validation.
 */
using System.Xml.Serialization;

namespace PelreBex
{
	public class GmailCredentials
	{
		private string clientEmail;

		public string client_email
		{
			get
			{
				return clientEmail;
			}
			set
			{
				clientEmail = value;
			}
		}

		private string privateKey;

		/// <summary>
		/// The key is stored and returned unchanged, and null is accepted.
		/// </summary>
		public string private_key
		{
			get
			{
				return privateKey;
			}
			set
			{
				privateKey = value;
			}
		}
	}
}
