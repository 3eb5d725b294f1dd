using System;
using System.Collections;

namespace IsUtils
{
	/// <summary>
	/// Summary description for KeyedListEnumerator.
	/// </summary>
	public class KeyedListEnumerator : IDictionaryEnumerator
	{
		ArrayList _arrayList;
		/// <summary>
		/// -1 means before the first element, so MoveNext must run before Current is read.
		/// </summary>
		int _index = -1;

		internal KeyedListEnumerator(ArrayList a)
		{
			_arrayList = a;
		}

		#region IEnumerator Members

		/// <summary>
		/// Move to next element in the collection
		/// </summary>
		/// <returns>true if there is a next element, false no more elements left'</returns>
		public bool MoveNext()
		{
			_index++;

			// Check to see if it is the end of entire array
			if (_index >= _arrayList.Count)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Reset the enumerator
		/// </summary>
		public void Reset()
		{
			_index = -1;
		}

		/// <summary>
		/// Gets the current Object element from the enumerator
		/// </summary>
		public object Current
		{
			get
			{
				// Throws both before the first MoveNext and once MoveNext has returned false.
				if (_index < 0 || _index >= _arrayList.Count)
				{
					throw new InvalidOperationException();
				}
				return _arrayList[_index];
			}
		}

		/// <summary>
		/// Current Dictionary Entry.
		/// </summary>
		public DictionaryEntry Entry
		{
			// Every element of the list must be a DictionaryEntry. Anything else throws
			// InvalidCastException here and in Key and Value.
			get{return (DictionaryEntry)Current;}
		}

		public object Key
		{
			get
			{ 
				DictionaryEntry de = Entry;
				return de.Key; 
			}
		}

		public object Value
		{
			get 
			{ 
				DictionaryEntry de = Entry;
				return de.Value;
			}
		}
		#endregion
	}
}
