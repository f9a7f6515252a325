/*
 * Turns a designed page into the HTML and JavaScript a browser runs, and hosts the JavaScript
 * engine that runs the page's server-side scripts. generatePage sets urlRoot, joins the title,
 * head, includes and page-create script with a window.onload body built from
 * generateJsStringInitControl, then clears urlRoot again. initScriptEngine stores the engine that
 * executeScript2 and the upload hooks use, so it has to run before them. Building the controls
 * also fills jsStringSearchText, which generatePage appends in a hidden div when the page enables
 * it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.SessionState;

using JalvaLia;
using Noesis.Javascript;

namespace Solution
{
    /// <summary>
    /// 网页运行时的页面：把设计好的页面生成浏览器执行的脚本，并带有运行服务端脚本的引擎
    /// </summary>
    public class PageWeb : Page
    {
        public string applicationPath = "";
        public string eePath = "";
        /// <summary>
        /// Text and img tags collected by the last generateJsStringInitControl call. It is cleared
        /// at the start of each call.
        /// </summary>
        public StringBuilder jsStringSearchText = new StringBuilder();

        //生成的地址的前缀：在线页面相对ee.aspx，为空；脱机页面为applicationPath+eePath+"/"
        private string urlRoot = "";
        private ScriptEngineInst scriptEngineInst = null;

        //浏览器端需要的控件属性（控件有的才输出）
        private static string[] clientPropertyNames = ("left,top,width,height,backgroundColor,bgColorEnabled,backgroundImg,backgroundImgMode,imgTitle,alpha," +
            "leftRatio,topRatio,widthRatio,heightRatio,sizeRatio,dockX,dockY,lockRatio,outerLeft,outerRight,outerTop,outerBottom,bindControl,bindLeft,bindRight,bindTop,bindBottom," +
            "minWidth,minHeight,layerName,backgroundSkin,backgroundSkin1,backgroundSkin2,columnCount,tableBody,lockTableBody,heavy,heavyEnabled,rowCount,autoClear,dynamicMode,fieldCount," +
            "text,fontFamily,fontSize,fontSizeAuto,fontColor,fontBold,fontItalic,fontUnderline,hAlign,vAlign,cursor,autoScroll," +
            "inputText,inputPassword,multiLine,inputHint,inputFont,inputFontSize,inputFontColor,inputFontBold,checkValue," +
            "backgroundColor1,backgroundColor2,bgColorEnabled1,bgColorEnabled2,backgroundImg1,backgroundImg2,backgroundImgMode1,backgroundImgMode2," +
            "fontColor1,fontColor2,downX,downY,autoUpload," +
            "aniAlpha,aniPos,aniSize,aniAutoStart,aniDelay,aniAutoHide,ani2Alpha,ani2Pos,ani2Size,ani2AutoStart,ani2Delay,ani2AutoHide").Split(',');
        //浏览器端挂上的事件及其传入参数
        private static string[] clientEventNames = ("onClick,onMouseEnter,onMouseLeave,onMouseDown,onMouseUp,onMouseMove,onFocus,onFocusLost,onChange,onValueChange,onUploadStartC,onUploadProgress,onUploadError,onUploadCompleteC," +
            "onImageLoad,onSlideUp,onSlideDown,onSlideLeft,onSlideRight,onUpdate,onAniStart,onAniEnd,onAni2Start,onAni2End").Split(',');
        //传入参数不是sender,event,x,y的事件
        private static Dictionary<string, string> eventArgs = new Dictionary<string, string> { { "onValueChange", "sender,value" }, { "onUpdate", "sender,text" },
            { "onImageLoad", "sender" }, { "onAniStart", "sender" }, { "onAniEnd", "sender" }, { "onAni2Start", "sender" }, { "onAni2End", "sender" } };
        //FileUpload的事件在sender,filePath,fileName,fileExt之后的传入参数
        private static Dictionary<string, string> uploadEventArgs = new Dictionary<string, string> { { "onUploadStartC", "" }, { "onUploadProgress", ",sizeCurrent,sizeTotal" }, { "onUploadError", ",errorCode,errorString" }, { "onUploadCompleteC", "" } };

        /// <summary>
        /// 服务端脚本的response对象
        /// </summary>
        public class ScriptResponse
        {
            public string redirectUrl = "";     //""表示不重定向

            /// <summary>
            /// Only records the URL; no redirect happens here.
            /// </summary>
            public void redirect(string url)
            {
                redirectUrl = url;
            }
        }

        /// <summary>
        /// 一个服务端脚本引擎及其脚本对象
        /// </summary>
        public class ScriptEngineInst
        {
            /// <summary>
            /// Each instance owns its own JavaScript context, which disposeScriptEngine or a failed
            /// init disposes.
            /// </summary>
            public JavascriptContext context = new JavascriptContext();
            public ScriptDatabase scriptDatabase = null;
            public ScriptSession scriptSession = null;
            public ScriptResponse scriptResponse = new ScriptResponse();
        }

        public bool jsStringSearchTextEnabled
        {
            // True only when the root's createSearchText property is exactly the text "true".
            get { return divRoot.value.property.getItem("createSearchText").value.asString.Equals("true"); }
        }

        #region 服务端脚本引擎
        /// <summary>
        /// 建立脚本引擎：放入db、session、request、es、response对象并载入ee.aspx旁边的eio.js。失败返回null
        /// </summary>
        public ScriptEngineInst initScriptEngine(HttpSessionState session, HttpRequest request, HttpResponse response)
        {
            // Releases any previous engine first, so the page never holds two engines at once.
            disposeScriptEngine();
            ScriptEngineInst si = new ScriptEngineInst();
            try
            {
                // The host objects are registered before eio.js runs, so they are already defined
                // if the script refers to them while loading.
                si.scriptDatabase = new ScriptDatabase(Solution.getProject(projectItem).value.dbConnection);
                si.scriptSession = new ScriptSession(session);
                si.context.SetParameter("db", si.scriptDatabase);
                si.context.SetParameter("session", si.scriptSession);
                si.context.SetParameter("request", new ScriptRequest(request));
                si.context.SetParameter("es", new ScriptEs());
                si.context.SetParameter("response", si.scriptResponse);
                // The path is formed by concatenation, so CacheGenerator.eeDiskPath must end with
                // a separator. The file is read as UTF-8.
                si.context.Run(System.IO.File.ReadAllText(WebApplication1.CacheGenerator.eeDiskPath + "eio.js", Encoding.UTF8));
            }
            catch (Exception e)
            {
                Etc.Pub.log.writeWarning("无法初始化脚本引擎,error=" + e.Message);
                // On failure the new context is disposed, nothing is stored and null is returned.
                si.context.Dispose();
                return null;
            }
            scriptEngineInst = si;
            return si;
        }

        public void disposeScriptEngine()
        {
            if (scriptEngineInst == null) return;
            // scriptDatabase is never null here, because an instance is stored only after its
            // setup has succeeded.
            scriptEngineInst.scriptDatabase.dispose();
            scriptEngineInst.context.Dispose();
            scriptEngineInst = null;
        }

        /// <summary>
        /// 在服务端执行任务集的script2：eio.buffi为post来的内容，返回eio.buffo；出错返回""
        /// </summary>
        public string executeScript2(string taskSetName, string postString)
        {
            // An unknown task-set name is logged and answered with "", the same as a script error.
            ScriptEngine.TaskSet.Item item = taskSet.getByName(taskSetName);
            if (item == null)
            {
                Etc.Pub.log.writeWarning("任务集不存在,taskSet=" + taskSetName);
                return "";
            }
            try
            {
                // The post body goes in as a host parameter and is copied to eio.buffi right after
                // eio.clear() runs. The reply is read from eio.buffo once script2 finishes, and
                // Convert.ToString turns a null result into "".
                scriptEngineInst.context.SetParameter("_eio", postString);
                scriptEngineInst.context.Run("eio.clear();eio.buffi=_eio;");
                scriptEngineInst.context.Run(item.script2);
                return Convert.ToString(scriptEngineInst.context.Run("eio.buffo"));
            }
            catch (Exception e)
            {
                Etc.Pub.log.writeWarning("任务集脚本执行错误,taskSet=" + taskSetName + ",error=" + e.Message);
                return "";
            }
        }

        /// <summary>
        /// 执行FileUpload控件的onUploadStartS：传入fileName,fileExt和eio，传出newFileName,cancelUpload,errorString。
        /// 控件不存在或者脚本出错返回false
        /// </summary>
        public bool executeOnUploadStartS(string controlName, string eio, string fileName, ref bool cancelUpload, ref string newFileName, ref string errorString)
        {
            JalvaLia.Tree<Control> c = getControlByName(divRoot, controlName);
            // Only a control with this name and type FileUpload is run; otherwise false is
            // returned and the ref outputs stay untouched.
            if (c == null || c.value.type.Equals("FileUpload") == false) return false;
            try
            {
                scriptEngineInst.context.SetParameter("_eio", eio);
                scriptEngineInst.context.SetParameter("fileName", fileName);
                scriptEngineInst.context.SetParameter("fileExt", getFileExt(fileName));
                // The three output variables are declared with defaults first, so a script that
                // sets none of them yields "", false and "".
                scriptEngineInst.context.Run("eio.clear();eio.buffi=_eio;var newFileName=\"\";var cancelUpload=false;var errorString=\"\";");
                scriptEngineInst.context.Run(c.value.property.getItem("onUploadStartS").value.asString);
                newFileName = Convert.ToString(scriptEngineInst.context.Run("newFileName"));
                // Convert.ToBoolean throws for a value such as the string "yes", making the method
                // return false. newFileName keeps the value it was already given.
                cancelUpload = Convert.ToBoolean(scriptEngineInst.context.Run("cancelUpload"));
                errorString = Convert.ToString(scriptEngineInst.context.Run("errorString"));
            }
            catch (Exception e)
            {
                Etc.Pub.log.writeWarning("onUploadStartS执行错误,control=" + controlName + ",error=" + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 执行FileUpload控件的onUploadCompleteS：传入fileName,fileExt,newFileName，eio传出eio.buffo
        /// </summary>
        public void executeOnUploadCompleteS(string controlName, ref string eio, string fileName, string newFileName)
        {
            JalvaLia.Tree<Control> c = getControlByName(divRoot, controlName);
            // The control's type is not checked here. A missing name returns at once and leaves
            // eio unchanged.
            if (c == null) return;
            try
            {
                scriptEngineInst.context.SetParameter("fileName", fileName);
                scriptEngineInst.context.SetParameter("fileExt", getFileExt(fileName));
                scriptEngineInst.context.SetParameter("newFileName", newFileName);
                // eio.buffi is not set here, so the completion script gets only the file names as
                // input. Its eio.buffo replaces the caller's eio string.
                scriptEngineInst.context.Run("eio.clear();");
                scriptEngineInst.context.Run(c.value.property.getItem("onUploadCompleteS").value.asString);
                eio = Convert.ToString(scriptEngineInst.context.Run("eio.buffo"));
            }
            catch (Exception e)
            {
                // Errors are only logged. eio keeps its incoming value if the failure comes before
                // eio.buffo is read.
                Etc.Pub.log.writeWarning("onUploadCompleteS执行错误,control=" + controlName + ",error=" + e.Message);
            }
        }

        //扩展名，不带"."
        private static string getFileExt(string fileName)
        {
            // GetExtension gives ".jpg" for photo.jpg, and the leading dot is stripped to give
            // "jpg". A name without an extension gives "".
            return StringFunc.deleteFrontChar(System.IO.Path.GetExtension(fileName), '.');
        }
        #endregion

        #region 生成页面
        public string generateJsStringTitle()
        {
            // The title is HTML-encoded because it is placed as text inside the title element.
            // pageHead below is inserted as is.
            return HttpUtility.HtmlEncode(divRoot.value.property.getItem("pageTitle").value.asString);
        }

        public string generateJsStringHead()
        {
            return divRoot.value.property.getItem("pageHead").value.asString;
        }

        /// <summary>
        /// 页面需要的脚本文件：eio.js（前后台共用的eio类）和eengine.js（浏览器端的控件）
        /// </summary>
        public string generateJsStringInclude()
        {
            // With the online empty urlRoot these are relative paths; inside generatePage they
            // start with the offline prefix.
            return "<script type=\"text/javascript\" src=\"" + urlRoot + "eio.js\"></script>\r\n" +
                "<script type=\"text/javascript\" src=\"" + urlRoot + "eengine.js\"></script>\r\n";
        }

        //页面开始载入，刚刚进入JS脚本执行位置时；先放入页面地址、项目根目录和任务集在浏览器端的script1、script3（ee.post用）。
        //项目根目录：在线页面为ee.aspx?_L_=/项目目录，脱机页面为cache/项目目录，其下的页面为index.htm（ee.pageRootHtm）
        public string generateJsStringOnPageCreate()
        {
            // Example: with folder name demo, online ee.pageRoot is ee.aspx?_L_=/demo and
            // pageRootHtm is "". Offline, with urlRoot /app/ee/, ee.pageRoot is /app/ee/cache/demo
            // and pageRootHtm is "index.htm".
            string folder = "/" + Solution.getProject(projectItem).value.projectFolderName;
            StringBuilder s = new StringBuilder("ee.pageUrl=" + HttpUtility.JavaScriptStringEncode(folder + Solution.getPath(projectItem), true) +
                ";ee.eeUrl=" + HttpUtility.JavaScriptStringEncode(urlRoot + "ee.aspx", true) +
                ";ee.pageRoot=" + HttpUtility.JavaScriptStringEncode(urlRoot.Length == 0 ? "ee.aspx?_L_=" + folder : urlRoot + "cache" + folder, true) +
                ";ee.pageRootHtm=" + (urlRoot.Length == 0 ? "\"\"" : "\"index.htm\"") + ";\r\n");
            for (int i = 0; i < taskSet.items.Count; i++)
            {
                // script1 and script3 are pasted as is into function bodies that take param, keyed
                // by the JS-encoded task-set name. script2 is left out; executeScript2 runs it.
                s.Append("ee.taskSet[" + HttpUtility.JavaScriptStringEncode(taskSet.items[i].name, true) + "]={script1:function(param){\r\n" + taskSet.items[i].script1 +
                    "\r\n},script3:function(param){\r\n" + taskSet.items[i].script3 + "\r\n}};\r\n");
            }
            // The page's own onPageCreate code comes last, so it runs after the generated
            // settings.
            return s + divRoot.value.property.getItem("onPageCreate").value.asString;
        }

        //页面载入完成，准备开始载入页面控件之前
        public string generateJsStringOnPageLoad()
        {
            return divRoot.value.property.getItem("onPageLoad").value.asString;
        }

        //控件全部载入完成
        public string generateJsStringOnControlLoad()
        {
            return divRoot.value.property.getItem("onControlLoad").value.asString;
        }

        /// <summary>
        /// 创建页面全部控件的脚本，父控件在前；同时填写搜索文本
        /// </summary>
        public string generateJsStringInitControl()
        {
            StringBuilder s = new StringBuilder();
            StringBuilder tableBodies = new StringBuilder();
            // Controls are numbered in visit order and become the variables _c0, _c1 and so on.
            // The lookup index[c.parent] needs each parent to be visited before its children.
            Dictionary<JalvaLia.Tree<Control>, int> index = new Dictionary<JalvaLia.Tree<Control>, int>();
            jsStringSearchText.Length = 0;
            for (JalvaLia.Tree<Control> c = divRoot.getFirst(); c != null; c = divRoot.getNext())
            {
                index[c] = index.Count;
                // The root attaches to document.body, and every other control attaches to its
                // parent's variable. For example, control 2 with parent 0 emits var
                // _c2=eb.createControl(_c0,name,type,{...},{...});
                s.Append("var _c" + index[c] + "=eb.createControl(" + (c == divRoot ? "document.body" : "_c" + index[c.parent]) + "," +
                    HttpUtility.JavaScriptStringEncode(c.value.name, true) + "," + HttpUtility.JavaScriptStringEncode(c.value.type, true) + ",{");
                for (int i = 0; i < clientPropertyNames.Length; i++)
                {
                    NormeNia.PropertyListItem p = c.value.property.findItem(clientPropertyNames[i]);
                    if (p == null) continue;
                    string value = p.value.asString;
                    // Skin properties are output as the array from getSkinJs, or "" when there is
                    // none, rather than as a string.
                    if (p.value.defaultType.Equals("skin"))
                    {
                        //RichEdit总是用richedit皮肤，和设计器一样
                        s.Append("\"" + p.name + "\":" + getSkinJs(c.value.type.Equals("RichEdit") && p.name.Equals("backgroundSkin") ? "richedit" : value) + ",");
                        continue;
                    }
                    // A non-empty image name becomes a cache URL, and it also adds an img tag
                    // carrying the control's imgAlt and imgTitle to the search text.
                    if (p.value.defaultType.Equals("imageFile") && value.Length > 0)
                    {
                        value = getImageUrl(value);
                        jsStringSearchText.Append("<img src=\"" + HttpUtility.HtmlAttributeEncode(value) + "\" alt=\"" + HttpUtility.HtmlAttributeEncode(c.value.property.getItem("imgAlt").value.asString) +
                            "\" title=\"" + HttpUtility.HtmlAttributeEncode(c.value.property.getItem("imgTitle").value.asString) + "\"/>\r\n");
                    }
                    s.Append("\"" + p.name + "\":" + HttpUtility.JavaScriptStringEncode(value, true) + ",");
                }
                // A control on a named layer whose layerVisible is "false" gets an extra
                // visible:"false" entry.
                if (c.value.property.getItem("layerName").value.asString.Length > 0 && c.value.property.getItem("layerVisible").value.asString.Equals("false"))
                {
                    s.Append("\"visible\":\"false\",");
                }
                if (c.value.type.Equals("Link"))
                {
                    s.Append("\"url\":" + HttpUtility.JavaScriptStringEncode(getLinkUrl(c), true) + ",");
                }
                // Removes the comma after the last property entry before the events object opens.
                s.Length--;
                s.Append("},{");
                for (int i = 0; i < clientEventNames.Length; i++)
                {
                    NormeNia.PropertyListItem p = c.value.property.findItem(clientEventNames[i]);
                    if (p == null || p.value.asString.Length == 0) continue;
                    // Upload events get sender,filePath,fileName,fileExt plus their extras, so
                    // onUploadProgress ends with sizeCurrent,sizeTotal. Events listed in eventArgs
                    // use their own list. Every other event gets sender,event,x,y.
                    string args = uploadEventArgs.ContainsKey(p.name) ? "sender,filePath,fileName,fileExt" + uploadEventArgs[p.name] : eventArgs.ContainsKey(p.name) ? eventArgs[p.name] : "sender,event,x,y";
                    //onUploadStartC中执行return语句则取消上传：走到结尾才返回true
                    s.Append("\"" + p.name + "\":function(" + args + "){\r\n" + p.value.asString + (p.name.Equals("onUploadStartC") ? "\r\nreturn true;" : "") + "\r\n},");
                }
                // The comma is removed only if one is present, because a control with no non-empty
                // handlers leaves the events object as {}.
                if (s[s.Length - 1] == ',') s.Length--;
                s.Append("});\r\n");
                // TableBody initialisation is gathered separately and emitted after all
                // createControl calls.
                if (c.value.type.Equals("TableBody")) tableBodies.Append("eb.initTableBody(_c" + index[c] + ");\r\n");

                // Each control with non-empty text adds an HTML-encoded paragraph to the search
                // text.
                if (c.value.property.getItem("text").value.asString.Length > 0)
                {
                    jsStringSearchText.Append("<p>" + HttpUtility.HtmlEncode(c.value.property.getItem("text").value.asString) + "</p>\r\n");
                }
            }
            //表格的行在控件全部创建之后生成，然后按窗口大小布局
            return s.ToString() + tableBodies + "eb.processDock();\r\n";
        }

        /// <summary>
        /// 整个页面生成为一个脱机的HTML文档（CacheGenerator写成index.htm）
        /// </summary>
        public string generatePage()
        {
            //ee.aspx每次请求都把CacheGenerator.applicationPath设为Request.ApplicationPath，网站根目录时为"/"
            urlRoot = StringFunc.deleteRearChar(applicationPath, '/') + eePath + "/";
            // urlRoot is set before any generator runs, so every emitted URL uses the offline
            // prefix. For example, applicationPath /app and eePath /ee give /app/ee/.
            string s = "<!DOCTYPE html>\r\n<html>\r\n<head>\r\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=gb2312\"/>\r\n" +
                "<title>" + generateJsStringTitle() + "</title>\r\n" + generateJsStringHead() + "\r\n" + generateJsStringInclude() +
                "<script type=\"text/javascript\">\r\n" + generateJsStringOnPageCreate() + "\r\n</script>\r\n</head>\r\n<body style=\"margin:0\">\r\n" +
                "<script type=\"text/javascript\">\r\nwindow.onload=function(){\r\n" + generateJsStringOnPageLoad() + "\r\n" + generateJsStringInitControl() +
                generateJsStringOnControlLoad() + "\r\n};\r\n</script>\r\n";
            // Checked after the string above is built, because generateJsStringInitControl fills
            // jsStringSearchText during that build.
            if (jsStringSearchTextEnabled)
            {
                s += "<div style=\"display:none\">\r\n" + jsStringSearchText.ToString() + "</div>\r\n";
            }
            // Reset so the individual generators produce the online, relative form again.
            urlRoot = "";
            return s + "</body>\r\n</html>\r\n";
        }

        //页面目录中的图片，取CacheGenerator复制到网站cache/<项目目录>/下的那一份
        private string getImageUrl(string imageName)
        {
            // Example: with urlRoot "", folder demo, a page path of /a and image logo.png, this
            // gives cache/demo/a/logo.png.
            return urlRoot + "cache/" + Solution.getProject(projectItem).value.projectFolderName + Solution.getPath(projectItem) + "/" + imageName;
        }

        //皮肤的ee.setSkin参数：[图片地址,clipMode,imgW,imgH,rx,ry,rw,rh,cx,cy,cw,ch]；没有皮肤或者无法载入时为""
        private string getSkinJs(string skinName)
        {
            JalvaLia.Tree<Solution.Item> project = Solution.getProject(projectItem);
            // An empty skin name skips loading, and a null result from loadXml also yields "".
            Etc.Skin.Item k = skinName.Length == 0 ? null : project.value.skin.loadXml(project.value.projectPath + "skins\\" + skinName + ".xml");
            if (k == null) return "\"\"";
            // The values must stay in the order given above. Sizes and rectangles are written as
            // plain integers.
            return "[" + HttpUtility.JavaScriptStringEncode(urlRoot + "cache/" + project.value.projectFolderName + "/skins/" + k.imageFile, true) + "," +
                HttpUtility.JavaScriptStringEncode(k.clipMode, true) + "," + k.image.Width + "," + k.image.Height + "," +
                k.stretchArea.X + "," + k.stretchArea.Y + "," + k.stretchArea.Width + "," + k.stretchArea.Height + "," +
                k.clientArea.X + "," + k.clientArea.Y + "," + k.clientArea.Width + "," + k.clientArea.Height + "]";
        }

        //内部链接为ee.aspx?_L_=页面路径加上params中的参数，否则为外部链接
        private string getLinkUrl(JalvaLia.Tree<Control> c)
        {
            string linkInternal = c.value.property.getItem("linkInternal").value.asString;
            // An empty linkInternal returns the external link exactly as stored.
            if (linkInternal.Length == 0) return c.value.property.getItem("linkExternal").value.asString;

            // The path is path-encoded, and each parameter name and value is URL-encoded and added
            // with &. For example, /demo/b with one parameter a=1 gives ee.aspx?_L_=/demo/b&a=1
            // online.
            string url = urlRoot + "ee.aspx?_L_=" + HttpUtility.UrlPathEncode(linkInternal);
            Etc.UrlParams urlParams = new Etc.UrlParams();
            urlParams.decode(c.value.property.getItem("params").value.asString);
            for (int i = 0; i < urlParams.items.Count; i++)
            {
                url += "&" + HttpUtility.UrlEncode(urlParams.items[i].name) + "=" + HttpUtility.UrlEncode(urlParams.items[i].value);
            }
            return url;
        }
        #endregion
    }
}
