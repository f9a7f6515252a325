/*
 * Drives the page designer end to end through a real MainForm. Each test instance gets its own
 * temp directory, which the constructor assigns to the static FileOperation.currentFilePath, and
 * Dispose closes the form and puts the earlier path back. The helpers build on one another: start
 * shows the form, menu clicks a command by its text, newProjectWithOpenPage chains project
 * creation, page creation and opening, and place imitates a toolbox drop. Tests then check files
 * under the directory, the solution tree, the document tabs and the control tree. The later tests
 * build Page, skins and JsEditor2 directly, and some of them never open the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EBuilder;
using JalvaLia;
using PelneRen;
using Solution;
using Xunit;
using Item = Solution.Solution.Item;

namespace EBuilder.Tests
{
    // 通过主窗口（菜单、工具箱）和PageDesign做设计器的各项工作；项目放在临时文件夹。
    public class DesignerTests : IDisposable
    {
        /// <summary>
        /// The trailing "/" lets tests append relative paths such as
        /// "projects/project1/project.xml" by plain concatenation, and the GUID gives every
        /// instance a folder of its own.
        /// </summary>
        string dir = Path.Combine(Path.GetTempPath(), "ebuilder-" + Guid.NewGuid().ToString("N")) + "/";
        /// <summary>
        /// Field initialisers run before the constructor body, so this captures the path that was
        /// in force before the test redirects it.
        /// </summary>
        string oldPath = FileOperation.currentFilePath;
        MainForm form;

        public DesignerTests()
        {
            Directory.CreateDirectory(dir);
            FileOperation.currentFilePath = dir;
        }

        public void Dispose()
        {
            // form is set only once a test has called start, so tests that never open the window
            // skip the close.
            if (form != null) form.Close();
            FileOperation.currentFilePath = oldPath;
            Directory.Delete(dir, true);
        }

        void start()
        {
            form = new MainForm();
            form.Show();
            Application.DoEvents();
        }

        /// <summary>
        /// Only the dropdown of the first top-level menu is searched, and First throws
        /// InvalidOperationException when no item carries the text.
        /// </summary>
        void menu(string text)
        {
            (form.MainMenuStrip.Items[0] as ToolStripMenuItem).DropDownItems.Cast<ToolStripItem>()
                .First(i => i.Text == text).PerformClick();
        }

        Tree<Item> pageNode()
        {
            return Solution.Solution.getItem(form.solution.projects, "project1/新的页面1/page.xml");
        }

        PageDesign newProjectWithOpenPage()
        {
            start();
            menu("新建项目");
            // The first project node is selected before the new-page command runs, and the page
            // path that pageNode looks up lies under project1.
            form.solutionTree.SelectedNode = form.solutionTree.Nodes[0];
            menu("新建页面");
            return form.openPage(pageNode());
        }

        // 点工具箱按钮，再在画布上按下、抬起鼠标。
        void place(PageDesign page, string type, int x, int y)
        {
            // MenuStrip and StatusStrip both derive from ToolStrip, so they are excluded, and the
            // first strip that remains is taken as the toolbox.
            ToolStrip toolbox = form.Controls.OfType<ToolStrip>().First(t => !(t is MenuStrip) && !(t is StatusStrip));
            toolbox.Items.Cast<ToolStripItem>().First(i => i.Text == type).PerformClick();
            // Down and up get the same arguments, so the pointer does not move between them and
            // the drop is a click at (x, y) with no drag. The handlers are called directly rather
            // than through real mouse input.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
            page.pictureBox_MouseDown(page.pictureBox, e);
            page.pictureBox_MouseUp(page.pictureBox, e);
        }

        PageDesign placeButtonAndPanel()
        {
            PageDesign page = newProjectWithOpenPage();
            // The two drops land apart, at (300, 200) and (500, 400). The tests then expect the
            // names button1 and panel1, with the panel, placed last, as the first selected
            // control.
            place(page, "Button", 300, 200);
            place(page, "Panel", 500, 400);
            return page;
        }

        [Fact]
        public void NewProjectAppearsInTreeAndOnDisk()
        {
            start();
            menu("新建项目");
            Assert.True(File.Exists(dir + "projects/project1/project.xml"));
            Assert.Equal("新建项目(project1)", form.solutionTree.Nodes[0].Text);
        }

        [Fact]
        public void NewPageOpensInDocumentTab()
        {
            PageDesign page = newProjectWithOpenPage();
            Assert.True(File.Exists(dir + "projects/project1/新的页面1/page.xml"));
            Assert.Same(page, form.currentPage);
            Assert.Equal("/新的页面1", form.docTabs.SelectedTab.Text);
            // The canvas PictureBox sits directly on the selected document tab, which ties the
            // open page to the visible tab.
            Assert.Same(form.docTabs.SelectedTab, page.pictureBox.Parent);
        }

        [Fact]
        public void ButtonAndPanelArePlacedOnCanvas()
        {
            PageDesign page = placeButtonAndPanel();
            Assert.Equal("Button", Page.getControlByName(page.divRoot, "button1").value.type);
            Assert.Equal("Panel", Page.getControlByName(page.divRoot, "panel1").value.type);
            Assert.Same(Page.getControlByName(page.divRoot, "panel1"), page.selected[0]);
        }

        [Fact]
        public void SavePageWritesTheControls()
        {
            placeButtonAndPanel();
            menu("保存页面");
            string xml = File.ReadAllText(dir + "projects/project1/新的页面1/page.xml");
            Assert.Contains("<control type=\"Button\" pathname=\"/divRoot/button1\">", xml);
            Assert.Contains("<control type=\"Panel\" pathname=\"/divRoot/panel1\">", xml);
        }

        [Fact]
        public void RestartShowsTheSavedControls()
        {
            placeButtonAndPanel();
            menu("保存页面");
            // A new MainForm is then built over the same directory, which is still the current
            // file path, and form now refers to that new window, which is the one Dispose closes.
            form.Close();

            start();
            PageDesign page = form.openPage(pageNode());
            (page.treeView.Parent.Parent as TabControl).SelectedIndex = 2;
            TreeNode root = page.treeView.Nodes[0];
            Assert.Equal(new[] { "button1", "panel1" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            Assert.Equal("Button", Page.getControlByName(page.divRoot, "button1").value.type);
        }

        // 曾经给出错误结果的几处：等距分布、无type的控件、很矮的编辑器、关闭脚本标签。
        Tree<Page.Control> addPanel(PageDesign page, int top, int height)
        {
            // Adds a control straight into divRoot, bypassing the toolbox, so the test can choose
            // exact geometry. top and height are written only after initControlProperty has filled
            // the property list, and each panel is appended to the selection in call order.
            Tree<Page.Control> c = page.divRoot.add(new Page.Control());
            c.value.type = "Panel";
            Page.initControlProperty(c.value);
            c.value.property.getItem("top").value.asInt32 = top;
            c.value.property.getItem("height").value.asInt32 = height;
            page.selected.Add(c);
            return c;
        }

        [Fact]
        public void DistributeByCentresSpacesTheCentresEqually()
        {
            PageDesign page = newProjectWithOpenPage();
            page.selected.Clear();
            // Before arranging, the centres are a 0+100/2=50, b 50+20/2=60 and c 300+40/2=320, so
            // the gaps between them are 10 and 260.
            Tree<Page.Control> a = addPanel(page, 0, 100);
            Tree<Page.Control> b = addPanel(page, 50, 20);
            Tree<Page.Control> c = addPanel(page, 300, 40);
            page.arrangeSelection(230);
            Func<Tree<Page.Control>, int> centre = t => Page.getGlobalRect(t).Top + Page.getGlobalRect(t).Height / 2;
            Assert.Equal(centre(b) - centre(a), centre(c) - centre(b));
            // 50 is half of a's height of 100, which shows that arranging moved a without resizing
            // it.
            Assert.Equal(50, centre(a) - Page.getGlobalRect(a).Top);
        }

        [Fact]
        public void ControlWithoutTypeIsSkippedAndThePageLoads()
        {
            // The second control has no type attribute and sits between a valid root and a valid
            // button, so the asserts show that loading carries on past it.
            File.WriteAllText(dir + "page.xml", "<page><controls>" +
                "<control type=\"DivRoot\" pathname=\"/divRoot\"></control>" +
                "<control pathname=\"/divRoot/odd1\"></control>" +
                "<control type=\"Button\" pathname=\"/divRoot/button1\"><text>OK</text></control>" +
                "</controls></page>");
            Page page = new Page();
            Assert.Equal("", page.loadFromFile(dir + "page.xml"));
            Assert.Null(Page.getControlByName(page.divRoot, "odd1"));
            Assert.Equal("OK", Page.getControlByName(page.divRoot, "button1").value.property.getItem("text").value.asString);
        }

        [Fact]
        public void StretchedSkinPiecesKeepToTheirOwnPixels()
        {
            // 30*30的皮肤：左上角10*10红色，其余白色，中间10*10为拉伸区；拉伸画到90*90
            Bitmap image = new Bitmap(30, 30);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Red, 0, 0, 10, 10);
            }
            Etc.Skin.Item skin = new Etc.Skin.Item { image = image, stretchArea = new Rectangle(10, 10, 10, 10) };
            // 同样的皮肤存成1位调色板的PNG（如布局例子的button.png），由Skin.loadXml加载
            Bitmap indexed = new Bitmap(30, 30, PixelFormat.Format1bppIndexed);
            ColorPalette palette = indexed.Palette;
            // Entry 0 is red and entry 1 is white. Bitmap.Palette hands back a copy, so the copy
            // is edited and then assigned back.
            palette.Entries[0] = Color.Red;
            palette.Entries[1] = Color.White;
            indexed.Palette = palette;
            // Each row is written as four bytes at Scan0 plus y times Stride. At one bit per
            // pixel, 32 pixels cover the 30 columns, and the first 10 rows get a different pattern
            // from the rest.
            BitmapData bits = indexed.LockBits(new Rectangle(0, 0, 30, 30), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            for (int y = 0; y < 30; y++)
                Marshal.Copy(y < 10 ? new byte[] { 0, 0x3F, 0xFF, 0xFF } : new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 0, bits.Scan0 + y * bits.Stride, 4);
            indexed.UnlockBits(bits);
            indexed.Save(dir + "button.png", ImageFormat.Png);
            File.WriteAllText(dir + "button.xml", "<skin><image>button.png</image><clientArea x=\"10\" y=\"10\" width=\"10\" height=\"10\"/></skin>");
            foreach (Etc.Skin.Item item in new[] { skin, new Etc.Skin().loadXml(dir + "button.xml") })
            {
                Bitmap canvas = new Bitmap(90, 90);
                // The 30*30 skin is drawn at 90*90, three times its size. If the corners were
                // scaled with everything else, the red square would grow to 30*30, so the 10*10
                // check below requires the corner to keep its own size.
                Etc.SkinDesign.draw(Graphics.FromImage(canvas), item, new Rectangle(0, 0, 90, 90));
                // 只有左上角10*10是红色
                for (int x = 0; x < 90; x++)
                    for (int y = 0; y < 90; y++)
                        Assert.Equal((x < 10 && y < 10 ? Color.Red : Color.White).ToArgb(), canvas.GetPixel(x, y).ToArgb());
            }
        }

        [Fact]
        public void FindScrollsInAnEditorLessThanTwoLinesHigh()
        {
            Panel host = new Panel();
            host.Size = new Size(200, 4);
            JsEditor2 editor = new JsEditor2();
            editor.parent = host;
            editor.text = string.Join("\n", Enumerable.Range(0, 60).Select(i => "var v" + i + ";"));
            JsEditor2.FindConfig config = new JsEditor2.FindConfig();
            config.searchString = "v50";
            config.forward = true;
            Assert.True(editor.find(config));
            Assert.Equal(50, editor.cursorPosY);
            editor.dispose();
        }

        [Fact]
        public void EditorKeysAndRangesPastALineEnd()
        {
            Panel host = new Panel();
            host.Size = new Size(200, 60);
            JsEditor2 editor = new JsEditor2();
            editor.parent = host;
            editor.text = string.Join("\n", Enumerable.Range(0, 60).Select(i => "var v" + i + ";"));
            // value_PreviewKeyDown is private, so it is reached by reflection with NonPublic |
            // Instance and invoked with a null sender. If the method is renamed, GetMethod returns
            // null and every key call throws.
            MethodInfo keyDown = typeof(JsEditor2).GetMethod("value_PreviewKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
            Action<Keys> key = k => keyDown.Invoke(editor, new object[] { null, new PreviewKeyDownEventArgs(k) });
            // 光标在最后一行之下（Ctrl+End）时按End
            key(Keys.Control | Keys.End);
            key(Keys.End);
            // Rows run from 0 to 59, so 60 is the row below the last line, and End must keep the
            // cursor there.
            Assert.Equal(60, editor.cursorPosY);
            // 从行尾开始、跨到下一行的一段
            Assert.Equal("\r\nvar v1", editor.richText.substring(7, 0, 6, 1));
            // 横向滚动着翻页，横向位置不变
            editor.scrollPos = new Point(2, 10);
            key(Keys.Next);
            Assert.Equal(2, editor.scrollPos.X);
            key(Keys.Prior);
            Assert.Equal(2, editor.scrollPos.X);
            editor.dispose();
        }

        [Fact]
        public void ClosingAScriptTabStopsItsEditor()
        {
            PageDesign page = newProjectWithOpenPage();
            TabPage tab = new TabPage("divRoot.onPageLoad");
            JsEditor2 editor = new JsEditor2();
            editor.parent = tab;
            // The tab's Tag holds the editor, the owning control and the event name, in that
            // order, and jsMixOnClose is given the tab through its sender's Tag.
            tab.Tag = new List<object> { editor, page.divRoot, "onPageLoad" };
            page.tabControl.TabPages.Add(tab);
            ToolStripItem close = new ToolStripMenuItem();
            close.Tag = tab;
            page.jsMixOnClose(close, EventArgs.Empty);
            Assert.DoesNotContain(tab, page.tabControl.TabPages.Cast<TabPage>());
            // Closing must both remove the tab and detach the editor from its parent.
            Assert.Null(editor.parent);
        }
    }
}
