/*
 * Runs the dbdemo project's page1 in-process against its database, without the web site. The
 * constructor gives each test a fresh solution, log file and temporary folder, and a page whose
 * script engine is already started. Tests then call task sets, database helpers, upload handlers
 * and the cache generator directly. Etc.Pub holds static state, so Dispose shuts down the script
 * engine, installs an empty solution and puts the previous log file name back.
 */
using System;
using System.IO;
using System.Threading;
using Solution;
using Xunit;

namespace EBuilder.Tests
{
    // 网页运行时的任务集、上传和脱机页面：项目web/dbdemo（连接串在它的project.xml里，数据库由db.sh启动）。
    public class WebTaskTests : IDisposable
    {
        /// <summary>
        /// CallerFilePath holds the source file's compile-time path, so the project and image data
        /// are read from the source tree, not the build output.
        /// </summary>
        static string testDir = Path.GetDirectoryName(sourceFile());
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder.
        /// </summary>
        string dir = Path.Combine(Path.GetTempPath(), "ebuilder-task-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved before the constructor redirects the log, so Dispose can restore it.
        /// </summary>
        string oldLog = Etc.Pub.log.fileName;
        PageWeb page;

        public WebTaskTests()
        {
            Directory.CreateDirectory(dir);
            Solution.Solution solution = new Solution.Solution();
            solution.loadProject(Path.Combine(testDir, "web", "dbdemo"));
            // The solution must be installed before getPage, which looks the page up by its
            // project URL.
            Etc.Pub.eEngine.solution = solution;
            Etc.Pub.log.fileName = Path.Combine(dir, "log.txt");
            // eio.js在仓库中ee.aspx的旁边
            WebApplication1.CacheGenerator.eeDiskPath = testDir + "/../../002_JalvaLia/src/WebApplication1/";
            page = Etc.Pub.eEngine.getPage("/dbdemo/page1");
            page.initScriptEngine(null, null, null);
        }

        static string sourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = "")
        {
            return path;
        }

