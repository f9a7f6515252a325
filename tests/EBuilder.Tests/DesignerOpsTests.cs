/*
 * Drives the designer main window the way a user would: menu items are clicked by their text, and
 * mouse and key events are raised by calling protected On* handlers through reflection on the
 * canvas picture box and its tab page. Each test gets a fresh temp folder as
 * FileOperation.currentFilePath plus a new project and page opened by the constructor, and Dispose
 * closes the form, restores the path and deletes the folder. Modal dialogs that would block a test
 * are answered by a timer, set up with answer before the action that opens them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JalvaLia;
using PelneRen;
using Solution;
using Xunit;
using Item = Solution.Solution.Item;

namespace EBuilder.Tests
{
    // 主窗口上的设计命令：菜单、右键菜单、画布上的鼠标和按键；项目放在临时文件夹。
    public class DesignerOpsTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" form makes the folder unique per test instance; the trailing '/' lets
        /// names be appended directly, as in dir + "projects/...".
        /// </summary>
        string dir = Path.Combine(Path.GetTempPath(), "ebuilder-ops-" + Guid.NewGuid().ToString("N")) + "/";
        /// <summary>
        /// currentFilePath is static, so it is saved here and restored in Dispose for the tests
        /// that follow.
        /// </summary>
        string oldPath = FileOperation.currentFilePath;
        MainForm form;
        PageDesign page;

        public DesignerOpsTests()
        {
            Directory.CreateDirectory(dir);
            // Set before MainForm is created, so the projects made below land under dir.
            FileOperation.currentFilePath = dir;
            form = new MainForm();
            form.Show();
            // Processes pending messages so the shown form is ready before menu items are clicked.
            Application.DoEvents();
            click(form.MainMenuStrip, "新建项目");
            form.solutionTree.SelectedNode = form.solutionTree.Nodes[0];
            click(form.MainMenuStrip, "新建页面");
            page = form.openPage(Solution.Solution.getItem(form.solution.projects, "project1/新的页面1/page.xml"));
        }

        public void Dispose()
        {
            form.Close();
            FileOperation.currentFilePath = oldPath;
            Directory.Delete(dir, true);
        }

        // 在菜单（或它的子菜单）里找到这一项并点击。
        static void click(ToolStrip strip, string text)
        {
            // Searches menus and submenus depth-first and clicks the first item with this text;
            // First throws when none matches, which fails the test.
            all(strip.Items).First(i => i.Text == text).PerformClick();
            Application.DoEvents();
        }

        static IEnumerable<ToolStripItem> all(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                yield return item;
                ToolStripMenuItem menuItem = item as ToolStripMenuItem;
                if (menuItem == null) continue;
                // Recursion walks each drop-down, yielding a parent before its children.
                foreach (ToolStripItem child in all(menuItem.DropDownItems)) yield return child;
            }
        }

        TabPage canvas { get { return page.pictureBox.Parent as TabPage; } }

        // 在画布上按下这个键（经过TabPage的PreviewKeyDown，如同用户按键）。
        PreviewKeyDownEventArgs key(Keys keys)
        {
            PreviewKeyDownEventArgs e = new PreviewKeyDownEventArgs(keys);
            // OnPreviewKeyDown is protected, so reflection raises it without keyboard focus; the
            // returned args let a test check what the handler set, such as IsInputKey.
            typeof(Control).GetMethod("OnPreviewKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(canvas, new object[] { e });
            return e;
        }

        void mouse(string what, int x, int y, MouseButtons button = MouseButtons.Left)
        {
            MouseEventArgs e = new MouseEventArgs(button, 1, x, y, 0);
            // what is "Down", "Up" or "Move"; the coordinates are picture-box pixels.
            typeof(Control).GetMethod("OnMouse" + what, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page.pictureBox, new object[] { e });
        }

        void press(int x, int y)
        {
            // Down then Up at the same point is a click with no drag.
            mouse("Down", x, y);
            mouse("Up", x, y);
        }

        Tree<Page.Control> place(string type, int x, int y)
        {
            // The tool strip is taken as the first one on the form with more than five items, and
            // the tool is picked by its text; the click on the canvas then places the control,
            // which the return expects to be the first selected.
            click(form.Controls.OfType<ToolStrip>().First(t => t.Items.Count > 5), type);
            press(x, y);
            return page.selected[0];
        }

        static int prop(Tree<Page.Control> control, string name)
        {
            // Reads through Variant.asInt32, so a non-numeric value gives 0.
            return control.value.property.getItem(name).value.asInt32;
        }

        // 下一个模态对话框出现时：输入框填入text后确定，消息框直接关闭。
        void answer(params string[] texts)
        {
            // Texts are used in order, one per modal dialog.
            Queue<string> queue = new Queue<string>(texts);
            // A Windows Forms timer ticks on the UI thread, and ShowDialog keeps pumping messages,
            // so the tick runs while the test is blocked inside the dialog.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                // The newest modal form; when none is open yet, the tick waits for the next one.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (dialog == null) return;
                TextBox box = dialog.Controls.OfType<TextBox>().FirstOrDefault();
                string text = queue.Dequeue();
                if (box != null) box.Text = text;
                // Setting DialogResult closes a modal form: OK after filling its text box, Cancel
                // when it has none.
                dialog.DialogResult = box != null ? DialogResult.OK : DialogResult.Cancel;
                // Stopped after the last text so the timer leaves later dialogs alone.
                if (queue.Count == 0) timer.Stop();
            };
            timer.Start();
        }

        [Fact]
        public void CanvasKeysDeleteUndoRedoCopyPasteTheSelection()
        {
            Tree<Page.Control> button = place("Button", 300, 200);
            place("Panel", 500, 400);
            // The button was placed at 300,200, so 310,210 selects it and not the panel at
            // 500,400.
            press(310, 210);
            key(Keys.Delete);
            Assert.Null(Page.getControlByName(page.divRoot, "button1"));
            key(Keys.Control | Keys.Z);
            Assert.NotNull(Page.getControlByName(page.divRoot, "button1"));
            Assert.Equal("删除1个控件", page.historyTitle);
            key(Keys.Control | Keys.Y);
            Assert.Null(Page.getControlByName(page.divRoot, "button1"));

            // 键盘粘贴放进选中的控件里，放在它的左上角。
            press(510, 410);
            key(Keys.Control | Keys.C);
            key(Keys.Control | Keys.V);
            Tree<Page.Control> panel = Page.getControlByName(page.divRoot, "panel1");
            Assert.Single(panel.children);
            Assert.Equal(Page.getGlobalPoint(panel), Page.getGlobalPoint(panel.children[0]));

            // 点空白处选中的是页面本身，删除时它留下。
            press(900, 700);
            Assert.Same(page.divRoot, page.selected[0]);
            key(Keys.Delete);
            Assert.Contains(page.divRoot, page.controls.children);
        }

        [Fact]
        public void ContextMenuPastesAtTheMouse()
        {
            // 复制三个控件：三个都粘贴为新控件，相对位置不变，最左上的在鼠标处；没复制的控件不动。
            Tree<Page.Control>[] copied = { place("Panel", 19, 18), place("Link", 169, 18), place("Edit", 319, 18) };
            // The copied controls sit at x 19, 169 and 319, 150 apart; this button is not copied.
            Tree<Page.Control> button = place("Button", 19, 283);
            page.selected.Clear();
            page.selected.AddRange(copied);
            click(form.MainMenuStrip, "复制");
            // The move records the mouse position that the context-menu paste uses.
            mouse("Move", 449, 333);
            click(page.pictureBox.ContextMenuStrip, "粘贴");
            // The 2 suffixes show new controls were made beside panel1, link1 and edit1.
            Assert.Equal(new[] { "panel2", "link2", "edit2" }, page.selected.Select(c => c.value.name));
            Assert.All(page.selected, c => Assert.Same(page.divRoot, c.parent));
            // The panel, top-left of the copy, lands on the mouse at 449,333; the link and edit
            // keep their offsets of 150 and 300 from it, giving 599 and 749.
            Assert.Equal(new[] { new Point(449, 333), new Point(599, 333), new Point(749, 333) }, page.selected.Select(Page.getGlobalPoint));
            Assert.Equal("button1", button.value.name);
            Assert.Equal(new Point(19, 283), Page.getGlobalPoint(button));
        }

        [Fact]
        public void AlignDistributeAndSameWidthFromTheLayoutMenu()
        {
            Tree<Page.Control> a = place("Button", 100, 100);
            Tree<Page.Control> b = place("Button", 260, 180);
            Tree<Page.Control> c = place("Button", 420, 400);
            // c is widened to 150 so that 相同宽度 has something to change and undo something to
            // restore.
            c.value.property.getItem("width").value.asInt32 = 150;
            page.selected.Clear();
            page.selected.AddRange(new[] { a, b, c });
            click(form.MainMenuStrip, "左对齐");
            // 左对齐 moves every left edge to 100, the leftmost, which is a's.
            Assert.Equal(new[] { 100, 100, 100 }, new[] { a, b, c }.Select(x => Page.getGlobalPoint(x).X));
            click(form.MainMenuStrip, "顶边等距");
            // 顶边等距 keeps the outer tops at 100 and 400 and puts b halfway, at 250.
            Assert.Equal(250, Page.getGlobalPoint(b).Y);
            click(form.MainMenuStrip, "相同宽度");
            Assert.Equal(100, prop(c, "width"));
            click(form.MainMenuStrip, "撤销");
            // c was the third button placed, so it is button3.
            Assert.Equal(150, prop(Page.getControlByName(page.divRoot, "button3"), "width"));
        }

        [Fact]
        public void ParentsComeFirstAndATableWithoutRowsDraws()
        {
            // 选中顺序为子控件、无关控件、父控件时，父控件排到子控件前面。
            Tree<Page.Control> parent = place("Panel", 100, 100);
            Tree<Page.Control> child = place("Button", 110, 110);
            Tree<Page.Control> other = place("Button", 600, 600);
            // 110,110 lies inside the panel placed at 100,100, so the button became its child.
            Assert.Same(parent, child.parent);
            // Built in the order child, unrelated, parent; orderByClan must move the parent ahead
            // of its child.
            PageDesign.ControlList list = new PageDesign.ControlList { child, other, parent };
            list.orderByClan();
            Assert.True(list.IndexOf(parent) < list.IndexOf(child));

            // 行数为0的表格内容：画布照样刷新，表格内容里没有格子。
            Tree<Page.Control> title = place("TableTitle", 100, 300).parent;
            Tree<Page.Control> body = place("TableBody", 650, 450);
            // The title, reached as the parent of the control selected after placing TableTitle,
            // is linked to the body by name.
            title.value.property.getItem("tableBody").value.asString = body.value.name;
            body.value.property.getItem("rowCount").value.asInt32 = 0;
            // With the body linked and zero rows, the redraw must complete and leave the body
            // without cells.
            page.refreshCanvas(null);
            Assert.Empty(body.children);
        }

        [Fact]
        public void FrontAndBackReorderTheControlTree()
        {
            place("Button", 100, 100);
            place("Panel", 300, 300);
            (page.treeView.Parent.Parent as TabControl).SelectedIndex = 2;
            press(110, 110);
            click(form.MainMenuStrip, "移到顶层");
            Assert.Equal(new[] { "panel1", "button1" }, page.treeView.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            click(form.MainMenuStrip, "移到底层");
            Assert.Equal(new[] { "button1", "panel1" }, page.treeView.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        [Fact]
        public void GuideLineIsAddedMovedAndDeletedWhileDraggedButNotTheSelection()
        {
            place("Button", 100, 100);
            click(form.MainMenuStrip, "添加水平辅助线");
            press(50, 300);
            // The press placed the new line at the clicked y, 300.
            Assert.Equal(300, page.gridLine.items.Single(i => i.type == 10).value);

            // Ctrl按住时在线上按下并拖动；拖动中的Delete只删除这条线。
            page.keyControlDown = true;
            page.timeFragment();
            // y 301 is within a pixel of the line at 300; the 20-pixel drag to 321 moves it from
            // 300 to 320.
            mouse("Move", 50, 301);
            mouse("Down", 50, 301);
            mouse("Move", 50, 321);
            Assert.Equal(320, page.gridLine.items[0].value);
            key(Keys.Delete);
            Assert.Empty(page.gridLine.items);
            Assert.NotNull(Page.getControlByName(page.divRoot, "button1"));
        }

        [Fact]
        public void DragSnapsToGuideLineAndArrowKeysStayOnTheCanvas()
        {
            click(form.MainMenuStrip, "添加垂直辅助线");
            press(400, 50);
            Tree<Page.Control> button = place("Button", 100, 100);
            press(150, 150);
            mouse("Move", 150, 150);
            mouse("Down", 150, 150);
            mouse("Move", 200, 150);
            // The 298-pixel drag would put the button at 398; being 2 pixels from the guide at
            // 400, it snaps there.
            mouse("Move", 448, 150);
            mouse("Up", 448, 150);
            Assert.Equal(400, Page.getGlobalPoint(button).X);

            PreviewKeyDownEventArgs e = key(Keys.Right);
            // IsInputKey true makes the arrow reach the canvas as input instead of moving focus to
            // another control.
            Assert.True(e.IsInputKey);
            key(Keys.Control | Keys.Down);
            // Right moved X from 400 to 401; after Ctrl+Down the height reads 101.
            Assert.Equal(401, Page.getGlobalPoint(button).X);
            Assert.Equal(101, prop(button, "height"));
        }

        [Fact]
        public void CtrlDragSelectsByRectangleAndShowsTheFirstInTheGrid()
        {
            place("Button", 100, 100);
            place("Panel", 300, 300);
            place("Button", 700, 700);
            page.keyControlDown = true;
            page.timeFragment();
            mouse("Down", 50, 50);
            // The rectangle from 50,50 to 450,450 covers the controls at 100,100 and 300,300 but
            // not the one at 700,700.
            mouse("Move", 450, 450);
            mouse("Up", 450, 450);
            Assert.Equal(new[] { "button1", "panel1" }, page.selected.Select(c => c.value.name));
            // The property grid shows the first selected control.
            Assert.Equal("button1属性", page.propertyGridGroupBox.Text);
        }

        [Fact]
        public void LayerListTogglesOneLayerAndSolosAnother()
        {
            Tree<Page.Control> a = place("Panel", 100, 100);
            Tree<Page.Control> b = place("Panel", 300, 300);
            a.value.property.getItem("layerName").value.asString = "a";
            b.value.property.getItem("layerName").value.asString = "b";
            (page.layerList.Parent.Parent as TabControl).SelectedIndex = 1;
            page.refreshLayerList();
            MethodInfo onClick = typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance);
            page.layerList.SelectedItems.Clear();
            page.layerList.Items[0].Selected = true;
            // x 10 hits the first icon of the row, which hides that layer; afterwards the
            // selection has moved to the second row.
            onClick.Invoke(page.layerList, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 5, 0) });
            Assert.Equal("false", a.value.property.getItem("layerVisible").value.asString);
            Assert.Equal(new[] { false, true }, page.layerList.Items.Cast<ListViewItem>().Select(i => i.Selected));

            // 第二个图标：只留选中的图层可见。
            page.layerList.SelectedItems.Clear();
            page.layerList.Items[0].Selected = true;
            // x 30 hits the second icon, which shows the selected layer and hides the other.
            onClick.Invoke(page.layerList, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 30, 5, 0) });
            Assert.Equal("true", a.value.property.getItem("layerVisible").value.asString);
            Assert.Equal("false", b.value.property.getItem("layerVisible").value.asString);
        }

        [Fact]
        public void TaskSetMenuAddRenameMoveDeleteCopyPaste()
        {
            ContextMenuStrip menu = page.taskSetListView.ContextMenuStrip;
            click(menu, "添加");
            click(menu, "添加");
            ListView list = page.taskSetListView;
            // Row 1 is taskSet2; its script is stored directly so the move check below has a
            // script to follow.
            list.Items[1].Selected = true;
            page.jsEditor1.text = "var b = 2;";
            page.taskSet.items[1].script1 = page.jsEditor1.text;

            // taskSet1 is already taken, so the names stay unchanged; the second, empty text
            // answers the next dialog.
            answer("taskSet1", "");
            click(menu, "重命名");
            Assert.Equal(new[] { "taskSet1", "taskSet2" }, page.taskSet.items.Select(i => i.name));
            answer("登录");
            click(menu, "重命名");
            Assert.Equal("登录", page.taskSet.items[1].name);

            // 上移后选中行跟着走，编辑器里仍是这个事务集的脚本。
            click(menu, "上移");
            Assert.Equal(0, list.SelectedIndices[0]);
            Assert.Equal("var b = 2;", page.jsEditor1.text);
            Assert.Equal("登录", list.Items[0].Text);

            click(menu, "复制");
            click(menu, "粘贴");
            // The copy is appended after the two existing rows, giving two rows with the same
            // name.
            Assert.Equal(new[] { "登录", "taskSet1", "登录" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
            // 同名的两行：重命名改的是选中的那一行。
            list.SelectedItems.Clear();
            list.Items[2].Selected = true;
            answer("注册");
            click(menu, "重命名");
            Assert.Equal(new[] { "登录", "taskSet1", "注册" }, page.taskSet.items.Select(i => i.name));
            list.SelectedItems.Clear();
            list.Items[0].Selected = true;
            click(menu, "删除");
            Assert.Equal(new[] { "taskSet1", "注册" }, page.taskSet.items.Select(i => i.name));
            // With the selected row deleted, the editor is emptied.
            Assert.Equal("", page.jsEditor1.text);
        }

        [Fact]
        public void FindReplaceAndReplaceAllInTheTaskSetEditor()
        {
            click(page.taskSetListView.ContextMenuStrip, "添加");
            page.taskSetListView.Items[0].Selected = true;
            JsEditor2 editor = page.jsEditor1;
            editor.text = "var a = 1;\nvar b = a;";
            JsEditor2.FindConfig config = new JsEditor2.FindConfig();
            config.searchString = "a;";
            Assert.True(editor.find(config));
            editor.findConfig.replaceString = "c;";
            editor.replaceCurrent();
            // The only "a;" ends the second line; the editor also stores the line break as \r\n.
            Assert.Equal("var a = 1;\r\nvar b = c;", editor.text);
            // 编辑器的改动写回选中的事务集
            Assert.Equal(editor.text, page.taskSet.items[0].script1);
            config.searchString = "var";
            config.replaceString = "let";
            answer("");
            editor.replaceAll(config);
            Assert.Equal("let a = 1;\r\nlet b = c;", editor.text);
            Assert.Equal(editor.text, page.taskSet.items[0].script1);

            // 行尾的匹配换成含有它的文字也只换一次；查找内容为空时不替换。
            config.searchString = "c;";
            config.replaceString = "c;c;";
            answer("");
            editor.replaceAll(config);
            // "c;" becomes "c;c;" once: the inserted text is not searched again.
            Assert.Equal("let a = 1;\r\nlet b = c;c;", editor.text);
            config.searchString = "";
            config.replaceString = "";
            Assert.False(editor.replaceAll(config));
        }

        [Fact]
        public void CaptureBackgroundWritesTheCutIntoThePageFolder()
        {
            string folder = dir + "projects/project1/新的页面1/";
            using (Bitmap red = new Bitmap(200, 200))
            {
                Graphics.FromImage(red).Clear(Color.Red);
                red.Save(folder + "red.png");
            }
            Tree<Page.Control> panel = place("Panel", 100, 100);
            panel.value.property.getItem("backgroundImg").value.asString = "red.png";
            place("Button", 120, 120);
            click(form.MainMenuStrip, "抓取底图");
            // The capture is expected as cp0000.jpg in the page folder.
            using (Bitmap captured = new Bitmap(folder + "cp0000.jpg"))
            {
                // JPEG is lossy, so the check allows a range: red above 200 and green below 60.
                Assert.True(captured.GetPixel(5, 5).R > 200 && captured.GetPixel(5, 5).G < 60);
            }
        }

        [Fact]
        public void SimpleViewHidesPagesAndEditorTestOpens()
        {
            // 项目折叠着（里面的文件夹展开）时切换，下一个项目仍在紧接着的一行。
            click(form.MainMenuStrip, "新建项目");
            TreeNode project = form.solutionTree.Nodes[0];
            project.Expand();
            project.Nodes[1].Expand();
            // The project is collapsed while its second folder stays expanded, the case the row
            // check below covers.
            project.Collapse();
            click(form.MainMenuStrip, "精简显示");
            // Nodes[1] at one ItemHeight from the top means the second project is on the second
            // row, right under the collapsed first.
            Assert.Equal(form.solutionTree.ItemHeight, form.solutionTree.Nodes[1].Bounds.Y);
            Assert.Equal(new[] { "新的页面1" }, project.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Empty(project.Nodes[0].Nodes);
            click(form.MainMenuStrip, "精简显示");
            Assert.Equal(2, project.Nodes.Count);

            click(form.MainMenuStrip, "编辑器测试");
            Form test = Application.OpenForms.OfType<EditorTest>().Single();
            test.Controls[1].Controls.OfType<Button>().First(b => b.Text == "button1").PerformClick();
            Assert.Single(test.Controls[0].Controls.OfType<PictureBox>());
            test.Close();
        }

        [Fact]
        public void ActivationReloadsAProjectChangedOnDiskAndKeepsTheOrder()
        {
            click(form.MainMenuStrip, "新建项目");
            click(form.MainMenuStrip, "新建项目");
            // Inserts a projectName holding an escaped '&', changing the file on disk.
            File.WriteAllText(dir + "projects/project1/project.xml",
                File.ReadAllText(dir + "projects/project1/project.xml").Replace("<EBProj>", "<EBProj><projectName>改&amp;过</projectName>"));
            // Moves the write time a minute ahead so it differs from the time the project was
            // loaded with.
            File.SetLastWriteTime(dir + "projects/project1/project.xml", DateTime.Now.AddMinutes(1));
            // OnActivated is protected; calling it stands in for the user switching back to the
            // window.
            typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { EventArgs.Empty });
            // The escaped name shows decoded as 改&过, and project1 keeps its place ahead of the
            // other two.
            Assert.Equal(new[] { "改&过(project1)", "新建项目(project2)", "新建项目(project3)" },
                form.solutionTree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            // 保存时名字照原样写回。
            form.solutionTree.SelectedNode = form.solutionTree.Nodes[0];
            click(form.MainMenuStrip, "保存项目");
            Assert.Contains("<projectName>改&amp;过</projectName>", File.ReadAllText(dir + "projects/project1/project.xml"));
            // 重新加载后结点是新的，打开着的页面仍只有一个标签。
            Assert.Same(page, form.openPage(Solution.Solution.getItem(form.solution.projects, "project1/新的页面1/page.xml")));
            Assert.Equal(1, form.docTabs.TabCount);
        }

        [Fact]
        public void OpeningAFolderWithoutProjectXmlKeepsNoEntry()
        {
            answer("");
            // dir holds the projects folder but no project.xml of its own.
            form.openProject(dir);
            Assert.Single(form.solution.projects.children);
            Assert.False(form.solution.needReload());
        }
    }
}
