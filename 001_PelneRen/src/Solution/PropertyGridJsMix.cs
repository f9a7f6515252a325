/*
 * A property-grid editor that opens a control's property script in a JsEditor2 tab on the page
 * design's tab control. The tab's title is control name, a dot, then the property name. If a tab
 * with that title already exists, it is selected instead. page, control and propertyName must be
 * set before EditValue runs.
 */
using System;
using System.Windows.Forms.Design;
using JalvaLia;
using PelneRen;

namespace Solution {
    public class PropertyGridJsMix : System.Drawing.Design.UITypeEditor {
        public PageDesign page = null;
        public Tree<Page.Control> control = null;
        public string propertyName;
        /// <summary>
        /// Modal makes the property grid show a button that calls EditValue, instead of a dropdown.
        /// </summary>
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context) {
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value) {
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc != null) {
                int i = 0;
                // Matches on tab text. When no tab matches, the loop leaves i equal to
                // TabPages.Count, which selects the create branch.
                for (i = 0; i < page.tabControl.TabPages.Count; i++) {
                    if ((control.value.name + "." + propertyName).Equals(page.tabControl.TabPages[i].Text)) {
                        break;
                    }
                }
                if (i >= page.tabControl.TabPages.Count) {
                    page.tabControl.TabPages.Add(control.value.name + "." + propertyName);
                    var page2 = page.tabControl.TabPages[page.tabControl.TabPages.Count - 1];
                    var editor = new JsEditor2();
                    editor.parent = page2;
                    // The tab's Tag list stores the editor, the control tree node and the property
                    // name in that order.
                    page2.Tag = new System.Collections.Generic.List<object>();
                    (page2.Tag as System.Collections.Generic.List<object>).Add(editor);
                    (page2.Tag as System.Collections.Generic.List<object>).Add(control);
                    (page2.Tag as System.Collections.Generic.List<object>).Add(propertyName);
                    editor.textChanged += new EventHandler(page.jsMixTextChanged);
                    // Loads the editor with the property's current value as a string.
                    editor.text = control.value.property.getItem(propertyName).value.asString;
                    page.tabControl.SelectedTab = page2;
                    page2.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
                    page2.ContextMenuStrip.Items.Add("(&C) 关闭", null, new EventHandler(page.jsMixOnClose));
                    // The close menu item's Tag holds its own tab page, so the shared
                    // page.jsMixOnClose handler receives the page through the sender's Tag.
                    page2.ContextMenuStrip.Items[page2.ContextMenuStrip.Items.Count - 1].Tag = page2;
                } else {
                    page.tabControl.SelectedTab = page.tabControl.TabPages[i];
                }
                // Always returns the incoming value unchanged. Editing the text does not pass a
                // new value back through this return.
                return value;
            } else return value;
        }
    }
}
