/*
 * Keeps one native buffer handle that grows on demand; callers size it with EnsureCapacity, fill
 * it through Handle, read it back as text, then Dispose it.
 */
using System;
using System.Runtime.InteropServices;

internal sealed class NativeTextBuffer : IDisposable
{
	private static readonly at invalidHandle;

	private at buffer = invalidHandle;

	public at Handle
	{
		get
		{
			return buffer;
		}
	}

	static NativeTextBuffer()
	{
		invalidHandle = at.b();
	}

	public void Dispose()
	{
		if (!buffer.IsInvalid)
		{
			buffer.Dispose();
			buffer = invalidHandle;
		}
	}

	public void EnsureCapacity(int size)
	{
		int capacity = buffer.IsInvalid ? 0 : buffer.b;
		// Grows to at least twice the old value: with 100 held, asking 150 yields 200 and asking
		// 500 yields 500, while smaller requests change nothing.
		if (size > capacity)
		{
			if (capacity != 0)
			{
				capacity <<= 1;
			}
			if (size > capacity)
			{
				capacity = size;
			}
			if (!buffer.IsInvalid)
			{
				buffer.Dispose();
			}
			buffer = at.a(capacity);
		}
	}

	public string ReadString(int length)
	{
		if (length <= 0 || buffer.IsInvalid)
		{
			return null;
		}
		if (length > buffer.b)
		{
			length = buffer.b;
		}
		return Marshal.PtrToStringUni(buffer.DangerousGetHandle(), length);
	}

	/// <summary>
	/// Skips the first character and cuts at the next ':', so "xabc:d" gives "abc"; without ':' it
	/// cuts at the first NUL, or returns null.
	/// </summary>
	public string ReadNamedValue(int length)
	{
		string text = ReadString(length);
		if (!string.IsNullOrEmpty(text))
		{
			int index = text.IndexOf(':', 1);
			if (index != -1)
			{
				text = text.Substring(1, index - 1);
			}
			else
			{
				index = text.IndexOf('\0');
				if (index > 1)
				{
					text = text.Substring(1, index - 1);
				}
				else
				{
					text = null;
				}
			}
		}
		return text;
	}
}
