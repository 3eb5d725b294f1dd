/*
 * Converts BigInteger values to and from big-endian byte forms: an ASN.1 INTEGER with tag 0x02 and
 * a short or long length prefix, a zero-padded fixed-width unsigned array, and a raw big-endian
 * array read as non-negative. Every method switches between BigInteger's little-endian two's
 * complement byte order and big-endian. The two ASN.1 methods read back what the other writes,
 * including zero encoded with an empty body.
 */
namespace System.Numerics;

internal static class BigIntegerCodec
{
    public static Byte[] ToAsn1IntegerBytes(BigInteger Source)
    {
        Byte[] bytes = Source.ToByteArray();
        if (bytes.Length > int.MaxValue)
            throw new InvalidOperationException($"{ResourceStrings.GetMessage(363387)}{int.MaxValue}{ResourceStrings.GetMessage(363319)}");
        // ToByteArray is little-endian two's complement, so reversing gives the big-endian body
        // with its sign bit in the first byte.
        Array.Reverse(bytes);
        Byte[] Content;
        int cSize = 0;
        bool bZero = (Source == 0);
        // Zero is written as the tag plus a length of 0 with no body, which FromAsn1IntegerBytes
        // reads back as zero.
        if (bZero)
        {
            Content = new Byte[2];
            Content[1] = 0;
        }
        else if(bytes.Length < 128)
        {
            Content = new Byte[2 + bytes.Length];
            Content[1] = (byte) bytes.Length;
        }
        else
        {
            // Long form: cSize is the number of bytes needed to hold the body length.
            if (bytes.Length <= byte.MaxValue)
                cSize = 1;
            else if (bytes.Length <= ushort.MaxValue)
                cSize = 2;
            else if (bytes.Length <= 16777215)
                cSize = 3;
            else 
                cSize = 4;
            Content = new Byte[2 + cSize + bytes.Length];
            // Content[1] holds 0x80 plus cSize, then the length follows most significant byte
            // first; a 200-byte body gives 0x81 0xC8.
            for (int i = 0; i < cSize; i++)
            {
                if (i == 0)
                    Content[1] = (Byte)((cSize) | 0x80);
                Content[i+2] = (Byte)((bytes.Length >> (cSize - i - 1) * 8) & 0xFF);
            }
        }
        Content[0] = 0x02;
        // The body starts after the tag, the length byte and cSize extra length bytes.
        if(!bZero)
            Array.Copy(bytes, 0, Content, 2 + cSize, bytes.Length);
        return Content;
    }

    public static BigInteger FromAsn1IntegerBytes(byte[] Content)
    {
        if (Content == null)
            throw ExceptionFactory2.CreateArgumentNull(ResourceStrings.GetMessage(373845));
        if( Content.Length < 2)
            throw new ArithmeticException(ResourceStrings.GetMessage(373927));
        if(Content[0] != 0x02)
            throw new ArithmeticException(ResourceStrings.GetMessage(373191));
        int contentSize = 0;
        int sizeOfSize = 0;
        // With the high bit clear, this byte is itself the body length, 0 to 127.
        if ((Content[1] & 0x80) == 0)
        {
            contentSize = Content[1];
        }
        else
        {
            sizeOfSize = Content[1] & 0x7F;
            // Up to four length bytes fit an int, but a fourth byte with its high bit set makes
            // contentSize negative, which is rejected below.
            if (sizeOfSize > 4)
                throw new ArithmeticException($"{ResourceStrings.GetMessage(373307)}{int.MaxValue}{ResourceStrings.GetMessage(373239)}");
            for (int i = 0; i < sizeOfSize; i++)
            {
                contentSize |= Content[i + 2] << ((sizeOfSize - i - 1) * 8);
            }
            if (contentSize < 0)
                throw new ArithmeticException($"{ResourceStrings.GetMessage(373307)}{int.MaxValue}{ResourceStrings.GetMessage(373239)}");
        }
        if (contentSize == 0)
            return BigInteger.Zero;
        // The body must fit in the bytes after the header; any bytes past it are ignored.
        if (contentSize > Content.Length - sizeOfSize - 2)
            throw new ArithmeticException(ResourceStrings.GetMessage(373726));
        byte[] Bytes = new Byte[contentSize]; 
        Array.Copy(Content, 2 + sizeOfSize, Bytes, 0, contentSize);
        // Back to little-endian so the constructor reads two's complement, making a first body
        // byte of 0x80 or more negative.
        Array.Reverse(Bytes);
        return (new BigInteger(Bytes));
    }

    public static byte[] ToFixedLengthBytes(BigInteger source, int arrayLength)
    {
        if (source.Sign < 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetMessage(376150), source, ResourceStrings.GetMessage(376186));
        if (arrayLength <= 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetMessage(375419), arrayLength, ResourceStrings.GetMessage(375410));
        byte[] array = source.ToByteArray();
        // For a non-negative value ToByteArray may append one 0x00 sign byte, so one extra byte is
        // allowed only if it is that zero; 255 with arrayLength 1 gives {0xFF,0x00} and passes.
        if ((array.Length > arrayLength + 1) || ((array.Length == arrayLength + 1) && (array[arrayLength] != 0x0)))
            throw new ArgumentOutOfRangeException(ResourceStrings.GetMessage(375419), arrayLength, ResourceStrings.GetMessage(375455));
        Array.Reverse(array);
        Byte[] data = new Byte[arrayLength];
        // After reversal that sign byte comes first and is skipped; shorter arrays are
        // right-aligned over leading zeros, so 1 in 4 bytes gives 00 00 00 01.
        if (array.Length == arrayLength + 1)
            Array.Copy(array, 1, data, 0, arrayLength);
        else
            Array.Copy(array, 0, data, arrayLength - array.Length, array.Length);
        return data;
    }

    public static BigInteger FromBigEndianSignedBytes(Byte[] Content)
    {
        if (Content == null)
            throw ExceptionFactory2.CreateArgumentNull(ResourceStrings.GetMessage(375532));
        // With the high bit set, a prepended zero byte makes the value read as positive, so {0x80}
        // gives 128 and the result is never negative.
        if (Content[0] >= 0x80)
        {
            Byte[] content = new Byte[Content.Length + 1];
            Array.Copy(Content, 0, content, 1, Content.Length);
            Array.Reverse(content);
            BigInteger bigIntegerInverse = new BigInteger(content);
            return bigIntegerInverse;
        }
        Byte[] reversed = (Byte[])Content.Clone();
        Array.Reverse(reversed);
        BigInteger bigInteger = new BigInteger(reversed);
        return bigInteger;
    }

}
