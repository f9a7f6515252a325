/*
 * Adds code completion, find and replace, undo and redo, line comment toggling, and highlighting
 * of a word or a bracketed block to the editor, all working on richText.lines (rows of character
 * items with selected, marked and codeBlock flags) and on the cursor and selection fields. Every
 * cursor or selection setter calls processRichtextSelection, so positions should be set through
 * them. Undo and redo move snapshots between the history and historyForward stacks. Completion
 * runs as ciAnalyze or ciAnalyzeVar to fill the ciList/ciNote pair, then ciSelect to narrow it
 * while typing, then ciConfirm to insert the chosen item. find keeps findConfig and firstSearchPos
 * between calls so that repeated searches stop after one full wrap.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using JalvaLia;

namespace PelneRen
{
    public partial class JsEditor2
    {
        /// <summary>
        /// Stops the timer and detaches timer1_Tick so the handler no longer runs, then drops the
        /// parent reference; the rest of the editor state is left as it is.
        /// </summary>
        public void dispose()
        {
            timer1.Enabled = false;
            timer1.Tick -= new EventHandler(timer1_Tick);
            parent = null;
        }

        /// <summary>
        /// Each set writes one coordinate and then calls processRichtextSelection, so moving the
        /// cursor with cursorPosX and then cursorPosY runs that processing twice, the first time
        /// with a half-updated position.
        /// </summary>
        public int cursorPosX
        {
            get { return fCursorPos.X; }
            set { fCursorPos.X = value; processRichtextSelection(); }
        }
        public int cursorPosY
        {
            get { return fCursorPos.Y; }
            set { fCursorPos.Y = value; processRichtextSelection(); }
        }
        /// <summary>
        /// Returns a new Point (a value type), so changing the result does not move the cursor; use
        /// cursorPosX and cursorPosY for that.
        /// </summary>
        public Point cursorPos
        {
            get
            {
                return new Point(fCursorPos.X, fCursorPos.Y);
            }
        }
        /// <summary>
        /// Behaves like cursorPosX: every write to either coordinate runs processRichtextSelection.
        /// </summary>
        public int selectionStartX
        {
            get { return fSelectionStart.X; }
            set { fSelectionStart.X = value; processRichtextSelection(); }
        }
        public int selectionStartY
        {
            get { return fSelectionStart.Y; }
            set { fSelectionStart.Y = value; processRichtextSelection(); }
        }
        public Point selectionStart
        {
            get
            {
                return new Point(fSelectionStart.X, fSelectionStart.Y);
            }
        }
        /// <summary>
        /// Only a change from true to false clears the selected flag on every character of every
        /// line; setting true, or setting false when already false, only stores the field.
        /// </summary>
        public bool selectionEnabled
        {
            get { return fSelectionEnabled; }
            set {
                if (fSelectionEnabled && !value)
                {
                    for (int i = 0; i < richText.lines.Count; i++)
                    {
                        for (int j = 0; j < richText.lines[i].Count; j++)
                        {
                            richText.lines[i][j].selected = false;
                        }
                    }
                }
                fSelectionEnabled = value;
            }
        }

        /// <summary>
        /// Takes a snapshot of text, scroll, selection and cursor; if it matches the top of history
        /// according to HistoryItem.equals, nothing is stored, so repeated calls without edits do
        /// not add undo steps.
        /// </summary>
        public void historySaveStatus()
        {
            HistoryItem i = new HistoryItem();
            i.text = text;
            i.scrollPos = scrollPos;
            i.selectionStart = selectionStart;
            i.selectionEnabled = selectionEnabled;
            i.cursorPos = cursorPos;
            BraverixStack<HistoryItem>.Item lastItem = history.getLastItem();
            if (lastItem != null)
            {
                if (lastItem.value.equals(i)) return;
            }
            // A new undo state makes the redo chain invalid, so it is emptied before the push.
            historyForward.clear();
            history.push(i);
        }
        /// <summary>
        /// Returns at once when history is empty; otherwise the current state is pushed onto
        /// historyForward first so historyRollForward can come back to it.
        /// </summary>
        public void historyRollBack()
        {
            BraverixStack<HistoryItem>.Item i = history.pop();
            if (i == null) return;
            HistoryItem j = new HistoryItem();
            j.text = text;
            j.scrollPos = scrollPos;
            j.selectionStart = selectionStart;
            j.selectionEnabled = selectionEnabled;
            j.cursorPos = cursorPos;
            historyForward.push(j);
            
            // Every field is restored before a single refresh(null) at the end; selectionEnabled
            // is assigned after the selection start, and when it goes false it clears all selected
            // flags.
            setTextNoRefresh = true;
            text = i.value.text;
            scrollPos = i.value.scrollPos;
            selectionStartX = i.value.selectionStart.X;
            selectionStartY = i.value.selectionStart.Y;
            selectionEnabled = i.value.selectionEnabled;
            cursorPosX = i.value.cursorPos.X;
            cursorPosY = i.value.cursorPos.Y;
            refresh(null);
        }
        /// <summary>
        /// Mirror of historyRollBack: pops from historyForward, saves the current state onto
        /// history, restores the popped snapshot, and does nothing when there is nothing to redo.
        /// </summary>
        public void historyRollForward()
        {
            BraverixStack<HistoryItem>.Item i = historyForward.pop();
            if (i == null) return;
            HistoryItem j = new HistoryItem();
            j.text = text;
            j.scrollPos = scrollPos;
            j.selectionStart = selectionStart;
            j.selectionEnabled = selectionEnabled;
            j.cursorPos = cursorPos;
            history.push(j);

            setTextNoRefresh = true;
            text = i.value.text;
            scrollPos = i.value.scrollPos;
            selectionStartX = i.value.selectionStart.X;
            selectionStartY = i.value.selectionStart.Y;
            selectionEnabled = i.value.selectionEnabled;
            cursorPosX = i.value.cursorPos.X;
            cursorPosY = i.value.cursorPos.Y;
            refresh(null);
        }

        #region 代码自动补全
        /// <summary>
        /// A null ciList counts as hidden, so code can test this before the list is created.
        /// </summary>
        bool ciEnabled
        {
            get
            {
                if (ciList == null)
                {
                    return false;
                }
                else return ciList.Visible;
            }
        }
        void ciShow(ReservedWords2 value)
        {
            ciList.Items.Clear();
            // Places the list one line below the cursor in pixels. If it would go past the bottom,
            // it moves above the cursor line, but not above the top edge. The note box sits to its
            // right, and both shift left if the note would go past the right edge, but the list no
            // further than the left edge.
            ciList.Left = (cursorPosX - richAniPosCurrent.X) * charSize.X;
            ciList.Top = (cursorPosY - richAniPosCurrent.Y + 1) * charSize.Y;
            if (ciList.Bottom > pictureBox.Height)
            {
                ciList.Top = Math.Max(0, (cursorPosY - richAniPosCurrent.Y) * charSize.Y - ciList.Height);
            }
            ciNote.Left = ciList.Left + ciList.Width;
            ciNote.Top = ciList.Top;
            // Example: pictureBox is 400 wide, ciList.Left is 100 and ciNote.Right is 450, so
            // shift = min(50, 100) = 50 and both move left 50; if ciList.Left were 30, shift would
            // be 30 and the note could still pass the right edge.
            int shift = Math.Min(ciNote.Right - pictureBox.Width, ciList.Left);
            if (shift > 0)
            {
                ciList.Left -= shift;
                ciNote.Left -= shift;
            }
            // Items go in the order of the ReservedWords2 collection, which is also the order
            // ciSelect searches for a prefix match.
            for (int i = 0; i < value.Count; i++)
            {
                ciList.Items.Add(value[i]);
            }
            // Expects at least one item. The callers check for that.
            ciList.SelectedIndex = 0;
            ciList.Visible = true;
            ciNote.Visible = true;
        }
        /// <summary>
        /// Returns the type of the character at the cursor index, or of the line's last character
        /// when the index is negative (cursor past line end); an out-of-range row or an empty line
        /// gives TYPE_Common.
        /// </summary>
        int ciGetCurrentRegionType()
        {
            int i;
            int y = cursorPosY;
            if (y < 0 || y >= richText.lines.Count) return RichText.RichTextItem.TYPE_Common;
            i = getCursorIndex();
            if (i < 0) i = richText.lines[y].Count-1;
            if (i < 0) return RichText.RichTextItem.TYPE_Common;
            return richText.lines[y][i].type;
        }
        /// <summary>
        /// Completion after a dot: collects the dotted chain left of the cursor, offers the next
        /// segment from classWords, and otherwise falls back to propertyWords; nothing is shown
        /// inside comments or strings, or when no chain or candidate is found.
        /// </summary>
        void ciAnalyze()
        {
            if (cursorPosY >= richText.lines.Count)
            {
                ciHide();
                return;
            }
            int regionType = ciGetCurrentRegionType();
            if (regionType == RichText.RichTextItem.TYPE_Note ||
                regionType == RichText.RichTextItem.TYPE_String)
            {
                ciHide();
                return;
            }
            // Starts two characters back, skipping the character just before the cursor (the dot
            // just typed), so the chain read begins at the token before it; past the line end the
            // same rule uses the line length.
            int i = getCursorIndex() - 2;
            int y = cursorPosY;
            if (getCursorIndex() < 0) i = richText.lines[y].Count - 2;
            List<string> l = new List<string>();
            string s;
            while (i >= 0)
            {
                // After each token the code treats i as the character just before it; a dot there
                // continues the chain, any other delimiter or the line start ends it. Example:
                // "a.b.c." with the cursor at the end gives l = ["c", "b", "a"].
                s = richText.getTokenBackward(ref i, ref y, " .;+-<>=:,|()[{}]*!/@#$%^&");
                if (s.Length == 0)
                {
                    break;
                }
                else
                {
                    l.Add(s);
                    if (i < 0)
                    {
                        break;
                    }
                    if (richText.lines[y][i].ch == '.')
                    {
                        i--;
                        continue;
                    }
                    break;
                }
            }
            if (l.Count == 0)
            {
                ciHide();
                return;
            }
            ReservedWords2 v = new ReservedWords2();
            string d = "";
            // Joins l in reverse to restore source order, so ["c", "b", "a"] becomes "a.b.c".
            for (int j = l.Count - 1; j >= 0; j--)
            {
                if (j != l.Count - 1)d += ".";
                d += l[j];
            }
            for (int j = 0; j < classWords.Count; j++)
            {
                // Keeps only class entries that begin with the chain, are longer than it and have
                // a dot right after it, so "Math" matches "Math.abs" but not "MathX.y" or "Math"
                // itself.
                if (!StringFunc.copy(classWords[j].text, 0, d.Length).Equals(d))
                {
                    continue;
                }
                if (d.Length == classWords[j].text.Length) { continue; }
                if (StringFunc.copy(classWords[j].text, d.Length, 1) != ".") { continue; }
                // Takes what follows the dot and cuts it at the next space or dot, so "a.b.c.d.e"
                // with chain "a.b.c" offers "d".
                s = StringFunc.copy(classWords[j].text, d.Length + 1, 1000000);
                int p = 0;
                s = StringFunc.getToken(s, ref p, " .");
                v.addClass(s, classWords[j].functionText,classWords[j].title,classWords[j].note);
            }
            // Set before either branch runs, so ciSelect and ciConfirm treat the list as dot
            // completion even when the property fallback fills it.
            ciIsDot = true;
            if (v.Count > 0)
            {
                ciShow(v);
            }
            else
            {
                // Builds prefixes in l order, the token nearest the cursor first, each followed by
                // a dot, and stops at the first one that begins some propertyWords entry; with l =
                // ["c", "b"] it tries "c." and then "c.b.".
                d = "";
                int j;
                for (j = 0; j < l.Count; j++)
                {
                    d += l[j]+".";
                    int k;
                    for (k = 0; k < propertyWords.Count; k++)
                    {
                        if (propertyWords[k].text.IndexOf(d) == 0) { break; }
                    }
                    if (k < propertyWords.Count) { break; }
                }
                // No prefix matched; an empty d makes the next loop skip every entry.
                if (j >= l.Count) {
                    d = "";
                }
                int p;
                for (j = 0; j < propertyWords.Count; j++)
                {
                    if (d.Length <= 0) { continue; }
                    if (propertyWords[j].text.IndexOf(d) != 0) { continue; }
                    // Offers the next segment after the prefix: entry "c.len.x" with d "c." gives
                    // "len.x", cut at the dot to "len".
                    s = StringFunc.copy(propertyWords[j].text, d.Length, 65535);
                    if (s.Length <= 0) { continue; }
                    p = s.IndexOf('.');
                    if (p > 0)
                    {
                        s = StringFunc.copy(s, 0, p);
                    }
                    v.addClass(s, propertyWords[j].functionText, propertyWords[j].title, propertyWords[j].note);
                }
                // When no property matched, every propertyWords entry is offered by its first
                // segment, so a chain that matches nothing still opens a full list.
                if (v.Count <= 0)
                {
                    for (j = 0; j < propertyWords.Count; j++)
                    {
                        p = propertyWords[j].text.IndexOf('.');
                        if (p > 0)
                        {
                            s = StringFunc.copy(propertyWords[j].text, 0, p);
                        }
                        else s = propertyWords[j].text;
                        v.addClass(s, propertyWords[j].functionText, propertyWords[j].title, propertyWords[j].note);
                    }
                }
                if (v.Count == 0)
                {
                    ciHide();
                    return;
                }
                ciShow(v);
            }
        }
        /// <summary>
        /// Completion at the start of a word: opens only when the character before the cursor is a
        /// letter, digit or underscore and the one before that is neither such a character nor a
        /// dot, i.e. the first letter of a word was just typed.
        /// </summary>
        void ciAnalyzeVar()
        {
            if (cursorPosY >= richText.lines.Count)
            {
                ciHide();
                return;
            }
            int regionType = ciGetCurrentRegionType();
            if (regionType == RichText.RichTextItem.TYPE_Note ||
                regionType == RichText.RichTextItem.TYPE_String)
            {
                ciHide();
                return;
            }
            // getCursorIndex -1 stands for a cursor past the line end and is mapped to the last
            // character; anything lower hides the list.
            int i = getCursorIndex();
            int y = cursorPosY;
            if (i < -1)
            {
                ciHide();
                return;
            }
            if (i == -1)
            {
                i = richText.lines[y].Count-1;
            }
            else i--;
            if (i < 0)
            {
                ciHide();
                return;
            }
            string s = richText.substring(i, y, 1);
            string s2 = richText.substring(i - 1, y, 1);
            if (findIsTokenChar(s) == false)
            {
                ciHide();
                return;
            }
            if (findIsTokenChar(s2))
            {
                ciHide();
                return;
            }
            if (s2 == ".")
            {
                ciHide();
                return;
            }
            ReservedWords2 v = new ReservedWords2();
            // Offers class and reserved words without a dot whose first character equals the typed
            // one, case-sensitive; matching words from both lists are added to one list.
            for (int j = 0; j < classWords.Count; j++)
            {
                if (!StringFunc.copy(classWords[j].text, 0, 1).Equals(s))
                {
                    continue;
                }
                if (classWords[j].text.IndexOf('.') >= 0) { continue; }
                v.addClass(classWords[j].text,classWords[j].functionText, classWords[j].title, classWords[j].note);
            }
            for (int j = 0; j < reservedWords.Count; j++)
            {
                if (!StringFunc.copy(reservedWords[j].text, 0, 1).Equals(s))
                {
                    continue;
                }
                if (reservedWords[j].text.IndexOf('.') >= 0) { continue; }
                v.addClass(reservedWords[j].text, reservedWords[j].functionText, reservedWords[j].title, reservedWords[j].note);
            }
            if (v.Count == 0)
            {
                ciHide();
                return;
            }
            ciIsDot = false;
            ciShow(v);
        }
        /// <summary>
        /// Narrows the open list while typing: finds the text typed since the completion started
        /// and selects the first item beginning with it.
        /// </summary>
        void ciSelect()
        {
            if (ciEnabled == false) return;
            if (cursorPosY >= richText.lines.Count)
            {
                ciHide();
                return;
            }
            int i = getCursorIndex();
            int y = cursorPosY;
            if (i < 0)
            {
                i = richText.lines[y].Count-1;
            }
            else
            {
                i--;
            }
            // Two dots just before the cursor end completion.
            if (richText.substring(i-1,y,2)== "..")
            {
                ciHide();
                return;
            }
            string s;
            int j;
            // Scans left from the character before the cursor; a dot always stops the scan, a
            // non-word character stops it only in word mode, so in dot mode j may run to -1 at the
            // line start.
            for (j = i; j >= 0; j--)
            {
                s = richText.substring(j, y, 1);
                if (s.Equals("."))
                {
                    break;
                }
                if (findIsTokenChar(s) == false)
                {
                    if (ciIsDot != true) {
                        break;
                    }
                }
            }
            // The character just before the cursor is a new dot, so the chain has grown: the list
            // is rebuilt for it with ciAnalyze.
            if (j == i && richText.substring(j, y, 1) == ".") {
                ciHide();
                ciAnalyze();
                return;
            }
            s = richText.substring(j+1, y, i-j);
            if (i >= richText.lines[y].Count)
            {
                ciHide();
                return;
            }
            // In dot mode the typed part must be only word characters (an empty part passes); in
            // word mode it must not be empty.
            if (ciIsDot == true)
            {
                for (int k = 0; k < s.Length; k++)
                {
                    if (findIsTokenChar(""+s[k]) == false)
                    {
                        ciHide();
                        return;
                    }
                }
            }
            else
            {
                if (s.Length <= 0)
                {
                    ciHide();
                    return;
                }
            }

            // The first item whose start equals the typed text, ignoring case in the current
            // culture, is selected; with no match the index stays -1, which empties the note.
            // Example: items "abs", "acos" and typed "AC" select index 1.
            ciList.SelectedIndex = -1;
            for (int k = 0; k < ciList.Items.Count; k++)
            {
                if (s.Equals(StringFunc.copy(ciList.Items[k].ToString(), 0, s.Length),StringComparison.CurrentCultureIgnoreCase))
                {
                    ciList.SelectedIndex = k;
                    return;
                }
            }
        }
        /// <summary>
        /// Hides ciNote with ciList; calling it when already hidden does nothing.
        /// </summary>
        void ciHide()
        {
            if (ciList.Visible == true)
            {
                ciList.Visible = false;
                ciNote.Visible = false;
            }
        }
        /// <summary>
        /// Replaces the typed prefix with the selected item and plays its functionText; returns
        /// false and hides the list when nothing is selected or the cursor row is out of range.
        /// </summary>
        bool ciConfirm()
        {
            if (ciEnabled == false) return false;
            if (ciList.SelectedIndex < 0)
            {
                ciHide();
                return false;
            }
            int i = getCursorIndex();
            int y = cursorPosY;
            if (y >= richText.lines.Count)
            {
                ciHide();
                return false;
            }
            if (i < 0)
            {
                i = richText.lines[y].Count - 1;
            }
            else i--;
            // Finds the character before the typed prefix: in dot mode the token back to the dot,
            // in word mode the run of word characters.
            if (ciIsDot)
            {
                richText.getTokenBackward(ref i, ref y, ".");
            }
            else
            {
                while (i >= 0)
                {
                    if (findIsTokenChar(richText.substring(i, y, 1)))
                    {
                    }
                    else
                    {
                        break;
                    }
                    i--;
                }
            }
            {
                // Turns the character index after the prefix into a cursor column; when i is the
                // last character, the column is that character's plus one.
                if (i == richText.lines[y].Count-1)
                {
                    i = getCursorPosByChar(i, y).X;
                    i++;
                }
                else
                {
                    i = getCursorPosByChar(i + 1, y).X;
                }
                // A non-empty prefix is selected from its start to the cursor and deleted, so the
                // item text replaces it rather than being added after it.
                if (i != cursorPosX)
                {
                    selectionStartX = i;
                    selectionStartY = y;
                    selectionEnabled = true;
                    deleteSelection();
                }
            }
            ReservedWordsItem item = ciList.Items[ciList.SelectedIndex] as ReservedWordsItem;
            string s = item.text;
            string f = item.functionText;
            Point cursorFunctionArg = new Point(-1, -1);
            // The list is hidden before any text goes in, and the item text and functionText were
            // read from it first.
            ciHide();
            insertString(s, false);
            
            // functionText is replayed one character at a time: a newline runs processReturn,
            // character 8 runs processBackspace, and all other characters are inserted.
            f = f.Replace("\r\n", "\n");
            for (int j = 0; j < f.Length; j++)
            {
                if (f[j] == '\n')
                {
                    processReturn();
                    continue;
                }
                if (f[j] == (char)8)
                {
                    processBackspace();
                    continue;
                }
                // Remembers the column just after the first "(" so the cursor can be put between
                // the brackets; example: item "max" with "(a, b)" leaves the cursor right after
                // "max(".
                if (f[j] == '(' && cursorFunctionArg.X < 0)
                {
                    cursorFunctionArg = cursorPos;
                    cursorFunctionArg.X++;
                }
                insertString("" + f[j], false);
            }
            if (cursorFunctionArg.X >= 0)
            {
                cursorPosX = cursorFunctionArg.X;
                cursorPosY = cursorFunctionArg.Y;
                adjustScrollToCursor();
            }
            cursorOn = true;
            refresh(null);
            return true;
        }

        /// <summary>
        /// Turns completion text that uses tabs and character 8 for indentation into display text
        /// with four-space steps and "\r\n" line breaks.
        /// </summary>
        string ciFormat(string value)
        {
            // left is the indent each new line starts with; leftCurrent holds the line being
            // built.
            string left = "";
            StringBuilder sb = new StringBuilder();
            string leftCurrent = "";
            value = value.Replace("\r\n", "\n").Replace("\r","\n");
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\n')
                {
                    sb.Append(leftCurrent);
                    sb.Append("\r\n");
                    leftCurrent = left;
                    continue;
                }
                // A tab while the line holds only spaces raises the base indent for later lines
                // too; a tab after text only adds four spaces to this line. Example: "\tA\nB"
                // gives "    A\r\n    B".
                if (value[i] == '\t')
                {
                    if (leftCurrent.Trim().Length > 0) { }
                    else left += "    ";
                    leftCurrent += "    ";
                    continue;
                }
                // Character 8 removes four characters from the current line and, when the line is
                // only spaces, also from the base indent.
                if (value[i] == (char)8)
                {
                    leftCurrent = StringFunc.copy(leftCurrent, 0, leftCurrent.Length - 4);
                    if (leftCurrent.Trim().Length > 0) { }
                    else left = StringFunc.copy(left, 0, left.Length - 4);
                    continue;
                }
                leftCurrent += value[i];
            }
            sb.Append(leftCurrent);
            return sb.ToString();
        }
        /// <summary>
        /// Builds the note for the selected item: a multi-line functionText is shown as a code
        /// block of text plus functionText, a one-line one as a function with parameters, and an
        /// empty one as a property; a title and description section follow.
        /// </summary>
        private void ciList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ciList.SelectedIndex < 0)
            {
                ciNote.Text = "";
                return;
            }
            ReservedWordsItem s = ciList.Items[ciList.SelectedIndex] as ReservedWordsItem;
            string t = "";
            if (s.functionText.Length > 0)
            {
                if (s.functionText.IndexOf("\n") >= 0)
                {
                    t = "名称：" + s.text + "\r\n代码格式：\r\n" + ciFormat(s.text + s.functionText) + "\r\n";
                }
                else
                {
                    t = "函数：" + s.text + "\r\n参数：" + ciFormat(s.functionText) + "\r\n";
                }
            }
            else
            {
                t = "属性：" + ciFormat(s.text) + "\r\n";
            }
            // A tab is put before the title and note so ciFormat indents their first lines by four
            // spaces.
            t += "说明：\r\n" + ciFormat('\t'+s.title)+"\r\n    "+ciFormat('\t' + s.note);
            ciNote.Text = t;
        }
        #endregion
        #region 查找、替换

        /// <summary>
        /// 查找下一个匹配的字符串，config 不为空时使用新的参数并从当前光标处开始查找
        /// </summary>
        public bool find(FindConfig config)
        {
            // With a config, its settings are copied into findConfig and the cursor index becomes
            // firstSearchPos; searchOnlyThis lets the first pass through that same position go by
            // without ending the search at once.
            bool searchOnlyThis = false;
            if (config != null)
            {
                findConfig.assign(config);
                firstSearchPos.Y = cursorPosY;
                firstSearchPos.X = getCursorIndex();
                searchOnlyThis = true;
            }
            // An empty search string or an empty document finds nothing.
            if (findConfig.searchString.Length <= 0) return false;
            if (richText.lines.Count <= 0) return false;
            // A stored start row out of range becomes (0, line count), and a start column out of
            // range becomes the line length, so the stop test compares against a position the loop
            // can reach.
            if (firstSearchPos.Y >= richText.lines.Count || firstSearchPos.Y < 0)
            {
                firstSearchPos.Y = richText.lines.Count;
                firstSearchPos.X = 0;
            }
            else if (firstSearchPos.X < 0 || firstSearchPos.X > richText.lines[firstSearchPos.Y].Count)
            {
                firstSearchPos.X = richText.lines[firstSearchPos.Y].Count;
            }
            int curX = getCursorIndex();
            int curY = cursorPosY;
            // Cursor past the line end: a forward search uses a huge column so the next step moves
            // to the next line, and a backward one starts at the last character.
            if (curX < 0)
            {
                if (findConfig.forward)
                {
                    curX = 16777215;
                }
                else
                {
                    if (curY >= richText.lines.Count)
                    {
                        curY = richText.lines.Count-1;
                    }
                    curX = richText.lines[curY].Count - 1;
                }
            }
            else if (selectionEnabled)
            {
                if (findConfig.forward)
                {
                    curX++;
                }
                else curX--;
            }
            // Each pass either normalizes the position and continues, or tests a match at (curX,
            // curY) and moves one character; meeting firstSearchPos again shows a message and ends
            // with false.
            for (; true; )
            {
                if (searchOnlyThis) { searchOnlyThis = false; }
                else if (curX == firstSearchPos.X && curY == firstSearchPos.Y)
                {
                    MessageBox.Show("搜索完成");
                    break;
                }
                if (findConfig.forward)
                {
                    // Forward search wraps from the end of the last line back to (0, 0).
                    curX = Math.Max(curX, 0);
                    curY = Math.Max(curY, 0);
                    if (curY >= richText.lines.Count)
                    {
                        curY = 0;
                        curX = 0;
                        continue;
                    }
                    if (curX >= richText.lines[curY].Count)
                    {
                        curX = 0;
                        curY++;
                        continue;
                    }
                }
                else
                {
                    // Backward search moves to the previous line at a huge column, clamps it to
                    // the line length, then steps back one; before the first line it wraps to the
                    // last line.
                    if (curX < 0)
                    {
                        curX = 16777215;
                        curY--;
                        continue;
                    }
                    if (curY < 0)
                    {
                        curY = richText.lines.Count;
                        curX = 0;
                        continue;
                    }

                    if (curY >= richText.lines.Count)
                    {
                        curY = richText.lines.Count - 1;
                        curX = richText.lines[curY].Count;
                        continue;
                    }
                    if (curX > richText.lines[curY].Count)
                    {
                        curX = richText.lines[curY].Count;
                        continue;
                    }
                    if (curX == richText.lines[curY].Count)
                    {
                        curX--;
                        continue;
                    }
                }
                int i;
                // Compares characters from curX, ignoring case when set, until the search string
                // is used up or a character differs; a full match leaves i equal to curX plus the
                // length.
                for (i = curX; i < richText.lines[curY].Count; i++)
                {
                    if (i - curX + 1 > findConfig.searchString.Length) { break; }
                    if (findConfig.caseSensitive)
                    {
                        if (richText.lines[curY][i].ch != findConfig.searchString[i - curX])
                        {
                            break;
                        }
                    }
                    else if ((""+richText.lines[curY][i].ch).ToUpper() != (""+findConfig.searchString[i - curX]).ToUpper())
                    {
                        break;
                    }
                }
                // Example: line "abc", search "bc", curX 1: i stops at 3, and 3 - 1 + 1 = 3 > 2,
                // so it is a match.
                if (i - curX + 1 > findConfig.searchString.Length)
                {
                    if (!findConfig.wholeWord || findIsWholeWord(curY, curX, i))
                    {
                        // The cursor goes to the match start and the selection start to its end,
                        // so the match is selected with the cursor on its left.
                        selectionEnabled = true;
                        Point t = getCursorPosByChar(curX, curY);
                        cursorPosX = t.X;
                        cursorPosY = t.Y;
                        t = getCursorPosByChar(i, curY);
                        selectionStartX = t.X;
                        selectionStartY = t.Y;

                        cursorOn = true;
                        adjustScrollToCursor();
                        refresh(null);
                        return true;
                    }
                }
                if (findConfig.forward)
                {
                    curX++;
                }
                else
                {
                    curX--;
                }
            }
            return false;
        }

        /// <summary>
        /// 全部替换
        /// </summary>
        public bool replaceAll(FindConfig config)
        {
            // Replaces every match from the document start to the end without wrapping and counts
            // the replacements; the cursor row and column are restored afterwards, though edits
            // may have moved the text under them.
            if (richText.lines.Count <= 0) return false;
            Point p = cursorPos;
            int cnt = 0;
            int x = 0;
            int y = 0;
            // The config is copied into findConfig before the empty-string check, so an empty
            // search still changes the stored settings.
            findConfig.assign(config);
            if (findConfig.searchString.Length <= 0) return false;
            while (true)
            {
                x = Math.Max(x, 0);
                y = Math.Max(y, 0);
                if (y >= richText.lines.Count)
                {
                    break;
                }
                if (x >= richText.lines[y].Count)
                {
                    x = 0;
                    y++;
                    continue;
                }
                int j;
                for (j = x; j < richText.lines[y].Count; j++)
                {
                    if (j - x + 1 > findConfig.searchString.Length) { break; }
                    if (findConfig.caseSensitive)
                    {
                        if (richText.lines[y][j].ch != findConfig.searchString[j - x])
                        {
                            break;
                        }
                    }
                    else if ((""+richText.lines[y][j].ch).ToUpper() != (""+findConfig.searchString[j - x]).ToUpper())
                    {
                        break;
                    }
                }
                // The same matching rule as find: j ends at x plus the search length on a full
                // match.
                if (j - x + 1 > findConfig.searchString.Length)
                {
                    if (!findConfig.wholeWord || findIsWholeWord(y, x, j))
                    {
                        cnt++;
                        selectionEnabled = true;
                        Point t = getCursorPosByChar(x, y);
                        cursorPosX = t.X;
                        cursorPosY = t.Y;
                        t = getCursorPosByChar(j, y);
                        selectionStartX = t.X;
                        selectionStartY = t.Y;
                        replaceCurrent();
                        // After a replacement, the search goes on from the cursor that
                        // insertString left (at a line end, after the line's last character), so
                        // the inserted text is not searched again.
                        y = cursorPosY;
                        x = getCursorIndex() < 0 ? richText.lines[y].Count : getCursorIndex();
                        continue;
                    }
                }
                // No match here: move one character and try again.
                x++;
            }
            cursorPosX = p.X;
            cursorPosY = p.Y;
            cursorOn = true;
            refresh(null);
            MessageBox.Show("替换完成，共产生" + cnt + "处替换");
            return true;
        }
        /// <summary>
        /// 替换当前查找到的字符串
        /// </summary>
        public bool replaceCurrent()
        {
            // Without a selection nothing is replaced; otherwise replaceString goes to
            // insertString with the selection still active.
            if (selectionEnabled == false) return false;

            insertString(findConfig.replaceString, false);
            return true;
        }
        /// <summary>
        /// x2 is the index after the match and x1 its first character; a character outside the line
        /// reads as "", which is not a word character, so line edges count as word boundaries.
        /// </summary>
        bool findIsWholeWord(int y, int x1, int x2)
        {
            if (findIsTokenChar(findGetCurrentChar(x2, y))) return false;
            if (findIsTokenChar(findGetPrevChar(x1, y))) return false;
            return true;
        }
        string findGetPrevChar(int x, int y)
        {
            x--;
            if (x < 0) return "";
            if (x >= richText.lines[y].Count) return "";
            return "" + richText.lines[y][x].ch;
        }
        string findGetCurrentChar(int x, int y)
        {
            if (x < 0) return "";
            if (x >= richText.lines[y].Count) return "";
            return "" + richText.lines[y][x].ch;
        }
        /// <summary>
        /// Only the last character of the string is tested, and only ASCII letters, digits and
        /// underscore count; an empty string and letters such as "é" return false.
        /// </summary>
        bool findIsTokenChar(string ch)
        {
            if (ch.Length <= 0) return false;
            char c = ch[ch.Length-1];
            if (c >= 'a' && c <= 'z') return true;
            if (c >= 'A' && c <= 'Z') return true;
            if (c >= '0' && c <= '9') return true;
            if (c == '_') return true;
            return false;
        }
        #endregion

        /// <summary>
        /// 如果没有选取范围，则对当前行操作；如果选取范围内有一行未被注释则将整组设为注释，否则取消注释
        /// </summary>
        public bool noteMark()
        {
            int i;
            int y1;
            int y2;
            if (!selectionEnabled)
            {
                y1 = cursorPosY;
                y2 = cursorPosY;
            }
            else
            {
                // The rows are ordered so that y1 <= y2 whichever way the selection was made.
                if (cursorPosY > selectionStartY)
                {
                    y1 = selectionStartY;
                    y2 = cursorPosY;
                }
                else
                {
                    y2 = selectionStartY;
                    y1 = cursorPosY;
                }
            }
            if (y1 < 0 || y1 >= richText.lines.Count) return false;
            if (y2 < 0 || y2 >= richText.lines.Count) return false;
            int j;
            bool ifDeleteNote = false;
            // Stops at the first non-blank line without a comment; commented lines set
            // ifDeleteNote and blank lines are skipped.
            for (i = y1; i <= y2; i++)
            {
                if (getLineNotePos(i) >= 0)
                {
                    ifDeleteNote = true;
                    continue;
                }
                if (getFirstCharPos(i) < 0)
                {
                    continue;
                }
                break;
            }
            // Reaching past y2 means all non-blank lines are commented, so comments are removed;
            // if it was only blank lines, nothing changes and no undo step is saved; a line
            // without a comment means comments are added.
            if (i > y2 && ifDeleteNote)
            {
                ifDeleteNote = true;
            }
            else if (i > y2)
            {
                return false;
            }
            else
            {
                ifDeleteNote = false;
            }
            // The snapshot is taken before any change so undo restores the lines as they were.
            historySaveStatus();
            if (ifDeleteNote)
            {
                for (i = y1; i <= y2; i++)
                {
                    j = getLineNotePos(i);
                    if (j < 0)
                    {
                        continue;
                    }
                    // The first deletion shifts the second slash to index j, so deleting twice at
                    // the same index removes "//".
                    richText.deleteChar(j, i);
                    richText.deleteChar(j, i);
                }
                textChange();
            }
            else
            {
                // Finds the smallest first-character index among non-blank lines so every "//"
                // goes in at one column; with indents of 4 and 8 both lines get "//" at index 4,
                // and blank lines get none.
                int minX = ushort.MaxValue;
                for (i = y1; i <= y2; i++)
                {
                    j = getFirstCharPos(i);
                    if (j < 0)
                    {
                        continue;
                    }
                    if (j < minX) minX = j;
                }

                for (i = y1; i <= y2; i++)
                {
                    j = getFirstCharPos(i);
                    if (j < 0)
                    {
                        continue;
                    }
                    insertStringAt(minX, i, "//");
                }
            }
            analyze();
            refresh(null);
            return true;
        }
        /// <summary>
        /// Returns the index of "//" when it is the first thing after spaces and tabs, or -1 for
        /// other lines and for blank ones.
        /// </summary>
        int getLineNotePos(int y)
        {
            int i;
            for (i = 0; i < richText.lines[y].Count; i++)
            {
                if (richText.lines[y][i].ch == ' ') continue;
                if (richText.lines[y][i].ch == '\t') continue;
                break;
            }
            if (i >= richText.lines[y].Count) return -1;
            if (richText.substring(i, y, 2).Equals("//"))
            {
                return i;
            }
            return -1;
        }
        /// <summary>
        /// Index of the first character that is not a space or tab, or -1 when the line is empty or
        /// blank.
        /// </summary>
        int getFirstCharPos(int y)
        {
            int i;
            for (i = 0; i < richText.lines[y].Count; i++)
            {
                if (richText.lines[y][i].ch == ' ') continue;
                if (richText.lines[y][i].ch == '\t') continue;
                break;
            }
            if (i >= richText.lines[y].Count) return -1;
            return i;
        }
        /// <summary>
        /// 标记与当前光标处单词相同的所有单词，返回是否进行了标记
        /// </summary>
        public bool markCurrentToken()
        {
            bool ret = true;
            int i = 0;
            int y = 0;
            int j;
            // Runs at most once and is left with break: it succeeds when the character at the
            // cursor, or the one before it, is a word character, and fails with a selection or an
            // invalid cursor.
            for (; true; )
            {
                if (selectionEnabled)
                {
                    ret = false;
                    break;
                }
                i = getCursorIndex();
                y = cursorPosY;
                if (i < -1)
                {
                    ret = false;
                    break;
                }
                if (y < 0 || y >= richText.lines.Count)
                {
                    ret = false;
                    break;
                }
                if (i == -1)
                {
                    i = richText.lines[y].Count-1;
                }
                if (i < 0)
                {
                    ret = false;
                    break;
                }
                if (findIsTokenChar(richText.substring(i, y, 1)))
                {
                    ret = true;
                    break;
                }
                i--;
                if (findIsTokenChar(richText.substring(i, y, 1)))
                {
                    ret = true;
                    break;
                }
                ret = false;
                break;
            }
            // Old marks are always cleared first; on failure refresh only runs if some mark was
            // removed.
            bool modified = false;
            for (int k = 0; k < richText.lines.Count; k++)
            {
                for (j = 0; j < richText.lines[k].Count; j++)
                {
                    if (richText.lines[k][j].marked)
                    {
                        richText.lines[k][j].marked = false;
                        modified = true;
                    }
                }
            }
            if (ret == false)
            {
                if (modified) refresh(null);
                return false;
            }
            // Grows from i to the whole word: x1 back to its first character, x2 to just after its
            // last.
            int x1 = i;
            while (x1 >= 0)
            {
                if (findIsTokenChar(""+richText.lines[y][x1].ch))
                {
                }
                else
                {
                    break;
                }
                x1--;
            }
            x1++;
            int x2 = i + 1;
            while(x2<richText.lines[y].Count)
            {
                if (findIsTokenChar("" + richText.lines[y][x2].ch))
                {
                }
                else
                {
                    break;
                }
                x2++;
            }
            string fs = richText.substring(x1, y, x2 - x1);
            int cnt = 0;
            // Marks every case-sensitive whole-word copy of the word in the document; after a
            // match j jumps past it so overlapping copies are not tested.
            for (int k1 = 0; k1 < richText.lines.Count; k1++)
            {
                j = 0;
                while (j < richText.lines[k1].Count)
                {
                    int k2;
                    for (k2 = j; k2 < Math.Min(j + fs.Length,richText.lines[k1].Count) ; k2++)
                    {
                        if (richText.lines[k1][k2].ch != fs[k2 - j]) { break; }
                    }
                    // A mismatch, or a line ending before the word is complete, leaves k2 short of
                    // j + fs.Length and marks nothing.
                    if (k2 < j + fs.Length) { }
                    else if (!findIsTokenChar(richText.substring(j - 1, k1, 1)) &&
                        !findIsTokenChar(richText.substring(j + fs.Length, k1, 1)))
                    {
                        cnt++;
                        for (k2 = j; k2 < Math.Min(j + fs.Length, richText.lines[k1].Count); k2++)
                        {
                            richText.lines[k1][k2].marked = true;
                        }
                        j += fs.Length-1;
                    }
                    j++;
                }
            }
            // A count of one is only the word under the cursor, so its marks are removed and false
            // is returned. Example: in "ab = ab + abc" the word "ab" is found twice and marked,
            // and "abc" is skipped because "c" follows.
            if (cnt == 1)
            {
                for (int k1 = x1; k1 < Math.Min(x1 + fs.Length, richText.lines[y].Count); k1++)
                {
                    richText.lines[y][k1].marked = false;
                }
                return false;
            }
            refresh(null);
            return true;
        }
        /// <summary>
        /// 通过括号对标记代码段，搜索当前光标之前或之后的括号，返回是否成功标记
        /// </summary>
        public bool markCodeBlock()
        {
            bool ret = true;
            int x = 0;
            int y = 0;
            int i;
            string ch = "";
            bool direction = true;
            // Runs at most once: an opening bracket at the cursor searches forward, a closing
            // bracket just before the cursor searches backward; a selection or invalid cursor
            // fails.
            for (; true; )
            {
                if (selectionEnabled)
                {
                    ret = false;
                    break;
                }
                x = getCursorIndex();
                y = cursorPosY;
                if (y < 0 || y >= richText.lines.Count)
                {
                    ret = false;
                    break;
                }
                if(x<-1){
                    ret = false;
                    break;
                }
                if (x == -1) x = richText.lines[y].Count;
                ch = richText.substring(x, y, 1);
                if (ch == "(" || ch == "{" || ch == "[")
                {
                    direction = true;
                    ret = true;
                    break;
                }
                ch = richText.substring(x - 1, y, 1);
                if (ch == ")" || ch == "}" || ch == "]")
                {
                    direction = false;
                    ret = true;
                    break;
                }
                ret = false;
                break;
            }
            bool modified = false;
            for (int i1 = 0; i1 < richText.lines.Count; i1++)
            {
                for (i = 0; i < richText.lines[i1].Count; i++)
                {
                    if (richText.lines[i1][i].codeBlock)
                    {
                        richText.lines[i1][i].codeBlock = false;
                        modified = true;
                    }
                }
            }
            if (ret == false)
            {
                if (modified) refresh(null);
                return false;
            }
            // Forward search starts one before the bracket so the first step lands on it and
            // counts depth 1; backward starts at the cursor, so the first step lands on the
            // closing bracket before it.
            if (direction) x--;
            int depth = 0;
            for (i = x; ; )
            {
                if (direction)
                {
                    if (y >= richText.lines.Count)
                    {
                        break;
                    }
                    i++;
                    if (i >= richText.lines[y].Count)
                    {
                        i = -1;
                        y++;
                        continue;
                    }
                }
                else
                {
                    if (y < 0)
                    {
                        break;
                    }
                    // At a line start the column is set huge and the row moves up; the huge column
                    // is then clamped to the last character, and empty lines are skipped.
                    i--;
                    if (i < 0)
                    {
                        i = 16777215;
                        y--;
                        continue;
                    }
                    if (i >= richText.lines[y].Count)
                    {
                        if (richText.lines[y].Count <= 0)
                        {
                            i = 16777215;
                            y--;
                            continue;
                        }
                        i = richText.lines[y].Count - 1;
                    }
                }
                string t = richText.substring(i, y, 1);
                // The start bracket raises depth and its partner lowers it; "())(" and the like
                // hold each pair in both orders, so t + ch only matches brackets of the same kind.
                // Example: ch "(" and t ")" gives ")(" found, so depth drops.
                if (t == ch)
                {
                    depth++;
                }
                else if ("())(".IndexOf(t + ch) >= 0)
                {
                    depth--;
                }
                else if ("{}}{".IndexOf(t + ch) >= 0)
                {
                    depth--;
                }
                else if ("[]][".IndexOf(t + ch) >= 0)
                {
                    depth--;
                }
                // Every character passed, both brackets included, is flagged; with no partner the
                // flags run to the document edge.
                richText.lines[y][i].codeBlock = true;
                if (depth == 0)
                {
                    break;
                }
            }
            refresh(null);
            return true;
        }
    }
}
