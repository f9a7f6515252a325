/*
 * A modal property-grid editor that lists the .xml skin files in the project's skins folder by
 * name, without the extension. It returns the selected name, or the previous value when nothing is
 * selected or the form is closed without OK.
 */
using System;
using System.IO;
using System.Windows.Forms;
using JalvaLia;

namespace Solution {
    /// <summary>
    /// Chooses one of the project's skins\*.xml and returns its name without ".xml".
    /// </summary>
    public class PropertyGridSkin : System.Drawing.Design.UITypeEditor {
        public PageDesign page = null;
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context) {
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value) {
            // The path is built by plain concatenation, so it is right only when projectPath ends
            // with a backslash. A missing folder leaves the list empty.
            string dir = Solution.getProject(page.projectItem).value.projectPath + "skins\\";
            Form form = new Form();
            form.Text = "选择皮肤";
            ListBox listBox = new ListBox();
            listBox.Dock = DockStyle.Fill;
            if (Directory.Exists(dir)) {
                string[] files = Directory.GetFiles(dir, "*.xml");
                for (int i = 0; i < files.Length; i++) {
                    string name = FileOperation.extractFileName(files[i]);
                    // Drops the last four characters, which are the ".xml" matched by the search
                    // pattern. For example, blue.xml becomes blue.
                    listBox.Items.Add(name.Substring(0, name.Length - 4));
                }
            }
            // Preselects the current value when it equals one of the listed names; otherwise
            // nothing is selected.
            listBox.SelectedItem = value;
            Button ok = new Button();
            ok.Text = "确 定";
            ok.Dock = DockStyle.Bottom;
            ok.DialogResult = DialogResult.OK;
            form.Controls.Add(listBox);
            form.Controls.Add(ok);
            form.AcceptButton = ok;
            if (form.ShowDialog() == DialogResult.OK && listBox.SelectedItem != null) {
                value = listBox.SelectedItem;
            }
            form.Dispose();
            return value;
        }
    }
}
