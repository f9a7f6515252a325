// eengine.js：ee.aspx页面在浏览器端的部分。按服务端生成的属性创建控件（位置、大小、背景、文字），并挂上控件的事件。
var eb = {};
var ee = {};
ee.taskSet = {};    // 任务集在浏览器端的script1、script3，由页面生成

eb.addEvent = function (elm, evType, fn, useCapture) {
    elm.addEventListener(evType, fn, useCapture);
};

// "rrggbb"加上半透明指数alpha（0不透明,1全透明）转为css颜色
eb.color = function (value, alpha) {
    var v = parseInt(value, 16);
    return "rgba(" + ((v >> 16) & 255) + "," + ((v >> 8) & 255) + "," + (v & 255) + "," + (1 - alpha) + ")";
};

// 背景图片模式：trim盖满，fill完整放入，stretch拉伸，center居中原大小，normal左上角原大小
eb.imgSize = { trim: "cover", fill: "contain", stretch: "100% 100%", center: "auto", normal: "auto" };

// 按状态设置背景和文字颜色：""普通，"1"鼠标经过（CheckBox为已勾选），"2"鼠标压下
eb.setState = function (div, n) {
    var p = div.p, s = div.style, mode = p["backgroundImgMode" + n];
    s.backgroundColor = p["bgColorEnabled" + n] == "true" ? eb.color(p["backgroundColor" + n], parseFloat(p.alpha)) : "transparent";
    s.backgroundImage = p["backgroundImg" + n] ? "url(\"" + p["backgroundImg" + n] + "\")" : "none";
    s.backgroundRepeat = "no-repeat";
    s.backgroundSize = eb.imgSize[mode] || "auto";
    s.backgroundPosition = mode == "normal" ? "left top" : "center";
    if (p["fontColor" + n]) s.color = "#" + p["fontColor" + n];
};

// Button的状态，压下时按downX、downY偏移
eb.buttonState = function (div, n, dx, dy) {
    eb.setState(div, n);
    div.style.left = (parseInt(div.p.left) + parseInt(dx)) + "px";
    div.style.top = (parseInt(div.p.top) + parseInt(dy)) + "px";
};

// 执行控件的事件代码
eb.fire = function (div, name, e) {
    if (!div.ev[name]) return;
    if (name == "onValueChange") div.ev[name](div, div.checkValue);
    else div.ev[name](div, e, e ? e.clientX : 0, e ? e.clientY : 0);
};

// 在parent中创建一个控件：p为控件属性，ev为控件的事件函数；控件也是以其名字命名的全局变量
eb.createControl = function (parent, name, type, p, ev) {
    var div = document.createElement("div");
    var s = div.style;
    var input = null;
    div.p = p;
    div.ev = ev;
    s.position = "absolute";
    s.left = p.left + "px";
    s.top = p.top + "px";
    s.width = p.width + "px";
    s.height = p.height + "px";
    s.overflow = p.autoScroll == "true" ? "auto" : "hidden";
    if (p.cursor != "auto") s.cursor = p.cursor;
    else if (type == "Link" || type == "Button" || type == "CheckBox") s.cursor = "pointer";
    if (p.visible == "false") s.display = "none";
    if (p.imgTitle) div.title = p.imgTitle;
    s.fontFamily = p.fontFamily;
    s.fontSize = (p.fontSizeAuto > 0 ? Math.floor(Math.min(window.innerWidth, window.innerHeight) * 3 / p.fontSizeAuto / 4) : p.fontSize) + "pt";
    s.fontWeight = p.fontBold == "true" ? "bold" : "normal";
    s.fontStyle = p.fontItalic == "true" ? "italic" : "normal";
    s.textDecoration = p.fontUnderline == "true" ? "underline" : "none";
    s.color = "#" + p.fontColor;
    div.checkValue = p.checkValue;
    eb.setState(div, type == "CheckBox" && p.checkValue == "1" ? "1" : "");

    if (type == "Edit") {
        input = document.createElement(p.multiLine == "true" ? "textarea" : "input");
        if (p.multiLine != "true") input.type = p.inputPassword == "true" ? "password" : "text";
        input.value = p.inputText;
        if (p.inputHint == "true") input.placeholder = p.text;
        input.style.fontFamily = p.inputFont;
        input.style.fontSize = p.inputFontSize + "pt";
        input.style.color = "#" + p.inputFontColor;
        input.style.fontWeight = p.inputFontBold == "true" ? "bold" : "normal";
        eb.addEvent(input, "focus", function (e) { eb.fire(div, "onFocus", e); });
        eb.addEvent(input, "blur", function (e) { eb.fire(div, "onFocusLost", e); });
        eb.addEvent(input, "input", function (e) { eb.fire(div, "onChange", e); });
    }
    else if (type == "FileUpload") {
        input = document.createElement("input");
        input.type = "file";
        div.start = function () { eb.upload(div, name); };
        div.stop = function () { eb.postTo("_F_=S", null); };
        eb.addEvent(input, "change", function () { if (p.autoUpload == "true") div.start(); });
    }
    else {
        div.label = document.createElement("div");
        div.label.style.cssText = "position:absolute;left:0;top:0;width:100%;height:100%;display:flex;white-space:pre-wrap;";
        div.label.style.justifyContent = { left: "flex-start", center: "center", right: "flex-end" }[p.hAlign];
        div.label.style.alignItems = { top: "flex-start", center: "center", bottom: "flex-end" }[p.vAlign];
        div.label.style.textAlign = p.hAlign;
        div.label.textContent = p.text;
        div.appendChild(div.label);
    }
    if (input) {
        input.style.cssText += "position:absolute;left:0;top:0;width:100%;height:100%;box-sizing:border-box;border:none;background:transparent;resize:none;";
        div.input = input;
        div.appendChild(input);
    }

    eb.addEvent(div, "click", function (e) {
        if (type == "CheckBox") {
            div.checkValue = div.checkValue == "1" ? "0" : "1";
            eb.setState(div, div.checkValue == "1" ? "1" : "");
            eb.fire(div, "onValueChange", e);
        }
        eb.fire(div, "onClick", e);
        if (type == "Link" && p.url) window.location.href = p.url;
    });
    eb.addEvent(div, "mouseenter", function (e) {
        if (type == "Button") eb.setState(div, "1");
        eb.fire(div, "onMouseEnter", e);
    });
    eb.addEvent(div, "mouseleave", function (e) {
        if (type == "Button") eb.buttonState(div, "", 0, 0);
        eb.fire(div, "onMouseLeave", e);
    });
    eb.addEvent(div, "mousedown", function (e) {
        if (type == "Button") eb.buttonState(div, "2", p.downX, p.downY);
        eb.fire(div, "onMouseDown", e);
    });
    eb.addEvent(div, "mouseup", function (e) {
        if (type == "Button") eb.buttonState(div, "1", 0, 0);
        eb.fire(div, "onMouseUp", e);
    });
    eb.addEvent(div, "mousemove", function (e) { eb.fire(div, "onMouseMove", e); });

    parent.appendChild(div);
    window[name] = div;
    return div;
};

