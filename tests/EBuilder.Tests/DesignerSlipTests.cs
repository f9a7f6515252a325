using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JalvaLia;
using PelneRen;
using Solution;
using Xunit;

namespace EBuilder.Tests
{
    // 设计器里曾经给出错误结果的几处：等距分布、无type的控件、很矮的编辑器、关闭脚本标签。
    public class DesignerSlipTests : IDisposable
    {
        string dir = Path.Combine(Path.GetTempPath(), "ebuilder-" + Guid.NewGuid().ToString("N")) + "/";
        string oldPath = FileOperation.currentFilePath;
        MainForm form;

        public DesignerSlipTests()
        {
            Directory.CreateDirectory(dir);
            FileOperation.currentFilePath = dir;
        }

        public void Dispose()
        {
            if (form != null) form.Close();
            FileOperation.currentFilePath = oldPath;
            Directory.Delete(dir, true);
        }

        PageDesign openNewPage()
        {
            form = new MainForm();
            form.Show();
            Application.DoEvents();
            ToolStripMenuItem file = form.MainMenuStrip.Items[0] as ToolStripMenuItem;
            file.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "新建项目").PerformClick();
            form.solutionTree.SelectedNode = form.solutionTree.Nodes[0];
            file.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "新建页面").PerformClick();
            return form.openPage(Solution.Solution.getItem(form.solution.projects, "project1/新的页面1/page.xml"));
        }

        Tree<Page.Control> addPanel(PageDesign page, int top, int height)
        {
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
            PageDesign page = openNewPage();
            page.selected.Clear();
            Tree<Page.Control> a = addPanel(page, 0, 100);
            Tree<Page.Control> b = addPanel(page, 50, 20);
            Tree<Page.Control> c = addPanel(page, 300, 40);
            page.arrangeSelection(230);
            Func<Tree<Page.Control>, int> centre = t => Page.getGlobalRect(t).Top + Page.getGlobalRect(t).Height / 2;
            Assert.Equal(centre(b) - centre(a), centre(c) - centre(b));
            Assert.Equal(50, centre(a) - Page.getGlobalRect(a).Top);
        }

        [Fact]
        public void ControlWithoutTypeIsSkippedAndThePageLoads()
        {
            File.WriteAllText(dir + "page.xml", "<page><controls>" +
                "<control type=\"DivRoot\" pathname=\"/divRoot\"></control>" +
                "<control pathname=\"/divRoot/odd1\"></control>" +
                "<control type=\"Button\" pathname=\"/divRoot/button1\"><text>OK</text></control>" +
                "</controls></page>");
            Page page = new Page();
            Assert.Equal("", page.loadFromFile(dir + "page.xml"));
            Assert.Equal("OK", Page.getControlByName(page.divRoot, "button1").value.property.getItem("text").value.asString);
        }

        [Fact]
        public void FindScrollsInAnEditorLessThanTwoLinesHigh()
        {
            Panel host = new Panel();
            host.Size = new System.Drawing.Size(200, 4);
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
        public void ClosingAScriptTabStopsItsEditor()
        {
            PageDesign page = openNewPage();
            TabPage tab = new TabPage("divRoot.onPageLoad");
            JsEditor2 editor = new JsEditor2();
            editor.parent = tab;
            tab.Tag = new List<object> { editor, page.divRoot, "onPageLoad" };
            page.tabControl.TabPages.Add(tab);
            ToolStripItem close = new ToolStripMenuItem();
            close.Tag = tab;
            page.jsMixOnClose(close, EventArgs.Empty);
            Assert.DoesNotContain(tab, page.tabControl.TabPages.Cast<TabPage>());
            Assert.Null(editor.parent);
        }
    }
}
