/*
 * Holds named connection strings in a list. Lookup compares names exactly and case-sensitively,
 * and returns the first match or null when none exists.
 */
using System;
using System.Collections.Generic;

namespace ScriptEngine {
    /// <summary>
    /// 数据库连接列表
    /// </summary>
    public class DBConnection {
        public class Item {
            public string name = "";
            public string connectionString = "";
        }
        public List<Item> items = new List<Item>();
        public Item getItemByName(string name) {
            for (int i = 0; i < items.Count; i++) {
                if (items[i].name.Equals(name)) return items[i];
            }
            return null;
        }
    }
}
