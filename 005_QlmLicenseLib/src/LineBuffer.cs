/// <summary>
/// Keeps one reusable chunk that starts as the shared empty chunk, grows on demand and goes back to
/// BufferPool on Dispose. GetLine and ReadValue only yield text after Resize has allocated storage;
/// ReadValue reads through ValueReader with this instance.
/// </summary>
internal sealed class LineBuffer : System.IDisposable
{
    private static readonly TextChunk EmptyChunk = ChunkFactory.CreateEmpty();

    private TextChunk buffer = EmptyChunk;

    public LineBuffer()
    {
    }

    public TextChunk Current
    {
        get
        {
            return buffer;
        }
    }

    public void Dispose()
    {
        if (!BufferChecks.IsEmpty(buffer))
        {
            BufferPool.Release(buffer);
            buffer = EmptyChunk;
        }
    }

    public void Resize(int size)
    {
        // Growth doubles the current length unless the request is larger, e.g. length 64: request
        // 100 gives 128, request 300 gives 300; the old chunk is released, so its contents are not
        // carried over.
        int newSize = BufferChecks.IsEmpty(buffer) ? 0 : BufferSizes.GetLength(buffer);
        if (size > newSize)
        {
            if (newSize != 0)
            {
                newSize <<= 1;
            }

            if (size > newSize)
            {
                newSize = size;
            }

            if (!BufferChecks.IsEmpty(buffer))
            {
                BufferPool.Release(buffer);
            }

            buffer = BufferFactory.Create(newSize);
        }
    }

    public string GetLine(int length)
    {
        if (length <= 0 || BufferChecks.IsEmpty(buffer))
        {
            return null;
        }

        // Requests longer than the chunk are clamped to its length.
        if (length > BufferSizes.GetLength(buffer))
        {
            length = BufferSizes.GetLength(buffer);
        }

        return TextReader.ReadString(ChunkReader.GetData(buffer), length);
    }

    public string ReadValue(int length)
    {
        string value = ValueReader.Read(this, length);
        if (!StringChecks.IsNullOrEmpty(value))
        {
            // The search starts at index 1, skipping the first character, e.g. "#key:rest" has its
            // colon at 4, giving "key".
            int index = SingletonHolder032.IndexOf(value, ':', 1);
            if (index != -1)
            {
                value = StringSlicer.Substring(value, 1, index - 1);
            }
            else
            {
                index = SingletonHolder543.IndexOf(value, '\0');
                // A NUL at index 0 or 1, or none at all, makes the value null.
                if (index > 1)
                {
                    value = StringSlicer.Substring(value, 1, index - 1);
                }
                else
                {
                    value = null;
                }
            }
        }

        return value;
    }
}
