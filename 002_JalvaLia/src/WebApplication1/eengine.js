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
    addSkin.apply(null, [div].concat(p["backgroundSkin" + n] || [""]));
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
        if (type == "RichEdit") div.label.contentEditable = "true";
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
    // 布局用的控件树：名字、类型、子控件
    div.name = name;
    div.type = type;
    div.kids = [];
    if (parent.kids) parent.kids.push(div);
    else if (type == "DivRoot") eb.root = div;
    eb.controls[name] = div;
    if (parent.kids && p.dockX != "ratio" && p.dockY != "ratio") eb.positionRatio(div);
    return div;
};

// 设置一个panel的text值
ee.setText = function (panel, text) {
    panel.p.text = text;
    if (panel.label) panel.label.textContent = text;
    if (panel.ev.onUpdate) panel.ev.onUpdate(panel, text);     //TableTitleItem、TableBodyItem的单元格文本更新事件
};

// 获取editControl的用户输入值（RichEdit为可编辑的文本层里的文字）
ee.getEditText = function (editControl) {
    return editControl.input ? editControl.input.value : editControl.label.innerText;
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

// 播放动画：显示div并停在第一帧，延迟delay毫秒后触发ev+"Start"，在eb.aniTime毫秒内按alpha、pos、size变化透明度、位移和缩放；
// 结束时停在最后一帧（autoHide则隐藏并复原），触发ev+"End"。同一div上新的动画开始时停止正在播放（或延迟中）的。
// 位移按div当前的位置算，重新布局（eb.processDock）时重画当前帧
eb.playAni = function (div, alpha, pos, size, delay, autoHide, ev) {
    var s = div.style, white = null, t0 = 0, t = 0;
    clearTimeout(div.aniTimer);
    if (div.aniWhite) div.removeChild(div.aniWhite);
    div.aniWhite = null;
    s.transform = s.opacity = "";
    ee.setVisible(div, true);
    var side = /^(left|top|right|bottom)(Bonus|FlyIn|FlyOut)$/.exec(pos);
    var across = side && (side[1] == "left" || side[1] == "right");
    if (alpha == "whiteAlpha") {
        white = div.aniWhite = eb.createDiv(div);
        white.style.cssText += "left:0;top:0;width:100%;height:100%;background:#fff;z-index:10000;";
    }
    s.transformOrigin = pos == "lockCenter" ? "center" : "left top";
    div.aniFrame = function () {
        s.transform = "";
        var r = div.getBoundingClientRect(), d = 0;
        var dist = side ? { left: -r.right, top: -r.bottom, right: window.innerWidth - r.left, bottom: window.innerHeight - r.top }[side[1]] : 0;
        if (side) d = dist * (side[2] == "FlyOut" ? eb.getInterpolation("accUp", t) : 1 - eb.getInterpolation(side[2] == "Bonus" ? "bonus" : "slowDown", t));
        if (pos == "jump") d = -r.height / 2 * Math.sin(Math.PI * t);
        s.transform = "translate(" + (across ? d : 0) + "px," + (across ? 0 : d) + "px) scale(" + (eb.aniScale[size] ? eb.aniScale[size](t) : 1) + ")";
        if (alpha == "appear") eb.setAlpha(div, 1 - t);
        if (alpha == "disappear") eb.setAlpha(div, t);
        if (white) eb.setAlpha(white, t);
    };
    var step = function () {
        t = Math.min(1, (Date.now() - t0) / eb.aniTime);
        div.aniFrame();
        if (t < 1) {
            div.aniTimer = setTimeout(step, 20);
            return;
        }
        div.aniFrame = null;
        if (white) div.removeChild(white);
        div.aniWhite = null;
        if (autoHide) {
            ee.setVisible(div, false);
            s.transform = s.opacity = "";
        }
        if (ev) eb.fire(div, ev + "End");
    };
    div.aniFrame();
    div.aniTimer = setTimeout(function () {
        t0 = Date.now();
        if (ev) eb.fire(div, ev + "Start");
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
    if (editControl.input) editControl.input.value = text;
    else editControl.label.innerText = text;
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
    eb.setDivRect(img, x, y, width, height);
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

// div内部的文本层：hAlign为left、center、right，vAlign为top、center、bottom。
// 内容上下排列（RichEdit里输入的每一行是一个元素）
eb.addLabel = function (div, text, hAlign, vAlign) {
    var label = document.createElement("div");
    label.style.cssText = "position:absolute;left:0;top:0;width:100%;height:100%;display:flex;flex-direction:column;white-space:pre-wrap;";
    label.style.alignItems = { left: "flex-start", center: "center", right: "flex-end" }[hAlign];
    label.style.justifyContent = { top: "flex-start", center: "center", bottom: "flex-end" }[vAlign];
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

// ==== 布局：停靠、比例、粘滞、最小尺寸、LayoutX/LayoutY、表格和皮肤，和设计器（PageDesign的processDockLayout、
// processTableTitle、refreshCanvas）算出的一样 ====
eb.controls = {};   // 控件名字 -> 控件
eb.root = null;     // divRoot

// 和C#的Convert.ToInt32(double)一样：四舍六入五成双
eb.round = function (v) {
    var f = Math.floor(v), d = v - f;
    return d > 0.5 || (d == 0.5 && f % 2 != 0) ? f + 1 : f;
};

// C#的整数除以2
eb.half = function (v) {
    return Math.trunc(v / 2);
};

// 先序遍历控件c和它的全部子控件
eb.walk = function (c, fn) {
    fn(c);
    for (var i = 0; i < c.kids.length; i++) eb.walk(c.kids[i], fn);
};

eb.rect = function (c) {
    return { x: +c.p.left, y: +c.p.top, w: +c.p.width, h: +c.p.height };
};

// 把r写回控件的属性，返回是否有改变
eb.putRect = function (c, r) {
    var p = c.p, changed = p.left != r.x || p.top != r.y || p.width != r.w || p.height != r.h;
    p.left = r.x;
    p.top = r.y;
    p.width = r.w;
    p.height = r.h;
    return changed;
};

// 子控件中类型为type的前count个（设计器只保留这些）
eb.items = function (c, type, count) {
    var a = [];
    for (var i = 0; i < c.kids.length && a.length < count; i++) {
        if (c.kids[i].type == type) a.push(c.kids[i]);
    }
    return a;
};

// 沿一个方向依次排开items：heavyEnabled为true的按heavy权重分length中其余项（heavyEnabled为false，取自己的大小）剩下的长度，
// 舍入的余数带到下一项；另一个方向的大小为cross。x为true横向（TableTitle、LayoutX），否则纵向（LayoutY）
eb.spread = function (items, length, x, cross) {
    var k = x ? "width" : "height", heavy = 0, carry = 0, pos = 0, i, q, v;
    for (i = 0; i < items.length; i++) {
        if (items[i].p.heavyEnabled == "false") length -= items[i].p[k];
        else heavy += +items[i].p.heavy;
    }
    for (i = 0; i < items.length; i++) {
        q = items[i].p;
        if (q.heavyEnabled == "true") {
            v = q.heavy / heavy * length + carry;
            carry = v - eb.round(v);
            q[k] = eb.round(v);
        }
        q[x ? "height" : "width"] = cross;
        q[x ? "top" : "left"] = 0;
        q[x ? "left" : "top"] = pos;
        pos += +q[k];
    }
};

// 粘滞的一个方向：near、far为bindLeft、bindRight（bindTop、bindBottom），at为参考控件各边的位置，
// m1、m2为本控件两侧的外边距。near移动本控件的近边；far在near为disabled时移动本控件，否则改变大小。返回[位置,大小]
eb.bindAxis = function (near, far, pos, size, at, m1, m2) {
    if (at[near] !== undefined) pos = at[near] + m1;
    if (at[far] !== undefined) {
        if (near == "disabled") pos = at[far] - m2 - size;
        else size = at[far] - m2 - pos;
    }
    return [pos, size];
};

// 一个控件按dockX、dockY、粘滞和最小尺寸定位，TableTitle带着它的tableBody；LayoutX、LayoutY再排列它们的子项。返回是否有改变
eb.dockControl = function (c) {
    var p = c.p, t = c.type;
    if (t == "LayoutXItem" || t == "LayoutYItem") return false;
    var pw = c == eb.root ? window.innerWidth : +c.parentNode.p.width;
    var ph = c == eb.root ? window.innerHeight : +c.parentNode.p.height;
    var r = eb.rect(c), ol = +p.outerLeft, or = +p.outerRight, ot = +p.outerTop, ob = +p.outerBottom;
    var body = t == "TableTitle" && p.tableBody ? eb.controls[p.tableBody] : null, r2 = body ? eb.rect(body) : null;
    var lock = p.lockRatio == "true";
    if (p.dockX == "left") r.x = ol;
    else if (p.dockX == "right") r.x = pw - r.w - or;
    else if (p.dockX == "center") r.x = eb.half(pw - r.w) + eb.half(ol) - eb.half(or);
    else if (p.dockX == "fill") {
        r.x = ol;
        r.w = pw - ol - or;
        if (lock) r.h = eb.round(r.w * p.sizeRatio);
    }
    else if (p.dockX == "ratio" && c != eb.root) {
        if (lock) {
            r.w = eb.round(Math.min(p.widthRatio * pw, p.heightRatio * ph / p.sizeRatio));
            r.x = eb.round((+p.leftRatio + p.widthRatio / 2) * pw - eb.half(r.w));
        }
        else {
            r.x = eb.round(p.leftRatio * pw);
            r.w = eb.round(p.widthRatio * pw);
        }
    }
    // tableBody紧接在题头下面；fill时题头高度不变，tableBody占其余的高度
    var bh = body ? r2.h : 0;
    if (p.dockY == "top") r.y = ot;
    else if (p.dockY == "bottom") r.y = ph - r.h - bh - ob;
    else if (p.dockY == "center") r.y = eb.half(ph - r.h - bh);
    else if (p.dockY == "fill") {
        r.y = ot;
        if (body) r2.h = ph - r.h - ot - ob;
        else r.h = ph - ot - ob;
    }
    else if (p.dockY == "ratio" && c != eb.root) {
        if (lock) {
            r.h = eb.round(Math.min(p.heightRatio * ph, p.widthRatio * pw * p.sizeRatio));
            r.y = eb.round((+p.topRatio + p.heightRatio / 2) * ph - eb.half(r.h));
        }
        else {
            r.y = eb.round(p.topRatio * ph);
            r.h = eb.round(p.heightRatio * ph);
        }
    }
    if (body && /^(top|bottom|center|fill)$/.test(p.dockY)) r2.y = r.y + r.h;
    if (p.dockY == "center") r.y += eb.half(ot) - eb.half(ob);

    var b = p.bindControl ? eb.controls[p.bindControl] : null;
    if (b) {
        var r4 = eb.rect(b);
        var a = eb.bindAxis(p.bindLeft, p.bindRight, r.x, r.w, { left: r4.x, center: r4.x + eb.half(r4.w), right: r4.x + r4.w }, ol, or);
        r.x = a[0];
        r.w = a[1];
        a = eb.bindAxis(p.bindTop, p.bindBottom, r.y, r.h, { top: r4.y, center: r4.y + eb.half(r4.h), bottom: r4.y + r4.h }, ot, ob);
        r.y = a[0];
        r.h = a[1];
    }
    // 最小尺寸在停靠和粘滞之后；带tableBody时minHeight限制的是tableBody
    var mw = +p.minWidth, mh = +p.minHeight;
    if (mw > 0 && r.w < mw) r.w = mw;
    if (body && mw > 0 && r2.w < mw) r2.w = mw;
    if (mh > 0 && (body ? r2 : r).h < mh) (body ? r2 : r).h = mh;

    var changed = eb.putRect(c, r);
    if (body) changed = eb.putRect(body, r2) || changed;
    if (t == "LayoutX") eb.spread(eb.items(c, "LayoutXItem", p.fieldCount), r.w, true, r.h);
    if (t == "LayoutY") eb.spread(eb.items(c, "LayoutYItem", p.fieldCount), r.h, false, r.w);
    return changed;
};

// TableTitle：各列按权重分宽度；tableBody的行平分它的高度（dynamicMode为固定行高），每格对齐到所在的列；
// lockTableBody时tableBody在题头正下方，宽度一致
eb.layoutTable = function (c) {
    if (c.type != "TableTitle") return;
    var p = c.p, cols = eb.items(c, "TableTitleItem", p.columnCount), body = eb.controls[p.tableBody];
    eb.spread(cols, +p.width, true, +p.height);
    if (!body || !body.cells) return;
    var q = body.p, rowH = body.rowHeight || q.height / q.rowCount, carry = 0, top = 0, v, h;
    for (var r = 0; r < q.rowCount; r++) {
        v = rowH + carry;
        h = eb.round(v);
        carry = v - h;
        for (var i = 0; i < body.cells[r].length && i < cols.length; i++) {
            eb.putRect(body.cells[r][i], { x: cols[i].p.left, y: top, w: cols[i].p.width, h: h });
        }
        top += h;
    }
    if (p.lockTableBody == "true") eb.putRect(body, { x: +p.left, y: +p.top + +p.height, w: +p.width, h: +q.height });
};

// 对页面进行重新布局计算：停靠反复计算到没有改变为止，再排表格，最后放到各控件上。浏览器窗口大小变化时自动调用
eb.processDock = function () {
    if (!eb.root) return;
    var repeat = true;
    while (repeat) {
        repeat = false;
        eb.walk(eb.root, function (c) {
            if (eb.dockControl(c)) repeat = true;
        });
    }
    eb.walk(eb.root, eb.layoutTable);
    eb.walk(eb.root, eb.placeControl);
};
eb.addEvent(window, "resize", function () { eb.processDock(); });

// 把控件放到它记下的位置和大小上，重排内部的皮肤，延迟中或播放中的动画按新位置重画当前帧
eb.placeControl = function (c) {
    eb.setDivRect(c, c.p.left, c.p.top, c.p.width, c.p.height);
    eb.layoutSkin(c);
    if (c.aniFrame) c.aniFrame();
};

// 设置一个div的位置和大小（不调整div内部的皮肤等）
eb.setDivRect = function (div, x, y, width, height) {
    var s = div.style;
    s.left = x + "px";
    s.top = y + "px";
    s.width = Math.max(0, width) + "px";
    s.height = Math.max(0, height) + "px";
};

// 获取一个div的位置和大小：{x, y, width, height}
eb.getDivRect = function (div) {
    var s = div.style;
    return { x: parseFloat(s.left) || 0, y: parseFloat(s.top) || 0, width: parseFloat(s.width) || 0, height: parseFloat(s.height) || 0 };
};

// 记下控件的位置和大小相对父控件的比例（ratio停靠和lockRatio用），同设计器的processPositionRatio；
// 设计器打开页面时对不是ratio停靠的控件都这样算一次，创建控件时也一样
eb.positionRatio = function (c) {
    var p = c.p, pp = c.parentNode.p;
    if (c == eb.root) return;
    p.leftRatio = p.left / pp.width;
    p.topRatio = p.top / pp.height;
    p.widthRatio = p.width / pp.width;
    p.heightRatio = p.height / pp.height;
    p.sizeRatio = p.height / p.width;
};

// 设置控件的位置和大小，记下相对父控件的比例，并重排内部的皮肤和文字（同重新布局，动画按新位置重画当前帧）
ee.setRect = function (panel, x, y, width, height) {
    eb.putRect(panel, { x: x, y: y, w: width, h: height });
    eb.positionRatio(panel);
    eb.placeControl(panel);
};

// 设置停靠方案（dockX、dockY的取值同设计器）并重新布局
eb.setDock = function (panel, dockX, dockY) {
    panel.p.dockX = dockX;
    panel.p.dockY = dockY;
    eb.processDock();
};

// 设置粘滞：参考控件名字和四边的粘滞位置（取值同设计器），并重新布局
eb.setBind = function (panel, bindControlName, bindLeft, bindTop, bindRight, bindBottom) {
    var p = panel.p;
    p.bindControl = bindControlName;
    p.bindLeft = bindLeft;
    p.bindTop = bindTop;
    p.bindRight = bindRight;
    p.bindBottom = bindBottom;
    eb.processDock();
};

// 图片拉伸：把imgW*imgH的背景图片中(sx,sy,sw,sh)的部分拉伸放到div的(dx,dy,dw,dh)处，div即放在这个位置
eb.restretchImg = function (div, imgW, imgH, sx, sy, sw, sh, dx, dy, dw, dh) {
    var kx = dw / sw, ky = dh / sh;
    eb.setDivRect(div, dx, dy, dw, dh);
    div.style.backgroundSize = imgW * kx + "px " + imgH * ky + "px";
    div.style.backgroundPosition = -sx * kx + "px " + -sy * ky + "px";
};

// 给div设置皮肤：skin图片地址（""去掉皮肤），clipMode切分方式（9九宫格：四角原大小，四边沿一个方向拉伸，
// 中间(rx,ry,rw,rh)两个方向拉伸；stretch整张拉伸），imgW、imgH图片大小，(cx,cy,cw,ch)客户区（放文字的区域）
function addSkin(div, skin, clipMode, imgW, imgH, rx, ry, rw, rh, cx, cy, cw, ch) {
    if (div.skinLayer) div.removeChild(div.skinLayer);
    div.skinLayer = null;
    div.skin = skin ? { clipMode: clipMode, imgW: imgW, imgH: imgH, rx: rx, ry: ry, rw: rw, rh: rh, cx: cx, cy: cy, cw: cw, ch: ch } : null;
    if (skin) {
        div.skinLayer = document.createElement("div");
        for (var i = 0; i < (clipMode == "stretch" ? 1 : 9); i++) {
            var piece = document.createElement("div");
            piece.style.cssText = "position:absolute;background-repeat:no-repeat;";
            piece.style.backgroundImage = "url(\"" + skin + "\")";
            div.skinLayer.appendChild(piece);
        }
        div.insertBefore(div.skinLayer, div.firstChild);
    }
    eb.layoutSkin(div);
}

// 设置控件的皮肤（参数同addSkin），鼠标离开等状态恢复时也用这个皮肤
ee.setSkin = function (panel, skin, clipMode, imgW, imgH, rx, ry, rw, rh, cx, cy, cw, ch) {
    panel.p.backgroundSkin = [].slice.call(arguments, 1);
    addSkin.apply(null, arguments);
};

// 按div现在的大小排皮肤的各块，文字（或输入框）放在客户区：客户区随div伸缩，和四边的距离不变（同设计器）
eb.layoutSkin = function (div) {
    var k = div.skin, d = eb.getDivRect(div), inner = div.label || div.input;
    if (k) {
        var nine = k.clipMode != "stretch";
        var sx = nine ? [0, k.rx, k.rx + k.rw, k.imgW] : [0, k.imgW], sy = nine ? [0, k.ry, k.ry + k.rh, k.imgH] : [0, k.imgH];
        var dx = nine ? [0, k.rx, d.width - k.imgW + k.rx + k.rw, d.width] : [0, d.width];
        var dy = nine ? [0, k.ry, d.height - k.imgH + k.ry + k.rh, d.height] : [0, d.height];
        var m = sx.length - 1, pieces = div.skinLayer.childNodes;
        for (var i = 0; i < pieces.length; i++) {
            var a = i % m, b = Math.floor(i / m);
            eb.restretchImg(pieces[i], k.imgW, k.imgH, sx[a], sy[b], sx[a + 1] - sx[a], sy[b + 1] - sy[b], dx[a], dy[b], dx[a + 1] - dx[a], dy[b + 1] - dy[b]);
        }
    }
    if (inner) {
        if (k) eb.setDivRect(inner, k.cx, k.cy, d.width - k.imgW + k.cw, d.height - k.imgH + k.ch);
        else eb.setDivRect(inner, 0, 0, d.width, d.height);
    }
};

// 隐藏panel下所有具有layer属性（layerName）的控件
ee.hideAllLayer = function (panel) {
    eb.walk(panel, function (c) {
        if (c != panel && c.p.layerName) ee.setVisible(c, false);
    });
};

// 根据控件名称获取控件本身
ee.getControl = function (controlName) {
    return eb.controls[controlName];
};

// 复制控件src和它的子控件（表格的新行）
eb.cloneControl = function (parent, src, row) {
    var p = {}, k;
    for (k in src.p) p[k] = src.p[k];
    var div = eb.createControl(parent, src.name + "_" + row, src.type, p, src.ev);
    for (k = 0; k < src.kids.length; k++) eb.cloneControl(div, src.kids[k], row);
    return div;
};

// tableBody设为n行：cells[行][列]，第0行是TableBodyItem，其余的行复制第0行（Panel，文字为空）；0行时第0行隐藏
eb.setRows = function (tableBody, n) {
    var cells = tableBody.cells, i, row;
    while (cells.length > Math.max(n, 1)) {
        row = cells.pop();
        for (i = 0; i < row.length; i++) {
            tableBody.kids.splice(tableBody.kids.indexOf(row[i]), 1);
            tableBody.removeChild(row[i]);
        }
    }
    while (cells.length < n) {
        row = [];
        for (i = 0; i < cells[0].length; i++) {
            row.push(eb.cloneControl(tableBody, cells[0][i], cells.length));
            row[i].type = "Panel";
            ee.setText(row[i], "");
        }
        cells.push(row);
    }
    for (i = 0; i < cells[0].length; i++) cells[0][i].style.display = n > 0 ? "" : "none";
    tableBody.p.rowCount = n;
};

// 初始化tableBody：设计器保存的行（第0行TableBodyItem，其余Panel按列数分行，事件函数用同列第0行的），不够rowCount行的复制第0行补上；
// dynamicMode开始时没有行，行高固定为设计时的行高；否则autoClear时清空数据
eb.initTableBody = function (tableBody) {
    var p = tableBody.p, row0 = [], rest = [], i;
    for (i = 0; i < tableBody.kids.length; i++) (tableBody.kids[i].type == "TableBodyItem" ? row0 : rest).push(tableBody.kids[i]);
    if (row0.length == 0) return;
    tableBody.cells = [row0];
    for (i = 0; i < rest.length; i++) rest[i].ev = row0[i % row0.length].ev;
    for (i = 0; i + row0.length <= rest.length; i += row0.length) tableBody.cells.push(rest.slice(i, i + row0.length));
    if (p.dynamicMode == "true") {
        tableBody.rowHeight = tableBody.rowHeight || p.height / p.rowCount;
        eb.setRows(tableBody, 0);
    }
    else {
        eb.setRows(tableBody, +p.rowCount);
        if (p.autoClear == "true") ee.clearTableData(tableBody);
    }
};

// 设置tableBody的行数并重新布局
ee.tableSetRowCount = function (tableBody, rowCount) {
    eb.setRows(tableBody, rowCount);
    eb.processDock();
};

ee.tableAppendRow = function (tableBody) {
    ee.tableSetRowCount(tableBody, +tableBody.p.rowCount + 1);
};

// 移除第rowIndex行：后面各行的文字上移一行，再去掉最后一行
ee.tableRemoveRow = function (tableBody, rowIndex) {
    var n = +tableBody.p.rowCount;
    for (var r = rowIndex; r < n - 1; r++) {
        for (var c = 0; c < tableBody.cells[r].length; c++) ee.setTableCellText(tableBody, c, r, ee.getTableCellText(tableBody, c, r + 1));
    }
    ee.tableSetRowCount(tableBody, n - 1);
};

ee.getTableCell = function (tableBody, colIndex, rowIndex) {
    return tableBody.cells[rowIndex][colIndex];
};

ee.getTableCellText = function (tableBody, colIndex, rowIndex) {
    return ee.getTableCell(tableBody, colIndex, rowIndex).p.text;
};

// 设置单元格的text值（ee.setText触发单元格的onUpdate事件）
ee.setTableCellText = function (tableBody, colIndex, rowIndex, text) {
    ee.setText(ee.getTableCell(tableBody, colIndex, rowIndex), text);
};

// 从dataset（eio.readDataSet读出的各行）的startIndex行开始写入表格：填不满的格子为空，多出的截断；dynamicMode时行数随数据
ee.setTableData = function (tableBody, dataset, startIndex) {
    startIndex = startIndex || 0;
    if (tableBody.p.dynamicMode == "true") ee.tableSetRowCount(tableBody, Math.max(0, dataset.length - startIndex));
    for (var r = 0; r < tableBody.p.rowCount; r++) {
        for (var c = 0; c < tableBody.cells[r].length; c++) ee.setTableCellText(tableBody, c, r, (dataset[startIndex + r] || [])[c] || "");
    }
};

// 删除tableBody中的所有数据
ee.clearTableData = function (tableBody) {
    ee.setTableData(tableBody, [], 0);
};
