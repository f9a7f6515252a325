/*
 * Sends form posts to ee.aspx over HTTP and compares the replies from the server project's task
 * sets and upload handlers. post adds the headers every call needs. It serves both task set calls
 * (_T_) and upload progress polls (_F_=P). Task set replies are compared after their
 * eight-character length prefix. Upload and count replies are compared whole.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace EBuilder.Tests
{
    // 后台脚本的request、es对象和上传的脚本引擎：经过ee.aspx运行项目web/server的任务集和上传（Web服务是它的ws.asmx）。
    [Collection("web")]
    public class WebServerTests
    {
        /// <summary>
        /// All requests go to page1; each test appends the _T_ or _F_ part that picks the task set
        /// or upload action.
        /// </summary>
        static readonly string page = "ee.aspx?_L_=/server/page1";

        // post到ee.aspx；浏览器字串用Mono的browscap.ini认识的Firefox 3
        static string post(WebClient client, string query, string body)
        {
            // UTF-8 is needed so the Chinese text in replies decodes correctly.
            client.Encoding = Encoding.UTF8;
            client.Headers[HttpRequestHeader.UserAgent] = "Mozilla/5.0 (Windows; U; Windows NT 5.1; en-US; rv:1.9.0.10) Gecko/2009042316 Firefox/3.0.10";
            // The form-urlencoded type is what makes ASP.NET parse the body as form fields, giving
            // formCount=2 for the body a=…&b=2 in the request test.
            client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
            return client.UploadString(WebSite.url + page + query, body);
        }

        [Fact]
        public void RequestGivesTaskSetTheCallersRequest()
        {
            // 回复为eio.appendString32：8位十六进制的长度在前
            Assert.Equal("get=7\nurl=" + WebSite.url + page + "&_T_=request&id=7\nform=a=x%3Dy%26z%3D1&b=2\npost=a=x%3Dy%26z%3D1&b=2\nformCount=2\nformKey=b\nqueryCount=3\nqueryKey=id\n" +
                "remoteAddr=127.0.0.1\nremoteHost=localhost\nbrowser=Firefox\nmajor=3\nplatform=WinXP\nlocalAddr=127.0.0.1\nlocalHost=127.0.0.1",
                post(new WebClient(), "&_T_=request&id=7", "a=x%3Dy%26z%3D1&b=2").Substring(8));
        }

        [Fact]
        public void EsEncodesCallsHttpAndWebServiceWritesSettingsLogAndFiles()
        {
            // GetTempFileName creates an empty file; its escaped path goes to the es task set as
            // f, and the file= result comes from the script working on it.
            string file = Path.GetTempFileName();
            Assert.Equal("md5=900150983cd24fb0d6963f7d28e17f72\nsha1=a9993e364706816aba3e25717850c26c9cd0d89d\nbase64=5L2g5aW9\n" +
                "gbk=xOO6ww==\nurlEncode=%61%c4%e3\nurlEncodeHz=a=%c4%e3\nurlDecode=a你\nget=0100g\npost=0200pd\n" +
                "badGet=The remote server returned an error: (404) Not Found.\nsetting=truev1/\n" +
                "string=trueabc3Trueabc3True\nint=5\nbool=true\narray=苹果,2,true\n" +
                "dataSet=0100020002000400name0500price0200苹果04003.500200香蕉04002.20\nwsDataSet=0200020004003.500200苹果04002.200200香蕉\n" +
                "badUrl=falseThe URI prefix is not recognized.\nnoService=falseThe remote server returned an error: (404) Not Found.\n" +
                "noFunction=falseMethod 'ServerWs.none' not found.\nfile=truetruefalsetrue",
                post(new WebClient(), "&_T_=es&f=" + Uri.EscapeDataString(file), "").Substring(8));
            // Settings and log writes land in the generated site under out/web, below the
            // repository root found by WebSite.
            Assert.Contains("<add key=\"serverTest\" value=\"v1\" />", File.ReadAllText(Path.Combine(WebSite.root, "out/web/Web.config")));
            Assert.Contains("[error] serverTest error", File.ReadAllText(Path.Combine(WebSite.root, "out/web/log.txt")));
        }

        [Fact]
        public void UploadsCloseTheirScriptEngineAndItsDatabaseConnection()
        {
            // count：上传脚本用的连接db1（不选数据库）还开着几个
            string before = post(new WebClient(), "&_T_=count", ""), dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The two-digit prefixes are hex lengths: 04 before the 4 letters of kill, and 10 (16)
            // before the 16-character message.
            string kill = "04kill10服务器由于安全原因终止了文件上传", complete = "08complete040002ok";
            // 上传一个文件；poll时像浏览器一样轮询进度，直到完成（onUploadCompleteS的eio）或者被onUploadStartS取消
            Func<WebClient, string, bool, string> upload = (client, name, poll) =>
            {
                // Each upload is a one-byte file, so only the name, and in these cases its
                // extension, decides between complete and kill.
                string file = Path.Combine(dir, name), reply = "";
                File.WriteAllText(file, "x");
                // A client reused after post still carries the form-urlencoded type, so it is
                // removed before UploadFile sends its multipart request.
                client.Headers.Remove(HttpRequestHeader.ContentType);
                client.UploadFile(WebSite.url + page + "&_F_=U&controlName=upload1", file);
                // Carrying the session cookie over makes the progress polls, and any later upload
                // on this client, belong to the same session.
                client.Headers[HttpRequestHeader.Cookie] = client.ResponseHeaders[HttpResponseHeader.SetCookie] ?? client.Headers[HttpRequestHeader.Cookie];
                // At most 50 polls 100 ms apart, about five seconds; with poll false no poll is
                // made and the empty reply comes back at once.
                for (int i = 0; poll && i < 50 && !reply.Contains("complete") && !reply.Contains("kill"); i++, Thread.Sleep(100))
                    reply = post(client, "&_F_=P", "");
                return reply;
            };
            // A fresh client per file means no shared session: a.txt and b.txt expect complete,
            // c.exe expects kill.
            foreach (string name in new[] { "a.txt", "b.txt", "c.exe" })
                Assert.Equal(name.EndsWith("exe") ? kill : complete, upload(new WebClient(), name, true));
            // 同一会话里前一个上传完成后10秒内开始的上传：它的结果在前一个上传线程等完10秒后仍在
            WebClient same = new WebClient();
            Assert.Equal(complete, upload(same, "d.txt", true));
            // e.exe starts without polling, right after d.txt completed in the same session, so it
            // falls inside the 10-second window.
            upload(same, "e.exe", false);
            // Sleeping 10.5 seconds outlasts that 10-second wait by half a second before the final
            // poll.
            Thread.Sleep(10500);
            Assert.Equal(kill, post(same, "&_F_=P", ""));
            Directory.Delete(dir, true);
            // An equal count shows the uploads' script engines left no extra db1 connection open.
            Assert.Equal(before, post(new WebClient(), "&_T_=count", ""));
        }
    }
}
