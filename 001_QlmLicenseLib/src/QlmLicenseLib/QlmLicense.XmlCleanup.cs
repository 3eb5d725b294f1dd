using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml.XPath;
using System.Net;

namespace QlmLicenseLib
{
	/// <summary>
	/// The primary class for interacting, activating and working with QLM licenses.
	/// </summary>
	public partial class QlmLicense : IQlmLicense, IDisposable
	{



		/// <summary>
		/// Builds a copy of the value with characters that XML 1.0 does not allow removed, along
		/// with every ampersand.
		/// </summary>
		internal static string StripInvalidXmlCharacters(string value)
		{
			var builder = new StringBuilder();
			try
			{
				// Null and empty input both give an empty string. The try around the loop means
				// this method returns whatever was built so far rather than throwing.
				if (value == null || value == string.Empty) return string.Empty;
				char ch;

				for (int i = 0; i < value.Length; i++)
				{
					ch = value[i];

					// Ampersands are removed rather than escaped, so "A&B" comes back as "AB".
					if (ch == '&') continue;
					// A well-formed surrogate pair (a character above 0xFFFF) is kept whole.
					if (char.IsSurrogatePair(value, i))
					{
						builder.Append(ch).Append(value[++i]);
						continue;
					}
					// Keeps only tab, line feed, carriage return and the XML 1.0 character ranges.
					// A C# char is a single UTF-16 unit, so it can never be 0x10000 or above. That
					// last range therefore never matches, and lone surrogate halves (0xD800 to
					// 0xDFFF) are dropped. For example, "a&b\x01c" becomes "abc".
					if (ch != '\x09' &&
						  ch != '\x0A' &&
						  ch != '\x0D' &&
						  !((ch >= '\x20' && ch <= '\xD7FF') ||
							(ch >= '\xE000' && ch <= '\xFFFD') ||
							(ch >= 0x10000 && ch <= 0x10FFFF)))
					{
						continue;
					}
					builder.Append(ch);
				}
			}
			catch { }
			return builder.ToString();
		}


	}
}
