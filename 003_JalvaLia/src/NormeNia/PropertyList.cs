/*
 * Keeps a list of property items looked up by name, each carrying a display name, a category, and
 * a current and default Variant. Lookup is a linear scan for an exact, case-sensitive name match,
 * and the first match wins. getItem appends a new item when none matches, while findItem returns
 * null. addProperty copies fields into the matching item, so adding through it keeps names unique.
 * assign and clone rebuild the list from item clones, so no PropertyListItem object is shared with
 * the source.
 */
using System;
using System.Collections.Generic;

namespace NormeNia
{
    /// <summary>
    /// 属性列表
    /// </summary>
    public class PropertyList
    {
        /// <summary>
        /// Public, so callers can add items directly and bypass the uniqueness that addProperty
        /// keeps.
        /// </summary>
        public List<PropertyListItem> items = new System.Collections.Generic.List<PropertyListItem>();

        /// <summary> 通过名称取得项（如果项不存在则创建一个） </summary>
        public PropertyListItem getItem(string name)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].name.Equals(name))
                {
                    return items[i];
                }
            }
            // The new item has only its name set; the other fields keep their defaults ("" and new
            // Variant objects).
            PropertyListItem item = new PropertyListItem();
            item.name = name;
            // Because the new item is appended, later getItem or findItem calls with the same name
            // return this same object.
            items.Add(item);
            return item;
        }

        /// <summary> 通过名称取得项（如果项不存在则返回null） </summary>
        public PropertyListItem findItem(string name)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].name.Equals(name))
                {
                    return items[i];
                }
            }
            return null;
        }

        /// <summary> 添加属性项（项已存在则更新项）。 </summary>
        public void addProperty(PropertyListItem item)
        {
            // 先获得原来的项
            PropertyListItem tempItem = this.getItem(item.name);

            // 赋值项
            tempItem.assign(item);
        }

        /// <summary> 复制当前对象生成一个新的对象。 </summary>
        public PropertyList clone()
        {
            PropertyList ret = new PropertyList();
            ret.assign(this);
            return ret;
        }

        /// <summary> 赋值。 </summary>
        public void assign(PropertyList value)
        {
            // The list is cleared before copying, so any items not in the source are dropped.
            // Source items sharing a name collapse into one item, whose fields come from the last
            // of them.
            this.items.Clear();
            for (int i = 0; i < value.items.Count; i++)
            {
                this.addProperty(value.items[i].clone());
            }
        }

        /// <summary> 删除指定分类的项。 </summary>
        public void deleteCategory(string category)
        {
            int i = 0;
            // i advances only when nothing is removed, so adjacent matches are not skipped. For
            // categories [A, A, B] with category A, i stays at 0 for two removals, then moves past
            // B.
            while (i < items.Count)
            {
                if (items[i].category.Equals(category))
                {
                    items.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// 属性列表项
    /// </summary>
    public class PropertyListItem
    {
        public string name = "";

        public string displayName = "";

        public string category = "";

        public Variant value = new Variant();

        public Variant defaultValue = new Variant();

        /// <summary>
        /// 赋值
        /// </summary>
        public void assign(PropertyListItem value)
        {
            // The Variant fields are filled in place through their own assign rather than
            // replaced, so this item keeps its own Variant objects.
            this.name = value.name;
            this.displayName = value.displayName;
            this.category = value.category;
            this.value.assign(value.value);
            this.defaultValue.assign(value.defaultValue);
        }

        /// <summary>
        /// 复制（复制当前对象的值到新对象中）
        /// </summary>
        public PropertyListItem clone()
        {
            PropertyListItem ret = new PropertyListItem();
            ret.assign(this);
            return ret;
        }
    }
}