// 设置一个panel的text值
ee.setText = function (panel, text) {
    panel.p.text = text;
    if (panel.label) panel.label.textContent = text;
};

// 获取editControl的用户输入值
ee.getEditText = function (editControl) {
    return editControl.input.value;
};

// post到本页面的ee.aspx，query为_T_或_F_参数，done(回复文本)
eb.postTo = function (query, body, done) {
    var x = new XMLHttpRequest();
    x.open("POST", ee.eeUrl + "?_L_=" + encodeURIComponent(ee.pageUrl) + "&" + query);
    x.onload = function () { if (done) done(x.responseText); };
    x.send(body);
};

// 开始执行一个事务集：浏览器端执行script1，eio.buffo发到服务端执行script2，回复放入eio.buffi后执行script3
ee.post = function (taskSetName, param) {
    var t = ee.taskSet[taskSetName];
    eio.clear();
    t.script1(param);
    eb.postTo("_T_=" + encodeURIComponent(taskSetName), eio.buffo, function (reply) {
        eio.clear();
        eio.buffi = reply;
        t.script3(param);
    });
};

// FileUpload上传选中的文件：onUploadStartC（return则取消），post文件（_F_=U），
// 再轮询进度（_F_=P）：回复pos+当前+总数、complete+eio或者kill+错误原因
eb.upload = function (div, name) {
    var file = div.input.files[0];
    if (!file) return;
    var filePath = div.input.value, fileName = file.name;
    var fileExt = fileName.lastIndexOf(".") >= 0 ? fileName.substr(fileName.lastIndexOf(".") + 1) : "";
    var fire = function (n, a, b) { if (div.ev[n]) return div.ev[n](div, filePath, fileName, fileExt, a, b); return true; };
    var poll = function () {
        eb.postTo("_F_=P", null, function (reply) {
            var r = new StringData2();
            r.buffi = reply;
            var s = r.readString8();
            if (s == "pos") {
                fire("onUploadProgress", r.readInt32(), r.readInt32());
                setTimeout(poll, 200);
            }
            else if (s == "complete") {
                eio.clear();
                eio.buffi = r.readString16();
                fire("onUploadCompleteC");
            }
            else if (s == "kill") fire("onUploadError", 1, r.readString8());
        });
    };
    eio.clear();
    if (fire("onUploadStartC") !== true) return;
    var form = new FormData();
    form.append("controlName", name);
    form.append("eio", eio.buffo);
    form.append("file", file);
    eb.postTo("_F_=U", form, poll);
};
