using System;
using System.Collections.Generic;

namespace ScriptEngine {
    /// <summary>
    /// 任务集
    /// </summary>
    public class TaskSet {
        /// <summary>
        /// One named task set holding three scripts, each starting as an empty string.
        /// </summary>
        public class Item {
            public string name = "";
            public string script1 = "";
            public string script2 = "";
            public string script3 = "";
            public Item() {
            }
            public Item(string name) {
                this.name = name;
            }
        }
        public List<Item> items = new List<Item>();
        public TaskSet() {
        }
        /// <summary>
        /// 获取任务集对象
        /// </summary>
        /// <param name="name">任务集名字</param>
        /// <returns></returns>
        public TaskSet.Item getByName(string name) {
            for (int i=0; i<items.Count; i ++) {
                // The first item with an equal name wins; names are kept unique by add and rename.
                if (items[i].name.Equals(name)) return items[i];
            }
            return null;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <returns></returns>
        public TaskSet.Item add() {
            // Picks the lowest free "taskSetN" name starting at 1, so with taskSet1 and taskSet3
            // present the new set is taskSet2.
            string name;
            for (int i = 1; ; i ++) {
                name = "taskSet" + i;
                if (getByName(name) == null) break;
            }
            items.Add(new TaskSet.Item(name));
            return items[items.Count - 1];
        }
        /// <summary>
        /// 重命名
        /// </summary>
        /// <param name="ts">要改名的任务集（粘贴来的任务集可以同名，所以不按旧名称找）</param>
        /// <param name="newName">新名称</param>
        /// <returns>任务集对象</returns>
        public TaskSet.Item rename(TaskSet.Item ts, string newName) {
            // Returns null, changing nothing, when the trimmed new name is empty, ts is null, or
            // the new name is already taken, including when it equals the old name.
            newName = newName.Trim();
            if (newName.Length == 0) return null;
            if (ts == null) return null;
            if (getByName(newName) != null) return null;
            ts.name = newName;
            return ts;
        }
        /// <summary>
        /// 移动任务集
        /// </summary>
        /// <param name="index">要移动的任务集位置</param>
        /// <param name="distance">要移动的距离和方向:+-1</param>
        /// <returns>是否成功</returns>
        public bool move(int index, int distance) {
            // Swaps the item with its neighbour; a zero distance or a target outside the list
            // returns false without change, while index itself is not range-checked.
            int newIndex = index + distance;
            if (newIndex == index) return false;
            if (newIndex < 0) return false;
            if (newIndex >= items.Count) return false;
            TaskSet.Item tmp = items[newIndex];
            items[newIndex] = items[index];
            items[index] = tmp;
            return true;
        }
    }
}
