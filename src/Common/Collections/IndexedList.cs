using System;
using System.Collections.Generic;

namespace CYVANO.Common.Collections
{
    /// <summary>
    /// A list with a current index that is clamped or looped into range; a change of index is
    /// raised through onIndexChange.
    /// </summary>
    public class IndexedList<T> : List<T>
    {
        public delegate void IndexChangeEvent(int newIndex, int oldIndex, IndexedList<T> list);
        public event IndexChangeEvent onIndexChange;

        public IndexedListLoopMode mode;

        private int _index;

        public IndexedList(List<T> items) : base(items)
        {
        }

        public int index
        {
            get { return _index; }
            set
            {
                if (Count == 0) return;

                int next = mode == IndexedListLoopMode.LOOP ? ((value % Count) + Count) % Count : Math.Clamp(value, 0, Count - 1);
                if (next == _index) return;

                int old = _index;
                _index = next;
                if (onIndexChange != null) onIndexChange(next, old, this);
            }
        }
    }
}
