/*
 * Turns mouse, wheel and keyboard events on a PictureBox into cursor moves, selections and edits
 * of the editor's richText line model. A tiny hidden TextBox holds keyboard focus and feeds
 * value_PreviewKeyDown and textbox_KeyPress, which dispatch to helpers such as insertString,
 * processBackspace, processDel and deleteSelection. The cursor (cursorPos) and the selection
 * anchor (selectionStart) are display columns, where a character above code 255 takes two columns.
 * getCursorIndexByXY and its relatives convert between those columns and character indexes. Edits
 * call historySaveStatus first, then typically analyze, textChange and refresh;
 * processRichtextSelection copies the anchor-to-cursor range into each character's selected flag.
 */
namespace PelneRen
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Resources;
    using System.Runtime;
    using System.Text;
    using System.Windows.Forms;

    public partial class JsEditor2
    {
        // 处理文本选择，执行SelectionEnabled变换到richText
        private void processRichtextSelection()
        {
            // With no active selection it returns at once, so flags set by an earlier call stay as
            // they were.
            if (!selectionEnabled) return;
            Point start, end;
            // isForward is true when the cursor lies after the anchor in reading order (later row,
            // or same row and larger column); equal positions take the other branch, which gives
            // an empty range either way.
            bool isForward = false;
            // 判断cursorPos在selection前
            if (cursorPos.Y > selectionStart.Y)
            {
                isForward = true;
            }
            else if (cursorPos.Y == selectionStart.Y)
            {
                if (cursorPos.X > selectionStart.X) isForward = true;
            }
            if (isForward)
            {
                start = richText.getXYbyCursor(selectionStart);
                end = richText.getXYbyCursor(cursorPos);
            }
            else
            {
                start = richText.getXYbyCursor(cursorPos);
                end = richText.getXYbyCursor(selectionStart);
            }
            // Every flag in the document is cleared first, so characters from a previous, larger
            // selection do not stay marked.
            int idy, idx;
            // 先清除
            for (idy = 0; idy < richText.lines.Count; idy++)
            {
                for (idx = 0; idx < richText.lines[idy].Count; idx++)
                {
                    richText.lines[idy][idx].selected = false;
                }
            }
            // 开始扫描
            Point pt = start;
            // Negative coordinates from getXYbyCursor are clamped so the scan below starts at a
            // valid line.
            if (pt.Y < 0) pt.Y = 0;
            if (pt.X < 0) pt.X = 0;
            while (pt.Y < richText.lines.Count)
            {
                if (pt.Y > end.Y) break;
                if (pt.Y == end.Y)
                {
                    if (pt.X >= end.X) break;
                }
                if (pt.X >= richText.lines[pt.Y].Count)
                {
                    pt.Y += 1;
                    pt.X = 0;
                    continue;
                }
                richText.lines[pt.Y][pt.X].selected = true;
                pt.X++;
            }
        }

        /// <summary>
        /// Assigning a box moves all mouse and paint handlers onto it and builds fresh child
        /// controls: the completion list, its note pane and the hidden input textbox.
        /// </summary>
        public PictureBox pictureBox
        {
            get
            {
                return fpictureBox;
            }
            set
            {
                // The old handlers are taken off before new ones are added, so reassigning the box
                // does not run each handler twice.
                if (fpictureBox != null)
                {
                    fpictureBox.Paint -= new PaintEventHandler(value_Paint);
                    fpictureBox.DoubleClick -= new EventHandler(value_DoubleClick);
                    fpictureBox.MouseDown -= new MouseEventHandler(value_MouseDown);
                    fpictureBox.MouseUp -= new MouseEventHandler(value_MouseUp);
                    fpictureBox.MouseMove -= new MouseEventHandler(value_MouseMove);
                    textbox.PreviewKeyDown -= new PreviewKeyDownEventHandler(value_PreviewKeyDown);
                    textbox.MouseWheel -= new MouseEventHandler(value_MouseWheel);
                    textbox.KeyPress -= new KeyPressEventHandler(textbox_KeyPress);
                    textbox.LostFocus -= new EventHandler(textbox_LostFocus);
                }
                if (value != null)
                {
                    value.Paint += new PaintEventHandler(value_Paint);
                    value.MouseDown += new MouseEventHandler(value_MouseDown);
                    value.MouseUp += new MouseEventHandler(value_MouseUp);
                    value.MouseMove += new MouseEventHandler(value_MouseMove);
                    value.DoubleClick += new EventHandler(value_DoubleClick);

                    // ciList and ciNote are created hidden as children of the box; the ci* helpers
                    // show, fill and hide them.
                    ciList = new ListBox();
                    ciList.Parent = value;
                    ciList.Width = 300;
                    ciList.Height = 300;
                    ciList.Visible = false;
                    ciList.ForeColor = Color.FromArgb(0, 128, 128);
                    ciList.SelectedIndexChanged += new EventHandler(ciList_SelectedIndexChanged);

                    ciNote = new TextBox();
                    ciNote.Parent = value;
                    ciNote.Width = 500;
                    ciNote.Height = 292;
                    ciNote.Visible = false;
                    ciNote.ReadOnly = true;
                    ciNote.Multiline = true;
                    ciNote.BorderStyle = BorderStyle.FixedSingle;
                    ciNote.ScrollBars = ScrollBars.Vertical;

                    // The textbox is only 1 by 2 pixels with a tiny font, so it is not seen, yet
                    // it owns keyboard focus and IME input; its key and wheel events drive the
                    // editor.
                    textbox = new TextBox();
                    textbox.PreviewKeyDown += new PreviewKeyDownEventHandler(value_PreviewKeyDown);
                    textbox.MouseWheel += new MouseEventHandler(value_MouseWheel);
                    textbox.KeyPress += new KeyPressEventHandler(textbox_KeyPress);
                    textbox.LostFocus += new EventHandler(textbox_LostFocus);
                    textbox.Multiline = true;
                    textbox.WordWrap = false;
                    // 因为额外占空间显示textbox，所以字体开小，防止正常输入却激活scroll
                    textbox.Font = new Font("宋体", 0.5f);
                    textbox.BorderStyle = BorderStyle.None;
                    textbox.Left = 0;
                    textbox.Top = 0;
                    textbox.Width = 1;
                    textbox.Height = 2;
                    textbox.ImeMode = ImeMode.On;
                    // AcceptsTab lets the Tab key reach the textbox instead of moving focus to
                    // another control.
                    textbox.AcceptsTab = true;
                    textbox.Text = "     ";    // 以免触发退格键键头滚动
                    textbox.Parent = value;
                    // focus() sets the caret to position 5, which relies on the five spaces
                    // written into Text just above.
                    focus();
                }
                // fpictureBox is assigned last so that the next assignment's removal branch
                // detaches handlers from this box.
                fpictureBox = value;
            }
        }

        private void value_DoubleClick(object sender, EventArgs e)
        {
            // Double-click selects the identifier under the cursor; rows outside the document are
            // ignored.
            if (cursorPosY < 0 || cursorPosY >= richText.lines.Count) return;

            historySaveStatus();

            // tokenStart and cursorX are display columns, not character indexes, so they can be
            // compared with cursorPosX directly.
            int tokenStart = 0;
            int idx;
            int cursorX = 0;
            bool inToken = false;
            for (int i = 0; i < richText.lines[cursorPosY].Count; i++)
            {
                // ASCII letters, digits and underscore are word characters; any character above
                // 255 is forced to count as one too by setting idx to 1.
                idx = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_".IndexOf(richText.lines[cursorPosY][i].ch);
                if (idx < 0)
                {
                    if (Convert.ToInt32(richText.lines[cursorPosY][i].ch) > 255)
                    {
                        idx = 1;
                    }
                }
                if (inToken)
                {
                    // A word ends at the first non-word character or at the line's last character;
                    // only then is the cursor checked against it.
                    if (idx < 0 || i == richText.lines[cursorPosY].Count - 1)
                    {
                        inToken = false;
                        // The check is inclusive at both ends, so a cursor just before or just
                        // after the word still selects it. Example: line "ab c", cursor column 1:
                        // the word spans columns 0 to 2 and is selected when ' ' at index 2 is
                        // reached.
                        if (cursorPosX >= tokenStart && cursorPosX <= cursorX)
                        {
                            selectionEnabled = true;
                            cursorPosX = cursorX;
                            // When the word runs to the line's end, cursorX has not yet counted
                            // that last character, so its width (2 for a wide character, else 1)
                            // is added.
                            if (i == richText.lines[cursorPosY].Count - 1)
                            {
                                if (Convert.ToInt32(richText.lines[cursorPosY][i].ch) > 255)
                                {
                                    cursorPosX += 2;
                                }
                                else cursorPosX += 1;
                            }
                            selectionStartX = tokenStart;
                            selectionStartY = cursorPosY;
                            refresh(null);
                            return;
                        }
                    }
                }
                else
                {
                    if (idx >= 0)
                    {
                        tokenStart = cursorX;
                        inToken = true;
                    }
                }
                // Advances the running column by the character's display width.
                if (Convert.ToInt32(richText.lines[cursorPosY][i].ch) > 255)
                {
                    cursorX += 2;
                }
                else cursorX++;
            }
        }

        public void focus()
        {
            // Mono的Focus()只把窗体的ActiveControl设成外层的容器，窗体重新激活（如对话框关闭后）时焦点就到了容器上，
            // 所以得到焦点后把输入框本身设为窗体的ActiveControl。
            if (textbox.Focus() && textbox.FindForm() != null) textbox.FindForm().ActiveControl = textbox;
            // Keeping the caret after the five spaces leaves characters for a Backspace to remove
            // inside the hidden textbox.
            textbox.SelectionStart = 5;
            textbox.SelectionLength = 0;
        }

        private void textbox_LostFocus(object sender, EventArgs e)
        {
            // Losing focus turns the drawn caret off before refresh.
            cursorOn = false;
            refresh(null);
        }

        private void textbox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // 阻止粘贴和回车，ctrl+v \x16  ctrl+c \x03
            if (Convert.ToInt32(e.KeyChar) == 22)
            {
                // Handled keeps the Ctrl+V character (code 22) out of the hidden textbox; the
                // clipboard text goes in through processPaste instead.
                e.Handled = true;
                processPaste();
            }
            else if (Convert.ToInt32(e.KeyChar) == 13)
            {
                // Enter (code 13) is swallowed here because Return is acted on in
                // value_PreviewKeyDown through processReturn.
                e.Handled = true;
            }
        }

        private void value_MouseMove(object sender, MouseEventArgs e)
        {
            // selectionMode is true only between MouseDown and MouseUp, so plain hovering moves
            // nothing.
            if (selectionMode)
            {
                // Adding half a character width rounds to the nearest column boundary. Example:
                // charSize.X 8, e.X 13 gives (13+4)/8 = 2, so the click lands before the third
                // column.
                cursorPosX = (e.X + charSize.X / 2) / charSize.X + scrollPos.X;
                cursorPosY = e.Y / charSize.Y + scrollPos.Y;
                cursorPosX = Math.Max(0, cursorPosX);
                cursorPosY = Math.Max(0, cursorPosY);
                cursorOn = true;
                // adjustCursorX pulls the cursor out of the middle of a wide character.
                adjustCursorX();
                refresh(null);
            }
        }

        private void value_MouseUp(object sender, MouseEventArgs e)
        {
            // 开始保存状态
            historySaveStatus();
            selectionMode = false;
            // A click with no drag leaves cursor and anchor equal, an empty range, so the
            // selection is turned off.
            if (compareCursor(cursorPos, selectionStart) == 0) selectionEnabled = false;
        }

        private void value_MouseDown(object sender, MouseEventArgs e)
        {
            // 开始保存状态
            historySaveStatus();
            // Any click closes the completion popup.
            ciHide();

            // Shift counts only if pressed in the last 500 ms (see shiftDown). In that case the old
            // anchor is kept and only the cursor moves.
            if (shiftDown)
            {
                // 扩展选择
                selectionMode = true;
                // In the shift branch selectionStart is left unchanged, so the existing anchor
                // stays and only the cursor end moves.
                selectionEnabled = true;
                cursorPosX = (e.X + charSize.X / 2) / charSize.X + scrollPos.X;
                cursorPosY = e.Y / charSize.Y + scrollPos.Y;
                cursorPosX = Math.Max(0, cursorPosX);
                cursorPosY = Math.Max(0, cursorPosY);
                cursorOn = true;
                adjustCursorX();
                refresh(null);
            }
            else
            {
                // 新选择
                selectionEnabled = true;
                // A plain click puts both the cursor and the anchor on the clicked column,
                // starting an empty selection that MouseMove extends.
                cursorPosX = (e.X + charSize.X / 2) / charSize.X + scrollPos.X;
                cursorPosY = e.Y / charSize.Y + scrollPos.Y;
                selectionStartX = cursorPosX;
                selectionStartY = cursorPosY;
                cursorOn = true;
                adjustCursorX();
                selectionMode = true;
                // focus() returns keyboard input to the hidden textbox after the click on the
                // picture box.
                focus();
            }
        }

        public bool shiftDown
        {
            get
            {
                // The modifier state comes from the time of the last recorded Shift press: true
                // only within 500 ms of it, not from the live keyboard state.
                return (DateTime.Now - lastShiftPressTime).TotalMilliseconds < 500;
            }
        }

        public bool controlDown
        {
            get
            {
                // Same 500 ms window for Control; value_MouseWheel uses it to tell zoom from
                // scroll.
                return (DateTime.Now - lastControlPressTime).TotalMilliseconds < 500;
            }
        }

        private void value_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            cursorOn = true;
            if (e.Control)
            {
                // Each key event that has Control held refreshes the timestamp read by
                // controlDown.
                lastControlPressTime = DateTime.Now;
            }
            int x;

            if (e.KeyCode == Keys.Left)
            {
                // 开始保存状态
                historySaveStatus();

                // Shared pattern for the movement keys: without Shift the selection is dropped;
                // with Shift and no selection the anchor is set to the cursor before it moves.
                if (!e.Shift)
                {
                    // 不扩展选择
                    selectionEnabled = false;
                }
                else
                {
                    if (!selectionEnabled)
                    {
                        // 当前无选择
                        selectionEnabled = true;
                        selectionStartX = cursorPos.X;
                        selectionStartY = cursorPos.Y;
                    }
                }
                // At column 0 Left does nothing; it does not wrap to the end of the previous line.
                if (cursorPosX == 0)
                {
                }
                else
                {
                    // getCursorIndex gives a character index, -1 when the cursor sits exactly at
                    // the line end, and below -1 when it is further out in empty space.
                    x = getCursorIndex();
                    if (x >= -1 && cursorPosY < richText.lines.Count)
                    {
                        if (x == -1)
                        {
                            x = richText.lines[cursorPosY].Count;
                        }
                        // Steps back by the width of the character before the cursor, so a wide
                        // character is crossed in one press.
                        if (Convert.ToInt32(richText.lines[cursorPosY][x - 1].ch) > 255)
                        {
                            cursorPosX -= 2;
                        }
                        else
                        {
                            cursorPosX -= 1;
                        }
                    }
                    else
                    {
                        // In the empty space past a line's end, or below the last line, each press
                        // moves one column.
                        cursorPosX -= 1;
                    }
                }
                adjustScrollToCursor();
                ciSelect();
                refresh(null);
            }
            else if (e.KeyCode == Keys.Right)
            {
                // 开始保存状态
                historySaveStatus();
                if (!e.Shift)
                {
                    // 不扩展选择
                    selectionEnabled = false;
                }
                else
                {
                    if (!selectionEnabled)
                    {
                        // 当前无选择
                        selectionEnabled = true;
                        selectionStartX = cursorPos.X;
                        selectionStartY = cursorPos.Y;
                    }
                }
                x = getCursorIndex();
                // On a real character the cursor moves by that character's width; past the line
                // end it moves one column into empty space.
                if (x >= 0 && cursorPosY < richText.lines.Count)
                {
                    if (Convert.ToInt32(richText.lines[cursorPosY][x].ch) > 255)
                    {
                        cursorPosX += 2;
                    }
                    else
                    {
                        cursorPosX += 1;
                    }
                }
                else
                {
                    cursorPosX += 1;
                }
                adjustScrollToCursor();
                ciSelect();
                refresh(null);
            }
            else if (e.KeyCode == Keys.Up)
            {
                // 变化选择
                if (ciEnabled)
                {
                    // While the completion list is open, Up and Down change its selected entry
                    // instead of moving the cursor; the Up branch guards against an empty list.
                    if (ciList.Items.Count != 0)
                    {
                        ciList.SelectedIndex = Math.Max(ciList.SelectedIndex - 1, 0);
                    }
                    cursorOn = true;
                    refresh(null);
                }
                else
                {
                    // 开始保存状态
                    historySaveStatus();
                    if (!e.Shift)
                    {
                        // 不扩展选择
                        selectionEnabled = false;
                    }
                    else
                    {
                        if (!selectionEnabled)
                        {
                            // 当前无选择
                            selectionEnabled = true;
                            selectionStartX = cursorPos.X;
                            selectionStartY = cursorPos.Y;
                        }
                    }
                    if (e.Control)
                    {
                        // Ctrl+Up scrolls two lines and keeps the cursor inside the visible rows,
                        // the last usable row being scrollPos.Y + visibleLineCount - 2.
                        scroll(0, -2);
                        if (cursorPosY >= scrollPos.Y + visibleLineCount - 1)
                        {
                            cursorPosY = scrollPos.Y + visibleLineCount - 2;
                            adjustCursorX();
                        }
                        refresh(null);
                    }
                    else
                    {
                        // Up stops at row 0; adjustCursorX then fixes a column that would split a
                        // wide character on the new row.
                        cursorPosY = Math.Max(0, cursorPosY - 1);
                        adjustCursorX();
                        adjustScrollToCursor();
                        refresh(null);
                    }
                }
            }
            else if (e.KeyCode == Keys.Down)
            {
                if (ciEnabled)
                {
                    ciList.SelectedIndex = Math.Min(ciList.SelectedIndex + 1, ciList.Items.Count - 1);
                    cursorOn = true;
                    refresh(null);
                }
                else
                {
                    // 开始保存状态
                    historySaveStatus();
                    if (!e.Shift)
                    {
                        // 不扩展选择
                        selectionEnabled = false;
                    }
                    else
                    {
                        if (!selectionEnabled)
                        {
                            // 当前无选择
                            selectionEnabled = true;
                            selectionStartX = cursorPos.X;
                            selectionStartY = cursorPos.Y;
                        }
                    }
                    if (e.Control)
                    {
                        // Ctrl+Down scrolls two lines and pulls the cursor down to the first
                        // visible row if it scrolled off the top.
                        scroll(0, 2);
                        if (cursorPosY < scrollPos.Y)
                        {
                            cursorPosY = scrollPos.Y;
                            adjustCursorX();
                        }
                        refresh(null);
                    }
                    else
                    {
                        // Down is not limited to the last line; rows past the end are empty space
                        // that fillBlank creates when text is entered there.
                        cursorPosY += 1;
                        adjustCursorX();
                        adjustScrollToCursor();
                        refresh(null);
                    }
                }
            }
            else if (e.KeyCode == Keys.Home)
            {
                // 开始保存状态
                historySaveStatus();
                ciHide();
                if (!e.Shift)
                {
                    // 不扩展选择
                    selectionEnabled = false;
                }
                else
                {
                    if (!selectionEnabled)
                    {
                        // 当前无选择
                        selectionEnabled = true;
                        selectionStartX = cursorPos.X;
                        selectionStartY = cursorPos.Y;
                    }
                }
                // Ctrl+Home goes to (0,0); Home goes to column 0 of the current row.
                if (e.Control)
                {
                    cursorPosX = 0;
                    cursorPosY = 0;
                }
                else
                {
                    cursorPosX = 0;
                }
                cursorOn = true;
                adjustScrollToCursor();
                refresh(null);
            }
            else if (e.KeyCode == Keys.End)
            {
                // 开始保存状态
                historySaveStatus();
                ciHide();
                if (!e.Shift)
                {
                    // 不扩展选择
                    selectionEnabled = false;
                }
                else
                {
                    if (!selectionEnabled)
                    {
                        // 当前无选择
                        selectionEnabled = true;
                        selectionStartX = cursorPos.X;
                        selectionStartY = cursorPos.Y;
                    }
                }
                if (e.Control)
                {
                    cursorPosX = 0;
                    // Ctrl+End puts the cursor at column 0 of the row just past the last line.
                    cursorPosY = richText.lines.Count;
                }
                else
                {
                    // End goes to the current line's display width, counting wide characters as
                    // two.
                    cursorPosX = getCurrentLineWidth();
                }
                cursorOn = true;
                adjustScrollToCursor();
                refresh(null);
            }
            else if (e.KeyCode == Keys.Back)
            {
                // 开始保存状态
                historySaveStatus();
                processBackspace();
                adjustScrollToCursor();
                refresh(null);
            }
            else if (e.KeyCode == Keys.Delete)
            {
                // 开始保存状态
                historySaveStatus();
                // Shift+Delete removes the whole line; plain Delete removes one character or the
                // selection.
                if (e.Shift)
                {
                    deleteLine();
                }
                else
                {
                    processDel();
                }
            }
            else if (e.Control && e.KeyCode == Keys.C)
            {
                // 开始保存状态
                historySaveStatus();
                processCopy();
            }
            else if (e.Control && e.KeyCode == Keys.Z)
            {
                // Ctrl+Z and Ctrl+Y step through the states recorded by historySaveStatus.
                historyRollBack();
            }
            else if (e.Control && e.KeyCode == Keys.Y)
            {
                historyRollForward();
            }
            else if (e.Control && e.KeyCode == Keys.A)
            {
                ciHide();
                selectionEnabled = true;
                // Ctrl+A sets the anchor at (0,0) and the cursor on the row past the last line, so
                // the range covers the whole text.
                selectionStartX = 0;
                selectionStartY = 0;
                cursorPosX = 0;
                cursorPosY = richText.lines.Count;
                refresh(null);
            }
            else if (e.Control && e.KeyCode == Keys.OemQuestion)
            {
                ciHide();
                noteMark();
            }
            else if (e.KeyCode == Keys.Return)
            {
                // 开始保存状态
                historySaveStatus();
                processReturn();
            }
            else if (e.KeyCode == Keys.Tab)
            {
                // 开始保存状态
                historySaveStatus();
            }
            else if (e.KeyCode == Keys.ShiftKey)
            {
                // Shift is only timestamped here; the arrow and mouse handlers read it through
                // e.Shift or shiftDown.
                lastShiftPressTime = DateTime.Now;
            }
            else if (e.KeyCode == Keys.Prior)
            {
                // 开始保存状态
                historySaveStatus();
                ciHide();
                // PageUp moves the view up two thirds of a page, not above row 0, and moves the
                // cursor by the same amount so it keeps its screen row. Example: scrollPos.Y 10,
                // visibleLineCount 30: 10 - 20 = -10 is raised to 0, so x = -10.
                x = Math.Min(scrollPos.Y, scrollPos.Y - visibleLineCount * 2 / 3);
                x = Math.Max(x, 0);
                x -= scrollPos.Y;
                cursorPosY += x;
                adjustCursorX();
                cursorOn = true;
                scroll(0, x);
            }
            else if (e.KeyCode == Keys.Next)
            {
                // 开始保存状态
                historySaveStatus();
                ciHide();
                // PageDown moves down two thirds of a page but no further than three lines before
                // the end; the cursor moves by the same delta.
                x = Math.Max(scrollPos.Y, scrollPos.Y + visibleLineCount * 2 / 3);
                x = Math.Min(x, richText.lines.Count - 3);
                x -= scrollPos.Y;
                cursorPosY += x;
                adjustCursorX();
                cursorOn = true;
                scroll(0, x);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape drops the selection and closes completion without changing text.
                selectionEnabled = false;
                ciHide();
                cursorOn = true;
                refresh(null);
            }
            else if (e.KeyCode == Keys.F3)
            {
                find(null);
            }
        }

        private void processReturn()
        {
            // If completion accepts the highlighted entry, Enter inserts no newline.
            if (ciConfirm()) return;
            // With a selection, the newline replaces it (insertString deletes the selection first)
            // and no indentation is copied.
            if (selectionEnabled)
            {
                insertString("\n");
                refresh(null);
            }
            else if (cursorPosY <= 0 || cursorPosY >= richText.lines.Count)
            {
                // On row 0 or past the last line a bare newline is inserted.
                insertString("\n");
                refresh(null);
            }
            else
            {
                // Otherwise the current line's leading spaces are counted and copied after the
                // newline, so the new line starts at the same indent.
                string sp = "";
                for (int i = 0; i < richText.lines[cursorPosY].Count; i++)
                {
                    if (richText.lines[cursorPosY][i].ch == ' ')
                    {
                        sp += " ";
                    }
                    else
                    {
                        break;
                    }
                }
                insertString("\n" + sp);
                refresh(null);
            }
        }

        public void processCopy()
        {
            if (!selectionEnabled) return;
            Point start, end;
            // compareCursor orders the two ends so substring always receives the earlier position
            // first.
            if (compareCursor(cursorPos, selectionStart) < 0)
            {
                start = richText.getXYbyCursor(cursorPos);
                end = richText.getXYbyCursor(selectionStart);
            }
            else
            {
                start = richText.getXYbyCursor(selectionStart);
                end = richText.getXYbyCursor(cursorPos);
            }
            // getXYbyCursor turns both column positions into the positions that richText.substring
            // takes.
            Clipboard.SetText(richText.substring(start.X, start.Y, end.X, end.Y));
        }

        public void processPaste()
        {
            // Pasting goes through insertString, so it replaces a selection, normalises line
            // breaks and expands tabs, but does not trigger completion.
            insertString(Clipboard.GetText());
        }

        private void processBackspace()
        {
            // A selection is deleted as a whole and nothing else happens.
            if (deleteSelection()) return;
            // At the very start of the document there is nothing before the cursor.
            if (cursorPosX == 0 && cursorPosY == 0) return;
            // fillBlank pads with spaces so the cursor's row and column exist in the text before
            // deleting.
            fillBlank();
            // 如果前部都是空格，就一次性消掉4个空格
            if (cursorPosX == 0)
            {
                // At column 0 the cursor moves to the end of the previous line, and the deleteChar
                // below acts at that position, where the two lines meet.
                if (cursorPosY > 0)
                {
                    cursorPosY -= 1;
                    cursorPosX = getCurrentLineWidth();
                }
            }
            else
            {
                int endX = getCursorIndex();
                if (endX < 0) endX = richText.lines[cursorPosY].Count;
                // If only whitespace lies before the cursor, spaces are removed back to the
                // previous multiple of 4. Example: from column 6, delete to 5, then 4 (two
                // spaces); from column 8, four spaces go. Column and index agree here since spaces
                // are one column wide.
                if (richText.substring(0, cursorPosY, endX).Trim().Length <= 0 && endX > 0)
                {
                    cursorPosX -= 1;
                    richText.deleteChar(cursorPosX, cursorPosY);
                    while (cursorPosX % 4 != 0)
                    {
                        cursorPosX -= 1;
                        richText.deleteChar(cursorPosX, cursorPosY);
                    }
                    textChange();
                    return;
                }

                // Otherwise the cursor steps back by the width of the preceding character, as with
                // the Left key.
                int x = getCursorIndex();
                if (x >= -1)
                {
                    if (x == -1)
                    {
                        x = richText.lines[cursorPosY].Count;
                    }
                    if (Convert.ToInt32(richText.lines[cursorPosY][x - 1].ch) > 255)
                    {
                        cursorPosX -= 2;
                    }
                    else
                    {
                        cursorPosX -= 1;
                    }
                }
                else
                {
                    // Beyond the line end the cursor only moves one column left and nothing is
                    // deleted.
                    cursorPosX -= 1;
                    return;
                }
            }
            Point pos = richText.getXYbyCursor(cursorPos);
            ciSelect();
            // ciSelect is called before the character goes, and deleting a '.' closes completion.
            if (richText.substring(pos.X, pos.Y, 1) == ".") ciHide();
            richText.deleteChar(pos.X, pos.Y);
            analyze();
            textChange();
        }

        private void processDel()
        {
            if (deleteSelection()) return;

            Point pos = richText.getXYbyCursor(cursorPos);
            // When richText.inRange rejects the cursor position, Delete changes nothing, so no
            // padding is added either.
            if (!richText.inRange(pos)) return;
            // Padding happens only after the range check, for a cursor in the empty space past a
            // line end.
            fillBlank();

            richText.deleteChar(pos.X, pos.Y);

            analyze();
            refresh(null);
            textChange();
        }

        /// <summary>
        /// Returns false when there is no selection; otherwise deletes it and returns true, which
        /// tells the caller its own single-character action is done.
        /// </summary>
        private bool deleteSelection()
        {
            if (!selectionEnabled) return false;
            // The ends are swapped if needed so cursorPos holds the earlier end; after the delete
            // the cursor sits where the removed text began.
            if (compareCursor(cursorPos, selectionStart) > 0)
            {
                Point tmpPos = selectionStart;
                selectionStartX = cursorPos.X;
                selectionStartY = cursorPos.Y;
                cursorPosX = tmpPos.X;
                cursorPosY = tmpPos.Y;
            }
            Point startPoint = richText.getXYbyCursor(cursorPos);
            Point endPoint = richText.getXYbyCursor(selectionStart);
            richText.delete(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
            analyze();
            selectionEnabled = false;
            textChange();
            return true;
        }

        /// <summary>
        /// Removes the cursor's whole line; the cursor keeps its row number, which now points at
        /// the line that followed.
        /// </summary>
        private bool deleteLine()
        {
            // On a row past the last line nothing is removed and false is returned.
            if (!(cursorPosY < richText.lines.Count)) return false;
            richText.lines.RemoveAt(cursorPosY);
            selectionEnabled = false;
            // adjustCursorX fits the column to the line that moved up into this row.
            adjustCursorX();
            analyze();
            refresh(null);
            textChange();
            return true;
        }

        /// <summary>
        /// Inserts at the cursor, one character at a time; userInput true also triggers the
        /// completion logic at the end.
        /// </summary>
        private void insertString(string value, bool userInput = false)
        {
            // 开始保存状态
            historySaveStatus();
            // Any selection is replaced, even when value is empty, since the length check comes
            // after.
            deleteSelection();
            if (!(value.Length > 0)) return;
            fillBlank();

            // All "\r\n" and lone '\r' become '\n', so each line break is handled by the single
            // '\n' branch.
            value = value.Replace("\r\n", "\n").Replace('\r', '\n');
            // endX is the character index at the cursor, or the line length when the cursor is at
            // or past the line end; fillBlank has just made that line exist.
            int endX = getCursorIndex() < 0 ? richText.lines[cursorPosY].Count : getCursorIndex();
            for (int i = 0; i < value.Length; i++)
            {
                // A newline is inserted as a character, after which the cursor moves to column 0
                // of the next row.
                if (value[i] == '\n')
                {
                    richText.insertChar(endX, cursorPosY, value[i]);
                    endX = 0;
                    cursorPosY += 1;
                    cursorPosX = 0;
                }
                else if (value[i] == '\t')
                {
                    // A tab becomes spaces up to the next multiple of 4 columns. Example:
                    // cursorPosX 5 inserts spaces to 6, 7 and 8, three in all.
                    richText.insertChar(endX, cursorPosY, ' ');
                    endX++;
                    cursorPosX += 1;
                    while (cursorPosX % 4 != 0)
                    {
                        richText.insertChar(endX, cursorPosY, ' ');
                        endX++;
                        cursorPosX += 1;
                    }
                }
                else if (Convert.ToInt32(value[i]) > 255)
                {
                    // A wide character takes one index but two columns, so endX and cursorPosX
                    // advance differently.
                    richText.insertChar(endX, cursorPosY, value[i]);
                    endX++;
                    cursorPosX += 2;
                }
                else
                {
                    richText.insertChar(endX, cursorPosY, value[i]);
                    endX++;
                    cursorPosX += 1;
                }
            }
            adjustScrollToCursor();
            analyze();
            textChange();
            // Typed input picks the completion action: an open list is filtered by ciSelect, a '.'
            // starts member completion, and a single token character starts variable completion.
            if (userInput)
            {
                if (ciEnabled)
                {
                    ciSelect();
                }
                else if (value == ".")
                {
                    ciAnalyze();
                }
                else if (value.Length == 1 && findIsTokenChar(value))
                {
                    ciAnalyzeVar();
                }
            }
        }

        /// <summary>
        /// Inserts at a character index (not a display column) and leaves the cursor where it is; y
        /// is clamped to existing lines and x to the line, with x below 0 meaning line end.
        /// </summary>
        private void insertStringAt(int x, int y, string value)
        {
            if (!(value.Length > 0)) return;
            historySaveStatus();
            // An empty document gets one empty line so the clamping below has a line to index.
            if (richText.lines.Count == 0) richText.lines.Add(new List<RichText.RichTextItem>());
            y = Math.Min(y, richText.lines.Count - 1);
            y = Math.Max(y, 0);

            if (x < 0) x = richText.lines[y].Count;
            x = Math.Min(x, richText.lines[y].Count);
            x = Math.Max(x, 0);

            bool si = false;    // 被插入点之前是否被选中
            if (x < richText.lines[y].Count)
            {
                // Inserted characters copy the selected flag of the character at the insertion
                // point, so text added inside a highlight is highlighted too.
                si = richText.lines[y][x].selected;
            }
            for (int i = 0; i < value.Length; i++)
            {
                richText.insertChar(x, y, value[i]);
                // After insertChar at x, the new character is at index x, so its flag can be set
                // right away.
                richText.lines[y][x].selected = si;

                if (value[i] == '\n')
                {
                    x = 0;
                    y++;
                }
                else
                {
                    x++;
                }
            }
            textChange();
        }

        /// <summary>
        /// Scrolls the view until the cursor is visible; returns true only when it scrolled
        /// vertically.
        /// </summary>
        private bool adjustScrollToCursor()
        {
            bool updated = false;
            // Vertically the cursor is kept between scrollPos.Y and scrollPos.Y + visibleLineCount
            // - 2, scrolling just enough to reach that band.
            if (cursorPosY > scrollPos.Y + visibleLineCount - 2)
            {
                scroll(0, cursorPosY - (scrollPos.Y + visibleLineCount - 2));
                updated = true;
            }
            if (cursorPosY < scrollPos.Y)
            {
                scroll(0, cursorPosY - scrollPos.Y);
                updated = true;
            }
            // Horizontally the scroll overshoots by a quarter of the visible width so small moves
            // do not scroll again at once. Example: visibleColCount 80, scrollPos.X 0, cursor 79
            // gives scroll(79 + 20 - 78) = 21 columns.
            if (cursorPosX > scrollPos.X + visibleColCount - 2)
            {
                scroll(cursorPosX + visibleColCount / 4 - (scrollPos.X + visibleColCount - 2), 0);
            }
            if (cursorPosX < scrollPos.X)
            {
                scroll(cursorPosX - visibleColCount / 4 - scrollPos.X, 0);
            }
            return updated;
        }

        /// <summary>
        /// Makes the cursor position real text: adds empty lines up to the cursor's row, or pads
        /// the current line with spaces up to the cursor.
        /// </summary>
        private void fillBlank()
        {
            if (!(cursorPosY < richText.lines.Count))
            {
                int cnt = cursorPosY - richText.lines.Count + 1;
                for (int i = 0; i < cnt; i++)
                {
                    richText.lines.Add(new List<RichText.RichTextItem>());
                }
                // On a new line the cursor column is filled with that many spaces; nothing on it
                // is wide, so columns equal indexes.
                for (int i = 0; i < cursorPosX; i++)
                {
                    richText.lines[richText.lines.Count - 1].Add(new RichText.RichTextItem(' '));
                }
            }
            else
            {
                // On an existing line it pads up to the position richText.getXYbyCursor gives for
                // the cursor; a line already long enough is left alone.
                Point pos = richText.getXYbyCursor(cursorPos);
                for (int i = richText.lines[cursorPosY].Count; i < pos.X; i++)
                {
                    richText.lines[cursorPosY].Add(new RichText.RichTextItem(' '));
                }
            }
        }

        /// <summary>
        /// Character offset of the cursor in the whole text, with each earlier line counted as its
        /// length plus one for the line break.
        /// </summary>
        public int cursorIndex
        {
            get
            {
                if (!(cursorPosY < richText.lines.Count))
                {
                    // A cursor below the last line maps to the end of text.
                    return text.Length;
                }
                else
                {
                    int rtn = 0;
                    for (int i = 0; i < cursorPosY; i++)
                    {
                        // Example: lines "ab" and "中c", cursor on row 1 at column 2: rtn = 3, the
                        // column maps to index 1, giving 4, the 'c'.
                        rtn += richText.lines[i].Count + 1;
                    }
                    int tmp = getCursorIndex();
                    // A cursor past its line end is counted at the line end.
                    if (tmp < 0)
                    {
                        return rtn + richText.lines[cursorPosY].Count;
                    }
                    else
                    {
                        return rtn + tmp;
                    }
                }
            }
        }

        private int getCursorIndex()
        {
            return getCursorIndexByXY(cursorPosX, cursorPosY);
        }

        /// <summary>
        /// Maps a display column to a character index; negative results mean the column is past the
        /// line end, with -1 exactly at the end.
        /// </summary>
        private int getCursorIndexByXY(int colIndex, int lineIndex)
        {
            // A row outside the document gives 0.
            if (lineIndex < 0 || lineIndex >= richText.lines.Count) return 0;
            int cursorX = 0;
            for (int i = 0; i < richText.lines[lineIndex].Count; i++)
            {
                // A column in the middle of a wide character maps to the next character. Example:
                // "中a", column 1 returns index 1.
                if (cursorX >= colIndex) return i;
                cursorX++;
                if (Convert.ToInt32(richText.lines[lineIndex][i].ch) > 255)
                {
                    cursorX++;
                }
            }
            // Example: line "ab" gives -1 for column 2 and -4 for column 5; an empty line gives
            // -column-1.
            return cursorX - colIndex - 1;
        }

        // 计算为了显示光标要对应的pos，对应的字符可能站两个位置
        private Point getCursorPosByChar(int charX, int charY)
        {
            // Inverse mapping, character index to display column; indexes past the line end stop
            // at the line width. Example: "中ab" and charX 2 gives column 3.
            if (charY < 0 || charY >= richText.lines.Count) return new Point(0, 0);
            Point pos = new Point(0, charY);
            for (int i = 0; i < charX; i++)
            {
                if (i >= richText.lines[charY].Count)
                {
                    break;
                }
                if (Convert.ToInt32(richText.lines[charY][i].ch) > 255)
                {
                    pos.X += 2;
                }
                else pos.X += 1;
            }
            return pos;
        }

        /// <summary>
        /// Moves a cursor that falls inside a wide character back to that character's start; a
        /// cursor past the line end or at column 0 is left as it is.
        /// </summary>
        private void adjustCursorX()
        {
            int x = 0;
            if (cursorPosY < 0 || cursorPosY >= richText.lines.Count) return;
            if (cursorPosX == 0) return;
            for (int i = 0; i < richText.lines[cursorPosY].Count; i++)
            {
                x++;
                if (Convert.ToInt32(richText.lines[cursorPosY][i].ch) > 255)
                {
                    x++;
                }
                if (x == cursorPosX) return;
                // Example: line "中" and cursorPosX 1: after the first character x is 2, past 1, so
                // the cursor goes to 0.
                if (x > cursorPosX)
                {
                    cursorPosX -= 1; ;
                    return;
                }
            }
        }

        /// <summary>
        /// Display width of the cursor's line, wide characters counting 2; rows outside the
        /// document give 0.
        /// </summary>
        private int getCurrentLineWidth()
        {
            int rtn = 0;
            if (cursorPosY < 0 || cursorPosY >= richText.lines.Count) return 0;
            for (int i = 0; i < richText.lines[cursorPosY].Count; i++)
            {
                rtn++;
                if (Convert.ToInt32(richText.lines[cursorPosY][i].ch) > 255)
                {
                    rtn++;
                }
            }
            return rtn;
        }

        // 改变字号
        private void value_MouseWheel(object sender, MouseEventArgs e)
        {
            // With Control pressed in the last 500 ms the wheel changes the font size instead of
            // scrolling.
            if (controlDown)
            {
                if (e.Delta > 0)
                {
                    fontSize += 1;
                }
                else
                {
                    // The font size never falls below 3.
                    fontSize = Math.Max(3, fontSize - 1);
                }
                SizeF sz;
                using (Graphics g = pictureBox.CreateGraphics())
                using (Font font = new Font("宋体", fontSize, FontStyle.Bold))
                    sz = g.MeasureString("i", font);
                // The cell size comes from measuring "i" in the bold font: half the measured width
                // plus 2, and the height plus 2; the mouse handlers divide by these values.
                charSize.X = Convert.ToInt32(sz.Width / 2 + 2);
                charSize.Y = Convert.ToInt32(sz.Height + 2);
                refresh(null);
            }
            else
            {
                // Without Control each wheel step scrolls five lines.
                if (e.Delta > 0)
                {
                    scroll(0, -5);
                }
                else
                {
                    scroll(0, 5);
                }
                cursorOn = true;
                refresh(null);
            }
        }

        private void value_Paint(object sender, PaintEventArgs e)
        {
            // Painting passes the event's Graphics to refresh; all other callers pass null.
            refresh(e.Graphics);
        }

        private void richTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;//不处理入口
                string str = text;
                int caretIndex = 0;

                int lineSpace = 0;
                int linePos = 0;
                for (int i = caretIndex - 1; i >= 0; i--)
                {
                    if (str[i] == '\n')
                    {
                        linePos = i + 1;
                        break;
                    }
                }
                for (int i = linePos; i < str.Length; i++)
                {
                    if (str[i] == ' ')
                    {
                        lineSpace++;
                    }
                    else if (str[i] == '\t')
                    {
                        lineSpace += 4;
                        lineSpace = (lineSpace / 4) * 4;
                    }
                    else
                    {
                        break;
                    }
                }
                string strSpace = "";

                for (int i = 0; i < lineSpace; i++)
                    strSpace += " ";
                analyze();
                textChange();
            }
            else if (e.KeyCode == Keys.Tab)
            {
                e.SuppressKeyPress = true;//不处理入口

                string str = text;
                int caretIndex = 0;

                int  numSpace = 0;
                for (int i = caretIndex - 1; i >= 0; i--)
                {
                    if (str[i] == '\n')
                    {
                        break;
                    }
                    numSpace++;
                }

                numSpace = 4 - (numSpace % 4);
                string strSpace = "";
                for (int i = 0; i < numSpace; i++)
                {
                    strSpace += " ";
                }
                analyze();
                textChange();
            }
        }

        // 全部转换成4个tab的格式
        private string convertTab(string buff)
        {
            StringBuilder sb = new StringBuilder();
            int srcPos = 0;
            int cnt;        // tab替代后需要的空格数
            for (int i = 0; i < buff.Length; i++)
            {
                if (buff[i] == '\t')    // tab
                {
                    // Spaces needed to reach the next multiple of 4. Example: srcPos 5 gives 4 + 4
                    // - 5 = 3, ending at column 8; srcPos 4 gives a full 4.
                    cnt = (srcPos / 4) * 4 + 4 - srcPos;
                    for (int j = 0; j < cnt; j++)
                    {
                        sb.Append(' ');
                    }
                    srcPos += cnt;
                }
                else if (buff[i] == '\n')
                {
                    sb.Append('\n');
                    // Columns restart at each newline; characters are counted as one column each,
                    // wide or not.
                    srcPos = 0;
                }
                else
                {
                    sb.Append(buff[i]);
                    srcPos++;
                }
            }
            return sb.ToString();
        }
    }
}
