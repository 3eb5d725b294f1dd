/*
 * Decompresses a Deflate-style bit stream into another stream. CopyDecompressed pulls chunks from
 * InflateReader. InflateReader.Read alternates between ReadBlockHeader, which picks the block type
 * and code set, and ReadBlock, which emits stored bytes, literals or length/distance matches until
 * the caller's buffer is full or the block ends. BitReader hands out bits least-significant first.
 * SlidingWindow keeps recent output so that matches can copy from it. A match that does not fit in
 * the caller's buffer is carried into the next Read call through matchRemaining and matchDistance.
 */
using System;
using System.IO;

internal sealed class Inflater
{
	public static void CopyDecompressed(Stream source, Stream destination)
	{
		byte[] buffer = new byte[81920];
		InflateReader reader = new InflateReader(source);
		while (true)
		{
			// Read returns 0 only once the reader has finished, so that ends the copy.
			int read = reader.Read(buffer, 0, buffer.Length);
			if (read <= 0)
			{
				break;
			}
			destination.Write(buffer, 0, read);
		}
	}

	public sealed class InflateReader
	{
		private BitReader bits;

		private HuffmanCodeSet codeSet;

		/// <summary>
		/// -1 means no block is open, so the next Read fetches a header first.
		/// </summary>
		private int blockType = -1;

		/// <summary>
		/// Set from a header's first bit; once it is set, the following header request ends the
		/// stream.
		/// </summary>
		private bool lastBlock;

		private int matchDistance = -1;

		private int storedRemaining;

		private long blockStart;

		private long blockEnd;

		private bool finished;

		private int matchRemaining;

		/// <summary>
		/// Stored blocks set this to true at their header, so only storedRemaining decides when
		/// they end.
		/// </summary>
		private bool endOfBlock;

		private SlidingWindow window = new SlidingWindow(32769);

		public InflateReader(Stream stream)
		{
			bits = new BitReader(stream);
		}

		public int Read(byte[] buffer, int offset, int count)
		{
			if (count == 0 || finished)
			{
				return 0;
			}
			int total = 0;
			// A finished block makes ReadBlock return 0, which resets blockType so the next pass
			// reads a new header. For example, when symbol 256 follows 10 literals, that call
			// returns 10 and the next call returns 0.
			while (total < count)
			{
				while (blockType < 0 && !finished)
				{
					// ReadBlockHeader returns false only when asked for a header after the last
					// block.
					finished = !ReadBlockHeader();
				}
				if (finished)
				{
					break;
				}
				int read = ReadBlock(buffer, offset + total, count - total);
				if (read > 0)
				{
					total += read;
				}
				else
				{
					blockType = -1;
				}
			}
			return total;
		}

		private bool ReadBlockHeader()
		{
			if (lastBlock)
			{
				return false;
			}
			blockStart = bits.Position;
			lastBlock = bits.ReadBits(1) > 0;
			blockType = bits.ReadBits(3);
			if (blockType == 2)
			{
				// Stored data starts on a byte boundary, so the unread bits of the current byte
				// are dropped.
				bits.AlignToByte();
				// The 16-bit length field is unmasked with a constant before use.
				storedRemaining = bits.ReadBits(16) ^ 6697;
				codeSet = null;
				endOfBlock = true;
			}
			else if (blockType == 6)
			{
				storedRemaining = 0;
				codeSet = ap.ql;
				endOfBlock = false;
			}
			else if (blockType == 5)
			{
				ReadDynamicTables(bits, out var literalCodes, out var distanceCodes);
				storedRemaining = 0;
				codeSet = ap.k(literalCodes, distanceCodes);
				endOfBlock = false;
			}
			blockEnd = bits.Position;
			return true;
		}

		private int ReadBlock(byte[] buffer, int offset, int count)
		{
			int start = offset;
			// Returns the number of bytes written; 0 means the current block has nothing left.
			if (blockType == 2)
			{
				if (storedRemaining > 0)
				{
					int length = Math.Min(count, storedRemaining);
					bits.ReadStoredBytes(buffer, offset, length);
					// Stored bytes also go into the window so that later matches can refer back to
					// them.
					window.HuffmanTables(buffer, offset, length);
					storedRemaining -= length;
					count -= length;
					offset += length;
				}
			}
			else if (!endOfBlock)
			{
				// A match left unfinished by the previous call is completed before any new symbol
				// is decoded.
				if (matchRemaining > 0)
				{
					CopyMatch(buffer, ref offset, ref count);
				}
				if (count > 0)
				{
					do
					{
						int symbol = DecodeSymbol(bits, codeSet.a);
						endOfBlock = (symbol == 256);
						if (endOfBlock)
						{
							break;
						}
						if (symbol < 256)
						{
							buffer[offset++] = (byte)symbol;
							window.WriteByte((byte)symbol);
							count--;
							continue;
						}
						// Symbols 257 to 285 carry a length; a distance code always follows.
						if (symbol <= 285)
						{
							int length = ReadLength(bits, symbol);
							matchDistance = ReadDistance(bits, codeSet.b);
							matchRemaining = length;
							CopyMatch(buffer, ref offset, ref count);
						}
					}
					while (count > 0);
				}
			}
			blockEnd = bits.Position;
			return offset - start;
		}

