// eio：前台（浏览器）和后台（服务端脚本引擎）共用的通信类StringData2，ee.aspx旁边只放这一份。
var g5 = { };
var g6 = { };
var g7 = { };
function StringData2() {
    this.buffi = "";
    this.buffo = "";
    this.sp = 0;
    this.clear = function () {
        this.buffi = "";
        this.buffo = "";
        this.sp = 0;
    }
    this.appendByte = function (value) { //增加一个字节
        if ((value < 0) || (value >= 0xff)) {
            value = value & 0xff;
        }
        value = value.toString(16);
        if (value.length == 1) {
            value = "0" + value;
        }
        this.buffo = this.buffo + value;
    }
    this.appendWord = function (word) {
        word = word & 0xffff;
        this.appendByte(word & 0xff);
        this.appendByte(word >> 8);
    }
    this.appendInt32 = function (int32) {
        this.appendWord(int32 & 0xffff);
        this.appendWord(int32 >>> 16);
    }
    this.appendString8 = function (str) {
        if (str == null) {
            str = "";
        }
        str = str.substring(0, Math.min(str.length, 0xff));
        this.appendByte(str.length);
        this.buffo = this.buffo + str;
    }
    this.appendString16 = function (str) {
        if (str == null) {
            str = "";
        }
        str = str.substring(0, Math.min(str.length, 0xffff));
        this.appendWord(str.length);
        this.buffo = this.buffo + str;
    }
    this.appendString32 = function (str) {
        if (str == null) {
            str = "";
        }
        this.appendInt32(str.length);
        this.buffo = this.buffo + str;
    }
    this.readByte = function () {
        if (this.sp + 1 >= this.buffi.length) {
            this.sp = this.buffi.length;
            return 0;
        }
        var s = this.buffi.substr(this.sp, 2);
        this.sp += 2;
        return parseInt(s, 16);
    }
    this.readWord = function () {
        var result = this.readByte();
        result += (this.readByte() << 8);
        return result;
    },
    this.readInt32 = function () {
        var result = this.readWord();
        result = result + this.readWord() * 65536;
        return result;
    }
    this.readString8 = function () {
        var len = this.readByte();
        len = Math.min(this.buffi.length - this.sp, len);
        this.sp += len;
        return this.buffi.substr(this.sp - len, len);
    }
    this.readString16 = function () {
        var len = this.readWord();
        len = Math.min(this.buffi.length - this.sp, len);
        this.sp += len;
        return this.buffi.substr(this.sp - len, len);
    }
    this.readString32 = function () {
        var len = this.readInt32();
        len = Math.min(this.buffi.length - this.sp, len);
        this.sp += len;
        return this.buffi.substr(this.sp - len, len);
    },
    this.readDataSet = function () { //读取appendDataSet打包的结果集：表格宽度、高度，再按行每格一个字符串；返回各行的数组
        var width = this.readWord();
        var height = this.readWord();
        var rows = new Array();
        for (var i = 0; i < height; i++) {
            rows.push(new Array());
            for (var j = 0; j < width; j++) {
                rows[i].push(this.readString16());
            }
        }
        return rows;
    },
    this.appendDataSet = function (sqlResult, fields, rowStart, rowCount) {
        var f = fields.split(",");
        this.appendWord(f.length);
        var sp = this.buffo.length;
        var count = 0;
        for (var i = 0; i < rowStart; i++) {
            if (!db.read(sqlResult)) break;
        }
        for (var i = 0; i < rowCount; i++) {
            if (!db.read(sqlResult)) break;
            count++;
            for (var j=0; j<f.length; j++) {
                this.appendString16(db.getString(sqlResult, f[j]));
            }
        }
        var data = this.buffo.substr(sp, this.buffo.length);
        this.buffo = this.buffo.substr(0, sp);
        this.appendWord(count);
        this.buffo = this.buffo + data;
        return count;
    }
    this.appendWsDataSet = function (wsDataSet, tableIndex, fields, rowStart, rowCount) {
        var ws = new StringData2();
        ws.buffi = wsDataSet;
        var i, j, k, count;
        var tableCount = ws.readWord();
        for (i=0; i<tableIndex; i++) {
            count = ws.readWord()*(ws.readWord()+1);
            for (j = 0; j < count; j++) ws.readString16();
        }
        var f = fields.split(",");
        this.appendWord(f.length);
        var sp = this.buffo.length;
        count = 0;
        var x = ws.readWord();
        var y = ws.readWord();
        var cols = new Array();
        for (i = 0; i < x; i++) {
            cols.push(ws.readString16());
        }
        for (i = 0; i < rowStart; i++) {
            for (j = 0; j < x; j++) {
                ws.readString16();
            }
        }
        for (i = 0; i < f.length; i++) {
            f[i] = f[i].toLowerCase();
        }
        var col = new Array();
        for (i = 0; i < rowCount; i++) {
            if (i >= y) break;
            count++;
            col.length = 0;
            for (j = 0; j < x; j++) {
                col.push(ws.readString16());
            }
            for (j = 0; j < f.length; j++) {
                for (k = 0; k < cols.length; k++) {
                    if (cols[k].toLowerCase() == f[j]) {
                        this.appendString16(col[k]);
                        break;
                    }
                }
                if (k >= cols.length) {
                    this.appendString16("");
                }
            }
        }
        var data = this.buffo.substr(sp, this.buffo.length);
        this.buffo = this.buffo.substr(0, sp);
        this.appendWord(count);
        this.buffo = this.buffo + data;
        return count;
    }
    this.appendFields = function (fields) {
        var f = fields.split(",");
        this.appendWord(f.length);
        this.appendWord(1);
        for (var i=0; i<f.length; i++) {
            this.appendString16(f[i]);
        }
        return f.length;
    }
}
var eio = new StringData2();
