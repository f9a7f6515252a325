/*
 * A test form for JsEditor2. button1 places an editor in the lower panel and fills it with a fixed
 * JavaScript sample. button2 times setting that text back into the editor plus a call to analyze,
 * then prints the TimerEnd result to the console. Both click handlers and the close handler share
 * the single editor field, so button2 does nothing until button1 has been clicked at least once.
 */
using System;
using System.Windows.Forms;
using JalvaLia;
using PelneRen;

namespace EBuilder {
    public class EditorTest : Form {
        private Panel panel1;
        private Panel panel2;
        private Button button1;
        private Button button2;
        /// <summary>
        /// Stays null until the first button1 click. button2_Click and the close handler test for
        /// null before using it.
        /// </summary>
        private JsEditor2 editor = null;
        private System.ComponentModel.IContainer components = null;
        public EditorTest() {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e) {
            // Each click makes a new editor on panel2 in place of the previous one, which is
            // disposed; the last is disposed on close.
            if (editor != null) editor.dispose();
            editor = new JsEditor2();
            // panel2 is docked to fill the form below the button bar, so the editor takes up all
            // of the space under the buttons.
            editor.parent = panel2;
            // The sample is a multi-line script: a constructor that writes bytes, words and
            // length-prefixed strings into a text buffer as hex, followed by a global instance. It
            // gives the editor real code to show and gives button2 real code to analyze.
            editor.text = "var g5 = { };\nvar g6 = { };\nvar g7 = { };\nfunction StringData2() {\n    this.buffi = \"\";\n    this.buffo = \"\";\n    this.sp = 0;\n    this.clear = function () {\n        this.buffi = \"\";\n        this.buffo = \"\";\n        this.sp = 0;\n    }\n    this.appendByte = function (value) { //增加一个字节\n        if ((value < 0) || (value >= 0xff)) {\n            value = value & 0xff;\n        }\n        value = value.toString(16);\n        if (value.length == 1) {\n            value = \"0\" + value;\n        }\n        this.buffo = this.buffo + value;\n    }\n    this.appendWord = function (word) {\n        word = word & 0xffff;\n        this.appendByte(word & 0xff);\n        this.appendByte(word >> 8);\n    }\n    this.appendInt32 = function (int32) {\n        this.appendWord(int32 & 0xffff);\n        this.appendWord(int32 >>> 16);\n    }\n    this.appendString8 = function (str) {\n        if (str == null) {\n            str = \"\";\n        }\n        str = str.substring(0, Math.min(str.length, 0xff));\n        this.appendByte(str.length);\n        this.buffo = this.buffo + str;\n    }\n    this.appendString16 = function (str) {\n        if (str == null) {\n            str = \"\";\n        }\n        str = str.substring(0, Math.min(str.length, 0xffff));\n        this.appendWord(str.length);\n        this.buffo = this.buffo + str;\n    }\n    this.appendString32 = function (str) {\n        if (str == null) {\n            str = \"\";\n        }\n        this.appendInt32(str.length);\n        this.buffo = this.buffo + str;\n    }\n    this.readByte = function () {\n        if (this.sp + 1 >= this.buffi.length) {\n            this.sp = this.buffi.length;\n            return 0;\n        }\n        var s = this.buffi.substr(this.sp, 2);\n        this.sp += 2;\n        return parseInt(s, 16);\n    }\n    this.readWord = function () {\n        var result = this.readByte();\n        result += (this.readByte() << 8);\n        return result;\n    },\n    this.readInt32 = function () {\n        var result = this.readWord();\n        result = result | (this.readWord() << 16);\n        return result;\n    }\n    this.readString8 = function () {\n        var len = this.readByte();\n        len = Math.min(this.buffi.length - this.sp, len);\n        this.sp += len;\n        return this.buffi.substr(this.sp - len, len);\n    }\n    this.readString16 = function () {\n        var len = this.readWord();\n        len = Math.min(this.buffi.length - this.sp, len);\n        this.sp += len;\n        return this.buffi.substr(this.sp - len, len);\n    }\n    this.readString32 = function () {\n        var len = this.readInt32();\n        len = Math.min(this.buffi.length - this.sp, len);\n        this.sp += len;\n        return this.buffi.substr(this.sp - len, len);\n    },\n    this.appendDataSet = function (sqlResult, fields, rowStart, rowCount) {\n        var f = fields.split(\",\");\n        this.appendWord(f.length);\n        var sp = this.buffo.length;\n        var count = 0;\n        for (var i = 0; i < rowStart; i++) {\n            if (!db.read(sqlResult)) break;\n        }\n        for (var i = 0; i < rowCount; i++) {\n            if (!db.read(sqlResult)) break;\n            count++;\n            for (var j=0; j<f.length; j++) {\n                this.appendString16(db.getString(sqlResult, f[j]));\n            }\n        }\n        var data = this.buffo.substr(sp, this.buffo.length);\n        this.buffo = this.buffo.substr(0, sp);\n        this.appendWord(count);\n        this.buffo = this.buffo + data;\n        return count;\n    }\n    this.appendWsDataSet = function (wsDataSet, tableIndex, fields, rowStart, rowCount) {\n        var ws = new StringData2();\n        ws.buffi = wsDataSet;\n        var i, j, k, count;\n        var tableCount = ws.readWord();\n        for (i=0; i<tableIndex; i++) {\n            count = ws.readWord()*(ws.readWord()+1);\n            for (j = 0; j < count; j++) ws.readString16();\n        }\n        var f = fields.split(\",\");\n        this.appendWord(f.length);\n        var sp = this.buffo.length;\n        count = 0;\n        var x = ws.readWord();\n        var y = ws.readWord();\n        var cols = new Array();\n        for (i = 0; i < x; i++) {\n            cols.push(ws.readString16());\n        }\n        for (i = 0; i < rowStart; i++) {\n            for (j = 0; j < x; j++) {\n                ws.readString16();\n            }\n        }\n        for (i = 0; i < f.length; i++) {\n            f[i] = f[i].toLowerCase();\n        }\n        var col = new Array();\n        for (i = 0; i < rowCount; i++) {\n            if (i >= y) break;\n            count++;\n            col.length = 0;\n            for (j = 0; j < x; j++) {\n                col.push(ws.readString16());\n            }\n            for (j = 0; j < f.length; j++) {\n                for (k = 0; k < cols.length; k++) {\n                    if (cols[k].toLowerCase() == f[j]) {\n                        this.appendString16(col[k]);\n                        break;\n                    }\n                }\n                if (k >= cols.length) {\n                    this.appendString16(\"\");\n                }\n            }\n        }\n        var data = this.buffo.substr(sp, this.buffo.length);\n        this.buffo = this.buffo.substr(0, sp);\n        this.appendWord(count);\n        this.buffo = this.buffo + data;\n        return count;\n    }\n    this.appendFields = function (fields) {\n        var f = fields.split(\",\");\n        this.appendWord(f.length);\n        this.appendWord(1);\n        for (var i=0; i<f.length; i++) {\n            this.appendString16(f[i]);\n        }\n        return f.length;\n    }\n}\nvar eio = new StringData2();\n";
            // Moves keyboard focus into the new editor, so typing goes there rather than to the
            // buttons.
            editor.focus();
        }

