/*
 * A modal property-grid editor that lets the user pick an image file and passes its path with the
 * page to Etc.Pub.solutionDesign.addImage. It stores only the bare file name as the new value.
 */
using System;
using System.Windows.Forms;
using JalvaLia;

namespace Solution {
    /// <summary>
    /// Picks an image file, brings it into the page's folder and returns its file name.
    /// </summary>
    public class PropertyGridImage : System.Drawing.Design.UITypeEditor {
        public PageDesign page = null;
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context) {
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value) {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "图像文件|*.jpg;*.jpeg;*.png;*.gif;*.bmp|所有文件|*.*";
            // Cancelling the dialog, or a false result from addImage, returns the old value
            // unchanged.
            if (dialog.ShowDialog() != DialogResult.OK) return value;
            if (!Etc.Pub.solutionDesign.addImage(dialog.FileName, page)) return value;
            return FileOperation.extractFileName(dialog.FileName);
        }
    }
}
