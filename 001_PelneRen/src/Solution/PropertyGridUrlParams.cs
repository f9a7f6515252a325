/*
 * A modal property-grid editor that seeds EBuilder.UrlParamsEditor from the buff field, not from
 * the incoming value. It stores the editor's result back in buff and returns it.
 */
using System;

namespace Solution {
    /// <summary>
    /// Edits the url parameter string in EBuilder.UrlParamsEditor.
    /// </summary>
    public class PropertyGridUrlParams : System.Drawing.Design.UITypeEditor {
        public string buff;
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context) {
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value) {
            EBuilder.UrlParamsEditor editor = new EBuilder.UrlParamsEditor();
            editor.buff = buff;
            editor.ShowDialog();
            // buff keeps the last result, so the next edit through this editor instance starts
            // from it.
            buff = editor.result;
            editor.Dispose();
            return buff;
        }
    }
}
