using System;

/// <summary>
/// Owns a native buffer handle that can be grown on demand and read as text.
/// </summary>
internal sealed class HandleHolder : IDisposable
{
	/// <summary>
	/// Handle of the buffer currently owned
	/// </summary>
	private Handle handle = NullHandle;

	/// <summary>
	/// Default constructor
	/// </summary>
	public HandleHolder()
	{
	}

	/// <summary>
	/// Handle of the buffer currently owned
	/// </summary>
	public Handle CurrentHandle
	{
		get
		{
			return handle;
		}
	}

	#region Dispose Method #################################################

	/// <summary>
	/// Release the buffer
	/// </summary>
	public void Dispose()
	{
		if (!StaticHolder303.awem(handle))
		{
			StaticHolder360.awiw(handle);
			handle = NullHandle;
		}
	}

	#endregion

	/// <summary>
	/// Make sure the buffer holds at least the given size.
	/// </summary>
	/// <param name="size">Required size</param>
	public void EnsureCapacity(int size)
	{
		// A handle for which awem is true counts as holding no buffer, so capacity is taken as
		// zero rather than queried.
		int capacity = StaticHolder303.awem(handle) ? 0 : StaticHolder374.awjy(handle);

		if (size > capacity)
		{
			// Doubling an existing buffer keeps repeated small growths cheap; from zero the
			// requested size is used directly, e.g. capacity 16 and size 20 gives 32, capacity 0
			// and size 20 gives 20.
			if (capacity != 0)
				capacity <<= 1;

			if (size > capacity)
				capacity = size;

			// The old buffer is freed before the new one is allocated, so its contents are not
			// carried over.
			if (!StaticHolder303.awem(handle))
				StaticHolder360.awiw(handle);

			handle = StaticHolder375.awka(capacity);
		}
	}

	/// <summary>
	/// Read text of the given length from the buffer.
	/// </summary>
	/// <param name="length">Number of characters to read</param>
	/// <returns>Text read or null</returns>
	public string ReadEntry(int length)
	{
		if (0 >= length || StaticHolder303.awem(handle))
			return null;

		// Clamping to the buffer size keeps the read inside the allocation.
		if (length > StaticHolder374.awjy(handle))
			length = StaticHolder374.awjy(handle);

		return StaticHolder377.awke(StaticHolder376.awkc(handle), length);
	}

	/// <summary>
	/// Read text from the buffer and return the part after the first character up to a colon or terminator.
	/// </summary>
	/// <param name="length">Number of characters to read</param>
	/// <returns>Extracted text or null</returns>
	public string ExtractValue(int length)
	{
		string value = StaticHolder378.awkg(this, length);

		if (!StringChecks.aelr(value))
		{
			// The search starts at index 1, so a colon in the first character is ignored and the
			// result always skips that character.
			int index = StringSplitter3.arpw(value, ':', 1);
			if (index != -1)
			{
				value = InstanceHolder344.ajfj(value, 1, index - 1);
			}
			else
			{
				index = StringSearch.arzi(value, '\0');
				// Without a colon, a terminator at index 0 or 1 leaves nothing after the first
				// character, so null is returned.
				if (1 < index)
					value = InstanceHolder344.ajfj(value, 1, index - 1);
				else
					value = null;
			}
		}

		return value;
	}

	/// <summary>
	/// Handle value meaning no buffer
	/// </summary>
	private static readonly Handle NullHandle = StaticHolder379.awki();
}
