// Small working replacement for EnhancedScroller's SmallList<T>, written from src's calls: a growable list with
// Add, Insert(item, index), Count and an indexer. It sits in EnhancedUI.EnhancedScroller, the namespace that every
// caller imports (CharacterSelectFrame imports only that one).
using System.Collections.Generic;

namespace EnhancedUI.EnhancedScroller
{
    public class SmallList<T>
    {
        private readonly List<T> items = new List<T>();

        public int Count
        {
            get { return items.Count; }
        }

        public T this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public void Add(T item)
        {
            items.Add(item);
        }

        public void Insert(T item, int index)
        {
            items.Insert(index, item);
        }

        public void Clear()
        {
            items.Clear();
        }
    }
}
