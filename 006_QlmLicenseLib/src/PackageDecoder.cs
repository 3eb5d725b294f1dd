/*
 * Unpacks a resource stream. It reads a length-prefixed header and an IV, unmasks the header with
 * the repeating IV, and parses the flags, algorithm code and key from it. The rest of the input is
 * decrypted when flag bit 2 is set, then inflated if bit 1 is also set. It is only inflated when
 * flags equal exactly 1, and otherwise copied unchanged. The result is a MemoryStream rewound to
 * position 0.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

internal class PackageDecoder
{
	public static Stream DecodePackage(Stream input)
	{
		BinaryReader reader = new BinaryReader(input);
		int headerLength = reader.ReadUInt16();
		byte[] header = new byte[headerLength];
		reader.Read(header, 0, headerLength);
		int ivLength = reader.ReadByte();
		byte[] iv = new byte[ivLength];
		reader.Read(iv, 0, iv.Length);
		for (int i = 0; i < headerLength; i++)
		{
			// An IV length of 0 makes the modulo throw DivideByZeroException.
			header[i] = (byte)(header[i] ^ iv[i % ivLength]);
		}
		byte flags = 0;
		SymmetricAlgorithm algorithm = null;
		BinaryReader headerReader = new BinaryReader(new MemoryStream(header, writable: false));
		try
		{
			// A leading length-prefixed string is read and discarded.
			headerReader.ReadString();
			flags = headerReader.ReadByte();
			byte algorithmCode = headerReader.ReadByte();
			byte keyOffset = headerReader.ReadByte();
			int keyLength = headerReader.ReadByte();
			byte[] key = new byte[keyLength];
			headerReader.Read(key, 0, keyLength);
			// An offset below 64 means the key bytes come from the header; otherwise they are
			// taken from the executing assembly's public key, starting 12 bytes past the offset.
			if (keyOffset < 64)
			{
				headerReader.Read(key, 0, keyLength);
			}
			else
			{
				byte[] publicKey = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
				if (publicKey == null)
				{
					// An assembly without a public key cannot supply the key.
					throw new InvalidOperationException();
				}
				System.Buffer.BlockCopy(publicKey, keyOffset + 12, key, 0, keyLength);
			}
			algorithm = CreateAlgorithm(algorithmCode);
			algorithm.IV = iv;
			algorithm.Key = key;
		}
		finally
		{
			if (headerReader != null)
			{
				((System.IDisposable)headerReader).Dispose();
			}
		}
		MemoryStream memoryStream = new MemoryStream();
		if ((flags & 2) != 0)
		{
			using (CryptoStream source = new CryptoStream(reader.BaseStream, algorithm.CreateDecryptor(), CryptoStreamMode.Read))
			{
				CopyStream(source, memoryStream);
			}
			if ((flags & 1) != 0)
			{
				memoryStream.Position = 0L;
				MemoryStream decompressed = new MemoryStream();
				Inflater.CopyDecompressed(memoryStream, decompressed);
				memoryStream = decompressed;
			}
		}
		else if (flags == 1)
		{
			Inflater.CopyDecompressed(reader.BaseStream, memoryStream);
		}
		else
		{
			CopyStream(reader.BaseStream, memoryStream);
		}
		memoryStream.Position = 0L;
		return memoryStream;
	}

	public static SymmetricAlgorithm CreateAlgorithm(byte code)
	{
		// Codes 1 to 7 are the only ones accepted; any other code throws NotSupportedException.
		return code switch
		{
			1 => System.Security.Cryptography.DES.Create(), 
			2 => System.Security.Cryptography.Aes.Create(), 
			3 => System.Security.Cryptography.TripleDES.Create(), 
			4 => System.Security.Cryptography.Rijndael.Create(), 
			5 => System.Security.Cryptography.RC2.Create(), 
			6 => new XorCipher(), 
			7 => new ax(), 
			_ => throw new System.NotSupportedException(string.Format("Not supported encryption code {0}", code)), 
		};
	}

	public static void CopyStream(Stream source, Stream destination)
	{
		// Copies in 4 KB chunks until Read returns 0.
		byte[] buffer = new byte[4096];
		while (true)
		{
			int read = source.Read(buffer, 0, buffer.Length);
			if (read <= 0)
			{
				break;
			}
			destination.Write(buffer, 0, read);
		}
	}
}
