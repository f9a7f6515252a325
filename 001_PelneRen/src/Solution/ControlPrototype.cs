/*
 * Holds a fixed list of eleven control prototypes that the constructor builds by name. It looks
 * one up by exact name.
 */
using System.Collections.Generic;
using JalvaLia;

namespace Solution {
    public class ControlPrototype {
        public List<ControlPrototypeItem> items = new List<ControlPrototypeItem>();
        /// <summary>
        /// The list order is the order of the calls below, starting with Panel and ending with
        /// Button. Each item carries only its name.
        /// </summary>
        public ControlPrototype() {
            ControlPrototypeItem item = new ControlPrototypeItem();
            item.name = "Panel";
            items.Add(item);
            item = new ControlPrototypeItem();
            item.name = "Link";
            items.Add(item);
            item = new ControlPrototypeItem();
            item.name = "Edit";
            items.Add(item);
            item = new ControlPrototypeItem();
            item.name = "TableTitle";
            items.Add(item);
            item = new ControlPrototypeItem();
            item.name = "TableBody";
            items.Add(item);
            item = new ControlPrototypeItem();
            item.name = "RichEdit";
            items.Add(item);
            item = new ControlPrototypeItem();
            item.name = "LayoutX";
            items.Add(item);
            item = new ControlPrototypeItem();
            item.name = "LayoutY";
            items.Add(item);
            item = new ControlPrototypeItem();
            item.name = "FileUpload";
            items.Add(item);
            item = new ControlPrototypeItem();
            item.name = "CheckBox";
            items.Add(item);
            item = new ControlPrototypeItem();
            item.name = "Button";
            items.Add(item);
        }
        /// <summary>
        /// Scans from the start and returns the first item whose name matches. The string ==
        /// comparison is ordinal and case-sensitive, so "panel" does not find "Panel". Returns null
        /// when nothing matches.
        /// </summary>
        public ControlPrototypeItem getItemByName(string name) {
            for (int i=0; i<items.Count; i++) {
                if (items[i].name == name) {
                    return items[i];
                }
            }
            return null;
        }
    }
    public class ControlPrototypeItem {
        public string name;
    }
}
