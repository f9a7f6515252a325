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
    var t = e && e.changedTouches ? e.changedTouches[0] : e;   //触摸事件取离开的手指坐标
    if (name == "onValueChange") div.ev[name](div, div.checkValue);
    else div.ev[name](div, e, t ? t.clientX : 0, t ? t.clientY : 0);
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
        div.label = eb.addLabel(div, p.text, p.hAlign, p.vAlign);
    }
    if (input) {
        input.style.cssText += "position:absolute;left:0;top:0;width:100%;height:100%;box-sizing:border-box;border:none;background:transparent;resize:none;";
        div.input = input;
        div.appendChild(input);
    }

    eb.addEvent(div, "click", function (e) {
        if (type == "CheckBox") {
            ee.setCheckBoxValue(div, div.checkValue == "1" ? "0" : "1");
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

    eb.loadImage(div);
    for (var i = 0; i < 2; i++) if (p[eb.aniKeys[i] + "AutoStart"] == "true") ee.showAni(div, i);

    parent.appendChild(div);
    window[name] = div;
    return div;
};

// 设置一个panel的text值
ee.setText = function (panel, text) {
    panel.p.text = text;
    if (panel.label) panel.label.textContent = text;
    if (panel.ev.onUpdate) panel.ev.onUpdate(panel, text);     //TableTitleItem、TableBodyItem的单元格文本更新事件
};

// 获取editControl的用户输入值
ee.getEditText = function (editControl) {
    return editControl.input.value;
};

// post到本页面的ee.aspx（给出url时post到url），query为_T_或_F_参数，done(回复文本)
eb.postTo = function (query, body, done, url) {
    var x = new XMLHttpRequest();
    x.open("POST", url || ee.eeUrl + "?_L_=" + encodeURIComponent(ee.pageUrl) + "&" + query);
    x.onload = function () { if (done) done(x.responseText); };
    x.send(body);
};

// 开始执行一个事务集：浏览器端执行script1，eio.buffo发到服务端（或ee.postUrl给出的url）执行script2，回复放入eio.buffi后执行script3
ee.post = function (taskSetName, param, url) {
    var t = ee.taskSet[taskSetName];
    eio.clear();
    t.script1(param);
    eb.postTo("_T_=" + encodeURIComponent(taskSetName), eio.buffo, function (reply) {
        eio.clear();
        eio.buffi = reply;
        t.script3(param);
    }, url);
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

// ======== 动画：控件的动画1（aniXxx属性）、动画2（ani2Xxx属性），ee.showAni、ee.showPanel、eb.setAni ========
// 动画方案的属性前缀和事件名前缀，按aniIndex取；一次动画的毫秒数
eb.aniKeys = ["ani", "ani2"];
eb.aniEvents = ["onAni", "onAni2"];
eb.aniTime = 500;

// 动画常用的插值算法，pos为0-1区间的位置值，返回0-1区间的插值（与库中的Etc.getInterpolation相同）
eb.getInterpolation = function (name, pos) {
    pos = Math.max(0, Math.min(1, pos));
    if (name == "slowDown") return 1 - (1 - pos) * (1 - pos);
    if (name == "accUp") return pos * pos;
    if (name == "accSlow") return (1 - Math.cos(pos * Math.PI)) / 2;
    if (name != "bonus") return pos;
    //弹球：每段为[段的结束位置,段的中点,段的最低值]
    var k = [[1 / 2.75, 0, 0], [2 / 2.75, 1.5 / 2.75, 0.75], [2.5 / 2.75, 2.25 / 2.75, 0.9375], [2, 2.625 / 2.75, 0.984375]];
    for (var i = 0; pos >= k[i][0]; i++);
    pos -= k[i][1];
    return 7.5625 * pos * pos + k[i][2];
};

// 设置div的半透明指数（与alpha属性相同）：0不透明,1全透明
eb.setAlpha = function (div, value) {
    div.style.opacity = 1 - value;
};

// 为一个panel设置动画方案（动画1）：alpha、pos、size为动画属性的取值（如"appear"），delay为延迟的毫秒数，autoShow则立即播放
eb.setAni = function (panel, alpha, pos, size, delay, autoShow, sutoHide) {
    var p = panel.p;
    p.aniAlpha = alpha;
    p.aniPos = pos;
    p.aniSize = size;
    p.aniDelay = delay;
    p.aniAutoHide = String(sutoHide);
    if (autoShow) ee.showAni(panel, 0);
};

// 按照aniIndex（默认0）指示的动画方案播放动画；属性值为"代码:说明"
ee.showAni = function (panel, aniIndex) {
    var p = panel.p, k = eb.aniKeys[aniIndex || 0];
    var code = function (name) { return String(p[k + name]).split(":")[0]; };
    eb.playAni(panel, code("Alpha"), code("Pos"), code("Size"), parseInt(p[k + "Delay"]) || 0, p[k + "AutoHide"] == "true", eb.aniEvents[aniIndex || 0]);
};

// 此函数已经被showAni取代。动画形式显示一个panel，style为eeShowStyle中的一种alpha、位置或大小动画
ee.showPanel = function (c, style) {
    eb.playAni(c, style, style, style, 0, false, null);
};
var eeShowStyle = {};
("whiteAlpha,appear,disappear,lockCenter,leftBonus,topBonus,rightBonus,bottomBonus,leftFlyIn,topFlyIn,rightFlyIn,bottomFlyIn,jump," +
    "leftFlyOut,rightFlyOut,topFlyOut,bottomFlyOut,tinyZoom,tinyZoomOut,tinyExpand,tinyExtract,pointAppear,pointDisappear").split(",").forEach(function (n) { eeShowStyle[n] = n; });

// 动画中大小动画的缩放比例，t为0-1的进度
eb.aniScale = {
    tinyZoom: function (t) { return 1 + 0.1 * Math.sin(Math.PI * t); },
    tinyZoomOut: function (t) { return 1 - 0.1 * Math.sin(Math.PI * t); },
    tinyExpand: function (t) { return 1 + 0.1 * eb.getInterpolation("slowDown", t); },
    tinyExtract: function (t) { return 1.1 - 0.1 * eb.getInterpolation("slowDown", t); },
    pointAppear: function (t) { return eb.getInterpolation("slowDown", t); },
    pointDisappear: function (t) { return 1 - eb.getInterpolation("accUp", t); }
};

// 播放动画：延迟delay毫秒后显示div，触发ev+"Start"，在eb.aniTime毫秒内按alpha、pos、size变化透明度、位移和缩放；
// 结束时停在最后一帧（autoHide则隐藏并复原），触发ev+"End"。同一div上新的动画开始时停止正在播放的
eb.playAni = function (div, alpha, pos, size, delay, autoHide, ev) {
    setTimeout(function () {
        var s = div.style, white = null, t0 = Date.now();
        clearTimeout(div.aniTimer);
        if (div.aniWhite) div.removeChild(div.aniWhite);
        div.aniWhite = null;
        s.transform = s.opacity = "";
        ee.setVisible(div, true);
        var r = div.getBoundingClientRect(), side = /^(left|top|right|bottom)(Bonus|FlyIn|FlyOut)$/.exec(pos);
        var dist = side ? { left: -r.right, top: -r.bottom, right: window.innerWidth - r.left, bottom: window.innerHeight - r.top }[side[1]] : 0;
        var across = side && (side[1] == "left" || side[1] == "right");
        if (alpha == "whiteAlpha") {
            white = div.aniWhite = eb.createDiv(div);
            white.style.cssText += "left:0;top:0;width:100%;height:100%;background:#fff;z-index:10000;";
        }
        s.transformOrigin = pos == "lockCenter" ? "center" : "left top";
        if (ev) eb.fire(div, ev + "Start");
        var step = function () {
            var t = Math.min(1, (Date.now() - t0) / eb.aniTime), d = 0;
            if (side) d = dist * (side[2] == "FlyOut" ? eb.getInterpolation("accUp", t) : 1 - eb.getInterpolation(side[2] == "Bonus" ? "bonus" : "slowDown", t));
            if (pos == "jump") d = -r.height / 2 * Math.sin(Math.PI * t);
            s.transform = "translate(" + (across ? d : 0) + "px," + (across ? 0 : d) + "px) scale(" + (eb.aniScale[size] ? eb.aniScale[size](t) : 1) + ")";
            if (alpha == "appear") eb.setAlpha(div, 1 - t);
            if (alpha == "disappear") eb.setAlpha(div, t);
            if (white) eb.setAlpha(white, t);
            if (t < 1) {
                div.aniTimer = setTimeout(step, 20);
                return;
            }
            if (white) div.removeChild(white);
            div.aniWhite = null;
            if (autoHide) {
                ee.setVisible(div, false);
                s.transform = s.opacity = "";
            }
            if (ev) eb.fire(div, ev + "End");
        };
        step();
    }, delay);
};

// ======== 事件：背景图片载入（onImageLoad），触摸屏滑动（divRoot的onSlideUp/Down/Left/Right） ========
// 背景图片载入完成时触发onImageLoad
eb.loadImage = function (div) {
    if (!div.p.backgroundImg) return;
    var img = new Image();
    img.onload = function () { eb.fire(div, "onImageLoad"); };
    img.src = div.p.backgroundImg;
};

// 手指按下到离开移动超过eb.slideSize像素为一次滑动，按主要方向触发divRoot的事件
eb.slideSize = 30;
eb.touchStart = function (e) {
    eb.touch = e.changedTouches[0];
};
eb.touchEnd = function (e) {
    var t = e.changedTouches[0], dx = t.clientX - eb.touch.clientX, dy = t.clientY - eb.touch.clientY;
    if (Math.max(Math.abs(dx), Math.abs(dy)) < eb.slideSize) return;
    eb.fire(divRoot, Math.abs(dx) > Math.abs(dy) ? (dx < 0 ? "onSlideLeft" : "onSlideRight") : (dy < 0 ? "onSlideUp" : "onSlideDown"), e);
};

// 对触摸信号的响应处理开关，默认关闭
eb.setTouchEnabled = function (enabled) {
    var f = enabled ? eb.addEvent : eb.removeEvent;
    f(document, "touchstart", eb.touchStart, false);
    f(document, "touchend", eb.touchEnd, false);
};

// ======== 页面脚本的其余函数和全局变量（脚本编辑器的帮助） ========
// 各函数之间共用的全局变量
var g5 = {}, g6 = {}, g7 = {};

// 根据pagePath（如/projectName/pageName）获取页面的url
ee.getUrl = function (pagePath) {
    return ee.eeUrl + "?_L_=" + encodeURI(pagePath);
};

// 本页的URL参数，没有时为null
ee.getQueryString = function (paramName) {
    return new URLSearchParams(window.location.search).get(paramName);
};

// 给editControl设置一个用户输入值
ee.setEditText = function (editControl, text) {
    editControl.input.value = text;
};

// 获取panel控件的text值
ee.getText = function (panel) {
    return panel.p.text;
};

// 设置一个panel的文本颜色，color与fontColor属性相同为"rrggbb"
ee.setTextColor = function (panel, color) {
    panel.p.fontColor = color;
    panel.style.color = "#" + color;
};

// 设置一个panel是否可见
ee.setVisible = function (panel, visible) {
    panel.style.display = visible ? "" : "none";
};

// 给一个控件设置背景图片，imgMode与backgroundImgMode属性相同（trim、fill、stretch、center、normal）
ee.setImage = function (panel, imgUrl, imgMode, alt, title) {
    var p = panel.p;
    p.backgroundImg = imgUrl;
    p.backgroundImgMode = imgMode;
    p.imgAlt = alt;
    p.imgTitle = panel.title = title;
    eb.setState(panel, panel.checkValue == "1" ? "1" : "");
    eb.loadImage(panel);
};

// 重定向一个事务集到url：script1写入的eio.buffo post到url，回复交给script3
ee.postUrl = function (taskSetName, url) {
    ee.post(taskSetName, undefined, url);
};

// 设置一个checkBox控件的状态，一般为0,1
ee.setCheckBoxValue = function (checkBox, value) {
    checkBox.checkValue = String(value);
    eb.setState(checkBox, checkBox.checkValue == "1" ? "1" : "");
};

// 判断object是否为空，包括undefined和null
eb.isEmpty = function (object) {
    return object === undefined || object === null || object === "";
};

// 在父div下创建一个悬浮div（tag给出时创建该元素）
eb.createDiv = function (parent, tag) {
    var div = document.createElement(tag || "div");
    div.style.position = "absolute";
    parent.appendChild(div);
    return div;
};

// 在parent下创建一个悬浮img控件
eb.createImg = function (parent, imgUrl) {
    var img = eb.createDiv(parent, "img");
    img.src = imgUrl;
    return img;
};

// 设置一个img控件的位置和大小
eb.setImgRect = function (img, x, y, width, height) {
    var s = img.style;
    s.left = x + "px";
    s.top = y + "px";
    s.width = width + "px";
    s.height = height + "px";
};

// 浏览器cookie：expHours小时后失效
eb.setCookie = function (key, value, expHours) {
    document.cookie = encodeURIComponent(key) + "=" + encodeURIComponent(value) + ";path=/;expires=" + new Date(Date.now() + expHours * 3600000).toUTCString();
};

// 没有时为null
eb.getCookie = function (key) {
    var a = document.cookie.split("; ");
    for (var i = 0; i < a.length; i++) {
        if (a[i].split("=")[0] == encodeURIComponent(key)) return decodeURIComponent(a[i].substr(a[i].indexOf("=") + 1));
    }
    return null;
};

eb.delCookie = function (key) {
    eb.setCookie(key, "", -1);
};

eb.removeEvent = function (elm, evType, fn, useCapture) {
    elm.removeEventListener(evType, fn, useCapture);
};

// div内部的文本层：hAlign为left、center、right，vAlign为top、center、bottom
eb.addLabel = function (div, text, hAlign, vAlign) {
    var label = document.createElement("div");
    label.style.cssText = "position:absolute;left:0;top:0;width:100%;height:100%;display:flex;white-space:pre-wrap;";
    label.style.justifyContent = { left: "flex-start", center: "center", right: "flex-end" }[hAlign];
    label.style.alignItems = { top: "flex-start", center: "center", bottom: "flex-end" }[vAlign];
    label.style.textAlign = hAlign;
    label.textContent = text;
    div.appendChild(label);
    return label;
};

// 创建panel：bgColor为"rrggbb"，其余属性取设计器中Panel的默认值；panel也是以name命名的全局变量
function createPanel(parent, name, bgColor, left, top, width, height) {
    return eb.createControl(parent, name, "Panel", { left: left, top: top, width: width, height: height, backgroundColor: bgColor, bgColorEnabled: "true", alpha: 0,
        text: "", fontFamily: "宋体", fontSize: 9, fontColor: "000000", hAlign: "center", vAlign: "center", cursor: "auto" }, {});
}

// 给一个div增加内部文本：font字体，size大小（pt），color为"rrggbb"，weight为normal、bold
function addText(div, text, hAlign, vAlign, font, size, color, weight) {
    var label = eb.addLabel(div, text, hAlign, vAlign), s = label.style;
    s.fontFamily = font;
    s.fontSize = size + "pt";
    s.color = "#" + color;
    s.fontWeight = weight;
    return label;
}

// 给div增加一个点击跳转链接，并把div的光标改为手形
function addLink(div, url) {
    div.style.cursor = "pointer";
    eb.addEvent(div, "click", function () { window.location.href = url; });
}