		private void CopyMatch(byte[] buffer, ref int offset, ref int count)
		{
			// Only as many bytes as the caller has room for are copied; the rest stays in
			// matchRemaining.
			int length = Math.Min(matchRemaining, count);
			// A match may overlap its own output, so at most matchDistance bytes exist to copy.
			// Those bytes are then repeated: with distance 3 and length 7, the chunk "abc" yields
			// "abcabca". Each copy also goes into the window.
			byte[] chunk = window.ReadBack(matchDistance, Math.Min(length, matchDistance));
			count -= length;
			matchRemaining -= length;
			while (length > chunk.Length)
			{
				Array.Copy(chunk, 0, buffer, offset, chunk.Length);
				offset += chunk.Length;
				length -= chunk.Length;
				window.HuffmanTables(chunk, 0, chunk.Length);
			}
			Array.Copy(chunk, 0, buffer, offset, length);
			offset += length;
			window.HuffmanTables(chunk, 0, length);
		}

		public bool SkipBytes(int count)
		{
			byte[] buffer = new byte[1024];
			int read;
			// Returns true when all count bytes were consumed and false when the data ended first.
			while (count > 0 && (read = Read(buffer, 0, Math.Min(1024, count))) > 0)
			{
				count -= read;
			}
			if (count <= 0)
			{
				return true;
			}
			return false;
		}

		public void Drain()
		{
			byte[] buffer = new byte[1024];
			while (Read(buffer, 0, 1024) > 0)
			{
			}
		}

		private static int DecodeSymbol(BitReader reader, @as node)
		{
			// Each bit picks a child, 1 for d and 0 for c, until a node whose a is true; that
			// node's b is the symbol.
			while (node != null && !node.a)
			{
				node = ((reader.ReadBits(1) > 0) ? node.d : node.c);
			}
			return node.b;
		}

		private static int ReadLength(BitReader reader, int symbol)
		{
			ap.n(symbol, out var baseLength, out var extraBits);
			if (extraBits > 0)
			{
				return baseLength + reader.ReadBits(extraBits);
			}
			return baseLength;
		}

		private static int ReadDistance(BitReader reader, @as tree)
		{
			int symbol = DecodeSymbol(reader, tree);
			int baseDistance = ap.qp[symbol];
			int extraBits = ap.qq[symbol];
			if (extraBits <= 0)
			{
				return baseDistance;
			}
			int extra = reader.ReadBits(extraBits);
			return baseDistance + extra;
		}

		private void ReadDynamicTables(BitReader reader, out HuffmanCode[] literalCodes, out HuffmanCode[] distanceCodes)
		{
			// For example, 5 bits of 29 give 286 literal codes. The code-length count ranges from
			// 4 to 19.
			int literalCount = reader.ReadBits(5) + 257;
			int distanceCount = reader.ReadBits(5) + 1;
			int codeLengthCount = reader.ReadBits(4) + 4;
			int[] codeLengthLengths = new int[19];
			for (int i = 0; i < codeLengthCount; i++)
			{
				// The 3-bit lengths arrive in the order given by ap.qm; entries that are not read
				// stay 0.
				codeLengthLengths[ap.qm[i]] = reader.ReadBits(3);
			}
			@as codeLengthTree = ap.l(ap.i(codeLengthLengths));
			// Literal and distance lengths are read as one run and then split, so a repeat may
			// cross from one table into the other.
			int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);
			literalCodes = new HuffmanCode[literalCount];
			for (int i = 0; i < literalCount; i++)
			{
				literalCodes[i].b = lengths[i];
			}
			ap.j(literalCodes);
			distanceCodes = new HuffmanCode[distanceCount];
			for (int i = 0; i < distanceCount; i++)
			{
				distanceCodes[i].b = lengths[i + literalCount];
			}
			ap.j(distanceCodes);
		}

