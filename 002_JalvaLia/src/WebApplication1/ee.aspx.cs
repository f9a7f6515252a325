/*
 * Serves every request for the page engine from one Page_Load that branches on the request values
 * _F_ and _T_. When _F_ is U, P or S it handles upload start, upload progress or upload stop; when
 * neither is set it renders a full page; when only _T_ is set it runs a script call on the posted
 * body. Uploads run on a background UploadFunction thread, and the request thread shares state
 * with that worker only through Session keys such as uploadStop, uploadErrorString,
 * uploadSizeCurrent and uploadEio. CacheGenerator runs a single background loop that mirrors
 * project folders and writes offline index.htm copies of pages whose page.xml changed.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using JalvaLia;

using Etc;
using Solution;
using Noesis.Javascript;
using System.Text;
using NormeNia;



namespace WebApplication1
{
    public class ee : System.Web.UI.Page
    {
        /// <summary>
        /// Script fragments produced by the page render branch. They stay empty for the upload and
        /// script-call branches, and jsStringInitControl may instead hold an alert when the project
        /// or page cannot be loaded.
        /// </summary>
        public string jsStringInitControl = "";
        public string jsStringOnPageCreate = "";
        public string jsStringOnPageLoad = "";
        public string jsStringOnControlLoad = "";
        public string jsStringInclude = "";
        public string jsStringTitle = "";
        public string jsStringHead = "";
        public string jsStringSearchText = "";
        protected HtmlHead Head1;

        private HttpPostedFile postFile = null;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Pub is initialized and the project loaded on each request. A result of 0 is logged,
            // but the request still goes on.
            Etc.Pub.init();
            if (Etc.Pub.loadProject() == 0)
            {
                jsStringInitControl = "alert(\"无法载入项目\");";
                Etc.Pub.log.writeWarning("无法载入项目Etc.Pub.loadProject()");
            }
            // The path must be set before start(), which reads it. Every call after the first
            // returns without doing anything, so the cache thread is created only once.
            CacheGenerator.applicationPath = this.Request.ApplicationPath;
            CacheGenerator.start();

            string url = Request["_L_"];
            string eio = Request["_T_"];
            string flag = Request["_F_"];

            // A missing _L_ becomes an empty string so that the lookup and the Length test below
            // can run.
            if (url == null) url = "";


            PageWeb page = Etc.Pub.eEngine.getPage(url);
            // When the page is not found, the defaultPage application setting is tried. A missing
            // setting throws on ToString and falls back to an empty url, and if that also finds no
            // page the request ends with only the alert script.
            if (page == null)
            {
                if (url.Length > 0)
                {
                    Etc.Pub.log.writeWarning("无法载入页面，尝试载入默认页面,url=" + url);
                }
                try
                {
                    url = System.Configuration.ConfigurationManager.AppSettings["defaultPage"].ToString();
                }
                catch
                {
                    url = "";

                }
                page = Etc.Pub.eEngine.getPage(url);
                if (page == null)
                {
                    jsStringInitControl = "alert(\"can not load page，url=" + url + "\");";
                    Etc.Pub.log.writeWarning("无法载入页面,url=" + url);
                    return;
                }
            }
            Tree<Solution.Solution.Item> project = Solution.Solution.getProject(page.projectItem);

            if (flag != null)
            {
                if (flag.Equals("U"))
                {
                    // Each upload start resets the shared Session keys so that a poll does not see
                    // an earlier upload's stop flag or error text. uploadThread stays null until
                    // the new worker is stored.
                    Session["uploadControlName"] = Request["controlName"];
                    // Only the first posted file is used.
                    postFile = Request.Files[0];

                    Session["uploadStop"] = "F";
                    Session["uploadErrorString"] = "";
                    Session["uploadThread"] = null;
                    Session["uploadFilename"] = postFile.FileName;

                    bool bStop = false;
                    string newFilename = "";
                    string stopReason = "";

                    // The page script decides through executeOnUploadStartS whether to allow the
                    // upload and where to save it, returning newFilename and stopReason by ref. An
                    // engine that fails to start, or a false result, ends the request with an
                    // empty body.
                    if (page.initScriptEngine(Session, Request, Response) == null)
                    {
                        Response.Clear(); Response.Flush(); Response.End();
                    }
                    else if (page.executeOnUploadStartS(Convert.ToString(Session["uploadControlName"]), Convert.ToString(Request["eio"]), postFile.FileName, ref bStop, ref newFilename, ref stopReason) == false)
                    {
                        page.disposeScriptEngine();
                        Response.Clear(); Response.Flush(); Response.End();
                    }
                    else if (bStop == true)
                    {
                        page.disposeScriptEngine();
                        // A script refusal is reported to the next progress poll through
                        // uploadErrorString, with a default message when the script gave no
                        // reason.
                        if (stopReason.Length <= 0)
                        {
                            stopReason = "服务器由于安全原因终止了文件上传";
                        }
                        Session["uploadErrorString"] = stopReason;
                        Response.Clear(); Response.Flush(); Response.End();
                    }
                    else
                    {
                        // The script engine stays open here and is handed to the worker, which
                        // closes it through executeAndDispose. The thread is stored in Session so
                        // that a finished worker can tell whether a newer upload has replaced it.
                        UploadFunction w = new UploadFunction();

                        w.postFile = postFile;
                        w.newFilename = newFilename;


                        Session["uploadNewFilename"] = newFilename;
                        Session["uploadErrorString"] = "";
                        w.session = Session;
                        w.page = page;

                        System.Threading.Thread t = new System.Threading.Thread(new ThreadStart(w.executeAndDispose));
                        Session["uploadThread"] = t;
                        t.Name = "UploadFile_Thread";

                        t.Priority = System.Threading.ThreadPriority.BelowNormal;
                        Pub.log.writeCommon("user upload file: " + postFile.FileName + ", saveas=" + w.newFilename);
                        t.Start();
                        // Response.End stops this request, while the worker keeps reading the
                        // posted file in the background.
                        Response.Clear();
                        Response.Flush();
                        Response.End();
                    }
                }
                else if (flag.Equals("P"))
                {
                    //getting file upload progress
                    StringData2 buffData = new StringData2();

                    // A non-empty uploadErrorString other than "成功" (success) is a failure, and
                    // the reply is "kill" plus the message. "成功" gives "complete" plus the eio
                    // from the completion script, and an empty string gives "pos" with the current
                    // and total sizes. The message is cleared once sent, so each result is
                    // reported to one poll only.
                    if (Convert.ToString(Session["uploadErrorString"]).Length > 0 && Convert.ToString(Session["uploadErrorString"]).Equals("成功") == false)
                    {
                        buffData.appendString8("kill");
                        buffData.appendString8(Convert.ToString(Session["uploadErrorString"]));

                        Session["uploadErrorString"] = "";
                    }
                    else
                    {
                        int fileSizeTotal;
                        try
                        {
                            // Convert.ToInt32 gives 0 for a missing key, and Math.Max then raises
                            // a total of 0 to 1, so the reply never carries a zero total. A value
                            // that cannot be converted falls back to 1 for the total and 0 for the
                            // position.
                            fileSizeTotal = Convert.ToInt32(Session["uploadSizeTotal"]);
                        }
                        catch
                        {
                            fileSizeTotal = 1;
                        }
                        fileSizeTotal = Math.Max(1, fileSizeTotal);
                        int fileSizeCurrent;
                        try
                        {
                            fileSizeCurrent = Convert.ToInt32(Session["uploadSizeCurrent"]);
                        }
                        catch
                        {
                            fileSizeCurrent = 0;
                        }
                        // A non-empty string here can only be "成功", since any other text was taken
                        // by the kill branch above.
                        if (Convert.ToString(Session["uploadErrorString"]).Length > 0)
                        {
                            buffData.appendString8("complete");
                            buffData.appendString16(Convert.ToString(Session["uploadEio"]));

                            Session["uploadErrorString"] = "";
                        }
                        else
                        {
                            buffData.appendString8("pos");
                            buffData.appendInt32(fileSizeCurrent);
                            buffData.appendInt32(fileSizeTotal);
                        }
                    }
                    Response.Clear();
                    Response.Write(buffData.buff);
                    Response.Flush();
                    Response.End();
                }
                else if (flag.Equals("S"))
                {
                    //stop uploading file
                    Session["uploadStop"] = "T";

                    // The worker checks uploadStop before every read. On "T" it deletes the
                    // partial file and records the user-stop message.
                    Response.Clear();
                    Response.Flush();
                    Response.End();
                }
            }
            else
            {

                // With no _T_ this is a full page request: the engine runs the page scripts, each
                // generate call fills one of the public script strings, and then the engine is
                // closed.
                if (eio == null)
                {
                    //页面请求

                    DateTime start = DateTime.Now;

                    Solution.PageWeb.ScriptEngineInst si = page.initScriptEngine(Session, Request, Response);
                    if (si == null)
                    {
                        Response.Clear(); Response.Flush(); Response.End();
                    }
                    else
                    {
                        jsStringTitle = page.generateJsStringTitle();
                        jsStringHead = page.generateJsStringHead();
                        jsStringInclude = page.generateJsStringInclude();
                        jsStringOnPageCreate = page.generateJsStringOnPageCreate();
                        jsStringOnPageLoad = page.generateJsStringOnPageLoad();
                        jsStringInitControl = page.generateJsStringInitControl();
                        jsStringOnControlLoad = page.generateJsStringOnControlLoad();
                        if (page.jsStringSearchTextEnabled == true)
                        {
                            jsStringSearchText = page.jsStringSearchText.ToString();
                        }
                        else
                        {
                            jsStringSearchText = "";
                        }


                        page.disposeScriptEngine();

                        // Response.Redirect with one argument ends the response. A script-set
                        // redirect therefore logs its own line, and the second log line runs only
                        // when there is no redirect.
                        if (si.scriptResponse.redirectUrl.Length > 0)
                        {
                            Etc.Pub.log.writeCommon("generate page in " + Convert.ToInt32((DateTime.Now - start).TotalMilliseconds) + "ms, url=" + url + ", size=" + (jsStringOnPageCreate.Length + jsStringOnPageLoad.Length + jsStringInitControl.Length + jsStringOnControlLoad.Length) + ", redirect=" + si.scriptResponse.redirectUrl);
                            Response.Redirect(si.scriptResponse.redirectUrl);
                        }
                        Etc.Pub.log.writeCommon("generate page in " + Convert.ToInt32((DateTime.Now - start).TotalMilliseconds) + "ms, url=" + url + ", size=" + (jsStringOnPageCreate.Length + jsStringOnPageLoad.Length + jsStringInitControl.Length + jsStringOnControlLoad.Length));
                    }
                }
                else
                {
                    DateTime start = DateTime.Now;

                    // For a script call, the whole request body is read into one buffer sized from
                    // the stream length and decoded as UTF-8 before the engine starts.
                    System.IO.Stream stream = this.Request.InputStream;
                    int postDataLen = (int)stream.Length;
                    byte[] buffer = new byte[postDataLen];
                    stream.Read(buffer, 0, postDataLen);
                    // 不关闭：任务集的request.getPostData()还要再读

                    string postString = System.Text.Encoding.GetEncoding("utf-8").GetString(buffer);

                    Solution.PageWeb.ScriptEngineInst si = page.initScriptEngine(Session, Request, Response);
                    if (si == null)
                    {
                        Response.Clear(); Response.Flush(); Response.End();
                    }
                    else
                    {
                        // Headers are cleared as well as content, so the reply carries only what
                        // executeScript2 returns for this eio and the posted text.
                        Response.Clear();
                        Response.ClearHeaders();
                        Response.Write(page.executeScript2(eio, postString));
                        page.disposeScriptEngine();
                        
                        Etc.Pub.log.writeCommon("taskset(" + eio + ") complete in " + Convert.ToInt32((DateTime.Now - start).TotalMilliseconds) + "ms, url=" + url);
                        Response.Flush();
                        Response.End();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Static state shared between page requests and the single cache thread. applicationPath and
    /// eePath are copied into each PageWeb it generates, and eeDiskPath is the disk folder holding
    /// ee.aspx, under which the cache folder lives.
    /// </summary>
    public class CacheGenerator
    {
        public static Thread thread = null;

        public static PropertyList pageList = new PropertyList();
        public static string eeDiskPath = "";
        public static string applicationPath = "";
        public static string eePath = "";

        // 同时到来的第一批请求只有一个启动缓存线程
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static void start()
        {
            // MethodImplOptions.Synchronized locks this static method on the type. Concurrent
            // first requests therefore run it one at a time, and only the first finds thread null.
            if (thread != null) return;

            if (applicationPath.Equals("/")) applicationPath = "";
            eeDiskPath = FileOperation.extractFilePath(System.Web.HttpContext.Current.Server.MapPath("ee.aspx"));
            eePath = StringFunc.deleteRearChar(System.Configuration.ConfigurationManager.AppSettings["eePath"].ToString(), '/');


            thread = new Thread(new ThreadStart(execute));
            thread.Start();

        }

        /// <summary>
        /// Runs forever on the cache thread, repeating every 5 seconds. Each pass reloads the
        /// project, mirrors each project folder into a folder under cache\ named from the project
        /// path, and then rebuilds the offline index.htm of each page item whose page.xml changed.
        /// An exception for one page is logged, and the loop moves on to the next page.
        /// </summary>
        private static void execute()
        {
            string cacheDateString;
            string cachePath;
            System.IO.FileInfo finfo;

            while (true)
            {
                Pub.loadProject();

                Tree<Solution.Solution.Item> pageItem;
                foreach (Tree<Solution.Solution.Item> item in Pub.eEngine.solution.projects.children)
                {
                    cachePath = eeDiskPath + "cache\\" + FileOperation.extractFileName(StringFunc.deleteRearChar(item.value.projectPath, '\\')) + "\\";
                    try
                    {
                        copyCacheDir(item.value.projectPath, cachePath);
                    }
                    catch (Exception e)
                    {
                        Pub.log.writeWarning("can not copy cache dir: " + item.value.projectPath + ",error=" + e.Message);
                    }
                }
                pageItem = Pub.eEngine.solution.projects.getFirst();
                // The project tree is walked with getFirst/getNext, and non-page items are
                // skipped. Each page's cache folder is cache\ plus its project folder name and its
                // path, with '/' turned into '\'.
                while (true)
                {
                    pageItem = Pub.eEngine.solution.projects.getNext();
                    if (pageItem == null) break;

                    //只处理页面
                    if (pageItem.value.type != Solution.Solution.Item.ITEM_TYPE_PAGE) continue;

                    cachePath = eeDiskPath + "cache\\" + Solution.Solution.getProject(pageItem).value.projectFolderName + Solution.Solution.getPath(pageItem).Replace('/', '\\') + "\\";
                    try
                    {
                        cacheDateString = FileOperation.loadToStringGBK(cachePath + "time.txt");

                        finfo = new System.IO.FileInfo(Solution.Solution.getDiskPath(pageItem) + "page.xml");
                        // Regeneration is skipped only when index.htm exists and time.txt holds
                        // the page.xml last-write time in the same yyyy-MM-dd HH:mm:ss.fff form. A
                        // missing index.htm, an empty time.txt or any change to page.xml forces a
                        // rebuild.
                        if (System.IO.File.Exists(cachePath + "index.htm") == true)
                        {
                            if (cacheDateString.Length > 0)
                            {
                                if (cacheDateString.Equals(finfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss.fff")) == true)
                                {
                                    continue;
                                }
                            }
                        }
                        // The new stamp is written before the page is generated. A page.xml whose
                        // load returns non-empty text is skipped without writing index.htm.
                        cacheDateString = finfo.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
                        System.IO.File.Delete(cachePath + "time.txt");

                        FileOperation.saveString(cachePath + "time.txt", cacheDateString, "GB2312");

                        PageWeb page = new PageWeb();
                        page.projectItem = pageItem;
                        if (page.loadFromFile(Solution.Solution.getDiskPath(pageItem) + "page.xml").Length > 0) continue;
                        page.applicationPath = applicationPath;
                        page.eePath = eePath;
                        // cacheDateString is reused here to hold the generated HTML, which
                        // replaces index.htm in GB2312.
                        cacheDateString = page.generatePage();

                        System.IO.File.Delete(cachePath + "index.htm");
                        FileOperation.saveString(cachePath + "index.htm", cacheDateString, "GB2312");
                        Pub.log.writeCommon("generate offline page: " + cachePath + "index.htm");


                    }
                    catch (Exception e)
                    {
                        Pub.log.writeWarning("generate offline page error: " + cachePath + "index.htm, error=" + e.Message);
                    }

                }

                System.Threading.Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// Mirrors sdir into ddir recursively: subfolders first, then files that
        /// FileOperation.isSame reports as different are copied over the target, skipping .xml
        /// files and thumbs.db. A failure to create a folder or copy a file is logged and the walk
        /// goes on, and the return value is always true.
        /// </summary>
        private static bool copyCacheDir(string sdir, string ddir)
        {
            sdir = StringFunc.addRearChar(sdir, '\\');
            ddir = StringFunc.addRearChar(ddir, '\\');

            if (System.IO.Directory.Exists(ddir) == false)
            {
                try
                {
                    System.IO.Directory.CreateDirectory(ddir);
                    Pub.log.writeCommon("create cache dir: " + ddir);
                }
                catch
                {
                    Pub.log.writeWarning("can not create cache dir: " + ddir);
                }
            }

            //递归
            foreach (string s in System.IO.Directory.GetDirectories(sdir))
            {
                copyCacheDir(s + "\\", ddir + System.IO.Path.GetFileName(s) + "\\");
            }

            //文件
            foreach (string sfile in System.IO.Directory.GetFiles(sdir))
            {

                try
                {

                    if (FileOperation.isSame(sfile, ddir + System.IO.Path.GetFileName(sfile)) == false)
                    {

                        // Matches the ".xml" extension exactly, so a name like "fooxml" is copied.
                        if (System.IO.Path.GetExtension(sfile).ToLower().Equals(".xml")) continue;
                        if (System.IO.Path.GetFileName(sfile).ToLower().Equals("thumbs.db")) continue;

                        System.IO.File.Copy(sfile, ddir + System.IO.Path.GetFileName(sfile), true);
                        Pub.log.writeCommon("copy cache file: " + ddir + System.IO.Path.GetFileName(sfile));
                    }
                }
                catch(Exception e)
                {
                    Pub.log.writeWarning("can not copy cache file: " + ddir + System.IO.Path.GetFileName(sfile) + ",error=" + e.Message);
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Worker for one upload, filled in by the U branch before its thread starts. It copies
    /// postFile to newFilename in 16384-byte chunks and publishes progress and results through the
    /// session keys that the P branch reads.
    /// </summary>
    public class UploadFunction
    {
        public HttpPostedFile postFile = null;
        public System.Web.SessionState.HttpSessionState session = null;
        public string newFilename = "";
        public PageWeb page = null;

        // 上传结束或者失败时关闭页面的脚本引擎（和它的数据库连接）
        public void executeAndDispose()
        {
            try { execute(); } finally { page.disposeScriptEngine(); }
        }

        public void execute()
        {
            // A zero-length file is recorded with a total of 1 and writes nothing. It runs no
            // completion script and leaves uploadErrorString empty.
            int postDataLen = postFile.ContentLength;

            if (postDataLen > 0)
            {
                session["uploadSizeTotal"] = postDataLen;
            }
            else
            {
                session["uploadSizeTotal"] = 1;
            }

            int postDataPos = 0;
            session["uploadSizeCurrent"] = postDataPos;

            if (postDataLen > 0)
            {
                string fileName = System.IO.Path.GetFileName(postFile.FileName);

                int bufferSize = 16384;
                byte[] buffer = new byte[bufferSize];

                int buffLen = 0;

                // Any old file at newFilename is deleted first. A failure to delete or create it
                // ends the worker with an error message for the next poll.
                try
                {
                    System.IO.File.Delete(newFilename);
                }
                catch (Exception e)
                {
                    session["uploadErrorString"] = "服务器接收文件异常(Delete)";
                    Pub.log.writeWarning("upload file error, can not delete local file. filename=" + newFilename + ",error=" + e.Message);
                    return;
                }

                DateTime start = DateTime.Now;

                System.IO.FileStream f;
                try
                {
                    f = new System.IO.FileStream(newFilename, System.IO.FileMode.Create);
                }
                catch (Exception e)
                {
                    session["uploadErrorString"] = "服务器接收文件异常(Local)";
                    Pub.log.writeWarning("upload file error, can not create local file. error=" + e.Message);
                    return;
                }
                // Example: for a 40000-byte file whose reads fill the buffer, uploadSizeCurrent
                // goes 16384 and then 32768. The final 7232-byte read reaches 40000 and runs the
                // completion branch.
                while (postDataPos < postDataLen)
                {
                    if (session["uploadStop"] != null)
                    {
                        if (session["uploadStop"].Equals("T"))
                        {
                            f.Close();
                            System.IO.File.Delete(newFilename);

                            session["uploadErrorString"] = "用户中断";
                            break;
                        }
                    }

                    try
                    {
                        buffLen = postFile.InputStream.Read(buffer, 0, bufferSize);
                    }
                    catch (Exception e)
                    {
                        f.Close();

                        session["uploadErrorString"] = "服务器接收文件异常(Size)";
                        Pub.log.writeWarning("upload file error, can not read remote file. error=" + e.Message);

                        break;
                    }

                    // A read of zero bytes waits 100 ms and retries. start is reset after each
                    // successful read, so the 15-second timeout counts only time with no data,
                    // after which the partial file is deleted.
                    if (buffLen <= 0)
                    {
                        if ((DateTime.Now - start).TotalSeconds >= 15)
                        {
                            f.Close();
                            System.IO.File.Delete(newFilename);
                            session["uploadErrorString"] = "服务器接收文件超时";
                            break;
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                    else
                    {
                        start = DateTime.Now;

                        try
                        {
                            f.Write(buffer, 0, buffLen);
                        }
                        catch (Exception e)
                        {
                            f.Close();
                            session["uploadErrorString"] = "服务器接收文件异常(Write)";
                            Pub.log.writeWarning("upload file error, can not write local file. error=" + e.Message);
                            break;
                        }

                        postDataPos += buffLen;

                        if (postDataPos >= postDataLen)
                        {
                            f.Close();
                            string eio = "";

                            page.executeOnUploadCompleteS(Convert.ToString(session["uploadControlName"]), ref eio, Convert.ToString(session["uploadFilename"]), newFilename);
                            page.disposeScriptEngine();

                            // uploadEio and the final size are stored before "成功", so a poll that
                            // sees success already finds them.
                            session["uploadEio"] = eio;

                            session["uploadSizeCurrent"] = postDataPos;
                            session["uploadErrorString"] = "成功";

                            // Waits 10 seconds for a progress poll to take "成功", then clears it
                            // so a later upload does not see a stale result; once a later upload
                            // has started in this session the result is that upload's and stays.
                            System.Threading.Thread.Sleep(10000);
                            if (session["uploadThread"] != System.Threading.Thread.CurrentThread) break;
                            if (Convert.ToString(session["uploadErrorString"]).Length > 0)
                            {
                                Pub.log.writeWarning("session[\"uploadErrorString\"]长时间未被读取，强制清空");
                            }
                            session["uploadErrorString"] = "";
                            break;
                        }
                        else
                        {
                            session["uploadSizeCurrent"] = postDataPos;
                            System.Threading.Thread.Sleep(1);
                        }
                    }
                }
            }
        }
    }
}
