/*
 * Walks an ArrayList of DictionaryEntry items in index order and exposes each one as the current
 * entry, key and value for IDictionaryEnumerator callers. MoveNext advances a single index, and
 * every getter reads the list at that index, so MoveNext must return true before Current, Entry,
 * Key or Value are read.
 */
using System;
using System.Collections;

namespace IsUtils
{
    /// <summary>
    /// 键列表枚举器
    /// </summary>
    public class KeyedListEnumerator : IDictionaryEnumerator
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="AL">需要枚举的键值对列表</param>
        internal KeyedListEnumerator(ArrayList AL)
        {
            // Only the reference is stored, so additions to or removals from the list change what
            // later MoveNext calls see.
            m_AL = AL;
        }

        #endregion //构造函数

        #region 变量
        ArrayList m_AL;
        /// <summary>
        /// -1 places the enumerator before the first item, and the first MoveNext moves it to 0.
        /// </summary>
        int i = -1;
        #endregion // 变量

        #region 功能函数

        /// <summary>
        /// 跳至下一个物件
        /// </summary>
        /// <returns>跳到下一个成功返回，否则返回假</returns>
        public bool MoveNext()
        {
            //跳至下一个物件
            i++;
            //若已经到达尾部
            if (i >= m_AL.Count )
            {
                //返回假
                return false;
            }
            //返回ok
            return true;
        }
        /// <summary>
        /// 重置到起始位置之前
        /// </summary>
        public void Reset()
        {
            i = -1;
        }

        #endregion // 功能函数

        #region 属性函数

        /// <summary>
        /// 当前值
        /// </summary>
        public object Current
        {
            get
            {
                // Throws both before the first MoveNext and after MoveNext has returned false,
                // because i is then -1 or at least Count.
                if (i < 0 || i >= m_AL.Count )
                {
                    throw new InvalidOperationException("列表不可读取情况下请尝试此函数。\n" +
                        "调用 MoveNext 函数将返回枚举器至适当的位置，" +
                        "或请检查对象是否超出边界。");
                }
                return m_AL[i];
            }
        }
        /// <summary>
        /// 获取键值对
        /// </summary>
        /// <returns>键值对</returns>
        public DictionaryEntry Entry
        {
            get
            {
                // Each list item must be a DictionaryEntry. Any other object makes this cast throw
                // InvalidCastException, which Key and Value also raise.
                return (DictionaryEntry)Current;
            }
        }

        /// <summary>
        /// 获取键
        /// </summary>
        /// <returns>键</returns>
        public object Key
        {
            get
            {
                DictionaryEntry temp = this.Entry;
                return temp.Key;
            }
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <returns>值</returns>
        public object Value
        {
            get
            {
                DictionaryEntry temp = this.Entry;
                return temp.Value;
            }
        }
        #endregion //属性函数
    }
}
