/*
 * Walks a chain of GenericLinkedListItem nodes for foreach, starting at a given item and following
 * NextItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CalvoZo.GenericLinkedList
{
    public class GenericLinkedListEnumerator<T> : IEnumerator<T>, IEnumerator
    {
        private GenericLinkedListItem<T> m_Current;
        private int Position = -1;

        public GenericLinkedListEnumerator(GenericLinkedListItem<T> initialItem)
        {
            m_Current = initialItem;
        }

        #region IEnumerator<T> Members

        public T Current
        {
            get { return m_Current.Value; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region IEnumerator Members

        object IEnumerator.Current
        {
            get { return m_Current.Value; }
        }

        public bool MoveNext()
        {
            // Position -1 marks the state before the first MoveNext, so that call keeps the start
            // item and each later call advances. For a chain A then B, the calls return true (A),
            // true (B) and then false.
            if (Position > -1)
                m_Current = m_Current.NextItem;
            Position++;
            if (m_Current == null)
                return false;
            return true;
        }

        public void Reset()
        {
            Position = -1;
            // Rewinds to whatever GetFirstItem returns, and keeps the current item when that is
            // null.
            GenericLinkedListItem<T> head = m_Current.GetFirstItem();
            if (head != null)
                m_Current = head;
        }

        #endregion
    }
}
