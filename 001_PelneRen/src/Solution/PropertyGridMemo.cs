/*
 * A modal property-grid editor. It passes the current value to EBuilder.ScriptEditor.exec as a
 * string, or null when the value is not a string, and whatever exec returns becomes the new value.
 */
using System;

namespace Solution {
    /// <summary>
    /// Edits multi-line text in EBuilder.ScriptEditor.
    /// </summary>
    public class PropertyGridMemo : System.Drawing.Design.UITypeEditor {
        public PageDesign page = null;
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context) {
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value) {
            return EBuilder.ScriptEditor.exec(value as string);
        }
    }
}
