/*
 * Builds a fixed-size modal dialog in code, with the prompt, a text box prefilled with the default
 * text and OK/Cancel buttons. It shows the dialog, then returns the typed text on OK or null on
 * any other close.
 */
using System;
using System.Windows.Forms;

namespace PelneRen {
    public class Dialog {
        /// <summary>
        /// 模态输入框：返回输入的文字（可以为空），取消返回null。
        /// </summary>
        public static string inputBoxString(string title, string prompt, string defaultText) {
            Form form = new Form();
            form.Text = title;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.ClientSize = new System.Drawing.Size(360, 100);
            Label label = new Label();
            label.SetBounds(10, 10, 340, 20);
            label.Text = prompt;
            TextBox textBox = new TextBox();
            textBox.SetBounds(10, 35, 340, 20);
            textBox.Text = defaultText;
            Button ok = new Button();
            ok.SetBounds(190, 68, 75, 23);
            ok.Text = "确 定";
            ok.DialogResult = DialogResult.OK;
            Button cancel = new Button();
            cancel.SetBounds(275, 68, 75, 23);
            cancel.Text = "取 消";
            cancel.DialogResult = DialogResult.Cancel;
            form.Controls.AddRange(new Control[] { label, textBox, ok, cancel });
            // Enter presses OK and Esc presses Cancel. Esc and the title-bar close both give null.
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            // The text is read before Dispose, because the text box goes away with the form.
            string result = form.ShowDialog() == DialogResult.OK ? textBox.Text : null;
            form.Dispose();
            return result;
        }
    }
}
