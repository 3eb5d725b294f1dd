/*
 * Enumerates an ArrayList by index as an IDictionaryEnumerator, starting before the first element,
 * the same position Reset returns to. Entry, Key and Value cast the current element to
 * DictionaryEntry, so the list must hold DictionaryEntry items.
 */
using System;
using System.Collections;

namespace PelreBex
{
	public class KeyedListEnumerator : IDictionaryEnumerator
	{
		private ArrayList objList;
		private int index = -1;

		internal KeyedListEnumerator(ArrayList list)
		{
			this.objList = list;
		}

		public bool MoveNext()
		{
			index++;
			if (index >= this.objList.Count)
				return false;
			else
				return true;
		}
		public void Reset()
		{
			index = -1;
		}
		public object Current
		{
			get
			{
				// Reading before the first MoveNext, or after MoveNext has returned false, throws.
				if (index < 0 || index >= this.objList.Count)
					throw new InvalidOperationException();
				else
					return this.objList[index];
			}
		}
		public DictionaryEntry Entry
		{
			get
			{
				return (DictionaryEntry)this.Current;
			}
		}
		public object Key
		{
			get
			{
				DictionaryEntry e = this.Entry;
				return e.Key;
			}
		}
		public object Value
		{
			get
			{
				DictionaryEntry e = this.Entry;
				return e.Value;
			}
		}
	}
}
