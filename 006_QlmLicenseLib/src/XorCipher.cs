/*
 * A SymmetricAlgorithm that serves as its own ICryptoTransform. Each output byte is the input byte
 * XORed with the key byte at the index given by the IV byte at the same position, taken modulo the
 * key length. Encryption and decryption are therefore the same operation, and both factory methods
 * return this instance.
 */
using System;
using System.Security.Cryptography;

internal sealed class XorCipher : SymmetricAlgorithm, ICryptoTransform, IDisposable
{
	public XorCipher()
	{
		// Key and block size are fixed at 128 bits, matching the 16-byte values that GenerateKey
		// and GenerateIV produce.
		base.LegalKeySizesValue = new KeySizes[1]
		{
			new KeySizes(128, 128, 0)
		};
		base.KeySize = 128;
		LegalBlockSizesValue = new KeySizes[1]
		{
			new KeySizes(128, 128, 0)
		};
		base.BlockSize = 128;
	}

	public bool CanReuseTransform => true;

	public bool CanTransformMultipleBlocks => true;

	public int InputBlockSize => 16;

	public int OutputBlockSize => 16;

	public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
	{
		rgbKey.CopyTo(Key, 0);
		rgbIV.CopyTo(IV, 0);
		return this;
	}

	public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
	{
		rgbKey.CopyTo(Key, 0);
		rgbIV.CopyTo(IV, 0);
		return this;
	}

	public override void GenerateIV()
	{
		byte[] iv = new byte[16];
		RandomNumberGenerator.Fill(iv);
		IV = iv;
	}

	public override void GenerateKey()
	{
		byte[] key = new byte[16];
		RandomNumberGenerator.Fill(key);
		Key = key;
	}

	public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
	{
		int keyLength = Key.Length;
		int ivLength = IV.Length;
		for (int i = 0; i < inputCount; i++)
		{
			// For example, an IV byte of 20 with a 16-byte key selects Key[4].
			int index = IV[i % ivLength];
			outputBuffer[i + outputOffset] = (byte)(inputBuffer[i + inputOffset] ^ Key[index % keyLength]);
		}
		return inputCount;
	}

	public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
	{
		// Handles any count, including a partial final block, because bytes are transformed one at
		// a time.
		byte[] output = new byte[inputCount];
		TransformBlock(inputBuffer, inputOffset, inputCount, output, 0);
		return output;
	}
}
