/*
 * Binary-searches buff, which must already be in ascending order by onCompare, and leaves in pos
 * either the index of a match or the index where value could be inserted to keep that order.
 */
using System;
using System.Collections;

namespace JalvaLia
{
    // 快速搜索已排序的结构数组
    public class SpeedSearch
    {
        // 回调方法
        public delegate int OnCompare(object value1, object value2);

        public ArrayList buff = null;
        public OnCompare onCompare = null;

        public int pos = 0;

        // 二分查找, 未找到时pos为插入位置
        public bool search(object value)
        {
            pos = 0;
            if (buff == null) return false;
            if (buff.Count <= 0)
            {
                pos = 0;
                return false;
            }
            if (onCompare == null) return false;

            int start = 0;
            int stop = buff.Count - 1;
            int middle;
            while (start <= stop)
            {
                middle = (start + stop) / 2;
                // A result above zero means the element sorts after value. With [10, 20, 30] and
                // value 25 the search ends with start 2, so pos is 2, just before 30.
                int result = onCompare(buff[middle], value);
                if (result > 0)
                {
                    stop = middle - 1;
                }
                else if (result < 0)
                {
                    start = middle + 1;
                }
                else
                {
                    // With duplicates any matching index may be returned, not necessarily the
                    // first.
                    pos = middle;
                    return true;
                }
            }
            pos = start;
            return false;

        }
    }
}
