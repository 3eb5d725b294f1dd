// Analysis disable All
internal sealed class ManagedBuffer : System.IDisposable
{
    static readonly BufferHandle EmptyHandle = HandleFactory.CreateEmpty();

    /// <summary>
    /// Starts as the shared empty sentinel, which Dispose and EnsureCapacity test against before
    /// releasing anything.
    /// </summary>
    BufferHandle handle = EmptyHandle;
    public ManagedBuffer()
    {
    }

    public BufferHandle Handle
    {
        get
        {
            return (this.handle);
        }
    }

    public void Dispose()
    {
        // Only a real handle is released, and it is reset to the sentinel, so a second Dispose
        // call does nothing.
        if (false == HandleChecks.IsEmpty(this.handle))
        {
            BufferReleaser.Release(this.handle);
            this.handle = EmptyHandle;
        }
    }

    public void EnsureCapacity(int min_capacity)
    {
        // An empty handle counts as capacity 0, so a first request for 5 gives 0 doubled to 0,
        // below 5, and allocates 5.
        int capacity = HandleChecks.IsEmpty(this.handle) ? 0 : BufferSizes.GetCapacity(this.handle);

        if (min_capacity <= capacity)
        {
        }
        else
        {
            // Doubles the current capacity and uses the request if it is still larger: capacity 10
            // and request 25 gives 20, below 25, so 25.
            if (min_capacity > (capacity <<= 1))
                capacity = min_capacity;

            if (false == HandleChecks.IsEmpty(this.handle))
                BufferReleaser.Release(this.handle);

            this.handle = BufferFactory.Create(capacity);
        }
    }

    public string GetPrefix(int size)
    {
        // A size of zero or less, or an empty handle, returns null.
        if (0 < size && false == HandleChecks.IsEmpty(this.handle))
        {
            if (size > BufferSizes.GetCapacity(this.handle))
                size = BufferSizes.GetCapacity(this.handle);

            var text = BufferText.GetText(this.handle);
            var prefix = StringSlices.Take(text, size);

            return (prefix);
        }

        return (default(string));
    }

    public string ReadField(int count)
    {
        string field = FieldReader2.Read(this, count);

        if (!StringChecks.IsNullOrEmpty(field))
        {
            // Drops the first character and ends at the colon found from index 1, so "#ab:c" gives
            // "ab".
            int colon_pos = StringSplitter2.IndexOf(field, ':', 1);

            if (-1 != colon_pos)
            {
                field = StringSlicer.Substring(field, 1, colon_pos - 1);
            }
            else
            {
                int real_count = CharSearch.IndexOf(field, '\0');

                // Without a colon the text runs to the first NUL, and a NUL at index 0 or 1 yields
                // null.
                if (1 < real_count)
                    field = StringSlicer.Substring(field, 1, real_count - 1);
                else
                    field = default(string);
            }
        }

        return (field);
    }
}
