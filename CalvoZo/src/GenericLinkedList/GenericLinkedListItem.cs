using System;

namespace CalvoZo.GenericLinkedList
{
    /// <summary>
    /// One item of a doubly linked list. An item created with a previous item is linked behind it.
    /// </summary>
    public class GenericLinkedListItem<T>
    {
        private T m_Value;
        private GenericLinkedListItem<T> m_PreviousItem;
        private GenericLinkedListItem<T> m_NextItem;

        public GenericLinkedListItem(T value, GenericLinkedListItem<T> previousItem)
        {
            m_Value = value;
            m_PreviousItem = previousItem;
            if (previousItem != null)
                previousItem.m_NextItem = this;
        }

        public T Value
        {
            get { return m_Value; }
        }

        /// <summary>
        /// Null at the end of the list.
        /// </summary>
        public GenericLinkedListItem<T> NextItem
        {
            get { return m_NextItem; }
        }

        /// <summary>
        /// Walks back to the first item of the list.
        /// </summary>
        public GenericLinkedListItem<T> GetFirstItem()
        {
            GenericLinkedListItem<T> item = this;
            while (item.m_PreviousItem != null)
                item = item.m_PreviousItem;
            return item;
        }
    }
}
