/*
 * Holds one designed page: a tree of controls under a fixed divRoot node, a list of named task-set
 * scripts and a list of guide lines, and converts all three to and from XML with page/controls,
 * page/taskSet and page/gridLines sections. Controls get their editable properties from
 * initControlProperty, which adds a common set and then extra entries chosen by the control's
 * type, so a type must be set before that call. Loading resets the page through init, rebuilds
 * nodes from slash-separated path names with createPath, and overwrites property values; saving
 * writes a property only when its value string differs from its default string. The static helpers
 * look up controls by path or name, pick names, and convert between a control's local left/top and
 * page-level coordinates by walking parent links.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

using NormeNia;
using JalvaLia;
using ScriptEngine;

namespace Solution
{
    /// <summary>
    /// Keeps the page state in public fields that callers read and change directly. The tree cursor
    /// controls.current is shared state: generateControlName and getControlByName walk the tree
    /// with getFirst/getNext and put the cursor back before returning.
    /// </summary>
    public class Page
    {
        /// <summary>
        /// One node's payload in the control tree: a name, a type string that decides which extra
        /// properties initControlProperty adds, a property list, and a tempSn derived from the
        /// name. Tree&lt;Control&gt; wraps it with the parent and children links; Control holds no
        /// links itself.
        /// </summary>
        public class Control
        {
            /// <summary>
            /// Written only through the name setter below, which keeps tempSn in step with it.
            /// </summary>
            private string fName = "";
            public string name
            {
                get { return fName; }
                // Setting a name also recomputes tempSn. A name whose first four characters are
                // "temp" and whose remainder parses as an Int32 gets that number, so "temp12"
                // gives 12. "tempA" makes Convert.ToInt32 throw and gives -1, and "button1" gives
                // -1. generateControlName relies on this to see which temp numbers are taken.
                set
                {
                    fName = value;
                    //动态识别temp的临时控件
                    if (DelphiString.copy(fName, 1, 4).Equals("temp"))
                    {
                        try
                        {
                            tempSn = Convert.ToInt32(DelphiString.copy(fName, 5, 10000));
                        }
                        catch
                        {
                            // Any conversion failure lands here, including a remainder too large
                            // for Int32, and marks the control as not temporary.
                            tempSn = -1;
                        }
                    }
                    else tempSn = -1;
                }
            }
            /// <summary>
            /// Copies another control into this one. The name goes through the setter, so tempSn is
            /// first recomputed and then overwritten with the source's tempSn. The property list is
            /// filled through PropertyList.assign. The displayTreeNode reference is assigned as is,
            /// so both controls point at the same object.
            /// </summary>
            public void assign(Control value)
            {
                name = value.name;
                type = value.type;
                tempSn = value.tempSn;
                property.assign(value.property);
                displayTreeNode = value.displayTreeNode;
            }
            /// <summary>
            /// Builds a fresh Control and fills it through assign. A clone carries the same name,
            /// type, tempSn and displayTreeNode reference, plus whatever PropertyList.assign
            /// copies.
            /// </summary>
            public Control clone()
            {
                Control result = new Control();
                result.assign(this);
                return result;
            }
            public string type = "";	//控件类型
            public int tempSn = -1;		//临时计数。DivRoot控件每次循环+1，用于临时控件内部计数，<0表示无效
            /// <summary>
            /// Named property items, looked up with getItem(name). initControlProperty fills the
            /// list, and loadFromString and saveToString read and write the value strings.
            /// </summary>
            public PropertyList property = new PropertyList();
            /// <summary>
            /// Opaque reference to whatever UI node shows this control; within this class only
            /// assign touches it.
            /// </summary>
            public object displayTreeNode = null;
        };

        public const int touchSize = 3;		//IPhone手机的屏幕dpi是151，一般人能清晰的分辨出1/50英寸，因此手指触摸点约等于151/50=3

        public Tree<Solution.Item> projectItem = null;
        /// <summary>
        /// The whole control tree. The tree object itself acts as the parentless root, and init
        /// adds divRoot as its child. Several methods skip nodes whose parent is null so that this
        /// root is left out of name searches.
        /// </summary>
        public Tree<Control> controls = new Tree<Control>();
        /// <summary>
        /// Reassigned by each init call, which runs on construction and at the start of every
        /// loadFromString. Read this field again after a load instead of keeping an older node.
        /// </summary>
        public Tree<Control> divRoot = null;
        /// <summary>
        /// Named script groups, each with script1, script2 and script3 strings. They are saved
        /// under page/taskSet and replaced as a whole on load.
        /// </summary>
        public TaskSet taskSet = new TaskSet();
        public string createControlType = "";
        /// <summary>
        /// filename and fileLastWriteTime remember the last file read by loadFromFile. A later load
        /// of the same path with an unchanged last-write time returns at once without re-reading.
        /// fileLastWriteTime starts at construction time, and saveToFile updates neither field.
        /// </summary>
        public string filename = "";
        public DateTime fileLastWriteTime = DateTime.Now;
        /// <summary>
        /// Guide lines, each with a numeric type code and a value. saveToString writes type 10 as
        /// "h" and type 20 as "v".
        /// </summary>
        public GridLine gridLine = new GridLine();

        /// <summary>
        /// Scratch flags reused by generateControlName when it picks a temp number. Index n is true
        /// when another control already uses tempSn n. The list only grows, and it is cleared
        /// before each use.
        /// </summary>
        private List<bool> generateControlNameBuff = new List<bool>();

        /// <summary>
        /// A new page starts with a tree that holds only the default divRoot.
        /// </summary>
        public Page() { init(); }

        /// <summary>
        /// Resets the tree so that it holds a single DivRoot child named divRoot. The type is set
        /// before initControlProperty so that the DivRoot-only entries (page events, title, head
        /// text, search text, swipe events) are added as well. The explicit values below then
        /// replace the common defaults; for example, left goes from 100 to 0 and width to 1000.
        /// </summary>
        private void init()
        {
            controls.clear();
            divRoot = controls.add(new Control());
            divRoot.value.type = "DivRoot";
            divRoot.value.name = "divRoot";
            initControlProperty(divRoot.value);

            // These values differ from the defaults stored in each item, so saveToString writes
            // them out for divRoot while they stay different. The init call at the start of
            // loadFromString sets them again before the file's values are read.
            divRoot.value.property.getItem("left").value.asInt32 = 0;
            divRoot.value.property.getItem("top").value.asInt32 = 0;
            divRoot.value.property.getItem("width").value.asInt32 = 1000;
            divRoot.value.property.getItem("height").value.asInt32 = 800;
            divRoot.value.property.getItem("dockX").value.asString = "center";
            divRoot.value.property.getItem("backgroundColor").value.asString = "ffffff";
            divRoot.value.property.getItem("bgColorEnabled").value.asString = "true";
        }

        /// <summary>
        /// Loads a page file and returns an empty string on success, or a message naming the file
        /// on failure. The early exit compares paths case-insensitively through ToUpper and needs
        /// an exact match of the stored last-write time, so touching the file or loading it under
        /// another path forces a full reload. The file is parsed here to catch load errors, and its
        /// InnerXml is then passed to loadFromString, which parses it again. The cache fields are
        /// set only after loadFromString returns.
        /// </summary>
        public virtual string loadFromFile(string filename)
        {
            FileInfo fi;
            // The FileInfo constructor throws for null, empty or malformed paths but not for a
            // missing file. A missing file is caught by the Load failure below.
            try
            {
                fi = new FileInfo(filename);
            }
            catch
            {
                return "页面文件不存在：" + filename;
            }
            if (this.filename.ToUpper().Equals(filename.ToUpper()) == true &&
                this.fileLastWriteTime.Equals(fi.LastWriteTime) == true)				//文件未被更改
                return "";

            XmlDocument xml = new XmlDocument();
            // With no resolver, the document does not fetch external resources such as DTDs or
            // entities referenced in the file.
            xml.XmlResolver = null;
            try
            {
                xml.Load(filename);
            }
            catch (System.Exception)
            {
                return "页面文件不存在:" + filename;
            }

            loadFromString(xml.InnerXml);
            fileLastWriteTime = fi.LastWriteTime;
            this.filename = filename;

            return "";
        }

        /// <summary>
        /// Replaces the whole page from an XML string. Nothing from the earlier controls, task set
        /// or guide lines survives, because init, taskSet.items.Clear and gridLine.items.Clear each
        /// run before their section is read. Each control element's child elements are treated as
        /// property names, and their text becomes the property value.
        /// </summary>
        public void loadFromString(string buff)
        {
            init();

            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            // Parsing happens in the InnerXml setter. Malformed text throws here, after init has
            // already reset the controls.
            xml.InnerXml = buff;

            XmlNode fn;
            Tree<Control> f = null;
            string name;

            // The XPath is absolute, so only control elements directly under /page/controls are
            // read. The count attribute written by saveToString is not consulted.
            XmlNodeList cs = xml.SelectNodes("/page/controls/control");
            string controlPath;
            for (int i = 0; i < cs.Count; i++)
            {
                fn = cs[i];
                fn = fn.Attributes.GetNamedItem("pathname");
                // A missing pathname or type attribute skips the whole element, including its
                // properties.
                if (fn == null) continue;
                controlPath = fn.Value;
                fn = cs[i];
                fn = fn.Attributes.GetNamedItem("type");
                if (fn == null) continue;

                // createPath reuses any node already on the path and creates the missing ones. A
                // child listed before its parent first gets a bare parent node, which is filled in
                // when the parent's own element arrives. A repeated pathname reaches the same node
                // instead of adding a second one.
                f = createPath(controls, controlPath);
                f.value.type = fn.Value;
                // The check looks only at the last path segment, so any node named divRoot, at any
                // depth, is given the DivRoot type whatever the file says.
                if (f.value.name.Equals("divRoot"))
                {
                    f.value.type = "DivRoot";
                }
                initControlProperty(f.value);	//如果文字里面没有出现的属性种类，这个地方会自动补进去

                for (int j = 0; j < cs[i].ChildNodes.Count; j++)
                {
                    fn = cs[i].ChildNodes[j];
                    // XML comments inside a control element are skipped; every other child is
                    // looked up as a property by its node name.
                    if (fn.NodeType == XmlNodeType.Comment) continue;
                    name = fn.Name;
                    // The property's default value string is passed as the second argument to
                    // readString, and the result is stored as the property's value string.
                    string sdata = ConfigFileXml.readString(fn, f.value.property.getItem(name).defaultValue.asString);
                    f.value.property.getItem(name).value.asString = sdata;
                }
            }

            // Task set items are rebuilt in file order. An item with no name attribute is skipped
            // together with its scripts.
            taskSet.items.Clear();
            cs = xml.SelectNodes("/page/taskSet/taskSetItem");
            for (int i = 0; i < cs.Count; i++)
            {
                fn = cs[i];
                fn = fn.Attributes.GetNamedItem("name");
                if (fn == null) continue;
                TaskSet.Item item = new TaskSet.Item();
                item.name = fn.Value;
                taskSet.items.Add(item);

                for (int j = 0; j < cs[i].ChildNodes.Count; j++)
                {
                    fn = cs[i].ChildNodes[j];
                    if (fn.NodeType == XmlNodeType.Comment) continue;
                    // Only script1, script2 and script3 children are read and other element names
                    // are ignored. A script that is absent stays at whatever a new TaskSet.Item
                    // starts with.
                    if (fn.Name.Equals("script1"))
                    {
                        item.script1 = ConfigFileXml.readString(fn, "");
                    }
                    else if (fn.Name.Equals("script2"))
                    {
                        item.script2 = ConfigFileXml.readString(fn, "");
                    }
                    else if (fn.Name.Equals("script3"))
                    {
                        item.script3 = ConfigFileXml.readString(fn, "");
                    }
                }
            }

            // A guide line is dropped when its type is neither "v" nor "h" or when it has no value
            // attribute. The value attribute is read through readInt32 with 10 as its second
            // argument.
            gridLine.items.Clear();
            cs = xml.SelectNodes("/page/gridLines/gridLine");
            for (int i = 0; i < cs.Count; i++)
            {
                fn = cs[i].Attributes.GetNamedItem("type");
                if (fn == null) continue;
                if (fn.Value.Equals("v"))
                {
                    fn = cs[i].Attributes.GetNamedItem("value");
                    if (fn == null) continue;
                    gridLine.addV(ConfigFileXml.readInt32(fn, 10));
                }
                else if (fn.Value.Equals("h"))
                {
                    fn = cs[i].Attributes.GetNamedItem("value");
                    if (fn == null) continue;
                    gridLine.addH(ConfigFileXml.readInt32(fn, 10));
                }
            }

        }

        /// <summary>
        /// Writes the page by reparsing the string from saveToString and saving it to the path. It
        /// returns an empty string and catches nothing, so I/O errors reach the caller. filename
        /// and fileLastWriteTime stay unchanged, so a later loadFromFile of this path compares
        /// against the time recorded at the last load.
        /// </summary>
        public string saveToFile(string filename)
        {
            XmlDocument xml = new XmlDocument();
            xml.InnerXml = saveToString();
            // The old file is removed before XmlDocument.Save writes the new one, so if Save then
            // fails, the previous content is already gone.
            if (File.Exists(filename)) File.Delete(filename);
            xml.Save(filename);

            return "";
        }

        /// <summary>
        /// Builds the XML text in three sections in a fixed order: controls, taskSet, gridLines.
        /// Each section carries a count attribute that loadFromString does not read. Controls are
        /// written in the order the tree's getFirst/getNext traversal yields them. Each pathname is
        /// getPath plus the control's own name.
        /// </summary>
        public string saveToString()
        {
            XmlDocument xml = new XmlDocument();
            XmlNode fn = xml.AppendChild(xml.CreateElement("page"));

            //页面控件
            XmlNode cs = fn.AppendChild(xml.CreateElement("controls"));
            ConfigFileXml.appendAttr(xml, cs, "count", (controls.getCount() - 1).ToString());        //-1表示去掉DivRoot控件

            XmlNode fn0, fn1;
            Tree<Control> c;
            
            // The node returned by getFirst is not written; only nodes reached by getNext are. The
            // traversal moves controls.current.
            c = controls.getFirst();
            while ((c = controls.getNext()) != null)
            {
                fn0 = cs.AppendChild(xml.CreateElement("control"));
                ConfigFileXml.appendAttr(xml, fn0, "type", c.value.type);
                // Example: button1 directly under divRoot gets "/divRoot/" from getPath and is
                // saved as "/divRoot/button1", and divRoot itself is saved as "/divRoot". On load,
                // createPath walks the same names.
                ConfigFileXml.appendAttr(xml, fn0, "pathname", getPath(c) + c.value.name);
                for (int i = 0; i < c.value.property.items.Count; i++)
                {
                    // Properties whose value string equals their default string are left out. On
                    // load, such a property keeps the value initControlProperty gives it. For a
                    // control other than divRoot that is the same default, because every block
                    // sets value and defaultValue alike.
                    if (c.value.property.items[i].value.asString.Equals(c.value.property.items[i].defaultValue.asString)) continue;
                    fn1 = fn0.AppendChild(xml.CreateElement(c.value.property.items[i].name));
                    // getDDataTextAuto turns the value string into the element's inner XML. The
                    // same call is used for the scripts below, and readString reads the text back
                    // on load.
                    fn1.InnerXml = ConfigFileXml.getDDataTextAuto(c.value.property.items[i].value.asString);
                }
            }

            //场景动画面
            cs = fn.AppendChild(xml.CreateElement("taskSet"));
            ConfigFileXml.appendAttr(xml, cs, "count", taskSet.items.Count.ToString());
            for (int i = 0; i < taskSet.items.Count; i++)
            {
                fn0 = cs.AppendChild(xml.CreateElement("taskSetItem"));
                ConfigFileXml.appendAttr(xml, fn0, "name", taskSet.items[i].name);

                // All three script elements are written even when empty, unlike control
                // properties.
                fn1 = fn0.AppendChild(xml.CreateElement("script1"));
                fn1.InnerXml = ConfigFileXml.getDDataTextAuto(taskSet.items[i].script1);
                fn1 = fn0.AppendChild(xml.CreateElement("script2"));
                fn1.InnerXml = ConfigFileXml.getDDataTextAuto(taskSet.items[i].script2);
                fn1 = fn0.AppendChild(xml.CreateElement("script3"));
                fn1.InnerXml = ConfigFileXml.getDDataTextAuto(taskSet.items[i].script3);
            }

            //辅助线
            cs = fn.AppendChild(xml.CreateElement("gridLines"));
            ConfigFileXml.appendAttr(xml, cs, "count", gridLine.items.Count.ToString());
            for (int i = 0; i < gridLine.items.Count; i++)
            {
                fn0 = cs.AppendChild(xml.CreateElement("gridLine"));
                // Type 10 is saved as "h" and type 20 as "v", the same codes that addH and addV
                // give on load. Any other type gives a gridLine element with no attributes, which
                // loading skips.
                if (gridLine.items[i].type == 10)
                {
                    ConfigFileXml.appendAttr(xml, fn0, "type", "h");
                    ConfigFileXml.appendAttr(xml, fn0, "value", gridLine.items[i].value.ToString());
                }
                else if (gridLine.items[i].type == 20)
                {
                    ConfigFileXml.appendAttr(xml, fn0, "type", "v");
                    ConfigFileXml.appendAttr(xml, fn0, "value", gridLine.items[i].value.ToString());
                }
            }

            return xml.InnerXml;
        }

        /// <summary>
        /// Adds the editable properties for a control. It first adds a common set grouped by
        /// category (size and position, background, text, general, events, two animation groups).
        /// It then adds a block chosen by control.type for DivRoot, Link, Edit, TableTitle,
        /// TableTitleItem, TableBody, TableBodyItem, LayoutX, LayoutY, LayoutXItem, LayoutYItem,
        /// FileUpload, CheckBox or Button. Type names are compared exactly, so the type must be set
        /// before the call, and any other type gets only the common set. The method is static and
        /// uses no page state.
        /// </summary>
        public static void initControlProperty(Control control)
        {
            // A single PropertyListItem is created and refilled before every addProperty call.
            // Each block reassigns name, displayName, category, value, defaultValue and
            // defaultType. A field a block does not set, such as enumData on a non-enum entry,
            // keeps what the previous block left on m, so a new entry should set every field it
            // depends on.
            PropertyListItem m;

            m = new PropertyListItem();
            m.name = "left";
            m.displayName = "横坐标";
            m.category = "尺寸和位置";
            m.value.asInt32 = 100;
            m.defaultValue.asInt32 = 100;
            // defaultType is a type tag on the value. The tags used in this method are int, float,
            // double, enum, enumFree, color, memo, string, imageFile, skin, jsMix and urlParams.
            m.value.defaultType = "int";
            control.property.addProperty(m);

            m.name = "top";
            m.displayName = "纵坐标";
            m.category = "尺寸和位置";
            m.value.asInt32 = 100;
            m.defaultValue.asInt32 = 100;
            m.value.defaultType = "int";
            control.property.addProperty(m);

            m.name = "width";
            m.displayName = "宽度";
            m.category = "尺寸和位置";
            m.value.asInt32 = 100;
            m.defaultValue.asInt32 = 100;
            m.value.defaultType = "int";
            control.property.addProperty(m);

            m.name = "height";
            m.displayName = "高度";
            m.category = "尺寸和位置";
            m.value.asInt32 = 100;
            m.defaultValue.asInt32 = 100;
            m.value.defaultType = "int";
            control.property.addProperty(m);

            // The ratio entries hold doubles that start at 0.0. Their display names describe them
            // as proportions of the parent's width or height, and describe sizeRatio as height
            // over width.
            m.name = "leftRatio";
            m.displayName = "横坐标相对父控件宽度的比例";
            m.category = "尺寸和位置";
            m.value.asDouble = 0.0;
            m.defaultValue.asDouble = 0.0;
            m.value.defaultType = "float";
            control.property.addProperty(m);

            m.name = "topRatio";
            m.displayName = "纵坐标相对父控件高度的比例";
            m.category = "尺寸和位置";
            m.value.asDouble = 0.0;
            m.defaultValue.asDouble = 0.0;
            m.value.defaultType = "float";
            control.property.addProperty(m);

            m.name = "widthRatio";
            m.displayName = "宽度相对父控件宽度的比例";
            m.category = "尺寸和位置";
            m.value.asDouble = 0.0;
            m.defaultValue.asDouble = 0.0;
            m.value.defaultType = "float";
            control.property.addProperty(m);

            m.name = "heightRatio";
            m.displayName = "高度相对父控件高度的比例";
            m.category = "尺寸和位置";
            m.value.asDouble = 0.0;
            m.defaultValue.asDouble = 0.0;
            m.value.defaultType = "float";
            control.property.addProperty(m);

            m.name = "sizeRatio";
            m.displayName = "高度与宽度的比值";
            m.category = "尺寸和位置";
            m.value.asDouble = 0.0;
            m.defaultValue.asDouble = 0.0;
            m.value.defaultType = "float";
            control.property.addProperty(m);

            // enumData lists the allowed strings. dockX and dockY share disabled, ratio, center
            // and fill, with left/right for X and top/bottom for Y. The stored value is the string
            // itself, such as the "center" that init gives divRoot.
            m.name = "dockX";
            m.displayName = "水平方向停靠模式";
            m.category = "尺寸和位置";
            m.value.asString = "disabled";
            m.defaultValue.asString = "disabled";
            m.value.defaultType = "enum";
            m.value.enumData = "disabled,ratio,left,right,center,fill".Split(',');
            control.property.addProperty(m);

            m.name = "dockY";
            m.displayName = "垂直方向停靠模式";
            m.category = "尺寸和位置";
            m.value.asString = "disabled";
            m.defaultValue.asString = "disabled";
            m.value.defaultType = "enum";
            m.value.enumData = "disabled,ratio,top,bottom,center,fill".Split(',');
            control.property.addProperty(m);

            m.name = "lockRatio";
            m.displayName = "锁定纵横比模式";
            m.category = "尺寸和位置";
            m.value.asString = "false";
            m.defaultValue.asString = "false";
            m.value.defaultType = "enum";
            m.value.enumData = "true,false".Split(',');
            control.property.addProperty(m);

            m.name = "outerLeft";
            m.displayName = "外部边距（左）";
            m.category = "尺寸和位置";
            m.value.asInt32 = 0;
            m.defaultValue.asInt32 = 0;
            m.value.defaultType = "int";
            control.property.addProperty(m);

            m.name = "outerRight";
            m.displayName = "外部边距（右）";
            m.category = "尺寸和位置";
            m.value.asInt32 = 0;
            m.defaultValue.asInt32 = 0;
            m.value.defaultType = "int";
            control.property.addProperty(m);

            m.name = "outerTop";
            m.displayName = "外部边距（上）";
            m.category = "尺寸和位置";
            m.value.asInt32 = 0;
            m.defaultValue.asInt32 = 0;
            m.value.defaultType = "int";
            control.property.addProperty(m);

            m.name = "outerBottom";
            m.displayName = "外部边距（下）";
            m.category = "尺寸和位置";
            m.value.asInt32 = 0;
            m.defaultValue.asInt32 = 0;
            m.value.defaultType = "int";
            control.property.addProperty(m);

            // Free text holding a reference control's name. Its display name says the bindLeft,
            // bindRight, bindTop and bindBottom entries that follow use that control's position
            // and size, mostly between sibling controls.
            m.name = "bindControl";
            m.displayName = "粘滞参考控件。bindLeft,bindRight,bindTop,bindBottom属性参考此控件的位置和大小粘滞本控件。粘滞属性(bind)一般用在同级控件相互保持位置的场景下。";
            m.category = "尺寸和位置";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "memo";
            control.property.addProperty(m);

            m.name = "bindLeft";
            m.displayName = "左边界粘滞位置";
            m.category = "尺寸和位置";
            m.value.asString = "disabled";
            m.defaultValue.asString = "disabled";
            m.value.defaultType = "enum";
            m.value.enumData = "disabled,left,center,right".Split(',');
            control.property.addProperty(m);

            m.name = "bindRight";
            m.displayName = "右边界粘滞位置";
            m.category = "尺寸和位置";
            m.value.asString = "disabled";
            m.defaultValue.asString = "disabled";
            m.value.defaultType = "enum";
            m.value.enumData = "disabled,left,center,right".Split(',');
            control.property.addProperty(m);

            m.name = "bindTop";
            m.displayName = "上边界粘滞位置";
            m.category = "尺寸和位置";
            m.value.asString = "disabled";
            m.defaultValue.asString = "disabled";
            m.value.defaultType = "enum";
            m.value.enumData = "disabled,top,center,bottom".Split(',');
            control.property.addProperty(m);

            m.name = "bindBottom";
            m.displayName = "下边界粘滞位置";
            m.category = "尺寸和位置";
            m.value.asString = "disabled";
            m.defaultValue.asString = "disabled";
            m.value.defaultType = "enum";
            m.value.enumData = "disabled,top,center,bottom".Split(',');
            control.property.addProperty(m);

            m.name = "scrollPosX";
            m.displayName = "滚动X位置";
            m.category = "尺寸和位置";
            m.value.asInt32 = 0;
            m.defaultValue.asInt32 = 0;
            m.value.defaultType = "int";
            control.property.addProperty(m);

            m.name = "minWidth";
            m.displayName = "最小宽度，不能工作在ratio模式，0表示无效";
            m.category = "尺寸和位置";
            m.value.asInt32 = 0;
            m.defaultValue.asInt32 = 0;
            m.value.defaultType = "int";
            control.property.addProperty(m);

            m.name = "minHeight";
            m.displayName = "最小高度，不能工作在ratio模式，0表示无效";
            m.category = "尺寸和位置";
            m.value.asInt32 = 0;
            m.defaultValue.asInt32 = 0;
            m.value.defaultType = "int";
            control.property.addProperty(m);

            m.name = "scrollPosY";
            m.displayName = "滚动Y位置";
            m.category = "尺寸和位置";
            m.value.asInt32 = 0;
            m.defaultValue.asInt32 = 0;
            m.value.defaultType = "int";
            control.property.addProperty(m);

            // Colors are stored as six-digit hex strings without '#', for example 808080 here and
            // ffffff for divRoot.
            m.name = "backgroundColor";
            m.displayName = "背景颜色";
            m.category = "背景";
            m.value.asString = "808080";
            m.defaultValue.asString = "808080";
            m.value.defaultType = "color";
            control.property.addProperty(m);

            m.name = "bgColorEnabled";
            m.displayName = "是否具有背景颜色";
            m.category = "背景";
            m.value.asString = "false";
            m.defaultValue.asString = "false";
            m.value.defaultType = "enum";
            m.value.enumData = "true,false".Split(',');
            control.property.addProperty(m);

            m.name = "backgroundImg";
            m.displayName = "背景图片名字";
            m.category = "背景";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "imageFile";
            control.property.addProperty(m);

            m.name = "backgroundImgMode";
            m.displayName = "背景图片模式";
            m.category = "背景";
            m.value.asString = "trim";
            m.defaultValue.asString = "trim";
            m.value.defaultType = "enum";
            m.value.enumData = "trim,fill,stretch,center,normal".Split(',');
            control.property.addProperty(m);

            m.name = "imgTitle";
            m.displayName = "背景图片的title属性，当用户鼠标悬停在图片上会以hint的形式显示";
            m.category = "背景";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "jsMix";
            control.property.addProperty(m);

            m.name = "imgAlt";
            m.displayName = "背景图片的Alt属性，一般用于提示和被搜索引擎收录";
            m.category = "背景";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "jsMix";
            control.property.addProperty(m);

            m.name = "backgroundSkin";
            m.displayName = "背景皮肤纹理ID";
            m.category = "背景";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "skin";
            control.property.addProperty(m);

            // alpha is the only entry tagged "double"; its display name gives 0 as opaque and 1 as
            // fully transparent.
            m.name = "alpha";
            m.displayName = "背景颜色半透明指数(浮点数)：0不透明,1全透明";
            m.category = "背景";
            m.value.asDouble = 0;
            m.defaultValue.asDouble = 0;
            m.value.defaultType = "double";
            control.property.addProperty(m);

            m.name = "text";
            m.displayName = "文字";
            m.category = "文字";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "memo";
            control.property.addProperty(m);

            m.name = "fontFamily";
            m.displayName = "文字字体";
            m.category = "文字";
            m.value.asString = "宋体";
            m.defaultValue.asString = "宋体";
            m.value.defaultType = "enumFree";
            m.value.enumData = "宋体,楷体,黑体,微软雅黑,Arial,Tahoma".Split(',');
            control.property.addProperty(m);

            m.name = "fontSize";
            m.displayName = "文字大小，单位pt";
            m.category = "文字";
            m.value.asInt32 = 9;
            m.defaultValue.asInt32 = 9;
            m.value.defaultType = "int";
            control.property.addProperty(m);

            m.name = "fontSizeAuto";
            m.displayName = "自适应屏幕大小的文字，单位为浏览器窗口长宽最短值可以容纳的文字数量,0为无效";
            m.category = "文字";
            m.value.asInt32 = 0;
            m.defaultValue.asInt32 = 0;
            m.value.defaultType = "int";
            control.property.addProperty(m);

            m.name = "fontColor";
            m.displayName = "文字颜色";
            m.category = "文字";
            m.value.asString = "000000";
            m.defaultValue.asString = "000000";
            m.value.defaultType = "color";
            control.property.addProperty(m);

            m.name = "fontBold";
            m.displayName = "文字粗体";
            m.category = "文字";
            m.value.asString = "false";
            m.defaultValue.asString = "false";
            m.value.defaultType = "enum";
            m.value.enumData = "true,false".Split(',');
            control.property.addProperty(m);

            m.name = "fontItalic";
            m.displayName = "文字斜体";
            m.category = "文字";
            m.value.asString = "false";
            m.defaultValue.asString = "false";
            m.value.defaultType = "enum";
            m.value.enumData = "true,false".Split(',');
            control.property.addProperty(m);

            m.name = "fontUnderline";
            m.displayName = "文字下划线";
            m.category = "文字";
            m.value.asString = "false";
            m.defaultValue.asString = "false";
            m.value.defaultType = "enum";
            m.value.enumData = "true,false".Split(',');
            control.property.addProperty(m);

            m.name = "hAlign";
            m.displayName = "文字水平位置";
            m.category = "文字";
            m.value.asString = "center";
            m.defaultValue.asString = "center";
            m.value.defaultType = "enum";
            m.value.enumData = "left,center,right".Split(',');
            control.property.addProperty(m);

            m.name = "vAlign";
            m.displayName = "文字垂直位置";
            m.category = "文字";
            m.value.asString = "center";
            m.defaultValue.asString = "center";
            m.value.defaultType = "enum";
            m.value.enumData = "top,center,bottom".Split(',');
            control.property.addProperty(m);

            m.name = "note";
            m.displayName = "备注说明";
            m.category = "通用";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "memo";
            control.property.addProperty(m);

            m.name = "layerName";
            m.displayName = "层级名字";
            m.category = "通用";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "string";
            control.property.addProperty(m);

            m.name = "layerVisible";
            m.displayName = "layer是否可见，仅在设计阶段使用";
            m.category = "通用";
            m.value.asString = "true";
            m.defaultValue.asString = "true";
            m.value.defaultType = "enum";
            m.value.enumData = "true,false".Split(',');
            control.property.addProperty(m);

            m.name = "cursor";
            m.displayName = "光标形状";
            m.category = "通用";
            m.value.asString = "auto";
            m.defaultValue.asString = "auto";
            m.value.defaultType = "enum";
            m.value.enumData = "auto,default,crosshair,pointer,move,e-resize,ne-resize,nw-resize,n-resize,se-resize,sw-resize,s-resize,w-resize,text,wait,help".Split(',');
            control.property.addProperty(m);
			
			m.name = "autoScroll";
			m.displayName = "如果子控件溢出显示范围，则可以让用户滚动查看";
			m.category = "通用";
			m.value.asString = "false";
			m.defaultValue.asString = "false";
			m.value.defaultType = "enum";
			m.value.enumData = "true,false".Split(',');
			control.property.addProperty(m);

            // Event entries hold script text tagged jsMix. The display names list the arguments
            // each handler receives, such as sender, event and x, y for the mouse events.
            m.name = "onClick";
            m.displayName = "点击事件";
            m.category = "事件";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "jsMix";
            control.property.addProperty(m);

            m.name = "onMouseEnter";
            m.displayName = "鼠标进入";
            m.category = "事件";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "jsMix";
            control.property.addProperty(m);

            m.name = "onMouseLeave";
            m.displayName = "鼠标移出";
            m.category = "事件";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "jsMix";
            control.property.addProperty(m);

            m.name = "onImageLoad";
            m.displayName = "图片载入完成,传入参数sender表示控件本身";
            m.category = "事件";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "jsMix";
            control.property.addProperty(m);

            m.name = "onMouseDown";
            m.displayName = "鼠标压下或者触摸屏按下事件，传入参数：sender:触发事件的控件; event:原始事件; x,y:相对于整个浏览器的压下坐标";
            m.category = "事件";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "jsMix";
            control.property.addProperty(m);

            m.name = "onMouseUp";
            m.displayName = "鼠标弹起或者触摸屏手指离开事件，传入参数：sender:触发事件的控件; event:原始事件; x,y:相对于整个浏览器的弹起坐标";
            m.category = "事件";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "jsMix";
            control.property.addProperty(m);

            m.name = "onMouseMove";
            m.displayName = "鼠标移动或者触摸屏手指滑动事件，传入参数：sender:触发事件的控件; event:原始事件; x,y:相对于整个浏览器的手指或者鼠标坐标";
            m.category = "事件";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "jsMix";
            control.property.addProperty(m);

            #region 动画1
            // Animation entries come in pairs: the ani* names form group 1 and the ani2* names
            // form group 2, with the same choices. Enum values are code:label pairs such as
            // "null:无", and the whole pair string is what gets stored and compared against the
            // default.
            m.name = "aniAlpha";
            m.displayName = "alpha动画";
            m.category = "动画1";
            m.value.asString = "null:无";
            m.defaultValue.asString = "null:无";
            m.value.defaultType = "enum";
            m.value.enumData = "null:无,whiteAlpha:白色淡出,appear:渐变出现,disappear:渐变消失".Split(',');
            control.property.addProperty(m);
            m.name = "ani2Alpha";
            m.displayName = "alpha动画";
            m.category = "动画2";
            m.value.asString = "null:无";
            m.defaultValue.asString = "null:无";
            m.value.defaultType = "enum";
            m.value.enumData = "null:无,whiteAlpha:白色淡出,appear:渐变出现,disappear:渐变消失".Split(',');
            control.property.addProperty(m);

            m.name = "aniPos";
            m.displayName = "位置动画";
            m.category = "动画1";
            m.value.asString = "null:无";
            m.defaultValue.asString = "null:无";
            m.value.defaultType = "enum";
            m.value.enumData = "null:无,lockCenter:锁定中心点,leftBonus:左侧落入,topBonus:顶部落入,rightBonus:右侧落入,bottomBonus:底部落入,leftFlyIn:左侧飞入,topFlyIn:顶部飞入,rightFlyIn:右侧飞入,bottomFlyIn:底部飞入,jump:原地跳跃,leftFlyOut:左侧飞出,rightFlyOut:右侧飞出,topFlyOut:顶部飞出,bottomFlyOut:底部飞出".Split(',');
            control.property.addProperty(m);
            m.name = "ani2Pos";
            m.displayName = "位置动画";
            m.category = "动画2";
            m.value.asString = "null:无";
            m.defaultValue.asString = "null:无";
            m.value.defaultType = "enum";
            m.value.enumData = "null:无,lockCenter:锁定中心点,leftBonus:左侧落入,topBonus:顶部落入,rightBonus:右侧落入,bottomBonus:底部落入,leftFlyIn:左侧飞入,topFlyIn:顶部飞入,rightFlyIn:右侧飞入,bottomFlyIn:底部飞入,jump:原地跳跃,leftFlyOut:左侧飞出,rightFlyOut:右侧飞出,topFlyOut:顶部飞出,bottomFlyOut:底部飞出".Split(',');
            control.property.addProperty(m);

            m.name = "aniSize";
            m.displayName = "大小动画";
            m.category = "动画1";
            m.value.asString = "null:无";
            m.defaultValue.asString = "null:无";
            m.value.defaultType = "enum";
            m.value.enumData = "null:无,tinyZoom:轻微放大,tinyZoomOut:轻微缩小,tinyExpand:轻微由正常变大,tinyExtract:轻微由大变正常,pointAppear:点扩展出现,pointDisappear:收缩消失成点".Split(',');
            control.property.addProperty(m);
            m.name = "ani2Size";
            m.displayName = "大小动画";
            m.category = "动画2";
            m.value.asString = "null:无";
            m.defaultValue.asString = "null:无";
            m.value.defaultType = "enum";
            m.value.enumData = "null:无,tinyZoom:轻微放大,tinyZoomOut:轻微缩小,tinyExpand:轻微由正常变大,tinyExtract:轻微由大变正常,pointAppear:点扩展出现,pointDisappear:收缩消失成点".Split(',');
            control.property.addProperty(m);

            m.name = "aniAutoStart";
            m.displayName = "控件载入后是否自动播放";
            m.category = "动画1";
            m.value.asString = "false";
            m.defaultValue.asString = "false";
            m.value.defaultType = "enum";
            m.value.enumData = "true,false".Split(',');
            control.property.addProperty(m);
            m.name = "ani2AutoStart";
            m.displayName = "控件载入后是否自动播放";
            m.category = "动画2";
            m.value.asString = "false";
            m.defaultValue.asString = "false";
            m.value.defaultType = "enum";
            m.value.enumData = "true,false".Split(',');
            control.property.addProperty(m);

            m.name = "aniDelay";
            m.displayName = "延迟播放的毫秒数";
            m.category = "动画1";
            m.value.asInt32 = 0;
            m.defaultValue.asInt32 = 0;
            m.value.defaultType = "int";
            control.property.addProperty(m);
            m.name = "ani2Delay";
            m.displayName = "延迟播放的毫秒数";
            m.category = "动画2";
            m.value.asInt32 = 0;
            m.defaultValue.asInt32 = 0;
            m.value.defaultType = "int";
            control.property.addProperty(m);

            m.name = "aniAutoHide";
            m.displayName = "播放完成后是否自动隐藏";
            m.category = "动画1";
            m.value.asString = "false";
            m.defaultValue.asString = "false";
            m.value.defaultType = "enum";
            m.value.enumData = "true,false".Split(',');
            control.property.addProperty(m);
            // Within the animation region, this is the only pair with different defaults:
            // ani2AutoHide starts as "true" while aniAutoHide starts as "false".
            m.name = "ani2AutoHide";
            m.displayName = "播放完成后是否自动隐藏";
            m.category = "动画2";
            m.value.asString = "true";
            m.defaultValue.asString = "true";
            m.value.defaultType = "enum";
            m.value.enumData = "true,false".Split(',');
            control.property.addProperty(m);
            control.property.addProperty(m);
            #endregion

            m.name = "onAniStart";
            m.displayName = "动画开始播放事件（不包含延时）,参数（sender）";
            m.category = "动画1";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "jsMix";
            control.property.addProperty(m);
            control.property.addProperty(m);
            m.name = "onAni2Start";
            m.displayName = "动画开始播放事件（不包含延时）,参数（sender）";
            m.category = "动画2";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "jsMix";
            control.property.addProperty(m);


            m.name = "onAniEnd";
            m.displayName = "动画播放完成事件,参数（sender）";
            m.category = "动画1";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "jsMix";
            control.property.addProperty(m);
            m.name = "onAni2End";
            m.displayName = "动画播放完成事件,参数（sender）";
            m.category = "动画2";
            m.value.asString = "";
            m.defaultValue.asString = "";
            m.value.defaultType = "jsMix";
            control.property.addProperty(m);

            // DivRoot-only entries: page lifecycle scripts (onPageCreate, onPageLoad,
            // onControlLoad), the page title and head text, the search-text switch, and four swipe
            // events. The display names of the swipe events say they need
            // eb.setTouchEnabled(true), and they share the category string of the common event
            // entries.
            if (control.type.Equals("DivRoot"))		//DivRoot属性
            {
                m.name = "onPageCreate";
                m.displayName = "页面开始载入，刚刚进入JS脚本执行位置时";
                m.category = "DivRoot";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);

                m.name = "onPageLoad";
                m.displayName = "页面载入完成，准备开始载入页面控件之前";
                m.category = "DivRoot";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);

                m.name = "onControlLoad";
                m.displayName = "控件全部载入完成";
                m.category = "DivRoot";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);

                m.name = "pageTitle";
                m.displayName = "页面的标题";
                m.category = "DivRoot";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);
                m.name = "pageHead";
                m.displayName = "页面<head>标签中需要嵌入的内容";
                m.category = "DivRoot";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);

                m.name = "createSearchText";
                m.displayName = "是否创建搜索文本，搜索文本是在页面内隐藏存在的静态文字内容，方便搜索引擎抓取和收录。搜索文本包含所有控件的背景图片，图片Alt，图片title，文本";
                m.category = "DivRoot";
                m.value.asString = "false";
                m.defaultValue.asString = "false";
                m.value.defaultType = "enum";
                m.value.enumData = "true,false".Split(',');
                control.property.addProperty(m);

                m.name = "onSlideUp";
                m.displayName = "触摸屏上划,默认关闭，需要调用eb.setTouchEnabled(true)才能有效";
                m.category = "事件";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);

                m.name = "onSlideDown";
                m.displayName = "触摸屏下划,默认关闭，需要调用eb.setTouchEnabled(true)才能有效";
                m.category = "事件";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);

                m.name = "onSlideLeft";
                m.displayName = "触摸屏左划,默认关闭，需要调用eb.setTouchEnabled(true)才能有效";
                m.category = "事件";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);

                m.name = "onSlideRight";
                m.displayName = "触摸屏右划,默认关闭，需要调用eb.setTouchEnabled(true)才能有效";
                m.category = "事件";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);
            }


            // Link adds internal and external link text, plus a urlParams entry for GET
            // parameters.
            if (control.type.Equals("Link"))		//Link属性
            {
                m.name = "linkInternal";
                m.displayName = "内部页面链接";
                m.category = "Link";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "memo";
                control.property.addProperty(m);

                m.name = "linkExternal";
                m.displayName = "外部页面链接";
                m.category = "Link";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "memo";
                control.property.addProperty(m);
                m.name = "params";
                m.displayName = "Get参数";
                m.category = "Link";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "urlParams";
                control.property.addProperty(m);
            }

            // Edit adds its own input font settings next to the common text ones. According to
            // inputHint's display name, the common text property is shown as a hint while the box
            // is empty.
            if (control.type.Equals("Edit"))	//Edit属性
            {
                m.name = "inputText";
                m.displayName = "输入文字";
                m.category = "Edit";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "memo";
                control.property.addProperty(m);

                m.name = "inputPassword";
                m.displayName = "是否是输入密码的形式";
                m.category = "Edit";
                m.value.asString = "false";
                m.defaultValue.asString = "false";
                m.value.defaultType = "enum";
                m.value.enumData = "true,false".Split(',');
                control.property.addProperty(m);

                m.name = "multiLine";
                m.displayName = "是否是多行输入形式";
                m.category = "Edit";
                m.value.asString = "false";
                m.defaultValue.asString = "false";
                m.value.defaultType = "enum";
                m.value.enumData = "true,false".Split(',');
                control.property.addProperty(m);

                m.name = "inputFont";
                m.displayName = "输入文字字体";
                m.category = "Edit";
                m.value.asString = "宋体";
                m.defaultValue.asString = "宋体";
                m.value.defaultType = "enumFree";
                m.value.enumData = "宋体,楷体,黑体,Arial,Tahoma".Split(',');
                control.property.addProperty(m);

                m.name = "inputFontSize";
                m.displayName = "输入文字大小";
                m.category = "Edit";
                m.value.asInt32 = 9;
                m.defaultValue.asInt32 = 9;
                m.value.defaultType = "int";
                control.property.addProperty(m);

                m.name = "inputFontSizeAuto";
                m.displayName = "自适应屏幕大小的输入框文字，单位为浏览器窗口长宽最短值可以容纳的文字数量,0为无效";
                m.category = "Edit";
                m.value.asInt32 = 0;
                m.defaultValue.asInt32 = 0;
                m.value.defaultType = "int";
                control.property.addProperty(m);

                m.name = "inputFontColor";
                m.displayName = "输入文字颜色";
                m.category = "Edit";
                m.value.asString = "000000";
                m.defaultValue.asString = "000000";
                m.value.defaultType = "color";
                control.property.addProperty(m);

                m.name = "inputFontBold";
                m.displayName = "文字粗体";
                m.category = "Edit";
                m.value.asString = "false";
                m.defaultValue.asString = "false";
                m.value.defaultType = "enum";
                m.value.enumData = "true,false".Split(',');
                control.property.addProperty(m);

                m.name = "inputHint";
                m.displayName = "输入框是否带有提示内容。如果为true表示：用户未输入内容时输入框显示text属性中的内容，字体以“文字”组属性组为准。";
                m.category = "Edit";
                m.value.asString = "true";
                m.defaultValue.asString = "true";
                m.value.defaultType = "enum";
                m.value.enumData = "true,false".Split(',');
                control.property.addProperty(m);

                m.name = "onFocus";
                m.displayName = "输入框获得输入焦点,传入参数sender：发生事件的控件";
                m.category = "Edit";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);

                m.name = "onFocusLost";
                m.displayName = "输入框失去输入焦点,传入参数sender：发生事件的控件";
                m.category = "Edit";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);

                m.name = "onChange";
                m.displayName = "输入框内容发生改变时触发,传入参数sender：发生事件的控件";
                m.category = "Edit";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);
            }

            // The table types name each other in free text: TableTitle keeps a tableBody entry and
            // TableBody a tableTitle entry. columnCount starts at 4 and lockTableBody at "true".
            if (control.type.Equals("TableTitle"))	//表格题头属性
            {
                m.name = "columnCount";
                m.displayName = "列数量";
                m.category = "TableTitle";
                m.value.asInt32 = 4;
                m.defaultValue.asInt32 = 4;
                m.value.defaultType = "int";
                control.property.addProperty(m);

                m.name = "tableBody";
                m.displayName = "列表内容";
                m.category = "TableTitle";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "memo";
                control.property.addProperty(m);

                m.name = "lockTableBody";
                m.displayName = "锁定TableBody使其位于本控件下方并且宽度一致";
                m.category = "TableTitle";
                m.value.asString = "true";
                m.defaultValue.asString = "true";
                m.value.defaultType = "enum";
                m.value.enumData = "true,false".Split(',');
                control.property.addProperty(m);

            }

            // heavy is a float weight that starts at 100, and heavyEnabled starts at "true". The
            // same pair is added for LayoutXItem and LayoutYItem, and onUpdate also appears on
            // TableBodyItem.
            if (control.type.Equals("TableTitleItem"))	//表格题头属性
            {
                m.name = "heavy";
                m.displayName = "列宽权重";
                m.category = "TableTitleItem";
                m.value.asDouble = 100;
                m.defaultValue.asDouble = 100;
                m.value.defaultType = "float";
                control.property.addProperty(m);

                m.name = "heavyEnabled";
                m.displayName = "是否采用列宽权重方式";
                m.category = "TableTitleItem";
                m.value.asString = "true";
                m.defaultValue.asString = "true";
                m.value.defaultType = "enum";
                m.value.enumData = "true,false".Split(',');
                control.property.addProperty(m);

                m.name = "onUpdate";
                m.displayName = "更新题头文本内容，传入参数:sender(当前被更新的单元格),text(新的文本内容)";
                m.category = "TableTitleItem";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);

            }

            // rowCount starts at 10. dynamicMode's display name contrasts a fixed rowCount of
            // visible rows with a table that starts empty, grows with loaded data, and needs
            // autoScroll "true" to scroll.
            if (control.type.Equals("TableBody"))	//表格列表属性
            {
                m.name = "rowCount";
                m.displayName = "行数量";
                m.category = "TableBody";
                m.value.asInt32 = 10;
                m.defaultValue.asInt32 = 10;
                m.value.defaultType = "int";
                control.property.addProperty(m);

                m.name = "tableTitle";
                m.displayName = "题头";
                m.category = "TableBody";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "memo";
                control.property.addProperty(m);

                m.name = "autoClear";
                m.displayName = "页面载入后，是否自动删除表格中的所有数据";
                m.category = "TableBody";
                m.value.asString = "true";
                m.defaultValue.asString = "true";
                m.value.defaultType = "enum";
                m.value.enumData = "true,false".Split(',');
                control.property.addProperty(m);

                m.name = "dynamicMode";
                m.displayName = "是否采用动态模式。动态模式：在动态模式下表格无任何数据，后续载入的数据会全部显示出来，autoScroll属性需要设置为true才可以滚动看到可见区域以外的数据；非动态模式：初始状态下即显示rowCount行数据，后续载入的数据也只显示rowCount行，可见区域外不会有任何数据。";
                m.category = "TableBody";
                m.value.asString = "false";
                m.defaultValue.asString = "false";
                m.value.defaultType = "enum";
                m.value.enumData = "true,false".Split(',');
                control.property.addProperty(m);
            }

            if (control.type.Equals("TableBodyItem"))	//表格单元格属性
            {
                m.name = "onUpdate";
                m.displayName = "更新单元格文本内容，传入参数:sender(当前被更新的单元格),text(新的文本内容)";
                m.category = "TableBodyItem";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);
            }


            // LayoutX and LayoutY both use the name fieldCount with a default of 3. Only the
            // display name and category differ, columns versus rows.
            if (control.type.Equals("LayoutX"))	//横向表格栏属性
            {
                m.name = "fieldCount";
                m.displayName = "列数量";
                m.category = "LayoutX";
                m.value.asInt32 = 3;
                m.defaultValue.asInt32 = 3;
                m.value.defaultType = "int";
                control.property.addProperty(m);
            }

            if (control.type.Equals("LayoutY"))	//纵向表格栏属性
            {
                m.name = "fieldCount";
                m.displayName = "行数量";
                m.category = "LayoutY";
                m.value.asInt32 = 3;
                m.defaultValue.asInt32 = 3;
                m.value.defaultType = "int";
                control.property.addProperty(m);
            }

            if (control.type.Equals("LayoutXItem"))	//横向表格栏子控件属性
            {
                m.name = "heavy";
                m.displayName = "列宽权重";
                m.category = "LayoutXItem";
                m.value.asDouble = 100;
                m.defaultValue.asDouble = 100;
                m.value.defaultType = "float";
                control.property.addProperty(m);

                m.name = "heavyEnabled";
                m.displayName = "是否采用列宽权重方式，否则则取width的实际大小";
                m.category = "LayoutXItem";
                m.value.asString = "true";
                m.defaultValue.asString = "true";
                m.value.defaultType = "enum";
                m.value.enumData = "true,false".Split(',');
                control.property.addProperty(m);
            }

            if (control.type.Equals("LayoutYItem"))	//纵向表格栏子控件属性
            {
                m.name = "heavy";
                m.displayName = "行高权重";
                m.category = "LayoutYItem";
                m.value.asDouble = 100;
                m.defaultValue.asDouble = 100;
                m.value.defaultType = "float";
                control.property.addProperty(m);

                m.name = "heavyEnabled";
                m.displayName = "是否采用行高权重方式，否则则取height的实际大小";
                m.category = "LayoutYItem";
                m.value.asString = "true";
                m.defaultValue.asString = "true";
                m.value.defaultType = "enum";
                m.value.enumData = "true,false".Split(',');
                control.property.addProperty(m);
            }

            // Upload scripts come in client and server pairs marked by a trailing C or S. Their
            // display names place onUploadStartC and onUploadCompleteC in the page and
            // onUploadStartS and onUploadCompleteS on the server, and list each handler's
            // arguments.
            if (control.type.Equals("FileUpload"))	//文件上传属性
            {

                m.name = "autoUpload";
                m.displayName = "是否在用户选择完文件后自动上传";
                m.category = "FileUpload";
                m.value.asString = "true";
                m.defaultValue.asString = "true";
                m.value.defaultType = "enum";
                m.value.enumData = "true,false".Split(',');
                control.property.addProperty(m);

                m.name = "onUploadStartC";
                m.displayName = "客户端代码，调用FileUpload.start()后触发，或者autoUpload为true，用户选择完文件后自动触发，可向服务端onUploadStartS()发送eio数据。传入参数：filePath(路径),fileName(文件名),fileExt(文件扩展名)；本函数中任意位置执行return语句则取消本次文件上传。";
                m.category = "FileUpload";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);

                m.name = "onUploadStartS";
                m.displayName = "服务端代码，客户端开始上传文件后触发，可以接收用户端的eio数据。传入参数：fileName(文件名),fileExt(文件扩展名)；传出参数：newFileName(存放的文件路径和文件名),cancelUpload(是否取消本次上传,取消上传后，客户端会触发onUploadError事件),errorString(取消上传的原因)";
                m.category = "FileUpload";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);

                m.name = "onUploadProgress";
                m.displayName = "上传进度：文件上传过程中不断触发。传入参数：filePath(路径),fileName(文件名),fileExt(文件扩展名),sizeCurrent(当前上传字节数),sizeTotal(文件总大小)。";
                m.category = "FileUpload";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);

                m.name = "onUploadError";
                m.displayName = "上传过程中遇到的错误，包括客户端调用FileUpload.stop()、服务器禁止上传和传输过程中断。传入参数：filePath(路径),fileName(文件名),fileExt(文件扩展名),errorCode(错误代码),errorString(错误中文描述)。";
                m.category = "FileUpload";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);

                m.name = "onUploadCompleteC";
                m.displayName = "客户端代码，上传完成事件：上传完成后客户端触发，可以接收来自服务端onUploadCompleteS()事件的eio数据。传入参数：filePath(路径),fileName(文件名),fileExt(文件扩展名)；";
                m.category = "FileUpload";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);

                m.name = "onUploadCompleteS";
                m.displayName = "服务端代码，上传完成事件：上传完成后在服务端触发，可以添加eio数据传送到后续触在前台触发的onUploadCompleteC()事件。传入参数：fileName(用户上传的文件名),fileExt(用户上传文件的扩展名),newFileName(由onUploadStartS()计算出来的服务器端保存的文件名和路径)；";
                m.category = "FileUpload";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);


            }

            // CheckBox uses the suffixed names backgroundColor1, bgColorEnabled1, backgroundImg1,
            // backgroundImgMode1 and backgroundSkin1, which Button also defines with different
            // display names. A control gets only one of these sets, since its type matches a
            // single block. checkValue is stored as the string "0" or "1".
            if (control.type.Equals("CheckBox"))	//复选框属性
            {
                m.name = "backgroundColor1";
                m.displayName = "背景颜色";
                m.category = "CheckBox";
                m.value.asString = "808080";
                m.defaultValue.asString = "808080";
                m.value.defaultType = "color";
                control.property.addProperty(m);

                m.name = "bgColorEnabled1";
                m.displayName = "是否具有背景颜色";
                m.category = "CheckBox";
                m.value.asString = "false";
                m.defaultValue.asString = "false";
                m.value.defaultType = "enum";
                m.value.enumData = "true,false".Split(',');
                control.property.addProperty(m);

                m.name = "backgroundImg1";
                m.displayName = "背景图片名字";
                m.category = "CheckBox";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "imageFile";
                control.property.addProperty(m);

                m.name = "backgroundImgMode1";
                m.displayName = "背景图片模式";
                m.category = "CheckBox";
                m.value.asString = "trim";
                m.defaultValue.asString = "trim";
                m.value.defaultType = "enum";
                m.value.enumData = "trim,fill,stretch,center,normal".Split(',');
                control.property.addProperty(m);

                m.name = "backgroundSkin1";
                m.displayName = "背景皮肤纹理ID";
                m.category = "CheckBox";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "skin";
                control.property.addProperty(m);

                m.name = "checkValue";
                m.displayName = "选择结果0未勾选，1已勾选。程序可以通过checkbox1.checkValue的形式读取其值";
                m.category = "CheckBox";
                m.value.asString = "0";
                m.defaultValue.asString = "0";
                m.value.defaultType = "enum";
                m.value.enumData = "0,1".Split(',');
                control.property.addProperty(m);

                m.name = "onValueChange";
                m.displayName = "checkValue发生变化时触发。传入参数sender:checkbox本身，value:改变后的值";
                m.category = "CheckBox";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "jsMix";
                control.property.addProperty(m);
            }

            // Button adds suffix-1 entries for the hover state and suffix-2 entries for the
            // pressed state. It also adds downX and downY, starting at 1 and 2, which their
            // display names describe as the button's shift while pressed.
            if (control.type.Equals("Button"))	//按钮属性
            {
                m.name = "backgroundColor1";
                m.displayName = "鼠标经过时背景颜色";
                m.category = "Button";
                m.value.asString = "808080";
                m.defaultValue.asString = "808080";
                m.value.defaultType = "color";
                control.property.addProperty(m);

                m.name = "backgroundColor2";
                m.displayName = "鼠标压下时背景颜色";
                m.category = "Button";
                m.value.asString = "808080";
                m.defaultValue.asString = "808080";
                m.value.defaultType = "color";
                control.property.addProperty(m);

                m.name = "bgColorEnabled1";
                m.displayName = "鼠标经过时是否具有背景颜色";
                m.category = "Button";
                m.value.asString = "false";
                m.defaultValue.asString = "false";
                m.value.defaultType = "enum";
                m.value.enumData = "true,false".Split(',');
                control.property.addProperty(m);

                m.name = "bgColorEnabled2";
                m.displayName = "鼠标压下时是否具有背景颜色";
                m.category = "Button";
                m.value.asString = "false";
                m.defaultValue.asString = "false";
                m.value.defaultType = "enum";
                m.value.enumData = "true,false".Split(',');
                control.property.addProperty(m);

                m.name = "backgroundImg1";
                m.displayName = "鼠标经过时背景图片名字";
                m.category = "Button";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "imageFile";
                control.property.addProperty(m);

                m.name = "backgroundImg2";
                m.displayName = "鼠标压下时背景图片名字";
                m.category = "Button";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "imageFile";
                control.property.addProperty(m);

                m.name = "backgroundImgMode1";
                m.displayName = "鼠标经过时背景图片模式";
                m.category = "Button";
                m.value.asString = "trim";
                m.defaultValue.asString = "trim";
                m.value.defaultType = "enum";
                m.value.enumData = "trim,fill,stretch,center,normal".Split(',');
                control.property.addProperty(m);

                m.name = "backgroundImgMode2";
                m.displayName = "鼠标压下时背景图片模式";
                m.category = "Button";
                m.value.asString = "trim";
                m.defaultValue.asString = "trim";
                m.value.defaultType = "enum";
                m.value.enumData = "trim,fill,stretch,center,normal".Split(',');
                control.property.addProperty(m);

                m.name = "backgroundSkin1";
                m.displayName = "鼠标经过时背景皮肤纹理ID";
                m.category = "Button";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "skin";
                control.property.addProperty(m);

                m.name = "backgroundSkin2";
                m.displayName = "鼠标压下时背景皮肤纹理ID";
                m.category = "Button";
                m.value.asString = "";
                m.defaultValue.asString = "";
                m.value.defaultType = "skin";
                control.property.addProperty(m);

                m.name = "fontColor1";
                m.displayName = "鼠标经过时文字颜色";
                m.category = "Button";
                m.value.asString = "000000";
                m.defaultValue.asString = "000000";
                m.value.defaultType = "color";
                control.property.addProperty(m);

                m.name = "fontColor2";
                m.displayName = "鼠标压下时文字颜色";
                m.category = "Button";
                m.value.asString = "000000";
                m.defaultValue.asString = "000000";
                m.value.defaultType = "color";
                control.property.addProperty(m);

                m.name = "downX";
                m.displayName = "鼠标压下后整个按钮x位移点数";
                m.category = "Button";
                m.value.asInt32 = 1;
                m.defaultValue.asInt32 = 1;
                m.value.defaultType = "int";
                control.property.addProperty(m);

                m.name = "downY";
                m.displayName = "鼠标压下后整个按钮y位移点数";
                m.category = "Button";
                m.value.asInt32 = 2;
                m.defaultValue.asInt32 = 2;
                m.value.defaultType = "int";
                control.property.addProperty(m);
            }
        }

        /// <summary>
        /// Walks a slash-separated path from the given node, one name per level, and returns the
        /// node for the last name. Any missing node along the way is created as a new Control
        /// carrying just that name. The path goes through StringFunc.deleteFrontChar and
        /// deleteRearChar with '/' before splitting. Example: "/divRoot/panel1/button1" from
        /// controls finds divRoot, then panel1 or a new panel1, then button1 or a new button1. New
        /// nodes have an empty type and no properties; loadFromString adds those.
        /// </summary>
        public static Tree<Control> createPath(Tree<Control> control, string path)
        {
            path = StringFunc.deleteFrontChar(path, '/');
            path = StringFunc.deleteRearChar(path, '/');
            Tree<Control> result = control;
            string[] dirs = path.Split('/');
            for (int i = 0; i < dirs.Length; i++)
            {
                // getFolder returns the first child with exactly that name, so a later sibling
                // with the same name is never reached through a path.
                if (getFolder(result, dirs[i]) != null)
                {
                    result = getFolder(result, dirs[i]);
                }
                else
                {
                    // add returns the new child, which becomes the starting point for the next
                    // name, so one call can create a whole chain of nested nodes.
                    result = result.add(new Control());
                    result.value.name = dirs[i];
                }
            }
            return result;
        }

        /// <summary>
        /// Same walk as createPath but read-only: it returns null as soon as a name has no matching
        /// child and leaves the tree unchanged.
        /// </summary>
        public static Tree<Control> getControlByPathName(Tree<Control> control, string path)
        {
            path = StringFunc.deleteFrontChar(path, '/');
            path = StringFunc.deleteRearChar(path, '/');
            Tree<Control> result = control;
            string[] dirs = path.Split('/');
            for (int i = 0; i < dirs.Length; i++)
            {
                if (getFolder(result, dirs[i]) != null)
                {
                    result = getFolder(result, dirs[i]);
                }
                else return null;
            }
            return result;
        }

        /// <summary>
        /// Searches direct children only, in order, comparing names with case-sensitive ordinal
        /// equality, and returns the first match or null.
        /// </summary>
        private static Tree<Control> getFolder(Tree<Control> control, string controlName)
        {
            for (int i = 0; i < control.children.Count; i++)
            {
                if (control.children[i].value.name != controlName) continue;
                return control.children[i];
            }
            return null;
        }

        /// <summary>
        /// Builds a node's parent path with a leading and a trailing slash, without the node's own
        /// name and without the parentless root. Examples: the root gives "", divRoot gives "/",
        /// and button1 under panel1 under divRoot gives "/divRoot/panel1/". saveToString appends
        /// the node's name to form its pathname.
        /// </summary>
        public static string getPath(Tree<Control> control)
        {
            if (control.parent == null) return "";
            string result = "/";
            while ((control = control.parent) != null)
            {
                // Stops before adding the root's name, the root being the node whose parent is
                // null.
                if (control.parent == null) break;
                result = "/" + control.value.name + result;
            }
            return result;
        }

        /// <summary>
        /// 为控件自动生成一个名字
        /// </summary>
        /// <param name="control">为哪个控件生成</param>
        /// <param name="tempName">是否是临时名字</param>
        /// <returns></returns>
        protected string generateControlName(Tree<Control> control, bool tempName = false)
        {
            // Both modes walk every node from controls, skipping the control being named and the
            // parentless root. Temp mode picks the smallest free positive temp number. Normal mode
            // keeps the current name if no other non-temp control has it; otherwise it tries the
            // lower-cased type followed by 1, 2, 3 and so on. The chosen name goes through the
            // name setter, so tempSn is updated to match, and the name is returned.
            int i;
            string nameTemp;
            Tree<Control> c;

            //开启原control位置
            Tree<Control> controlCurrent = controls.current;

            if (tempName)
            {
                // maxSn starts at 1, so the flag list always has at least indices 0 and 1, and the
                // search below starts at 1. This method never produces temp number 0.
                int maxSn = 1;
                i = 0;
                while (true)
                {
                    // getFirst restarts the traversal and getNext continues it; i only tells the
                    // first step from the rest.
                    if (i == 0) c = controls.getFirst();
                    else c = controls.getNext();
                    i++;
                    if (c == null) break;
                    if (c == control) continue;
                    if (c.parent == null) continue;
                    if (c.value.tempSn > maxSn) maxSn = c.value.tempSn;
                }
                while (!(generateControlNameBuff.Count > maxSn)) generateControlNameBuff.Add(false);
                // The list has just grown to more than maxSn entries, so every tempSn found in the
                // next walk is a valid index. It is cleared because it still holds flags from
                // earlier calls.
                for (i = 0; i < generateControlNameBuff.Count; i++) generateControlNameBuff[i] = false;
                i = 0;
                while (true)
                {
                    if (i == 0) c = controls.getFirst();
                    else c = controls.getNext();
                    i++;
                    if (c == null) break;
                    if (c == control) continue;
                    if (c.parent == null) continue;
                    // Controls that are not temporary, with tempSn below 0, set no flag.
                    if (c.value.tempSn < 0) continue;
                    generateControlNameBuff[c.value.tempSn] = true;
                }
                // Takes the first unused number from 1 upward; when all are taken, i ends equal to
                // the list length. Example: temp1, temp2 and temp4 elsewhere give maxSn 4, flags
                // at 1, 2 and 4, and the name temp3. temp1 and temp2 alone give maxSn 2 and flags
                // at 1 and 2, so i reaches 3 and the name is temp3 either way.
                for (i = 1; i < generateControlNameBuff.Count; i++)
                {
                    if (generateControlNameBuff[i] == false) break;
                }
                // The control's own old tempSn was skipped in the count, so renaming a temp
                // control can give it back its current number. For example, temp2 with only temp1
                // elsewhere becomes temp2 again.
                control.value.name = "temp" + i;

                //恢复到原control位置
                controls.current = controlCurrent;
                return control.value.name;
            }
            else
            {
                // Open-ended search that stops at the first candidate name no other non-temp
                // control uses. Example for a Button with an empty name: i = 0 is skipped, then
                // "button1" is tried, then "button2" if another control is already named button1.
                for (i = 0; ; i++)
                {
                    //以属性中的name为基础，尝试是否已经存在此名字，如果存在则重新命名
                    if (i == 0)
                    {
                        if (control.value.name.Length > 0) nameTemp = control.value.name;
                        else continue;
                    }
                    else nameTemp = control.value.type.ToLower() + i;
                    // height only counts steps of this walk so that the first step calls getFirst.
                    int height = 0;
                    bool found = false;
                    while (true)
                    {
                        if (height == 0) c = controls.getFirst();
                        else c = controls.getNext();
                        height++;
                        if (c == null) break;
                        if (c == control) continue;
                        if (c.parent == null) continue;
                        // Controls with tempSn 0 or more are not compared, so names held by temp
                        // controls do not block a candidate.
                        if (c.value.tempSn >= 0) continue;
                        if (c.value.name.Equals(nameTemp))
                        {
                            found = true;
                            break;
                        }
                    }

                    //是否新的名字可以使用
                    if (found == false) break;
                }
                // The saved cursor is put back after the walks, so the caller sees
                // controls.current unchanged.
                control.value.name = nameTemp;
                //恢复到原control位置
                controls.current = controlCurrent;
                return nameTemp;
            }

        }


        /// <summary>
        /// 把屏幕坐标点point转换为control控件内部的坐标点
        /// </summary>
        /// <param name="control"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public Point pointToLocal(Tree<Control> control, Point point)
        {
            // Subtracts left and top of the control and of each ancestor below divRoot, stopping
            // when divRoot is reached. divRoot's own offset is not applied, and scrollPos values
            // are not used. Example: button1 at left 10, top 20 inside panel1 at left 100, top 50
            // inside divRoot maps (130, 90) to (20, 20).
            Point result = new Point();
            result.X = point.X;
            result.Y = point.Y;
            do
            {
                // The stop test runs before subtracting, so when the starting control is divRoot,
                // the point comes back unchanged.
                if (control == divRoot)
                {
                    break;
                }
                result.X -= control.value.property.getItem("left").value.asInt32;
                result.Y -= control.value.property.getItem("top").value.asInt32;
                Tree<Control> f = control.parent;
                control = f;
            } while (control != null);
            return result;
        }


        /// <summary>
        /// 把control控件内部的坐标点转换为屏幕坐标点
        /// </summary>
        /// <param name="control"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public Point pointToGlobal(Tree<Control> control, Point point)
        {
            // Adds left and top of the control and of each ancestor that has a parent. This
            // includes divRoot and leaves out only the root node; scroll positions are not used.
            // Example: button1 at (10, 20) in panel1 at (100, 50) in divRoot at (0, 0) maps the
            // local point (20, 20) to (130, 90).
            Point result = new Point();
            result.X = point.X;
            result.Y = point.Y;
            do
            {
                // Stops at the parentless root before using its properties, so the root's value is
                // never read here.
                if (control.parent == null)
                {
                    break;
                }
                result.X += control.value.property.getItem("left").value.asInt32;
                result.Y += control.value.property.getItem("top").value.asInt32;
                Tree<Control> f = control.parent;
                control = f;
            } while (control != null);
            return result;
        }

        /// <summary>
        /// Page-level position of a control's top-left corner. It sums left and top of the control
        /// and its ancestors below divRoot, and subtracts each parent's scrollPosX and scrollPosY,
        /// divRoot's included. The control must not be the root itself, whose parent is null.
        /// Example: button1 at (10, 20) in panel1 at (100, 50) with scrollPosY 30, inside an
        /// unscrolled divRoot, gives (10, -10) after the first step and (110, 40) at the end.
        /// </summary>
        public static Point getGlobalPoint(Tree<Control> control)
        {
            Point result = new Point();
            result.X = 0;
            result.Y = 0;
            do
            {
                // The loop ends on the node whose grandparent is null, which is divRoot; checked
                // before adding, so calling this on divRoot returns (0, 0).
                if (control.parent.parent == null)
                {
                    break;
                }
                result.X += control.value.property.getItem("left").value.asInt32;
                result.Y += control.value.property.getItem("top").value.asInt32;
                if (control.parent != null)
                {
                    // Each step subtracts the scroll of the node's parent, so content scrolled by
                    // 30 inside a container sits 30 higher at page level.
                    result.X -= control.parent.value.property.getItem("scrollPosX").value.asInt32;
                    result.Y -= control.parent.value.property.getItem("scrollPosY").value.asInt32;
                }
                Tree<Control> f = control.parent;
                control = f;
            } while (control != null);
            return result;
        }
        /// <summary>
        /// Combines getGlobalPoint with the control's own width and height, so ancestor offsets and
        /// scrolling move the rectangle without changing its size.
        /// </summary>
        public static Rectangle getGlobalRect(Tree<Control> control)
        {
            Rectangle result = new Rectangle();
            Point p = Page.getGlobalPoint(control);
            result.X = p.X;
            result.Y = p.Y;
            result.Width = control.value.property.getItem("width").value.asInt32;
            result.Height = control.value.property.getItem("height").value.asInt32;
            return result;
        }
        /// <summary>
        /// Rectangle in the parent's coordinates, taken directly from left, top, width and height;
        /// setRect writes the same four properties back.
        /// </summary>
        public static Rectangle getRect(Tree<Control> control)
        {
            Rectangle result = new Rectangle();
            result.X = control.value.property.getItem("left").value.asInt32;
            result.Y = control.value.property.getItem("top").value.asInt32;
            result.Width = control.value.property.getItem("width").value.asInt32;
            result.Height = control.value.property.getItem("height").value.asInt32;
            return result;
        }

        public static void setRect(Tree<Control> control, Rectangle r)
        {
            control.value.property.getItem("left").value.asInt32 = r.X;
            control.value.property.getItem("top").value.asInt32 = r.Y;
            control.value.property.getItem("width").value.asInt32 = r.Width;
            control.value.property.getItem("height").value.asInt32 = r.Height;
        }
        /// <summary>
        /// Packs the four outer margins into a Rectangle that is not a real rectangle: X is the
        /// left margin, Y the top, Width the right margin and Height the bottom margin.
        /// </summary>
        public static Rectangle getOuterRect(Tree<Control> control)
        {
            Rectangle result = new Rectangle();
            result.X = control.value.property.getItem("outerLeft").value.asInt32;
            result.Y = control.value.property.getItem("outerTop").value.asInt32;
            result.Width = control.value.property.getItem("outerRight").value.asInt32;
            result.Height = control.value.property.getItem("outerBottom").value.asInt32;
            return result;
        }


        /// <summary>
        /// Moves and sizes the control so that getGlobalRect reports the given rectangle. The
        /// position goes through setGlobalPoint, and the size is written directly since ancestors
        /// do not affect it.
        /// </summary>
        public static void setGlobalRect(Tree<Control> control, Rectangle rect)
        {
            setGlobalPoint(control, new Point(rect.X, rect.Y));
            control.value.property.getItem("width").value.asInt32 = rect.Width;
            control.value.property.getItem("height").value.asInt32 = rect.Height;
        }
        /// <summary>
        /// Shifts left and top by the difference between the wanted and the current page position,
        /// which accounts for ancestor offsets and scrolling without recomputing them. Example: a
        /// control whose getGlobalPoint is (110, 40) moved to (120, 40) gets left increased by 10.
        /// </summary>
        public static void setGlobalPoint(Tree<Control> control, Point point)
        {
            Point p = getGlobalPoint(control);
            control.value.property.getItem("left").value.asInt32 += point.X - p.X;
            control.value.property.getItem("top").value.asInt32 += point.Y - p.Y;
        }

        /// <summary>
        /// 判断这个控件链上是否有某个控件内是否有着级别layer相关属性的控件不可见，这个判断是设计时使用
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static bool getVisible(Tree<Control> control)
        {
            // Walks from the control up through its ancestors. A node counts as a layer only when
            // layerName is non-empty, and only then is its layerVisible compared with "false", so
            // layerVisible on an unnamed node has no effect. The walk returns true once it passes
            // the top, either at a null parent or at a node with a null value.
            while (true)
            {
                if (control.value.property.getItem("layerName").value.asString.Length > 0)
                {
                    if (control.value.property.getItem("layerVisible").value.asString.Equals("false")) return false;
                }
                control = control.parent;
                if (control == null) return true;
                if (control.value == null) return true;
            }
        }


        /// <summary>
        /// 根据名字获得控件
        /// </summary>
        /// <param name="divRoot"></param>
        /// <param name="controlName"></param>
        /// <returns></returns>
        public static Tree<Control> getControlByName(Tree<Control> divRoot, string controlName)
        {
            // Searches the nodes that the traversal from the given node yields, in that order,
            // skipping nodes whose value is null. The given node's cursor is saved first and
            // restored on both exits, so a caller iterating the same tree is not disturbed.
            Tree<Control> currentRecorder = divRoot.current;

            Tree<Control> c = null;
            while (true)
            {
                // c is null only before the first step, so it doubles as the flag that picks
                // getFirst.
                if (c == null) c = divRoot.getFirst();
                else c = divRoot.getNext();
                if (c == null) break;
                if (c.value == null) continue;
                // Paths only need names to differ among siblings, so controls under different
                // parents can share a name. Only the first one in traversal order is returned.
                if (c.value.name.Equals(controlName))
                {
                    divRoot.current = currentRecorder;
                    return c;
                }
            }
            divRoot.current = currentRecorder;
            return null;
        }


    }
}
