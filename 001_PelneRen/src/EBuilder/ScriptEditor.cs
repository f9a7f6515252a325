/*
 * Opens a modal editor on a script string and returns the possibly edited text. exec builds the
 * form, stores the input in jsText, shows it modally and returns jsText afterwards. When the form
 * is shown, its saved size, position and state for the current working-area size are loaded, a
 * JsEditor2 is placed in panel2, and the timer starts. While it runs, the timer updates the cursor
 * position and modified status in the status bar. On closing, unsaved differences prompt the user,
 * and the window geometry is written back to seditor.xml.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using JalvaLia;

namespace EBuilder
{
    public partial class ScriptEditor : Form
    {
        /// <summary>
        /// Time of the last modified-flag check; timer1_Tick uses it to refresh that label at most
        /// about once per second.
        /// </summary>
        DateTime lastScanModify = DateTime.Now;
        /// <summary>
        /// Input text on entry and the result that exec returns; it is replaced only when the user
        /// saves, through the button or by answering Yes in FormClosing.
        /// </summary>
        public string jsText;
        /// <summary>
        /// Created in ScriptEditor_Shown, so it is null until the form has been shown.
        /// </summary>
        public PelneRen.JsEditor2 jsEditor;

        public ScriptEditor()
        {
            this.InitializeComponent();
        }

        // 得到修改过后的脚本
        public static string exec(string text)
        {
            ScriptEditor ed = new ScriptEditor();
            ed.jsText = text;
            // ShowDialog blocks until the form closes, so jsText read below already reflects the
            // user's choice in FormClosing.
            ed.ShowDialog();
            string result = ed.jsText;
            // The form is disposed only after jsText has been read.
            ed.Dispose();
            return result;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Copying the text before Close makes FormClosing find both texts equal, so saving
            // through the button never prompts.
            this.jsText = jsEditor.text;
            Close();
        }

        bool loadConfig()
        {
            // The file name is appended to currentFilePath by plain concatenation.
            string file = FileOperation.currentFilePath + "seditor.xml";
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(file);
            }
            catch (Exception)
            {
                // A missing or unreadable file returns false and leaves the designer size and
                // position unchanged.
                return false;
            }
            XmlNode node;
            Rectangle screenRect = Screen.GetWorkingArea(this);
            // Settings are kept per working-area size: a 1920x1040 area reads and writes the
            // section "desktop1920x1040".
            string sName = "desktop" + screenRect.Width + "x" + screenRect.Height;

            node = doc.SelectSingleNode("/config/" + sName + "/scripteditorWidth");
            if (node != null)
            {
                this.Width = ConfigFileXml.readInt32(node, 100);
            }

            node = doc.SelectSingleNode("/config/" + sName + "/scripteditorHeight");
            if (node != null)
            {
                this.Height = ConfigFileXml.readInt32(node, 100);
            }

            node = doc.SelectSingleNode("/config/" + sName + "/scripteditorLeft");
            if (node != null)
            {
                this.Left = ConfigFileXml.readInt32(node, 100);
            }

            node = doc.SelectSingleNode("/config/" + sName + "/scripteditorTop");
            if (node != null)
            {
                this.Top = ConfigFileXml.readInt32(node, 100);
            }

            // The state is applied after the bounds; any value other than "Normal" or "Maximized"
            // leaves the current state as it is.
            node = doc.SelectSingleNode("/config/" + sName + "/scripteditorState");
            if (node != null)
            {
                string tempString = ConfigFileXml.readString(node, "Normal");
                if (tempString.Equals("Normal"))
                {
                    this.WindowState = FormWindowState.Normal;
                }
                else if (tempString.Equals("Maximized"))
                {
                    this.WindowState = FormWindowState.Maximized;
                }

            }
            return true;
        }

        public bool saveConfig()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode configNode, node;
            string file = FileOperation.currentFilePath + "seditor.xml";
            // The entries of other resolutions are kept; an unreadable file starts anew.
            try
            {
                doc.Load(file);
            }
            catch (Exception)
            {
                doc = new XmlDocument();
            }
            // An empty or new document gets a "config" root so the section below has a parent.
            XmlNode rootNode = doc.DocumentElement ?? doc.AppendChild(doc.CreateElement("config"));

            Rectangle screenRect = Screen.GetWorkingArea(this);
            string screenName = "desktop" + screenRect.Width + "x" + screenRect.Height;

            // The section for this resolution is removed and rebuilt, so stale child elements do
            // not remain.
            configNode = rootNode.SelectSingleNode(screenName);
            if (configNode != null) rootNode.RemoveChild(configNode);
            configNode = rootNode.AppendChild(doc.CreateElement(screenName));

            node = configNode.AppendChild(doc.CreateElement("scripteditorState"));
            // The window is set back to Normal before Width, Height, Left and Top are read, so the
            // stored bounds are the restored ones rather than the maximized or minimized ones.
            if (this.WindowState == FormWindowState.Maximized)
            {
                node.InnerXml = "Maximized";
                this.WindowState = FormWindowState.Normal;
            }
            else
            {
                if (this.WindowState == FormWindowState.Minimized)
                {
                    this.WindowState = FormWindowState.Normal;
                }
                node.InnerXml = "Normal";
            }
            node = configNode.AppendChild(doc.CreateElement("scripteditorWidth"));
            node.InnerXml = this.Width.ToString();

            node = configNode.AppendChild(doc.CreateElement("scripteditorHeight"));
            node.InnerXml = this.Height.ToString();

            node = configNode.AppendChild(doc.CreateElement("scripteditorLeft"));
            node.InnerXml = this.Left.ToString();

            node = configNode.AppendChild(doc.CreateElement("scripteditorTop"));
            node.InnerXml = this.Top.ToString();


            // The existing file is deleted before the rebuilt document is saved.
            if (File.Exists(file))
            {
                File.Delete(file);
            }
            doc.Save(file);

            return true;
        }

        private void ScriptEditor_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs only after FormClosing has not been cancelled, so the geometry is saved once
            // per actual close.
            this.saveConfig();
            jsEditor.dispose();
        }

        private void ScriptEditor_Shown(object sender, EventArgs e)
        {
            this.toolStripStatusLabel1.Text = "";
            // Geometry is applied before the editor is created and filled.
            this.loadConfig();
            jsEditor = new PelneRen.JsEditor2();
            jsEditor.parent = this.panel2;
            jsEditor.text = this.jsText;
            jsEditor.focus();
            // The timer starts only now because timer1_Tick reads jsEditor.
            timer1.Enabled = true;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            string text = "X:" + jsEditor.cursorPos.X + ", Y:" + jsEditor.cursorPos.Y;
            // The label is assigned only when its text changes.
            if (!this.toolStripStatusLabel1.Text.Equals(text))
            {
                this.toolStripStatusLabel1.Text = text;
            }

            // The modified flag is polled at most about once every 1000 ms, while the cursor
            // position updates on every tick.
            if ((DateTime.Now - lastScanModify).TotalMilliseconds > 1000)
            {
                if (jsEditor.modified)
                {
                    text = "已修改";
                }
                else
                {
                    text = "";
                }
                if (!this.toolStripStatusLabel2.Text.Equals(text))
                {
                    this.toolStripStatusLabel2.Text = text;
                }
                lastScanModify = DateTime.Now;
            }
        }

        private void ScriptEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A prompt appears only when the editor text differs from jsText; choosing No leaves
            // jsText as the original input.
            if (!jsEditor.text.Equals(this.jsText))
            {
                DialogResult result;
                result = MessageBox.Show("您对脚本进行了修改，退出前是否保存？", "是否保存", MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Yes)
                {
                    jsText = jsEditor.text;
                }
                else if (result == DialogResult.No)
                {
                }
                else
                {
                    // Cancel keeps the form open, so FormClosed and saveConfig do not run.
                    e.Cancel = true;
                }
            }
        }
    }
}
