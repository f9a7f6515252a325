/*
 * Keeps values in a list whose end is the top; push checks the capacity first and then either
 * drops the bottom item or refuses, while pop and getLastItem return null on an empty stack.
 */
using System.Collections.Generic;

namespace JalvaLia
{
    /// <summary>
    /// 有容量的栈（撤销用）；满时丢弃最早的项，或者不再压入
    /// </summary>
    public class BraverixStack<T>
    {
        /// <summary>
        /// Wrapping the value lets an empty stack be signalled with null even when T is a value
        /// type.
        /// </summary>
        public class Item
        {
            public T value;
        }

        private List<Item> items = new List<Item>();
        private int capacity;
        private bool dropOldestWhenFull;

        public BraverixStack(int capacity, bool dropOldestWhenFull)
        {
            this.capacity = capacity;
            this.dropOldestWhenFull = dropOldestWhenFull;
        }

        public bool push(T value)
        {
            // E.g. capacity 3 holding a, b, c: pushing d gives b, c, d when dropping, and
            // otherwise returns false and keeps a, b, c.
            if (items.Count >= capacity)
            {
                if (!dropOldestWhenFull) return false;
                items.RemoveAt(0);
            }
            Item item = new Item();
            item.value = value;
            items.Add(item);
            return true;
        }

        public Item pop()
        {
            Item item = getLastItem();
            if (item != null) items.RemoveAt(items.Count - 1);
            return item;
        }

        public Item getLastItem()
        {
            if (items.Count == 0) return null;
            return items[items.Count - 1];
        }

        public void clear()
        {
            items.Clear();
        }
    }
}