		private static int[] ReadCodeLengths(BitReader reader, @as tree, int count)
		{
			int index = 0;
			int[] lengths = new int[count];
			while (index < count)
			{
				int symbol = DecodeSymbol(reader, tree);
				if (symbol < 16)
				{
					lengths[index] = symbol;
				}
				else if (symbol == 16)
				{
					// Symbol 16 repeats the previous length 3 to 6 times; 17 and 18 skip 3 to 10
					// and 11 to 138 entries, which already hold 0. For example, 17 with extra bits
					// 2 advances index by 5.
					int repeat = reader.ReadBits(2) + 3;
					for (int i = 0; i < repeat; i++)
					{
						lengths[index + i] = lengths[index - 1];
					}
					index += repeat - 1;
				}
				else if (symbol == 17)
				{
					int zeros = reader.ReadBits(3) + 3;
					index += zeros - 1;
				}
				else if (symbol == 18)
				{
					int zeros = reader.ReadBits(7) + 11;
					index += zeros - 1;
				}
				index++;
			}
			return lengths;
		}
	}

	private sealed class BitReader
	{
		/// <summary>
		/// Holds loaded bits; bitIndex is the next unread bit and bitCount is how many bits are
		/// loaded. Fewer than 8 loaded bits remain unread after each call.
		/// </summary>
		private uint buffer;

		private Stream stream;

		private int bitIndex;

		private int bitCount;

		/// <summary>
		/// Counts bits consumed, including bits skipped by alignment and stored bytes.
		/// </summary>
		internal long Position;

		internal BitReader(Stream stream)
		{
			this.stream = stream;
		}

		internal int ReadBits(int count)
		{
			Position += count;
			for (int needed = count - (bitCount - bitIndex); needed > 0; needed -= 8)
			{
				// At end of stream ReadByte returns -1, and the checked cast then throws
				// OverflowException.
				buffer |= checked((uint)stream.ReadByte()) << bitCount;
				bitCount += 8;
			}
			int result = (int)(buffer >> bitIndex) & ((1 << count) - 1);
			bitIndex += count;
			// For example, reading 5 bits at bitIndex 7 with bitCount 8 loads one more byte,
			// making bitCount 16 and bitIndex 12; the buffer then shifts by 12, leaving bitCount
			// 4.
			if (bitCount == bitIndex)
			{
				bitCount = (bitIndex = 0);
				buffer = 0u;
			}
			else if (bitIndex >= 8)
			{
				buffer >>= bitIndex;
				bitCount -= bitIndex;
				bitIndex = 0;
			}
			return result;
		}

		internal void AlignToByte()
		{
			// Only the rest of the current byte can be pending, so at most 7 bits are dropped.
			if (bitCount != bitIndex)
			{
				Position += bitCount - bitIndex;
			}
			bitCount = (bitIndex = 0);
			buffer = 0u;
		}

		internal void ReadStoredBytes(byte[] target, int offset, int count)
		{
			int read;
			// Reads straight from the stream, which stays in step only because the bit buffer is
			// empty after AlignToByte and the 16-bit length. Reading stops early if the stream
			// ends.
			while (count > 0 && (read = stream.Read(target, offset, count)) > 0)
			{
				Position += read << 3;
				offset += read;
				count -= read;
			}
		}
	}

	private sealed class SlidingWindow
	{
		private byte[] data;

		internal int WindowSize;

		/// <summary>
		/// Next write index into the circular buffer; TotalWritten counts every byte ever written.
		/// </summary>
		private int position;

		internal long TotalWritten;

		internal SlidingWindow(int size)
		{
			WindowSize = size;
			data = new byte[size];
		}

		internal void WriteByte(byte value)
		{
			data[position++] = value;
			if (position >= WindowSize)
			{
				position = 0;
			}
			TotalWritten++;
		}

		internal void HuffmanTables(byte[] source, int offset, int count)
		{
			TotalWritten += count;
			// A span at least as long as the window leaves only its last WindowSize bytes.
			if (count >= WindowSize)
			{
				Array.Copy(source, offset + count - WindowSize, data, 0, WindowSize);
				position = 0;
				return;
			}
			if (position + count > WindowSize)
			{
				// For example, with WindowSize 32769, position 32760 and count 20, 9 bytes fill
				// the end, 11 go to the start, and position becomes 11.
				int firstPart = WindowSize - position;
				Array.Copy(source, offset, data, position, firstPart);
				int secondPart = position + count - WindowSize;
				Array.Copy(source, offset + firstPart, data, 0, secondPart);
				position = secondPart;
				return;
			}
			Array.Copy(source, offset, data, position, count);
			position += count;
			if (position == WindowSize)
			{
				position = 0;
			}
		}

		internal byte[] ReadBack(int distance, int count)
		{
			byte[] result = new byte[count];
			if (position >= distance)
			{
				Array.Copy(data, position - distance, result, 0, count);
			}
			else
			{
				// For example, with position 2, distance 5 and count 4, back is 3: 3 bytes come
				// from the end and 1 from the start.
				int back = distance - position;
				if (back >= count)
				{
					Array.Copy(data, WindowSize - back, result, 0, count);
				}
				else
				{
					Array.Copy(data, WindowSize - back, result, 0, back);
					Array.Copy(data, 0, result, back, count - back);
				}
			}
			return result;
		}
	}
}
