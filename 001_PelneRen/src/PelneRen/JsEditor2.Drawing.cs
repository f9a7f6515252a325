/*
 * Colors JavaScript-like text held in richText and draws it. It also runs the editor's scrolling,
 * cursor blinking and hosting controls. analyze walks the whole document and tags each character
 * with a color and an item type. refresh draws the visible rows into bmpCache and copies that to
 * pictureBox, shifted by a pixel offset smaller than one character. timer1_Tick drives the loop:
 * it moves typed text from a hidden textbox into the document, re-marks tokens, blinks the cursor
 * and keeps redrawing while a scroll animation runs. parent must be set before drawing, because
 * refresh uses the pictureBox and scroll bars it creates.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace PelneRen
{
	public partial class JsEditor2
	{
		/// <summary>
		/// Scans from row 0, column 0 in one pass and returns once curRow passes the last row. Each
		/// branch consumes at least one character or jumps to a later row.
		/// </summary>
		public void analyze()
		{
			int startCol, startRow;
			char ch;
			int curCol = 0, curRow = 0;
			// Holds the current dotted name chain across tokens. After "document", "." and "write"
			// it is "document.write", so the whole chain is checked against classWords and
			// propertyWords.
			string word = "";
			while (true)
			{
				if (!(curRow < richText.lines.Count)) return;
				// At the end of a row, scanning moves to the start of the next row and the chain
				// resets. The two checks that follow are needed because this step can pass the
				// last row, or land on an empty row that must be stepped over again.
				if (curCol >= richText.lines[curRow].Count)
				{
					curCol = 0;
					curRow++;
					word = "";
				}
				if (!(curRow < richText.lines.Count)) return;
				if (curCol >= richText.lines[curRow].Count) continue;
				startCol = curCol;
				startRow = curRow;
				ch = richText.lines[curRow][curCol].ch;
				// A run of spaces is skipped without recoloring, so spaces keep their earlier
				// color and type and do not break a dotted chain.
				if (ch == ' ')
				{
					curCol++;
					while (richText.substring(curCol, curRow, 1).Equals(" ")) curCol++;
				}
				else if (richText.substring(curCol, curRow, 2).Equals("//"))
				{
					word = "";
					// A line comment colors everything from here to the row end green and ends
					// tokenizing for that row.
					richText.setColor(curCol, curRow, richText.lines[curRow].Count - curCol, Color.FromArgb(0, 128, 0), false);
					richText.setType(curCol, curRow, richText.lines[curRow].Count - curCol, RichText.RichTextItem.TYPE_Note);
					curCol = 0;
					curRow++;
				}
				else if (richText.substring(curCol, curRow, 2).Equals("/*"))
				{
					word = "";
					int endCol = curCol, endRow = curRow;
					if (richText.search(ref endCol, ref endRow, "*/") == false)
					{
						endRow = richText.lines.Count - 1;
						endCol = richText.lines[endRow].Count;
					}

					richText.setColor(curCol, curRow, endCol + 2, endRow, Color.FromArgb(0, 128, 0), false);
					richText.setType(curCol, curRow, endCol + 2, endRow, RichText.RichTextItem.TYPE_Note);
					curCol = endCol + 2;
					curRow = endRow;
				}
				else if (richText.substring(curCol, curRow, 1).Equals("\""))
				{
					word = "";
					curCol++;
					// A string never spans rows. An unclosed quote colors through the row end, and
					// the closing quote is included in the range.
					while (curCol < richText.lines[curRow].Count)
					{
						// A backslash and the char after it are skipped as two chars, so an escaped
						// quote does not close the string and an escaped backslash escapes nothing.
						if (richText.substring(curCol, curRow, 1).Equals("\\"))
						{
							curCol++;
						}
						else if (richText.substring(curCol, curRow, 1).Equals("\""))
						{
							curCol++;
							break;
						}

						curCol++;
					}

					richText.setColor(startCol, startRow, curCol, curRow, Color.FromArgb(128, 0, 0), false);
					richText.setType(startCol, startRow, curCol, curRow, RichText.RichTextItem.TYPE_String);
				}
				else if (JalvaLia.StringFunc.isLetter(richText.lines[curRow][curCol].ch))
				{
					// Reads from the letter up to the next delimiter in the list, advancing curCol
					// and curRow past the token. If the chain ends with a dot the token is
					// appended; otherwise it starts a new chain.
					string strThis = richText.getToken(ref curCol, ref curRow, " .;+-<>=:,|()[{}]*!/@#$%^&");
					if (JalvaLia.StringFunc.copy(word, word.Length - 1, 1).Equals("."))
					{
						word += strThis;
					}
					else
					{
						word = strThis;
					}

					// Reserved coloring needs the token to stand alone. For "x.if" the chain is
					// "x.if", so "if" is not bolded. Every other token is typed TYPE_Property even
					// when it is drawn black.
					if (reservedWords.contains(strThis) && word.Equals(strThis))
					{
						richText.setColor(startCol, startRow, curCol, curRow, Color.FromArgb(0, 0, 255), true);
						richText.setType(startCol, startRow, curCol, curRow, RichText.RichTextItem.TYPE_Reserved);
					}
					else if (classWords.contains(word))
					{
						richText.setColor(startCol, startRow, curCol, curRow, Color.FromArgb(0, 128, 128), false);
						richText.setType(startCol, startRow, curCol, curRow, RichText.RichTextItem.TYPE_Property);
					}
					else if (propertyWords.isProperty(word))
					{
						richText.setColor(startCol, startRow, curCol, curRow, Color.FromArgb(0, 128, 128), false);
						richText.setType(startCol, startRow, curCol, curRow, RichText.RichTextItem.TYPE_Property);
					}
					else
					{
						richText.setColor(startCol, startRow, curCol, curRow, Color.FromArgb(0, 0, 0), false);
						richText.setType(startCol, startRow, curCol, curRow, RichText.RichTextItem.TYPE_Property);
					}
				}
				else if (ch == '.')
				{
					// A dot extends the chain instead of resetting it, so the next identifier
					// joins it.
					word += ".";
					richText.setColor(curCol, curRow, 1, Color.FromArgb(0, 0, 0), false);
					richText.setType(curCol, curRow, 1, RichText.RichTextItem.TYPE_Common);
					curCol++;
				}
				else
				{
					// Any other character ends the chain and is colored black one character at a
					// time.
					word = "";
					richText.setColor(curCol, curRow, 1, Color.FromArgb(0, 0, 0), false);
					richText.setType(curCol, curRow, 1, RichText.RichTextItem.TYPE_Common);
					curCol++;
				}
			}
		}


		/// <summary>
		/// Colors len characters starting at a flat offset. Each row counts its characters plus one
		/// for the row break. For rows "ab" and "cd", offsets 0 and 1 are a and b, 2 is the break,
		/// and 3 and 4 are c and d. With start 3 and len 1, row 0 is skipped (curCol becomes 3) and
		/// only 'c' is colored.
		/// </summary>
		private void setColor(int start, int len, Color color, bool bold)
		{
			int curRow, curCol = 0;

			curRow = 0;
			while (curRow < richText.lines.Count)
			{
				// The whole row lies before start, so it is skipped by adding its length plus the
				// break.
				if (start - curCol >= richText.lines[curRow].Count)
				{
					curCol += richText.lines[curRow].Count + 1;
				}
				else
				{
					for (int curItem = 0; curItem < richText.lines[curRow].Count; curItem++)
					{
						if ((curCol >= start) && (curCol < start + len))
						{
							richText.lines[curRow][curItem].color = color;
							richText.lines[curRow][curItem].bold = bold;
						}

						curCol++;
					}

					curCol++;
				}

				curRow++;
			}

			while (curRow < richText.lines.Count)
			{
				if (richText.lines[curRow].Count > start) return;
				start = start - (richText.lines[curRow].Count + 1);
				curRow++;
			}
		}

		/// <summary>
		/// The hidden textbox always holds five padding spaces with the caret after them. Anything
		/// beyond them is newly typed text, which is inserted into the document before the box is
		/// reset. Focus is pulled back from ciList and ciNote so keystrokes keep landing in the
		/// box.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
			int left, top;

			if (ciList.Focused) textbox.Focus();
			if (ciNote.Focused) textbox.Focus();

			if (textbox.Text.Length > 5)
			{
				// For example, "     ab" inserts "ab". cursorOn is forced so the caret is visible
				// right after typing.
				insertString(textbox.Text.Substring(5), true);
				textbox.Text = "     ";
				textbox.SelectionStart = 5;
				textbox.SelectionLength = 0;
				cursorOn = true;
				refresh();
			}
			else
			{
				textbox.Text = "";
				textbox.Text = "     ";
				textbox.SelectionStart = 5;
				textbox.SelectionLength = 0;
			}

			// Token and code-block marking runs at most once every 300 ms, not on every tick.
			if ((DateTime.Now - tickAnalyze).TotalMilliseconds >= 300)
			{
				markCurrentToken();
				markCodeBlock();
				tickAnalyze = DateTime.Now;
			}

			if ((DateTime.Now - tickCursor).TotalMilliseconds >= 500)
			{
				// The cursor blinks only while the textbox is focused. Without focus, a visible
				// cursor is hidden once and then stays off.
				if (textbox.Focused == true)
				{
					cursorOn = !cursorOn;
					refresh();
				}
				else if (cursorOn == true)
				{
					cursorOn = false;
					refresh();
				}
				tickCursor = DateTime.Now;
			}

			// Places the hidden textbox just under the caret row, 2 px up, clamped inside
			// pictureBox.
			top = (cursorPosY - scrollPos.Y + 1) * charSize.Y - 2;
			top = Math.Max(top, 0);
			top = Math.Min(top, pictureBox.Height);
			left = (cursorPosX - scrollPos.X) * charSize.X;
			left = Math.Max(left, 0);
			left = Math.Min(left, pictureBox.Width);

			if (!(textbox.Left == left)) textbox.Left = left;
			if (!(textbox.Top == top)) textbox.Top = top;
			// refresh sets scrollAniZ to 0.5 while an animation plays and 100 otherwise, so this
			// keeps redrawing until the scroll arrives.
			if (scrollAniZ < 1.0)
			{
				refresh(null);
			}
		}

		/// <summary>
		/// 한 화면에 표시할 수 있는 줄의 갯수
		/// </summary>
		public int visibleLineCount
		{
			get
			{
				// Rounds up so a partly visible last row counts. Height 100 with charSize.Y 16
				// gives 6 remainder 4, so 7 rows.
				if (pictureBox.Height % charSize.Y > 0)
				{
					return pictureBox.Height / charSize.Y + 1;
				}
				else
				{
					return pictureBox.Height / charSize.Y;
				}
			}
		}

		/// <summary>
		/// 한 화면에 표시할 수 있는 칸의 갯수
		/// </summary>
		public int visibleColCount
		{
			get
			{
				// Same rounding for columns. Width 100 with charSize.X 8 gives 12 remainder 4, so
				// 13 columns.
				if (pictureBox.Width % charSize.X > 0)
				{
					return pictureBox.Width / charSize.X + 1;
				}
				else
				{
					return pictureBox.Width / charSize.X;
				}
			}
		}

		/// <summary>
		/// <para>다양한 부분을 선별 적용하여 다시 그립니다.</para>
		/// </summary>
		/// <param name="destCanvas">null이면 pictureBox에 그립니다.</param>
		public void refresh2(Graphics destCanvas = null)
		{
			if (bmpCache == null)
			{
				// The cache is one character wider and taller than the box, so a row or column
				// moved in by the sub-character offset still has pixels to show.
				bmpCache = new Bitmap(pictureBox.Width + charSize.X, pictureBox.Height + charSize.Y);
			}

			if ((bmpCache.Width != pictureBox.Width + charSize.X) || (bmpCache.Height != pictureBox.Height + charSize.Y))
			{
				bmpCache.Dispose();
				bmpCache = new Bitmap(pictureBox.Width + charSize.X, pictureBox.Height + charSize.Y);
			}

			// *** 스크롤바 길이를 구합니다.
			scrollBarV.Maximum = richText.lines.Count + visibleLineCount - 5;
			// A page jump is two rows less than the visible count, never below 1.
			scrollBarV.LargeChange = Math.Max(1, visibleLineCount - 2);

			// *** 부드러운 스크롤을 위해서 어떤 행 의 어떤 열에서 시작하는지를 구해둡니다.
			scrollAniZ = (DateTime.Now - scrollAniTime).TotalMilliseconds / 700;
			int offset;
			Point offsetPx = new Point(0, 0);
			bool partialRefresh = false;
			if (scrollAniZ < 1)
			{
				// scrollAniZ is the elapsed fraction of 700 ms. Below 1, the pixel position is
				// interpolated from scrollAniStartPx toward scrollPos. Start Y 0 and target row 10
				// at 16 px give 160 px; an interpolation value of 0.5 gives 80 px, which is row 5
				// with offset 0.
				double value = JalvaLia.Etc.getInterpolation("slowDown", scrollAniZ);
				scrollAniCurrentPx.X = Convert.ToInt32((scrollPos.X * charSize.X - scrollAniStartPx.X) * value + scrollAniStartPx.X);
				scrollAniCurrentPx.Y = Convert.ToInt32((scrollPos.Y * charSize.Y - scrollAniStartPx.Y) * value + scrollAniStartPx.Y);
				// An X of -100 in richAniPosLast marks that no earlier animated frame exists. The
				// first frame only records its position and draws in full; later frames shift the
				// cache.
				if (richAniPosLast.X != -100)
				{
					partialRefresh = true;
				}
				else
				{
					richAniPosLast = richAniPosCurrent;
				}

				richAniPosCurrent.X = scrollAniCurrentPx.X / charSize.X;
				richAniPosCurrent.Y = scrollAniCurrentPx.Y / charSize.Y;
				offsetPx.X = scrollAniCurrentPx.X % charSize.X;
				offsetPx.Y = scrollAniCurrentPx.Y % charSize.Y;
			}
			else
			{
				scrollAniCurrentPx.X = scrollPos.X * charSize.X;
				scrollAniCurrentPx.Y = scrollPos.Y * charSize.Y;
				scrollAniStartPx = scrollAniCurrentPx;
				richAniPosCurrent = scrollPos;
				richAniPosLast = new Point(-100, -100);
			}

			Graphics g = Graphics.FromImage(bmpCache);
			Rectangle rect = new Rectangle(0, 0, bmpCache.Width, bmpCache.Height);
			Bitmap bmpClone;

			if (partialRefresh == true)
			{
				if (!richAniPosCurrent.Equals(richAniPosLast))
				{
					bmpClone = bmpCache.Clone() as Bitmap;
					g.DrawImage(bmpClone, new Point((richAniPosLast.X - richAniPosCurrent.X)*charSize.X, (richAniPosLast.Y - richAniPosCurrent.Y)*charSize.Y));
					bmpClone.Dispose();
				}

				if (richAniPosCurrent.X != richAniPosLast.X)
				{
				}
				else if (richAniPosCurrent.Y > richAniPosLast.Y)
				{
					rect.Y = visibleLineCount - (richAniPosCurrent.Y - richAniPosLast.Y) - 1;
					rect.Y *= charSize.Y;
					rect.Height -= rect.Y;
				}
				else if (richAniPosCurrent.Y < richAniPosLast.Y)
				{
					rect.Height = richAniPosLast.Y - richAniPosCurrent.Y + 1;
					rect.Height *= charSize.Y;
				}
				else
				{
					rect.Width = 1;
					rect.Height = 1;
				}

				richAniPosLast = richAniPosCurrent;
				g.SetClip(rect);
			}

			if (textbox.Focused == true)
			{
				g.FillRectangle(new SolidBrush(Color.FromArgb(255, 255, 255, 255)), new Rectangle(0, 0, bmpCache.Width, bmpCache.Height));
			}
			else
			{
				g.FillRectangle(new SolidBrush(Color.FromArgb(255, 255, 255, 255)), new Rectangle(0, 0, bmpCache.Width, bmpCache.Height));
			}

			JalvaLia.TimeFunc.TimerStart();

			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Center;
			stringFormat.LineAlignment = StringAlignment.Near;
			// Every visible row is redrawn each call, plus one extra row for the offset. li
			// accumulates the x pixel, and characters above code 255 take two cells. A cell counts
			// as selected when it lies between selectionStart and cursorPos in either order, taken
			// from getCursorPosByChar.
			for (int curRow = richAniPosCurrent.Y; curRow < Math.Min(richAniPosCurrent.Y + visibleLineCount + 1, richText.lines.Count); curRow++)
			{
				int li = 0;
				if (!rect.IntersectsWith(new Rectangle(0, (curRow - richAniPosCurrent.Y) * charSize.Y, charSize.X * 2, charSize.Y))) continue;
				for (int curCol = 0; curCol < richText.lines[curRow].Count; curCol++)
				{
					// *** 선택된 부분을 그립니다.
					if (selectionEnabled == true)
					{
						offset = getCursorPosByChar(curCol, curRow).X;
						if ((compareCursor(new Point(offset, curRow), cursorPos) >= 0 && compareCursor(new Point(offset, curRow), selectionStart) < 0) || (compareCursor(new Point(offset, curRow), cursorPos) < 0 && compareCursor(new Point(offset, curRow), selectionStart) >= 0))
						{
							g.FillRectangle(new SolidBrush(Color.FromArgb(255, 208, 208, 255)), new Rectangle(li - richAniPosCurrent.X * charSize.X,
								(curRow - richAniPosCurrent.Y) * charSize.Y,
								Convert.ToInt32(richText.lines[curRow][curCol].ch) > 255 ? charSize.X * 2 : charSize.X,
								charSize.Y));
						}
					}

					using (Font font = new Font(Convert.ToInt32(richText.lines[curRow][curCol].ch) > 255 ? "宋体" : "宋体", (float)fontSize, richText.lines[curRow][curCol].bold ? FontStyle.Bold : FontStyle.Regular))
					using (SolidBrush brush = new SolidBrush(richText.lines[curRow][curCol].color))
						g.DrawString(richText.lines[curRow][curCol].ch.ToString(), font, brush, new Rectangle(li - richAniPosCurrent.X * charSize.X - 1, (curRow - richAniPosCurrent.Y) * charSize.Y, (Convert.ToInt32(richText.lines[curRow][curCol].ch) > 255 ? charSize.X * 2 : charSize.X) + 2, charSize.Y), stringFormat);
					if (Convert.ToInt32(richText.lines[curRow][curCol].ch) > 255)
					{
						li = li + charSize.X * 2;
					}
					else
					{
						li = li + charSize.X;
					}
				}
			}

			// Writes the drawing time measured since TimerStart to the console.
			Console.WriteLine(JalvaLia.TimeFunc.TimerEnd() + "ms");
			if (cursorOn == true)
			{
				g.FillRectangle(new SolidBrush(Color.FromArgb(255, 0, 0, 0)), new Rectangle((cursorPosX - richAniPosCurrent.X) * charSize.X, (cursorPosY - richAniPosCurrent.Y) * charSize.Y, 2, charSize.Y - 2));
			}

			g.Dispose();
			// A Graphics created here from pictureBox is disposed after the copy; one passed in by
			// the caller is left to the caller.
			bool ownCanvas = destCanvas == null;
			if (destCanvas == null)
			{
				destCanvas = pictureBox.CreateGraphics();
			}

			destCanvas.DrawImage(bmpCache, new Point(-offsetPx.X, -offsetPx.Y));
			if (ownCanvas) destCanvas.Dispose();
		}

		public void refresh(Graphics destCanvas = null)
		{
			bool fullRefresh = false;
			if (bmpCache == null)
			{
				bmpCache = new Bitmap(pictureBox.Width + charSize.X, pictureBox.Height + charSize.Y);
				// A new or resized cache starts blank, so every visible character must be redrawn.
				fullRefresh = true;
			}

			if ((bmpCache.Width != pictureBox.Width + charSize.X) || (bmpCache.Height != pictureBox.Height + charSize.Y))
			{
				bmpCache.Dispose();
				bmpCache = new Bitmap(pictureBox.Width + charSize.X, pictureBox.Height + charSize.Y);
				fullRefresh = true;
			}

			// *** 스크롤바 길이를 구합니다.
			scrollBarV.Maximum = richText.lines.Count + visibleLineCount - 5;
			scrollBarV.LargeChange = Math.Max(1, visibleLineCount - 2);

			// *** 부드러운 스크롤을 위해서 어떤 행 의 어떤 열에서 시작하는지를 구해둡니다.
			scrollAniZ = (DateTime.Now - scrollAniTime).TotalMilliseconds / 700;
			// The time-based value is overwritten: the animation branch runs exactly while
			// scrollAniPlaying is set. scroll sets that flag, and this method clears it on
			// arrival.
			if (scrollAniPlaying == true)
			{
				scrollAniZ = 0.5;
			}
			else
				scrollAniZ = 100;

			Point offsetPx = new Point(0, 0);
			bool partialRefresh = false;
			if (scrollAniZ < 1)
			{
				Point offsetCurrent; // 스크롤 정도에 애니메이션을 적용한 좌표값을 의미합니다.
				double kD, kT, dtime, mv;

				// Spring step. Target speed is kD times the remaining pixel distance, and speed
				// may change by at most kT px/s per second of dtime. With 100 px left the target
				// is 400 px/s. From speed 0 and dtime 20 ms the change is capped at 100, so the
				// scroll moves 2 px this frame.
				kD = 4.0;
				kT = 5000.0;
				dtime = (DateTime.Now - scrollAniLastTime).TotalMilliseconds;

				mv = (scrollPos.Y * charSize.Y - scrollAniCurrentPx.Y) * kD;
				double dv0;
				dv0 = mv - scrollAniSpeed;
				dv0 = Math.Min(kT * dtime / 1000.0, dv0);
				dv0 = Math.Max(-kT * dtime / 1000.0, dv0);

				scrollAniSpeed += dv0;
				offsetCurrent = new Point(0, 0);

				// Fractional pixels carry over, so slow speeds still move. 0.6 plus 0.6 gives 1.2:
				// move 1 px and keep 0.2.
				scrollAniLastRemainDy += scrollAniSpeed * dtime / 1000;
				offsetCurrent.Y = Convert.ToInt32(Math.Floor(scrollAniLastRemainDy));
				scrollAniLastRemainDy -= offsetCurrent.Y;

				// When this step would reach or cross the target (the remaining distance changes
				// sign or becomes zero), the view snaps to scrollPos and the animation stops. Only
				// Y is animated; X jumps to its target on arrival or when no animation runs.
				if ((scrollAniCurrentPx.Y + offsetCurrent.Y - scrollPos.Y * charSize.Y) * (scrollAniCurrentPx.Y - scrollPos.Y * charSize.Y) <= 0)
				{
					scrollAniCurrentPx.X = scrollPos.X * charSize.X;
					scrollAniCurrentPx.Y = scrollPos.Y * charSize.Y;
					scrollAniStartPx = scrollAniCurrentPx;
					richAniPosCurrent = scrollPos;
					richAniPosLast = new Point(-100, -100);
					scrollAniLastRemainDy = 0;
					scrollAniPlaying = false;
				}
				else
				{
					scrollAniCurrentPx.Y += offsetCurrent.Y;
				}

				scrollAniLastTime = DateTime.Now;

				if (richAniPosLast.X != -100)
				{
					partialRefresh = true;
				}
				else
				{
					richAniPosLast = richAniPosCurrent;
				}

				richAniPosCurrent.X = scrollAniCurrentPx.X / charSize.X;
				richAniPosCurrent.Y = scrollAniCurrentPx.Y / charSize.Y;
				offsetPx.X = scrollAniCurrentPx.X % charSize.X;
				offsetPx.Y = scrollAniCurrentPx.Y % charSize.Y;
				// The cursor is kept visible while the view moves.
				cursorOn = true;
			}
			else
			{
				scrollAniCurrentPx.X = scrollPos.X * charSize.X;
				scrollAniCurrentPx.Y = scrollPos.Y * charSize.Y;
				scrollAniStartPx = scrollAniCurrentPx;
				richAniPosCurrent = scrollPos;
				richAniPosLast = new Point(-100, -100);
			}

			// *** 그리기를 시작합니다.
			Graphics g = Graphics.FromImage(bmpCache);
			Rectangle rect = new Rectangle(0, 0, bmpCache.Width, bmpCache.Height);
			Bitmap bmpClone;

			if (partialRefresh)
			{
				// Partial refresh shifts the previous frame by the whole rows and columns moved.
				// It then clips drawing to the newly exposed strip: the bottom rows when scrolling
				// down, the top rows when scrolling up, a 1 px clip when nothing moved, and the
				// full area after a horizontal move.
				if (richAniPosCurrent.Equals(richAniPosLast) == false)
				{
					bmpClone = bmpCache.Clone() as Bitmap;
					g.DrawImage(bmpClone, new Point((richAniPosLast.X - richAniPosCurrent.X) * charSize.X, (richAniPosLast.Y - richAniPosCurrent.Y) * charSize.Y));
					bmpClone.Dispose();
				}

				if (richAniPosCurrent.X != richAniPosLast.X)
				{
				}
				else if (richAniPosCurrent.Y > richAniPosLast.Y)
				{
					// With 20 visible rows and a 3-row move down, the clip starts at row 16 and
					// runs to the bottom.
					rect.Y = visibleLineCount - (richAniPosCurrent.Y - richAniPosLast.Y) - 1;
					rect.Y *= charSize.Y;
					rect.Height -= rect.Y;
				}
				else if (richAniPosCurrent.Y < richAniPosLast.Y)
				{
					rect.Height = richAniPosLast.Y - richAniPosCurrent.Y + 1;
					rect.Height *= charSize.Y;
				}
				else
				{
					rect.Width = 1;
					rect.Height = 1;
				}

				richAniPosLast = richAniPosCurrent;
				g.SetClip(rect);
			}
			else
			{
				// Outside an animation, a scroll position that differs from the last drawn one
				// forces every cell to redraw, since the cached pixels belong to the old position.
				if (!lastScrollPos.Equals(scrollPos))
				{
					fullRefresh = true;	
					lastScrollPos = scrollPos;
				}
			}

			// *** 텍스트를 각 위치에 출력합니다.
			JalvaLia.TimeFunc.TimerStart();

			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Center;
			stringFormat.LineAlignment = StringAlignment.Near;

			int li;
			Rectangle destRect = new Rectangle(), destRect2 = new Rectangle();
			bool partialClear;

			// 문자 출력 이전에 해당하는 뷰포트의 위치에 흰 색으로 클리어 합니다.
			for (int curRow = richAniPosCurrent.Y; curRow < Math.Min(richAniPosCurrent.Y + visibleLineCount + 1, richText.lines.Count); curRow++)
			{
				li = -scrollPos.X * charSize.X;
				if (!rect.IntersectsWith(new Rectangle(0, (curRow - richAniPosCurrent.Y) * charSize.Y, charSize.X * 2, charSize.Y))) continue;
				for (int curCol = 0; curCol < richText.lines[curRow].Count; curCol++)
				{
					if (Convert.ToInt32(richText.lines[curRow][curCol].ch) > 255)
					{
						li = li + charSize.X * 2;
					}
					else
					{
						li = li + charSize.X;
					}
				}

				if (li < bmpCache.Width)
				{
					destRect.X = li;
					destRect.Y = (curRow - richAniPosCurrent.Y) * charSize.Y;
					destRect.Width = bmpCache.Width - li;
					destRect.Height = charSize.Y;
					g.FillRectangle(new SolidBrush(Color.FromArgb(255, 255, 255, 255)), destRect);
				}
			}

			// Rows past the document end that still fall inside the view are cleared whole.
			for (int curRow = richText.lines.Count; curRow < richAniPosCurrent.Y + visibleLineCount + 1; curRow++)
			{
				destRect.X = 0;
				destRect.Y = (curRow - richAniPosCurrent.Y) * charSize.Y;
				destRect.Width = bmpCache.Width;
				destRect.Height = charSize.Y;
				g.FillRectangle(new SolidBrush(Color.FromArgb(255, 255, 255, 255)), destRect);
			}
			
			for (int curRow = richAniPosCurrent.Y; curRow < Math.Min(richAniPosCurrent.Y + visibleLineCount + 1, richText.lines.Count); curRow++)
			{
				li = 0;
				if (!rect.IntersectsWith(new Rectangle(0, (curRow - richAniPosCurrent.Y) * charSize.Y, charSize.X * 2, charSize.Y))) continue;
				for (int curCol = 0; curCol < richText.lines[curRow].Count; curCol++)
				{
					destRect.X = li - richAniPosCurrent.X * charSize.X;
					destRect.Y = (curRow - richAniPosCurrent.Y) * charSize.Y;
					destRect.Width = Convert.ToInt32(richText.lines[curRow][curCol].ch) > 255 ? charSize.X * 2 : charSize.X;
					destRect.Height = charSize.Y;

					// The glyph is drawn into destRect2, one pixel wider on each side than its
					// cell.
					destRect2.X = destRect.X - 1;
					destRect2.Y = destRect.Y;
					destRect2.Width = destRect.Width + 2;
					destRect2.Height = destRect.Height;

					partialClear = false;

					// Cells under either side of the previous caret spot (3 px each way, 2 px
					// below its top) are repainted so the old caret bar is erased.
					if (destRect.Contains(new Point(cursorLastPx.X - 3, cursorLastPx.Y + 2)))
						partialClear = true;
					if (destRect.Contains(new Point(cursorLastPx.X + 3, cursorLastPx.Y + 2)))
						partialClear = true;
					if (fullRefresh) partialClear = true;
					// Any active clip strip forces repainting, because the exposed area holds
					// shifted or stale pixels.
					if (rect.Equals(new Rectangle(0, 0, bmpCache.Width, bmpCache.Height)) == false) partialClear = true;

					// needDraw and resetLastValue both receive the cell's pixel position. A cell
					// is repainted when needDraw returns true or a forced case applies.
					if (richText.lines[curRow][curCol].needDraw(destRect.X, destRect.Y) || partialClear)
					{
						// Background priority is selected, then marked, then code block (white
						// with a 2 px blue underline), then plain white. Spaces get only the
						// background.
						if (richText.lines[curRow][curCol].selected == true)
						{
							using (SolidBrush fill = new SolidBrush(Color.FromArgb(255, 208, 208, 255))) g.FillRectangle(fill, destRect);
						}
						else if (richText.lines[curRow][curCol].marked == true)
						{
							using (SolidBrush fill = new SolidBrush(Color.FromArgb(255, 224, 224, 224))) g.FillRectangle(fill, destRect);
						}
						else if (richText.lines[curRow][curCol].codeBlock == true)
						{
							using (SolidBrush fill = new SolidBrush(Color.FromArgb(255, 255, 255, 255))) g.FillRectangle(fill, destRect);
							using (SolidBrush fill = new SolidBrush(Color.FromArgb(255, 0, 128, 224))) g.FillRectangle(fill, new Rectangle(destRect.X + 1, destRect.Y + destRect.Height - 2, destRect.Width - 2, 2));
						}
						else
						{
							using (SolidBrush fill = new SolidBrush(Color.FromArgb(255, 255, 255, 255))) g.FillRectangle(fill, destRect);
						}
						if (richText.lines[curRow][curCol].ch != ' ')
						{
							using (Font font = new Font(Convert.ToInt32(richText.lines[curRow][curCol].ch) > 255 ? "宋体" : "宋体", (float)fontSize, richText.lines[curRow][curCol].bold ? FontStyle.Bold : FontStyle.Regular))
							using (SolidBrush brush = new SolidBrush(richText.lines[curRow][curCol].color))
								g.DrawString(richText.lines[curRow][curCol].ch.ToString(), font, brush, destRect2, stringFormat);
						}
						richText.lines[curRow][curCol].resetLastValue(destRect.X, destRect.Y);
					}

					if (Convert.ToInt32(richText.lines[curRow][curCol].ch) > 255)
					{
						li = li + charSize.X * 2;
					}
					else
					{
						li = li + charSize.X;
					}
				}
			}

			// Stored so the next draw can repaint the cells under this caret position.
			cursorLastPx.X = (cursorPosX - richAniPosCurrent.X) * charSize.X;
			cursorLastPx.Y = (cursorPosY - richAniPosCurrent.Y) * charSize.Y;
			if (cursorOn == true)
			{
				g.FillRectangle(new SolidBrush(Color.FromArgb(255, 0, 0, 0)), new Rectangle(cursorLastPx.X, cursorLastPx.Y, 2, charSize.Y - 2));
			}

			g.Dispose();
			bool ownCanvas = destCanvas == null;
			if (destCanvas == null)
			{
				destCanvas = pictureBox.CreateGraphics();
			}

			destCanvas.DrawImage(bmpCache, new Point(-offsetPx.X, -offsetPx.Y));
			if (ownCanvas) destCanvas.Dispose();
		}

		private void scroll(int offsetX, int offsetY)
		{
			// The status is saved before scrollPos changes.
			historySaveStatus();
			scrollPos.X += offsetX;
			scrollPos.X = Math.Max(scrollPos.X, 0);
			scrollPos.Y += offsetY;
			// Y is clamped to at most lines.Count - 2 and then to at least 0, so the lower bound
			// wins. With one row, the first clamp gives -1 and the second gives 0.
			scrollPos.Y = Math.Min(scrollPos.Y, richText.lines.Count - 2);
			scrollPos.Y = Math.Max(scrollPos.Y, 0);
			scrollBarV.Maximum = richText.lines.Count + visibleLineCount - 5;
			scrollBarV.LargeChange = Math.Max(1, visibleLineCount - 2);
			scrollBarV.Value = scrollPos.Y;
			scrollBarH.Value = scrollPos.X;
			// 아직 스크롤 중이면
			if (scrollAniZ < 0.5)
			{
				scrollAniStartPx = scrollAniCurrentPx;
			}
			else if (scrollAniZ < 1) {
				scrollAniStartPx = scrollAniCurrentPx;
				scrollAniTime = DateTime.Now;
			}
			else {
				scrollAniTime = DateTime.Now;
				scrollAniZ = 0;
			}

			// Speed and clock reset only when a new animation starts. A scroll during an animation
			// keeps its speed, and the spring heads for the new target.
			if (scrollAniPlaying == false)
			{
				scrollAniSpeed = 0;
				scrollAniLastTime = DateTime.Now;
				scrollAniPlaying = true;
			}
		}

		/// <summary>
		/// Orders positions by row, then column, returning -1, 0 or 1. (5,2) against (0,3) gives
		/// -1.
		/// </summary>
		private int compareCursor(Point value1, Point value2)
		{
			if (value1.Y > value2.Y) return 1;
			else if (value1.Y < value2.Y) return -1;
			else if (value1.X > value2.X) return 1;
			else if (value1.X < value2.X) return -1;
			else return 0;
		}

		private void textChange()
		{
			if (textChanged != null)
			{
				textChanged(this, new EventArgs());
			}
		}
		/// <summary>
		/// Reads from (0,0) up to column 0 of the row after the last.
		/// </summary>
		public string text
		{
			get
			{
				return richText.substring(0, 0, 0, richText.lines.Count);
			}

			set
			{
				// Line endings become "\n" and tabs become four spaces before the comparison, so a
				// value differing only in these is ignored. setTextNoRefresh is used once: the
				// next differing set keeps cursor and scroll, skips the redraw and clears the
				// flag. textInit is the baseline that modified compares against.
				string value2 = value.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\t", "    ");
				if (!text.Equals(value2))
				{
					if (setTextNoRefresh == true)
					{
						setTextNoRefresh = false;
						richText.setText(value2);
						textInit = value2;
						analyze();
					}
					else
					{
						cursorPosX = 0;
						cursorPosY = 0;
						scrollPos.X = 0;
						scrollPos.Y = 0;
						richText.setText(value2);
						textInit = value2;
						analyze();
						refresh(null);
					}
				}
			}
		}

		/// <summary>
		/// True when the current text differs from the last value assigned through text.
		/// </summary>
		public bool modified
		{
			get
			{
				return !textInit.Equals(text);
			}
		}

		public event EventHandler textChanged;

		public Control parent
		{
			get
			{
				return fparent;
			}

			set
			{
				// Old handlers are removed before the fields are cleared; clearing first would
				// make the unhooking throw. The old box, scroll bars and bottom panel leave the
				// old parent.
				if (fparent != null)
				{
					// 기존의 이벤트들을 해제합니다.
					Control oldBox = pictureBox;
					pictureBox = null;
					oldBox.Dispose();
					scrollBarH.Scroll -= scrollBarH_Scroll;
					scrollBarV.Scroll -= scrollBarV_Scroll;
					scrollBarH.Parent.Dispose();
					scrollBarV.Dispose();
					scrollBarH = null;
					scrollBarV = null;
				}
				// When set to null, the old controls are gone and nothing new is built.
				fparent = value;
				if (value == null) return;
				pictureBox = new PictureBox();
				pictureBox.Parent = parent;
				pictureBox.Dock = DockStyle.Fill;
				scrollBarV = new VScrollBar();
				scrollBarV.Parent = parent;
				scrollBarV.Width = scrollBarSize;
				scrollBarV.Dock = DockStyle.Right;
				// The bottom panel holds scrollBarH, with a scrollBarSize-wide panel2 docked at
				// its right.
				Panel panel = new Panel();
				panel.Parent = parent;
				panel.Height = scrollBarSize;
				panel.Dock = DockStyle.Bottom;
				scrollBarH = new HScrollBar();
				scrollBarH.Parent = panel;
				scrollBarH.Dock = DockStyle.Fill;
				// The horizontal range is a fixed 0 to 1000 with a page of 80, independent of line
				// widths.
				scrollBarH.Maximum = 1000;
				scrollBarH.LargeChange = 100 - 20;
				Panel panel2 = new Panel();
				panel2.Parent = panel;
				panel2.Width = scrollBarSize;
				panel2.Dock = DockStyle.Right;

				scrollBarV.Scroll += scrollBarV_Scroll;
				scrollBarH.Scroll += scrollBarH_Scroll;
			}
		}

		private void scrollBarH_Scroll(object sender, ScrollEventArgs e)
		{
			// Horizontal moves jump directly, with no animation, clamping or history save.
			scrollPos.X = e.NewValue;
			cursorOn = true;
			refresh();
		}

		private void scrollBarV_Scroll(object sender, ScrollEventArgs e)
		{
			// Vertical moves go through scroll as a delta from the current row, so they are
			// clamped and animated.
			scroll(0, e.NewValue - scrollPos.Y);
			cursorOn = true;
			refresh();
		}

		/// <summary>
		/// Snapshot of view state and text. equals compares all five fields; text on this instance
		/// must not be null, since it is dereferenced.
		/// </summary>
		public class HistoryItem
		{
			public bool equals(HistoryItem value)
			{
				if (!scrollPos.Equals(value.scrollPos)) return false;
				if (!cursorPos.Equals(value.cursorPos)) return false;
				if (!selectionStart.Equals(value.selectionStart)) return false;
				if (selectionEnabled != value.selectionEnabled) return false;
				if (!text.Equals(value.text)) return false;

				return true;
			}

			public Point scrollPos = new Point();
			public Point cursorPos = new Point();
			public Point selectionStart = new Point();
			public bool selectionEnabled;
			public string text;
		}

		/// <summary>
		/// Search and replace settings. assign copies all five fields from value, which must not be
		/// null. Defaults are forward, case-insensitive and not whole-word, with empty strings.
		/// </summary>
		public class FindConfig
		{
			public void assign(FindConfig value)
			{
				searchString = value.searchString;
				forward = value.forward;
				caseSensitive = value.caseSensitive;
				wholeWord = value.wholeWord;
				replaceString = value.replaceString;
			}

			public string searchString = "";
			public string replaceString = "";
			public bool forward = true;
			public bool caseSensitive = false;
			public bool wholeWord = false;
		}
	}
}
