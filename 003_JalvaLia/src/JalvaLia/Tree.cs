/*
 * Each node holds a value, its parent and an ordered list of children, so any node is the root of
 * its own subtree; the insert methods set the parent link that remove and the traversal climb.
 * getFirst and getNext walk the subtree in pre-order with the current cursor kept on the node
 * where getFirst was called.
 */
using System.Collections.Generic;

namespace JalvaLia
{
    /// <summary>
    /// 树：每个节点一个值；getFirst/getNext 按先序遍历本节点的子树，遍历位置记在 current 中
    /// </summary>
    public class Tree<T>
    {
        public T value;
        public Tree<T> parent = null;
        public List<Tree<T>> children = new List<Tree<T>>();
        /// <summary>
        /// One cursor per node, so two traversals started from the same node disturb each other.
        /// </summary>
        public Tree<T> current = null;

        public Tree()
        {
        }

        public Tree(T value)
        {
            this.value = value;
        }

        public Tree<T> add(T value)
        {
            return insert(children.Count, value);
        }

        public Tree<T> addFirst(T value)
        {
            return insert(0, value);
        }

        public Tree<T> insert(int index, T value)
        {
            Tree<T> item = new Tree<T>(value);
            item.parent = this;
            // index must lie within 0..children.Count, otherwise List.Insert throws
            // ArgumentOutOfRangeException.
            children.Insert(index, item);
            return item;
        }

        /// <summary> 把已有的子树挂到本节点下（不从原父节点的children中取出，调用者可以边遍历边挂接） </summary>
        public Tree<T> add(Tree<T> item)
        {
            item.parent = this;
            children.Add(item);
            return item;
        }

        /// <summary> 从树中（任意深度）删除节点 </summary>
        public bool remove(Tree<T> item)
        {
            // A root has no parent, so it cannot be removed and gives false; the item is taken out
            // of its own parent's list, whichever node this call is made on.
            if (item == null || item.parent == null) return false;
            bool ret = item.parent.children.Remove(item);
            item.parent = null;
            return ret;
        }

        public void clear()
        {
            // The removed children keep their parent links to this node.
            children.Clear();
            current = null;
        }

        /// <summary> 子树的节点数（包括本节点） </summary>
        public int getCount()
        {
            int count = 1;
            for (int i = 0; i < children.Count; i++)
            {
                count += children[i].getCount();
            }
            return count;
        }

        public Tree<T> getFirst()
        {
            current = this;
            return current;
        }

        public Tree<T> getNext()
        {
            if (current == null) return null;
            if (current.children.Count > 0)
            {
                current = current.children[0];
                return current;
            }
            Tree<T> node = current;
            // Climbs until an ancestor has a next sibling, stopping at this node so the walk never
            // leaves its subtree. E.g. R with children A (child A1) and B gives R, A, A1, then B
            // as A's next sibling, then null once B's climb reaches R.
            while (node != this && node.parent != null)
            {
                // IndexOf is linear, so each climb step costs the number of siblings.
                int index = node.parent.children.IndexOf(node);
                if (index + 1 < node.parent.children.Count)
                {
                    current = node.parent.children[index + 1];
                    return current;
                }
                node = node.parent;
            }
            current = null;
            return null;
        }
    }
}
