/*
 * Edits a page of nested controls on a WinForms canvas. It keeps a selection, treats mouse and key
 * input as a small mode machine, lays the controls out, paints them, and mirrors them into a tree
 * view, a layer list, a property grid and script editors. Every visual change ends in
 * refreshCanvas, which runs processDockLayout (docking, binding and LayoutX/LayoutY children,
 * repeated until stable) and then processTableTitle (title columns and table body cells), and then
 * paints every visible control into an off-screen bitmap that it copies to the picture box. A drag
 * goes from MouseDown (take an undo snapshot and pick a mode from modeMain and editMode) through
 * MouseMove (carry out the drag) to MouseUp (end the drag, and treat a short, still press as a
 * click). The selected list is state that nearly every method reads, and its first entry acts as
 * the reference control; undo and redo keep whole-page XML snapshots, and copy and paste move
 * subtrees through the clipboard as a flat string record.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections.Generic;
using JalvaLia;
using PelneRen;
using NormeNia;
using ScriptEngine;
using System.ComponentModel;
using Etc;

namespace Solution
{
    /// <summary>
    /// Adds designer state and editing behaviour to Page. The UI fields start null and are assigned
    /// from outside, and pictureBox, propertyGridGroupBox, treeView and taskSetListView are
    /// dereferenced directly by the methods that use them, so they must be set before those methods
    /// run.
    /// </summary>
    public class PageDesign : Page
    {
        /// <summary>
        /// Value of modeMain when no drag is in progress; mouse moves then only update the cursor
        /// shape and editMode through adjustCursor.
        /// </summary>
        public const int MODE_NORMAL = 0;

        /// <summary>
        /// Used in three roles: as a modeMain value during a move or resize drag, as the hit code
        /// getEditMode returns for a control's body (10), and as the gridLine item type that
        /// refreshCanvas draws horizontally and MouseMove shifts by Y; adjustSize also reads it as
        /// the style "copy width and height".
        /// </summary>
        public const int MODE_EDIT = 10;
        /// <summary>
        /// Serves as the gridLine item type for vertical lines (drawn at an X value and shifted by
        /// mouse X) and as the adjustSize style that copies width only.
        /// </summary>
        public const int MODE_GRABIMAGE = 20;
        /// <summary>
        /// While modeMain holds this, refreshCanvas draws a horizontal guide at the mouse Y and the
        /// next left press adds a grid line there; adjustSize also reads it as the style that
        /// copies height only.
        /// </summary>
        public const int MODE_CREATEHLINE = 30;
        /// <summary>
        /// Vertical counterpart of MODE_CREATEHLINE: the guide follows mouse X and a left press
        /// calls gridLine.addV.
        /// </summary>
        public const int MODE_CREATEVLINE = 40;
        /// <summary>
        /// Entered by timeFragment while Ctrl is held and the left button is up; mouse moves then
        /// hit-test grid lines, and a left press either grabs the hovered line or starts a
        /// rubber-band selection.
        /// </summary>
        public const int MODE_SEARCHGRIDLINE = 50;
        /// <summary>
        /// Active while a grid line is dragged; a left release returns to MODE_NORMAL and Delete
        /// removes the line being dragged.
        /// </summary>
        public const int MODE_MOVEGRIDLINE = 60;
        /// <summary>
        /// Rubber-band selection; MouseMove rebuilds selected from selectionRect on every move, and
        /// a left release ends the mode.
        /// </summary>
        public const int MODE_RECTSELECT = 70;

        /// <summary>
        /// Current selection, in the order the user picked it. Entry 0 feeds the property grid,
        /// serves as the base for alignment and size copying, and is the only control edited by
        /// single-control drags. It may hold divRoot, and initPropertyGrid adds divRoot when the
        /// list is empty.
        /// </summary>
        public ControlList selected = new ControlList();

        /// <summary>
        /// Hit code from getEditMode for the spot under the cursor (0 outside, 10 body, 21–24
        /// corners, 31–34 edge midpoints). adjustCursor sets it on hover and a left release resets
        /// it to 0; MouseDown enters MODE_EDIT only when it is non-zero.
        /// </summary>
        int editMode = 0;

        /// <summary>
        /// Drawing target. Its Parent is cast to TabPage for scroll offsets and client size
        /// throughout, so it has to sit directly on a TabPage.
        /// </summary>
        public PictureBox pictureBox = null;
        /// <summary>
        /// initPropertyGrid falls back to this grid when it is called with null.
        /// </summary>
        public PropertyGrid propertyGrid = null;
        public GroupBox propertyGridGroupBox = null;
        /// <summary>
        /// refreshControlTree stores the view it is given here and reuses it when called with null;
        /// refreshCanvas selects the tree node of the first selected control.
        /// </summary>
        public TreeView treeView = null;
        /// <summary>
        /// Rows are rebuilt by refreshLayerList, and each row's Tag holds the control node it
        /// represents.
        /// </summary>
        public ListView layerList = null;
        /// <summary>
        /// Set by initTaskSetUI. Row index i stands for taskSet.items[i], and both the editor
        /// handlers and refreshTaskSetList depend on that match.
        /// </summary>
        public ListView taskSetListView = null;
        public TabControl tabControl = null;
        /// <summary>
        /// The three editors show script1, script2 and script3 of the selected task set item;
        /// initTaskSetUI creates them.
        /// </summary>
        public JsEditor2 jsEditor1 = null;
        public JsEditor2 jsEditor2 = null;
        public JsEditor2 jsEditor3 = null;

        /// <summary>
        /// Undo stack: saveStatus pushes a snapshot taken before each edit, and rollBack pops from
        /// here.
        /// </summary>
        public BraverixStack<HistoryItem> history = new BraverixStack<HistoryItem>(50, true);
        /// <summary>
        /// Redo stack: rollBack pushes the state it replaces here, rollForward pops from it, and
        /// any new saveStatus snapshot clears it.
        /// </summary>
        public BraverixStack<HistoryItem> historyForward = new BraverixStack<HistoryItem>(50, true);
        /// <summary>
        /// Label of the state now on screen. rollBack and rollForward copy it onto the snapshot
        /// they push to the opposite stack and then replace it with the label of the restored
        /// snapshot.
        /// </summary>
        public string historyTitle = "";

        /// <summary>
        /// Assigns nothing, so every UI field stays null until the host sets it.
        /// </summary>
        public PageDesign()
        {
        }

        /// <summary>
        /// List of tree nodes used for selections. clone and assign copy node references into a new
        /// list, so reordering a clone leaves the user's selection order as it was.
        /// </summary>
        public class ControlList : List<Tree<Page.Control>>
        {
            /// <summary>
            /// Swaps an ancestor found later in the list ahead of its descendant. For each i, every
            /// later j that is an ancestor of this[i] is swapped to i. Moving code walks this
            /// order so parents are moved before their children.
            /// </summary>
            public void orderByClan()
            {
                Tree<Page.Control> temp;
                // Compares each i against every later j, swapping as it goes; for k selected
                // controls this costs k squared ancestor walks.
                for(int i = 0; i < Count-1; i++)
                {
                    for(int j = i+1; j < Count; j++)
                    {
                        // Walks up the parent chain of this[i] and stops at the root (null) or
                        // when this[j] turns out to be an ancestor.
                        temp = this[i];
                        while (true)
                        {
                            temp = temp.parent;
                            if (temp == null) break;
                            if (temp == this[j]) break;
                        }
                        // The loop ran to the root without meeting this[j], so this[j] is not an
                        // ancestor and the pair stays in order.
                        if(temp == null) continue;
                        temp = this[i];
                        this[i] = this[j];
                        this[j] = temp;
                    }
                }
            }
            /// <summary>
            /// Exchange sort by global Y, ascending; the &lt;= test leaves equal tops in their
            /// original order. Example with tops 30,10,20: i=0 swaps in 10 (10,30,20), then i=1
            /// swaps 30 and 20 (10,20,30). arrangeSelection uses it for vertical spreading.
            /// </summary>
            public void orderByTop()
            {
                Tree<Page.Control> temp;
                for (int i = 0; i < Count-1; i++)
                {
                    for (int j = i+1; j < Count; j++)
                    {
                        if (getGlobalPoint(this[i]).Y <=
                            getGlobalPoint(this[j]).Y)
                        {
                            continue;
                        }
                        temp = this[i];
                        this[i] = this[j];
                        this[j] = temp;
                    }
                }
            }
            /// <summary>
            /// Same exchange sort as orderByTop on global X; horizontal spreading in
            /// arrangeSelection relies on it.
            /// </summary>
            public void orderByLeft()
            {
                Tree<Page.Control> temp;
                for (int i = 0; i < Count-1; i++)
                {
                    for (int j = i+1; j < Count; j++)
                    {
                        if (getGlobalPoint(this[i]).X <=
                            getGlobalPoint(this[j]).X)
                        {
                            continue;
                        }
                        temp = this[i];
                        this[i] = this[j];
                        this[j] = temp;
                    }
                }
            }

            #region 函数:assign(克隆成指定对象的副本)
            /// <summary>
            /// Clears this list and then adds each reference from value in order; the nodes are
            /// shared, not duplicated.
            /// </summary>
            public void assign(ControlList value)
            {
                Clear();
                for (int i = 0; i < value.Count; i++)
                {
                    Add(value[i]);
                }
            }
            /// <summary>
            /// Gives a new list with the same node references; callers sort the clone so the
            /// original selection order is kept.
            /// </summary>
            public ControlList clone()
            {
                ControlList temp = new ControlList();
                temp.assign(this);
                return temp;
            }
            #endregion
        }

        /// <summary>
        /// Wires the task set list to three tab pages, each holding a new script editor. It must
        /// run before any task set handler, because those handlers dereference taskSetListView and
        /// the editors.
        /// </summary>
        public void initTaskSetUI(ListView listView,
            TabPage tabpage1, TabPage tabpage2, TabPage tabpage3)
        {
            taskSetListView = listView;

            listView.Dock = DockStyle.Fill;
            listView.FullRowSelect = true;
            listView.View = View.Details;
            // Keeps the selected row highlighted while focus is in one of the editors.
            listView.HideSelection = false;

            ColumnHeader columnHeader;
            // A single 300-pixel column; refreshTaskSetList writes each item's name into it.
            columnHeader = listView.Columns.Add("事务集名字");
            columnHeader.Width = 300;

            // Each editor's parent is its tab page; taskSetListView_SelectedIndexChanged later
            // reads jsEditor1.parent.Parent as the TabControl that holds the three pages.
            jsEditor1 = new JsEditor2();
            jsEditor1.parent = tabpage1;
            jsEditor2 = new JsEditor2();
            jsEditor2.parent = tabpage2;
            jsEditor3 = new JsEditor2();
            jsEditor3.parent = tabpage3;

            taskSetListView.SelectedIndexChanged += new EventHandler(taskSetListView_SelectedIndexChanged);

            // All three editors share one handler, which tells them apart by sender.
            jsEditor1.textChanged += new EventHandler(jsEditor_textChanged);
            jsEditor2.textChanged += new EventHandler(jsEditor_textChanged);
            jsEditor3.textChanged += new EventHandler(jsEditor_textChanged);
        }

        /// <summary>
        /// Writes the changed editor's text into script1, script2 or script3 of the item at the
        /// selected row's index. With no row selected the change is not stored anywhere.
        /// </summary>
        void jsEditor_textChanged(object sender, EventArgs e)
        {
            if (taskSetListView.SelectedItems.Count <= 0) return;
            if (sender == jsEditor1)
            {
                taskSet.items[taskSetListView.SelectedItems[0].Index].script1 = jsEditor1.text;
            }
            if (sender == jsEditor2)
            {
                taskSet.items[taskSetListView.SelectedItems[0].Index].script2 = jsEditor2.text;
            }
            if (sender == jsEditor3)
            {
                taskSet.items[taskSetListView.SelectedItems[0].Index].script3 = jsEditor3.text;
            }
        }
        /// <summary>
        /// Handles editors opened for a jsMix property. The editor's parent tab page carries a
        /// List&lt;object&gt; in Tag: [1] the control node, [2] the property name, and [0] the
        /// editor (read by jsMixOnClose). Each text change is written straight into that property
        /// as a string.
        /// </summary>
        public void jsMixTextChanged(object sender, EventArgs e)
        {
            TabPage tabPage = (sender as JsEditor2).parent as TabPage;
            Tree<Control> control = (tabPage.Tag as List<object>)[1] as Tree<Control>;
            string propertyName = (tabPage.Tag as List<object>)[2] as string;
            control.value.property.getItem(propertyName).value.asString = (sender as JsEditor2).text;
        }
        /// <summary>
        /// Stops the tab's editor and clears the tab's Tag and menu before removing it, so the closed
        /// tab no longer holds the control.
        /// </summary>
        public void jsMixOnClose(object sender, EventArgs e)
        {
            // The clicked menu item's Tag holds the tab page to close.
            TabPage tabPage = (sender as ToolStripItem).Tag as TabPage;
            ((tabPage.Tag as List<object>)[0] as JsEditor2).dispose();
            tabPage.Tag = null;
            tabPage.ContextMenuStrip = null;
            (tabPage.Parent as TabControl).TabPages.Remove(tabPage);
        }

        #region 函数: loadFromFile(从文件中加载页面)
        /// <summary>
        /// Loads through the base class, then recomputes the ratio properties from absolute
        /// positions for every control whose dockX and dockY are both something other than "ratio".
        /// Controls docked by ratio keep their stored ratios, because processDockLayout derives
        /// their rectangles from those ratios. The base result string is returned unchanged.
        /// </summary>
        public override string loadFromFile(string filename)
        {
            string ret = base.loadFromFile(filename);
            Tree<Control> cursor = controls.getFirst();
            // Only nodes returned by getNext are processed; the node returned by getFirst is
            // passed over.
            while ((cursor = controls.getNext()) != null)
            {
                if (cursor.value.property.getItem("dockX").value.asString.Equals("ratio") ||
                    cursor.value.property.getItem("dockY").value.asString.Equals("ratio"))
                {
                    continue;
                }
                processPositionRatio(cursor);
            }
            return ret;
        }
        #endregion

        #region 类:历史信息条目 HistoryItem
        /// <summary>
        /// One undo/redo step: the page serialized to XML plus the selection. The selection is
        /// stored as path-plus-name strings rather than node references, so it can be found again
        /// in the tree rebuilt by loadFromString.
        /// </summary>
        public class HistoryItem
        {
            /// <summary>
            /// Step label from saveStatus, or historyTitle for states captured by
            /// rollBack/rollForward; equals ignores it.
            /// </summary>
            public string text = "";
            public string xmlString = "";
            private List<string> selected = new List<string>();
            /// <summary>
            /// Replaces the stored selection with getPath(node) + name for each selected node, in
            /// selection order.
            /// </summary>
            public void saveSelected(ControlList selected)
            {
                this.selected.Clear();
                for(int i = 0; i < selected.Count; i++)
                {
                    this.selected.Add(getPath(selected[i]) + selected[i].value.name);
                }
            }
            /// <summary>
            /// Refills the given list by resolving each stored path under root. Paths that no
            /// longer resolve are skipped, so the restored selection can be shorter than the saved
            /// one.
            /// </summary>
            public void loadSelected(Tree<Page.Control> root, ControlList selected)
            {
                selected.Clear();
                for (int i = 0; i < this.selected.Count; i++)
                {
                    Tree<Page.Control> control = getControlByPathName(root, this.selected[i]);
                    if (control == null) continue;
                    selected.Add(control);
                }
            }

            #region 函数:equals(判断是否与另一个对象的值一样)
            /// <summary>
            /// Two steps are equal when the XML matches exactly and the selection paths match in
            /// count and order. saveStatus uses this to avoid pushing duplicates.
            /// </summary>
            public bool equals(HistoryItem item)
            {
                if (!xmlString.Equals(item.xmlString)) return false;
                if (selected.Count != item.selected.Count) return false;
                for (int i = 0; i < selected.Count; i++)
                {
                    if (!selected[i].Equals(item.selected[i])) return false;
                }
                return true;
            }
            #endregion
        }
        #endregion

        #region 函数: saveStatus(保存当前状态)
        /// <summary>
        /// Takes a snapshot of the page before an edit. If the snapshot equals the top of the undo
        /// stack nothing changes, so repeated mouse presses that edit nothing add no steps.
        /// Otherwise the redo stack is emptied and the snapshot is pushed.
        /// </summary>
        public void saveStatus(string text)
        {
            HistoryItem item = new HistoryItem();
            item.text = text;
            item.xmlString = saveToString();
            item.saveSelected(selected);

            BraverixStack<HistoryItem>.Item lastItem = history.getLastItem();
            if (lastItem != null)
            {
                if (lastItem.value.equals(item)) return;
            }

            // A new branch of edits makes the redo states unreachable, so they are dropped before
            // pushing.
            historyForward.clear();

            history.push(item);
        }
        #endregion

        #region 函数: rollBack(回滚)
        /// <summary>
        /// Undo. Returns quietly when the undo stack is empty. Otherwise the current page,
        /// selection and title go onto the redo stack first, so rollForward can come back, and then
        /// the popped snapshot is loaded.
        /// </summary>
        public void rollBack()
        {
            BraverixStack<HistoryItem>.Item item = history.pop();
            if (item == null) return;
            HistoryItem itemForward = new HistoryItem();
            itemForward.xmlString = saveToString();
            itemForward.text = historyTitle;
            itemForward.saveSelected(selected);
            historyForward.push(itemForward);

            // The XML must be loaded before loadSelected, because the selection paths are resolved
            // against the tree this call rebuilds.
            loadFromString(item.value.xmlString);
            item.value.loadSelected(controls, selected);
            historyTitle = item.value.text;
            // The grid, tree and canvas are rebuilt from scratch because every node object was
            // replaced by the reload.
            initPropertyGrid(propertyGrid);
            refreshControlTree(null);
            refreshCanvas(null);
        }
        #endregion

        #region 函数: rollForward(回滚前进)
        /// <summary>
        /// Redo; mirrors rollBack with the two stacks swapped, so the state it leaves goes back
        /// onto the undo stack.
        /// </summary>
        public void rollForward()
        {
            BraverixStack<HistoryItem>.Item item = historyForward.pop();
            if (item == null) return;
            HistoryItem itemBack = new HistoryItem();
            itemBack.xmlString = saveToString();
            itemBack.text = historyTitle;
            itemBack.saveSelected(selected);
            history.push(itemBack);

            loadFromString(item.value.xmlString);
            item.value.loadSelected(controls, selected);
            historyTitle = item.value.text;
            initPropertyGrid(propertyGrid);
            refreshControlTree(null);
            refreshCanvas(null);
        }
        #endregion

        #region 函数: taskSetListView_SelectedIndexChanged(事务集列表选中项改变事件)
        /// <summary>
        /// Loads the three scripts of the newly selected task set item into the editors, or clears
        /// all three when nothing is selected, then shows the first script tab.
        /// </summary>
        void taskSetListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (taskSetListView.SelectedItems.Count <= 0)
            {
                jsEditor1.text = "";
                jsEditor2.text = "";
                jsEditor3.text = "";
            }
            else
            {
                jsEditor1.text = taskSet.items[taskSetListView.SelectedItems[0].Index].script1;
                jsEditor2.text = taskSet.items[taskSetListView.SelectedItems[0].Index].script2;
                jsEditor3.text = taskSet.items[taskSetListView.SelectedItems[0].Index].script3;

                (jsEditor1.parent.Parent as TabControl).SelectedIndex = 0;
            }
        }
        #endregion

        #region 函数: removeSelected(移除被选控件)
        /// <summary>
        /// Deletes every selected control except the page root, taking one undo snapshot beforehand
        /// when there is anything to delete, and then empties the selection.
        /// </summary>
        public void removeSelected()
        {
            if (selected.Count > 0)
            {
                saveStatus("删除" + selected.Count + "个控件");
            }
            for (int i = 0; i < selected.Count; i++)
            {
                // divRoot is the page itself and stays.
                if (selected[i] != divRoot) controls.remove(selected[i]);
            }
            selected.Clear();

            refreshCanvas(null);
        }
        #endregion

        #region 函数: selectParent(选择上一级)
        /// <summary>
        /// Moves a single selection up one level. The parent chain ends at controls, the tree root
        /// above divRoot, so divRoot is the highest control this can reach. Escape calls it through
        /// tabPage_PreviewKeyDown.
        /// </summary>
        public void selectParent()
        {
            if (selected.Count != 1) return;
            saveStatus("选择父控件");
            // The undo snapshot is taken before these checks, so it exists even when the selection
            // cannot move up.
            if (selected[0].parent == null) return;
            if (selected[0].parent == controls) return;
            selected[0] = selected[0].parent;
            initPropertyGrid(propertyGrid);
            refreshLayerList();
            refreshCanvas(null);
        }
        #endregion

        #region 函数: processTableTitle(处理表格标题属性)
        /// <summary>
        /// For each TableTitle under divRoot: trims or extends its children to exactly columnCount
        /// TableTitleItem columns, sizes them by their heavy weights and lays them out left to
        /// right. If the title names an existing tableBody, the body's first row of TableBodyItem
        /// cells is aligned to the columns, and rowCount-1 further rows of Panel copies are built
        /// from those cells.
        /// </summary>
        void processTableTitle()
        {
            Tree<Control> cursor = null;
            while (true)
            {
                if (cursor == null)
                {
                    cursor = divRoot.getFirst();
                }
                else
                {
                    cursor = divRoot.getNext();
                }
                if (cursor == null) break;
                if (!cursor.value.type.Equals("TableTitle")) continue;

                //处理表格标题栏所有子控件，使子控件的类型类型必须为 TableTitleItem
                int i = 0;
                // Drops any child that is not a TableTitleItem; i moves forward only when a child
                // is kept, because RemoveAt shifts the rest down.
                while (i < cursor.children.Count)
                {
                    if (cursor.children[i].value.type.Equals("TableTitleItem"))
                    {
                        i++;
                        continue;
                    }
                    cursor.children.RemoveAt(i);
                }
                i = 0;
                double heavyAll = 0;
                // Removes columns beyond columnCount and sums the heavy weights of the columns
                // that remain.
                while (i < cursor.children.Count)
                {
                    if (i >= cursor.value.property.getItem("columnCount").value.asInt32)
                    {
                        cursor.children.RemoveAt(i);
                        continue;
                    }
                    heavyAll += cursor.children[i].value.property.getItem("heavy").value.asDouble;
                    i++;
                }
                // The average existing weight becomes the weight of each added column; with no
                // weight at all, 100 is used. Example: kept weights 30, 30 and 40 sum to 100, so
                // new columns get 33.33.
                if (heavyAll == 0) heavyAll = 100;
                if (cursor.children.Count > 0) heavyAll /= cursor.children.Count;
                // Appends new columns until columnCount is reached. Each gets an explicit
                // background that alternates by the column count after adding: even counts get
                // d0d0d0, odd counts f0f0f0.
                while (cursor.children.Count < cursor.value.property.getItem("columnCount").value.asInt32)
                {
                    Tree<Control> temp = cursor.add(new Control());
                    temp.value.type = "TableTitleItem";
                    initControlProperty(temp.value);
                    generateControlName(temp, false);
                    temp.value.property.getItem("heavy").value.asDouble = heavyAll;
                    temp.value.property.getItem("bgColorEnabled").value.asString = "true";
                    if (cursor.children.Count % 2 == 0)
                    {
                        temp.value.property.getItem("backgroundColor").value.asString = "d0d0d0";
                    }
                    else
                    {
                        temp.value.property.getItem("backgroundColor").value.asString = "f0f0f0";
                    }
                }

                //调整标题栏各子控件的宽度
                int widthAll = cursor.value.property.getItem("width").value.asInt32;
                // widthAll starts as the title's width. Columns whose heavyEnabled is "false" keep
                // their width and subtract it here; the remainder is shared among the weighted
                // columns.
                double widthRounding = 0;
                heavyAll = 0;
                i = 0;
                while (i < cursor.children.Count)
                {
                    if (cursor.children[i].value.property.getItem("heavyEnabled").value.asString.Equals("false"))
                    {
                        widthAll -= cursor.children[i].value.property.getItem("width").value.asInt32;
                    }
                    else
                    {
                        heavyAll += cursor.children[i].value.property.getItem("heavy").value.asDouble;
                    }
                    i++;
                }
                widthRounding = 0;
                i = 0;
                while (i < cursor.children.Count)
                {
                    // Only columns whose heavyEnabled is exactly "true" are resized; any other
                    // value is neither subtracted nor resized.
                    if (cursor.children[i].value.property.getItem("heavyEnabled").value.asString.Equals("true"))
                    {
                        // The rounding error is carried into the next column, so the widths add up
                        // to widthAll. Example: 100 px over three equal weights gives 33.33 → 33
                        // (carry +0.33), then 33.67 → 34 (carry -0.33), then 33.0 → 33, for a
                        // total of 100.
                        double tempWidth =
                            cursor.children[i].value.property.getItem("heavy").value.asDouble /
                            heavyAll * widthAll + widthRounding;
                        widthRounding = tempWidth - Convert.ToInt32(tempWidth);
                        cursor.children[i].value.property.getItem("width").value.asInt32 =
                            Convert.ToInt32(tempWidth);
                    }
                    i++;
                }
                // Columns are placed end to end from x 0, at top 0 and at the title's full height;
                // coordinates are relative to the title.
                int tempLeft = 0;
                i = 0;
                while (i < cursor.children.Count)
                {
                    cursor.children[i].value.property.getItem("height").value.asInt32 =
                        cursor.value.property.getItem("height").value.asInt32;
                    cursor.children[i].value.property.getItem("top").value.asInt32 = 0;
                    cursor.children[i].value.property.getItem("left").value.asInt32 = tempLeft;
                    tempLeft += cursor.children[i].value.property.getItem("width").value.asInt32;
                    i++;
                }
                // An empty tableBody name, or a name with no matching control, ends the work for
                // this title after the column layout.
                if (cursor.value.property.getItem("tableBody").value.asString.Length == 0) continue;
                Tree<Control> tableBody =
                    getControlByName(divRoot, cursor.value.property.getItem("tableBody").value.asString);
                if (tableBody == null) continue;

                // Back-link, so the body knows which title drives it.
                tableBody.value.property.getItem("tableTitle").value.asString = cursor.value.name;

                // Splits the body's height into rowCount rows with the same rounding carry.
                // Example: height 100 with 3 rows gives heights 33, 34, 33 and tops 0, 33, 67.
                // With rowCount 0 both lists stay empty.
                List<int> cellHeight = new List<int>();
                List<int> cellTop = new List<int>();
                widthRounding = 0;
                i = 0;
                while (i < tableBody.value.property.getItem("rowCount").value.asInt32)
                {
                    double tempHeight =
                        Convert.ToDouble(tableBody.value.property.getItem("height").value.asInt32) /
                        tableBody.value.property.getItem("rowCount").value.asInt32 + widthRounding;
                    widthRounding = tempHeight - Convert.ToInt32(tempHeight);
                    cellHeight.Add(Convert.ToInt32(tempHeight));
                    if (i == 0)
                    {
                        cellTop.Add(0);
                    }
                    else
                    {
                        cellTop.Add(cellTop[i - 1] + cellHeight[i - 1]);
                    }
                    i++;
                }
                // First-row cells take indexes 0 to columnCount-1. A missing cell is appended; a
                // child that is not a TableBodyItem gets a new cell inserted in front of it, which
                // pushes the others back; otherwise the existing cell is reused.
                i = 0;
                while (i < cursor.children.Count)
                {
                    Tree<Control> cell;
                    if (i >= tableBody.children.Count)
                    {
                        cell = tableBody.add(new Control());
                        cell.value.type = "TableBodyItem";
                        initControlProperty(cell.value);
                        generateControlName(cell, false);
                        cell.value.property.getItem("bgColorEnabled").value.asString = "true";
                        cell.value.property.getItem("backgroundColor").value.asString =
                            cursor.children[i].value.property.getItem("backgroundColor").value.asString;
                    }
                    else
                    {
                        if (!tableBody.children[i].value.type.Equals("TableBodyItem"))
                        {
                            cell = tableBody.insert(i, new Control());
                            cell.value.type = "TableBodyItem";
                            initControlProperty(cell.value);
                            generateControlName(cell, false);
                            cell.value.property.getItem("bgColorEnabled").value.asString = "true";
                            cell.value.property.getItem("backgroundColor").value.asString =
                                cursor.children[i].value.property.getItem("backgroundColor").value.asString;
                        }
                        else
                        {
                            cell = tableBody.children[i];
                        }
                    }
                    // Each first-row cell copies its column's left and width and takes the first
                    // row's height, or 0 when there are no rows.
                    cell.value.property.getItem("left").value.asInt32 = cursor.children[i].value.property.getItem("left").value.asInt32;
                    cell.value.property.getItem("width").value.asInt32 = cursor.children[i].value.property.getItem("width").value.asInt32;
                    cell.value.property.getItem("top").value.asInt32 = 0;
                    cell.value.property.getItem("height").value.asInt32 = cellHeight.Count > 0 ? cellHeight[0] : 0;
                    i++;
                }
                // Indexes from columnCount up to columnCount*rowCount hold the Panels of the later
                // rows. Children that are missing or are not Panels are created in place.
                i = cursor.children.Count;
                while (i < cursor.children.Count * tableBody.value.property.getItem("rowCount").value.asInt32)
                {
                    Tree<Control> temp;
                    if (i >= tableBody.children.Count)
                    {
                        temp = tableBody.add(new Control());
                        temp.value.type = "Panel";
                        generateControlName(temp, true);
                        initControlProperty(temp.value);

                    }
                    else
                    {
                        if (!tableBody.children[i].value.type.Equals("Panel"))
                        {
                            temp = tableBody.insert(i, new Control());
                            temp.value.type = "Panel";
                            generateControlName(temp, true);
                            initControlProperty(temp.value);
                        }
                        else
                        {
                            temp = tableBody.children[i];
                        }
                    }
                    // Splits the index into grid coordinates. Example: with 3 columns, i = 7 gives
                    // column 1, row 2.
                    int columnNo = i % cursor.children.Count;
                    int rowNo = i / cursor.children.Count;
                    // The panel takes all properties of the first-row cell in its column, then
                    // loses the ones filed under the TableBodyItem category.
                    temp.value.property.assign(tableBody.children[columnNo].value.property);
                    temp.value.property.deleteCategory("TableBodyItem");
                    // The panel's children are rebuilt from the template cell on every pass, so
                    // changes made directly inside a row panel are replaced by the template's
                    // content.
                    temp.children.Clear();
                    // Walks the template cell's descendants with its cursor; the node returned by
                    // getFirst is not copied, only those from getNext.
                    tableBody.children[columnNo].getFirst();
                    while (tableBody.children[columnNo].getNext() != null)
                    {
                        // Recreates each descendant at the same relative place under the panel by
                        // swapping the template's name for the panel's name inside its path, then
                        // puts a clone of the descendant's value there.
                        Tree<Control> newPanelChild =
                            createPath(controls,
                              (getPath(tableBody.children[columnNo].current) + tableBody.children[columnNo].current.value.name).Replace(
                                "/" + tableBody.children[columnNo].value.name + "/",
                                "/" + temp.value.name + "/"));
                        newPanelChild.value = tableBody.children[columnNo].current.value.clone();
                    }
                    // Every cloned descendant is renamed through generateControlName with true,
                    // the same way the panel itself was named.
                    temp.getFirst();
                    while (temp.getNext() != null)
                    {
                        generateControlName(temp.current, true);
                    }
                    temp.value.property.getItem("left").value.asInt32 =
                        tableBody.children[columnNo].value.property.getItem("left").value.asInt32;
                    temp.value.property.getItem("width").value.asInt32 =
                        tableBody.children[columnNo].value.property.getItem("width").value.asInt32;
                    // Row position and height come from the lists computed above; left and width
                    // follow the first-row cell of the same column.
                    temp.value.property.getItem("top").value.asInt32 = cellTop[rowNo];
                    temp.value.property.getItem("height").value.asInt32 = cellHeight[rowNo];
                    i++;
                }
                // Trims children beyond columnCount*rowCount from the end of the body.
                while (tableBody.children.Count > cursor.children.Count * tableBody.value.property.getItem("rowCount").value.asInt32)
                {
                    tableBody.children.RemoveAt(tableBody.children.Count - 1);
                }

                // With lockTableBody "true", the body takes the title's left and width and sits
                // directly under the title.
                if (cursor.value.property.getItem("lockTableBody").value.asString.Equals("true"))
                {
                    tableBody.value.property.getItem("width").value.asInt32 =
                        cursor.value.property.getItem("width").value.asInt32;
                    tableBody.value.property.getItem("left").value.asInt32 =
                        cursor.value.property.getItem("left").value.asInt32;
                    tableBody.value.property.getItem("top").value.asInt32 =
                        cursor.value.property.getItem("top").value.asInt32 + cursor.value.property.getItem("height").value.asInt32;
                }
            }
        }
        #endregion

        #region 函数: processDockLayout(处理对齐模式和布局管理)
        /// <summary>
        /// Computes each control's rectangle from its dock, ratio, binding and minimum-size
        /// properties and writes back the ones that changed. Because a control depends on its
        /// parent and on controls it is bound to, which may themselves move later in the same pass,
        /// the whole pass repeats until one pass changes nothing. It also manages LayoutX/LayoutY
        /// children and, at the end, sizes the picture box to divRoot.
        /// </summary>
        void processDockLayout()
        {
            // cursor is null again whenever the inner loop ends, so each repeat pass starts over
            // from divRoot.getFirst.
            Tree<Control> cursor = null;
            Rectangle rect;
            Rectangle rect2 = new Rectangle();
            bool flagRepeat = true;
            while (flagRepeat)
            {
                flagRepeat = false;
                while (true)
                {
                    if (cursor == null)
                    {
                        cursor = divRoot.getFirst();
                    }
                    else
                    {
                        cursor = divRoot.getNext();
                    }
                    if (cursor == null) break;
                    Tree<Control> cursor2 = null;
                    // rect3 is used as four margins rather than a rectangle: X is the left margin,
                    // Y the top, Width the right and Height the bottom.
                    rect = getRect(cursor);
                    Rectangle rect3 = getOuterRect(cursor);
                    Rectangle parentRect = new Rectangle();
                    // divRoot is laid out against the client size of the picture box's parent;
                    // every other control uses its parent's rectangle, of which only Width and
                    // Height are read.
                    if (cursor == divRoot)
                    {
                        parentRect.X = 0;
                        parentRect.Y = 0;
                        parentRect.Width = pictureBox.Parent.Width;
                        parentRect.Height = pictureBox.Parent.Height;
                    }
                    else
                    {
                        parentRect = getRect(cursor.parent);
                    }

                    // Layout items are positioned by their LayoutX/LayoutY parent further down, so
                    // docking and binding skip them.
                    if (cursor.value.type.Equals("LayoutXItem") ||
                        cursor.value.type.Equals("LayoutYItem")) continue;

                    // A TableTitle linked to an existing body drags the body along vertically:
                    // cursor2 and rect2 become the body and its rectangle, and the dockY cases
                    // below place both.
                    if (cursor.value.type.Equals("TableTitle") &&
                        cursor.value.property.getItem("tableBody").value.asString.Length > 0)
                    {
                        cursor2 = getControlByName(divRoot, cursor.value.property.getItem("tableBody").value.asString);
                        if (cursor2 != null)
                        {
                            cursor2.value.property.getItem("tableTitle").value.asString = cursor.value.name;
                            rect2 = getRect(cursor2);
                        }
                    }
                    string dockX = cursor.value.property.getItem("dockX").value.asString;
                    double pos1;
                    // dockX modes; any other value leaves X and Width as they were.
                    if (dockX.Equals("left"))
                    {
                        rect.X = rect3.X;
                    }
                    else if (dockX.Equals("right"))
                    {
                        // Right dock. Example: parent width 800, control width 200, right margin
                        // 10 gives X = 590.
                        rect.X = parentRect.Width - rect.Width - rect3.Width;
                    }
                    else if (dockX.Equals("center"))
                    {
                        // Centers, then shifts by half the difference between the left and right
                        // margins. Example: parent 800, width 200, margins 10 and 30 gives 300 + 5
                        // - 15 = 290.
                        rect.X = (parentRect.Width - rect.Width) / 2 + rect3.X / 2 - rect3.Width / 2;
                    }
                    else if (dockX.Equals("fill"))
                    {
                        // Fill spans the parent minus both margins; with lockRatio the height
                        // follows as width × sizeRatio, where sizeRatio is height/width from
                        // processPositionRatio.
                        rect.X = rect3.X;
                        rect.Width = parentRect.Width - rect3.X - rect3.Width;
                        if (cursor.value.property.getItem("lockRatio").value.asString.Equals("true"))
                        {
                            rect.Height = Convert.ToInt32(rect.Width * cursor.value.property.getItem("sizeRatio").value.asDouble);
                        }
                    }
                    else if (dockX.Equals("ratio"))
                    {
                        // Ratio docking uses the parent's stored width and height properties (not
                        // parentRect) and never applies to divRoot.
                        if (!cursor.value.name.Equals("divRoot"))
                        {
                            pos1 = cursor.value.property.getItem("widthRatio").value.asDouble * cursor.parent.value.property.getItem("width").value.asInt32;
                            if (cursor.value.property.getItem("lockRatio").value.asString.Equals("true"))
                            {
                                // With lockRatio the width is the largest that keeps the aspect
                                // ratio inside the ratio box, and X centers it there. Example:
                                // parent 1000×500, leftRatio 0.1, widthRatio 0.4, heightRatio 0.5,
                                // sizeRatio 1 gives width min(400, 250) = 250 and X = 0.3×1000 -
                                // 125 = 175.
                                rect.Width = Convert.ToInt32(
                                    Math.Min(
                                        pos1,
                                        cursor.value.property.getItem("heightRatio").value.asDouble * cursor.parent.value.property.getItem("height").value.asInt32 /
                                        cursor.value.property.getItem("sizeRatio").value.asDouble));
                                rect.X = Convert.ToInt32(
                                        (cursor.value.property.getItem("leftRatio").value.asDouble +
                                        cursor.value.property.getItem("widthRatio").value.asDouble / 2) * cursor.parent.value.property.getItem("width").value.asInt32 -
                                        rect.Width / 2);
                            }
                            else
                            {
                                // Without lockRatio the box is used as is: X = leftRatio × parent
                                // width, Width = widthRatio × parent width.
                                rect.X = Convert.ToInt32(cursor.value.property.getItem("leftRatio").value.asDouble * cursor.parent.value.property.getItem("width").value.asInt32);
                                rect.Width = Convert.ToInt32(pos1);
                            }
                        }
                    }

                    // dockY modes. When a linked table body exists, the title and body are placed
                    // as a stack, with the body directly under the title.
                    string dockY = cursor.value.property.getItem("dockY").value.asString;
                    if (dockY.Equals("top"))
                    {
                        if (cursor2 != null)
                        {
                            rect.Y = rect3.Y;
                            rect2.Y = rect.Height + rect3.Y;
                        }
                        else
                        {
                            rect.Y = rect3.Y;
                        }
                    }
                    else if (dockY.Equals("bottom"))
                    {
                        // Bottom dock: the title goes high enough that the title plus the body end
                        // at the bottom margin.
                        if (cursor2 != null)
                        {
                            rect.Y = parentRect.Height - rect.Height - rect2.Height - rect3.Height;
                            rect2.Y = rect.Y + rect.Height;
                        }
                        else
                        {
                            rect.Y = parentRect.Height - rect.Height - rect3.Height;
                        }
                    }
                    else if (dockY.Equals("center"))
                    {
                        // Centers the control, or the title and body stack, and then shifts by
                        // half the difference between the top and bottom margins.
                        if (cursor2 != null)
                        {
                            rect.Y = (parentRect.Height - rect.Height - rect2.Height) / 2;
                            rect2.Y = rect.Y + rect.Height;
                        }
                        else
                        {
                            rect.Y = (parentRect.Height - rect.Height) / 2;
                        }
                        rect.Y += rect3.Y / 2 - rect3.Height / 2;
                    }
                    else if (dockY.Equals("fill"))
                    {
                        // With a body, fill keeps the title's height and stretches the body over
                        // the rest; without one, the control itself fills between the margins.
                        if (cursor2 != null)
                        {
                            rect.Y = rect3.Y;
                            rect2.Y = rect.Height + rect3.Y;
                            rect2.Height = parentRect.Height - rect.Height - rect3.Y - rect3.Height;
                        }
                        else
                        {
                            rect.Y = rect3.Y;
                            rect.Height = parentRect.Height - rect3.Y - rect3.Height;
                        }
                    }
                    else if (dockY.Equals("ratio"))
                    {
                        if (!cursor.value.name.Equals("divRoot"))
                        {
                            pos1 = cursor.value.property.getItem("heightRatio").value.asDouble * cursor.parent.value.property.getItem("height").value.asInt32;
                            if (cursor.value.property.getItem("lockRatio").value.asString.Equals("true"))
                            {
                                // Vertical counterpart of the lockRatio width case: the height is
                                // capped by widthRatio × parent width × sizeRatio, and the
                                // rectangle is centered in the ratio box.
                                rect.Height = Convert.ToInt32(
                                    Math.Min(
                                        pos1,
                                        cursor.value.property.getItem("widthRatio").value.asDouble * cursor.parent.value.property.getItem("width").value.asInt32 *
                                        cursor.value.property.getItem("sizeRatio").value.asDouble));
                                rect.Y = Convert.ToInt32(
                                        (cursor.value.property.getItem("topRatio").value.asDouble +
                                        cursor.value.property.getItem("heightRatio").value.asDouble / 2) * cursor.parent.value.property.getItem("height").value.asInt32 -
                                        rect.Height / 2);
                            }
                            else
                            {
                                rect.Y = Convert.ToInt32(cursor.value.property.getItem("topRatio").value.asDouble * cursor.parent.value.property.getItem("height").value.asInt32);
                                rect.Height = Convert.ToInt32(pos1);
                            }
                        }
                    }

                    // bindControl names any control under divRoot. Binding runs after docking, so
                    // a bound edge overrides the docked value. The target's getRect values are
                    // used as they are, with no conversion between different parents.
                    Tree<Control> cursor3 = null;
                    if (cursor.value.property.getItem("bindControl").value.asString.Length > 0)
                    {
                        cursor3 = getControlByName(divRoot, cursor.value.property.getItem("bindControl").value.asString);

                    }
                    if (cursor3 != null)
                    {
                        Rectangle rect4 = getRect(cursor3);
                        string temp2 = cursor.value.property.getItem("bindLeft").value.asString;
                        // bindLeft puts the left edge at the target's left, center or right plus
                        // this control's left margin.
                        if (temp2.Equals("left"))
                        {
                            rect.X = rect4.X + rect3.X;
                        }
                        else if (temp2.Equals("center"))
                        {
                            rect.X = rect4.X + rect4.Width / 2 + rect3.X;
                        }
                        else if (temp2.Equals("right"))
                        {
                            rect.X = rect4.Right + rect3.X;
                        }
                        // bindRight moves the whole control when bindLeft is "disabled"; otherwise
                        // it stretches the width. Example: target right edge 300, X 150 and right
                        // margin 10 give width 300 - 10 - 150 = 140.
                        temp2 = cursor.value.property.getItem("bindRight").value.asString;
                        if (temp2.Equals("left"))
                        {
                            if (cursor.value.property.getItem("bindLeft").value.asString.Equals("disabled"))
                            {
                                rect.X = rect4.X - rect3.Width - rect.Width;
                            }
                            else
                            {
                                rect.Width = rect4.X - rect3.Width - rect.X;
                            }
                        }
                        else if (temp2.Equals("center"))
                        {
                            if (cursor.value.property.getItem("bindLeft").value.asString.Equals("disabled"))
                            {
                                rect.X = rect4.X + rect4.Width / 2 - rect3.Width - rect.Width;
                            }
                            else
                            {
                                rect.Width = rect4.X + rect4.Width / 2 - rect3.Width - rect.X;
                            }
                        }
                        else if (temp2.Equals("right"))
                        {
                            if (cursor.value.property.getItem("bindLeft").value.asString.Equals("disabled"))
                            {
                                rect.X = rect4.Right - rect3.Width - rect.Width;
                            }
                            else
                            {
                                rect.Width = rect4.Right - rect3.Width - rect.X;
                            }
                        }
                        // bindTop and bindBottom repeat the same pattern vertically, with "top",
                        // "center" and "bottom" as anchors.
                        temp2 = cursor.value.property.getItem("bindTop").value.asString;
                        if (temp2.Equals("top"))
                        {
                            rect.Y = rect4.Y + rect3.Y;
                        }
                        else if (temp2.Equals("center"))
                        {
                            rect.Y = rect4.Y + rect4.Height / 2 + rect3.Y;
                        }
                        else if (temp2.Equals("bottom"))
                        {
                            rect.Y = rect4.Bottom + rect3.Y;
                        }
                        temp2 = cursor.value.property.getItem("bindBottom").value.asString;
                        if (temp2.Equals("top"))
                        {
                            if (cursor.value.property.getItem("bindTop").value.asString.Equals("disabled"))
                            {
                                rect.Y = rect4.Y - rect3.Height - rect.Height;
                            }
                            else
                            {
                                rect.Height = rect4.Y - rect3.Height - rect.Y;
                            }
                        }
                        else if (temp2.Equals("center"))
                        {
                            if (cursor.value.property.getItem("bindTop").value.asString.Equals("disabled"))
                            {
                                rect.Y = rect4.Y + rect4.Height / 2 - rect3.Height - rect.Height;
                            }
                            else
                            {
                                rect.Height = rect4.Y + rect4.Height / 2 - rect3.Height - rect.Y;
                            }
                        }
                        else if (temp2.Equals("bottom"))
                        {
                            if (cursor.value.property.getItem("bindTop").value.asString.Equals("disabled"))
                            {
                                rect.Y = rect4.Bottom - rect3.Height - rect.Height;
                            }
                            else
                            {
                                rect.Height = rect4.Bottom - rect3.Height - rect.Y;
                            }
                        }
                    }

                    // With a body, minWidth applies to both title and body widths but minHeight
                    // only to the body; without a body, both apply to the control. A value of 0 or
                    // less means no minimum.
                    if (cursor2 != null)
                    {
                        int miniWidth = cursor.value.property.getItem("minWidth").value.asInt32;
                        if (miniWidth > 0 && rect2.Width < miniWidth) rect2.Width = miniWidth;
                        if (miniWidth > 0 && rect.Width < miniWidth) rect.Width = miniWidth;
                        int miniHeight = cursor.value.property.getItem("minHeight").value.asInt32;
                        if (miniHeight > 0 && rect2.Height < miniHeight) rect2.Height = miniHeight;
                    }
                    else
                    {
                        int miniWidth = cursor.value.property.getItem("minWidth").value.asInt32;
                        if (miniWidth > 0 && rect.Width < miniWidth) rect.Width = miniWidth;
                        int miniHeight = cursor.value.property.getItem("minHeight").value.asInt32;
                        if (miniHeight > 0 && rect.Height < miniHeight) rect.Height = miniHeight;
                    }

                    // Only real changes are written back, and each one requests another pass.
                    // Children changed through setRect are picked up on the next pass.
                    if (!getRect(cursor).Equals(rect))
                    {
                        setRect(cursor, rect);
                        flagRepeat = true;
                    }
                    if (cursor2 != null)
                    {
                        if (!getRect(cursor2).Equals(rect2))
                        {
                            setRect(cursor2, rect2);
                            flagRepeat = true;
                        }
                    }

                    // LayoutX spreads its LayoutXItem children across its width; LayoutY stacks
                    // LayoutYItem children down its height. The steps match the table title
                    // columns, with fieldCount in place of columnCount. Item sizes are written
                    // straight into properties, so they do not set flagRepeat.
                    if (cursor.value.type.Equals("LayoutX") || cursor.value.type.Equals("LayoutY"))
                    {
                        int i = 0;
                        while (i < cursor.children.Count)
                        {
                            if (cursor.value.type.Equals("LayoutX") &&
                                cursor.children[i].value.type.Equals("LayoutXItem"))
                            {
                                i++;
                                continue;
                            }
                            else if (cursor.value.type.Equals("LayoutY") &&
                                cursor.children[i].value.type.Equals("LayoutYItem"))
                            {
                                i++;
                                continue;
                            }
                            cursor.children.RemoveAt(i);
                        }
                        i = 0;
                        double heavyAll = 0;
                        while (i < cursor.children.Count)
                        {
                            if (i >= cursor.value.property.getItem("fieldCount").value.asInt32)
                            {
                                cursor.children.RemoveAt(i);
                                continue;
                            }
                            heavyAll += cursor.children[i].value.property.getItem("heavy").value.asDouble;
                            i++;
                        }
                        if (heavyAll == 0) heavyAll = 100;
                        if (cursor.children.Count > 0) heavyAll /= cursor.children.Count;
                        // Added items take the average existing weight (or 100) and a background
                        // that alternates between d0d0d0 and f0f0f0.
                        while (cursor.children.Count < cursor.value.property.getItem("fieldCount").value.asInt32)
                        {
                            Tree<Control> temp2 = cursor.add(new Control());
                            if (cursor.value.type.Equals("LayoutX"))
                            {
                                temp2.value.type = "LayoutXItem";
                            }
                            else
                            {
                                temp2.value.type = "LayoutYItem";
                            }
                            initControlProperty(temp2.value);
                            generateControlName(temp2, false);
                            temp2.value.property.getItem("heavy").value.asDouble = heavyAll;
                            temp2.value.property.getItem("bgColorEnabled").value.asString = "true";
                            if (cursor.children.Count % 2 == 0)
                            {
                                temp2.value.property.getItem("backgroundColor").value.asString = "d0d0d0";
                            }
                            else
                            {
                                temp2.value.property.getItem("backgroundColor").value.asString = "f0f0f0";
                            }
                        }

                        int axisLength;
                        if (cursor.value.type.Equals("LayoutX"))
                        {
                            axisLength = cursor.value.property.getItem("width").value.asInt32;
                        }
                        else
                        {
                            axisLength = cursor.value.property.getItem("height").value.asInt32;
                        }
                        // Example for LayoutY, height 300, with items fixed 60, weight 1 and
                        // weight 3: the axis left for weights is 240, so the heights are 60, 60
                        // and 180 and the tops 0, 60 and 120.
                        double axisRounding = 0;
                        heavyAll = 0;
                        i = 0;
                        while (i < cursor.children.Count)
                        {
                            if (cursor.children[i].value.property.getItem("heavyEnabled").value.asString.Equals("false"))
                            {
                                if (cursor.value.type.Equals("LayoutX"))
                                {
                                    axisLength -= cursor.children[i].value.property.getItem("width").value.asInt32;
                                }
                                else
                                {
                                    axisLength -= cursor.children[i].value.property.getItem("height").value.asInt32;
                                }
                            }
                            else
                            {
                                heavyAll += cursor.children[i].value.property.getItem("heavy").value.asDouble;
                            }
                            i++;
                        }
                        axisRounding = 0;
                        i = 0;
                        while (i < cursor.children.Count)
                        {
                            if (cursor.children[i].value.property.getItem("heavyEnabled").value.asString.Equals("true"))
                            {
                                // Same rounding carry as in processTableTitle, so the weighted
                                // sizes add up to the remaining axis length.
                                double tempAxisLength =
                                    cursor.children[i].value.property.getItem("heavy").value.asDouble /
                                    heavyAll * axisLength + axisRounding;
                                axisRounding = tempAxisLength - Convert.ToInt32(tempAxisLength);
                                if (cursor.value.type.Equals("LayoutX"))
                                {
                                    cursor.children[i].value.property.getItem("width").value.asInt32 =
                                        Convert.ToInt32(tempAxisLength);
                                }
                                else
                                {
                                    cursor.children[i].value.property.getItem("height").value.asInt32 =
                                        Convert.ToInt32(tempAxisLength);
                                }
                            }
                            i++;
                        }
                        // Items are placed end to end along the axis from 0 and stretched to the
                        // layout's full size on the other axis.
                        int tempAxis = 0;
                        i = 0;
                        while (i < cursor.children.Count)
                        {
                            if (cursor.value.type.Equals("LayoutX"))
                            {
                                cursor.children[i].value.property.getItem("height").value.asInt32 =
                                    cursor.value.property.getItem("height").value.asInt32;
                                cursor.children[i].value.property.getItem("top").value.asInt32 = 0;
                                cursor.children[i].value.property.getItem("left").value.asInt32 = tempAxis;
                                tempAxis += cursor.children[i].value.property.getItem("width").value.asInt32;
                            }
                            else
                            {
                                cursor.children[i].value.property.getItem("width").value.asInt32 =
                                    cursor.value.property.getItem("width").value.asInt32;
                                cursor.children[i].value.property.getItem("left").value.asInt32 = 0;
                                cursor.children[i].value.property.getItem("top").value.asInt32 = tempAxis;
                                tempAxis += cursor.children[i].value.property.getItem("height").value.asInt32;
                            }
                            i++;
                        }
                    }
                }
            }

            // Once the layout is stable, the picture box takes divRoot's size and position
            // (clamped at 0), offset by the tab page's AutoScrollPosition, which is negative while
            // scrolled.
            rect = getRect(divRoot);
            rect.X = Math.Max(0, rect.X);
            rect.Y = Math.Max(0, rect.Y);
            pictureBox.Left = (pictureBox.Parent as TabPage).AutoScrollPosition.X + rect.X;
            pictureBox.Top = (pictureBox.Parent as TabPage).AutoScrollPosition.Y + rect.Y;
            pictureBox.Width = rect.Width;
            pictureBox.Height = rect.Height;
        }
        #endregion

        #region 函数: refreshCanvas(刷新画布)
        /// <summary>
        /// One-shot switch: drags and arrow-key nudges set it to false so the next refreshCanvas
        /// skips processTableTitle, and refreshCanvas sets it back to true after skipping.
        /// </summary>
        bool refreshCanvasProcessTable = true;
        /// <summary>
        /// Repaints the page. canvasDest may be an existing Graphics; when it is null, the picture
        /// box's own Graphics is created for this call and disposed afterwards. Drawing goes to a
        /// bitmap the size of the visible tab page area and is copied at the current scroll offset.
        /// </summary>
        public void refreshCanvas(Graphics canvasDest)
        {
            // Docking runs before the table pass, so the table pass sees the sizes docking just
            // produced; changes made by processTableTitle reach docking only on the next refresh.
            processDockLayout();

            if (refreshCanvasProcessTable)
            {
                processTableTitle();
            }
            else
                refreshCanvasProcessTable = true;

            // Keeps the tree view's highlighted node on the first selected control, using the node
            // stored by refreshControlTree.
            if (selected.Count > 0)
            {
                treeView.SelectedNode = selected[0].value.displayTreeNode as TreeNode;
            }

            Bitmap canvasSurface =
                new Bitmap(pictureBox.Parent.Width, pictureBox.Parent.Height);
            Graphics canvas = Graphics.FromImage(canvasSurface);
            // Controls are painted in getFirst/getNext order, so later nodes paint over earlier
            // ones; getControlByXY picks hits in the same order.
            Tree<Control> cursor = null;
            while (true)
            {
                if (cursor == null)
                {
                    cursor = divRoot.getFirst();
                }
                else
                {
                    cursor = divRoot.getNext();
                }
                if (cursor == null)
                {
                    break;
                }
                if (cursor != divRoot)
                {
                    // Hidden controls are skipped; divRoot is always drawn.
                    if (!getVisible(cursor)) continue;
                }
                Rectangle parentRect;
                if (cursor == divRoot)
                {
                    parentRect = getGlobalRect(cursor);
                }
                else
                {
                    parentRect = getGlobalRect(cursor.parent);
                }
                // outerRect becomes the parent's rectangle intersected with every ancestor's
                // rectangle up to divRoot. It is the clip region, so a control is cut off by every
                // enclosing control, not only its parent.
                Tree<Control> cursor2 = cursor;
                Rectangle outerRect = parentRect;
                while (cursor2 != divRoot)
                {
                    cursor2 = cursor2.parent;
                    outerRect.Intersect(getGlobalRect(cursor2));
                }
                // Page coordinates become bitmap coordinates by subtracting the scroll position,
                // because the bitmap covers only the visible part of the tab page.
                parentRect.X -= (pictureBox.Parent as TabPage).HorizontalScroll.Value;
                parentRect.Y -= (pictureBox.Parent as TabPage).VerticalScroll.Value;
                outerRect.X -= (pictureBox.Parent as TabPage).HorizontalScroll.Value;
                outerRect.Y -= (pictureBox.Parent as TabPage).VerticalScroll.Value;
                Rectangle rect = getGlobalRect(cursor);
                rect.X -= (pictureBox.Parent as TabPage).HorizontalScroll.Value;
                rect.Y -= (pictureBox.Parent as TabPage).VerticalScroll.Value;
                // Controls entirely outside the visible area draw nothing, including their
                // selection fill.
                if (!rect.IntersectsWith(new Rectangle(0, 0, pictureBox.Parent.Width, pictureBox.Parent.Height)))
                {
                    continue;
                }

                if (cursor.value.property.getItem("bgColorEnabled").value.asString.Equals("true"))
                {
                    canvas.ResetClip();
                    canvas.SetClip(outerRect);

                    // backgroundColor is parsed as hexadecimal RRGGBB. The alpha property is
                    // treated as transparency: 0 gives opaque 255 and 1 gives 0. Example: 0.25
                    // gives 0.75 × 255 = 191.25, which becomes 191, clamped to 0–255.
                    int value =
                        Convert.ToInt32(cursor.value.property.getItem("backgroundColor").value.asString, 16);
                    int alpha;
                    alpha = Convert.ToInt32((1 - cursor.value.property.getItem("alpha").value.asDouble) * 255);
                    alpha = Math.Max(0, Math.Min(255, alpha));
                    canvas.FillRectangle(
                        new SolidBrush(
                            Color.FromArgb(
                                (byte)Convert.ToByte(alpha),
                                (value & 0xff0000) >> 16,
                                (value & 0xff00) >> 8, value & 0xff)),
                        new Rectangle(rect.X, rect.Y,
                            cursor.value.property.getItem("width").value.asInt32,
                            cursor.value.property.getItem("height").value.asInt32));
                }

                // The image path is the project's disk path with a trailing backslash, followed by
                // the stored relative file name.
                if (cursor.value.property.getItem("backgroundImg").value.asString.Length > 0)
                {
                    drawBackgroundImg(canvas, outerRect, rect,
                        StringFunc.addRearChar(Solution.getDiskPath(projectItem), '\\') +
                        cursor.value.property.getItem("backgroundImg").value.asString,
                        cursor.value.property.getItem("backgroundImgMode").value.asString);
                }

                // A RichEdit always gets the "richedit" skin, overwriting whatever backgroundSkin
                // held.
                if (cursor.value.type.Equals("RichEdit"))
                {
                    cursor.value.property.getItem("backgroundSkin").value.asString = "richedit";
                }
                if (cursor.value.property.getItem("backgroundSkin").value.asString.Length > 0)
                {
                    drawBackgroundSkin(canvas, outerRect, rect, cursor.value.property.getItem("backgroundSkin").value.asString);
                }

                // Text and the transparency marker are clipped to outerRect; the background
                // helpers set their own clip.
                canvas.ResetClip();
                canvas.SetClip(outerRect);
                // Text is drawn only when the text property is non-empty. The layout rectangle is
                // widened by 8 px and shifted left by 8 px for right alignment or 4 px for
                // centered, so right-aligned text gets slack on the left and centered text gets it
                // on both sides.
                if (cursor.value.property.getItem("text").value.asString.Length != 0)
                {
                    StringFormat stringFormat = new StringFormat();
                    int offsetXByAlign = 0;
                    int widthByAlign = 0;
                    if (cursor.value.property.getItem("hAlign").value.asString.Equals("left"))
                    {
                        stringFormat.Alignment = StringAlignment.Near;
                        widthByAlign = 8;
                    }
                    else if (cursor.value.property.getItem("hAlign").value.asString.Equals("right"))
                    {
                        stringFormat.Alignment = StringAlignment.Far;
                        offsetXByAlign = -8;
                        widthByAlign = 8;
                    }
                    else
                    {
                        stringFormat.Alignment = StringAlignment.Center;
                        offsetXByAlign = -4;
                        widthByAlign = 8;
                    }
                    if (cursor.value.property.getItem("vAlign").value.asString.Equals("top"))
                    {
                        stringFormat.LineAlignment = StringAlignment.Near;
                    }
                    else if (cursor.value.property.getItem("vAlign").value.asString.Equals("bottom"))
                    {
                        stringFormat.LineAlignment = StringAlignment.Far;
                    }
                    else
                    {
                        stringFormat.LineAlignment = StringAlignment.Center;
                    }
                    // A font size of 0 or less is replaced by 9 and written back into the control.
                    if (!(cursor.value.property.getItem("fontSize").value.asInt32 > 0))
                    {
                        cursor.value.property.getItem("fontSize").value.asInt32 = 9;
                    }
                    int fontSize = cursor.value.property.getItem("fontSize").value.asInt32;
                    // fontSizeAuto derives the size from the page's smaller side with integer
                    // arithmetic: size = min × 3 / auto / 4. Example: an 800×600 page with auto 20
                    // gives 1800/20 = 90, then 90/4 = 22.
                    if (cursor.value.property.getItem("fontSizeAuto").value.asInt32 > 0)
                    {
                        fontSize =
                            Math.Min(divRoot.value.property.getItem("width").value.asInt32, divRoot.value.property.getItem("height").value.asInt32);
                        fontSize =
                            fontSize * 3 /
                            cursor.value.property.getItem("fontSizeAuto").value.asInt32 / 4;
                    }
                    Rectangle stringRect =
                        new Rectangle(rect.X, rect.Y, cursor.value.property.getItem("width").value.asInt32,
                            cursor.value.property.getItem("height").value.asInt32);
                    // On a skinned control, text goes into the skin's client area, keeping the
                    // border widths of the skin image. Example: rect 200×50, image 40×30, client
                    // area (5,5,30,20) gives a text box 190×40 offset by (5,5).
                    if (cursor.value.property.getItem("backgroundSkin").value.asString.Length > 0)
                    {
                        Tree<Solution.Item> node = Solution.getProject(projectItem);
                        Etc.Skin.Item img =
                            node.value.skin.loadXml(
                            node.value.projectPath + "skins\\" +
                            cursor.value.property.getItem("backgroundSkin").value.asString + ".xml");
                        if (img != null)
                        {
                            stringRect.X += img.clientArea.X;
                            stringRect.Y += img.clientArea.Y;
                            stringRect.Width = rect.Width - img.image.Width + img.clientArea.Width;
                            stringRect.Height = rect.Height - img.image.Height + img.clientArea.Height;
                        }
                    }
                    stringRect.X += offsetXByAlign;
                    // Text is nudged down by a fifth of the font size.
                    stringRect.Y += fontSize / 5;
                    stringRect.Width += widthByAlign;
                    canvas.DrawString(cursor.value.property.getItem("text").value.asString,
                        new Font(cursor.value.property.getItem("fontFamily").value.asString, fontSize,
                            (cursor.value.property.getItem("fontBold").value.asString.Equals("true") ?
                                FontStyle.Bold : FontStyle.Regular)),
                        new SolidBrush(cursor.value.property.getItem("fontColor").value.asColor),
                        stringRect, stringFormat);
                }

                // When markTransparentPanel is on, controls with no background color, no skin and
                // no text get a translucent overlay, so they can be seen and picked.
                if (markTransparentPanel)
                {
                    if (cursor.value.property.getItem("bgColorEnabled").value.asString.Equals("false") &&
                        cursor.value.property.getItem("backgroundSkin").value.asString.Length == 0 &&
                        cursor.value.property.getItem("text").value.asString.Length == 0)
                    {
                        canvas.ResetClip();
                        canvas.SetClip(outerRect);
                        canvas.FillRectangle(new SolidBrush(Color.FromArgb(0x77,0xaa,0xbb,0xff)),
                            new Rectangle(rect.X, rect.Y,
                                cursor.value.property.getItem("width").value.asInt32,
                                cursor.value.property.getItem("height").value.asInt32));
                    }
                }

                // The selection fill is drawn right after its own control, so controls painted
                // later can cover it.
                for (int i = 0; i < selected.Count; i++)
                {
                    if (cursor != selected[i]) continue;
                    drawSelection1(canvas, selected[i]);
                }
            }

            // Handles are drawn after all controls with no clip, so they stay visible over
            // everything.
            canvas.ResetClip();

            for (int i = 0; i < selected.Count; i++)
            {
                drawSelection2(canvas, selected[i]);
            }


            if (modeMain == MODE_RECTSELECT)
            {
                Pen pen = new Pen(Color.FromArgb(160, 96, 96, 96), 1);
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { 2, 1 };
                Rectangle temp = selectionRect;
                temp.X -= (pictureBox.Parent as TabPage).HorizontalScroll.Value;
                temp.Y -= (pictureBox.Parent as TabPage).VerticalScroll.Value;
                canvas.DrawRectangle(pen, temp);
            }

            // Preview of the grid line being created, following the last mouse position.
            if (modeMain == MODE_CREATEHLINE)
            {
                canvas.DrawLine(new Pen(Color.FromArgb(74, 255, 255)),
                    new Point(0, mouseLastPos.Y - (pictureBox.Parent as TabPage).VerticalScroll.Value),
                    new Point(pictureBox.Parent.Width, mouseLastPos.Y - (pictureBox.Parent as TabPage).VerticalScroll.Value));
            }
            else if (modeMain == MODE_CREATEVLINE)
            {
                canvas.DrawLine(new Pen(Color.FromArgb(74, 255, 255)),
                    new Point(mouseLastPos.X - (pictureBox.Parent as TabPage).HorizontalScroll.Value, 0),
                    new Point(mouseLastPos.X - (pictureBox.Parent as TabPage).HorizontalScroll.Value, pictureBox.Parent.Height));
            }

            // Grid lines of type MODE_EDIT are horizontal at Y = value; those of type
            // MODE_GRABIMAGE are vertical at X = value.
            for (int i = 0; i < gridLine.items.Count; i++)
            {
                if (gridLine.items[i].type == MODE_EDIT)
                {
                    canvas.DrawLine(new Pen(Color.FromArgb(74, 255, 255)),
                        new Point(0, gridLine.items[i].value - (pictureBox.Parent as TabPage).VerticalScroll.Value),
                        new Point(pictureBox.Parent.Width, gridLine.items[i].value - (pictureBox.Parent as TabPage).VerticalScroll.Value));
                }
                else if (gridLine.items[i].type == MODE_GRABIMAGE)
                {
                    canvas.DrawLine(new Pen(Color.FromArgb(74, 255, 255)),
                        new Point(gridLine.items[i].value - (pictureBox.Parent as TabPage).HorizontalScroll.Value, 0),
                        new Point(gridLine.items[i].value - (pictureBox.Parent as TabPage).HorizontalScroll.Value, pictureBox.Height));
                }
            }

            canvas.Dispose();
            // Only a Graphics created here is disposed; a caller-supplied one is left open.
            bool ownCanvas = canvasDest == null;
            if (canvasDest == null) canvasDest = pictureBox.CreateGraphics();
            // The bitmap is placed at the scroll offset inside the picture box, which lands it on
            // the visible area of the tab page.
            canvasDest.DrawImage(canvasSurface,
                new Point((pictureBox.Parent as TabPage).HorizontalScroll.Value,
                (pictureBox.Parent as TabPage).VerticalScroll.Value));
            if (ownCanvas) canvasDest.Dispose();

            canvasSurface.Dispose();
        }

        /// <summary>
        /// Draws an image file into itemRect, clipped to parentRect. Returns true when nothing is
        /// visible or drawing finished, and false when the file cannot be read or decoded.
        /// </summary>
        private bool drawBackgroundImg(Graphics canvas, Rectangle parentRect,
            Rectangle itemRect, string imgFilename, string imgMode)
        {
            Rectangle viewRect = Rectangle.Intersect(parentRect, itemRect);
            if (viewRect.IsEmpty)
            {
                return true;
            }

            Image img;
            try
            {
                // The bytes are read first, so the image is decoded from memory rather than from
                // the open file.
                img = Image.FromStream(new MemoryStream(File.ReadAllBytes(imgFilename)));
            }
            catch
            {
                return false;
            }
            canvas.ResetClip();
            canvas.SetClip(viewRect);
            // "trim" scales to cover the item with the larger ratio, centers the result and lets
            // the clip cut the overflow; the +1 covers rounding gaps. Example: item 200×100 and
            // image 100×100 give ratio 2, a 201×201 image at y = -50 relative to the item.
            if (imgMode.Equals("trim"))
            {
                double ratio = Math.Max((double)itemRect.Width / img.Width,
                    (double)itemRect.Height / img.Height);
                Rectangle destRect = new Rectangle(0, 0, 0, 0);
                destRect.Width = Convert.ToInt32(img.Width * ratio) + 1;
                destRect.Height = Convert.ToInt32(img.Height * ratio) + 1;
                destRect.X = itemRect.X + itemRect.Width / 2 - destRect.Width / 2;
                destRect.Y = itemRect.Y + itemRect.Height / 2 - destRect.Height / 2;
                canvas.DrawImage(img, destRect, new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
            }
            else if (imgMode.Equals("fill"))
            {
                // "fill" scales to fit with the smaller ratio and centers along the axis with
                // spare room. Example: item 200×100 and image 100×100 give a 100×100 image at x
                // offset 50.
                double ratio = Math.Min((double)itemRect.Width / img.Width,
                    (double)itemRect.Height / img.Height);
                Rectangle destRect = new Rectangle(0, 0, 0, 0);
                if ((double)itemRect.Width / img.Width < (double)itemRect.Height / img.Height)
                {
                    destRect.Width = itemRect.Width;
                    destRect.Height = Convert.ToInt32(img.Height * ratio);
                    destRect.X = itemRect.X;
                    destRect.Y = itemRect.Y + itemRect.Height / 2 - destRect.Height / 2;
                }
                else
                {
                    destRect.Width = Convert.ToInt32(img.Width * ratio);
                    destRect.Height = itemRect.Height;
                    destRect.X = itemRect.X + itemRect.Width / 2 - destRect.Width / 2;
                    destRect.Y = itemRect.Y;
                }
                canvas.DrawImage(img, destRect, new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
            }
            else if (imgMode.Equals("stretch"))
            {
                // "stretch" maps the whole image onto itemRect and ignores the aspect ratio.
                canvas.DrawImage(img, itemRect, new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
            }
            else if (imgMode.Equals("center"))
            {
                // "center" keeps the image's pixel size, centered on the item.
                Rectangle destRect = new Rectangle(0, 0, 0, 0);
                destRect.Width = img.Width;
                destRect.Height = img.Height;
                destRect.X = itemRect.X + itemRect.Width / 2 - img.Width / 2;
                destRect.Y = itemRect.Y + itemRect.Height / 2 - img.Height / 2;
                canvas.DrawImage(img, destRect, new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
            }
            else if (imgMode.Equals("normal"))
            {
                canvas.DrawImage(img, new Rectangle(itemRect.X, itemRect.Y, img.Width, img.Height),
                    new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
            }
            else
            {
                // Any unknown mode draws like "normal": natural size at the item's top-left
                // corner.
                canvas.DrawImage(img, new Rectangle(itemRect.X, itemRect.Y, img.Width, img.Height),
                    new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
            }
            img.Dispose();
            return true;
        }

        /// <summary>
        /// Draws a named skin into itemRect, clipped to parentRect. Returns true when nothing is
        /// visible or the skin was drawn, and false when loading the skin XML returns null.
        /// </summary>
        private bool drawBackgroundSkin(Graphics canvas, Rectangle parentRect,
            Rectangle itemRect, string skin)
        {
            Rectangle viewRect = Rectangle.Intersect(parentRect, itemRect);
            if (viewRect.IsEmpty)
            {
                return true;
            }
            canvas.ResetClip();
            canvas.SetClip(viewRect);
            Tree<Solution.Item> node = Solution.getProject(projectItem);
            // The project's skin object is created on first use.
            if (node.value.skin == null)
            {
                node.value.skin = new SkinDesign();
            }
            // Skin files are looked up as skins\<name>.xml under the project path.
            Skin.Item img = node.value.skin.loadXml(
                node.value.projectPath + "skins\\" + skin + ".xml");
            if (img == null) return false;

            SkinDesign.draw(canvas, img, itemRect);

            return true;
        }
        #endregion

        #region 函数: refreshControlTree(刷新控件树)
        /// <summary>
        /// Syncs the tree view with the control tree in place, reusing existing nodes by index.
        /// Each TreeNode is stored in the control's displayTreeNode and each control node in the
        /// TreeNode's Tag. It does nothing unless the TabControl holding the view is on tab index
        /// 2.
        /// </summary>
        public void refreshControlTree(TreeView treeView)
        {
            Tree<Control> cursor = controls.getFirst();

            // A null argument means "use the stored view"; a non-null one is also remembered for
            // later calls.
            if (treeView == null) treeView = this.treeView;
            if (treeView == null) return;

            this.treeView = treeView;
            treeView.HideSelection = false;
            treeView.FullRowSelect = true;

            TreeNode node;
            TreeNodeCollection nodes;
            // The view's grandparent has to be a TabControl.
            TabControl tabControl = treeView.Parent.Parent as TabControl;
            if (tabControl.SelectedIndex != 2) return;
            while (cursor != null)
            {
                // Root children go to the view's top level. For any other node, the child
                // collection comes from its own displayTreeNode, which was set while its parent
                // was processed earlier in the walk.
                if (cursor == controls)
                {
                    nodes = treeView.Nodes;
                }
                else
                {
                    nodes = (cursor.value.displayTreeNode as TreeNode).Nodes;
                }
                for (int i = 0; i < cursor.children.Count; i++)
                {
                    if (i >= nodes.Count)
                    {
                        node = new TreeNode();
                        nodes.Add(node);
                    }
                    else
                    {
                        node = nodes[i];
                    }
                    // Reused nodes are pointed at their new control, and a node's text is assigned
                    // only when it differs.
                    cursor.children[i].value.displayTreeNode = node;
                    node.Tag = cursor.children[i];
                    if (!node.Text.Equals(cursor.children[i].value.name))
                    {
                        node.Text = cursor.children[i].value.name;
                    }
                    if (cursor.children[i].value != null)
                    {
                        // The icon index is the prototype's position plus 1. A type with no
                        // prototype leaves the node's current icon as it was.
                        ControlPrototypeItem protoItem =
                            Etc.Pub.controlPrototype.getItemByName(cursor.children[i].value.type);
                        if (protoItem != null)
                        {
                            if (node.ImageIndex != Etc.Pub.controlPrototype.items.IndexOf(protoItem) + 1)
                            {
                                node.ImageIndex = Etc.Pub.controlPrototype.items.IndexOf(protoItem) + 1;
                            }
                        }
                    }
                    if (node.SelectedImageIndex != node.ImageIndex)
                        node.SelectedImageIndex = node.ImageIndex;
                }
                // Extra nodes left from a larger tree are removed from the end.
                while (nodes.Count > cursor.children.Count)
                {
                    nodes.RemoveAt(nodes.Count - 1);
                }
                cursor = controls.getNext();
            }
        }
        #endregion

        #region 函数: refreshTaskSetList(刷新事务集列表)
        /// <summary>
        /// Syncs the task set list with taskSet.items row for row, reusing rows, renaming only on
        /// change and trimming extra rows.
        /// </summary>
        public void refreshTaskSetList()
        {
            if (taskSetListView == null) return;
            ListViewItem item;
            for (int i = 0; i < taskSet.items.Count; i++)
            {
                if (i >= taskSetListView.Items.Count)
                {
                    item = new ListViewItem();
                    // Adds a spare subitem; SubItems[0] is the row's own text, which holds the
                    // name.
                    item.SubItems.Add("");
                    taskSetListView.Items.Add(item);
                }
                else
                {
                    item = taskSetListView.Items[i];
                }
                if (!item.SubItems[0].Text.Equals(taskSet.items[i].name))
                    item.SubItems[0].Text = taskSet.items[i].name;
            }
            while (taskSetListView.Items.Count > taskSet.items.Count)
            {
                taskSetListView.Items.RemoveAt(taskSetListView.Items.Count - 1);
            }
        }
        #endregion

        #region 函数: copyTaskSet(复制事务集)
        /// <summary>
        /// Puts the selected task sets on the clipboard as text: the tag "ePageTaskSet1", the item
        /// count, then the name and three scripts of each item. pasteTaskSet reads the same order
        /// back.
        /// </summary>
        public void copyTaskSet()
        {
            if (taskSetListView == null) return;
            if (taskSetListView.SelectedItems.Count <= 0) return;
            StringData2 clipData = new StringData2();
            clipData.appendString("ePageTaskSet1");
            clipData.appendInt32(taskSetListView.SelectedItems.Count);
            for (int i = 0; i < taskSetListView.SelectedItems.Count; i++)
            {
                // Items are found by the row text, which is their name. If any name is not found,
                // the method returns before writing to the clipboard.
                TaskSet.Item item = taskSet.getByName(taskSetListView.SelectedItems[i].Text);
                if (item == null) return;
                clipData.appendString(item.name);
                clipData.appendString(item.script1);
                clipData.appendString(item.script2);
                clipData.appendString(item.script3);
            }
            Clipboard.SetData(DataFormats.Text, clipData.buff);
        }
        #endregion

        #region 函数: pasteTaskSet(粘贴事务集)
        /// <summary>
        /// Appends the task sets from the clipboard to the end of taskSet with their names
        /// unchanged, then refreshes the list. Clipboard text without the "ePageTaskSet1" tag is
        /// ignored.
        /// </summary>
        public void pasteTaskSet()
        {
            if (taskSetListView == null) return;
            StringData2 clipData = new StringData2();
            clipData.buff = Clipboard.GetText();
            string identification = clipData.readString();
            if (!identification.Equals("ePageTaskSet1")) return;
            int selectedItemCount = clipData.readInt32();
            for (int i = 0; i < selectedItemCount; i++)
            {
                TaskSet.Item item = new TaskSet.Item();
                item.name = clipData.readString();
                item.script1 = clipData.readString();
                item.script2 = clipData.readString();
                item.script3 = clipData.readString();
                taskSet.items.Add(item);
            }
            refreshTaskSetList();
        }
        #endregion

        #region 函数: refreshLayerList(刷新图层列表)
        /// <summary>
        /// Lists, in tree order, each control whose layerName is not empty. Column 0 shows the
        /// running index and column 1 the name. A row is selected exactly when its layer is
        /// visible, so the list's selection mirrors visibility.
        /// </summary>
        public void refreshLayerList()
        {
            if (layerList == null) return;
            Tree<Control> cursor = null;
            int index = 0;
            layerList.SelectedItems.Clear();
            while (true)
            {
                if (cursor == null)
                {
                    cursor = divRoot.getFirst();
                }
                else
                {
                    cursor = divRoot.getNext();
                }
                if (cursor == null)
                {
                    break;
                }
                if (cursor.value.property.getItem("layerName").value.asString.Length <= 0)
                {
                    continue;
                }
                ListViewItem listViewItem;
                if (index >= layerList.Items.Count)
                {
                    listViewItem = new ListViewItem();
                    listViewItem.SubItems.Add("");
                    listViewItem.SubItems.Add("");
                    layerList.Items.Add(listViewItem);
                }
                else
                {
                    listViewItem = layerList.Items[index];
                }
                listViewItem.Tag = cursor;
                if (cursor.value.property.getItem("layerVisible").value.asString.Equals("true"))
                {
                    listViewItem.Selected = true;
                }
                string text = index.ToString();
                if (!listViewItem.SubItems[0].Text.Equals(text)) { listViewItem.SubItems[0].Text = text; }
                text = cursor.value.property.getItem("layerName").value.asString;
                if (!listViewItem.SubItems[1].Text.Equals(text)) { listViewItem.SubItems[1].Text = text; }
                index++;
            }
            while (layerList.Items.Count > index)
            {
                layerList.Items.RemoveAt(layerList.Items.Count - 1);
            }
        }
        #endregion

        #region 函数: layerList_DrawSubItem(图层列表开始绘制子项事件)
        /// <summary>
        /// Owner-draws column 0: a highlight when the row is selected, image 5 at x+4 only for
        /// visible layers, and image 6 at x+24. These spots match the 22 px and 44 px click zones
        /// in layList_MouseClick. Other columns draw by default.
        /// </summary>
        public void layerList_DrawSubItem(object sender, DrawListViewSubItemEventArgs e, ImageList imageList)
        {
            if (e.Header.Index == 0)
            {
                if (e.Item.Selected)
                {
                    e.Graphics.FillRectangle(new SolidBrush(SystemColors.Highlight), e.Bounds);
                }
                Tree<Control> temp = e.Item.Tag as Tree<Control>;
                if (temp.value.property.getItem("layerVisible").value.asString.Equals("true"))
                {
                    e.Graphics.DrawImage(imageList.Images[5], new Point(e.Bounds.X + 4, e.Bounds.Y));
                }
                e.Graphics.DrawImage(imageList.Images[6], new Point(e.Bounds.X + 4 + 16 + 4, e.Bounds.Y));
            }
            else
            {
                e.DrawDefault = true;
            }
        }
        #endregion

        #region 函数: layList_MouseClick(图层列表的鼠标单击事件)
        /// <summary>
        /// Acts on the selected row. Clicks at x ≤ 22 toggle that layer's visibility; clicks at x ≤
        /// 44 set every layer's visibility to match the list's current selection. In every case
        /// that layer's control becomes the only selected control.
        /// </summary>
        public void layList_MouseClick(object sender, MouseEventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView.SelectedItems.Count <= 0) return;
            Tree<Control> cursor = listView.SelectedItems[0].Tag as Tree<Control>;
            if (e.X <= 22)
            {
                if (cursor.value.property.getItem("layerVisible").value.asString.Equals("true"))
                {
                    cursor.value.property.getItem("layerVisible").value.asString = "false";
                }
                else
                {
                    cursor.value.property.getItem("layerVisible").value.asString = "true";
                }
            }
            else if (e.X <= 44)
            {
                for (int i = 0; i < listView.Items.Count; i++)
                {
                    if (listView.Items[i].Selected)
                    {
                        (listView.Items[i].Tag as Tree<Control>).value.property.getItem("layerVisible").value.asString = "true";
                    }
                    else
                    {
                        (listView.Items[i].Tag as Tree<Control>).value.property.getItem("layerVisible").value.asString = "false";
                    }
                }
            }

            selected.Clear();
            selected.Add(cursor);
            initPropertyGrid(propertyGrid);
            listView.Refresh();
            refreshCanvas(null);
        }
        #endregion

        #region 函数: initPropertyGrid(初始化属性表格)
        /// <summary>
        /// Fills the property grid with the first selected control's properties. With an empty
        /// selection it adds divRoot to selected as a side effect. defaultType picks the value type
        /// and any converter or editor. propertyGridGroupBox must be assigned before this runs.
        /// </summary>
        public void initPropertyGrid(PropertyGrid propertyGrid)
        {
            if (propertyGrid == null)
            {
                propertyGrid = this.propertyGrid;
            }

            Tree<Control> cursor;
            if (selected.Count >= 1)
            {
                cursor = selected[0];
            }
            else
            {
                cursor = divRoot;
                selected.Add(divRoot);
            }

            this.propertyGridGroupBox.Text = cursor.value.name + "属性";

            PropertyManageCls propertys = new PropertyManageCls();
            for (int i = 0; i < cursor.value.property.items.Count; i++)
            {
                Property temp;
                if (cursor.value.property.items[i].value.defaultType == "string")
                {
                    temp = new Property(cursor.value.property.items[i].name,
                        cursor.value.property.items[i].value.asString, false, true);
                }
                else if (cursor.value.property.items[i].value.defaultType == "int")
                {
                    temp = new Property(cursor.value.property.items[i].name,
                        cursor.value.property.items[i].value.asInt32, false, true);
                }
                else if (cursor.value.property.items[i].value.defaultType == "double")
                {
                    temp = new Property(cursor.value.property.items[i].name,
                        cursor.value.property.items[i].value.asDouble, false, true);
                }
                else if (cursor.value.property.items[i].value.defaultType == "color")
                {
                    temp = new Property(cursor.value.property.items[i].name,
                        cursor.value.property.items[i].value.asColor, false, true);
                }
                else if (cursor.value.property.items[i].value.defaultType == "enum")
                {
                    temp = new Property(cursor.value.property.items[i].name,
                        cursor.value.property.items[i].value.asString, false, true);
                    // "enum" and "enumFree" both get a drop-down over enumData and differ only in
                    // the flag passed to DropDownListConverter.
                    temp.Converter = new DropDownListConverter(cursor.value.property.items[i].value.enumData, false);
                }
                else if (cursor.value.property.items[i].value.defaultType == "enumFree")
                {
                    temp = new Property(cursor.value.property.items[i].name,
                        cursor.value.property.items[i].value.asString, false, true);
                    temp.Converter = new DropDownListConverter(cursor.value.property.items[i].value.enumData, true);
                }
                else if (cursor.value.property.items[i].value.defaultType == "imageFile")
                {
                    temp = new Property(cursor.value.property.items[i].name,
                        cursor.value.property.items[i].value.asString, false, true);
                    temp.Editor = new PropertyGridImage();
                    (temp.Editor as PropertyGridImage).page = this;
                }
                else if (cursor.value.property.items[i].value.defaultType == "urlParams")
                {
                    temp = new Property(cursor.value.property.items[i].name,
                        cursor.value.property.items[i].value.asString, false, true);
                    temp.Editor = new PropertyGridUrlParams();
                    (temp.Editor as PropertyGridUrlParams).buff = cursor.value.property.items[i].value.asString;
                }
                else if (cursor.value.property.items[i].value.defaultType == "skin")
                {
                    temp = new Property(cursor.value.property.items[i].name,
                        cursor.value.property.items[i].value.asString, false, true);
                    temp.Editor = new PropertyGridSkin();
                    (temp.Editor as PropertyGridSkin).page = this;
                }
                else if (cursor.value.property.items[i].value.defaultType == "memo")
                {
                    temp = new Property(cursor.value.property.items[i].name,
                        cursor.value.property.items[i].value.asString, false, true);
                    temp.Editor = new PropertyGridMemo();
                    (temp.Editor as PropertyGridMemo).page = this;
                }
                else if (cursor.value.property.items[i].value.defaultType == "jsMix")
                {
                    temp = new Property(cursor.value.property.items[i].name,
                        cursor.value.property.items[i].value.asString, false, true);
                    // The jsMix editor gets the page, the control node and the property name,
                    // which are what jsMixTextChanged later writes back to.
                    temp.Editor = new PropertyGridJsMix();
                    (temp.Editor as PropertyGridJsMix).page = this;
                    (temp.Editor as PropertyGridJsMix).control = cursor;
                    (temp.Editor as PropertyGridJsMix).propertyName = cursor.value.property.items[i].name;
                }
                else
                {
                    // Any unrecognized type is edited as a plain string.
                    temp = new Property(cursor.value.property.items[i].name,
                        cursor.value.property.items[i].value.asString, false, true);
                }
                temp.Category = cursor.value.property.items[i].category;
                // The internal name is shown as the label, and propertyGrid_PropertyValueChanged
                // matches changes by that label; the readable display name goes into the
                // description pane.
                temp.DisplayName = cursor.value.property.items[i].name;
                temp.Description = cursor.value.property.items[i].displayName;
                propertys.Add(temp);
            }
            propertyGrid.SelectedObject = propertys;
        }
        #endregion

        #region 函数: refreshPropertyGrid(刷新属性表格)
        /// <summary>
        /// Pushes current values into the existing grid entries by name without rebuilding, so
        /// drags show live numbers. It needs exactly one selected control and a grid already built
        /// by initPropertyGrid.
        /// </summary>
        public void refreshPropertyGrid()
        {
            if (propertyGrid == null) return;
            if (selected.Count != 1) return;
            PropertyManageCls temp = propertyGrid.SelectedObject as PropertyManageCls;
            Property temp2;
            for (int i = 0; i < selected[0].value.property.items.Count; i++)
            {
                temp2 = temp.getByName(selected[0].value.property.items[i].name);
                if (temp2 == null) continue;
                temp2.Value = selected[0].value.property.items[i].value.asObject;
            }
            propertyGrid.Refresh();
        }
        #endregion

        #region 函数: timeFragment(时间片调用函数)
        /// <summary>
        /// Polled routine that switches gridline search on and off from the Ctrl key: Ctrl down in
        /// normal mode with the left button up enters MODE_SEARCHGRIDLINE, and Ctrl up with the
        /// button up leaves it. It returns true in every case.
        /// </summary>
        public bool timeFragment()
        {
            if (modeMain == 0 && !keyMouseLDown && keyControlDown)
            {
                modeMain = MODE_SEARCHGRIDLINE;
                pictureBox.Cursor = Cursors.Default;
            }
            if (modeMain == MODE_SEARCHGRIDLINE && !keyMouseLDown && !keyControlDown)
            {
                modeMain = 0;
                // Only the split cursors set by gridline hovering are reset; any other cursor
                // stays.
                if (this.pictureBox.Cursor == Cursors.HSplit ||
                    this.pictureBox.Cursor == Cursors.VSplit)
                {
                    this.pictureBox.Cursor = Cursors.Default;
                }
            }
            return true;
        }
        #endregion

        #region 函数: pictureBox_MouseMove(鼠标移动事件)
        /// <summary>
        /// Last mouse position over the picture box. paste treats (-1, -1) as "place at the first
        /// selected control".
        /// </summary>
        public Point mousePos = new Point(0, 0);
        public string statusMousePos = "";
        /// <summary>
        /// Current interaction mode, one of the MODE_ constants; 0 and MODE_NORMAL are the same
        /// state.
        /// </summary>
        public int modeMain = 0;
        public int modeSub = 0;
        public bool keyControlDown = false;
        public bool keyShiftDown = false;
        /// <summary>
        /// Rubber-band rectangle in picture-box coordinates, kept at a non-negative size.
        /// </summary>
        public Rectangle selectionRect = new Rectangle();
        public bool keyMouseLDown = false;
        public bool keyMouseMDown = false;
        /// <summary>
        /// Reference point for incremental drags. Each mode moves it forward by what it actually
        /// applied, and middle-button scrolling updates it per axis.
        /// </summary>
        Point mouseLastPos = new Point(0, 0);

        /// <summary>
        /// Dispatches a mouse move by modeMain; afterwards it applies any middle-button scroll drag
        /// and rebuilds the status text.
        /// </summary>
        public void pictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            mousePos.X = e.X;
            mousePos.Y = e.Y;

            if (modeMain == MODE_NORMAL)
            {
                adjustCursor(e.X, e.Y);
            }
            else if (modeMain == MODE_EDIT)
            {
                if (editModeMouseMove(e.X, e.Y))
                {
                    // Drag repaints skip the table pass once, and the grid is refreshed so it
                    // shows the new position and size.
                    refreshCanvasProcessTable = false;
                    refreshCanvas(null);
                    refreshPropertyGrid();
                }
            }
            else if (modeMain == MODE_CREATEHLINE)
            {
                mouseLastPos.X = e.X;
                mouseLastPos.Y = e.Y;
                refreshCanvas(null);
            }
            else if (modeMain == MODE_CREATEVLINE)
            {
                mouseLastPos.X = e.X;
                mouseLastPos.Y = e.Y;
                refreshCanvas(null);
            }
            else if (modeMain == MODE_SEARCHGRIDLINE)
            {
                // Hovering a grid line shows a split cursor: HSplit for horizontal lines and
                // VSplit for vertical ones.
                gridLine.current = gridLine.getItemByXY(e.X, e.Y);
                if (gridLine.current != null)
                {
                    if (gridLine.current.type == MODE_EDIT)
                    {
                        pictureBox.Cursor = Cursors.HSplit;
                    }
                    else if (gridLine.current.type == MODE_GRABIMAGE)
                    {
                        pictureBox.Cursor = Cursors.VSplit;
                    }
                }
            }
            else if (modeMain == MODE_MOVEGRIDLINE)
            {
                if (gridLine.current != null)
                {
                    if (gridLine.current.type == MODE_EDIT)
                    {
                        // The grabbed line moves by the mouse delta on its own axis.
                        gridLine.current.value += e.Y - mouseLastPos.Y;
                    }
                    else if (gridLine.current.type == MODE_GRABIMAGE)
                    {
                        gridLine.current.value += e.X - mouseLastPos.X;
                    }
                    mouseLastPos.X = e.X;
                    mouseLastPos.Y = e.Y;
                    refreshCanvas(null);
                }
            }
            else if (modeMain == MODE_RECTSELECT)
            {
                // Rebuilds the rectangle from the press point and flips negative spans. Example:
                // press at (100,80), pointer at (60,120) gives X 60, width 40, Y 80, height 40.
                selectionRect.X = mouseDownPos.X;
                selectionRect.Y = mouseDownPos.Y;
                selectionRect.Width = mousePos.X - mouseDownPos.X;
                if (selectionRect.Width < 0)
                {
                    selectionRect.X = selectionRect.X + selectionRect.Width;
                    selectionRect.Width = -selectionRect.Width;
                }
                selectionRect.Height = mousePos.Y - mouseDownPos.Y;
                if (selectionRect.Height < 0)
                {
                    selectionRect.Y = selectionRect.Y + selectionRect.Height;
                    selectionRect.Height = -selectionRect.Height;
                }
                // The selection is rebuilt on every move. A control joins only when its whole
                // global rectangle lies inside the band; the node returned by getFirst is never
                // tested.
                selected.Clear();
                Tree<Control> cursor = null;
                Rectangle cursorRect;
                while (true)
                {
                    if (cursor == null)
                    {
                        cursor = divRoot.getFirst();
                    }
                    else
                    {
                        cursor = divRoot.getNext();
                        if (cursor == null) break;
                        if (cursor != divRoot)
                        {
                            if (!getVisible(cursor)) continue;
                        }
                        cursorRect = getGlobalRect(cursor);
                        if (!selectionRect.Contains(cursorRect)) continue;
                        selected.Add(cursor);
                    }
                }
                refreshCanvas(null);
            }

            // Middle-drag scrolling moves scrollControl's content opposite to the pointer. Each
            // axis is committed, and its reference point advanced, only while the new value stays
            // in [scrollMaxRange.X, scrollMaxRange.Width) or the Y/Height counterpart. Example:
            // scrollPosX 10 and a 5 px drag left give 15.
            if (scrollControl != null)
            {
                int newScrollPosX = scrollControl.value.property.getItem("scrollPosX").value.asInt32;
                int newScrollPosY = scrollControl.value.property.getItem("scrollPosY").value.asInt32;
                bool flagModify = false;
                newScrollPosX += mouseLastPos.X - mousePos.X;
                newScrollPosY += mouseLastPos.Y - mousePos.Y;
                if (newScrollPosX >= scrollMaxRange.X && newScrollPosX < scrollMaxRange.Width)
                {
                    mouseLastPos.X = mousePos.X;
                    scrollControl.value.property.getItem("scrollPosX").value.asInt32 = newScrollPosX;
                    flagModify = true;
                }
                if (newScrollPosY >= scrollMaxRange.Y && newScrollPosY < scrollMaxRange.Height)
                {
                    mouseLastPos.Y = mousePos.Y;
                    scrollControl.value.property.getItem("scrollPosY").value.asInt32 = newScrollPosY;
                    flagModify = true;
                }
                if (flagModify) refreshCanvas(null);

            }

            // The status text gives the global position, plus the position local to the control
            // when exactly one is selected.
            statusMousePos = "全局坐标(X:" + e.X + ",Y:" + e.Y + ")";
            if (selected.Count == 1)
            {
                Point p = pointToLocal(selected[0], new Point(e.X, e.Y));
                statusMousePos = statusMousePos + "  " + selected[0].value.name + "坐标(X:" + p.X + ",Y:" + p.Y + ")";
            }
        }
        #endregion

        #region 函数: pictureBox_MouseClick(画布鼠标单击事件)
        /// <summary>
        /// Click selection in normal mode: Shift toggles the topmost control under the point, and a
        /// plain click replaces the selection with it. If nothing ends up selected, divRoot is
        /// selected.
        /// </summary>
        public void pictureBox_MouseClick(object sender, MouseEventArgs e)
        {
            if (modeMain == MODE_NORMAL)
            {
                if (keyShiftDown)
                {
                    if (getControlByXY(e.X, e.Y) != null)
                    {
                        if (selected.IndexOf(getControlByXY(e.X, e.Y)) >= 0)
                        {
                            selected.Remove(getControlByXY(e.X, e.Y));
                        }
                        else
                        {
                            selected.Add(getControlByXY(e.X, e.Y));

                        }
                    }
                }
                else
                {
                    selected.Clear();
                    if (getControlByXY(e.X, e.Y) != null)
                    {
                        selected.Add(getControlByXY(e.X, e.Y));
                    }
                }
                if (selected.Count == 0)
                {
                    selected.Add(divRoot);
                }
                initPropertyGrid(propertyGrid);
                refreshLayerList();
                refreshCanvas(null);
            }
        }
        #endregion

        #region 函数: pictureBox_MouseUp(画布鼠标抬起事件)
        /// <summary>
        /// Press position and time, which MouseUp uses to tell a click from a drag.
        /// </summary>
        Point mouseDownPos = new Point(0, 0);
        DateTime mouseDownTime = DateTime.Now;
        /// <summary>
        /// A left release clears editMode and ends the move-gridline, edit and rubber-band modes. A
        /// middle release ends scroll dragging.
        /// </summary>
        public void pictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                editMode = 0;
            }

            if (modeMain == MODE_MOVEGRIDLINE)
            {
                if (e.Button == MouseButtons.Left)
                {
                    modeMain = 0;
                }
            }
            else if (modeMain == MODE_EDIT)
            {
                if (e.Button == MouseButtons.Left)
                {
                    modeMain = 0;
                }
            }
            else if (modeMain == MODE_RECTSELECT)
            {
                if (e.Button == MouseButtons.Left)
                {
                    modeMain = 0;
                    refreshCanvas(null);
                }
            }

            if (e.Button == MouseButtons.Left)
            {
                keyMouseLDown = false;
                // A release within 1000 ms of the press and within 3 px on each axis counts as a
                // click and runs the click selection.
                if ((DateTime.Now - mouseDownTime).TotalMilliseconds < 1000 &&
                    Math.Abs(mouseDownPos.X - e.X) <= 3 &&
                    Math.Abs(mouseDownPos.Y - e.Y) <= 3)
                {
                    pictureBox_MouseClick(sender, e);
                }
            }
            if (e.Button == MouseButtons.Middle)
            {
                keyMouseMDown = false;
                scrollControl = null;
            }
        }
        #endregion

        #region 函数:pictureBox_MouseDown(鼠标按下事件)
        public double pageRatio = 0;
        public int pageRatioIndex = 0;
        /// <summary>
        /// Control whose scroll position a middle-button drag changes, or null when none applies.
        /// </summary>
        Tree<Control> scrollControl = null;
        /// <summary>
        /// Scroll limits for scrollControl: X and Y are the most negative child offsets (never
        /// above 0), and Width and Height are how far children extend past the control's own size
        /// (never below 0).
        /// </summary>
        Rectangle scrollMaxRange = new Rectangle();
        /// <summary>
        /// Starts an interaction. It takes an undo snapshot on every press (saveStatus drops
        /// unchanged ones), records the press, finds a scroll target for the middle button, and
        /// then acts according to modeMain.
        /// </summary>
        public void pictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            saveStatus("编辑");
            mouseDownPos.X = e.X;
            mouseDownPos.Y = e.Y;
            if (e.Button == MouseButtons.Left)
            {
                keyMouseLDown = true;
                mouseDownTime = DateTime.Now;
            }
            if (e.Button == MouseButtons.Middle)
            {
                keyMouseMDown = true;
                mouseDownTime = DateTime.Now;
                mouseLastPos = mouseDownPos;
                scrollControl = getControlByXY(mouseDownPos.X, mouseDownPos.Y);
                // Climbs from the control under the cursor to the first one whose children
                // overflow it; reaching the tree root means there is nothing to scroll.
                while (scrollControl != null)
                {
                    if (scrollControl == controls)
                    {
                        scrollControl = null;
                        break;
                    }
                    Rectangle scrollControlRect = getRect(scrollControl);
                    scrollMaxRange.X = 0;
                    scrollMaxRange.Y = 0;
                    scrollMaxRange.Width = 0;
                    scrollMaxRange.Height = 0;
                    // Example: a control 200 wide with a child whose right edge is at 350 and
                    // whose X is -20 gives Width 150 and X -20.
                    for (int i = 0; i < scrollControl.children.Count; i++)
                    {
                        Rectangle controlRect = getRect(scrollControl.children[i]);
                        scrollMaxRange.Width = Math.Max(scrollMaxRange.Width, controlRect.Right - scrollControlRect.Width);
                        scrollMaxRange.Height = Math.Max(scrollMaxRange.Height, controlRect.Bottom - scrollControlRect.Height);
                        scrollMaxRange.X = Math.Min(scrollMaxRange.X, controlRect.X);
                        scrollMaxRange.Y = Math.Min(scrollMaxRange.Y, controlRect.Y);
                    }
                    if (scrollMaxRange.X < 0 || scrollMaxRange.Width > 0)
                    {
                        break;
                    }
                    if (scrollMaxRange.Y < 0 || scrollMaxRange.Height > 0)
                    {
                        break;
                    }
                    scrollControl = scrollControl.parent;
                }
            }
            if (modeMain == MODE_NORMAL)
            {
                mouseLastPos.X = e.X;
                mouseLastPos.Y = e.Y;
                // Creation mode: the new control goes under the control at the press point (or
                // divRoot) at the snapped local position. It is named, its ratios are computed,
                // and createControlType is cleared, so one press creates one control.
                if (createControlType != "")
                {
                    Tree<Control> temp = getControlByXY(e.X, e.Y);
                    if (temp == null)
                    {
                        temp = divRoot;
                    }
                    Point tempPos = new Point(0, 0);
                    temp = temp.add(new Control());
                    selected.Clear();
                    selected.Add(temp);
                    tempPos.X = e.X;
                    tempPos.Y = e.Y;
                    tempPos = pointToLocal(selected[0], tempPos);
                    selected[0].value.type = createControlType;
                    initControlProperty(selected[0].value);
                    // adjustPoint snaps to grid lines; here only the returned X and Y are used.
                    Rectangle tempRect = gridLine.adjustPoint(tempPos.X, tempPos.Y);
                    selected[0].value.property.getItem("left").value.asInt32 = tempRect.X;
                    selected[0].value.property.getItem("top").value.asInt32 = tempRect.Y;
                    generateControlName(selected[0], false);
                    createControlType = "";
                    processPositionRatio(temp);
                }
                // A left press over a hit zone recorded on the last hover starts a move or resize.
                if (e.Button == MouseButtons.Left)
                {
                    if (editMode > 0)
                    {
                        modeMain = MODE_EDIT;
                    }
                }
                refreshCanvas(null);
            }
            else if (modeMain == MODE_CREATEHLINE)
            {
                // Any press ends line creation; only a left press actually adds the line.
                if (keyMouseLDown)
                {
                    gridLine.addH(e.Y);
                }
                modeMain = 0;
                refreshCanvas(null);
            }
            else if (modeMain == MODE_CREATEVLINE)
            {
                if (keyMouseLDown)
                {
                    gridLine.addV(e.X);
                }
                modeMain = 0;
                refreshCanvas(null);
            }
            else if (modeMain == MODE_SEARCHGRIDLINE)
            {
                // In search mode a left press on the hovered line starts dragging it; elsewhere it
                // starts a rubber band at the press point with an empty selection.
                if (gridLine.current != null)
                {
                    if (keyMouseLDown)
                    {
                        modeMain = MODE_MOVEGRIDLINE;
                        mouseLastPos.X = e.X;
                        mouseLastPos.Y = e.Y;
                    }
                }
                else
                {
                    if (keyMouseLDown)
                    {
                        modeMain = MODE_RECTSELECT;
                        selectionRect = new Rectangle(mouseDownPos.X, mouseDownPos.Y, 0, 0);
                        selected.Clear();
                        refreshCanvas(null);
                    }
                }
            }
            // Focus goes to the tab page so key events reach tabPage_PreviewKeyDown.
            pictureBox.Parent.Focus();
        }
        #endregion

        #region 函数: tabPage_KeyDown(页面按键按下事件)
        /// <summary>
        /// Keyboard editing. Escape selects the parent, and Delete removes a grid line only while
        /// it is being dragged. The arrows move each selected control by 1 px, or resize it (height
        /// for Up/Down, width for Left/Right) when Ctrl is held.
        /// </summary>
        public void tabPage_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                selectParent();
            }
            else if (e.KeyCode == Keys.Delete)
            {
                if (modeMain == MODE_MOVEGRIDLINE)
                {
                    if (gridLine.current != null)
                    {
                        gridLine.items.Remove(gridLine.current);
                        modeMain = 0;
                        refreshCanvas(null);
                    }
                }
            }
            else if (e.KeyCode == Keys.Up)
            {
                for (int i = 0; i < selected.Count; i++)
                {
                    // Checks the Ctrl modifier bit inside KeyData.
                    if (((int)e.KeyData & (int)Keys.Control) > 0)
                    {
                        selected[i].value.property.getItem("height").value.asInt32--;
                    }
                    else
                    {
                        selected[i].value.property.getItem("top").value.asInt32--;
                    }
                    // Each nudged control gets its ratios recomputed and the canvas is repainted
                    // once per selected control, skipping the table pass.
                    processPositionRatio(selected[i]);
                    refreshCanvasProcessTable = false;
                    refreshCanvas(null);
                }
            }
            else if (e.KeyCode == Keys.Down)
            {
                for (int i = 0; i < selected.Count; i++)
                {
                    if (((int)e.KeyData & (int)Keys.Control) > 0)
                    {
                        selected[i].value.property.getItem("height").value.asInt32++;
                    }
                    else
                    {
                        selected[i].value.property.getItem("top").value.asInt32++;
                    }
                    processPositionRatio(selected[i]);
                    refreshCanvasProcessTable = false;
                    refreshCanvas(null);
                }
            }
            else if (e.KeyCode == Keys.Left)
            {
                for (int i = 0; i < selected.Count; i++)
                {
                    if (((int)e.KeyData & (int)Keys.Control) > 0)
                    {
                        selected[i].value.property.getItem("width").value.asInt32--;
                    }
                    else
                    {
                        selected[i].value.property.getItem("left").value.asInt32--;
                    }
                    processPositionRatio(selected[i]);
                    refreshCanvasProcessTable = false;
                    refreshCanvas(null);
                }
            }
            else if (e.KeyCode == Keys.Right)
            {
                for (int i = 0; i < selected.Count; i++)
                {
                    if (((int)e.KeyData & (int)Keys.Control) > 0)
                    {
                        selected[i].value.property.getItem("width").value.asInt32++;
                    }
                    else
                    {
                        selected[i].value.property.getItem("left").value.asInt32++;
                    }
                    processPositionRatio(selected[i]);
                    refreshCanvasProcessTable = false;
                    refreshCanvas(null);
                }
            }
        }
        #endregion

        #region 函数:propertyGrid_PropertyValueChanged(属性表格的属性值改变事件)
        /// <summary>
        /// Applies the edited value to every selected control that has a property with that label,
        /// not only to the one shown in the grid, and then repaints. An undo snapshot is taken
        /// first.
        /// </summary>
        public void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            saveStatus("修改控件属性");
            PropertyListItem itemProperty;
            for (int i = 0; i < selected.Count; i++)
            {
                itemProperty = selected[i].value.property.findItem(e.ChangedItem.Label);
                if (itemProperty == null) continue;
                itemProperty.value.asObject = e.ChangedItem.Value;
                processPositionRatio(selected[i]);
            }
            refreshCanvas(null);
        }
        #endregion

        #region 函数: getEditMode(判断点的区域)
        /// <summary>
        /// Hit-tests a point against a control using 3 px tolerance bands. Returns 21/22/23/24 for
        /// the top-left, top-right, bottom-right and bottom-left corners, 31/32/33/34 for the left,
        /// top, right and bottom midpoints, 10 inside, and 0 elsewhere. Example: control at
        /// (100,100) 50×40 and point (98,119) gives 31.
        /// </summary>
        int getEditMode(Tree<Control> control, int x, int y)
        {
            if (control == null) return 0;
            Point p = getGlobalPoint(control);
            Rectangle r = new Rectangle(p.X, p.Y,
                control.value.property.getItem("width").value.asInt32,
                control.value.property.getItem("height").value.asInt32);
            // Anything farther than 3 px outside the rectangle is a miss.
            if (x < r.X - 3) return 0;
            if (y < r.Y - 3) return 0;
            if (x >= r.X + r.Width + 3) return 0;
            if (y >= r.Y + r.Height + 3) return 0;

            if (x < r.X + 3)
            {
                if (y < r.Y + 3)
                {
                    return 21;
                }
                if (y >= r.Y + r.Height / 2 - 3 && y < r.Y + r.Height / 2 + 3)
                {
                    return 31;
                }
                if (y >= r.Y + r.Height - 3)
                {
                    return 24;
                }
            }
            else if (x >= r.X + r.Width / 2 - 3 && x < r.X + r.Width / 2 + 3)
            {
                if (y < r.Y + 3)
                {
                    return 32;
                }
                if (y >= r.Y + r.Height - 3)
                {
                    return 34;
                }
            }
            else if (x >= r.X + r.Width - 3)
            {
                if (y < r.Y + 3)
                {
                    return 22;
                }
                if (y >= r.Y + r.Height / 2 - 3 && y < r.Y + r.Height / 2 + 3)
                {
                    return 33;
                }
                if (y >= r.Y + r.Height - 3)
                {
                    return 23;
                }
            }
            // Points in the outer tolerance band that hit no handle are misses; only strictly
            // inside counts as the body.
            if (x < r.X) return 0;
            if (y < r.Y) return 0;
            if (x >= r.X + r.Width) return 0;
            if (y >= r.Y + r.Height) return 0;
            return 10;
        }
        #endregion

        #region 函数: adjustCursor(调整光标形状)
        /// <summary>
        /// Sets the cursor and editMode from the hover position. With several controls selected,
        /// only moving is offered (the body of any selected control gives 10); with one, every
        /// handle gets its own resize cursor.
        /// </summary>
        void adjustCursor(int x, int y)
        {
            int tempEditMode;
            if (selected.Count > 1)
            {
                for (int i = 0; i < selected.Count; i++)
                {
                    tempEditMode = getEditMode(selected[i], x, y);
                    if (tempEditMode == MODE_EDIT)
                    {
                        pictureBox.Cursor = Cursors.SizeAll;
                        editMode = MODE_EDIT;
                        return;
                    }
                }
                pictureBox.Cursor = Cursors.Default;
                editMode = 0;
                return;
            }
            else if (selected.Count == 0)
            {
                pictureBox.Cursor = Cursors.Default;
                editMode = 0;
                return;
            }

            tempEditMode = getEditMode(selected[0], x, y);
            editMode = tempEditMode;
            switch (tempEditMode)
            {
                case 0:
                    pictureBox.Cursor = Cursors.Default;
                    break;
                case 10:
                    pictureBox.Cursor = Cursors.SizeAll;
                    break;
                case 21: //↖指向
                    pictureBox.Cursor = Cursors.SizeNWSE;
                    break;
                case 22: //↗指向
                    pictureBox.Cursor = Cursors.SizeNESW;
                    break;
                case 23: //↘指向
                    pictureBox.Cursor = Cursors.SizeNWSE;
                    break;
                case 24: //↙指向
                    pictureBox.Cursor = Cursors.SizeNESW;
                    break;
                case 31: //←指向
                    pictureBox.Cursor = Cursors.SizeWE;
                    break;
                case 32: //↑指向
                    pictureBox.Cursor = Cursors.SizeNS;
                    break;
                case 33: //→指向
                    pictureBox.Cursor = Cursors.SizeWE;
                    break;
                case 34: //↓指向
                    pictureBox.Cursor = Cursors.SizeNS;
                    break;
                default:
                    pictureBox.Cursor = Cursors.Default;
                    break;
            }
        }
        #endregion

        #region 函数: editModeMouseMove(编辑模式下的鼠标移动事件)
        /// <summary>
        /// Applies a drag step and reports whether anything changed. Several selected controls all
        /// move by the raw mouse delta with no snapping; one selected control is moved or resized
        /// according to editMode, with snapping.
        /// </summary>
        private bool editModeMouseMove(int x, int y)
        {
            if (editMode == 0) return false;

            int offsetX = x - mouseLastPos.X;
            int offsetY = y - mouseLastPos.Y;
            if (selected.Count > 1)
            {
                List<Point> temp = new List<Point>();
                // Ancestors come first. All targets are computed before anything moves, and each
                // control is then shifted by target minus its current global point. Because a
                // descendant's global point has already moved with its ancestor, it shifts by zero
                // and so does not move twice.
                ControlList order = selected.clone();
                order.orderByClan();
                for (int i = 0; i < order.Count; i++)
                {
                    temp.Add(getGlobalPoint(order[i]));
                    temp[i] = new Point(temp[i].X + offsetX, temp[i].Y + offsetY);
                }
                for (int i = 0; i < order.Count; i++)
                {
                    Point p = getGlobalPoint(order[i]);
                    order[i].value.property.getItem("left").value.asInt32 += temp[i].X - p.X;
                    order[i].value.property.getItem("top").value.asInt32 += temp[i].Y - p.Y;
                    processPositionRatio(order[i]);
                }
                mouseLastPos.X += offsetX;
                mouseLastPos.Y += offsetY;
                return true;
            }
            else if (selected.Count == 0)
            {
                return false;
            }
            Rectangle rect = getGlobalRect(selected[0]);
            Rectangle adjustValue;
            switch (editMode)
            {
                // Snaps both the top-left and the bottom-right corner. The code treats a positive
                // Width or Height from adjustPoint as a hit on that axis and, when both corners
                // hit, takes the one nearer the raw position.
                case 10:
                    adjustValue = gridLine.adjustPoint(rect.X + offsetX, rect.Y + offsetY);
                    Rectangle adjustValue2 = gridLine.adjustPoint(rect.Right + offsetX, rect.Bottom + offsetY);
                    adjustValue2.X -= rect.Width;
                    adjustValue2.Y -= rect.Height;
                    if (adjustValue.Width == 0 && adjustValue2.Width > 0)
                    {
                        adjustValue.X = adjustValue2.X;
                    }
                    else if (adjustValue.Width > 0 && adjustValue2.Width > 0)
                    {
                        if (Math.Abs(rect.X + offsetX - adjustValue2.X) < Math.Abs(rect.X + offsetX - adjustValue.X))
                        {
                            adjustValue.X = adjustValue2.X;
                        }
                    }
                    if (adjustValue.Height == 0 && adjustValue2.Height > 0)
                    {
                        adjustValue.Y = adjustValue2.Y;
                    }
                    else if (adjustValue.Height > 0 && adjustValue2.Height > 0)
                    {
                        if (Math.Abs(rect.Y + offsetY - adjustValue2.Y) < Math.Abs(rect.Y + offsetY - adjustValue.Y))
                        {
                            adjustValue.Y = adjustValue2.Y;
                        }
                    }
                    offsetX = adjustValue.X - rect.X;
                    offsetY = adjustValue.Y - rect.Y;
                    rect.X += offsetX;
                    rect.Y += offsetY;
                    break;
                case 21:
                    adjustValue = gridLine.adjustPoint(rect.X + offsetX, rect.Y + offsetY);
                    offsetX = adjustValue.X - rect.X;
                    offsetY = adjustValue.Y - rect.Y;
                    // Resize deltas are clamped so the size never goes below zero. Example: width
                    // 50 and a drag of the left edge 80 px right gives an offset of min(50, 80) =
                    // 50 and a width of 0.
                    offsetX = Math.Min(rect.Width, offsetX);
                    offsetY = Math.Min(rect.Height, offsetY);
                    rect.X += offsetX;
                    rect.Width -= offsetX;
                    rect.Y += offsetY;
                    rect.Height -= offsetY;
                    break;
                case 22:
                    adjustValue = gridLine.adjustPoint(rect.Right + offsetX, rect.Y + offsetY);
                    offsetX = adjustValue.X - rect.Right;
                    offsetY = adjustValue.Y - rect.Y;
                    offsetX = Math.Max(-rect.Width, offsetX);
                    offsetY = Math.Min(rect.Height, offsetY);
                    rect.Width += offsetX;
                    rect.Y += offsetY;
                    rect.Height -= offsetY;
                    break;
                case 23:
                    adjustValue = gridLine.adjustPoint(rect.Right + offsetX, rect.Bottom + offsetY);
                    offsetX = adjustValue.X - rect.Right;
                    offsetY = adjustValue.Y - rect.Bottom;
                    offsetX = Math.Max(-rect.Width, offsetX);
                    offsetY = Math.Max(-rect.Height, offsetY);
                    rect.Width += offsetX;
                    rect.Height += offsetY;
                    break;
                case 24:
                    adjustValue = gridLine.adjustPoint(rect.X + offsetX, rect.Bottom + offsetY);
                    offsetX = adjustValue.X - rect.X;
                    offsetY = adjustValue.Y - rect.Bottom;
                    offsetX = Math.Min(rect.Width, offsetX);
                    offsetY = Math.Max(-rect.Height, offsetY);
                    rect.X += offsetX;
                    rect.Width -= offsetX;
                    rect.Height += offsetY;
                    break;
                case 31:
                    adjustValue = gridLine.adjustPoint(rect.X + offsetX, 0);
                    offsetX = adjustValue.X - rect.X;
                    offsetX = Math.Min(rect.Width, offsetX);
                    rect.X += offsetX;
                    rect.Width -= offsetX;
                    break;
                case 32:
                    adjustValue = gridLine.adjustPoint(0, rect.Y + offsetY);
                    offsetY = adjustValue.Y - rect.Y;
                    offsetY = Math.Min(rect.Height, offsetY);
                    rect.Y += offsetY;
                    rect.Height -= offsetY;
                    break;
                case 33:
                    adjustValue = gridLine.adjustPoint(rect.Right + offsetX, 0);
                    offsetX = adjustValue.X - rect.Right;
                    offsetX = Math.Max(-rect.Width, offsetX);
                    rect.Width += offsetX;
                    break;
                case 34:
                    adjustValue = gridLine.adjustPoint(0, rect.Bottom + offsetY);
                    offsetY = adjustValue.Y - rect.Bottom;
                    offsetY = Math.Max(-rect.Height, offsetY);
                    rect.Height += offsetY;
                    break;
            }
            // The rectangle is set in global coordinates, and ratios are updated for ratio
            // docking.
            setGlobalRect(selected[0], rect);
            processPositionRatio(selected[0]);
            // The reference point moves by the snapped and clamped amount rather than the raw
            // delta, so the gap between pointer and edge carries into the next move. Axes a handle
            // does not change advance by the raw delta.
            mouseLastPos.X += offsetX;
            mouseLastPos.Y += offsetY;
            return true;
        }
        #endregion

        #region 函数: processPositionRatio(处理位置比属性,只适用于根节点的直接子控件)
        /// <summary>
        /// Stores left, top, width and height as fractions of the parent's width and height, plus
        /// sizeRatio = height/width. Ratio docking and lockRatio read these. Example: left 50 in a
        /// parent 200 wide gives 0.25, and 100×50 gives sizeRatio 0.5.
        /// </summary>
        private void processPositionRatio(Tree<Control> item)
        {
            // divRoot is recognized by its name and skipped, since it is sized from the view
            // rather than a parent.
            if (item.value.name.Equals("divRoot")) return;
            // The divisions are done in double, so a zero parent size or width yields an infinite
            // or NaN ratio rather than an exception.
            item.value.property.getItem("leftRatio").value.asDouble =
                item.value.property.getItem("left").value.asDouble /
                item.parent.value.property.getItem("width").value.asDouble;
            item.value.property.getItem("topRatio").value.asDouble =
                item.value.property.getItem("top").value.asDouble /
                item.parent.value.property.getItem("height").value.asDouble;
            item.value.property.getItem("widthRatio").value.asDouble =
                item.value.property.getItem("width").value.asDouble /
                item.parent.value.property.getItem("width").value.asDouble;
            item.value.property.getItem("heightRatio").value.asDouble =
                item.value.property.getItem("height").value.asDouble /
                item.parent.value.property.getItem("height").value.asDouble;
            item.value.property.getItem("sizeRatio").value.asDouble =
                item.value.property.getItem("height").value.asDouble /
                item.value.property.getItem("width").value.asDouble;
        }
        #endregion

        #region 函数: drawSelection1(绘制被选控件的外框颜色)
        /// <summary>
        /// Tints the selected control's outer box (size plus the outerLeft, outerTop, outerRight
        /// and outerBottom margins) and then the body once more, so the margin band and the body
        /// show different depths of tint.
        /// </summary>
        void drawSelection1(Graphics canvas, Tree<Control> control)
        {
            if (control == null) return;
            Point p = getGlobalPoint(control);
            p.X -= (pictureBox.Parent as TabPage).HorizontalScroll.Value;
            p.Y -= (pictureBox.Parent as TabPage).VerticalScroll.Value;
            Rectangle rect = new Rectangle(
                p.X - control.value.property.getItem("outerLeft").value.asInt32,
                p.Y - control.value.property.getItem("outerTop").value.asInt32,
                control.value.property.getItem("width").value.asInt32 +
                control.value.property.getItem("outerLeft").value.asInt32 +
                control.value.property.getItem("outerRight").value.asInt32,
                control.value.property.getItem("height").value.asInt32 +
                control.value.property.getItem("outerTop").value.asInt32 +
                control.value.property.getItem("outerBottom").value.asInt32);
            canvas.FillRectangle(new SolidBrush(Color.FromArgb(0x55,0xaa,0xbb,0xff)), rect);
            rect = new Rectangle(p.X, p.Y,
                control.value.property.getItem("width").value.asInt32,
                control.value.property.getItem("height").value.asInt32);
            canvas.FillRectangle(new SolidBrush(Color.FromArgb(0x22,0xaa,0xbb,0xff)), rect);
        }
        #endregion

        #region 函数: drawSelection2(绘制被选控件的控制柄)
        /// <summary>
        /// Draws a dashed outline and eight 7×7 handles centered on the corners and edge midpoints.
        /// Each handle spans ±3 px, matching the hit zones in getEditMode.
        /// </summary>
        void drawSelection2(Graphics canvas, Tree<Control> control)
        {
            if (control == null) return;
            Point p = getGlobalPoint(control);
            p.X -= (pictureBox.Parent as TabPage).HorizontalScroll.Value;
            p.Y -= (pictureBox.Parent as TabPage).VerticalScroll.Value;
            Rectangle rect = new Rectangle(p.X, p.Y,
                control.value.property.getItem("width").value.asInt32,
                control.value.property.getItem("height").value.asInt32);
            Pen penSelection = new Pen(Color.FromArgb(96, 64, 64, 64), 1);
            penSelection.DashStyle = DashStyle.Custom;
            penSelection.DashPattern = new float[] { 2, 1 };
            canvas.DrawRectangle(penSelection, rect);
            canvas.FillRectangle(new SolidBrush(Color.FromArgb(255, 0, 0, 0)),
                new Rectangle(rect.X - 3, rect.Y - 3, 7, 7));
            canvas.FillRectangle(new SolidBrush(Color.FromArgb(255, 0, 0, 0)),
                new Rectangle(rect.X - 3, rect.Y + rect.Height - 3, 7, 7));
            canvas.FillRectangle(new SolidBrush(Color.FromArgb(255, 0, 0, 0)),
                new Rectangle(rect.X + rect.Width - 3, rect.Y - 3, 7, 7));
            canvas.FillRectangle(new SolidBrush(Color.FromArgb(255, 0, 0, 0)),
                new Rectangle(rect.X + rect.Width - 3, rect.Y + rect.Height - 3, 7, 7));
            canvas.FillRectangle(new SolidBrush(Color.FromArgb(255, 0, 0, 0)),
                new Rectangle(rect.X + rect.Width / 2 - 3, rect.Y - 3, 7, 7));
            canvas.FillRectangle(new SolidBrush(Color.FromArgb(255, 0, 0, 0)),
                new Rectangle(rect.X + rect.Width / 2 - 3, rect.Y + rect.Height - 3, 7, 7));
            canvas.FillRectangle(new SolidBrush(Color.FromArgb(255, 0, 0, 0)),
                new Rectangle(rect.X - 3, rect.Y + rect.Height / 2 - 3, 7, 7));
            canvas.FillRectangle(new SolidBrush(Color.FromArgb(255, 0, 0, 0)),
                new Rectangle(rect.X + rect.Width - 3, rect.Y + rect.Height / 2 - 3, 7, 7));
        }
        #endregion

        #region 函数: arrangeSelection(自动布局)
        /// <summary>
        /// Aligns or spreads the selection. Styles below 200 align to the first selected control:
        /// 110 left, 120 horizontal center, 130 right, 140 top, 150 vertical center, 160 bottom.
        /// Styles 210–240 spread vertically and 250–280 horizontally. It needs at least two
        /// controls; the snapshot is taken before that check.
        /// </summary>
        public void arrangeSelection(int style)
        {
            saveStatus("自动对齐");
            if (selected.Count <= 1) return;

            List<Point> temp = new List<Point>();
            ControlList order = selected.clone();
            order.orderByClan();
            if (style >= 200)
            { //均分
                ControlList sort = selected.clone();
                // Spreading sorts a separate copy by position, while moves still run in
                // ancestor-first order.
                if (style >= 250)
                {
                    sort.orderByLeft();
                }
                else
                {
                    sort.orderByTop();
                }
                // step is the gap between neighbours in the mode's measure; the first and last
                // controls stay where they are.
                float step = 0;
                switch (style)
                {
                    // 210 gives equal gaps between edges. Example: tops 0, 50, 100 with heights
                    // 20, 20, 40 give a span of 140, total height 80 and step 30, so the middle
                    // control goes to 0 + 20 + 30 = 50.
                    case 210:
                        for (int i = 0; i < selected.Count; i++)
                        {
                            step += selected[i].value.property.getItem("height").value.asInt32;
                        }
                        step = getGlobalRect(sort[sort.Count - 1]).Bottom - getGlobalRect(sort[0]).Top - step;
                        step /= (sort.Count - 1);
                        break;
                    // 220 spaces tops evenly, 230 centers and 240 bottoms; 260, 270 and 280 do the
                    // same horizontally.
                    case 220:
                        step = getGlobalRect(sort[sort.Count - 1]).Top - getGlobalRect(sort[0]).Top;
                        step /= (sort.Count - 1);
                        break;
                    case 230:
                        step = getGlobalRect(sort[sort.Count - 1]).Top + getGlobalRect(sort[sort.Count - 1]).Height / 2 - getGlobalRect(sort[0]).Top - getGlobalRect(sort[0]).Height / 2;
                        step /= (sort.Count - 1);
                        break;
                    case 240:
                        step = getGlobalRect(sort[sort.Count - 1]).Bottom - getGlobalRect(sort[0]).Bottom;
                        step /= (sort.Count - 1);
                        break;
                    case 250:
                        for (int i = 0; i < selected.Count; i++)
                        {
                            step += selected[i].value.property.getItem("width").value.asInt32;
                        }
                        step = getGlobalRect(sort[sort.Count - 1]).Right - getGlobalRect(sort[0]).Left - step;
                        step /= (sort.Count - 1);
                        break;
                    case 260:
                        step = getGlobalRect(sort[sort.Count - 1]).Left - getGlobalRect(sort[0]).Left;
                        step /= (sort.Count - 1);
                        break;
                    case 270:
                        step = getGlobalRect(sort[sort.Count - 1]).Left + getGlobalRect(sort[sort.Count - 1]).Width / 2 - getGlobalRect(sort[0]).Left - getGlobalRect(sort[0]).Width / 2;
                        step /= (sort.Count - 1);
                        break;
                    case 280:
                        step = getGlobalRect(sort[sort.Count - 1]).Right - getGlobalRect(sort[0]).Right;
                        step /= (sort.Count - 1);
                        break;
                }
                // Targets start at the current points, so controls the loop below does not reach
                // keep their place.
                for (int i = 0; i < order.Count; i++)
                {
                    temp.Add(getGlobalPoint(order[i]));
                }
                float position;
                if (style >= 250)
                {
                    position = getGlobalRect(sort[0]).Left;
                }
                else
                {
                    position = getGlobalRect(sort[0]).Top;
                }
                // Only the inner controls are placed, and each sorted control is mapped back to
                // its slot in order.
                for (int i = 1; i < sort.Count - 1; i++)
                {
                    switch (style)
                    {
                        case 210:
                            position = position + getGlobalRect(sort[i - 1]).Height + step;
                            temp[order.IndexOf(sort[i])] = new Point(getGlobalRect(sort[i]).Left,
                                Convert.ToInt32(position));
                            break;
                        case 220:
                            position = position + step;
                            temp[order.IndexOf(sort[i])] = new Point(getGlobalRect(sort[i]).Left,
                                Convert.ToInt32(position));
                            break;
                        case 230:
                            // Center and bottom modes start from the first control's center or
                            // bottom, not its top.
                            if (i == 1)
                            {
                                position = getGlobalRect(sort[0]).Top + getGlobalRect(sort[0]).Height / 2;
                            }
                            position = position + step;
                            temp[order.IndexOf(sort[i])] = new Point(getGlobalRect(sort[i]).Left,
                                Convert.ToInt32((position - getGlobalRect(sort[i]).Height / 2d)));
                            break;
                        case 240:
                            if (i == 1)
                            {
                                position = getGlobalRect(sort[0]).Bottom;
                            }
                            position = position + step;
                            temp[order.IndexOf(sort[i])] = new Point(getGlobalRect(sort[i]).Left,
                                Convert.ToInt32(position) - getGlobalRect(sort[i]).Height);
                            break;
                        case 250:
                            position = position + getGlobalRect(sort[i - 1]).Width + step;
                            temp[order.IndexOf(sort[i])] = new Point(Convert.ToInt32(position),
                                getGlobalRect(sort[i]).Top);
                            break;
                        case 260:
                            position = position + step;
                            temp[order.IndexOf(sort[i])] = new Point(Convert.ToInt32(position),
                                getGlobalRect(sort[i]).Top);
                            break;
                        case 270:
                            if (i == 1)
                            {
                                position = getGlobalRect(sort[0]).Left + getGlobalRect(sort[0]).Width / 2;
                            }
                            position = position + step;
                            temp[order.IndexOf(sort[i])] = new Point(Convert.ToInt32(position - getGlobalRect(sort[i]).Width / 2d),
                                getGlobalRect(sort[i]).Top);
                            break;
                        case 280:
                            if (i == 1)
                            {
                                position = getGlobalRect(sort[0]).Right;
                            }
                            position = position + step;
                            temp[order.IndexOf(sort[i])] = new Point(Convert.ToInt32(position) - getGlobalRect(sort[i]).Width,
                                getGlobalRect(sort[i]).Top);
                            break;
                    }
                }
            }
            else
            { //对齐
                // Alignment computes one target per control against the first selected control's
                // global rectangle.
                Rectangle rectBase = getGlobalRect(selected[0]);
                while (temp.Count < selected.Count) temp.Add(new Point(0, 0));
                Rectangle orderRect;
                for (int i = 0; i < order.Count; i++)
                {
                    orderRect = getGlobalRect(order[i]);
                    switch (style)
                    {
                        case 110:
                            temp[i] = new Point(rectBase.X, orderRect.Y);
                            break;
                        case 120:
                            temp[i] = new Point(rectBase.X + rectBase.Width / 2 - orderRect.Width / 2, orderRect.Y);
                            break;
                        case 130:
                            temp[i] = new Point(rectBase.Right - orderRect.Width, orderRect.Y);
                            break;
                        case 140:
                            temp[i] = new Point(orderRect.X, rectBase.Y);
                            break;
                        case 150:
                            temp[i] = new Point(orderRect.X, rectBase.Y + rectBase.Height / 2 - orderRect.Height / 2);
                            break;
                        case 160:
                            temp[i] = new Point(orderRect.X, rectBase.Bottom - orderRect.Height);
                            break;
                        case 210:
                            break;
                    }
                }

            }
            // Moves each control so its global point reaches its target. Ancestors go first, so a
            // descendant still lands on its own target after its ancestor has moved.
            for (int i = 0; i < order.Count; i++)
            {
                Point p = getGlobalPoint(order[i]);
                order[i].value.property.getItem("left").value.asInt32 +=
                    temp[i].X - p.X;
                order[i].value.property.getItem("top").value.asInt32 +=
                    temp[i].Y - p.Y;
                processPositionRatio(order[i]);
            }
        }
        #endregion

        #region 函数: adjustSize(调整的选控件大小相同)
        /// <summary>
        /// Copies the first selected control's size to the others: MODE_EDIT copies both,
        /// MODE_GRABIMAGE width only and MODE_CREATEHLINE height only. Needs at least two controls.
        /// </summary>
        public void adjustSize(int style)
        {
            if (selected.Count < 2) return;
            saveStatus("自动大小");
            for (int i = 1; i < selected.Count; i++)
            {
                if (style == MODE_EDIT)
                {
                    selected[i].value.property.getItem("width").value.asInt32 = selected[0].value.property.getItem("width").value.asInt32;
                    selected[i].value.property.getItem("height").value.asInt32 = selected[0].value.property.getItem("height").value.asInt32;
                }
                else if (style == MODE_GRABIMAGE)
                {
                    selected[i].value.property.getItem("width").value.asInt32 = selected[0].value.property.getItem("width").value.asInt32;
                }
                else if (style == MODE_CREATEHLINE)
                {
                    selected[i].value.property.getItem("height").value.asInt32 = selected[0].value.property.getItem("height").value.asInt32;
                }
                processPositionRatio(selected[i]);
            }
        }
        #endregion

        #region 函数: getControlByXY(通过坐标获取控件)
        /// <summary>
        /// Returns the last visible control, in traversal order, whose rectangle grown by 3 px on
        /// each side contains the point. That is the one painted on top. divRoot is never returned;
        /// with no hit the result is null.
        /// </summary>
        public Tree<Control> getControlByXY(int x, int y)
        {
            Tree<Control> ret = null;
            Tree<Control> cursor = divRoot.getFirst();
            while (cursor != null)
            {
                if (cursor != divRoot && getVisible(cursor))
                {
                    Point p = getGlobalPoint(cursor);
                    if (x >= p.X - 3 &&
                        y >= p.Y - 3 &&
                        x < p.X + cursor.value.property.getItem("width").value.asInt32 + 3 &&
                        y < p.Y + cursor.value.property.getItem("height").value.asInt32 + 3)
                    {
                        ret = cursor;
                    }
                }
                cursor = divRoot.getNext();
            }
            return ret;
        }
        #endregion

        #region 函数: captureImage(抓取底图)
        /// <summary>
        /// Cuts the part of the nearest ancestor's background image that lies under the single
        /// selected control, saves it as a JPEG and sets it as that control's own background in
        /// "normal" mode. Nothing happens without a single selection or an ancestor with a
        /// background image.
        /// </summary>
        public void captureImage()
        {
            if (selected.Count != 1) return;
            saveStatus("抓取底图");
            Tree<Control> parent = selected[0];
            while (true)
            {
                parent = parent.parent;
                if (parent == null) return;
                if (parent == controls) return;
                if (parent.value.property.getItem("backgroundImg").value.asString.Length > 0) break;
            }
            // The clip matches refreshCanvas: the image owner's parent rectangle, or its own
            // rectangle when the owner is divRoot.
            Rectangle parentRect = new Rectangle(0, 0, 0, 0);
            if (parent == divRoot)
            {
                parentRect = getGlobalRect(parent);
            }
            else
            {
                parentRect = getGlobalRect(parent.parent);
            }
            Rectangle outerParentRect = getGlobalRect(parent);
            Rectangle selectedRect = getGlobalRect(selected[0]);
            // Everything is shifted so the clip rectangle starts at (0,0) in the scratch bitmap.
            outerParentRect.X -= parentRect.X;
            outerParentRect.Y -= parentRect.Y;
            selectedRect.X -= parentRect.X;
            selectedRect.Y -= parentRect.Y;
            parentRect.X = 0;
            parentRect.Y = 0;

            Bitmap temp = new Bitmap(parentRect.Width, parentRect.Height);
            Graphics tempg = Graphics.FromImage(temp);

            drawBackgroundImg(tempg, parentRect, outerParentRect,
                StringFunc.addRearChar(Solution.getDiskPath(projectItem), '\\') +
                parent.value.property.getItem("backgroundImg").value.asString,
                parent.value.property.getItem("backgroundImgMode").value.asString);

            Bitmap temp2 = new Bitmap(selectedRect.Width, selectedRect.Height);
            Graphics tempg2 = Graphics.FromImage(temp2);
            tempg2.DrawImage(temp, new Rectangle(0, 0, selectedRect.Width, selectedRect.Height),
                new Rectangle(selectedRect.X, selectedRect.Y, selectedRect.Width, selectedRect.Height), GraphicsUnit.Pixel);

            string filename = "";
            // Picks the first free name cp0000.jpg to cp9999.jpg in the project folder. If all are
            // taken the loop ends on cp9999.jpg, which File.Create then overwrites.
            for (int i = 0; i < 10000; i++)
            {
                filename = "cp" + i.ToString("D4") + ".jpg";
                if (!File.Exists(
                    StringFunc.addRearChar(Solution.getDiskPath(projectItem), '\\') + filename))
                {
                    break;
                }
            }
            using (FileStream stream = File.Create(
                StringFunc.addRearChar(Solution.getDiskPath(projectItem), '\\') + filename))
                temp2.Save(stream, ImageFormat.Jpeg);

            selected[0].value.property.getItem("backgroundImg").value.asString = filename;
            selected[0].value.property.getItem("backgroundImgMode").value.asString = "normal";

            tempg.Dispose();
            tempg2.Dispose();
            temp.Dispose();
            temp2.Dispose();
        }
        #endregion

        #region 函数: copy(复制)
        /// <summary>
        /// Puts the selected subtrees on the clipboard as a text record for paste. The layout is:
        /// marker 100, the source project path (for copying images later), the subtree count, then
        /// per subtree the node count followed by per-node path, name, type and property triples of
        /// name, value and default.
        /// </summary>
        public void copy()
        {
            ControlList temp = selected.clone();
            // Drops selected controls that have a selected ancestor, since they are copied as part
            // of that ancestor's subtree. The loop runs backwards so RemoveAt does not shift
            // indexes still to be visited.
            for (int i = temp.Count - 1; i >= 0; i--)
            {
                for (int j = 0; j < temp.Count; j++)
                {
                    if (i == j) continue;
                    Tree<Control> temp2 = temp[i];
                    while (true)
                    {
                        temp2 = temp2.parent;
                        if (temp2 == null) break;
                        if (temp2 == temp[j])
                        {
                            temp.RemoveAt(i);
                            // Setting j past the count ends the inner loop once temp[i] has been
                            // removed.
                            j = 65535;
                            break;
                        }
                    }
                }
            }
            StringData3 clipData = new StringData3();
            clipData.appendInt32(100);
            clipData.appendString(Solution.getDiskPath(projectItem));
            clipData.appendInt32(temp.Count);
            for (int i = 0; i < temp.Count; i++)
            {
                clipData.appendInt32(temp[i].getCount());
                int basePathLength = 0;
                if (temp[i].parent != null)
                {
                    // Paths are stored relative to the copied node's parent, so the subtree can be
                    // rebuilt under any new parent.
                    basePathLength = getPath(temp[i]).Length;
                }
                // paste reads exactly getCount() node records per subtree, so this walk must visit
                // that many nodes.
                temp[i].getFirst();
                while (true)
                {
                    clipData.appendString(getPath(temp[i].current).Substring(basePathLength));
                    clipData.appendString(temp[i].current.value.name);
                    clipData.appendString(temp[i].current.value.type);
                    clipData.appendInt32(temp[i].current.value.property.items.Count);
                    int propertyIndex;
                    for (propertyIndex = 0; propertyIndex < temp[i].current.value.property.items.Count; propertyIndex++)
                    {
                        clipData.appendString(temp[i].current.value.property.items[propertyIndex].name);
                        // The subtree root's left and top are written as global coordinates; paste
                        // later shifts the roots to the mouse position.
                        if (temp[i].current.value.property.items[propertyIndex].name.Equals("left") &&
                            temp[i].current == temp[i])
                        {
                            clipData.appendString(getGlobalPoint(temp[i].current).X.ToString());
                        }
                        else if (temp[i].current.value.property.items[propertyIndex].name.Equals("top") &&
                            temp[i].current == temp[i])
                        {
                            clipData.appendString(getGlobalPoint(temp[i].current).Y.ToString());
                        }
                        else
                        {
                            clipData.appendString(temp[i].current.value.property.items[propertyIndex].value.asString);
                        }
                        clipData.appendString(temp[i].current.value.property.items[propertyIndex].defaultValue.asString);
                    }
                    if (temp[i].getNext() == null) break;
                }
            }
            Clipboard.SetData(DataFormats.Text, clipData.buffAppend.ToString());
        }
        #endregion

        #region 函数: moveToFront(移动到顶层)
        /// <summary>
        /// Moves the selected control to the end of its siblings, so it is painted last and
        /// getControlByXY hits it first. It only reorders; no repaint happens here.
        /// </summary>
        public void moveToFront()
        {
            if (selected.Count != 1)
            {
                MessageBox.Show("本功能仅支持对单个控件进行操作");
                return;
            }
            saveStatus("移动到顶层");
            Tree<Control> parent = selected[0].parent;
            int oldPos = parent.children.IndexOf(selected[0]);
            if (oldPos < 0) return;
            for (int i = oldPos; i < parent.children.Count - 1; i++)
            {
                parent.children[i] = parent.children[i + 1];
            }
            parent.children[parent.children.Count - 1] = selected[0];
        }
        #endregion

        #region 函数: moveToBack(移动到底层)
        /// <summary>
        /// Moves the selected control to the front of its siblings, so it is painted first and hit
        /// last.
        /// </summary>
        public void moveToBack()
        {
            if (selected.Count != 1)
            {
                MessageBox.Show("本功能仅支持对单个控件进行操作");
                return;
            }
            saveStatus("移动到底层");
            Tree<Control> parent = selected[0].parent;
            int oldPos = parent.children.IndexOf(selected[0]);
            if (oldPos < 0) return;
            for (int i = oldPos; i > 0; i--)
            {
                parent.children[i] = parent.children[i - 1];
            }
            parent.children[0] = selected[0];
        }
        #endregion

        #region 函数:GetEncoder(获取指定图像编码格式)
        /// <summary>
        /// Returns the codec from GetImageDecoders whose format GUID matches, or null; paste uses
        /// it for JPEG output.
        /// </summary>
        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }
        #endregion

        #region 函数: paste(粘贴)
        /// <summary>
        /// Pastes whatever is on the clipboard. A bitmap becomes a JPEG file (quality 85) and a
        /// Panel of the image's size at the mouse. Text with the copy marker 100 is rebuilt into
        /// subtrees, their image files are copied, and they are attached, renamed, moved to the
        /// mouse and selected.
        /// </summary>
        public void paste()
        {
            saveStatus("粘贴");
            Tree<Control> currentControl;
            IDataObject data = Clipboard.GetDataObject();
            if (data.GetDataPresent(DataFormats.Bitmap))
            {
                Image image = (Image)data.GetData(DataFormats.Bitmap);
                int index = 0;
                string cacheFilename;
                // Picks the first unused CPYnnnn.jpg name in the project folder.
                while (true)
                {
                    cacheFilename = Solution.getDiskPath(projectItem) + "CPY" + index.ToString("D4") + ".jpg";
                    if (!File.Exists(cacheFilename)) break;
                    index++;
                }
                System.Drawing.Imaging.EncoderParameters ep = null;
                ImageCodecInfo ici = GetEncoder(ImageFormat.Jpeg);
                ep = new EncoderParameters(1);
                ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 85L);
                using (FileStream stream = File.Create(cacheFilename)) image.Save(stream, ici, ep);

                // The new panel goes into the control under the mouse, or into divRoot, at the
                // mouse position made local to that parent.
                currentControl = getControlByXY(mousePos.X, mousePos.Y);
                if (currentControl == null) currentControl = divRoot;
                currentControl = currentControl.add(new Control());
                currentControl.value.type = "Panel";
                initControlProperty(currentControl.value);
                generateControlName(currentControl, false);

                Point tempPoint = getGlobalPoint(currentControl.parent);
                tempPoint.X = mousePos.X - tempPoint.X;
                tempPoint.Y = mousePos.Y - tempPoint.Y;

                currentControl.value.property.getItem("left").value.asInt32 = tempPoint.X;
                currentControl.value.property.getItem("top").value.asInt32 = tempPoint.Y;
                currentControl.value.property.getItem("width").value.asInt32 = image.Width;
                currentControl.value.property.getItem("height").value.asInt32 = image.Height;
                currentControl.value.property.getItem("backgroundImg").value.asString = FileOperation.extractFileName(cacheFilename);

                image.Dispose();
            }
            else
            {
                StringData2 clipData = new StringData2();
                clipData.buff = Clipboard.GetText();
                // Text without the leading 100 marker is ignored.
                if (clipData.readInt32() != 100)
                {
                    return;
                }
                Tree<Control> rootNew = new Tree<Control>();
                string clipProjectPath = clipData.readString();
                int controlCount = clipData.readInt32();
                if (controlCount <= 0) return;
                // After this decrement, controlCount+1 is the number of copied roots, and
                // parent.children.Count - controlCount - 1 below is the index of the first root
                // attached.
                controlCount--;
                for (int i = 0; i <= controlCount; i++)
                {
                    int consumerCount = clipData.readInt32();
                    for (int j = 0; j < consumerCount; j++)
                    {
                        // Each node record's relative path and name rebuild it under the temporary
                        // root. Its properties are set from the stored strings, defaults included.
                        currentControl = createPath(rootNew, clipData.readString() + clipData.readString());
                        currentControl.value.type = clipData.readString();
                        initControlProperty(currentControl.value);
                        int propertyCount = clipData.readInt32();
                        for (int k = 0; k < propertyCount; k++)
                        {
                            string propertyName = clipData.readString();
                            currentControl.value.property.getItem(propertyName).value.asString =
                                clipData.readString();
                            currentControl.value.property.getItem(propertyName).defaultValue.asString =
                                clipData.readString();
                        }

                        //复制资源文件
                        if (currentControl.value.property.getItem("backgroundImg").value.asString.Length > 0)
                        {
                            // Images are copied from the source project folder unless both full
                            // paths are the same ignoring case; an existing file in this project
                            // is overwritten.
                            string temp =
                                clipProjectPath + currentControl.value.property.getItem("backgroundImg").value.asString;
                            string temp2 =
                                Solution.getDiskPath(projectItem) + currentControl.value.property.getItem("backgroundImg").value.asString;
                            if (!temp.ToLower().Equals(temp2.ToLower()))
                            {
                                File.Copy(temp, temp2, true);
                            }
                        }
                        if (currentControl.value.property.findItem("backgroundImg1") != null)
                        {
                            if (currentControl.value.property.getItem("backgroundImg1").value.asString.Length > 0)
                            {
                                string temp =
                                    clipProjectPath + currentControl.value.property.getItem("backgroundImg1").value.asString;
                                string temp2 =
                                    Solution.getDiskPath(projectItem) + currentControl.value.property.getItem("backgroundImg1").value.asString;
                                if (!temp.ToLower().Equals(temp2.ToLower()))
                                {
                                    File.Copy(temp, temp2, true);
                                }
                            }
                        }
                    }
                }
                Tree<Control> parent;
                // At (-1,-1) the first selected control becomes the parent, and its position is
                // used as the drop point; otherwise the control under the mouse is used, falling
                // back to divRoot.
                if (mousePos.X == -1 && mousePos.Y == -1)
                {
                    if (selected.Count > 0)
                    {
                        parent = selected[0];
                        mousePos.X = getGlobalPoint(parent).X;
                        mousePos.Y = getGlobalPoint(parent).Y;
                    }
                    else
                    {
                        parent = null;
                    }
                }
                else
                {
                    parent = getControlByXY(mousePos.X, mousePos.Y);
                }
                if (parent == null) parent = divRoot;

                //挂接已复制的控件为新控件的子节点
                for (int i = 0; i < rootNew.children.Count; i++)
                {
                    parent.add(rootNew.children[i]);
                }
                //生成新名称
                for (int i = parent.children.Count - controlCount - 1; i < parent.children.Count; i++)
                {
                    currentControl = parent.children[i];
                    currentControl.getFirst();
                    while (true)
                    {
                        // Nodes whose names start with "temp" are renamed with true, all others
                        // with false.
                        if (StringFunc.copy(currentControl.current.value.name, 0, 4).Equals("temp"))
                        {
                            generateControlName(currentControl.current, true);
                        }
                        else
                        {
                            generateControlName(currentControl.current, false);
                        }
                        if (currentControl.getNext() == null) break;
                    }
                }
                //移动到新位置
                Point leftTopPos = new Point(0x00ffffff, 0x00ffffff);
                for (int i = parent.children.Count - controlCount - 1; i < parent.children.Count; i++)
                {
                    currentControl = parent.children[i];
                    if (currentControl.value.property.getItem("left").value.asInt32 < leftTopPos.X)
                        leftTopPos.X = currentControl.value.property.getItem("left").value.asInt32;
                    if (currentControl.value.property.getItem("top").value.asInt32 < leftTopPos.Y)
                        leftTopPos.Y = currentControl.value.property.getItem("top").value.asInt32;
                }
                // Picks the pasted root with the smallest left+top and moves every root by the
                // same amount, so that root lands on the mouse and the others keep their layout.
                // Example: roots at (10,10) and (50,20) pick the first; if it lands at global
                // (210,160) with the mouse at (200,150), every root moves by (-10,-10).
                int smallestLeftTop = 0x00ffffff;
                Tree<Control> topLeftControl = null;
                for (int i = parent.children.Count - controlCount - 1; i < parent.children.Count; i++)
                {
                    currentControl = parent.children[i];
                    if (currentControl.value.property.getItem("left").value.asInt32 + currentControl.value.property.getItem("top").value.asInt32 < smallestLeftTop)
                    {
                        smallestLeftTop = currentControl.value.property.getItem("left").value.asInt32 + currentControl.value.property.getItem("top").value.asInt32;
                        topLeftControl = currentControl;
                    }
                }
                leftTopPos.X = mousePos.X - getGlobalPoint(topLeftControl).X;
                leftTopPos.Y = mousePos.Y - getGlobalPoint(topLeftControl).Y;
                for (int i = parent.children.Count - controlCount - 1; i < parent.children.Count; i++)
                {
                    currentControl = parent.children[i];
                    currentControl.value.property.getItem("left").value.asInt32 += leftTopPos.X;
                    currentControl.value.property.getItem("top").value.asInt32 += leftTopPos.Y;
                    processPositionRatio(currentControl);
                }

                // The pasted roots become the selection, and every view is refreshed.
                selected.Clear();
                for (int i = parent.children.Count - controlCount - 1; i < parent.children.Count; i++)
                {
                    selected.Add(parent.children[i]);
                }

                initPropertyGrid(null);
                refreshLayerList();
                refreshControlTree(null);
                refreshCanvas(null);
            }
        }
        #endregion

        #region 属性:markTransparentPanel(标记透明控件)
        bool fmarkTransparentPanel = false;
        /// <summary>
        /// Turning the marker for transparent controls on or off repaints at once; setting the same
        /// value does nothing.
        /// </summary>
        public bool markTransparentPanel
        {
            get
            {
                return fmarkTransparentPanel;
            }
            set
            {
                if (fmarkTransparentPanel == value) return;
                fmarkTransparentPanel = value;
                refreshCanvas(null);
            }
        }
        #endregion
    }
}
