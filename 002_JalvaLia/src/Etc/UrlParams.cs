/*
 * Holds an ordered list of name/value string pairs and converts it to and from one string through
 * StringData2, reading or appending the name and then the value for each pair. Lookups ignore
 * case. append and modifyName return an empty string on success and a message string on failure,
 * so callers test the returned length.
 */
using System;
using System.Collections.Generic;

namespace Etc
{
    //数据VS网页通讯区
    public class UrlParams
    {
        public class Item
        {
            public string name = "";
            public string value = "";
        }
        public List<Item> items = new List<Item>();
        /// <summary>
        /// Replaces all current items. Each loop pass reads two strings, a name and then a value,
        /// until the buffer reports end.
        /// </summary>
        public void decode(string buff)
        {
            items.Clear();
            JalvaLia.StringData2 buffData = new JalvaLia.StringData2();
            buffData.buff = buff;
            while (buffData.eof() == false)
            {
                Item item = new Item();
                items.Add(item);
                item.name = buffData.readString();
                item.value = buffData.readString();

            }
        }
        public string encode()
        {
            JalvaLia.StringData2 buffData = new JalvaLia.StringData2();
            for (int i = 0; i < items.Count; i++)
            {
                buffData.appendString(items[i].name);
                buffData.appendString(items[i].value);

            }
            return buffData.buff;
        }
        public Item getByName(string name)
        {
            // Both sides are upper-cased, so "Size" finds an item named "SIZE". The first match in
            // list order wins, and null means no match.
            name = name.ToUpper();
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].name.ToUpper().Equals(name))
                {
                    return items[i];
                }
            }
            return null;
        }
        public string append(string name)
        {
            Item o = getByName(name);
            if (o != null)
            {
                return "名称:" + name + "已经存在，无法创建同名变量";
            }
            else
            {
                o = new Item();
                o.name = name;
                o.value = "";
                items.Add(o);
                return "";
            }
        }
        public string modifyName(string oldName, string newName)
        {
            Item o;
            // The new name is checked before the old one, so renaming "a" to "A" fails with the
            // already-exists message because the case-insensitive lookup finds "a" itself.
            if (getByName(newName) != null)
            {
                return "新名字(" + newName + ")已经存在，无法修改";
            }
            else
            {
                o = getByName(oldName);
                if (o == null)
                {
                    return "旧名字(" + oldName + ")不存在，无法修改";
                }
                else
                {
                    o.name = newName;
                    return "";
                }
            }
        }
    }
}
