using System;

internal sealed class ChunkCursor : IDisposable
{
   private static readonly Chunk Empty = ChunkFactoryStatic.CreateEmpty();

   private Chunk current = Empty;

   public ChunkCursor()
   {
   }

   public Chunk CurrentChunk
   {
      get { return current; }
   }

   public void Dispose()
   {
      if (!ChunkChecks.IsEmpty(current))
      {
         ChunkReleaser.Release(current);
         // Resetting to the shared empty chunk makes a second Dispose do nothing.
         current = Empty;
      }
   }

   /// <summary>
   /// Makes sure the chunk holds at least the given size, doubling the capacity when it grows.
   /// </summary>
   public void Reserve(int size)
   {
      int
         capacity = ChunkChecks.IsEmpty(current) ? 0 : ChunkSizer.GetSize(current);

      if (size > capacity)
      {
         // Doubling from zero would stay zero, so a first reservation takes the requested size
         // exactly.
         if (capacity != 0)
            capacity <<= 1;

         if (size > capacity)
            capacity = size;

         // The old chunk is released, not copied, so its contents are lost on growth.
         if (!ChunkChecks.IsEmpty(current))
            ChunkReleaser.Release(current);

         current = ChunkFactory.Create(capacity);
      }
   }

   /// <summary>
   /// Returns up to the given number of characters from the chunk, or null when there is nothing to read.
   /// </summary>
   public string ReadSlice(int length)
   {
      if (0 >= length || ChunkChecks.IsEmpty(current))
         return null;

      if (length > ChunkSizer.GetSize(current))
         length = ChunkSizer.GetSize(current);

      return ChunkText.ToText(ChunkReader.Read(current), length);
   }

   /// <summary>
   /// Looks up the entry at the given index and returns its value, which ends at a colon
   /// or, failing that, at a null terminator.
   /// </summary>
   public string ReadValue(int index)
   {
      string
         value = ChunkLookup.Find(this, index);

      if (!StringChecks.IsNullOrEmpty(value))
      {
         int
            position = StringSearch.IndexOf(value, ':', 1);

         if (position != -1)
         {
            // The value starts at index 1, so the first character is always skipped; the slice
            // runs up to but not including the colon. Example: "x12:ab" gives "12".
            value = StringSlicer.Substring(value, 1, position - 1);
         }
         else
         {
            position = CharScanner.IndexOf(value, '\0');

            // A terminator at index 0 or 1 leaves nothing after the skipped first character, so
            // null is returned, as it is when no terminator is found.
            if (1 < position)
               value = StringSlicer.Substring(value, 1, position - 1);
            else
               value = null;
         }
      }

      return value;
   }
}
