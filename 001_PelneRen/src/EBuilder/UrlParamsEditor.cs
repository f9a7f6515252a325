/*
 * A form that edits a list of URL parameters. The encoded parameter string in buff is read on Load
 * and shown as name/value rows. Each context-menu action changes urlParams, re-encodes it into
 * buff and rebuilds the rows from that string. OK stores urlParams.encode() in result and closes.
 * Cancel closes with result still equal to the incoming buff.
 */
using System;
using System.Windows.Forms;
using Etc;

namespace EBuilder {
    public class UrlParamsEditor : Form {
        /// <summary>
        /// The working encoded string. Every successful edit rewrites it, and refreshListView
        /// decodes it again to draw the rows.
        /// </summary>
        public string buff;
        /// <summary>
        /// Set to buff on Load and replaced only by the OK button. Closing any other way leaves the
        /// original string here.
        /// </summary>
        public string result;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private Etc.UrlParams urlParams = new Etc.UrlParams();
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem a添加ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem d删除ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m修改名字ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem v修改参数值ToolStripMenuItem;
        private System.ComponentModel.IContainer components = null;
        public UrlParamsEditor() {
            InitializeComponent();
        }
        private void UrlParamsEditor_Load(object sender, EventArgs e) {
            result = buff;
            refreshListView();
        }
        /// <summary>
        /// 根据当前内容(buff)刷新列表
        /// </summary>
        private void refreshListView() {
            // Existing rows are reused, text is written only where it differs, and surplus rows
            // are cut from the end. For example, with 5 rows and 3 items, rows 0-2 are updated and
            // rows 4 and 3 are removed.
            urlParams.decode(buff);
            ListViewItem item;
            for (int i = 0; i < urlParams.items.Count; i++) {
                if (i >= listView1.Items.Count) {
                    item = new ListViewItem();
                    listView1.Items.Add(item);
                    // A new ListViewItem already has one sub-item. Adding two more makes sure
                    // SubItems[1] exists for the value column.
                    item.SubItems.Add("");
                    item.SubItems.Add("");
                } else {
                    item = listView1.Items[i];
                }
                if (!item.SubItems[0].Text.Equals(urlParams.items[i].name)) {
                    item.SubItems[0].Text = urlParams.items[i].name;
                }
                if (!item.SubItems[1].Text.Equals(urlParams.items[i].value)) {
                    item.SubItems[1].Text = urlParams.items[i].value;
                }
            }
            while (listView1.Items.Count > urlParams.items.Count) {
                listView1.Items.RemoveAt(listView1.Items.Count - 1);
            }
        }

        private void a添加ToolStripMenuItem_Click(object sender, EventArgs e) {
            string name = PelneRen.Dialog.inputBoxString("输入", "请输入参数名字：            ", "");
            if (name == null) return;
            // append returns an error text. When it is non-empty, it is shown as the message and
            // buff is not re-encoded.
            string err = urlParams.append(name);
            if (err.Length > 0) {
                MessageBox.Show(err);
            } else {
                buff = urlParams.encode();
                refreshListView();
            }
        }

        private void d删除ToolStripMenuItem_Click(object sender, EventArgs e) {
            if (listView1.SelectedItems.Count <= 0) return;
            // Removes by the selected row's index. This relies on the rows being in the same order
            // as urlParams.items, which refreshListView keeps.
            urlParams.items.RemoveAt(listView1.SelectedItems[0].Index);
            buff = urlParams.encode();
            refreshListView();
        }

        private void button2_Click(object sender, EventArgs e) {
            Close();
        }
        /// <summary>
        /// 点击确定按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e) {
            // After any edit, this encoding equals buff. With no edits it comes from what Load
            // decoded.
            result = urlParams.encode();
            Close();
        }

        private void m修改名字ToolStripMenuItem_Click(object sender, EventArgs e) {
            if (listView1.SelectedItems.Count <= 0) return;
            string name = PelneRen.Dialog.inputBoxString("输入", "请输入新的参数名字：            ", listView1.SelectedItems[0].SubItems[0].Text);
            if (name == null) return;
            // The parameter is found by its old name, taken from the selected row's first column.
            // An error text from modifyName is shown instead of applying the change.
            string err = urlParams.modifyName(listView1.SelectedItems[0].SubItems[0].Text, name);
            if (err.Length > 0) {
                MessageBox.Show(err);
            } else {
                buff = urlParams.encode();
                refreshListView();
            }
        }

