/*
 * Builds a throwaway two-page project in a temporary folder and installs it as
 * Etc.Pub.eEngine.solution. The tests then check page lookup by URL, the JavaScript that PageWeb
 * generates for controls, and a task set run by the script engine. The constructor writes an empty
 * project.xml and adds page1 and page2, each in its own folder. Both pages get the same four
 * controls and one task set, and each page.xml is saved. Dispose installs an empty solution,
 * restores the log file and deletes the folder.
 */
using System;
using System.Drawing;
using System.IO;
using JalvaLia;
using Solution;
using Xunit;

namespace EBuilder.Tests
{
    // 网页运行时：在临时文件夹里建一个项目（两个页面），不经过网站直接用Pub.eEngine、PageWeb和脚本引擎。
    public class WebTests : IDisposable
    {
        string dir = Path.Combine(Path.GetTempPath(), "ebuilder-web-" + Guid.NewGuid().ToString("N"));
        string oldLog = Etc.Pub.log.fileName;

        public WebTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "demo"));
            // An empty project item list is enough for loadProject; the pages are added through
            // the solution afterwards.
            File.WriteAllText(Path.Combine(dir, "demo", "project.xml"), "<EBProj><projectItems count=\"0\" /></EBProj>");
            Solution.Solution solution = new Solution.Solution();
            solution.loadProject(Path.Combine(dir, "demo"));
            for (int i = 1; i <= 2; i++)
            {
                // Each page lives in a folder named page1 or page2 under the first project, and
                // that folder name is the page's URL segment.
                Tree<Solution.Solution.Item> item = solution.newPage(solution.newFolder(solution.projects.children[0], "page" + i));
                Page page = new Page();
                page.divRoot.value.property.getItem("pageTitle").value.asString = "页面" + i;
                page.divRoot.value.property.getItem("createSearchText").value.asString = "true";
                Tree<Page.Control> panel = add(page, "Panel", "panel1", "你好");
                panel.value.property.getItem("bgColorEnabled").value.asString = "true";
                panel.value.property.getItem("backgroundColor").value.asString = "3366cc";
                // Both pages link to /demo/page2, which test output later shows as
                // ee.aspx?_L_=/demo/page2.
                add(page, "Link", "link1", "下一页").value.property.getItem("linkInternal").value.asString = "/demo/page2";
                add(page, "Edit", "edit1", "");
                add(page, "Button", "button1", "确定").value.property.getItem("onClick").value.asString = "ee.setText(panel1, ee.getEditText(edit1));";
                // The task set reads one string, appends the session value and "!", and asks for a
                // redirect to ee.aspx.
                page.taskSet.add().script2 = "var s = eio.readString8(); eio.appendString8(s + session.get(\"k\") + \"!\"); response.redirect(\"ee.aspx\");";
                page.saveToFile(Solution.Solution.getDiskPath(item) + "page.xml");
            }
            Etc.Pub.eEngine.solution = solution;
            Etc.Pub.log.fileName = Path.Combine(dir, "log.txt");
        }

        static Tree<Page.Control> add(Page page, string type, string name, string text)
        {
            Tree<Page.Control> c = page.divRoot.add(new Page.Control());
            c.value.type = type;
            c.value.name = name;
            Page.initControlProperty(c.value);
            // Every control gets the same rectangle, so left 20, top 30, width 200 and height 40
            // show up in the generated script.
            Page.setRect(c, new Rectangle(20, 30, 200, 40));
            c.value.property.getItem("text").value.asString = text;
            return c;
        }

        static string sourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = "")
        {
            return path;
        }

        public void Dispose()
        {
            Etc.Pub.eEngine.solution = new Solution.Solution();
            Etc.Pub.log.fileName = oldLog;
            Directory.Delete(dir, true);
        }

        [Fact]
        public void EngineFindsPagesByUrlAndNotUnknownOnes()
        {
            // Upper-case letters and a trailing slash still find page2.
            PageWeb page = Etc.Pub.eEngine.getPage("/DEMO/page2/");
            Assert.Equal("页面2", page.divRoot.value.property.getItem("pageTitle").value.asString);
            Assert.Equal("page2", page.projectItem.parent.value.folderName);
            Assert.Null(Etc.Pub.eEngine.getPage("/demo/nothing"));
            Assert.Null(Etc.Pub.eEngine.getPage(""));
        }

        [Fact]
        public void PageWebGeneratesControlsHandlersAndSearchText()
        {
            PageWeb page = Etc.Pub.eEngine.getPage("/demo/page1");
            string js = page.generateJsStringInitControl();

            Assert.Equal("页面1", page.generateJsStringTitle());
            // Controls are numbered in tree order: _c0 is divRoot on document.body, and _c1, the
            // first child, is created inside _c0.
            Assert.Contains("var _c0=eb.createControl(document.body,\"divRoot\",\"DivRoot\",{\"left\":\"0\"", js);
            Assert.Contains("var _c1=eb.createControl(_c0,\"panel1\",\"Panel\",{\"left\":\"20\",\"top\":\"30\",\"width\":\"200\",\"height\":\"40\",\"backgroundColor\":\"3366cc\",\"bgColorEnabled\":\"true\"", js);
            Assert.Contains("\"url\":\"ee.aspx?_L_=/demo/page2\"", js);
            Assert.Contains("{\"onClick\":function(sender,event,x,y){\r\nee.setText(panel1, ee.getEditText(edit1));\r\n}});", js);
            Assert.Contains("src=\"eengine.js\"", page.generateJsStringInclude());
            Assert.True(page.jsStringSearchTextEnabled);
            // One paragraph per control text in the order added; edit1's empty text adds none, and
            // divRoot adds none.
            Assert.Equal("<p>你好</p>\r\n<p>下一页</p>\r\n<p>确定</p>\r\n", page.jsStringSearchText.ToString());
        }

        [Fact]
        public void ScriptEngineRunsTaskSetScriptWithEioSessionAndResponse()
        {
            // eio.js在仓库中ee.aspx的旁边
            WebApplication1.CacheGenerator.eeDiskPath = Path.GetDirectoryName(sourceFile()) + "/../../002_JalvaLia/src/WebApplication1/";
            PageWeb page = Etc.Pub.eEngine.getPage("/demo/page1");

            PageWeb.ScriptEngineInst si = page.initScriptEngine(null, null, null);
            // 02ab passes the 2-character string ab to the script.
            string result = page.executeScript2("taskSet1", "02ab");
            string unknown = page.executeScript2("taskSet9", "02ab");
            page.disposeScriptEngine();

            // With no session given to initScriptEngine, session.get("k") adds nothing, so the
            // reply is the 3 characters ab! behind the prefix 03.
            Assert.Equal("03ab!", result);
            // The redirect is only recorded on the engine instance's scriptResponse, where it can
            // be read after disposal.
            Assert.Equal("ee.aspx", si.scriptResponse.redirectUrl);
            // An unknown task set name yields an empty reply instead of an error.
            Assert.Equal("", unknown);
        }
    }
}
