/*
 * Sets up the editor's state and its code-completion data. The fields hold the script text, the
 * RichText model, the undo and redo stacks, and the scroll, cursor, selection, search and
 * animation state, with most starting empty, null or at the origin. The constructor fills three
 * ReservedWords2 lists with addClass entries: keywords, global helpers and browser objects, and
 * members offered after a dot. It then sorts each list's reservedWords collection and last starts
 * a Windows Forms timer wired to timer1_Tick. That order matters, because every entry has to be
 * added before its list is sorted, and the handler has to be attached before the timer is enabled.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace PelneRen
{
    public partial class JsEditor2
    {
        #region 体制

        /// <summary>
        /// Holds the script text as a plain string, empty rather than null, so it can be read
        /// before any text is set.
        /// </summary>
        public string jsText = "";
        /// <summary>
        /// Script keywords for code completion, filled and sorted in the constructor.
        /// </summary>
        public ReservedWords2 reservedWords = new ReservedWords2();
        /// <summary>
        /// Designer helper functions, global objects and browser objects, using dotted names such
        /// as "ee.setRect" as single entries.
        /// </summary>
        public ReservedWords2 classWords = new ReservedWords2();
        /// <summary>
        /// Members offered after a dot (properties, methods, events and style fields), filled and
        /// sorted in the constructor.
        /// </summary>
        public ReservedWords2 propertyWords = new ReservedWords2();

        /// <summary>
        /// Declared with the full Windows Forms name; the unqualified Timer in the initializer
        /// resolves to the same type because no other timer namespace is imported. A Forms timer
        /// ticks on the UI thread, so its handler may touch controls directly.
        /// </summary>
        private System.Windows.Forms.Timer timer1 = new Timer();
        /// <summary>
        /// Starts at 7 by 15; any code that measures text in pixels reads it from here.
        /// </summary>
        public Point charSize = new Point(7, 15);
        /// <summary>
        /// Starts at 9. Nothing shown derives charSize from this value, so changing one here does
        /// not change the other.
        /// </summary>
        public int fontSize = 9;

        /// <summary>
        /// Undo history, created with a capacity argument of 200.
        /// </summary>
        public JalvaLia.BraverixStack<HistoryItem> history = new JalvaLia.BraverixStack<HistoryItem>(200, true);
        /// <summary>
        /// Redo history, created with the same capacity argument as the undo history.
        /// </summary>
        public JalvaLia.BraverixStack<HistoryItem> historyForward = new JalvaLia.BraverixStack<HistoryItem>(200, true);
        /// <summary>
        /// Starts at the top-left of the text.
        /// </summary>
        public Point scrollPos = new Point(0, 0);
        /// <summary>
        /// Starts false. It is a separate field from the selection anchor and flag below and from
        /// RichText's own selectionStart and selectionEnd.
        /// </summary>
        public bool selectionMode = false;

        /// <summary>
        /// Stays null until it is assigned outside the constructor, which creates neither scroll
        /// bar, so scroll code must check it before using it. scrollBarSize holds the width meant
        /// for it.
        /// </summary>
        public System.Windows.Forms.VScrollBar scrollBarV = null;
        /// <summary>
        /// Null at construction, like the vertical bar, and it needs the same null check before
        /// use.
        /// </summary>
        public System.Windows.Forms.HScrollBar scrollBarH = null;

        /// <summary>
        /// Cursor and selection anchor start at the origin with selection off, so no range is
        /// selected until the selection flag is set.
        /// </summary>
        private Point fCursorPos = new Point(0, 0);
        /// <summary>
        /// The editor's own selection anchor. RichText keeps separate selectionStart and
        /// selectionEnd points, and nothing in the constructor copies one set into the other.
        /// </summary>
        private Point fSelectionStart = new Point(0, 0);
        /// <summary>
        /// A stored flag that nothing shown sets. It is not RichText.selectionEnabled, which is
        /// computed from RichText's two points and is true when they coincide.
        /// </summary>
        private bool fSelectionEnabled = false;

        /// <summary>
        /// The completion list and its help box stay null until they are assigned; code must check
        /// for null before using them.
        /// </summary>
        private System.Windows.Forms.ListBox ciList = null;
        private System.Windows.Forms.TextBox ciNote = null;
        /// <summary>
        /// Starts false. The constructor neither reads it nor sets it.
        /// </summary>
        private bool ciIsDot = false;

        /// <summary>
        /// Empty rather than null, so string operations on it need no null check before a
        /// replacement text is chosen.
        /// </summary>
        public string replaceString = "";


        /// <summary>
        /// Starts at the origin.
        /// </summary>
        public Point firstSearchPos = new Point(0, 0);
        /// <summary>
        /// Created by its initializer, so unlike the controls below it is never null when the
        /// constructor runs.
        /// </summary>
        public FindConfig findConfig = new FindConfig();



        /// <summary>
        /// Null until assigned, because this constructor creates no controls.
        /// </summary>
        private System.Windows.Forms.PictureBox fpictureBox = null;
        /// <summary>
        /// Also null at construction, and it must be assigned before anything uses it.
        /// </summary>
        private System.Windows.Forms.TextBox textbox = null;

        /// <summary>
        /// Each of these timestamps starts at construction time, so the first interval measured
        /// from them counts from when the editor was created.
        /// </summary>
        DateTime lastShiftPressTime = DateTime.Now;

        /// <summary>
        /// These timestamps come from DateTime.Now, which is local time, so an interval measured
        /// from them can jump if the system clock changes.
        /// </summary>
        DateTime lastControlPressTime = DateTime.Now;

        /// <summary>
        /// Subtracting one of these timestamps from DateTime.Now gives a TimeSpan. For example, a
        /// value set 600 ms earlier gives a TotalMilliseconds of about 600.
        /// </summary>
        DateTime tickCursor = DateTime.Now;
        /// <summary>
        /// Kept apart from the cursor timestamp, so each one can be reset without moving the other.
        /// </summary>
        DateTime tickAnalyze = DateTime.Now;

        /// <summary>
        /// Both scroll-animation pixel points start at the origin, matching scrollPos, so there is
        /// no offset before any scrolling.
        /// </summary>
        Point scrollAniStartPx = new Point(0, 0);
        Point scrollAniCurrentPx = new Point(0, 0);
        /// <summary>
        /// A Point built with no arguments is (0, 0). Unlike richAniPosLast, it does not start
        /// off-screen.
        /// </summary>
        Point richAniPosCurrent = new Point();
        /// <summary>
        /// Starts at -100,-100, which no non-negative position equals, so the first comparison
        /// against a real position always finds a change.
        /// </summary>
        Point richAniPosLast = new Point(-100, -100);
        /// <summary>
        /// Starts at 1.
        /// </summary>
        double scrollAniZ = 1;
        /// <summary>
        /// A clock for the scroll animation that starts at construction time, like the other
        /// timestamps.
        /// </summary>
        DateTime scrollAniTime = DateTime.Now;
        /// <summary>
        /// Starts true, so the initial state is on.
        /// </summary>
        bool cursorOn = true;
        /// <summary>
        /// A 1 by 1 bitmap stands in until a real cache is drawn; the Bitmap constructor rejects a
        /// width or height of zero.
        /// </summary>
        Bitmap bmpCache = new Bitmap(1, 1);
        /// <summary>
        /// Starts off-screen for the same reason as the last animation position: the first real
        /// cursor position always differs from it.
        /// </summary>
        Point cursorLastPx = new Point(-100, -100);
        /// <summary>
        /// Starts equal to scrollPos at (0, 0), so comparing the two finds no change until
        /// scrollPos moves.
        /// </summary>
        Point lastScrollPos = new Point(0, 0);
        /// <summary>
        /// A separate timestamp from scrollAniTime; both start at construction time.
        /// </summary>
        DateTime scrollAniLastTime = DateTime.Now;
        /// <summary>
        /// The speed starts at zero while no animation is running.
        /// </summary>
        double scrollAniSpeed = 0;
        /// <summary>
        /// Also starts at zero, and as a double it can hold a fractional pixel distance.
        /// </summary>
        double scrollAniLastRemainDy = 0;
        /// <summary>
        /// False at start, so no scroll animation is playing when the editor is created.
        /// </summary>
        bool scrollAniPlaying = false;

        /// <summary>
        /// Field initializers such as this one run before the constructor body, so every list and
        /// object here exists when the constructor starts filling the word lists.
        /// </summary>
        public RichText richText = new RichText();
        /// <summary>
        /// Starts false, and the constructor never reads it.
        /// </summary>
        public bool setTextNoRefresh = false;
        /// <summary>
        /// Empty, not null, at construction.
        /// </summary>
        public string textInit = "";

        /// <summary>
        /// Null until assigned; the constructor gives it no value.
        /// </summary>
        private Control fparent = null;
        /// <summary>
        /// Width in pixels given to each scroll bar.
        /// </summary>
        public int scrollBarSize = 15;

        /// <summary>
        /// 初始化函数
        /// </summary>
        public JsEditor2()
        {
            // Each addClass call passes, in order: the completion name, the template inserted
            // after it, the help text, and a fourth string that is empty almost everywhere. In the
            // templates, \n and \t are newline and tab, and \b is the C# backspace character
            // (U+0008) written straight into the template. Example: choosing "break" inserts ";"
            // followed by a newline.
            reservedWords.addClass("break", ";\n", "break 语句用于跳出循环。", "");
            // An empty template means choosing delete inserts only the word itself, with no
            // trailing semicolon or newline as break gets above.
            reservedWords.addClass("delete", "", "删除对象属性及变量", "");
            // The template holds the text that follows the keyword. Here a parameter list, a body
            // with one tab-indented comment line, a \b and a closing brace are added after
            // "function".
            reservedWords.addClass("function", "(参数) {\n\t//函数代码\n\b}\n", "定义一个函数", "");
            // Also an empty template, so nothing after return is supplied and the user types the
            // value and the semicolon.
            reservedWords.addClass("return", "", "终止函数的继续运行并返回一个值", "");
            // Help text may span several lines. The pieces are joined with +, and the \n inside
            // them becomes a line break in the help box.
            reservedWords.addClass("typeof", "", "typeof 可以用来检测给定变量的数据类型，可能的返回值：\n"+
"1. 'undefined' --- 这个值未定义；\n" +
"2. 'boolean'    --- 这个值是布尔值；\n" +
"3. 'string'        --- 这个值是字符串；\n" +
"4. 'number'     --- 这个值是数值；\n" +
"5. 'object'       --- 这个值是对象或null；\n" +
"6. 'function'    --- 这个值是函数。","");
            // Its template is empty, even though the switch template below writes its own case
            // lines.
            reservedWords.addClass("case", "", "配合switch语句使用", "");
            // An empty third argument leaves the entry with no help text; the keyword still
            // appears in completion.
            reservedWords.addClass("do", " {\n\t//需要循环的代码\n\b} while (循环条件);\n", "" ,"");
            // This template holds two \b characters, one before each closing brace, and it also
            // inserts an else branch, so choosing if gives both branches at once.
            reservedWords.addClass("if", " (条件) {\n\t//条件成立代码\n\b} else {\n\t//条件不成立代码\n\b}\n", "条件判断语句" ,"");
            // Several \b characters can appear in a row, as before the closing brace here.
            reservedWords.addClass("switch", " (n) {\n\tcase 1:\n\t//执行代码块1;\nbreak;\n\bcase 2:\n\t//执行代码块2\nbreak;\n\bdefault:\n\t//n 与 case 1 和 case 2 不同时执行的代码\n\b\b}\n", "switch 语句用于基于不同的条件来执行不同的动作。" ,"");
            // The template is a single space, so choosing "var" leaves the cursor after a space,
            // ready for a name.
            reservedWords.addClass("var", " ", "申请一个变量" ,"");
            // Empty template and empty help, so catch is listed for completion only.
            reservedWords.addClass("catch", "", "" ,"");
            // Has help but no template, so no braces follow the word.
            reservedWords.addClass("else", "", "配合if语句使用" ,"");
            // Like catch, in carries neither a template nor help.
            reservedWords.addClass("in", "", "" ,"");
            // The help text has a space just before its \n, and that space is kept as written.
            reservedWords.addClass("this", "", "this是Javascript语言的一个关键字。 \n它代表函数运行时，自动生成的一个内部对象，只能在函数内部使用。" ,"");
            reservedWords.addClass("void", "", "" ,"");
            // Uses the same semicolon-and-newline template as break, so both end the statement and
            // begin a new line.
            reservedWords.addClass("continue", ";\n", "continue 用于跳过循环中的一个迭代。" ,"");
            // false, and true further down, both carry an empty template and empty help.
            reservedWords.addClass("false", "", "" ,"");
            // instanceof, throw and void carry neither a template nor help.
            reservedWords.addClass("instanceof", "", "" ,"");
            reservedWords.addClass("throw", "", "" ,"");
            // The while template puts the condition first and the body after it, the reverse of
            // the do template, which ends with the condition.
            reservedWords.addClass("while", " (条件) {\n\t//需要执行的代码\n\b}\n", "While 循环会在指定条件为真时循环执行代码块。" ,"");
            // Help only; the template is empty.
            reservedWords.addClass("debugger", "", "debugger是调试js的, 就像调试C#代码一样,仅限ie浏览器" ,"");
            // finally has help text, but try below has none, and neither gets a brace template.
            reservedWords.addClass("finally", "", "配合try使用" ,"");
            // new takes no template. A constructor name is chosen as its own entry, and Array
            // below carries its own template of parentheses, a semicolon and a newline.
            reservedWords.addClass("new", "", "new 运算符创建一个用户定义的对象类型的实例或具有构造函数的内置对象类型之一。", "");
            reservedWords.addClass("true", "", "" ,"");
            // Follows the same pattern as while: a parenthesised placeholder, a brace body with
            // one tab-indented comment line, then \b and the closing brace.
            reservedWords.addClass("with", " (object) {\n\t//代码块\n\b}\n", "with 语句可以方便地用来引用某个特定对象中已有的属性，但是不能用来给对象添加属性。要给对象创建新的属性，必须明确地引用该对象。" ,"");
            reservedWords.addClass("default", "", "配合switch语句使用" ,"");
            // The for template holds a full loop header that uses i and count as placeholder
            // names, with its two semicolons inside the parentheses.
            reservedWords.addClass("for", " (i = 0; i < count; i++) {\n\t//需要循环的代码\n\b}\n", "如果您希望一遍又一遍地运行相同的代码，并且每次的值都不同，那么使用循环是很方便的。" ,"");
            // Help only, with an empty template.
            reservedWords.addClass("null", "", "null用来表示尚未存在的对象，常用来表示函数企图返回一个不存在的对象。", "");
            // try gets neither a template nor help, so no braces are inserted after it, unlike
            // while and if.
            reservedWords.addClass("try", "", "" ,"");
            // The help has one \n, which splits the description from the tip line that follows it.
            reservedWords.addClass("NaN", "", "NaN 属性是代表非数字值的特殊值。该属性用于指示某个值不是数字。可以把 Number 对象设置为该值，来指示其不是数字值。\n提示：请使用 isNaN() 全局函数来判断一个值是否是 NaN 值。" ,"");
            // Entries in the keyword list need not be keywords; constructor names such as Array
            // and values such as NaN and undefined are listed here as well.
            reservedWords.addClass("Array", "();\n", "数组对象的作用是：使用单独的变量名来存储一系列的值。典型的语句：var myArray=new Array()", "");
            // Built from four literals joined with +. The first three end in \n, so the help shows
            // four lines and the last one has no trailing break.
            reservedWords.addClass("undefined", "", "undefined 属性用于存放 JavaScript 的 undefined 值。\n" +
            "无法使用 for/in 循环来枚举 undefined 属性，也不能用 delete 运算符来删除它。\n" +
            "undefined 不是常量，可以把它设置为其他值。\n" +
            "当尝试读取不存在的对象属性时也会返回 undefined。) ;","");

            // The helper list starts with plain designer functions. Their templates are the
            // parameter lists, so choosing one inserts its argument names as placeholders.
            classWords.addClass("createPanel", "(parent, name, bgColor, left, top, width, height)", "创建panel", "");
            // Eight parameters in the template, inserted in this order as placeholders after the
            // function name.
            classWords.addClass("addText", "(div, text, hAlign, vAlign, font, size, color, weight)", "给一个div增加内部文本", "");
            // The shortest helper template here, with two parameters.
            classWords.addClass("addLink", "(div, url)", "给div增加一个点击跳转链接，并把div的光标改为手形", "");
            // Thirteen parameters. ee.setSkin further down has the same list, with panel in place
            // of div and no spaces after the commas.
            classWords.addClass("addSkin", "(div, skin, clipMode, imgW, imgH, rx, ry, rw, rh, cx, cy, cw, ch)", "给div设置一个皮肤", "");
            // An entry with an empty template, such as a global object name, inserts nothing
            // beyond the name itself.
            classWords.addClass("g5", "", "ePage提供的全局变量。通过给g5下属的属性赋值达到各个函数之间进行全局变量申请和使用的目的。\n如：g5.var1=100;", "");
            // g6 and g7 repeat g5's help with only the name changed, and each is its own entry.
            classWords.addClass("g6", "", "ePage提供的全局变量。通过给g6下属的属性赋值达到各个函数之间进行全局变量申请和使用的目的。\n如：g6.var1=100;", "");
            classWords.addClass("g7", "", "ePage提供的全局变量。通过给g7下属的属性赋值达到各个函数之间进行全局变量申请和使用的目的。\n如：g7.var1=100;", "");

            // ee and eb have empty templates, so choosing either inserts only the name. Their
            // members are the separate dotted entries that follow.
            classWords.addClass("ee", "", "ee在eengine.js中定义，打包了ePage前端的绝大部分功能。", "");
            classWords.addClass("eb", "", "eb在eengine.js中定义，打包了ePage前端的绝大部分功能，与ee不同的是eb更偏向于底层。", "");
            // Dotted names are stored as whole strings. "ee.pageUrl" is a separate entry from
            // "ee", and nothing here links the two.
            classWords.addClass("ee.pageUrl", "", "返回包含项目名的ePage页面地址。如：/projectName/pageName", "");
            // Like other property-like entries, ee.pageRoot has an empty template, so no
            // parentheses are inserted.
            classWords.addClass("ee.pageRoot", "", "返回当前页面项目根目录的相对url地址。如：ee.aspx?_L_=/projectName", "");
            classWords.addClass("ee.pageRootHtm", "", "返回当前页面的脱机地址选项，如果本页面是index.htm形式的，则本值为index.htm，否则为空", "");
            // Its help points to ee.showAni, but the entry stays in the list and is still offered.
            classWords.addClass("ee.showPanel", "(c, style)", "此函数已经被showAni取代。动画形式显示一个panel, style值参考eeShowStyle类", "");
            // The help says the second argument may be left out, yet the template still inserts
            // both parameter names.
            classWords.addClass("ee.showAni", "(panel, aniIndex)", "按照aniIndex指示的动画方案播放动画，一般取0,1，aniIndex默认为0，可以不填", "");
            classWords.addClass("ee.hideAllLayer", "(panel)", "隐藏panel下所有具有layer属性的控件", "");
            // A single placeholder parameter, the control name.
            classWords.addClass("ee.getControl", "(controlName)", "根据控件名称，获取控件本身", "");
            // Help strings mix \r\n and \n as line breaks. Any code that splits or shows help text
            // must accept both.
            classWords.addClass("ee.getUrl", "(pagePath)", "根据pagePath(如/projectName/pageName的形式),获取页面完整的url，如：ee.aspx?_L_=/projectName/pageName\r\n该地址可以直接使用进行页面跳转", "");
            classWords.addClass("ee.getQueryString", "(paramName)", "获取本页的URL参数，paramName为参数名。如：本页的url为http://www.xxxxx.com/abc.htm?p1=abc&p2=cde，如果获取p2则返回cde", "");
            classWords.addClass("ee.getEditText", "(editControl)", "获取editControl的用户输入值", "");
            // Pairs with ee.getEditText above. The setter's template adds a text parameter after
            // the control.
            classWords.addClass("ee.setEditText", "(editControl, text)", "给editControl设置一个用户输入值", "");
            classWords.addClass("ee.getText", "(panel)", "获取panel控件的text值", "");
            // No space after the comma in this template, and it is inserted exactly as written.
            classWords.addClass("ee.setText", "(panel,text)", "设置一个panel的text值", "");
            classWords.addClass("ee.setTextColor", "(panel, color)", "设置一个panel的文本颜色", "");
            classWords.addClass("ee.setVisible", "(panel, visible)", "设置一个panel是否可见", "");
            // Five placeholders: the panel, then x, y, width and height.
            classWords.addClass("ee.setRect", "(panel, x, y, width, height)", "设置一个panel的位置和大小", "");
            // Four parameters, with the column index before the row index. getTableCellText below
            // takes the first three of them.
            classWords.addClass("ee.setTableCellText", "(tableBody, colIndex, rowIndex, text)", "设置表格内容控件的某个单元格的text值，本函数会触发表格单元的onUpdate事件", "");
            classWords.addClass("ee.getTableCell", "(tableBody, colIndex, rowIndex)", "获取表格控件的某个单元格（一般是Panel类型的控件）", "");
            classWords.addClass("ee.getTableCellText", "(tableBody, colIndex, rowIndex)", "获取表格控件的某个单元格的内容（text属性）", "");
            // Three parameters. The help describes filling the table from startIndex in the
            // dataset.
            classWords.addClass("ee.setTableData", "(tableBody, dataset, startIndex)", "从dataset结果集的startIndex位置开始，将数据写入tableBody表格，表格填不满部分将自动填空，表格溢出部分将自动截断", "");
            classWords.addClass("ee.setSkin", "(panel,skin,clipMode,imgW,imgH,rx,ry,rw,rh,cx,cy,cw,ch)", "设置控件的皮肤", "");
            classWords.addClass("ee.setImage", "(panel, imgUrl, imgMode, alt, title)", "给一个控件设置背景图片", "");
            classWords.addClass("ee.clearTableData", "(tableBody)", "删除tableBody中的所有数据", "");
            // ee.post is a different entry from es.post below, because the whole dotted string is
            // the key.
            classWords.addClass("ee.post", "(taskSetName, param)", "开始执行一个事务集", "");
            classWords.addClass("ee.postUrl", "(taskSetName,url)", "重定向一个事务集到用户自定义的位置。当用户需要用其他语言和平台写代码的时候，可以用此功能", "");
            // The help gives 0 and 1 as the usual values for the second parameter.
            classWords.addClass("ee.setCheckBoxValue", "(checkBox, value)", "设置一个checkBox控件的状态，一般为0,1", "");

            // The first eb member. It takes one parameter, written as object.
            classWords.addClass("eb.isEmpty", "(object)", "判断object是否为空，包括undefined和null", "");
            classWords.addClass("eb.createDiv", "(parent)", "在父div下创建一个悬浮div", "");
            // The help contrasts this entry with ee.setRect: this one sets only the div itself.
            classWords.addClass("eb.setDivRect", "(div,x,y,width,height)", "设置一个div的位置和大小，注意：与ee.setRect不同的是，本函数仅仅设置div本身，并不包含div内部子元件的位置调整，如皮肤等等", "");
            classWords.addClass("eb.getDivRect", "(div)", "获取一个div的位置和大小", "");
            classWords.addClass("eb.createImg", "(parent,imgUrl)", "在parent下创建一个悬浮img控件", "");
            classWords.addClass("eb.setImgRect", "(img,x,y,width,height)", "设置一个img控件的位置和大小", "");
            // The help gives value a range of 0 to 1, where 0 is opaque and 1 is fully
            // transparent.
            classWords.addClass("eb.setAlpha", "(div,value)", "设置一个div的半透明指数：0不透明，1全透明", "");
            // Seven parameters in the template.
            classWords.addClass("eb.setAni", "(panel,alpha,pos,size,delay,autoShow,sutoHide)", "为一个panel设置动画方案", "");
            classWords.addClass("eb.initTableBody", "(tableBody)", "初始化tableBody", "");
            // Eleven parameters: the div, the image width and height, four s-prefixed values and
            // four d-prefixed values.
            classWords.addClass("eb.restretchImg", "(div, imgW, imgH, sx, sy, sw, sh, dx, dy, dw, dh)", "图片拉伸算法", "");
            // A long help text is built from concatenated literals. The whole expression is a
            // single argument, evaluated once in this constructor.
            classWords.addClass("eb.getInterpolation", "(name, pos)", "动画常用的插值算法，pos为0-1区间的位置值，返回0-1区间的插值，name取值：\r\n" +
                                "linear: 线性即原值返回;\r\n" +
                                "slowDown: 减速停下来;\r\n" +
                                "accUp: 由静止加速;\r\n" +
                                "accSlow: 静止加速然后再减速停下来;\r\n" +
                                "bonus: 模拟弹球掉落;", "");
            // Three parameters: the panel and two dock values.
            classWords.addClass("eb.setDock", "(panel,dockX,dockY)", "为一个panel设置dock方案", "");
            // Help built from four literals, of which the first three end with \r\n.
            classWords.addClass("eb.setCookie", "(key, value, expHours)", "写入浏览器cookie。\r\n" +
            "key：键值名字；\r\n" +
            "value：需要写入的值；\r\n" +
            "expHours：键值失效时间", "");
            // getCookie and delCookie take only the key, while setCookie above also takes a value
            // and an hour count.
            classWords.addClass("eb.getCookie", "(key)", "获取浏览器cookie。key：键值名字", "");
            classWords.addClass("eb.delCookie", "(key)", "删除浏览器cookie。key：键值名字", "");
            // The template is an empty parameter list, so choosing it inserts the parentheses with
            // nothing between them.
            classWords.addClass("eb.processDock", "()", "对页面进行重新布局计算。本函数由系统检测到浏览器窗口发生大小变化时自动调用，如果在运行过程中对某个控件的大小进行了程序调整，而这个控件的大小会影响到其他控件的位置，那么必须立即调用本函数进行界面重新布局。", "");
            classWords.addClass("eb.setTouchEnabled", "(enabled)", "对触摸信号的响应处理开关", "");
            // Six parameters: the panel, the bound control's name, and four bind values.
            classWords.addClass("eb.setBind", "(panel, bindControlName, bindLeft, bindTop, bindRight, bindBottom)", "设置一个控件的bind状态，参考界面设计bind相关各项值", "");
            // The help contains escaped double quotes, so the example shows the event name inside
            // quotes.
            classWords.addClass("eb.addEvent", "(elm, evType, fn, useCapture)", "为某个组件增加一个事件。如：eb.addEvent(div, \"click\", functionA, false);", "");
            classWords.addClass("eb.removeEvent", "(elm, evType, fn, useCapture)", "删除某个组件的事件。如：eb.removeEvent(div, \"click\", functionA, false);", "");
            

            // eio has an empty template. The two buffer entries right after it are dotted names
            // with empty templates too.
            classWords.addClass("eio", "", "eio作为前台代码和后台代码之间的通信工具，在前台和后台都具有完全一样的封装，也就是说无论前台和后台代码都可以无缝调用eio功能", "");
            classWords.addClass("eio.buffi", "", "所有的read****操作都是从buffi中读取数据，buffi可以理解为输入缓冲区", "");
            classWords.addClass("eio.buffo", "", "所有的append****操作都是将数据写入buffo中，buffo可以理解为输出缓冲区", "");
            // eio.clear takes no arguments.
            classWords.addClass("eio.clear", "()", "初始化操作，包括：清空buffi和buffo，重置指针", "");
            // Each append entry takes one parameter named value, and its help states the range.
            classWords.addClass("eio.appendByte", "(value)", "发送一个1字节的整数,取值范围0x00-0xFF", "");
            classWords.addClass("eio.appendWord", "(value)", "发送一个2字节的整数，取值范围0x00-0xFFFF", "");
            classWords.addClass("eio.appendInt32", "(value)", "发送一个4字节的整数，取值范围0x00-0xFFFFFFFF", "");
            classWords.addClass("eio.appendString8", "(value)", "发送一个字符串，取值范围0x00-0xFF", "");
            classWords.addClass("eio.appendString16", "(value)", "发送一个字符串，取值范围0x00-0xFFFF", "");
            classWords.addClass("eio.appendString32", "(value)", "发送一个字符串，取值范围0x00-0xFFFFFFFF", "");
            // The read entries mirror the append entries, but with empty parameter lists.
            classWords.addClass("eio.readByte", "()", "读取一个整数,取值范围0x00-0xFF", "");
            classWords.addClass("eio.readWord", "()", "读取一个整数，取值范围0x00-0xFFFF", "");
            classWords.addClass("eio.readInt32", "()", "读取一个整数，取值范围0x00-0xFFFFFFFF", "");
            classWords.addClass("eio.readString8", "()", "读取一个字符串，取值范围0x00-0xFF", "");
            classWords.addClass("eio.readString16", "()", "读取一个字符串，取值范围0x00-0xFFFF", "");
            classWords.addClass("eio.readString32", "()", "读取一个字符串，取值范围0x00-0xFFFFFFFF", "");
            // The circled digits and the text are just content of the help string; they are not
            // parsed here.
            classWords.addClass("eio.readDataSet", "()", "读取从服务器传递过来的结果集，码流格式：\r\n①readInt16()：表格宽度\r\n②readInt16()：表格高度\r\n③readString16()*表格宽度*表格高度", "");
            // Four parameters. The help ties this entry to eio.readDataSet, which reads what it
            // packs.
            classWords.addClass("eio.appendDataSet", "(sqlResult,fields,rowStart,rowCount)", "把数据库结果集打包到eio中，客户端通过eio.readDataSet()即可读取", "");

            // db heads the database group with an empty template.
            classWords.addClass("db", "", "db控件提供了全套的数据库访问功能，只能在后台代码部分使用。", "");
            // Two parameters, a connection name and then the SQL string. executeNoneQuery below
            // takes the same pair.
            classWords.addClass("db.executeQuery", "(dbConnectionName,sqlString)", "在指定的数据库链接上执行一条sql语句，这条sql语句具有返回的结果集。返回的结果集实际上是一个字符串形式的token，如果为空，则表示此sql语句执行失败。如果非空，则将这个token保留下来以备后续的结果集访问之用", "");
            classWords.addClass("db.executeNoneQuery", "(dbConnectionName,sqlString)", "在指定的数据库链接上执行一条sql语句，这条sql语句没有返回的结果集", "");
            classWords.addClass("db.encode", "(text)", "将单引号变为双引号，为了防注入", "");
            // One parameter, the result token that the db.executeQuery help describes.
            classWords.addClass("db.read", "(sqlResult)", "移动结果集指针到下一条记录，结果集指针初始为-1,移动成功后指向第一条记录，结果返回false表示已经到结果集的末尾了", "");
            // The getter entries here share the shape (sqlResult,fieldName); only their help
            // differs, in the value type returned.
            classWords.addClass("db.getString", "(sqlResult,fieldName)", "读取当前记录的fieldName字段，以字符串的形式读出。如果读取失败，则返回长度为零的字符串", "");
            classWords.addClass("db.getInt32", "(sqlResult,fieldName)", "读取当前记录的fieldName字段，以整数的形式读出。如果读取失败，则返回0", "");
            classWords.addClass("db.getFloat", "(sqlResult,fieldName)", "读取当前记录的fieldName字段，以浮点数的形式读出。如果读取失败，则返回0", "");
            classWords.addClass("db.getMoney", "(sqlResult,fieldName)", "读取当前记录的fieldName字段，以金融数字的形式读出。如果读取失败，则返回0", "");
            // Literal backslashes in help text are written as \\, so a path shows with single
            // backslashes. The \b and \t inside help text are stored as they are, the same as in
            // templates.
            classWords.addClass("db.generateCSV", "(sqlResult, filePathName, title)", "db.generateCSV 产生一个csv文件（字段以逗号分隔，每行用回车换行分隔)\n" +
            "\b参数说明：\n\tsqlResult: 数据库查询的结果集变量\n" +
			"filePathName: 需要产生的csv文件名，该文件名必须是本地硬盘的绝对路径，如：d:\\folder1\\table1.csv\n" +
			"title: 是否需要产生字段名提头\n" +
            "\b说明：\n\tdb.generateCSV会产生一个新的CSV文件，如果文件已经存在，则在文件的末尾追加数据。如果失败则返回false，并在日志中写入错误原因。\n"
			, "");

            // Names that contain a dot are added even when their prefix has no entry of its own,
            // as with "session.get" here.
            classWords.addClass("session.get", "(key)", "获取session内名为key的值，如果key不存在则返回长度为0的字符串", "");
            // session.set takes a key and a value, while session.get just above takes only the
            // key.
            classWords.addClass("session.set", "(key,value)", "在session中替换或者新建key并且赋予其value", "");
            // es heads its group with an empty template.
            classWords.addClass("es", "", "es结构提供一些后台常用的功能，只能在后台代码中使用", "");
            classWords.addClass("es.setEncoding", "(encoding)", "设置编码或者解码的形式，一般配合es.getMd5,es.getBase64等函数使用", "");
            // getMd5, getBase64 and getSha1 each take one text parameter.
            classWords.addClass("es.getMd5", "(text)", "MD5加密算法，默认编码格式utf-8", "");
            classWords.addClass("es.getBase64", "(text)", "Base64加密算法，默认编码格式utf-8", "");
            // es.get takes a url, and es.post below adds a data parameter.
            classWords.addClass("es.get", "(url)", "发起一个get操作到指定的url", "");
            classWords.addClass("es.post", "(url,data)", "发起一个post操作到指定的url", "");
            // getAppSetting and setAppSetting pair up the same way session.get and session.set do.
            classWords.addClass("es.getAppSetting", "(key)", "从web.config文件的appSettion段中获取指定key的值", "");
            classWords.addClass("es.setAppSetting", "(key,value)", "把key和value写入web.config文件的appSettion段中", "");
            classWords.addClass("es.getSha1", "(text)", "Sha1加密算法", "");
            // Three parameters. The help shows a sample array written with escaped double quotes.
            classWords.addClass("es.wsExecuteQuery", "(url,functionName,param)", "执行一个带返回结果的webService，其中param是object[]形式的变量，例如：[\"abcde\",123,true]，表示这个函数拥有3个参数，第一个是字符串，第二个是整数，第三个是bool", "");
            // The wsGet entries take no arguments. Their help says they read the result of a
            // successful es.wsExecuteQuery.
            classWords.addClass("es.wsGetObject", "()", "es.wsExecuteQuery()成功后，通过本函数以object的形式抓取返回结果", "");
            classWords.addClass("es.wsGetString", "()", "es.wsExecuteQuery()成功后，通过本函数以字符串的形式抓取返回结果", "");
            classWords.addClass("es.wsGetInt", "()", "es.wsExecuteQuery()成功后，通过本函数以整数的形式抓取返回结果", "");
            classWords.addClass("es.wsGetBool", "()", "es.wsExecuteQuery()成功后，通过本函数以布尔值的形式抓取返回结果", "");
            classWords.addClass("es.wsGetObjectArray", "()", "es.wsExecuteQuery()成功后，通过本函数以object[]的形式抓取返回结果", "");
            // Help built from seven literals, each ending in \r\n except the last.
            classWords.addClass("es.wsGetDataSet", "()", "es.wsExecuteQuery()成功后，通过本函数以DataSet的形式抓取返回结果。DataSet是一个字符串缓冲区，格式如：\r\n" +
            "①readWord()：table数量\r\n" +
            "②readWord()：字段数量\r\n" +
					"③readWord()：记录数量\r\n" +
					"④readString16()*字段数量：每个字段的名字\r\n" +
					"⑤readString16()*字段数量*记录数量：表格数据\r\n" +
					"⑥下一张表", "");
            classWords.addClass("es.getLastError", "()", "webService执行出错后，可通过本函数获取错误的详细信息", "");
            // The three log entries each take one logText parameter.
            classWords.addClass("es.logCommon", "(logText)", "输出一条普通日志到到日志文件，如果使用TamLogFile.exe来查看则会显示为青色", "");
            classWords.addClass("es.logWarning", "(logText)", "输出一条警告日志到到日志文件，如果使用TamLogFile.exe来查看则会显示为黄色", "");
            classWords.addClass("es.logError", "(logText)", "输出一条错误日志到到日志文件，如果使用TamLogFile.exe来查看则会显示为红色", "");
            // urlEncode, urlEncodeHz and urlDecode each take one url parameter.
            classWords.addClass("es.urlEncode", "(url)", "返回百分号形式的url字串编码", "");
            classWords.addClass("es.urlEncodeHz", "(url)", "返回百分号形式的url字串编码，但仅仅编码汉字", "");
            classWords.addClass("es.urlDecode", "(url)", "百分号形式的url字串解码", "");

            // Two literals joined with +; the first one ends with \n.
            classWords.addClass("es.fileExists", "(filePathName)", "es.fileExists判断服务器的某个本地文件是否存在，存在则返回true\n"+
            "filePathName必须是附带路径的完整文件名，如：d:\\folder1\\file1.doc", "");
            // Same two-part shape as es.fileExists, and its second line is the same path line.
            classWords.addClass("es.fileDelete", "(filePathName)", "es.fileDelete删除服务器的某个本地文件，如果文件不存在或者正常删除都会返回true, 如果异常则返回false，同时将错误原因写入日志文件\n"+
			"filePathName必须是附带路径的完整文件名，如：d:\\folder1\\file1.doc", "");
            // One parameter. tableRemoveRow and tableSetRowCount below each add a second one.
            classWords.addClass("ee.tableAppendRow", "(tableBody)", "动态的为tableBody增加一行", "");
            classWords.addClass("ee.tableRemoveRow", "(tableBody, rowIndex)", "移除tableBody指定的一行, rowIndex为以0开始的行号", "");
            classWords.addClass("ee.tableSetRowCount", "(tableBody, rowCount)", "设置tableBody的行数，rowCount为行数", "");
            // One parameter. No bare response entry is added, only this dotted name.
            classWords.addClass("response.redirect", "(url)", "将本页面重定向到目标url", "");
            // request has an empty template, and its members are the dotted entries below.
            classWords.addClass("request", "", "request结构只能在后台代码中使用，用于操作调用者发向本页面的请求数据", "");
            // request.get takes one key, like session.get.
            classWords.addClass("request.get", "(key)", "获取用户请求中的key的值", "");
            // From here the request entries use an empty parameter list, except getFormKey and
            // getQueryStringKey, which take index.
            classWords.addClass("request.getUrl", "()", "获取本页面完整的url", "");
            classWords.addClass("request.getFormData", "()", "获取请求form的原始字串", "");
            classWords.addClass("request.getPostData", "()", "获取post stream中的原始数据", "");
            classWords.addClass("request.getFormCount", "()", "获取form内的参数数量", "");
            classWords.addClass("request.getFormKey", "(index)", "获取form内的参数名，index为以0开始的参数的序号", "");
            classWords.addClass("request.getQueryStringCount", "()", "获取url的参数数量", "");
            classWords.addClass("request.getQueryStringKey", "(index)", "获取url的参数名，index为以0开始的参数的序号", "");
            classWords.addClass("request.getRemoteAddr", "()", "获取客户端ip", "");
            classWords.addClass("request.getRemoteHost", "()", "获取客户端主机名", "");
            classWords.addClass("request.getRemoteBrowser", "()", "获取客户端浏览器在 User-Agent 请求标头中发送的浏览器字符串（如果有）。", "");
            classWords.addClass("request.getRemoteMajorVersion", "()", "获取客户端浏览器的主（整数）版本号。", "");
            classWords.addClass("request.getRemotePlatform", "()", "获取客户端使用的平台的名称（如果已知）。", "");
            classWords.addClass("request.getLocalAddr", "()", "获取本地服务器IP", "");
            classWords.addClass("request.getLocalHost", "()", "获取本地服务器主机名", "");
            // Browser object entries start here. They go into the same list as the designer
            // helpers, so completion does not separate the two groups.
            classWords.addClass("window", "", "Window 对象表示浏览器中打开的窗口。\r\n如果文档包含框架（frame 或 iframe 标签），浏览器会为 HTML 文档创建一个 window 对象，并为每个框架创建一个额外的 window 对象。\r\n注释：没有应用于 window 对象的公开标准，不过所有浏览器都支持该对象。", "");
            // window.navigator and window.screen have empty templates, like other property-like
            // entries.
            classWords.addClass("window.navigator", "", "代表正在使用的浏览器的对象", "");
            classWords.addClass("window.screen", "", "包含有关用户屏幕的信息", "");
            classWords.addClass("window.document", "", "window.document.事件，window.document.方法，window.document.属性，功能：window对象的子对象document是javascript的核心对象，在脚本中遇到BODY元素时创建一个实例", "");
            // Three placeholders, two of them written in Chinese, inserted as they stand.
            classWords.addClass("window.open", "(URL,窗口名称,窗口风格)", "打开一个新的窗口，并在窗口中装载指定URL地址的网页", "");
            classWords.addClass("window.close", "()", "close方法用于自动关闭浏览器窗口", "");
            classWords.addClass("window.status", "", "设置或给出浏览器窗口中状态栏的当前显示信息", "");
            classWords.addClass("window.defaultStatus", "", "defaultstatus属性值是浏览器窗中状态栏的默认显示信息", "");
            classWords.addClass("window.alert", "(提示字符串)", "弹出一个警告框，在警告框内显示提示字符串文本", "");
            classWords.addClass("window.confirm", "(提示字符串)", "显示一个确认框，在确认框内显示提示字符串，当用户单击“确定”按钮时该方法返回true，单击“取消”时返回false", "");
            // The template uses a full-width comma between its two placeholders and is inserted as
            // written.
            classWords.addClass("window.prompt", "(提示字符串，缺省文本)", "显示一个输入框，在输入框内显示提示字符串，在输入文本框显示缺省文本，并等待用户输入，当用户单击“确定”按钮时，返回用户输入的字符串，当单击“取消”按钮时，返回null值。", "");
            // window.location heads a three-part group. Entries such as window.location.href are
            // stored as whole strings.
            classWords.addClass("window.location", "", "关于页面地址方面的容器", "");
            classWords.addClass("window.location.href", "", "设置或返回完整的 URL，设置了此值后，页面将立即发生跳转", "");
            classWords.addClass("window.location.protocol", "", "设置或返回当前 URL 的协议", "");
            classWords.addClass("window.location.hostname", "", "设置或返回当前 URL 的主机名", "");
            classWords.addClass("window.location.port", "", "设置或返回当前 URL 的端口号", "");
            classWords.addClass("window.location.host", "", "设置或返回主机名和当前 URL 的端口号", "");
            classWords.addClass("window.location.pathname", "", "设置或获取对象指定的文件名或路径", "");
            // window.location.reload takes no arguments.
            classWords.addClass("window.location.reload", "()", "重新加载当前文档", "");
            classWords.addClass("window.focus", "()", "使窗口中得到焦点。当与blur方法合用时必须小心，因为可能导致焦点不断移进移出", "");
            classWords.addClass("window.blur", "()", "从窗口中移出焦点。当与focus方法合用时必须小心，因为可能导致焦点不断移进移出", "");
            classWords.addClass("window.showModaldialog", "()", "创建一个显示HTML内容的模态对话框", "");
            classWords.addClass("window.showModeless", "()", "创建一个显示HTML内容的非模态对话框", "");
            // Three parameters, matching the three values the help lists.
            classWords.addClass("window.onerror", "(sMessage,sUrl,sLine)", "onerror函数的三个参数用于确定错误确切的信息，代表的意思依次为：错误信息；发生错误的文件；发生错误的行号", "");
            classWords.addClass("window.navigate", "(Uri,\u2002Object)", "异步导航到位于源内容 统一资源标识符 (URI), ，并传递一个对象，其中包含用于在导航过程处理数据", "");
            classWords.addClass("window.print", "()", "模拟用户点击浏览器上的“打印”按钮，通知浏览器打开打印对话框打印当前页", "");
            classWords.addClass("window.scroll", "()", "当用户滚动窗口时,会发生 scroll 事件", "");
            // Also uses a full-width comma between its two placeholders.
            classWords.addClass("window.scrollby", "(水平位移量，垂直位移量)", "将窗口中的内容按给定的位移量滚动。参数为正数时，正向滚动，否则反向滚动", "");
            classWords.addClass("window.onload", "()", "在dom文档树加载完和所有文件加载完之后执行一个函数", "");
            classWords.addClass("window.onunload", "()", "onunload是在销毁页面对象后触发的", "");
            // Three-part dotted names, each with an empty parameter list.
            classWords.addClass("window.history.back", "()", "模拟用户点击浏览器上的“后退”按钮，将页面转到浏览器的上一页", "");
            classWords.addClass("window.history.forward", "()", "模拟用户点击浏览器上的“前进”按钮，将页面转到浏览器的下一页", "");
            classWords.addClass("window.history.go", "()", "可加载历史列表中的某个具体的页面", "");
            // The template is an empty parameter list even though the help speaks of an ID, so
            // only the parentheses are inserted.
            classWords.addClass("document.getElementById", "()", "返回对拥有指定 ID 的第一个对象的引用", "");
            classWords.addClass("document.forms", "", "对应页面上的form标签", "");
            classWords.addClass("document.close", "()", "close方法用于自动关闭浏览器窗口", "");
            classWords.addClass("document.createElement", "()", "创建元素节点", "");
            classWords.addClass("document.createTextNode", "()", "创建文本节点", "");
            // A three-part name, stored whole.
            classWords.addClass("document.all.tags", "()", "多个元素拥有指定的标签名，将得到共享同一名称的元素的一个数组", "");
            classWords.addClass("document.write", "()", "用来网页向文档中输出内容", "");
            classWords.addClass("document.writeln", "()", "用来网页向文档中输出内容，并换行", "");
            classWords.addClass("document.body.noWrap", "()", "设置或获取浏览器是否自动执行换行", "");
            classWords.addClass("document", "", "每个载入浏览器的 HTML 文档都会成为 Document 对象。Document 对象使我们可以从脚本中对 HTML 页面中的所有元素进行访问。", "");
            // Two placeholder parameters: the code expression and a millisecond count.
            classWords.addClass("document.setTimeout", "(代码字符表达式,毫秒数)", "定时设置，当到了指定的毫秒数后，自动执行代码字符表达式", "");
            classWords.addClass("document.clearTimeout", "(定时器)", "取消以前的定时设置，其中的参数是用setTimeout设置时的返回值", "");
            classWords.addClass("document.setInterval", "(代码字符表达式,毫秒数)", "设定一个时间间隔后(第二个参数)，反复执行“代码字符表达式”的内容", "");
            classWords.addClass("document.clearInterval", "(时间间隔器)", "取消setInterval设置的定时。其中的参数是setInterval方法的返回值", "");
            // Math heads a group in which the constants have empty templates and the functions
            // carry parameter lists.
            classWords.addClass("Math", "", "js内部提供的数学运算控件", "");
            // Every constant from Math.E to Math.SQRT2 has an empty template.
            classWords.addClass("Math.E", "", "返回算术常量 e，即自然对数的底数（约等于2.718）。", "");
            classWords.addClass("Math.LN2", "", "返回 2 的自然对数（约等于0.693）。", "");
            classWords.addClass("Math.LN10", "", "返回 10 的自然对数（约等于2.302）。", "");
            classWords.addClass("Math.LOG2E", "", "返回以 2 为底的 e 的对数（约等于 1.443）。", "");
            classWords.addClass("Math.LOG10E", "", "返回以 10 为底的 e 的对数（约等于0.434）。", "");
            classWords.addClass("Math.PI", "", "返回圆周率（约等于3.14159）。", "");
            classWords.addClass("Math.SQRT1_2", "", "返回返回 2 的平方根的倒数（约等于 0.707）。", "");
            classWords.addClass("Math.SQRT2", "", "返回 2 的平方根（约等于 1.414）。", "");
            // Single-argument functions here use (x) as their template.
            classWords.addClass("Math.abs", "(x)", "返回数的绝对值。", "");
            classWords.addClass("Math.acos", "(x)", "返回数的反余弦值。", "");
            classWords.addClass("Math.asin", "(x)", "返回数的反正弦值。", "");
            classWords.addClass("Math.atan", "(x)", "以介于 -PI/2 与 PI/2 弧度之间的数值来返回 x 的反正切值。", "");
            // The atan2 template puts y before x.
            classWords.addClass("Math.atan2", "(y,x)", "返回从 x 轴到点 (x,y) 的角度（介于 -PI 与 PI 弧度之间）。", "");
            classWords.addClass("Math.ceil", "(x)", "对数进行上舍入。", "");
            classWords.addClass("Math.cos", "(x)", "返回数的余弦。", "");
            classWords.addClass("Math.exp", "(x)", "返回 e 的指数。", "");
            classWords.addClass("Math.floor", "(x)", "对数进行下舍入。", "");
            classWords.addClass("Math.log", "(x)", "返回数的自然对数（底为e）。", "");
            // max and min take two parameters, (x,y).
            classWords.addClass("Math.max", "(x,y)", "返回 x 和 y 中的最高值。", "");
            classWords.addClass("Math.min", "(x,y)", "返回 x 和 y 中的最低值。", "");
            classWords.addClass("Math.pow", "(x,y)", "返回 x 的 y 次幂。", "");
            // random takes no arguments.
            classWords.addClass("Math.random", "()", "返回 0 ~ 1 之间的随机数。", "");
            classWords.addClass("Math.round", "(x)", "把数四舍五入为最接近的整数。", "");
            classWords.addClass("Math.sin", "(x)", "返回数的正弦。", "");
            classWords.addClass("Math.sqrt", "(x)", "返回数的平方根。", "");
            classWords.addClass("Math.tan", "(x)", "返回角的正切。", "");
            // toSource and valueOf close the Math group with empty parameter lists.
            classWords.addClass("Math.toSource", "()", "返回该对象的源代码。", "");
            classWords.addClass("Math.valueOf", "()", "返回 Math 对象的原始值。", "");
            // Templates may contain escaped double quotes. Here choosing "alert" inserts ("提示消息")
            // with the quotes included.
            classWords.addClass("alert", "(\"提示消息\")", "alert() 方法用于显示带有一条指定消息和一个 OK 按钮的警告框。", "");
            // One \n splits the help into a description and a note on which characters are left
            // unencoded.
            classWords.addClass("escape", "(string)", "escape() 函数可对字符串进行编码，这样就可以在所有的计算机上读取该字符串。\n该方法不会对 ASCII 字母和数字进行编码，也不会对下面这些 ASCII 标点符号进行编码： * @ - _ + . / 。其他所有的字符都会被转义序列替换。", "");
            classWords.addClass("unescape", "(string)", "unescape() 函数可对通过 escape() 编码的字符串进行解码。\n该函数的工作原理是这样的：通过找到形式为 %xx 和 %uxxxx 的字符序列（x 表示十六进制的数字），用 Unicode 字符 \\u00xx 和 \\uxxxx 替换这样的字符序列进行解码。", "");
            // radix is the second placeholder, and the help explains what happens when it is left
            // out.
            classWords.addClass("parseInt", "(string, radix)", "parseInt() 函数可解析一个字符串，并返回一个整数。\nstring:必需。要被解析的字符串。\nradix:可选。表示要解析的数字的基数。该值介于 2 ~36 之间。如果省略该参数或其值为 0，则数字将以 10 为基础来解析。如果它以 “0x” 或 “0X” 开头，将以 16 为基数。如果该参数小于 2 或者大于 36，则 parseInt() 将返回 NaN。", "");
            classWords.addClass("parseFloat", "(string)", "parseFloat 是全局函数，不属于任何对象。\nparseFloat 将它的字符串参数解析成为浮点数并返回。如果在解析过程中遇到了正负号（+或 -）、数字(0 - 9)、小数点，或者科学记数法中的指数（e 或 E）以外的字符，则它会忽略该字符以及之后的所有字符，返回当前已经解析到的浮点数。同时参数字符串首位的空白符会被忽略。\n如果参数字符串的第一个字符不能被解析成为数字，则 parseFloat 返回 NaN。\n提示：您可以通过调用 isNaN 函数来判断 parseFloat 的返回结果是否是 NaN。如果让 NaN 作为了任意数学运算的操作数，则运算结果必定也是 NaN。", "");
            classWords.addClass("isNaN", "(x)", "isNaN() 函数可用于判断其参数是否是 NaN，该值表示一个非法的数字（比如被 0 除后得到的结果）。\n如果把 NaN 与任何值（包括其自身）相比得到的结果均是 false，所以要判断某个值是否是 NaN，不能使用 == 或 === 运算符。正因为如此，isNaN() 函数是必需的。\n", "");
            // FormData and Date carry a bare () template.
            classWords.addClass("FormData", "()", "通过new返回一个FormData类型变量", "");
            classWords.addClass("Date", "()", "Date 对象用于处理日期和时间。", "");
            // Entries with empty template and empty help still take part in completion and
            // sorting.
            classWords.addClass("frames", "", "", "");
            // Empty template and empty help.
            classWords.addClass("javascript", "", "", "");
            // The help contains escaped double quotes around true and false.
            classWords.addClass("Boolean", "()", "Boolean 对象表示两个值：\"true\" 或 \"false\"。", "");
            // The template itself contains a quoted string of script code, so choosing Function
            // inserts parentheses around that string.
            classWords.addClass("Function", "(\"var a=1;\")", "Function对象，注意F大写，不同于普通的function", "");
            // String, Object and Number are listed with nothing but their names.
            classWords.addClass("String", "", "", "");
            classWords.addClass("Object", "", "", "");
            classWords.addClass("Number", "", "", "");
            // A dotted name with no template and no help.
            classWords.addClass("external.AddFavorite", "", "", "");
            classWords.addClass("self", "", "", "");
            // The template holds an anonymous function with empty braces on one line, with no
            // newline or \b, unlike the keyword templates.
            classWords.addClass("setInterval", "(function() { }, 毫秒数)", "setInterval() 方法可按照指定的周期（以毫秒计）来调用函数或计算表达式。\nsetInterval() 方法会不停地调用函数，直到 clearInterval() 被调用或窗口被关闭。由 setInterval() 返回的 ID 值可用作 clearInterval() 方法的参数。", "");
            // clearInterval and clearTimeout both take an id parameter.
            classWords.addClass("clearInterval", "(id)", "clearInterval() 方法可取消由 setInterval() 设置的 timeout。\nclearInterval() 方法的参数必须是由 setInterval() 返回的 ID 值。", "");
            classWords.addClass("setTimeout", "(function() { }, 毫秒数)", "setTimeout() 方法用于在指定的毫秒数后调用函数或计算表达式。", "");
            classWords.addClass("clearTimeout", "(id)", "clearTimeout() 方法可取消由 setTimeout() 方法设置的 timeout。方法的参数必须是由 setTimeout() 返回的 ID 值。", "");

            // Property words have no object prefix. They are offered as members after a dot,
            // whatever object comes before it.
            propertyWords.addClass("eeChildren", "", "存放所有由ePage自动创建的子控件的列表", "");
            // checkValue and the plain properties near it carry help but no template, so no
            // parameter list is inserted.
            propertyWords.addClass("checkValue", "", "获取CheckBox类型控件的check值，0表示用户没有打勾，1表示已打勾", "");
            propertyWords.addClass("rowCount", "", "获取DataSet控件或者TableBody控件的行数", "");
            propertyWords.addClass("colCount", "", "获取DataSet控件或者TableBody控件的列数", "");
            propertyWords.addClass("visibleRowCount", "", "获取TableBody控件的可显示行数", "");
            // rows and cols carry neither a template nor help.
            propertyWords.addClass("rows", "", "", "");
            propertyWords.addClass("cols", "", "", "");
            propertyWords.addClass("dynamicMode", "", "获取TableBody控件是否处于动态模式", "");
            // trim has an empty template, so no parentheses are inserted after it.
            propertyWords.addClass("trim", "", "", "");
            propertyWords.addClass("length", "", "返回数组或一个字符串的长度", "");
            propertyWords.addClass("checked", "", "", "");
            // Methods in this list carry "()" or a parameter list as their template; plain
            // properties carry an empty one.
            propertyWords.addClass("toUpperCase", "()", "toUpperCase() 方法用于把字符串转换为大写。", "");
            propertyWords.addClass("toLowerCase", "()", "toLowerCase() 方法用于把字符串转换为小写。", "");
            // Two placeholders, and fromindex is the second.
            propertyWords.addClass("indexOf", "(searchvalue, fromindex)", "indexOf() 方法可返回某个指定的字符串值在字符串中首次出现的位置。\n该方法将从头到尾地检索字符串 stringObject，看它是否含有子串 searchvalue。开始检索的位置在字符串的 fromindex 处或字符串的开头（没有指定 fromindex 时）。如果找到一个 searchvalue，则返回 searchvalue 的第一次出现的位置。stringObject 中的字符位置是从 0 开始的。", "");
            propertyWords.addClass("charAt", "(index)", "charAt() 方法可返回指定位置的字符。\n请注意，JavaScript 并没有一种有别于字符串类型的字符数据类型，所以返回的字符是长度为 1 的字符串。);\n注释：字符串中第一个字符的下标是 0。如果参数 index 不在 0 与 string.length 之间，该方法将返回一个空字符串。", "");
            propertyWords.addClass("charCodeAt", "(index)", "charCodeAt() 方法可返回指定位置的字符的 Unicode 编码。这个返回值是 0 - 65535 之间的整数。\n方法 charCodeAt() 与 charAt() 方法执行的操作相似，只不过前者返回的是位于指定位置的字符的编码，而后者返回的是字符子串。\n注释：字符串中第一个字符的下标是 0。如果 index 是负数，或大于等于字符串的长度，则 charCodeAt() 返回 NaN", "");
            propertyWords.addClass("substring", "(start,stop)", "substring() 方法用于提取字符串中介于两个指定下标之间的字符。\n返回值\n一个新的字符串，该字符串值包含 stringObject 的一个子字符串，其内容是从 start 处到 stop - 1 处的所有字符，其长度为 stop 减 start。\n说明\nsubstring() 方法返回的子串包括 start 处的字符，但不包括 stop 处的字符。\n如果参数 start 与 stop 相等，那么该方法返回的就是一个空串（即长度为 0 的字符串）。如果 start 比 stop 大，那么该方法在提取子串之前会先交换这两个参数。", "");
            propertyWords.addClass("substr", "(start,length)", "substr() 方法可在字符串中抽取从 start 下标开始的指定数目的字符。\nstart:必需。要抽取的子串的起始下标。必须是数值。如果是负数，那么该参数声明从字符串的尾部开始算起的位置。也就是说，-1 指字符串中最后一个字符，-2 指倒数第二个字符，以此类推。\nlength:可选。子串中的字符数。必须是数值。如果省略了该参数，那么返回从 stringObject 的开始位置到结尾的字串。", "");
            propertyWords.addClass("concat", "(array1, array2, ...)", "concat() 方法用于连接两个或多个数组。\n该方法不会改变现有的数组，而仅仅会返回被连接数组的一个副本。", "");
            // Unlike indexOf, lastIndexOf has an empty template, so no parameter list is inserted
            // even though its help describes two.
            propertyWords.addClass("lastIndexOf", "", "lastIndexOf() 方法可返回一个指定的字符串值最后出现的位置，在一个字符串中的指定位置从后向前搜索。\nsearchvalue:必需。规定需检索的字符串值。\nfromindex:可选的整数参数。规定在字符串中开始检索的位置。它的合法取值是 0 到 stringObject.length - 1。如省略该参数，则将从字符串的最后一个字符处开始检索。", "");
            propertyWords.addClass("match", "(searchvalue/regexp)", "match() 方法可在字符串内检索指定的值，或找到一个或多个正则表达式的匹配。\n该方法类似 indexOf() 和 lastIndexOf()，但是它返回指定的值，而不是字符串的位置。\nsearchvalue:必需。规定要检索的字符串值。\nregexp:必需。规定要匹配的模式的 RegExp 对象。如果该参数不是 RegExp 对象，则需要首先把它传递给 RegExp 构造函数，将其转换为 RegExp 对象。", "");
            propertyWords.addClass("replace", "(regexp/substr,replacement)", "replace() 方法用于在字符串中用一些字符替换另一些字符，或替换一个与正则表达式匹配的子串。\nregexp/substr:必需。规定子字符串或要替换的模式的 RegExp 对象。\n请注意，如果该值是一个字符串，则将它作为要检索的直接量文本模式，而不是首先被转换为 RegExp 对象。\nreplacement:必需。一个字符串值。规定了替换文本或生成替换文本的函数。", "");
            propertyWords.addClass("split", "(separator,howmany)", "split() 方法用于把一个字符串分割成字符串数组。\nseparator:必需。字符串或正则表达式，从该参数指定的地方分割 stringObject。\nhowmany:可选。该参数可指定返回的数组的最大长度。如果设置了该参数，返回的子串不会多于这个参数指定的数组。如果没有设置该参数，整个字符串都会被分割，不考虑它的长度。", "");
            propertyWords.addClass("slice", "(start,end)", "slice() 方法可从已有的数组中返回选定的元素。\nstart:必需。规定从何处开始选取。如果是负数，那么它规定从数组尾部开始算起的位置。也就是说，-1 指最后一个元素，-2 指倒数第二个元素，以此类推。\nend:可选。规定从何处结束选取。该参数是数组片断结束处的数组下标。如果没有指定该参数，那么切分的数组包含从 start 到数组结束的所有元素。如果这个参数是负数，那么它规定的是从数组尾部开始算起的元素。", "");
            // The date getters from getTime through getSeconds all use a () template.
            propertyWords.addClass("getTime", "()", "getTime() 方法可返回距 1970 年 1 月 1 日之间的毫秒数。", "");
            propertyWords.addClass("getYear", "()", "getYear() 方法可返回表示年份的两位或四位的数字。\n注释：由 getYear() 返回的值不总是 4 位的数字！对于介于 1900 与 1999 之间的年份，getYear() 方法仅返回两位数字。对于 1900 之前或 1999 之后的年份，则返回 4 位数字！", "");
            propertyWords.addClass("getFullYear", "()", "getFullYear() 方法可返回一个表示年份的 4 位数字", "");
            propertyWords.addClass("getMonth", "()", "getMonth() 方法可返回表示月份的数字。返回值是 0（一月） 到 11（十二月） 之间的一个整数。", "");
            propertyWords.addClass("getDate", "()", "getDate() 方法可返回月份的某一天。使用本地时间。返回值是 1 ~ 31 之间的一个整数。", "");
            // Here the fourth argument carries text, where almost every other call passes an empty
            // string.
            propertyWords.addClass("getDay", "()", "getDay() 方法可返回表示星期的某一天的数字。", "使用本地时间。返回值是 0（周日） 到 6（周六） 之间的一个整数。");
            propertyWords.addClass("getHours", "()", "getHours() 方法可返回时间的小时字段。以本地时间显示。返回值是 0 （午夜） 到 23 （晚上 11 点）之间的一个整数。", "");
            propertyWords.addClass("getMinutes", "()", "getMinutes() 方法可返回时间的分钟字段。以本地时间显示。返回值是 0 ~ 59 之间的一个整数。", "");
            propertyWords.addClass("getSeconds", "()", "方法可返回时间的秒。以本地时间显示。返回值是 0 ~ 59 之间的一个整数。", "");
            // The setters carry their parameter names as placeholders, and setTime takes one.
            propertyWords.addClass("setTime", "(millisec)", "setTime() 方法以毫秒设置 Date 对象。\nmillisec:必需。要设置的日期和时间据 GMT 时间 1970 年 1 月 1 日午夜之间的毫秒数。这种类型的毫秒值可以传递给 Date() 构造函数，可以通过调用 Date.UTC() 和 Date.parse() 方法获得该值。以毫秒形式表示日期可以使它独立于时区。", "");
            propertyWords.addClass("setYear", "(year)", "setYear() 方法用于设置年份。\nyear:必需。表示年份的两位或四位数字。", "");
            propertyWords.addClass("setMonth", "(month,day)", "setMonth() 方法用于设置月份。\nmonth:必需。一个表示月份的数值，该值介于 0（一月） ~ 11（十二月） 之间。\nday:可选。一个表示月的某一天的数值，该值介于 1 ~ 31 之间（以本地时间计）。在 EMCAScript 标准化之前，不支持该参数。\n返回值\n调整过的日期的毫秒表示。在 ECMAScript 标准化之前，该方法什么都不返回。", "");
            propertyWords.addClass("setDate", "(day)", "setDate() 方法用于设置一个月的某一天。\nday:必需。表示一个月中的一天的一个数值（1 ~ 31）。\n返回值\n调整过的日期的毫秒表示。在 ECMAScript 标准化之前，该方法什么都不返回。", "");
            // The template is an empty parameter list.
            propertyWords.addClass("setDay", "()", "此函数已废弃，建议不要使用", "");
            // Four placeholders, from hour through millisec.
            propertyWords.addClass("setHours", "(hour, min, sec, millisec)", "setHours() 方法用于设置指定的时间的小时字段。\nhour:必需。表示小时的数值，介于 0（午夜） ~ 23（晚上11点） 之间，以本地时间计（下同）。\nmin:可选。表示分钟的数值，介于 0 ~ 59 之间。在 EMCAScript 标准化之前，不支持该参数。\nsec:可选。表示秒的数值，介于 0 ~ 59 之间。在 EMCAScript 标准化之前，不支持该参数。\nmillisec:可选。表示毫秒的数值，介于 0 ~ 999之间。在 EMCAScript 标准化之前，不支持该参数。\n返回值\n调整过的日期的毫秒表示。在 ECMAScript 标准化之前，该方法什么都不返回。", "");
            propertyWords.addClass("setMinutes", "(min, sec, millisec)", "setMinutes() 方法用于设置指定时间的分钟字段。\nmin:必需。表示分钟的数值，介于 0 ~ 59 之间，以本地时间计（下同）。\nsec:可选。表示秒的数值，介于 0 ~ 59 之间。在 EMCAScript 标准化之前，不支持该参数。\nmillisec:可选。表示毫秒的数值，介于 0 ~ 999 之间。在 EMCAScript 标准化之前，不支持该参数。\n返回值\n调整过的日期的毫秒表示。在 ECMAScript 标准化之前，该方法什么都不返回。\n注释：如果上面的参数之一使用一位的数字来规定，那么 JavaScript 会在结果中加一或两个前置 0。", "");
            propertyWords.addClass("setSeconds", "(sec, millisec)", "setSeconds() 方法用来设置时间的秒值\nsec:必需。表示秒的数值，该值是介于 0 ~ 59 之间的整数。\nmillisec:可选。表示毫秒的数值，介于 0 ~ 999 之间。在 EMCAScript 标准化之前，不支持该参数。\n返回值\n调整过的日期的毫秒表示。在 ECMAScript 标准化之前，该方法什么都不返回。\n注释：如果上面的参数之一使用一位的数字来规定，那么 JavaScript 会在结果中加一或两个前置 0。", "");
            // The help ends with a trailing space, kept as written.
            propertyWords.addClass("parent", "", "该变量指的是包含当前分割窗口的父窗口。如果在一个窗口内有分割窗口，而在其中一个分割窗口中又包含着分割窗口，则第2层的分割窗口可以用parent变量引用包含它的父分割窗口。 ", "");
            // The help uses a lone \r as its line break, not \n or \r\n.
            propertyWords.addClass("parentNode", "", "parentNode 属性以 Node 对象的形式返回指定节点的父节点。\r如果指定节点没有父节点，则返回 null。", "");
            propertyWords.addClass("childNodes", "", "childNodes 属性返回节点的子节点集合，以 NodeList 对象。\n提示：您可以使用 length 属性来确定子节点的数量，然后您就能够遍历所有的子节点并提取您需要的信息。", "");
            propertyWords.addClass("top", "", "", "");
            propertyWords.addClass("opener", "", "", "");
            propertyWords.addClass("tabIndex", "", "", "");
            propertyWords.addClass("innerHTML", "", "innerHTML 属性设置或返回表格行的开始和结束标签之间的 HTML。", "");
            propertyWords.addClass("innerTEXT", "", "浏览器会将innerText后面的内容作为纯文本来解析。", "");
            propertyWords.addClass("contentEditable", "", "", "");
            propertyWords.addClass("isContentEditable", "", "", "");
            propertyWords.addClass("isDisabled", "", "", "");
            propertyWords.addClass("disabled", "", "", "");
            propertyWords.addClass("select", "", "", "");
            propertyWords.addClass("src", "", "src 属性可设置或返回图像的 URL。\n注释：该属性可在任意时间被更改。不过新图像会继承原始图像的 height 和 width 属性。\n该属性的初始值由标记 <img> 的 src 属性来设置。当把该属性设置为新图像的 URL 时，浏览器就会把那幅新图像装载并显示出来。这对于更新网页的图像外观以响应用户的动作非常有用。", "");

            // The event entries from onclick to onmouseleave all have empty templates.
            propertyWords.addClass("onclick", "", "onclick 事件会在对象被点击时发生。\n请注意， onclick 与 onmousedown 不同。单击事件是在同一元素上发生了鼠标按下事件之后又发生了鼠标放开事件时才发生的。", "");
            propertyWords.addClass("onmouseenter", "", "onmouseenter事件在鼠标指针进入 div 元素时触发", "");
            propertyWords.addClass("mouseenter", "", "mouseenter事件在鼠标指针进入 div 元素时触发，唯一的区别是 onmouseenter 事件不支持冒泡。", "");
            propertyWords.addClass("onmousemove", "", "事件在鼠标移动到 div 元素上时触发。", "");
            propertyWords.addClass("onmouseover", "", "事件在鼠标指针进入 div 元素时触发 ,在子元素上也会触发(p 和 span)。", "");
            propertyWords.addClass("onmouseleave", "", "在鼠标指针移出指针时执行", "");

            // Two placeholders: name, then value.
            propertyWords.addClass("setAttribute", "(name, value)", "setAttribute()方法添加指定的属性，并为其赋指定的值。\n如果这个指定的属性已存在，则仅设置/更改值。\n参数说明：\nname:String必需。您希望添加的属性的名称。\nvalue:String必需。您希望添加的属性值。", "");
            propertyWords.addClass("appendChild", "(node)", "appendChild() 方法向节点添加最后一个子节点。\n提示：如果您需要创建包含文本的新段落，请记得添加到段落的文本的文本节点，然后向文档添加该段落。\n您也可以使用 appendChild() 方法从一个元素向另一个元素中移动元素。", "");
            propertyWords.addClass("removeChild", "(node)", "removeChild() 方法指定元素的某个指定的子节点。\n以 Node 对象返回被删除的节点，如果节点不存在则返回 null。", "");
            // The template lists e1 to eN with a literal run of dots between them.
            propertyWords.addClass("push", "(e1,e2,....,eN)", "push() 方法可向数组的末尾添加一个或多个元素，并返回新的长度。\ne1:必需。要添加到数组的第一个元素。\ne2:可选。要添加到数组的第二个元素。\neN:可选。可添加多个元素。\n返回值\n把指定的值添加到数组后的新长度。\n说明\npush() 方法可把它的参数顺序添加到 arrayObject 的尾部。它直接修改 arrayObject，而不是创建一个新的数组。push() 方法和 pop() 方法使用数组提供的先进后出栈的功能。", "");
            propertyWords.addClass("attr", "", "Attr 对象表示 HTML 属性。", "");

            // The template holds a quoted event name and an anonymous function, written with
            // escaped double quotes.
            propertyWords.addClass("addEventListener", "(\"click\", function() { })", "addEventListener() 方法用于向指定元素添加事件句柄。", "");
            // The second placeholder is a handler name, not a function literal as in
            // addEventListener.
            propertyWords.addClass("removeEventListener", "(\"click\", functionHandle)", "removeEventListener() 方法用于移除由 addEventListener() 方法添加的事件句柄。\n注意： 如果要移除事件句柄，addEventListener() 的执行函数必须使用外部函数，", "");
            // The bare style entry. Its fields follow as separate whole strings.
            propertyWords.addClass("style", "", "style 对象代表一个单独的样式声明。可从应用样式的文档或元素访问 Style 对象。", "");
            // Style fields are stored with the "style." prefix included, so they are matched as
            // whole dotted strings, not as members of "style".
            propertyWords.addClass("style.background", "", "background 属性在一个声明中设置所有的背景属性。", "");
            // Every style entry here has an empty template; only the help differs.
            propertyWords.addClass("style.backgroundAttachment", "", "backgroundAttachment 属性设置背景图像是否固定或者随着页面的其余部分滚动。\n语法：\nObject.style.backgroundAttachment=scroll|fixed", "");
            propertyWords.addClass("style.backgroundColor", "", "backgroundColor 属性设置元素的背景颜色。\n语法：\nObject.style.backgroundColor=color-name|color-rgb|color-hex|transparent", "");
            propertyWords.addClass("style.backgroundImage", "", "backgroundImage 属性设置元素的背景图像。\n语法：\nObject.style.backgroundImage=url(URL)|none\n参数：\nurl(URL):图像的路径。\nnone:无背景图像。", "");
            propertyWords.addClass("style.backgroundPosition", "", "backgroundPosition 属性设置背景图像的位置。\n默认值：0% 0%。\ntop left,top center,top right,center left,center center,center right,bottom left,bottom center,bottom right：如果您仅规定了一个关键词，那么第二个值将是\"center\"。\nx% y%：第一个值是水平位置，第二个值是垂直位置。左上角是 0% 0%。右下角是 100% 100%。如果您仅规定了一个值，另一个值将是 50%。\nxpos ypos： 第一个值是水平位置，第二个值是垂直位置。左上角是 0 0。单位是像素 (0px 0px) 或任何其他的 CSS 单位。如果您仅规定了一个值，另一个值将是50%。\n说明：您可以混合使用 % 和 position 值。", "");
            propertyWords.addClass("style.backgroundPositionX", "", "backgroundPositionX 属性设置背景图像的水平位置。\n语法：\nObject.style.backgroundPositionX=position\nleft,center,right：水平位置。\nx%: 水平位置。左是 0%。右是 100%。\nxpos: 水平位置。左是 0。单位是像素 (0px) 或其他 CSS 单位。", "");
            propertyWords.addClass("style.backgroundPositionY", "", "backgroundPositionY 属性设置 background-image 的垂直位置。\n语法：\nObject.style.backgroundPositionY=position\n参数：\ntop,center,bottom：垂直位置。\ny%：垂直位置。Top 是 0%。Bottom 是 100%\nypos：垂直位置。Top 是 0。单位是像素 (0px) 或其他 CSS 单位。", "");
            propertyWords.addClass("style.backgroundRepeat", "", "backgroundRepeat 属性设置背景图像是否及如何重复。\n语法：\nObject.style.backgroundRepeat=repeat_value\n参数：\nrepeat：默认。背景图像将在垂直方向和水平方向重复。\nrepeat-x：背景图像将在水平方向重复。\nrepeat-y：背景图像将在垂直方向重复。\nno-repeat：背景图像将仅显示一次。", "");
            propertyWords.addClass("style.border", "", "border 属性在一个声明中设置所有边框属性。\n语法：\nObject.style.border=borderWidth borderStyle borderColor", "");
            propertyWords.addClass("style.borderBottom", "", "borderBottom 属性在一个声明中为下边框设置所有的属性。\n语法：\nObject.style.borderBottom=borderWidth borderStyle borderColor", "");
            propertyWords.addClass("style.borderBottomColor", "", "borderBottomColor 属性设置元素的下边框的颜色。\n语法：\nObject.style.borderBottomColor=color-name|color-rgb|color-hex", "");
            // In this help, values are separated from their descriptions by full-width colons.
            propertyWords.addClass("style.borderBottomStyle", "", "borderBottomStyle 属性设置下边框的样式。\n语法：Object.style.borderBottomStyle=style\nstyle取值：\nnone：定义无边框。\nhidden：与 \"none\" 相同。不过应用于表时除外，对于表，hidden 用于解决边框冲突。\ndotted：定义点状边框。在大多数浏览器中呈现为实线。\ndashed：定义虚线。在大多数浏览器中呈现为实线。\nsolid：定义实线。\ndouble：定义双线。双线的宽度等于 border-width 的值。\ngroove：定义 3D 凹槽边框。其效果取决于 border-color 的值。\nridge：定义 3D 垄状边框。其效果取决于 border-color 的值。\ninset：定义 3D inset 边框。其效果取决于 border-color 的值。\noutset：定义 3D outset 边框。其效果取决于 border-color 的值。", "");
            propertyWords.addClass("style.borderBottomWidth", "", "borderBottomWidth 属性设置下边框的宽度。\n语法：\nObject.style.borderBottomWidth=thin|medium|thick|length\n参数：\nthin：定义细的下边框。\nmedium：默认。定义中等的下边框。\nthick：定义粗的下边框。\nlength：允许您自定义下边框的宽度。", "");
            propertyWords.addClass("style.borderColor", "", "borderColor 属性设置元素周围边框的颜色。\n本属性可使用 1 到 4 种颜色：\n● 如果规定一种颜色，比如 table {border-color: red} - 所有的边框都是红色。\n● 如果规定了两种颜色，比如 table {border-color: red green} - 上边框和下边框是红色，而左边框和右边框是绿色。\n● 如果规定了三种颜色，比如 table {border-color: red green blue}- 上边框是红色，左边框和右边框是绿色，下边框是蓝色。\n● 如果规定了四种颜色，比如 table {border-color: red green blue yellow} - 上边框是红色，右边框是绿色，下边框是蓝色，左边框是黄色。\n语法：\nObject.style.borderColor=color-name|color-rgb|color-hex|transparent", "");
            propertyWords.addClass("style.borderLeft", "", "borderLeft 属性在一个声明中为左边框设置所有属性。\n语法：\nObject.style.borderLeft=borderWidth borderStyle borderColor", "");
            propertyWords.addClass("style.borderLeftColor", "", "borderLeftColor 属性设置元素的左边框的颜色。\n语法：\nObject.style.borderLeftColor=color-name|color-rgb|color-hex|transparent", "");
            // Here values and descriptions are separated by \t instead.
            propertyWords.addClass("style.borderLeftStyle", "", "borderLeftStyle 属性设置左边框的样式。\n语法：Object.style.borderLeftStyle=style\nstyle可能的值：\nnone\t定义无边框。\nhidden\t与 \"none\" 相同。不过应用于表时除外，对于表，hidden 用于解决边框冲突。\ndotted\t定义点状边框。在大多数浏览器中呈现为实线。\ndashed\t定义虚线。在大多数浏览器中呈现为实线。\nsolid\t定义实线。\ndouble\t定义双线。双线的宽度等于 border-width 的值。\ngroove\t定义 3D 凹槽边框。其效果取决于 border-color 的值。\nridge\t定义 3D 垄状边框。其效果取决于 border-color 的值。\ninset\t定义 3D inset 边框。其效果取决于 border-color 的值。\noutset\t定义 3D outset 边框。其效果取决于 border-color 的值。", "");
            propertyWords.addClass("style.borderLeftWidth", "", "borderLeftWidth 属性设置左边框的宽度。\n语法：\nObject.style.borderLeftWidth=thin|medium|thick|length\n可能的值：\nthin\t定义细的下边框。\nmedium\t默认。定义中等的下边框。\nthick\t定义粗的下边框。\nlength\t允许您自定义下边框的宽度。", "");
            propertyWords.addClass("style.borderRight", "", "borderRight 属性在一个声明中为右边框设置所有属性。\n语法：\nObject.style.borderRight=borderWidth borderStyle borderColor", "");
            propertyWords.addClass("style.borderRightColor", "", "borderRightColor 属性设置右边框的颜色。\n语法：\nObject.style.borderRightColor=color-name|color-rgb|color-hex|transparent", "");
            propertyWords.addClass("style.borderRightStyle", "", "borderRightStyle 属性设置右边框的样式。\n语法：Object.style.borderRightStyle=style\nstyle可能的值：\nnone\t定义无边框。\nhidden\t与 \"none\" 相同。不过应用于表时除外，对于表，hidden 用于解决边框冲突。\ndotted\t定义点状边框。在大多数浏览器中呈现为实线。\ndashed\t定义虚线。在大多数浏览器中呈现为实线。\nsolid\t定义实线。\ndouble\t定义双线。双线的宽度等于 border-width 的值。\ngroove\t定义 3D 凹槽边框。其效果取决于 border-color 的值。\nridge\t定义 3D 垄状边框。其效果取决于 border-color 的值。\ninset\t定义 3D inset 边框。其效果取决于 border-color 的值。\noutset\t定义 3D outset 边框。其效果取决于 border-color 的值。", "");
            propertyWords.addClass("style.borderRightWidth", "", "borderRightWidth 属性设置元素的右边框的宽度。\n语法：Object.style.borderRightWidth=thin|medium|thick|length\n可能出现的值：\nthin：定义细的下边框。\nmedium：默认。定义中等的下边框。\nthick：定义粗的下边框。\nlength：允许您自定义下边框的宽度。", "");
            propertyWords.addClass("style.borderStyle", "", "borderStyle 属性在一行声明中为所有四个设置或返回边框样式。该属性可使用 1 到 4 种样式。\n语法：Object.style.borderStyle=style\nstyle可能的值：\nnone\t定义无边框。\nhidden\t与 \"none\" 相同。不过应用于表时除外，对于表，hidden 用于解决边框冲突。\ndotted\t定义点状边框。在大多数浏览器中呈现为实线。\ndashed\t定义虚线。在大多数浏览器中呈现为实线。\nsolid\t定义实线。\ndouble\t定义双线。双线的宽度等于 border-width 的值。\ngroove\t定义 3D 凹槽边框。其效果取决于 border-color 的值。\nridge\t定义 3D 垄状边框。其效果取决于 border-color 的值。\ninset\t定义 3D inset 边框。其效果取决于 border-color 的值。\noutset\t定义 3D outset 边框。其效果取决于 border-color 的值。", "");
            propertyWords.addClass("style.borderTop", "", "borderTop 属性在一行声明中为上边框设置所有的属性。\n语法：\nObject.style.borderTop=borderWidth borderStyle borderColor", "");
            propertyWords.addClass("style.borderTopColor", "", "borderTopColor 属性设置元素上边框的颜色。\n语法：\nObject.style.borderTopColor=color-name|color-RGB|color-hex", "");
            propertyWords.addClass("style.borderTopStyle", "", "borderTopStyle 属性设置元素的上边框的样式。\n语法：Object.style.borderTopStyle=style\nstyle可能的值：\nnone\t定义无边框。\nhidden\t与 \"none\" 相同。不过应用于表时除外，对于表，hidden 用于解决边框冲突。\ndotted\t定义点状边框。在大多数浏览器中呈现为实线。\ndashed\t定义虚线。在大多数浏览器中呈现为实线。\nsolid\t定义实线。\ndouble\t定义双线。双线的宽度等于 border-width 的值。\ngroove\t定义 3D 凹槽边框。其效果取决于 border-color 的值。\nridge\t定义 3D 垄状边框。其效果取决于 border-color 的值。\ninset\t定义 3D inset 边框。其效果取决于 border-color 的值。\noutset\t定义 3D outset 边框。其效果取决于 border-color 的值。", "");
            propertyWords.addClass("style.borderTopWidth", "", "borderTopWidth 属性设置元素的上边框的宽度。\n语法：Object.style.borderTopWidth=thin|medium|thick|length\n可能的值：\nthin\t定义细的下边框。\nmedium\t默认。定义中等的下边框。\nthick\t定义粗的下边框。\nlength\t允许您自定义下边框的宽度。", "");
            propertyWords.addClass("style.borderWidth", "", "borderWidth 属性设置所有四个边框的宽度。\n该属性可使用 1 到 4 个值：\n● 如果规定一个值，比如 div {border-width: thick} - 所有四个边框都是粗线。\n● 如果规定两个值，比如 div {border-width: thick thin} - 上下边框是粗线，而左右边框是细线。\n● 如果规定三个值，比如 div {border-width: thick thin medium}- 上边框是粗线，左右边框是细线，下边框是中等 (medium) 的宽度。\n● 如果规定四个值，比如 div {border-width: thick thin medium 10px} - 上边框是粗线，右边框是细线，下边框是中等的宽度，而左边框是 10px 的宽度。\n语法：Object.style.borderWidth=thin|medium|thick|length", "");
            // The help lists one to four value cases, each line starting with a bullet character.
            propertyWords.addClass("style.margin", "", "margin 属性设置元素的外边距。\n该属性可使用 1 到 4 个值：\n● 如果规定一个值，比如 div {margin: 50px} - 所有的外边距都是 50 px\n● 如果规定两个值，比如 div {margin: 50px 10px} - 上下外边距是 50px，左右外边距是 10 px。\n● 如果规定三个值，比如 div {margin: 50px 10px 20px}- 上外边距是 50 px，而左右外边距是 10 px，下外边距是 20 px。\n● 如果规定四个值，比如 div {margin: 50px 10px 20px 30px} - 上外边距是 50 px，右外边距是 10 px，下外边距是 20 px，左外边距是 30 px。\n可能的值：\n百分比（基于父对象总高度或宽度的百分比）\n长度值（定义一个固定的边距）\nauto（浏览器设定的值）。", "");
            propertyWords.addClass("style.marginBottom", "", "marginBottom 属性设置元素的下外边距。\n语法：Object.style.marginBottom=auto|length|%\n可能的值：\nauto\t浏览器设置的一个下外边距。\nlength\t定义一个固定的下外边距。默认值是 0。\n%\t定义基于父对象总高度的百分比下外边距。", "");
            propertyWords.addClass("style.marginLeft", "", "marginLeft 属性设置元素的左外边距。\n语法：Object.style.marginLeft=auto|length|%\n可能的值：\nauto\t浏览器设置的左外边距。\nlength\t定义固定的左外边距。默认值是0。\n%\t定义基于父对象总高度的百分比左外边距。", "");
            propertyWords.addClass("style.marginRight", "", "marginRight 属性设置元素的右外边距。\n语法：Object.style.marginRight=auto|length|%\n可能的值\nauto\t浏览器设置的外右边距。\nlength\t定义固定的外右边距。默认值是 0。\n%\t定义基于父对象总高度的百分比外右边距。\n", "");
            propertyWords.addClass("style.marginTop", "", "marginTop 属性设置元素的上外边距。\n语法：Object.style.marginTop=auto|length|%\n可能的值\nauto\t浏览器设置的上外边距。\nlength\t定义固定的上外边距。默认值是 0。\n%\t定义基于父对象总高度的百分比上外边距。", "");
            propertyWords.addClass("style.outline", "", "outline 属性在一个声明中设置所有轮廓属性。\n语法：\nObject.style.outline = outlineWidth outlineStyle outlineColor", "");
            propertyWords.addClass("style.outlineColor", "", "outlineColor 属性设置元素周围的轮廓的颜色。\n语法：\nObject.style.outlineColor=color-name|color-rgb|color-hex", "");
            propertyWords.addClass("style.outlineStyle", "", "outlineStyle 属性设置围绕元素的轮廓的样式。\n语法：Object.style.outlineStyle=style\n可能的值：\nnone\t默认。定义无轮廓。\ndotted\t定义一个点状的轮廓。\ndashed\t定义一个虚线轮廓。\nsolid\t定义一个实线轮廓。\ndouble\t定义一个双线轮廓。双线的宽度等同于 outline-width 的值。\ngroove\t定义一个 3D 凹槽轮廓。此效果取决于 outline-color 值。\nridge\t定义一个 3D 凸槽轮廓。此效果取决于 outline-color 值。\ninset\t定义一个 3D 凹边轮廓。此效果取决于 outline-color 值。\noutset\t定义一个 3D 凸边轮廓。此效果取决于 outline-color 值。", "");
            propertyWords.addClass("style.outlineWidth", "", "outlineWidth 属性设置围绕元素的轮廓的宽度。\n语法：Object.style.outlineWidth=thin|medium|thick|length\n可能的值：\nthin\t定义细轮廓。\nmedium\t默认。定义中等的轮廓。\nthick\t定义粗的轮廓。\nlength\t允许您定义轮廓粗细的值。\n", "");
            propertyWords.addClass("style.padding", "", "padding 属性设置元素的内边距。\npadding 属性定义元素边框与元素内容之间的空间。\n● 该属性可采取 4 个值：\n● 如果规定一个值，比如 div {padding: 50px} - 所有四个边的 padding 都是 50 px。\n● 如果规定两个值，比如 div {padding: 50px 10px} - 上下内边距是 50 px，左右内边距是 10 px。\n● 如果规定三个值，比如 div {padding: 50px 10px 20px} - 上内边距是 50 px，左右内边距是 10 px，下内边距是 20 px。\n● 如果规定四个值，比如 div {padding: 50px 10px 20px 30px} - 上内边距是 50 px，右内边距是 10 px，下内边距是 20 px，左内边距是 30 px。\n语法：Object.style.padding=padding\n可能的值：\n百分比（基于父对象总高度或宽度的百分比）\n长度值（定义一个固定的边距）\nauto（浏览器设定的值）。", "");
            propertyWords.addClass("style.paddingBottom", "", "paddingBottom 属性设置元素的下内边距。\npadding 属性定义元素边框与元素内容之间的空间。\n语法：Object.style.paddingBottom=length|%\n可能的值：\nlength\t定义固定的下内边距值。默认值是 0。\n%\t定义基于父元素高度的百分比下内边距。此值不会如预期的那样工作于所有的浏览器中。\n", "");
            propertyWords.addClass("style.paddingLeft", "", "paddingLeft 属性设置元素的左内边距。\npadding 属性定义元素边框与元素内容之间的空间。\n语法：Object.style.paddingLeft=length|%\n可能的值：\nlength\t定义固定的下内边距值。默认值是 0。\n%\t定义基于父元素高度的百分比下内边距。此值不会如预期的那样工作于所有的浏览器中。", "");
            propertyWords.addClass("style.paddingRight", "", "paddingRight 属性设置元素的右内边距。\npadding 属性定义元素边框与元素内容之间的空间。\n语法：Object.style.paddingRight=auto|length|%\n可能的值：\nlength\t定义固定的下内边距值。默认值是 0。\n%\t定义基于父元素高度的百分比下内边距。此值不会如预期的那样工作于所有的浏览器中。\n", "");
            propertyWords.addClass("style.paddingTop", "", "paddingTop 属性设置元素的上内边距。\npadding 属性定义元素边框与元素内容之间的空间。\n语法：Object.style.paddingTop=length|%\n可能的值：\nlength\t定义固定的下内边距值。默认值是 0。\n%\t定义基于父元素高度的百分比下内边距。此值不会如预期的那样工作于所有的浏览器中。", "");
            propertyWords.addClass("style.clear", "", "clear 属性设置一个元素的侧面是否允许其他的浮动元素。\n语法：Object.style.clear=left|right|both|none\n可能的值：\nleft\t在左侧不允许浮动元素\nright\t在右侧不允许浮动元素\nboth\t在左右两侧均不允许浮动元素\nnone\t默认。允许浮动元素出现在两侧。", "");
            propertyWords.addClass("style.clip", "", "clip 属性设置元素的形状。\n当图像大于它所在的元素时会发生什么？\"clip\" 属性允许你规定元素的可见尺寸，以及元素被裁剪和显示的形状。\n语法：Object.style.clip=rect(top,right,bottom,left)|auto\n可能的值：\nrect(top,right,bottom,left)\t设置元素的形状。\nauto\t浏览器设置元素的形状。", "");
            propertyWords.addClass("style.content", "", "content 属性设置文本或图像出现（浮动）在另一个元素中的什么地方。\n语法：Object.style.content=value\n可能的值：\nstring\t定义文本内容。\nurl\t定义 url。\ncounter(name)\ncounter(name, list-style-type)\ncounters(name, string)\ncounters(name, string, list-style-type)\nattr(X)\t定义显示在该选择器之前或之后的选择器的属性。\nopen-quote,close-quote,no-open-quote,no-close-quote", "");
            propertyWords.addClass("style.counterIncrement", "", "设置其后是正数的计数器名称的列表。其中整数指示每当元素出现时计数器的增量。默认是1。", "");
            propertyWords.addClass("style.counterReset", "", "设置其后是正数的计数器名称的列表。其中整数指示每当元素出现时计数器被设置的值。默认是0。", "");
            propertyWords.addClass("style.cssFloat", "", "设置文本或图像出现（浮动）在另一个元素中的什么地方。\n语法：Object.style.cssFloat=left|right|none\n可能的值：\nleft\t图像或文本浮动在父元素的左边。\nright\t图像或文本浮动在父元素的右边。\nnone\t图像或文本浮动显示在它在父元素中出现的位置。\n", "");
            propertyWords.addClass("style.cursor", "", "cursor 属性规定所显示的指针（光标）的类型。\n语法：Object.style.cursor=cursortype\n可能的值：\nurl\t需被使用的自定义光标的URL。注释：请在此列表的末端始终定义一种普通的光标，以防没有由 URL 定义的可用光标。\ndefault\t默认光标（通常是一个箭头）\nauto\t默认。浏览器设置的光标。\ncrosshair\t光标呈现为十字线。\npointer\t光标呈现为指示链接的指针（一只手）\nmove\t此光标指示某对象可被移动。\ne-resize\t此光标指示矩形框的边缘可被向右（东）移动。\nne-resize\t此光标指示矩形框的边缘可被向上及向右移动（北/东）。\nnw-resize\t此光标指示矩形框的边缘可被向上及向左移动（北/西）。\nn-resize\t此光标指示矩形框的边缘可被向上（北）移动。\nse-resize\t此光标指示矩形框的边缘可被向下及向右移动（南/东）。\nsw-resize\t此光标指示矩形框的边缘可被向下及向左移动（南/西）。\ns-resize\t此光标指示矩形框的边缘可被向下移动（北/西）。\nw-resize\t此光标指示矩形框的边缘可被向左移动（西）。\ntext\t此光标指示文本。\nwait\t此光标指示程序正忙（通常是一只表或沙漏）。\nhelp\t此光标指示可用的帮助（通常是一个问号或一个气球）。", "");
            propertyWords.addClass("style.direction", "", "direction 属性设置元素的文本方向。\n语法：Object.style.direction=ltr|rtl|inherit\n可能的值：\nltr\t默认。内容从左向右流动。\nrtl\t内容从右向左流动。\ninherit\t内容流动从父元素继承。", "");
            propertyWords.addClass("style.display", "", "display 属性设置元素如何显示。\n语法：Object.style.display=value\n可能的值：\nnone\t此元素不会被显示。\nblock\t此元素将显示为块级元素，此元素前后会带有换行符。\ninline\t默认。此元素会被显示为内联元素，元素前后没有换行符。\nlist-item\t此元素会作为列表显示。\nrun-in\t此元素会根据上下文作为块级元素或内联元素显示。\ncompact\t此元素会根据上下文作为块级元素或内联元素显示。\nmarker\t\ntable\t此元素会作为块级表格来显示（类似 <table>），表格前后带有换行符。\ninline-table\t此元素会作为内联表格来显示（类似 <table>），表格前后没有换行符。\ntable-row-group\t此元素会作为一个或多个行的分组来显示（类似 <tbody>）。\ntable-header-group\t此元素会作为一个或多个行的分组来显示（类似 <thead>）。\ntable-footer-group\t此元素会作为一个或多个行的分组来显示（类似 <tfoot>）。\ntable-row\t此元素会作为一个表格行显示（类似 <tr>）。\ntable-column-group\t此元素会作为一个或多个列的分组来显示（类似 <colgroup>）。\ntable-column\t此元素会作为一个单元格列显示（类似 <col>）\ntable-cell\t此元素会作为一个表格单元格显示（类似 <td> 和 <th>）\ntable-caption\t此元素会作为一个表格标题显示（类似 <caption>）", "");
            propertyWords.addClass("style.height", "", "height 属性设置元素的高度。\n语法：\nObject.style.height=auto|length|%\n可能的值\nauto: 默认。浏览器会计算出实际的高度。\nlength: 使用 px、cm 等单位定义高度。\n%: 基于其包含块的百分比高度。", "");
            propertyWords.addClass("style.markerOffset", "", "设置marker box的principal box距离其最近的边框边缘的距离", "");
            propertyWords.addClass("style.marks", "", "设置是否cross marks或crop marks应仅仅被呈现于page box边缘之外", "");
            propertyWords.addClass("style.maxHeight", "", "maxHeight 属性设置元素的最大高度。\n语法：Object.style.maxHeight=length|%\n可能的值：\nlength\t定义元素的最大高度值。\n%\t定义基于其包含块的百分比最大高度。", "");
            propertyWords.addClass("style.maxWidth", "", "maxWidth 属性设置元素的最大宽度。\n语法：Object.style.maxWidth=length|%\n可能的值：\nlength\t定义元素的最大宽度值。\n%\t定义基于其包含块的百分比最大宽度。", "");
            propertyWords.addClass("style.minHeight", "", "minHeight 属性设置元素的最小高度。\n语法：Object.style.minHeight=length|%\n可能的值：\nlength\t定义元素的最小高度值。\n%\t定义基于其包含块的百分比最小高度。", "");
            propertyWords.addClass("style.minWidth", "", "minWidth 属性设置元素框的最小宽度。\n语法：Object.style.minWidth=length|%\n可能的值：\nlength\t定义元素的最小宽度值。\n%\t定义基于其包含块的百分比最小宽度。", "");
            propertyWords.addClass("style.overflow", "", "overflow 属性规定如何处理如何处理不符合元素框的内容。\n语法：Object.style.overflow=visible|hidden|scroll|auto\n可能的值：\nvisible\t内容不会被修剪，会呈现在元素框之外。\nhidden\t内容会被修剪，但是浏览器不会显示供查看内容的滚动条。\nscroll\t内容会被修剪，但是浏览器会显示滚动条以便查看其余的内容。\nauto\t由浏览器决定如何显示。如果需要，则显示滚动条。", "");
            propertyWords.addClass("style.verticalAlign", "", "verticalAlign 属性设置内容在元素框中的垂直对齐方式。\n语法：Object.style.verticalAlign=value\n可能的值：\nbaseline\t默认。元素放置在父元素的基线上。\nsub\t垂直对齐文本的下标。\nsuper\t垂直对齐文本的上标\ntop\t把元素的顶端与行中最高元素的顶端对齐\ntext-top\t把元素的顶端与父元素字体的顶端对齐\nmiddle\t把此元素放置在父元素的中部。\nbottom\t把元素的顶端与行中最低的元素的顶端对齐。\ntext-bottom\t把元素的底端与父元素字体的底端对齐。\nlength\t \n%\t使用 \"line-height\" 属性的百分比值来排列此元素。允许使用负值。", "");
            propertyWords.addClass("style.visibility", "", "visibility 属性设置元素是否可见。\n语法：Object.style.visibility=visible|hidden|collapse\n可能的值：\nvisible\t默认。元素框是可见的。\nhidden\t元素框不可见，但仍然影响布局。\ncollapse\t当在表格元素中使用时，此值可删除一行或一列，但是它不会影响表格的布局。被行或列占据的空间会留给其他内容使用。如果此值被用在其他的元素上，会呈现为 \"hidden\"。", "");
            propertyWords.addClass("style.width", "", "width 属性设置元素的宽度。\n语法：Object.style.width=auto|length|%\n可能的值：\nauto\t默认。浏览器可计算出实际的宽度。\n%\t定义基于其包含块的百分比宽度。\nlength\t使用 px、cm 等单位定义宽度。", "");
            propertyWords.addClass("style.listStyle", "", "listStyle 属性在一个声明中设置所有列表属性。\n语法：Object.style.listStyle=listStyleType listStylePosition listStyleImage", "");
            propertyWords.addClass("style.listStyleImage", "", "listStyleImage 属性把图像设置为列表项标志。\n语法：Object.style.listStyleImage=url|none\n可能的值：\nurl\t图形的路径。\nnone\t不会显示图像。", "");
            propertyWords.addClass("style.listStylePosition", "", "listStylePosition 属性对列表中的列表项标记进行定位。\n语法：Object.style.listStylePosition=inside|outside\n可能的值：\ninside\t列表项目标记放置在文本以内，且环绕文本根据标记对齐。\noutside\t默认。保持标记位于文本的左侧。列表项目标记放置在文本以外，且环绕文本不根据标记对齐。", "");
            propertyWords.addClass("style.listStyleType", "", "listStyleType 属性设置列表项标志的类型。\n语法：Object.style.listStyleType=value\n可能的值：\nnone\t无标记。\ndisc\t默认。标记是实心圆。\ncircle\t标记是空心圆。\nsquare\t标记是实心方块。\ndecimal\t标记是数字。\ndecimal-leading-zero\t0开头的数字标记。(01, 02, 03, 等。)\nlower-roman\t小写罗马数字(i, ii, iii, iv, v, 等。)\nupper-roman\t大写罗马数字(I, II, III, IV, V, 等。)\nlower-alpha\t小写英文字母The marker is lower-alpha (a, b, c, d, e, 等。)\nupper-alpha\t大写英文字母The marker is upper-alpha (A, B, C, D, E, 等。)\nlower-greek\t小写希腊字母(alpha, beta, gamma, 等。)\nlower-latin\t小写拉丁字母(a, b, c, d, e, 等。)\nupper-latin\t大写拉丁字母(A, B, C, D, E, 等。)\nhebrew\t传统的希伯来编号方式\narmenian\t传统的亚美尼亚编号方式\ngeorgian\t传统的乔治亚编号方式(an, ban, gan, 等。)\ncjk-ideographic\t简单的表意数字\nhiragana\t标记是：a, i, u, e, o, ka, ki, 等。（日文片假名）\nkatakana\t标记是：A, I, U, E, O, KA, KI, 等。（日文片假名）\nhiragana-iroha\t标记是：i, ro, ha, ni, ho, he, to, 等。（日文片假名）\nkatakana-iroha\t标记是：I, RO, HA, NI, HO, HE, TO, 等。（日文片假名）", "");
            propertyWords.addClass("style.bottom", "", "bottom 属性设置定位元素下外边距边界与其包含块下边界之间的偏移。\n语法：Object.style.bottom=auto|%|length\n可能的值：\nauto\t默认。通过浏览器计算底部的位置。\n%\t设置元素的底边到最近一个具有定位设置父元素的底部边缘的百分比位置。\nlength\t使用 px、cm 等单位设置元素的底边到最近一个具有定位设置父元素的底部边缘的位置。可使用负值。\n提示和注释：如果 \"position\" 属性的值为 \"static\"，那么设置 \"bottom\" 属性不会产生任何效果。", "");
            propertyWords.addClass("style.left", "", "left 属性设置定位元素左外边距边界与其包含块左边界之间的偏移。\n语法：Object.style.left=auto|%|length\n可能的值：\nauto\t默认。通过浏览器来计算左侧的位置。\n%\t设置元素的左边到最近一个具有定位设置父元素的左边缘的百分比位置。\nlength\t使用 px、cm 等单位设置元素的左边到最近一个具有定位设置父元素的左边缘的位置。可使用负值。", "");
            propertyWords.addClass("style.position", "", "position 属性把元素放置到一个静态的、相对的、绝对的、或固定的位置中。\n语法：Object.style.position=static|relative|absolute|fixed\n可能的值：\nstatic\t默认。位置设置为 static 的元素，它始终会处于页面流给予的位置（static 元素会忽略任何 top、bottom、left 或 right 声明）。\nrelative\t位置被设置为 relative 的元素，可将其移至相对于其正常位置的地方，因此 \"left:20\" 会将元素移至元素正常位置左边 20 个像素的位置。\nabsolute\t位置设置为 absolute 的元素，可定位于相对于包含它的元素的指定坐标。此元素的位置可通过 \"lef\"、\"top\"、\"right\" 以及 \"bottom\" 属性来规定。\nfixed\t位置被设置为 fixed 的元素，可定位于相对于浏览器窗口的指定坐标。此元素的位置可通过 \"left\"、\"top\"、\"right\" 以及\"bottom\" 属性来规定。不论窗口滚动与否，元素都会留在那个位置。工作于 IE7（strict 模式）。", "");
            propertyWords.addClass("style.right", "", "right 属性设置定位元素右外边距边界与其包含块右边界之间的偏移。\n语法：Object.style.right=auto|%|length\n可能的值：\nauto\t默认。通过浏览器来计算右侧的位置。\n%\t设置元素的右边到最近一个具有定位设置父元素的右边缘的百分比位置。\nlength\t使用 px、cm 等单位设置元素的右边到最近一个具有定位设置父元素的右边缘的位置。可使用负值。", "");
            propertyWords.addClass("style.top", "", "top 属性设置一个定位元素的上外边距边界与其包含块上边界之间的偏移。\n语法：Object.style.top=auto|%|length\n可能的值：\nauto\t默认。通过浏览器来计算顶部的位置。\n%\t设置元素的顶部到最近一个具有定位设置父元素的上边缘的百分比位置。\nlength\t使用 px、cm 等单位设置元素的顶部到最近一个具有定位设置上边缘的顶部的位置。可使用负值。", "");
            propertyWords.addClass("style.zIndex", "", "zIndex 属性设置元素的堆叠顺序。\n该属性设置一个定位元素沿 z 轴的位置，z 轴定义为垂直延伸到显示区的轴。如果为正数，则离用户更近，为负数则表示离用户更远。\n语法：Object.style.zIndex=auto|number\n可能的值：\nauto\t默认。堆叠顺序与父元素相等。\nnumber\t设置元素的堆叠顺序。\n注释：元素可拥有负的 z-index 属性值。\n注释：Z-index 仅能在定位元素上奏效（例如 position:absolute;）！", "");
            // The entries from orphans to widows share the same opening phrase at the start of
            // their help.
            propertyWords.addClass("style.orphans", "", "打印属性：设置段落留到页面底部的最小行数", "");
            propertyWords.addClass("style.page", "", "打印属性：设置显示某元素时使用的页面类型", "");
            propertyWords.addClass("style.pageBreakAfter", "", "打印属性：pageBreakAfter 属性设置元素后否应当放置分页符。\n语法：Object.style.pageBreakAfter=auto|always|avoid|left|right\n可能的值：\nauto\t默认。如果必要则在元素后插入分页符。\nalways\t在元素后插入分页符。\navoid\t避免在元素后插入分页符。\nleft\t在元素之后足够的分页符，一直到一张空白的左页为止。\nright\t在元素之后足够的分页符，一直到一张空白的右页为止。", "");
            propertyWords.addClass("style.pageBreakBefore", "", "打印属性：pageBreakBefore 属性声明一个元素前是否应当放置分页符。\n语法：Object.style.pageBreakBefore=auto|always|avoid|left|right\n可能的值：\nauto\t默认。如果必要则在元素前插入分页符。\nalways\t在元素前插入分页符。\navoid\t避免在元素前插入分页符。\nleft\t在元素之前足够的分页符，一直到一张空白的左页为止。\nright\t在元素之前足够的分页符，一直到一张空白的右页为止。", "");
            propertyWords.addClass("style.pageBreakInside", "", "打印属性：pageBreakInside 声明一个元素内部是否应当放置分页符。\n语法：Object.style.pageBreakInside=auto|avoid\n可能的值：\nauto\t默认。如果必要则在元素内部插入分页符。\navoid\t避免在元素内部插入分页符。", "");
            propertyWords.addClass("style.size", "", "打印属性：设置页面的方向和尺寸", "");
            propertyWords.addClass("style.widows", "", "打印属性：设置段落必须留到页面顶部的最小行数", "");
            // The eight scrollbar colour entries also share one opening phrase in their help.
            propertyWords.addClass("style.scrollbar3dLightColor", "", "仅支持IE，谨慎使用。设置箭头和滚动条左侧和顶边的颜色", "");
            propertyWords.addClass("style.scrollbarArrowColor", "", "仅支持IE，谨慎使用。设置滚动条上的箭头颜色", "");
            propertyWords.addClass("style.scrollbarBaseColor", "", "仅支持IE，谨慎使用。设置滚动条的底色", "");
            propertyWords.addClass("style.scrollbarDarkShadowColor", "", "仅支持IE，谨慎使用。设置箭头和滚动条右侧和底边的颜色", "");
            propertyWords.addClass("style.scrollbarFaceColor", "", "仅支持IE，谨慎使用。设置滚动条的表色", "");
            propertyWords.addClass("style.scrollbarHighlightColor", "", "仅支持IE，谨慎使用。设置箭头和滚动条左侧和顶边的颜色，以及滚动条的背景", "");
            propertyWords.addClass("style.scrollbarShadowColor", "", "仅支持IE，谨慎使用。设置箭头和滚动条右侧和底边的颜色", "");
            propertyWords.addClass("style.scrollbarTrackColor", "", "仅支持IE，谨慎使用。设置滚动条的背景色", "");
            propertyWords.addClass("style.borderCollapse", "", "borderCollapse 属性设置表格的边框是否被合并为一个单一的边框，还是象在标准的 HTML 中那样分开显示。\n语法：Object.style.borderCollapse=collapse|separate\n可能的值：\nseparate\t边框会被分开。\ncollapse\t默认。如果可能，边框会被合并为一个单一的边框。", "");
            propertyWords.addClass("style.borderSpacing", "", "borderSpacing 属性相邻单元格的边框之间的距离（仅用于“边框分离”模式）。\n语法：Object.style.borderSpacing=length,length\n可能的值：\nlength length\t使用 px、cm 等单位定义距离。如果定义一个 length 参数，那么定义的是水平和垂直间距。如果定义了两个 length 参数，那么第一个设置水平间距，而第二个设置垂直间距。length 不能为负值。", "");
            propertyWords.addClass("style.captionSide", "", "captionSide 属性设置表格标题的位置。\n语法：Object.style.captionSide=top|bottom|left|right\n可能的值：\ntop\t默认。把表格标题定位在表格之上。\nbottom\t把表格标题定位在表格之下。\nleft\t把表格标题定位在表格的左边。\nright\t把表格标题定位在表格的右边。", "");
            propertyWords.addClass("style.emptyCells", "", "emptyCells 属性设置是否显示表格中的空单元格（仅用于“分离边框”模式）。\n语法：Object.style.emptyCells=hide|show\n可能的值：\nhide\t默认。不在空单元格周围绘制边框。\nshow\t在空单元格周围绘制边框。", "");
            propertyWords.addClass("style.tableLayout", "", "tableLayout 属性用来显示表格单元格、行、列的算法规则。\n固定表格布局：\n固定表格布局与自动表格布局相比，允许浏览器更快地对表格进行布局。\n在固定表格布局中，水平布局仅取决于表格宽度、列宽度、表格边框宽度、单元格间距，而与单元格的内容无关。\n通过使用固定表格布局，用户代理在接收到第一行后就可以显示表格。\n自动表格布局：\n在自动表格布局中，列的宽度是由列单元格中没有折行的最宽的内容设定的。\n此算法有时会较慢，这是由于它需要在确定最终的布局之前访问表格中所有的内容。\n语法：Object.style.tableLayout=automatic|fixed\n可能的值：\nautomatic\t默认。列宽度由单元格内容设定。\nfixed\t列宽由表格宽度和列宽度设定。", "");
            propertyWords.addClass("style.color", "", "color 属性设置文本的颜色（元素的前景色）。\n语法：Object.style.color=color\n可能的值：\ncolor\t\n颜色值可以是颜色名称、rgb 值或者十六进制数。\n默认值：取决于浏览器。", "");
            propertyWords.addClass("style.font", "", "font 属性在一个声明中设置所有字体属性。\n语法：Object.style.font=value\n可能的值：\nfontStyle/fontVariant/fontWeight/fontSize/lineHeight/fontFamily：设置字体的属性。\ncaption\t为控件定义字体（比如按钮、下拉列表等）。\nicon\t定义用于标注图标的字体。\nmenu\t定义菜单中使用的字体。\nmessage-box\t定义对话框中使用的字体。\nsmall-caption\t定义用于标注小型控件的字体。\nstatus-bar\t定义在窗口状态栏中使用的字体。", "");
            propertyWords.addClass("style.fontFamily", "", "fontFamily 属性定义用于元素文本显示的字体系列。\n语法：Object.style.fontFamily=font1,font2,....\n可能的值：\nfont1, font2,....\t字体族名称或类组名称的列表，由逗号分割。", "");
            propertyWords.addClass("style.fontSize", "", "fontSize 属性设置元素的字体大小。\n语法：Object.style.fontSize=value\n可能的值：\nxx-small/x-small/small/medium/large/x-large/xx-large：把字体的尺寸设置为不同的尺寸，从 xx-small 到 xx-large。\n默认值：medium。\nsmaller\t把 font-size 设置为比父元素更小的尺寸。\nlarger\t把 font-size 设置为比父元素更大的尺寸。\nlength\t把 font-size 设置为一个固定的值。\n%\t把 font-size 设置为基于父元素的一个百分比。", "");
            // The longest help in this group. It includes a worked formula as plain text, and
            // nothing here computes it.
            propertyWords.addClass("style.fontSizeAdjust", "", "fontSizeAdjust 属性设置文本的尺寸。\n字体的小写字母 \"x\" 的高度与 \"font-size\" 高度之间的比率被称为一个字体的 aspect 值。当字体拥有高的 aspect 值时，那么当此字体被设置为很小的尺寸时会更易阅读。举例：Verdana 的 aspect 值是 0.58（意味着当字体尺寸为 100px 时，它的 x-height 是 58px ）。Times New Roman 的 aspect 值是 0.46。这就意味着 Verdana 在小尺寸时比 Times New Roman 更易阅读。\n该可为某个元素规定一个 aspect 值，这样就可以保持首选字体的 x-height。\n语法：Object.style.fontSizeAdjust=none|number\n可能的值：\nnone\t默认。如果此字体不可用，则不保持此字体的 x-height。\nnumber\t\n定义字体的 aspect 值比率。\n可使用的公式：\n首选字体的字体尺寸 * （font-size-adjust 值 / 可用字体的 aspect 值）=可应用到可用字体的字体尺寸\n举例：\n如果 14px 的 Verdana（aspect 值是 0.58）不可用，但是某个可用的字体的 aspect 值是 0.46，那么替代字体的尺寸将是 14 * (0.58/0.46) = 17.65px。", "");
            propertyWords.addClass("style.fontStretch", "", "fontStretch 属性用于对当前的 font-family 进行伸缩变形。\n语法：Object.style.fontStretch=value\n可能的值：\nnormal\t默认值。把缩放比例设置为标准。\nwider\t把伸展比例设置为更进一步的伸展值\nnarrower\t把收缩比例设置为更进一步的收缩值\nultra-condensed/extra-condensed/condensed/semi-condensed/semi-expanded/expanded/extra-expanded/ultra-expanded：设置 font-family 的缩放比例。\n\"ultra-condensed\" 是最宽的值，而 \"ultra-expanded\" 是最窄的值。", "");
            propertyWords.addClass("style.fontStyle", "", "fontStyle 属性设置字体的风格。\n语法：Object.style.fontStyle=normal|italic|oblique\n可能的值：\nnormal\t默认。浏览器显示一个标准的字体。\nitalic\t浏览器会显示一个斜体的字体。\noblique\t浏览器会显示一个倾斜的字体。", "");
            propertyWords.addClass("style.fontVariant", "", "fontVariant 属性用于设置小型大写字母的字体显示文本\n语法：Object.style.fontVariant=normal|small-caps\n可能的值：\nnormal\t默认。浏览器会显示一个标准的字体。\nsmall-caps\t浏览器会显示小型大写字母的字体。", "");
            propertyWords.addClass("style.fontWeight", "", "fontWeight 属性设置字符的粗细。\n语法：Object.style.fontWeight=value\n可能的值：\nnormal\t默认。定义标准的字符。\nbold\t定义粗体字符。\nbolder\t定义更粗的字符。\nlighter\t定义更细的字符。\n100/200/300/400/500/600/700/800/900：定义由粗到细的字符。400 等同于 normal，而 700 等同于 bold。", "");
            propertyWords.addClass("style.letterSpacing", "", "letterSpacing 属性设置字符之间的空白。\n语法：Object.style.letterSpacing=normal|length\n可能的值：\nnormal\t默认。定义字符间的标准空间。\nlength\t定义字符间的固定空间。", "");
            propertyWords.addClass("style.lineHeight", "", "lineHeight 属性设置行之间的距离（行高）。\n语法：Object.style.lineHeight=normal|number|length|%\n可能的值：\nnormal\t默认。设置合理的行间距。\nnumber\t设置数字，此数字会与当前的字体尺寸相乘来设置行间距。\nlength\t设置固定的行间距。\n%\t基于当前字体尺寸的百分比行间距。", "");
            propertyWords.addClass("style.quotes", "", "quotes 属性设置嵌入引用的引号类型。\n语法：Object.style.quotes=none|string string string string\n可能的值：\nnone\t规定 \"content\" 属性的 \"open-quote\" 和 \"close-quote\" 的值不会产生任何引号。\nstring string string string\t定义要使用的引号。前两个值规定第一级引用嵌套，后两个值规定下一级引号嵌套。", "");
            propertyWords.addClass("style.textAlign", "", "textAlign 属性对齐元素中的文本。\n语法：Object.style.textAlign=left|right|center|justify\n可能的值：\nleft\t把文本排列到左边。默认值：由浏览器决定。\nright\t把文本排列到右边。\ncenter\t把文本排列到中间。\njustify\t根据 textJustify 属性对齐文本。", "");
            propertyWords.addClass("style.textDecoration", "", "textDecoration 属性对文本进行修饰。\n语法：Object.style.textDecoration=none|underline|overline|line-through|blink\n可能的值：\nnone\t默认。定义标准的文本。\nunderline\t定义文本下的一条线。\noverline\t定义文本上的一条线。\nline-through\t定义穿过文本下的一条线。\nblink\t定义闪烁的文本（无法运行在 IE 和 Opera 中）。", "");
            propertyWords.addClass("style.textIndent", "", "textIndent 属性缩进元素中的首行文本。\n语法：Object.style.textIndent=length|%\n可能的值：\nlength\t定义固定的缩进。默认值：0。\n%\t定义基于父元素宽度的百分比的缩进。", "");
            propertyWords.addClass("style.textShadow", "", "设置文本的阴影效果", "");
            // The value list in the syntax line is wrapped in escaped double quotes.
            propertyWords.addClass("style.textTransform", "", "textTransform 属性会改变元素中的字母大小写，而不论源文档中文本的大小写。\n语法：Object.style.textTransform=\"none|capitalize|uppercase|lowercase|inherit\"\n可能的值：\nnone\t默认。定义带有小写字母和大写字母的标准的文本。\ncapitalize\t文本中的每个单词以大写字母开头。\nuppercase\t定义仅有大写字母。\nlowercase\t定义无大写字母，仅有小写字母。", "");
            propertyWords.addClass("style.unicodeBidi", "", "属性与 direction 属性一起使用，来设置或返回文本是否被重写，以便在同一文档中支持多种语言。", "");
            propertyWords.addClass("style.whiteSpace", "", "whiteSpace 属性设置如何处理文本中的空白符（比如空格和换行符）。\n语法：Object.style.whiteSpace=normal|nowrap|pre\n可能的值：\nnormal\t默认。空白会被浏览器忽略。\npre\t空白会被浏览器保留。其行为方式类似 HTML 中的 <pre> 标签。\nnowrap\t文本不会换行，文本会在在同一行上继续，直到遇到 <br> 标签为止。", "");
            propertyWords.addClass("style.wordSpacing", "", "wordSpacing 属性设置文本中的单词间距。\n语法：Object.style.wordSpacing=normal|length\n可能的值：\nnormal\t默认。定义单词间的标准空间。\nlength\t定义单词间的固定空间。", "");
            propertyWords.addClass("style.dir", "", "dir 属性设置或返回元素的文字方向。\n语法：\nobject.dir=text-direction", "");
            propertyWords.addClass("style.lang", "", "lang 属性设置或返回元素的语言。\n语法：\nobject.lang=language-code", "");
            // The last entry added before the sorts below.
            propertyWords.addClass("style.title", "", "title 属性设置或返回元素的（咨询性质的）标题。\n语法：\nobject.title=title", "");

            // The lists are sorted only after every entry has been added, so the order of the
            // addClass calls above does not matter for lookup. Entries added after this point
            // would not be in sorted order unless sorted again.
            reservedWords.reservedWords.Sort();
            // Each list is sorted on its own, and entries never move between lists.
            classWords.reservedWords.Sort();
            // With this third sort done, all three lists are in order before the timer below is
            // enabled.
            propertyWords.reservedWords.Sort();

            // A 5 ms interval asks for ticks as fast as possible; a Windows Forms timer cannot
            // really fire that often, and the real rate depends on the system.
            timer1.Interval = 5;
            // The handler is attached before the timer is enabled, so no tick can arrive without a
            // handler.
            timer1.Tick += new EventHandler(timer1_Tick);
            // Enabling the timer in the constructor starts it at once. Because it is a Forms
            // timer, its ticks are only delivered once the UI message loop is running, which is
            // after construction returns.
            timer1.Enabled = true;
        }
        #endregion
    }
}
