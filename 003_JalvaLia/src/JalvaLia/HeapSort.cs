/*
 * Sorts the objects in buff in place with a binary heap ordered by the caller's onCompare
 * delegate. sort first grows the heap one element at a time, sifting each new element up in
 * buildHeap, then popAll repeatedly swaps the top to the end of the heap and sifts the new top
 * down with heapify. Children of index i sit at 2i and 2i+1, so index 0 has index 1 as its only
 * other child, and temp is scratch space shared by these steps.
 */
using System;
using System.Collections;

namespace JalvaLia
{
    // 堆排序算法
    public class HeapSort
    {
        // 处理值是object结构

        // 可定制处理回调函数
        public delegate bool OnCompare(object value1, object value2);

        // 用于排序的缓冲区
        public ArrayList buff = new ArrayList();

        // 进行数值的比较
        // 如果为true,则第一个参数的值小于则把交换后面;
        // 如果为false,则第一个参数的值大于则把交换后面;
        public OnCompare onCompare = null;

        // 交换用的临时对象
        private object temp = null;

        // 堆元素大小
        private int heapSize = 0;

        /// <summary>
        /// Returns false without touching buff when it is null, empty or has no comparer; a single
        /// element returns true unchanged.
        /// </summary>
        public bool sort()
        {
            if (buff == null) return false;
            if (buff.Count <= 0) return false;
            if (onCompare == null) return false;

            buildHeap();
            popAll();

            return true;
        }
        void buildHeap()
        {
            heapSize = 0;
            while (heapSize < buff.Count)
            {
                // 上浮
                int index = heapSize;
                temp = buff[index];
                // The parent of index is index/2; the new element rises while onCompare ranks it
                // ahead of its parent, moving each passed parent down one level.
                while (onCompare(temp, buff[index / 2]) && index > 0)
                {
                    buff[index] = buff[index / 2];
                    index /= 2;
                }

                buff[index] = temp;
                heapSize++;
            }
        }
        void heapify(int index)
        {
            int left = 2 * index;
            int right = left + 1;
            int swapIndex = index; // 下沉的值

            if (left < heapSize)
            {
                if (onCompare(buff[left], buff[index]))
                    swapIndex = left;
            }
            if (right < heapSize)
            {
                if (onCompare(buff[right], buff[swapIndex]))
                    swapIndex = right;
            }

            if (index != swapIndex) // 此值不是最小 node1就是最小值
            {
                temp = buff[index];
                buff[index] = buff[swapIndex];
                buff[swapIndex] = temp;

                // Recursion depth follows the heap height, about log2 of the element count.
                heapify(swapIndex); // swapIndex位置时 会被填上原值
            }
        }

        // 依次取出堆顶元素放到末尾
        void popAll()
        {
            // Elements that onCompare ranks first leave the top first and end up at the back: with
            // onCompare(a, b) returning a < b, [3, 1, 2] becomes [3, 2, 1].
            while (heapSize > 1)
            {
                temp = buff[0];
                buff[0] = buff[heapSize - 1];
                buff[heapSize - 1] = temp;
                heapSize--;
                heapify(0);
            }
        }
    }
}
