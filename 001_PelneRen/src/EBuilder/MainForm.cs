/*
 * The main editor window builds its whole layout in code: a solution tree on the left, open pages
 * as document tabs with each page's task-set list and three script tabs below, and property, layer
 * and control-tree views on the right. Each opened page gets a PageDesign stored in the pages
 * dictionary, keyed by its TabPage. Canvas handlers find their page from the sender's parent tab.
 * The currentPage field, set when the selected tab changes, routes menu commands, property edits
 * and layer clicks to that page, and refreshPage rebuilds its views afterwards. A 100 ms timer
 * pushes the modifier-key state into the current page and copies its status text to the status
 * bar. The open projects and the tree's expansion state are read from ebuilder.xml at startup and
 * written back when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using JalvaLia;
using PelneRen;
using Solution;
using Item = Solution.Solution.Item;

namespace EBuilder
{
    /// <summary>
    /// 主窗口：左边项目树，中间页面画布（文档标签）和事务集脚本，右边属性、图层、控件树。
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// The one solution instance; the constructor also publishes it through
        /// Etc.Pub.solutionDesign, so code reaching it there sees the same projects.
        /// </summary>
        public SolutionDesign solution = new SolutionDesign();
        /// <summary>
        /// Null until a page tab is selected; most handlers return early while it is null.
        /// </summary>
        public PageDesign currentPage = null;
        public TreeView solutionTree = new TreeView();
        public TabControl docTabs = new TabControl();
        Panel taskSetPanel = new Panel();
        TabControl rightTabs = new TabControl();
        GroupBox propertyGridGroupBox = new GroupBox();
        PropertyGrid propertyGrid = new PropertyGrid();
        ListView layerList = new ListView();
        /// <summary>
        /// Seven empty 16x16 bitmaps, handed to the current page on every layer-row draw.
        /// </summary>
        ImageList layerImages = blankImages(7);
        TreeView controlTree = new TreeView();
        ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();
        ToolStripStatusLabel historyLabel = new ToolStripStatusLabel();
        ContextMenuStrip canvasMenu = new ContextMenuStrip();
        ContextMenuStrip taskSetMenu = new ContextMenuStrip();
        /// <summary>
        /// Maps an exact key combination to the menu item whose click runs it.
        /// canvas_PreviewKeyDown looks up e.KeyData, so Ctrl+Z matches only with no other modifier
        /// held. A key registered twice keeps the item registered last.
        /// </summary>
        Dictionary<Keys, ToolStripItem> canvasKeys = new Dictionary<Keys, ToolStripItem>();
        Timer timer = new Timer();
        /// <summary>
        /// One entry per open page tab; pictureBox and tab handlers index it with their tab, so a
        /// tab missing from it would throw there.
        /// </summary>
        Dictionary<TabPage, PageDesign> pages = new Dictionary<TabPage, PageDesign>();
        /// <summary>
        /// Sits in the application folder, which Program.Main stores in
        /// FileOperation.currentFilePath before this form is created.
        /// </summary>
        string configFile = FileOperation.currentFilePath + "ebuilder.xml";

        public MainForm()
        {
            Text = "EBuilder";
            ClientSize = new Size(1260, 960);
            // Published before any project is loaded, so code that goes through Etc.Pub during
            // loading already finds this solution.
            Etc.Pub.solutionDesign = solution;
            solution.path = FileOperation.currentFilePath + "projects\\";
            // CreateDirectory does nothing when the folder already exists, so this is harmless on
            // every start.
            Directory.CreateDirectory(solution.path);

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem projectMenu = new ToolStripMenuItem("项目(&P)");
            projectMenu.DropDownItems.Add("新建项目", null, new EventHandler(newProject_Click));
            projectMenu.DropDownItems.Add("打开项目文件夹", null, new EventHandler(openProject_Click));
            projectMenu.DropDownItems.Add("新建页面", null, new EventHandler(newPage_Click));
            projectMenu.DropDownItems.Add("删除页面", null, new EventHandler(deletePage_Click));
            projectMenu.DropDownItems.Add("扫描文件夹", null, new EventHandler(scanFolder_Click));
            projectMenu.DropDownItems.Add("保存项目", null, new EventHandler(saveProject_Click));
            // Goes through shortcutItem so that Ctrl+S is registered on the item before the item
            // joins the menu.
            shortcutItem(projectMenu.DropDownItems, "保存页面", new EventHandler(savePage_Click), Keys.Control | Keys.S);
            ((ToolStripMenuItem)projectMenu.DropDownItems.Add("精简显示", null, new EventHandler(simpleMode_Click))).CheckOnClick = true;
            projectMenu.DropDownItems.Add("退出", null, new EventHandler(exit_Click));
            menu.Items.Add(projectMenu);

            // 画布右键菜单先建（粘贴到鼠标处），主菜单后建：画布上的快捷键用主菜单的项。
            ToolStripMenuItem canvasLayout = new ToolStripMenuItem("布局");
            // Canvas copy of the page commands, with atMouse true, so its paste uses the mouse
            // position recorded by the page.
            addPageCommands(canvasMenu.Items, canvasLayout.DropDownItems, true);
            canvasMenu.Items.Add(canvasLayout);
            ToolStripMenuItem editMenu = new ToolStripMenuItem("编辑(&E)");
            ToolStripMenuItem layoutMenu = new ToolStripMenuItem("布局(&L)");
            // Main-menu copy with atMouse false; it is registered second, so canvasKeys ends up
            // pointing at these items.
            addPageCommands(editMenu.DropDownItems, layoutMenu.DropDownItems, false);
            shortcutItem(editMenu.DropDownItems, "查找", new EventHandler(find_Click), Keys.Control | Keys.F);
            shortcutItem(editMenu.DropDownItems, "替换", new EventHandler(replace_Click), Keys.Control | Keys.H);
            editMenu.DropDownItems.Add("全部替换", null, new EventHandler(replaceAll_Click));
            editMenu.DropDownItems.Add("编辑器测试", null, new EventHandler(editorTest_Click));
            menu.Items.Add(editMenu);
            menu.Items.Add(layoutMenu);

            // taskSetMenu_Click dispatches on the item text, so these strings must match its case
            // labels exactly.
            string[] taskSetCommands = { "添加", "重命名", "上移", "下移", "删除", "复制", "粘贴" };
            for (int i = 0; i < taskSetCommands.Length; i++)
            {
                taskSetMenu.Items.Add(taskSetCommands[i], null, new EventHandler(taskSetMenu_Click));
            }

            // 工具箱：点一下按钮，下一次在画布上按下鼠标就放置这种控件。
            ToolStrip toolbox = new ToolStrip();
            // One button per control prototype; toolbox_Click passes the button text on as the
            // control type name.
            for (int i = 0; i < Etc.Pub.controlPrototype.items.Count; i++)
            {
                toolbox.Items.Add(Etc.Pub.controlPrototype.items[i].name, null, new EventHandler(toolbox_Click));
            }
            StatusStrip statusStrip = new StatusStrip();
            statusStrip.Items.Add(statusLabel);
            statusStrip.Items.Add(historyLabel);

            solutionTree.Dock = DockStyle.Fill;
            // Keeps the selected node shown while focus is in a menu, because the project menu
            // commands act on selectedItem.
            solutionTree.HideSelection = false;
            solutionTree.ImageList = blankImages(5);
            solutionTree.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(solutionTree_NodeMouseDoubleClick);

            docTabs.Dock = DockStyle.Fill;
            docTabs.SelectedIndexChanged += new EventHandler(docTabs_SelectedIndexChanged);
            taskSetPanel.Dock = DockStyle.Fill;

            propertyGrid.Dock = DockStyle.Fill;
            propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(propertyGrid_PropertyValueChanged);
            propertyGridGroupBox.Dock = DockStyle.Fill;
            propertyGridGroupBox.Controls.Add(propertyGrid);

            layerList.Dock = DockStyle.Fill;
            layerList.View = View.Details;
            // Rows are drawn by the current page through layerList_DrawSubItem, while headers keep
            // default drawing.
            layerList.OwnerDraw = true;
            layerList.MultiSelect = true;
            layerList.FullRowSelect = true;
            layerList.Columns.Add("", 50);
            layerList.Columns.Add("图层", 200);
            layerList.DrawSubItem += new DrawListViewSubItemEventHandler(layerList_DrawSubItem);
            layerList.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(layerList_DrawColumnHeader);
            layerList.MouseClick += new MouseEventHandler(layerList_MouseClick);

            controlTree.Dock = DockStyle.Fill;
            controlTree.ImageList = blankImages(12);
            controlTree.AfterSelect += new TreeViewEventHandler(controlTree_AfterSelect);

            rightTabs.Dock = DockStyle.Fill;
            rightTabs.TabPages.Add("属性");
            rightTabs.TabPages.Add("图层");
            rightTabs.TabPages.Add("控件树");
            rightTabs.TabPages[0].Controls.Add(propertyGridGroupBox);
            rightTabs.TabPages[1].Controls.Add(layerList);
            rightTabs.TabPages[2].Controls.Add(controlTree);
            rightTabs.SelectedIndexChanged += new EventHandler(rightTabs_SelectedIndexChanged);

            SplitContainer center = new SplitContainer();
            center.Dock = DockStyle.Fill;
            center.Orientation = Orientation.Horizontal;
            center.Panel1.Controls.Add(docTabs);
            center.Panel2.Controls.Add(taskSetPanel);
            SplitContainer right = new SplitContainer();
            right.Dock = DockStyle.Fill;
            // FixedPanel keeps the right-hand tabs and, below, the solution tree at their width
            // when the window is resized; only the centre grows.
            right.FixedPanel = FixedPanel.Panel2;
            right.Panel1.Controls.Add(center);
            right.Panel2.Controls.Add(rightTabs);
            SplitContainer main = new SplitContainer();
            main.Dock = DockStyle.Fill;
            main.FixedPanel = FixedPanel.Panel1;
            main.Panel1.Controls.Add(solutionTree);
            main.Panel2.Controls.Add(right);

            // Docked controls lay out from the last added backwards. The status strip and menu
            // take their edges first, the toolbox docks below the menu, and main fills what is
            // left. Adding main first keeps it from being covered.
            Controls.Add(main);
            Controls.Add(toolbox);
            Controls.Add(menu);
            Controls.Add(statusStrip);
            MainMenuStrip = menu;
            main.SplitterDistance = 220;
            // Computed from the current sizes, so the right panel starts about 320 pixels wide and
            // the task-set area about 220 high.
            right.SplitterDistance = right.Width - 320;
            center.SplitterDistance = center.Height - 220;

            // 上次打开的项目重新打开，并恢复项目树的展开状态。
            string[] projects = ConfigFileXml.readString(configFile, "projects", "").Split('|');
            for (int i = 0; i < projects.Length; i++)
            {
                // Load errors are ignored here, unlike in openProject.
                if (projects[i].Length > 0) solution.loadProject(projects[i]);
            }
            solution.treeViewExpandStatus = ConfigFileXml.readString(configFile, "treeViewExpandStatus", "");
            // treeViewExpandStatus is set before this "load" refresh. FormClosing reads it after a
            // "save" refresh.
            solution.refreshDisplay(solutionTree, "load");

            FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
            Activated += new EventHandler(MainForm_Activated);
            // Every 100 ms, timer_Tick feeds key state to the current page and updates the status
            // bar.
            timer.Interval = 100;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Enabled = true;
        }

        /// <summary>
        /// Returns an ImageList holding count empty 16x16 bitmaps.
        /// </summary>
        static ImageList blankImages(int count)
        {
            ImageList imageList = new ImageList();
            for (int i = 0; i < count; i++)
            {
                imageList.Images.Add(new Bitmap(16, 16));
            }
            return imageList;
        }

        void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stopped first, so no tick calls into a page while its script editors are being
            // disposed below.
            timer.Enabled = false;
            foreach (PageDesign page in pages.Values)
            {
                page.jsEditor1.dispose();
                page.jsEditor2.dispose();
                page.jsEditor3.dispose();
            }
            // Must run before treeViewExpandStatus is written on the last line.
            solution.refreshDisplay(null, "save");
            string projects = "";
            // Each path is followed by '|'. For example, projects C:\a\ and C:\b\ give
            // "C:\a\|C:\b\|", which the constructor splits back into both paths and an empty
            // string.
            for (int i = 0; i < solution.projects.children.Count; i++)
            {
                projects += solution.projects.children[i].value.projectPath + "|";
            }
            ConfigFileXml.writeString(configFile, "projects", projects);
            ConfigFileXml.writeString(configFile, "treeViewExpandStatus", solution.treeViewExpandStatus);
        }

        /// <summary>
        /// Null when no node is selected, or when the node's Tag is not a Tree&lt;Item&gt;.
        /// </summary>
        Tree<Item> selectedItem()
        {
            if (solutionTree.SelectedNode == null) return null;
            return solutionTree.SelectedNode.Tag as Tree<Item>;
        }

        void newProject_Click(object sender, EventArgs e)
        {
            // An empty string means success; the tree is refreshed in either case.
            string err = solution.newProject();
            if (err.Length > 0) MessageBox.Show(err);
            solution.refreshDisplay(null);
        }

        void openProject_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if (dialog.ShowDialog() == DialogResult.OK) openProject(dialog.SelectedPath);
        }

        /// <summary>
        /// Also callable from outside the form. projectExists is checked on the normalized path, so
        /// a folder that is already open is only redisplayed, not loaded again.
        /// </summary>
        public void openProject(string folder)
        {
            string path = StringFunc.addRearChar(folder, '\\');
            if (!solution.projectExists(path))
            {
                // loadProject先加入项目条目再读project.xml：失败的条目不留下（否则存入ebuilder.xml，每次激活都重新加载）。
                string err = solution.loadProject(path);
                if (err.Length > 0)
                {
                    solution.projects.children.RemoveAt(solution.projects.children.Count - 1);
                    MessageBox.Show(err);
                }
            }
            solution.refreshDisplay(null);
        }

        // 新建页面：在选中的结点下建立文件夹，再在其中建立page.xml。
        void newPage_Click(object sender, EventArgs e)
        {
            Tree<Item> item = selectedItem();
            if (item == null) return;
            // newFolder returns null when no folder was made, and then no page is created; the
            // tree is refreshed regardless.
            item = solution.newFolder(item);
            if (item != null) solution.newPage(item);
            solution.refreshDisplay(null);
        }

        void deletePage_Click(object sender, EventArgs e)
        {
            Tree<Item> item = selectedItem();
            if (item == null) return;
            // With a page node selected, its containing folder is deleted; with any other node
            // selected, that node is deleted.
            if (item.value.type == Item.ITEM_TYPE_PAGE) item = item.parent;
            solution.deleteFolder(item);
            solution.refreshDisplay(null);
        }

        void scanFolder_Click(object sender, EventArgs e)
        {
            Tree<Item> item = selectedItem();
            if (item == null) return;
            // The scan's result text is shown first, then the project is saved so that what the
            // scan changed is written to disk.
            MessageBox.Show(solution.scanFolder(SolutionDesign.getProject(item), item));
            solution.saveProject(SolutionDesign.getProject(item));
            solution.refreshDisplay(null);
        }

        void saveProject_Click(object sender, EventArgs e)
        {
            Tree<Item> item = selectedItem();
            if (item == null) return;
            solution.saveProject(SolutionDesign.getProject(item));
            solution.refreshDisplay(null);
        }

        void savePage_Click(object sender, EventArgs e)
        {
            if (currentPage == null) return;
            // The page file is always page.xml in its node's disk folder, the same name openPage
            // loads.
            currentPage.saveToFile(SolutionDesign.getDiskPath(currentPage.projectItem) + "page.xml");
        }

        void exit_Click(object sender, EventArgs e)
        {
            Close();
        }

        void toolbox_Click(object sender, EventArgs e)
        {
            if (currentPage == null) return;
            // Only recorded; the page acts on it at its next mouse-down on the canvas.
            currentPage.createControlType = (sender as ToolStripItem).Text;
        }

        void solutionTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            Tree<Item> item = e.Node.Tag as Tree<Item>;
            // Only page nodes open on double-click; other node types are ignored.
            if (item != null && item.value.type == Item.ITEM_TYPE_PAGE) openPage(item);
        }

        /// <summary>
        /// 在文档标签中打开页面；已经打开的（同一个page.xml）只切换过去，并改用这个结点（重新加载后结点是新的）。
        /// </summary>
        public PageDesign openPage(Tree<Item> node)
        {
            foreach (KeyValuePair<TabPage, PageDesign> pair in pages)
            {
                if (SolutionDesign.getDiskPath(pair.Value.projectItem) != SolutionDesign.getDiskPath(node)) continue;
                pair.Value.projectItem = node;
                docTabs.SelectedTab = pair.Key;
                return pair.Value;
            }
            // The tab title is the node's path as given by getPath.
            TabPage tabPage = new TabPage(SolutionDesign.getPath(node));
            tabPage.AutoScroll = true;
            PictureBox pictureBox = new PictureBox();
            tabPage.Controls.Add(pictureBox);

            // 每个页面有自己的事务集列表和三个脚本标签。
            ListView listView = new ListView();
            TabControl scriptTabs = new TabControl();
            scriptTabs.Dock = DockStyle.Fill;
            scriptTabs.TabPages.Add("脚本1");
            scriptTabs.TabPages.Add("脚本2");
            scriptTabs.TabPages.Add("脚本3");
            SplitContainer taskSetSplit = new SplitContainer();
            taskSetSplit.Dock = DockStyle.Fill;
            taskSetSplit.Panel1.Controls.Add(listView);
            taskSetSplit.Panel2.Controls.Add(scriptTabs);
            // Every opened page adds its own split to the shared taskSetPanel. All of them fill
            // the panel, and docTabs_SelectedIndexChanged brings the selected page's split to the
            // front.
            taskSetPanel.Controls.Add(taskSetSplit);

            PageDesign page = new PageDesign();
            page.projectItem = node;
            // The page file is loaded before any UI control is attached to the page.
            page.loadFromFile(SolutionDesign.getDiskPath(node) + "page.xml");
            page.pictureBox = pictureBox;
            page.tabControl = docTabs;
            page.propertyGrid = propertyGrid;
            page.propertyGridGroupBox = propertyGridGroupBox;
            page.layerList = layerList;
            page.treeView = controlTree;
            page.initTaskSetUI(listView, scriptTabs.TabPages[0], scriptTabs.TabPages[1], scriptTabs.TabPages[2]);
            pictureBox.Paint += new PaintEventHandler(pictureBox_Paint);
            // Two handlers run in order: the page's own handler first, then canvas_PreviewKeyDown,
            // which relies on the page having dealt with Delete during a guide-line drag.
            tabPage.PreviewKeyDown += new PreviewKeyDownEventHandler(page.tabPage_PreviewKeyDown);
            tabPage.PreviewKeyDown += new PreviewKeyDownEventHandler(canvas_PreviewKeyDown);
            pictureBox.ContextMenuStrip = canvasMenu;
            listView.ContextMenuStrip = taskSetMenu;
            tabPage.Scroll += new ScrollEventHandler(tabPage_ScrollOrResize);
            tabPage.Resize += new EventHandler(tabPage_ScrollOrResize);
            // Registered before the tab is added and selected. The SelectedIndexChanged raised by
            // that selection then finds the page and makes it currentPage.
            pages.Add(tabPage, page);
            docTabs.TabPages.Add(tabPage);
            docTabs.SelectedTab = tabPage;
            page.refreshTaskSetList();
            // Fills the property grid, layer list, control tree and canvas for the new page.
            refreshPage(page);

            pictureBox.MouseDown += new MouseEventHandler(page.pictureBox_MouseDown);
            pictureBox.MouseMove += new MouseEventHandler(page.pictureBox_MouseMove);
            pictureBox.MouseUp += new MouseEventHandler(page.pictureBox_MouseUp);
            // Attached after the page's own MouseUp, so the refresh sees what the page did on
            // mouse-up.
            pictureBox.MouseUp += new MouseEventHandler(pictureBox_MouseUp);
            return page;
        }

        /// <summary>
        /// Rebuilds all views once the page has finished handling a mouse release on its canvas.
        /// </summary>
        void pictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            refreshPage(pages[(sender as Control).Parent as TabPage]);
        }

        void pictureBox_Paint(object sender, PaintEventArgs e)
        {
            // The sender is the picture box, whose parent tab identifies the page that draws into
            // this Graphics.
            pages[(sender as Control).Parent as TabPage].refreshCanvas(e.Graphics);
        }

        void tabPage_ScrollOrResize(object sender, EventArgs e)
        {
            // Scrolling or resizing the tab redraws the canvas, passing no Graphics.
            pages[sender as TabPage].refreshCanvas(null);
        }

        // 切换到页面标签时，右边的属性、图层、控件树和下边的事务集都换成这个页面的。
        void docTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            PageDesign page;
            // Tabs that are not in pages leave currentPage unchanged. For example, tabs carrying a
            // script editor list in Tag, as focusedEditor expects.
            if (docTabs.SelectedTab == null || !pages.TryGetValue(docTabs.SelectedTab, out page)) return;
            currentPage = page;
            // The list sits in Panel1 of the page's SplitContainer, so Parent.Parent is that
            // split, raised above the other pages' splits in taskSetPanel.
            page.taskSetListView.Parent.Parent.BringToFront();
            refreshPage(page);
        }

        void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            if (currentPage == null) return;
            // The page applies the edit itself; afterwards only the layer list and control tree
            // are rebuilt, while the grid keeps its state.
            currentPage.propertyGrid_PropertyValueChanged(s, e);
            currentPage.refreshLayerList();
            currentPage.refreshControlTree(null);
        }

        void layerList_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // Every cell is painted by the current page, using the shared layer images.
            currentPage.layerList_DrawSubItem(sender, e, layerImages);
        }

        void layerList_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        void layerList_MouseClick(object sender, MouseEventArgs e)
        {
            // The page reacts to the click, then the list is rebuilt to show the result.
            currentPage.layList_MouseClick(sender, e);
            currentPage.refreshLayerList();
        }

        // refreshCanvas自己也设置SelectedNode，那时的Action是Unknown，不再处理。
        void controlTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (currentPage == null || e.Action == TreeViewAction.Unknown) return;
            // A user selection in the control tree replaces the page's whole selection with that
            // single control.
            currentPage.selected.Clear();
            currentPage.selected.Add(e.Node.Tag as Tree<Page.Control>);
            refreshPage(currentPage);
        }

        void rightTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds the control tree on every switch of the right-hand tabs, so it reflects
            // edits made while another tab was shown.
            if (currentPage != null) currentPage.refreshControlTree(null);
        }

        // Ctrl、Shift的状态只在这里设置；timeFragment靠它进入辅助线模式。
        void timer_Tick(object sender, EventArgs e)
        {
            if (currentPage == null) return;
            // Control.ModifierKeys reads the keyboard state directly, so the flags are right even
            // when the key went down while another control had focus.
            currentPage.keyControlDown = (Control.ModifierKeys & Keys.Control) == Keys.Control;
            currentPage.keyShiftDown = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
            currentPage.timeFragment();
            statusLabel.Text = currentPage.statusMousePos;
            historyLabel.Text = currentPage.historyTitle;
        }

        // Mono只在菜单项加入菜单时登记快捷键（带快捷键的构造函数也不设），所以先设快捷键再加入。
        static void shortcutItem(ToolStripItemCollection items, string text, EventHandler handler, Keys keys)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, null, handler);
            item.ShortcutKeys = keys;
            items.Add(item);
        }

        /// <summary>
        /// Rebuilds every view of a page, in this order. It runs after almost every command, tab
        /// switch and canvas mouse-up.
        /// </summary>
        void refreshPage(PageDesign page)
        {
            page.initPropertyGrid(null);
            page.refreshLayerList();
            page.refreshControlTree(null);
            page.refreshCanvas(null);
        }

        // 页面的编辑和布局命令；粘贴项的Tag为atMouse，为true时（画布右键菜单）粘贴到鼠标处；布局项的Tag为样式。
        void addPageCommands(ToolStripItemCollection edit, ToolStripItemCollection layout, bool atMouse)
        {
            pageCommand(edit, "撤销", Keys.Control | Keys.Z, null);
            pageCommand(edit, "重做", Keys.Control | Keys.Y, null);
            pageCommand(edit, "删除", Keys.Delete, null);
            pageCommand(edit, "复制", Keys.Control | Keys.C, null);
            pageCommand(edit, "粘贴", Keys.Control | Keys.V, atMouse);
            string[] names = { "左对齐", "水平居中", "右对齐", "顶端对齐", "垂直居中", "底端对齐",
                "纵向等间距", "顶边等距", "垂直中心等距", "底边等距", "横向等间距", "左边等距", "水平中心等距", "右边等距" };
            for (int i = 0; i < names.Length; i++)
            {
                // Tags for the alignment and spacing items: i = 0 to 5 gives 110 to 160, and i = 6
                // to 13 gives 210 to 280 (150 + 6*10 = 210). pageCommand_Click passes these to
                // arrangeSelection.
                pageCommand(layout, names[i], Keys.None, i < 6 ? 110 + i * 10 : 150 + i * 10);
            }
            names = new string[] { "相同大小", "相同宽度", "相同高度" };
            for (int i = 0; i < names.Length; i++)
            {
                // Tags 10, 20 and 30, passed to adjustSize.
                pageCommand(layout, names[i], Keys.None, 10 + i * 10);
            }
            // The items from here down have no tag; pageCommand_Click matches them by text, so the
            // texts must stay identical to its case labels.
            pageCommand(layout, "移到顶层", Keys.None, null);
            pageCommand(layout, "移到底层", Keys.None, null);
            pageCommand(layout, "抓取底图", Keys.None, null);
            pageCommand(layout, "标记透明控件", Keys.None, null);
            pageCommand(layout, "添加水平辅助线", Keys.None, null);
            pageCommand(layout, "添加垂直辅助线", Keys.None, null);
        }

        // key在画布上按下时也执行这一项（见canvas_PreviewKeyDown）。
        void pageCommand(ToolStripItemCollection items, string text, Keys key, object tag)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)items.Add(text, null, new EventHandler(pageCommand_Click));
            item.Tag = tag;
            if (key == Keys.None) return;
            // Only the display text is set, not ShortcutKeys, so the menu never fires the key
            // itself. The key runs solely through canvasKeys when the canvas has the key down.
            item.ShortcutKeyDisplayString = new KeysConverter().ConvertToString(key);
            // The later registration overwrites an earlier one; since the main menu is built after
            // the canvas menu, its items win.
            canvasKeys[key] = item;
        }

        // 对当前页面执行菜单项的命令，然后刷新。
        void pageCommand_Click(object sender, EventArgs e)
        {
            if (currentPage == null) return;
            ToolStripItem item = sender as ToolStripItem;
            // Dispatch is by item text. The fourteen alignment and spacing items match no case and
            // reach default, where their Tag is an int.
            switch (item.Text)
            {
                case "撤销":
                    currentPage.rollBack();
                    break;
                case "重做":
                    currentPage.rollForward();
                    break;
                case "删除":
                    currentPage.removeSelected();
                    break;
                case "复制":
                    currentPage.copy();
                    break;
                case "粘贴":
                    // 键盘粘贴时mousePos为(-1,-1)，paste()把控件粘贴到选中的控件里。
                    if (!(bool)item.Tag) currentPage.mousePos = new Point(-1, -1);
                    currentPage.paste();
                    break;
                case "相同大小":
                case "相同宽度":
                case "相同高度":
                    currentPage.adjustSize((int)item.Tag);
                    break;
                case "移到顶层":
                    currentPage.moveToFront();
                    break;
                case "移到底层":
                    currentPage.moveToBack();
                    break;
                case "抓取底图":
                    currentPage.captureImage();
                    break;
                case "标记透明控件":
                    // Toggles the flag; the refresh below redraws the canvas with or without the
                    // marks.
                    currentPage.markTransparentPanel = !currentPage.markTransparentPanel;
                    break;
                case "添加水平辅助线":
                    // Only switches the page into guide-creation mode; the line itself is placed
                    // later by the page's mouse handling.
                    currentPage.modeMain = PageDesign.MODE_CREATEHLINE;
                    break;
                case "添加垂直辅助线":
                    currentPage.modeMain = PageDesign.MODE_CREATEVLINE;
                    break;
                default:
                    currentPage.arrangeSelection((int)item.Tag);
                    break;
            }
            refreshPage(currentPage);
        }

        // 快捷键只在画布有焦点时执行，文本框（脚本编辑器、属性表格）里的这些键留给文本框。
        // 拖动辅助线时的Delete只删除那条辅助线（tabPage_PreviewKeyDown已处理）；方向键之后刷新属性，
        // 方向键也不让焦点移到别的控件。
        void canvas_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            ToolStripItem item;
            // Left, Up, Right and Down are consecutive Keys values, so this range covers exactly
            // the four arrow keys. Marked as input keys, they reach the tab instead of moving
            // focus.
            e.IsInputKey = e.KeyCode >= Keys.Left && e.KeyCode <= Keys.Down;
            // Shortcuts are ignored while the left mouse button is held down. Any key without a
            // matching shortcut, including the arrows, just triggers a refresh.
            if (!currentPage.keyMouseLDown && canvasKeys.TryGetValue(e.KeyData, out item)) item.PerformClick();
            else refreshPage(currentPage);
        }

        // 事务集命令：index是选中的行（没有时为-1），之后刷新事务集列表。
        void taskSetMenu_Click(object sender, EventArgs e)
        {
            if (currentPage == null) return;
            ListView list = currentPage.taskSetListView;
            int index = list.SelectedIndices.Count > 0 ? list.SelectedIndices[0] : -1;
            switch ((sender as ToolStripItem).Text)
            {
                case "添加":
                    // Adds whatever row is selected, even when none is.
                    currentPage.taskSet.add();
                    break;
                case "重命名":
                    renameTaskSet(currentPage, index);
                    break;
                case "上移":
                    moveTaskSet(currentPage, index, -1);
                    break;
                case "下移":
                    moveTaskSet(currentPage, index, 1);
                    break;
                case "删除":
                    deleteTaskSet(currentPage, index);
                    break;
                case "复制":
                    currentPage.copyTaskSet();
                    break;
                case "粘贴":
                    currentPage.pasteTaskSet();
                    break;
            }
            currentPage.refreshTaskSetList();
        }

        void renameTaskSet(PageDesign page, int index)
        {
            if (index < 0) return;
            ScriptEngine.TaskSet.Item item = page.taskSet.items[index];
            // A null name means the dialog was cancelled. rename returns null for an empty or
            // already used name, which is reported.
            string name = Dialog.inputBoxString("重命名", "请输入事务集名字：", item.name);
            if (name != null && page.taskSet.rename(item, name) == null) MessageBox.Show("名字为空或已被使用");
        }

        // 选中行跟着移动，编辑器里的脚本才仍属于选中的事务集。
        void moveTaskSet(PageDesign page, int index, int distance)
        {
            // move returns false when the row cannot move that way; nothing changes then.
            if (index < 0 || !page.taskSet.move(index, distance)) return;
            page.refreshTaskSetList();
            page.taskSetListView.SelectedItems.Clear();
            // For example, moving index 2 by -1 reselects row 1 after the list is rebuilt.
            page.taskSetListView.Items[index + distance].Selected = true;
        }

        // 先取消选择（编辑器清空），再删除。
        void deleteTaskSet(PageDesign page, int index)
        {
            if (index < 0) return;
            page.taskSetListView.SelectedItems.Clear();
            // The list is rebuilt afterwards by taskSetMenu_Click.
            page.taskSet.items.RemoveAt(index);
        }

        void simpleMode_Click(object sender, EventArgs e)
        {
            // CheckOnClick flips Checked before Click fires, so this reads the new state.
            solution.simpleMode = (sender as ToolStripMenuItem).Checked;
            solution.refreshDisplay(null);
        }

        // 项目文件在外部被修改过时重新加载。
        void MainForm_Activated(object sender, EventArgs e)
        {
            // When a reload is needed, every project is reloaded, not just the changed one, and
            // the tree is redrawn.
            if (!solution.needReload()) return;
            for (int i = 0; i < solution.projects.children.Count; i++)
            {
                solution.reloadProject(i);
            }
            solution.refreshDisplay(null);
        }

        void editorTest_Click(object sender, EventArgs e)
        {
            // Opens a separate, non-modal test window.
            new EditorTest().Show();
        }

        // 有焦点的脚本编辑器：文档标签中的脚本属性，或下边的事务集脚本。
        JsEditor2 focusedEditor()
        {
            List<JsEditor2> editors = new List<JsEditor2>();
            foreach (TabPage tab in docTabs.TabPages)
            {
                // A document tab whose Tag is a List<object> carries its editor at index 0.
                if (tab.Tag is List<object>) editors.Add((tab.Tag as List<object>)[0] as JsEditor2);
            }
            // The current page's three task-set editors are checked after the tab editors; the
            // first editor whose parent contains focus is returned, or null if none does.
            if (currentPage != null) editors.AddRange(new JsEditor2[] { currentPage.jsEditor1, currentPage.jsEditor2, currentPage.jsEditor3 });
            foreach (JsEditor2 editor in editors)
            {
                if (editor.parent.ContainsFocus) return editor;
            }
            return null;
        }

        void find_Click(object sender, EventArgs e)
        {
            JsEditor2 editor = focusedEditor();
            if (editor == null) return;
            JsEditor2.FindConfig config = new JsEditor2.FindConfig();
            // The dialog is prefilled with the editor's last search; null means cancelled. The new
            // FindConfig carries only the search string.
            config.searchString = Dialog.inputBoxString("查找", "查找内容（F3查找下一个）：", editor.findConfig.searchString);
            if (config.searchString != null) editor.find(config);
            editor.focus();
        }

        // 替换find找到（选中）的文字。
        void replace_Click(object sender, EventArgs e)
        {
            JsEditor2 editor = focusedEditor();
            if (editor == null) return;
            // Replaces the current match; Ctrl+F must have found and selected it first.
            string text = Dialog.inputBoxString("替换", "替换为：", editor.findConfig.replaceString);
            if (text == null) return;
            editor.findConfig.replaceString = text;
            editor.replaceCurrent();
            editor.focus();
        }

        void replaceAll_Click(object sender, EventArgs e)
        {
            JsEditor2 editor = focusedEditor();
            if (editor == null) return;
            JsEditor2.FindConfig config = new JsEditor2.FindConfig();
            config.searchString = Dialog.inputBoxString("全部替换", "查找内容：", editor.findConfig.searchString);
            if (config.searchString == null) return;
            // Cancelling either dialog aborts; both dialogs are prefilled from the editor's stored
            // findConfig.
            config.replaceString = Dialog.inputBoxString("全部替换", "替换为：", editor.findConfig.replaceString);
            if (config.replaceString != null) editor.replaceAll(config);
            editor.focus();
        }
    }
}
