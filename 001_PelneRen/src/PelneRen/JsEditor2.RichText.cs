/*
 * Holds editable text as a list of lines, each line a list of per-character items that carry
 * colour, boldness, a type code and selection or search-match flags. Positions are pairs of x, a
 * character index within a line, and y, a line index; line breaks are not stored as items but as
 * the boundaries between lines. Editing methods insert, delete, split and join lines by index,
 * extraction methods rebuild strings with "\r\n" between lines, and the range methods walk from a
 * start position to an exclusive end, wrapping across lines. Each item also keeps the values it
 * was last drawn with, so a painter can call needDraw to skip unchanged cells and resetLastValue
 * after drawing one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.XPath;
using JalvaLia;
using System.CodeDom.Compiler;

namespace PelneRen
{
    public partial class JsEditor2
    {
        public class RichText
        {
            /// <summary>
            /// One character cell; the fields hold the current look, and the last* fields hold what
            /// was last painted at lastPos.
            /// </summary>
            public class RichTextItem
            {
                /// <summary>
                /// Type codes stored in the type field and written by setType.
                /// </summary>
                public static int TYPE_Common = 0;
                public static int TYPE_String = 10;
                public static int TYPE_Reserved = 20;
                public static int TYPE_Property = 30;
                public static int TYPE_Note = 40;

                public char ch = ' ';
                public Color color = Color.FromArgb(255, 0, 0, 0);
                public Color bgColor = Color.FromArgb(255, 255, 255, 255);
                public bool bold = false;
                public bool selected = false;
                public bool marked = false; // 检索匹配的标记
                public bool codeBlock = false;
                public int type = TYPE_Common;

                // 最近已绘制的记录
                public char lastCh = ' ';
                public Color lastColor = Color.FromArgb(255, 0, 0, 0);
                public Color lastBgColor = Color.FromArgb(255, 255, 255, 255);
                public bool lastBold = false;
                public bool lastSelected = false;
                public bool lastMarked = false;
                public bool lastCodeBlock = false;
                /// <summary>
                /// Starts off-screen at (-100, -100), so needDraw returns true the first time an
                /// item is drawn at any non-negative position.
                /// </summary>
                public Point lastPos = new Point(-100, -100);

                public RichTextItem(char ch = ' ')
                {
                    this.ch = ch;
                }

                /// <summary>
                /// Call after painting the item at (x, y), so the next needDraw compares against
                /// what is now on screen.
                /// </summary>
                public void resetLastValue(int x, int y)
                {
                    lastPos.X = x;
                    lastPos.Y = y;
                    lastCh = ch;
                    lastColor = color;
                    lastBgColor = bgColor;
                    lastBold = bold;
                    lastSelected = selected;
                    lastMarked = marked;
                    lastCodeBlock = codeBlock;
                }

                /// <summary>
                /// Returns true when the item moved or any painted attribute changed; the type
                /// field is not compared, so a change of type alone does not ask for a redraw.
                /// </summary>
                public bool needDraw(int x, int y)
                {
                    if (this.lastPos.X != x)
                        return true;

                    if (this.lastPos.Y != y)
                        return true;

                    if (lastCh != ch)
                        return true;

                    if (lastColor != color)
                        return true;

                    if (lastBgColor != bgColor)
                        return true;

                    if (lastBold != bold)
                        return true;

                    if (lastSelected != selected)
                        return true;

                    if (lastMarked != marked)
                        return true;

                    if (lastCodeBlock != codeBlock)
                        return true;

                    return false;
                }
            }

            public Point selectionStart = new Point(0, 0); // x, y
            public Point selectionEnd = new Point(0, 0); // x, y
            /// <summary>
            /// Empty text produces zero lines; insertChar adds a first line when there is none.
            /// </summary>
            public List<List<RichTextItem>> lines = new List<List<RichTextItem>>();

            /// <summary>
            /// 设置此快的文本内容
            /// </summary>
            /// <param name="text"></param>
            public void setText(string text)
            {
                // Only '\n' splits lines, so a '\r' stays in the line as a character. "ab\ncd"
                // gives lines "ab" and "cd"; "ab\n" gives "ab" and then an empty line from the
                // trailing-newline check; "" gives no lines.
                lines.Clear();
                int index = 0;
                while (index < text.Length)
                {
                    int index2 = text.IndexOf('\n', index);
                    if (index2 < 0)
                        index2 = text.Length;

                    this.appendLine(text.Substring(index, index2 - index));

                    index = index2 + 1;
                }

                if (text.Length > 0)
                {
                    if (text[text.Length - 1] == '\n')
                    {
                        this.appendLine("");
                    }
                }
            }

            /// <summary>
            /// 在此段的末尾追加一行文字
            /// </summary>
            /// <param name="text"></param>
            public void appendLine(string text)
            {
                // Every character gets a new item with default black-on-white, non-bold styling.
                List<RichTextItem> items = new List<RichTextItem>();
                for (int index = 0; index < text.Length; index++)
                {
                    RichTextItem item = new RichTextItem();
                    item.ch = text[index];
                    items.Add(item);
                }
                this.lines.Add(items);
            }

            /// <summary>
            /// 在明确的位置，添加一个字符
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <param name="ch"></param>
            public void insertChar(int x, int y, char ch)
            {
                // y is clamped to an existing line, a negative x means the end of the line, and
                // other x values are clamped to the range 0 to the line length.
                if (lines.Count == 0)
                    lines.Add(new List<RichTextItem>());

                y = Math.Min(y, lines.Count - 1);
                y = Math.Max(y, 0);
                if (x < 0)
                    x = lines[y].Count;
                x = Math.Min(x, lines[y].Count);
                x = Math.Max(x, 0);

                // A newline splits the line: inserting '\n' at x=1 in "abcd" leaves "a" and moves
                // the same item objects for "bcd" to a new line below.
                if (ch == '\n')
                {
                    lines.Insert(y + 1, new List<RichTextItem>());
                    for (int a = x; a < lines[y].Count; a++)
                    {
                        lines[y + 1].Add(lines[y][a]);
                    }
                    lines[y].RemoveRange(x, lines[y].Count - x);
                }
                else
                {
                    lines[y].Insert(x, new RichTextItem(ch));
                }
            }

            /// <summary>
            /// 返回一个子字符串
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <param name="count"></param>
            /// <returns></returns>
            public string substring(int x, int y, int count)
            {
                // Reads only within line y: count is cut at the line end, and positions out of
                // range give "".
                if (y >= this.lines.Count)
                    return "";
                if (x >= this.lines[y].Count)
                    return "";
                if (x < 0)
                    return "";
                count = Math.Min(count, this.lines[y].Count - x);
                if (count <= 0)
                    return "";

                if (count == 1)
                    return lines[y][x].ch.ToString();

                StringBuilder result = new StringBuilder();
                while (count > 0)
                {
                    result.Append(lines[y][x].ch);
                    count--;
                    x++;
                }
                return result.ToString();
            }

            /// <summary>
            /// 截取子串并返回
            /// </summary>
            /// <param name="startX"></param>
            /// <param name="startY"></param>
            /// <param name="endX"></param>
            /// <param name="endY"></param>
            /// <returns></returns>
            public string substring(int startX, int startY, int endX, int endY)
            {
                // The end position is exclusive. An endY past the last line means the whole last
                // line, and "\r\n" joins lines: with lines "ab" and "cd", (1,0) to (1,1) gives
                // "b\r\nc".
                if (lines.Count == 0)
                    return "";
                if (startY >= this.lines.Count)
                    return "";
                startX = Math.Min(startX, lines[startY].Count);

                if (endY >= lines.Count)
                {
                    endY--;
                    endX = lines[endY].Count;
                }
                else
                {
                    endX = Math.Min(endX, lines[endY].Count);
                }

                StringBuilder result = new StringBuilder();
                while (startY < endY || (startY == endY && startX < endX))
                {
                    // An empty line, or the end of a line, adds no character, only the line break
                    // when more lines follow.
                    if (startX >= lines[startY].Count)
                    {
                        startX = 0;
                        startY++;
                        if (startY <= endY)
                            result.Append("\r\n");
                        continue;
                    }
                    result.Append(lines[startY][startX].ch);
                    startX++;
                    if (startX >= lines[startY].Count)
                    {
                        startX = 0;
                        startY++;
                        if (startY <= endY)
                            result.Append("\r\n");
                    }
                }
                return result.ToString();
            }

            /// <summary>
            /// 在明确的位置，删除后面一个字符
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            public void deleteChar(int x, int y)
            {
                // Removes the character after (x, y). At a line end it removes the line break
                // instead, joining the next line: with "ab" and "cd", x=2, y=0 gives "abcd". At
                // the end of the last line it does nothing.
                if (lines.Count == 0)
                    return;
                if (y >= lines.Count)
                    return;
                y = Math.Max(y, 0);
                if (x < 0)
                    x = lines[y].Count;
                x = Math.Min(x, lines[y].Count);
                x = Math.Max(x, 0);

                if ((y == lines.Count - 1) && (x >= lines[y].Count))
                    return; // 后面没有字符可供删除

                if (x >= lines[y].Count)
                {
                    // 行末尾的，把下面的一行连上来
                    for (int a = 0; a < lines[y + 1].Count; a++)
                    {
                        lines[y].Add(lines[y + 1][a]);
                    }
                    lines.RemoveAt(y + 1);
                }
                else
                {
                    lines[y].RemoveAt(x);
                }
            }

            // 删除一个区域，但保留新起始点后面的字符
            public void delete(int startX, int startY, int endX, int endY)
            {
                // Removes from start up to the exclusive end and joins the remains. With lines
                // "abc", "def" and "ghi", deleting (1,0) to (2,2) cuts "gh" from the last line,
                // drops "def", cuts "bc" from the first line, and appends "i", giving "ai".
                if (startY >= lines.Count)
                    return; // 无法可删
                startX = Math.Min(startX, lines[startY].Count);

                endY = Math.Min(endY, lines.Count - 1);
                endX = Math.Min(endX, lines[endY].Count);

                if (startY == endY)
                {
                    // 简单的情况，起始行相同，直接删除一个字符范围
                    lines[startY].RemoveRange(startX, endX - startX);
                    return;
                }

                lines[endY].RemoveRange(0, endX);

                // 把最上面的行和全部的中间的行删除
                if (endY - startY > 1)
                    lines.RemoveRange(startY + 1, endY - startY - 1);
                lines[startY].RemoveRange(startX, lines[startY].Count - startX);
                lines[startY].AddRange(lines[startY + 1]);

                lines.RemoveAt(startY + 1);
            }

            /// <summary>
            /// 设置显示颜色
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <param name="count"></param>
            /// <param name="color"></param>
            /// <param name="bold"></param>
            public void setColor(int x, int y, int count, Color color, bool bold)
            {
                // The end stays on line y, so colouring stops at that line's end even if count
                // reaches further.
                this.setColor(x, y, x + count, y, color, bold);
            }

            /// <summary>
            /// 设置显示颜色
            /// </summary>
            /// <param name="startX"></param>
            /// <param name="startY"></param>
            /// <param name="endX"></param>
            /// <param name="endY"></param>
            /// <param name="color"></param>
            /// <param name="bold"></param>
            public void setColor(int startX, int startY, int endX, int endY, Color color, bool bold)
            {
                // The walk wraps to the next line when x passes a line end, and empty lines are
                // passed over by the continue. The end is exclusive and is clamped to the text.
                if (startY >= lines.Count)
                    return;
                endY = Math.Min(endY, lines.Count - 1);
                endX = Math.Min(endX, this.lines[endY].Count);

                while (true)
                {
                    if (startX >= this.lines[startY].Count)
                    {
                        startX = 0;
                        startY++;
                    }
                    if (startY > endY)
                        break;
                    if (startY == endY && startX >= endX)
                        break;
                    if (startX >= this.lines[startY].Count)
                        continue;

                    lines[startY][startX].color = color;
                    lines[startY][startX].bold = bold;
                    startX++;

                }
            }

            /// <summary>
            /// 设置字符类型
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <param name="count"></param>
            /// <param name="type"></param>
            public void setType(int x, int y, int count, int type)
            {
                // Like the single-line setColor, the range is confined to line y.
                this.setType(x, y, x + count, y, type);
            }

            /// <summary>
            /// 设置字符类型
            /// </summary>
            /// <param name="startX"></param>
            /// <param name="startY"></param>
            /// <param name="endX"></param>
            /// <param name="endY"></param>
            /// <param name="type"></param>
            public void setType(int startX, int startY, int endX, int endY, int type)
            {
                // Same line-wrapping walk as setColor, writing the type code instead of colour and
                // boldness.
                if (startY >= lines.Count)
                    return;
                endY = Math.Min(endY, lines.Count - 1);
                endX = Math.Min(endX, this.lines[endY].Count);

                while (true)
                {
                    if (startX >= this.lines[startY].Count)
                    {
                        startX = 0;
                        startY++;
                    }
                    if (startY > endY)
                        break;
                    if (startY == endY && startX >= endX)
                        break;
                    if (startX >= this.lines[startY].Count)
                        continue;

                    lines[startY][startX].type = type;
                    startX++;

                }
            }

            /// <summary>
            /// 查找对应的字符串，并返回匹配的位置。
            /// 因为是从上往下查找，所以用来做向下搜索的工具最合适。
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <param name="text"></param>
            /// <returns></returns>
            public bool search(ref int x, ref int y, string text)
            {
                // Scans forward from (x, y) with an exact character comparison and matches only
                // within one line. On success x and y point at the first matched character; on
                // failure y ends at lines.Count. An empty search text matches at once whenever x
                // is not past the line end.
                while (true)
                {
                    if (y >= lines.Count)
                        return false;
                    while (true)
                    {
                        if (x > lines[y].Count - text.Length)
                        {
                            // 本行已经完成，到了末尾
                            break;
                        }
                        int n = 0;
                        for (; n < text.Length; n++)
                        {
                            if (text[n] != lines[y][x + n].ch)
                                break;
                        }
                        if (n >= text.Length)
                            return true; // 找到
                        x++;
                    }
                    y++;
                    x = 0;
                }
            }

            /// <summary>
            /// 在指定的x，y的基础上，沿着一个方向移动value的偏移位置
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <param name="value"></param>
            public void addXY(ref int x, ref int y, int value)
            {
                // Moves forward by value characters, with the position after a line's last
                // character wrapping to x=0 of the next line. With lines "ab" and "cd", (1,0) plus
                // 2 gives x=3, which wraps to (1,1). Running past the text clamps to the end of
                // the last line.
                if (lines.Count == 0)
                {
                    x = 0;
                    y = 0;
                    return;
                }

                if (y >= lines.Count)
                {
                    y = lines.Count - 1;
                    x = lines[y].Count;
                    return;
                }

                x = x + value;

                while (x >= lines[y].Count)
                {
                    x = x - lines[y].Count;
                    y = y + 1;
                    if (y >= lines.Count)
                    {
                        y = lines.Count - 1;
                        x = lines[y].Count;
                        return;
                    }
                }
            }

            /// <summary>
            /// 从给定的x,y坐标向后取一个字符串。遇到分割字符串时停止
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <param name="breakValue"></param>
            /// <returns></returns>
            public string getToken(ref int x, ref int y, string breakValue)
            {
                // Collects characters from x until a character from breakValue or the end of line
                // y, and leaves x at that stopping point; y is never changed.
                if (y >= lines.Count)
                    return "";

                StringBuilder result = new StringBuilder();
                while (x < lines[y].Count)
                {
                    if (breakValue.IndexOf(lines[y][x].ch) >= 0)
                    {
                        break;
                    }
                    result.Append(lines[y][x].ch);
                    x = x + 1;
                }

                return result.ToString();
            }

            /// <summary>
            /// Walks left from x inclusive, then reverses the collected characters. For "a.bc" with
            /// x=3 and break "." it returns "bc" and leaves x=1, or -1 when no break character is
            /// found.
            /// </summary>
            public string getTokenBackward(ref int x, ref int y, string breakValue)
            {
                if (y >= lines.Count)
                    return "";
                if (x >= lines[y].Count)
                    return "";

                StringBuilder pre = new StringBuilder();
                while (x >= 0)
                {
                    if (breakValue.IndexOf(lines[y][x].ch) >= 0)
                    {
                        break;
                    }
                    pre.Append(lines[y][x].ch);
                    x = x - 1;
                }

                StringBuilder result = new StringBuilder();
                for (int a = pre.Length - 1; a >= 0; a--)
                {
                    result.Append(pre[a]);
                }
                return result.ToString();
            }

            /// <summary>
            /// 物理cursorPos坐标点，返回对应的x，y坐标。
            /// 这里还得计算汉字 [英文]两种文字对光标的影响。
            /// </summary>
            /// <param name="cursorPos"></param>
            /// <returns></returns>
            public Point getXYbyCursor(Point cursorPos)
            {
                // cursorPos.X is a display column in which characters above 0xff take two columns.
                // For the line "中a", a column of 2 gives x=1. Columns past the line end keep their
                // surplus: "ab" with column 5 gives x=5.
                if (lines.Count == 0)
                    return new Point(0, 0);

                if (cursorPos.Y < 0)
                {
                    return new Point(0, 0);
                }
                if (cursorPos.Y >= lines.Count)
                {
                    return new Point(lines[lines.Count - 1].Count, lines.Count - 1);
                }

                int realX = 0;
                for (int x = 0; x < lines[cursorPos.Y].Count; x++)
                {
                    if (realX >= cursorPos.X)
                        return new Point(x, cursorPos.Y);
                    // A column falling inside a wide character maps to the index after it, because
                    // the check happens only at character starts.
                    if (Convert.ToInt32(lines[cursorPos.Y][x].ch) > 0xff)
                    {
                        realX += 2;
                    }
                    else
                        realX++;
                }

                return new Point(lines[cursorPos.Y].Count + (cursorPos.X - realX), cursorPos.Y);
            }

            /// <summary>
            /// 判断一个坐标是否有输入过任何文字
            /// </summary>
            /// <param name="pos"></param>
            /// <returns></returns>
            public bool inRange(Point pos)
            {
                // Only positions past the end of the last line or below it are out of range; the
                // end of an earlier line counts as in range, since a line break follows it.
                if (lines.Count == 0)
                    return false;
                if (pos.Y >= lines.Count)
                    return false;
                if ((pos.Y == lines.Count - 1) && (pos.X >= lines[pos.Y].Count))
                    return false;
                return true;
            }

            /// <summary>
            /// True exactly when selectionStart and selectionEnd are the same point.
            /// </summary>
            public bool selectionEnabled
            {
                get
                {
                    return ((this.selectionStart.X == this.selectionEnd.X) && (this.selectionStart.Y == this.selectionEnd.Y));
                }
            }
        }
    }
}