        /// <summary>
        /// Dispose(bool) below never touches the editor field, so this handler is the only place
        /// the last editor is released. The field is not set back to null here.
        /// </summary>
        private void EditorTest_FormClosed(object sender, FormClosedEventArgs e) {
            if (editor != null) editor.dispose();
        }

        private void EditorTest_KeyPress(object sender, KeyPressEventArgs e) {
        }

        /// <summary>
        /// Returns early when no editor exists yet. Otherwise the timed span covers both the text
        /// assignment and analyze.
        /// </summary>
        private void button2_Click(object sender, EventArgs e) {
            if (editor == null) return;
            TimeFunc.TimerStart();
            // The current text is assigned back to itself. Whatever work the setter does is
            // therefore counted in the timing together with analyze.
            editor.text = editor.text;
            editor.analyze();
            // Prints whatever TimerEnd returns, via its ToString, to the console. The elapsed
            // value is shown nowhere in the form.
            Console.WriteLine(TimeFunc.TimerEnd().ToString());

        }

        /// <summary>
        /// When disposing is true, disposes the components container and then hands off to the Form
        /// base for its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panel1 is docked to the top and holds both buttons; panel2 fills the rest and hosts the
        /// editor. KeyPreview is true, so the form's KeyPress handler sees keys before the focused
        /// control does.
        /// </summary>
        private void InitializeComponent() {
            panel1 = new Panel();
            button2 = new Button();
            button1 = new Button();
            panel2 = new Panel();
            panel1.SuspendLayout();
            SuspendLayout();
            // panel1
            panel1.Controls.Add(button2);
            panel1.Controls.Add(button1);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(1046, 68);
            panel1.TabIndex = 0;
            // button2
            button2.Location = new System.Drawing.Point(120, 26);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(75, 23);
            button2.TabIndex = 1;
            button2.Text = "button2";
            button2.UseVisualStyleBackColor = true;
            button2.Click += new EventHandler(button2_Click);
            // button1
            button1.Location = new System.Drawing.Point(39, 26);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(75, 23);
            button1.TabIndex = 0;
            button1.Text = "button1";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);
            // panel2
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(0, 68);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(1046, 453);
            panel2.TabIndex = 1;
            // EditorTest
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1046, 521);
            Controls.Add(panel2);
            Controls.Add(panel1);
            ImeMode = ImeMode.On;
            KeyPreview = true;
            Name = "EditorTest";
            Text = "EditorTest";
            FormClosed += new FormClosedEventHandler(EditorTest_FormClosed);
            KeyPress += new KeyPressEventHandler(EditorTest_KeyPress);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

    }

}