        public void Dispose()
        {
            // The script engine is disposed first, while the solution it came from is still
            // installed.
            page.disposeScriptEngine();
            Etc.Pub.eEngine.solution = new Solution.Solution();
            Etc.Pub.log.fileName = oldLog;
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TaskSetReadsPostedEioAndWritesMariaDbRowsBack()
        {
            // 请求两行：eio.appendWord(2)；回复为列数、行数，再每格一个appendString16
            Assert.Equal("02000200" + "0200苹果" + "04003.50" + "0200香蕉" + "04002.20", page.executeScript2("taskSet1", "0200"));
        }

        [Fact]
        public void CsvExportWritesNullsAndNonQueriesCloseTheirConnection()
        {
            // The database helper uses the first project's connection settings, which dbdemo keeps
            // in its project.xml.
            ScriptDatabase db = new ScriptDatabase(Etc.Pub.eEngine.solution.projects.children[0].value.dbConnection);
            string csv = Path.Combine(dir, "a.csv");
            Assert.True(db.generateCSV(db.executeQuery("db1", "select name, price, null note from fruit where id = 1"), csv));
            // The CSV is UTF-16, quotes every field, writes SQL null as an empty quoted field and
            // ends each row with CRLF.
            Assert.Equal("\"name\",\"price\",\"note\"\r\n\"苹果\",\"3.50\",\"\"\r\n", File.ReadAllText(csv, System.Text.Encoding.Unicode));

            // 每次查询的连接开到dispose为止，执行完的非查询语句不留连接
            Func<int> count = () =>
            {
                // Counts the server connections of user eb; this query's own connection is among
                // them.
                string r = db.executeQuery("db1", "select count(*) n from information_schema.processlist where user = 'eb'");
                db.read(r);
                return int.Parse(db.getString(r, "n"));
            };
            // Example: the first count sees N connections, including its own, which stays open.
            // The three updates add none. The second count sees N plus its own, so N+1.
            int before = count();
            for (int i = 0; i < 3; i++) Assert.True(db.executeNoneQuery("db1", "update fruit set price = price where id = 1"));
            Assert.Equal(before + 1, count());
            // dispose closes the query connections still held open.
            db.dispose();
        }

        [Fact]
        public void UploadStartChoosesNameOrCancelsAndCompleteAnswersWithEio()
        {
            bool cancel = false;
            string newFileName = "", error = "", eio = "";

            Assert.True(page.executeOnUploadStartS("upload1", "02up", "a.txt", ref cancel, ref newFileName, ref error));
            // The start script chose this path; with cancel still false the upload goes ahead.
            Assert.Equal("/tmp/ebuilder_up_a.txt", newFileName);
            Assert.False(cancel);
            page.executeOnUploadCompleteS("upload1", ref eio, "a.txt", newFileName);
            // The hex prefix 16 is 22, the character count of /tmp/ebuilder_up_a.txt.
            Assert.Equal("16/tmp/ebuilder_up_a.txt", eio);

            // The ref variables are reused; the exe case turns cancel on and fills error.
            Assert.True(page.executeOnUploadStartS("upload1", "02up", "b.exe", ref cancel, ref newFileName, ref error));
            Assert.True(cancel);
            Assert.Equal("不允许上传exe文件", error);
            // 只有FileUpload控件有上传脚本
            Assert.False(page.executeOnUploadStartS("button1", "", "a.txt", ref cancel, ref newFileName, ref error));
        }

        [Fact]
        public void CacheGeneratorWritesIndexAndImagesOfEachPage()
        {
            // Cache files go under the test's temporary folder, and an empty eePath with
            // applicationPath "/" gives the /ee.aspx and /eengine.js URLs checked below.
            WebApplication1.CacheGenerator.eeDiskPath = dir + "/";
            WebApplication1.CacheGenerator.eePath = "";
            // ee.aspx每次请求都设为Request.ApplicationPath，网站根目录时为"/"
            WebApplication1.CacheGenerator.applicationPath = "/";
            // 缓存线程的一轮：start()需要网站，这里直接运行它的线程函数
            Thread t = new Thread((ThreadStart)Delegate.CreateDelegate(typeof(ThreadStart), typeof(WebApplication1.CacheGenerator), "execute"));
            t.IsBackground = true;
            t.Start();
            string cache = Path.Combine(dir, "cache", "dbdemo", "page1");
            // Waits up to about ten seconds for page1's index.htm; one generated page is enough
            // before the thread is aborted.
            for (int i = 0; i < 100 && !File.Exists(Path.Combine(cache, "index.htm")); i++) Thread.Sleep(100);
            t.Abort();

            // index.htm is written in GB2312, so it is read back in that encoding.
            string html = File.ReadAllText(Path.Combine(cache, "index.htm"), System.Text.Encoding.GetEncoding("GB2312"));
            Assert.Contains("<title>数据库和上传</title>", html);
            Assert.Contains("<script type=\"text/javascript\" src=\"/eengine.js\">", html);
            Assert.Contains("ee.pageUrl=\"/dbdemo/page1\";ee.eeUrl=\"/ee.aspx\";", html);
            Assert.Contains("\"backgroundImg\":\"/cache/dbdemo/page1/logo.png\"", html);
            // ee.post用的script1、script3；onUploadStartC中执行return语句才取消上传
            Assert.Contains("ee.taskSet[\"taskSet1\"]={script1:function(param){\r\neio.appendWord(param);\r\n},script3:function(param){", html);
            Assert.Contains("\"onUploadStartC\":function(sender,filePath,fileName,fileExt){\r\neio.appendString8(\"up\");\r\nreturn true;\r\n},\"onUploadProgress\":function(sender,filePath,fileName,fileExt,sizeCurrent,sizeTotal){", html);
            // The page image is copied byte for byte, while project.xml stays out of the cache.
            Assert.Equal(File.ReadAllBytes(Path.Combine(testDir, "web", "dbdemo", "page1", "logo.png")), File.ReadAllBytes(Path.Combine(cache, "logo.png")));
            Assert.False(File.Exists(Path.Combine(dir, "cache", "dbdemo", "project.xml")));
        }
    }
}
