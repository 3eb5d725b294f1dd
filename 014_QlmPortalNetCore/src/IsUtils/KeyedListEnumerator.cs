/*
 * Steps through an ArrayList of DictionaryEntry items for a keyed collection. MoveNext must come
 * before Current, which throws outside the list's range.
 */
using System;
using System.Collections;

namespace IsUtils
{
	public class KeyedListEnumerator: IDictionaryEnumerator
	{
		private ArrayList source;
		private int index =-1;

		internal KeyedListEnumerator(ArrayList list) 
		{
			this.source = list;
		}

		public bool MoveNext()
		{
			index ++;
			if (index >= source.Count)
				return false;
			else return true;

		}

		public void Reset()
		{
			index = -1;
		}

		public object Current
		{
			get 
			{
				if (index < 0 || index >= source.Count)
					throw new InvalidOperationException();
				return source[index];
			}
		}
		public DictionaryEntry Entry 
		{
					
			get 
			{
				// The cast throws if the stored item is not a DictionaryEntry.
				return (DictionaryEntry)Current;
			}
		}
		public object Key
		{
			get 
			{
				return Entry.Key;
			}
		}
		public object Value
		{
			get 
			{	
				return Entry.Value;
			}
		}

	}
}