        private void v修改参数值ToolStripMenuItem_Click(object sender, EventArgs e) {
            if (listView1.SelectedItems.Count <= 0) return;
            string value = PelneRen.Dialog.inputBoxString("输入", "请输入新的参数值：            ", listView1.SelectedItems[0].SubItems[1].Text);
            if (value == null) return;
            // The parameter is looked up by the name in the selected row. If getByName returns
            // null, the edit is dropped without a message.
            UrlParams.Item item = urlParams.getByName(listView1.SelectedItems[0].SubItems[0].Text);
            if (item == null) return;
            item.value = value;
            buff = urlParams.encode();
            refreshListView();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UrlParamsEditor));
            statusStrip1 = new System.Windows.Forms.StatusStrip();
            panel1 = new System.Windows.Forms.Panel();
            button2 = new System.Windows.Forms.Button();
            button1 = new System.Windows.Forms.Button();
            panel2 = new System.Windows.Forms.Panel();
            panel3 = new System.Windows.Forms.Panel();
            groupBox1 = new System.Windows.Forms.GroupBox();
            listView1 = new System.Windows.Forms.ListView();
            columnHeader1 = new System.Windows.Forms.ColumnHeader();
            columnHeader2 = new System.Windows.Forms.ColumnHeader();
            contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            a添加ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            d删除ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            m修改名字ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            v修改参数值ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            panel3.SuspendLayout();
            groupBox1.SuspendLayout();
            contextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // statusStrip1
            statusStrip1.Location = new System.Drawing.Point(0, 402);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new System.Drawing.Size(653, 22);
            statusStrip1.TabIndex = 0;
            statusStrip1.Text = "statusStrip1";
            // panel1
            panel1.Controls.Add(button2);
            panel1.Controls.Add(button1);
            panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel1.Location = new System.Drawing.Point(0, 348);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(653, 54);
            panel1.TabIndex = 1;
            // button2
            button2.Location = new System.Drawing.Point(514, 15);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(95, 23);
            button2.TabIndex = 1;
            button2.Text = "取 消";
            button2.UseVisualStyleBackColor = true;
            button2.Click += new EventHandler(button2_Click);
            // button1
            button1.Location = new System.Drawing.Point(401, 15);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(95, 23);
            button1.TabIndex = 0;
            button1.Text = "确 定";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);
            // panel2
            panel2.Controls.Add(panel3);
            panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(653, 348);
            panel2.TabIndex = 2;
            // panel3
            panel3.Controls.Add(groupBox1);
            panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            panel3.Location = new System.Drawing.Point(0, 0);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(653, 348);
            panel3.TabIndex = 0;
            // groupBox1
            groupBox1.Controls.Add(listView1);
            groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox1.Location = new System.Drawing.Point(0, 0);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(653, 348);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "参数列表";
            // listView1
            listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { columnHeader1, columnHeader2 });
            listView1.ContextMenuStrip = contextMenuStrip1;
            listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            listView1.FullRowSelect = true;
            listView1.Location = new System.Drawing.Point(3, 17);
            listView1.Name = "listView1";
            listView1.Size = new System.Drawing.Size(647, 328);
            listView1.TabIndex = 0;
            listView1.UseCompatibleStateImageBehavior = false;
            listView1.View = System.Windows.Forms.View.Details;
            // columnHeader1
            columnHeader1.Text = "参数名";
            columnHeader1.Width = 150;
            // columnHeader2
            columnHeader2.Text = "参数值";
            columnHeader2.Width = 600;
            // contextMenuStrip1
            contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                a添加ToolStripMenuItem,
                d删除ToolStripMenuItem,
                m修改名字ToolStripMenuItem,
                v修改参数值ToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new System.Drawing.Size(157, 114);
            // a添加ToolStripMenuItem
            a添加ToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("a添加ToolStripMenuItem.Image");
            a添加ToolStripMenuItem.Name = "a添加ToolStripMenuItem";
            a添加ToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            a添加ToolStripMenuItem.Text = "(&A) 添加";
            a添加ToolStripMenuItem.Click += new EventHandler(a添加ToolStripMenuItem_Click);
            // d删除ToolStripMenuItem
            d删除ToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("d删除ToolStripMenuItem.Image");
            d删除ToolStripMenuItem.Name = "d删除ToolStripMenuItem";
            d删除ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            d删除ToolStripMenuItem.Text = "(&D) 删除";
            d删除ToolStripMenuItem.Click += new EventHandler(d删除ToolStripMenuItem_Click);
            // m修改名字ToolStripMenuItem
            m修改名字ToolStripMenuItem.Name = "m修改名字ToolStripMenuItem";
            m修改名字ToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            m修改名字ToolStripMenuItem.Text = "(&M) 修改名字";
            m修改名字ToolStripMenuItem.Click += new EventHandler(m修改名字ToolStripMenuItem_Click);
            // v修改参数值ToolStripMenuItem
            v修改参数值ToolStripMenuItem.Name = "v修改参数值ToolStripMenuItem";
            v修改参数值ToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            v修改参数值ToolStripMenuItem.Text = "(&V) 修改参数值";
            v修改参数值ToolStripMenuItem.Click += new EventHandler(v修改参数值ToolStripMenuItem_Click);
            // UrlParamsEditor
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(653, 424);
            Controls.Add(panel2);
            Controls.Add(panel1);
            Controls.Add(statusStrip1);
            Name = "UrlParamsEditor";
            Text = "Url参数编辑器";
            Load += new EventHandler(UrlParamsEditor_Load);
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel3.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            contextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
