/*
 * Walks an ArrayList of DictionaryEntry items as an IDictionaryEnumerator, exposing each entry's
 * Key and Value.
 */
using System;
using System.Collections;

namespace IsUtils
{
    public class KeyedListEnumerator : IDictionaryEnumerator
    {
        // Fields
        private System.Collections.ArrayList list;
        /// <summary>
        /// An index of -1 means the position is before the first item, so MoveNext must be called
        /// before Current is read.
        /// </summary>
        private int index = -1;

        internal KeyedListEnumerator(System.Collections.ArrayList list)
        {
            // The caller's ArrayList reference is kept, so the enumerator reads that same list as
            // it changes.
            this.list = list;
        }

        // Methods
        public bool MoveNext()
        {
            // The index keeps rising on repeated calls past the end, and only Reset moves it back
            // to -1.
            index++;
            if (index >= list.Count)
                return false;
            return true;
        }

        public void Reset()
        {
            index = -1;
        }

        public System.Object Current
        {
            get
            {
                // Reading before the first MoveNext, or after MoveNext has returned false, throws.
                if ((index < 0) || (index >= list.Count))
                    throw new System.
                     InvalidOperationException("Enumerator position is not valid.");
                return list[index];
            }
        }


        // Properties
       
        public DictionaryEntry Entry
        {
            // The cast throws InvalidCastException if the list holds an item that is not a
            // DictionaryEntry.
            get { return (DictionaryEntry)Current; }
        }
        
        public object Key
        {
            get
            {
                DictionaryEntry dictionaryEntry = Entry;
                return dictionaryEntry.Key;
            }
        }

        public object Value
        {
            get
            {
                DictionaryEntry dictionaryEntry = Entry;
                return dictionaryEntry.Value;
            }
        }
    }
}
