/*
 * Resolves assemblies that the runtime cannot find by loading them from a manifest resource inside
 * this assembly. RegisterResolver attaches OnAssemblyResolve to the AppDomain once. On each
 * request, ResolveAssembly reopens the resource and builds the name index with ReadIndex on first
 * use. It then finds the entry with TryFindEntry, reads and converts its bytes, and loads them
 * from memory or from a temp file. One lock on syncRoot guards all of this static state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;


internal class EmbeddedAssemblyLoader
{
   /// <summary>
   /// Guards registered, entries and each entry's cached assembly and path.
   /// </summary>
   static object syncRoot;

   /// <summary>
   /// Zero until the resolve handler is attached, then 1.
   /// </summary>
   static int registered;

   /// <summary>
   /// Maps decoded assembly names to entries; stays null until a resolve first finds the resource.
   /// </summary>
   static Hashtable entries;

   static StringDecoder decoder;

   static EmbeddedAssemblyLoader()
   {
      syncRoot = new object();
      // ResolveAssembly calls DecodeString through this delegate to get the resource name.
      decoder = new StringDecoder(DecodeString);
   }

   public static void RegisterResolver()
   {
      // The check outside the lock skips locking after registration; the recheck inside it stops
      // two racing callers from both attaching the handler.
      if (registered == 0 ? false : true)
      {
         return;
      }
      try
      {
         System.Threading.Monitor.Enter(syncRoot);
         if (registered == 0 ? false : true)
         {
            return;
         }
         AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
         registered = 1;
      }
      finally
      {
         System.Threading.Monitor.Exit(syncRoot);
      }
   }

   /// <summary>
   /// XORs each character of the fixed string with 0x80 and key, from the last character back, so
   /// the result depends only on key.
   /// </summary>
   public static string DecodeString(int key)
   {
      char[] chars = "¢»\u0094¹µ".ToCharArray();
      int num = chars.Length;
      while ((num = num - 1) >= 0)
      {
         chars[num] = (char)(chars[num] ^ 0x80 ^ key);
      }
      return new string(chars);
   }

   static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
   {
      return ResolveAssembly(args.Name);
   }

   static Assembly ResolveAssembly(string name)
   {
      byte[] buffer;
      string path;
      Stream manifestResourceStream = null;
      System.Threading.Monitor.Enter(syncRoot);
      try
      {
         // The stream is opened on every call and disposed in finally; if the resource is missing,
         // the method returns null.
         manifestResourceStream = typeof(EmbeddedAssemblyLoader).Assembly.GetManifestResourceStream(decoder(119));
         if (manifestResourceStream != null && entries == null)
         {
            ReadIndex(manifestResourceStream);
         }
         if (manifestResourceStream != null && TryFindEntry(name, out AssemblyEntry entry))
         {
            // An entry's bytes are read and loaded only once; later requests return the cached
            // assembly.
            if (entry.LoadedAssembly == null)
            {
               manifestResourceStream.Seek(entry.Offset, SeekOrigin.Begin);
               BinaryReader binaryReader = new BinaryReader(manifestResourceStream);
               // The Int32 stored at the entry's offset, XORed with the constant, gives the byte
               // count to read.
               buffer = new byte[binaryReader.ReadInt32() ^ 817390130];
               binaryReader.Read(buffer, 0, buffer.Length);
               buffer = ((MemoryStream)StreamUnwrapper.bf(new MemoryStream(buffer))).ToArray();
               // Kind 1 writes the bytes into a new random folder under the temp path and loads
               // them from that file; any other kind loads them from memory.
               if (entry.Kind == 1)
               {
                  path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                  Directory.CreateDirectory(path);
                  entry.Path = Path.Combine(path, Path.GetRandomFileName());
                  File.WriteAllBytes(entry.Path, buffer);
                  entry.LoadedAssembly = Assembly.LoadFile(entry.Path);
               }
               else
               {
                  entry.LoadedAssembly = Assembly.Load(buffer);
               }
            }
            return (Assembly)entry.LoadedAssembly;
         }
         return null;
      }
      catch (Exception)
      {
         // Any exception, including a malformed name, becomes null, so the runtime reports the
         // load failure as it normally would.
         return null;
      }
      finally
      {
         System.Threading.Monitor.Exit(syncRoot);
         manifestResourceStream?.Dispose();
      }
   }

   static bool TryFindEntry(string name, out AssemblyEntry entry)
   {
      entry = null;
      if (entries.ContainsKey(name))
      {
         entry = (AssemblyEntry)entries[name];
         return true;
      }
      string[] array = new AssemblyName(name).FullName.Split(',');
      IEnumerator enumerator = entries.Keys.GetEnumerator();
      try
      {
         while (enumerator.MoveNext())
         {
            string text = (string)enumerator.Current;
            string[] array2 = text.Split(',');
            if (!string.Equals(array2[0], array[0], StringComparison.OrdinalIgnoreCase))
            {
               continue;
            }
            entry = (AssemblyEntry)entries[text];
            return true;
         }
      }
      finally
      {
         if (enumerator is IDisposable disposable)
         {
            disposable.Dispose();
         }
      }
      return false;
   }

   /// <summary>
   /// The leading Int64, XORed with the constant, is the index position. The index holds an Int32
   /// count, then for each entry a length-prefixed string, an Int64 offset and an Int32 kind. A
   /// duplicate name overwrites the earlier entry.
   /// </summary>
   static void ReadIndex(Stream stream)
   {
      BinaryReader binaryReader = new BinaryReader(stream);
      long indexOffset = binaryReader.ReadInt64() ^ 30555662L;
      stream.Seek(indexOffset, SeekOrigin.Begin);
      int count = binaryReader.ReadInt32();
      entries = new Hashtable();
      for (int i = 0; i < count; i++)
      {
         string text = binaryReader.ReadString();
         char[] array = new char[text.Length];
         for (int j = 0; j < array.Length; j++)
         {
            // Each key character is XORed with 0xFA2 to form the lookup name.
            array[j] = (char)(text[j] ^ 0xFA2);
         }
         AssemblyEntry entry = new AssemblyEntry(binaryReader.ReadInt64());
         entry.Kind = binaryReader.ReadInt32();
         entries[new string(array)] = entry;
      }
   }

   private delegate string StringDecoder(int key);

   /// <summary>
   /// Offset marks where the entry's length prefix starts; Path is set only for kind 1.
   /// </summary>
   private class AssemblyEntry
   {
      public long Offset;

      public int Kind;

      public object LoadedAssembly;

      public string Path;

      public AssemblyEntry(long offset)
      {
         this.Offset = offset;
      }
   }
}
