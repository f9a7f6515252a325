/*
 * Exercises the support library one class at a time, with no form or designer involved. The
 * packing tests share one pattern: a writer appends or inserts values, then a second instance
 * built from the writer's buffer reads them back in the same order, often ending with an eof
 * check. The time, trigger and mutex tests use real sleeps and threads, so their bounds are loose
 * ranges. The second group probes edge cases and rejects: tampered or short input, duplicate
 * names, out-of-range colours and length limits.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Xml;
using JalvaLia;
using NormeNia;
using PelneRen;
using Xunit;

namespace EBuilder.Tests
{
    public class LibraryTests
    {
        // ---- one test per library job ----

        [Fact]
        public void DelphiStringWorksOneBased()
        {
            // copy is one-based and forgiving. Start 5 of "abcdef" is 'e' and a count of 10 is cut
            // at the end, a start of 0 acts like 1, and a start past the end gives "".
            Assert.Equal("ef", DelphiString.copy("abcdef", 5, 10));
            Assert.Equal("ab", DelphiString.copy("abcdef", 0, 2));
            Assert.Equal("", DelphiString.copy("abc", 5, 1));
            // The third argument is the one-based start of the search. From position 3 the first
            // "bc" is skipped and the second is found at 5, and a miss gives 0.
            Assert.Equal(5, DelphiString.pos("bc", "abcabc", 3));
            Assert.Equal(0, DelphiString.pos("x", "abc", 1));
            int p = 1;
            // p is left on the delimiter, not past it: the comma of "ab,cd" is at position 3.
            Assert.Equal("ab", DelphiString.getToken("ab,cd", ref p, ",;"));
            Assert.Equal(3, p);
            p = 1;
            // Leading blanks, including the tab, are kept in the result, and p ends on '=' at
            // position 5.
            Assert.Equal(" \t x", DelphiString.getBlankAndToken(" \t x=1", ref p, "="));
            Assert.Equal(5, p);
            // Control characters are shown as $ followed by two hex digits, so a tab becomes $09.
            Assert.Equal("a$09b", DelphiString.displayString("a\tb"));
        }

        [Fact]
        public void StringFuncStringPathAndEncodingHelpers()
        {
            // StringFunc.copy is zero-based. A start of -1 with a count of 3 keeps only indices 0
            // and 1, and a count past the end is cut.
            Assert.Equal("ab", StringFunc.copy("abcdef", -1, 3));
            Assert.Equal("bc", StringFunc.copy("abc", 1, 10));
            // The add and delete helpers act only when the character is missing or present, so a
            // second call changes nothing.
            Assert.Equal("c:\\a\\", StringFunc.addRearChar("c:\\a", '\\'));
            Assert.Equal("c:\\a\\", StringFunc.addRearChar("c:\\a\\", '\\'));
            Assert.Equal("a", StringFunc.deleteRearChar("a/", '/'));
            Assert.Equal("/a", StringFunc.addFrontChar("a", '/'));
            Assert.Equal("a", StringFunc.deleteFrontChar("/a", '/'));
            int p = 0;
            // Unlike DelphiString, p starts at 0 and ends at index 2, again on the comma.
            Assert.Equal("ab", StringFunc.getToken("ab,cd", ref p, ","));
            Assert.Equal(2, p);
            Assert.True(StringFunc.isLetter('Z'));
            Assert.False(StringFunc.isLetter('1'));
            // A space becomes +, '-' is escaped in uppercase hex, and 中 becomes the same two bytes
            // that urlEncode gives for it under GBK at the end of this test.
            Assert.Equal("a+b%2D%D6%D0", StringFunc.httpEncode("a b-中"));
            Assert.Equal("a b-中", StringFunc.httpDecode("a+b%2D%D6%D0"));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", StringFunc.md5Encrypt("abc"));
            // urlEncode escapes every byte, letters included, in lowercase hex, so a becomes %61.
            Assert.Equal("%61%62%d6%d0", StringFunc.urlEncode("ab中", "GBK"));
        }

        [Fact]
        public void ParamAnalyzerReadsAndWritesNameValueStrings()
        {
            StringFunc.StringParamAnalyzer a = new StringFunc.StringParamAnalyzer();
            // Spaces around names and values are trimmed, and a doubled ';' is a literal semicolon
            // inside a value, so 名 holds "龍;x". The empty run adds no item, which leaves 3.
            a.rawString = "a=1; 名 = 龍;;x ;C=3";
            a.analyze();
            Assert.Equal(3, a.count);
            Assert.Equal("1", a.valueByName("A"));
            Assert.Equal("龍;x", a.valueByName("名"));
            Assert.Equal(3, a.intValueByName("c"));
            // A value that is not a number reads as 0, and a missing name reads as "".
            Assert.Equal(0, a.intValueByName("名"));
            Assert.Equal("", a.valueByName("none"));
            a.setValueByName("d", "4");
            a.encode();
            // encode writes names and values without the spaces, doubles the semicolon again, ends
            // every pair with ';' and puts the new d last.
            Assert.Equal("a=1;名=龍;;x;C=3;d=4;", a.rawString);
        }

        [Fact]
        public void TimeFuncTimesFormatsAndTriggersOnce()
        {
            TimeFunc.TimerStart();
            Thread.Sleep(20);
            // The timing is real, so only a wide range around the 20 ms sleep is checked.
            Assert.InRange(TimeFunc.TimerEnd(), 15, 5000);
            // 3725 seconds is 1 hour, 2 minutes and 5 seconds. 90061 is one day plus 1:1:1, and
            // the second style does not pad its fields.
            Assert.Equal("1小时2分钟5秒", TimeFunc.displaySeconds(3725, 0));
            Assert.Equal("1天1:1:1", TimeFunc.displaySeconds(90061, 1));
            DateTime d = new DateTime(2020, 1, 31);
            // Moving 31 January 2020 on by a month clamps the day. 2020 is a leap year, so the
            // result is 29 February.
            Assert.Equal(new DateTime(2020, 2, 29), TimeFunc.increase(d, 2, 1));
            // With these arguments the date comes back unchanged.
            Assert.Equal(d, TimeFunc.increase(d, 7, 5));

            TimeFunc.SingleTimeTrigger t = new TimeFunc.SingleTimeTrigger();
            // The trigger time is 200 ms ahead, so the first poll is too early and nothing fires.
            t.triggerTime = DateTime.Now.AddMilliseconds(200);
            t.timefragment();
            Assert.False(t.isTriggered);
            Thread.Sleep(300);
            t.timefragment();
            t.timefragment();
            // Reading isTriggered clears it: two polls after the time give one true read, and the
            // read after that is false.
            Assert.True(t.isTriggered);
            Assert.False(t.isTriggered);
        }

        [Fact]
        public void EtcSmallChecks()
        {
            foreach (string curve in new[] { "linear", "slowDown", "accUp", "accSlow", "bonus" })
            {
                // Every curve clamps its input, so -1 maps to 0 and 2 maps to 1, within nine
                // decimal places.
                Assert.Equal(0, JalvaLia.Etc.getInterpolation(curve, -1), 9);
                Assert.Equal(1, JalvaLia.Etc.getInterpolation(curve, 2), 9);
            }
            // At the midpoint, slowDown has already covered three quarters and accUp one quarter.
            Assert.Equal(0.75, JalvaLia.Etc.getInterpolation("slowDown", 0.5), 9);
            Assert.Equal(0.25, JalvaLia.Etc.getInterpolation("accUp", 0.5), 9);
            // The bits are reinterpreted, not range-checked, so all ones becomes -1.
            Assert.Equal(-1, JalvaLia.Etc.uint32ToInt32(0xFFFFFFFF));
            Assert.True(JalvaLia.Etc.IsInteger("-12"));
            Assert.False(JalvaLia.Etc.IsInteger(" 12"));
            Assert.False(JalvaLia.Etc.IsInteger("x"));
            Assert.Equal("a''b", JalvaLia.Etc.sqlEncode("a'b"));
            // The result is 10, not 12, because the sum stops at the third argument.
            Assert.Equal(10, JalvaLia.Etc.fullAdd(5, 7, 10));
            // An 11-digit number starting with 1 passes. The same digits starting with 2 fail, and
            // so does the empty string.
            Assert.True(JalvaLia.Etc.isMobile("13800138000"));
            Assert.False(JalvaLia.Etc.isMobile("23800138000"));
            Assert.False(JalvaLia.Etc.isMobile(""));
        }

        [Fact]
        public void HexTextPackingRoundTrips()
        {
            StringData2 w = new StringData2();
            w.appendByte(0xAB);
            w.appendWord(0x1234);
            w.appendInt32(0x01020304);
            w.appendString("中a");
            w.appendString8("b");
            w.appendString16("cd");
            // Values are written as uppercase hex, least significant byte first: AB, then 0x1234
            // as 3412, then 0x01020304 as 04030201.
            Assert.StartsWith("AB341204030201", w.buff);
            StringData2 r = new StringData2();
            r.buff = w.buff;
            Assert.Equal(0xAB, r.readByte());
            Assert.Equal(0x1234, r.readWord());
            Assert.Equal(0x01020304, r.readInt32());
            Assert.Equal("中a", r.readString());
            Assert.Equal("b", r.readString8());
            Assert.Equal("cd", r.readString16());
            Assert.True(r.eof());

            StringData3 s = new StringData3();
            s.appendInt16(300);
            s.appendDWord(0xFFFFFFFE);
            s.appendString8("x");
            // StringData3 appends to buffAppend but reads from buffRead, so the text is copied
            // across before reading.
            s.buffRead = s.buffAppend.ToString();
            Assert.Equal(300, s.readInt16());
            Assert.Equal(0xFFFFFFFE, s.readDWord());
            Assert.Equal("x", s.readString8());
            Assert.True(s.eof());

            Etc.UrlParams p = new Etc.UrlParams();
            // append returns "" on success and a message otherwise. Names ignore case, so NAME
            // clashes with Name.
            Assert.Equal("", p.append("Name"));
            Assert.NotEqual("", p.append("NAME"));
            p.getByName("name").value = "v;1";
            p.append("b");
            Etc.UrlParams q = new Etc.UrlParams();
            q.decode(p.encode());
            Assert.Equal(2, q.items.Count);
            Assert.Equal("v;1", q.getByName("NAME").value);
            // A rename works only from an existing name to a free one: c to name clashes, and zz
            // does not exist.
            Assert.Equal("", q.modifyName("b", "c"));
            Assert.NotEqual("", q.modifyName("c", "name"));
            Assert.NotEqual("", q.modifyName("zz", "y"));
        }

        [Fact]
        public void BinaryPackingInStringsRoundTrips()
        {
            StringData a = new StringData();
            a.AppendInteger(0x12345678);
            a.AppendInteger(-2);
            a.AppendString("中ab");
            // Integers are stored in UTF-16 chars. The first char holds the two lowest bytes, with
            // the lowest byte in the high half, so 0x12345678 starts with 0x7856.
            Assert.Equal('\u7856', a.Buff[0]);
            StringData ra = new StringData(a.Buff);
            Assert.Equal(0x12345678, ra.ReadInteger());
            Assert.Equal(-2, ra.ReadInteger());
            Assert.Equal("中ab", ra.ReadString());
            Assert.True(ra.eof());

            StringData2x b = new StringData2x("");
            b.AppendInteger(-5);
            // The mark is set after -5, so the later InsertInteger(9) lands between -5 and the
            // string, giving the read order -5, 9, "中a".
            b.MarkInsertPos();
            b.AppendString("中a");
            b.InsertInteger(9);
            // The text is packed and then URL-encoded, and the reader undoes the steps in reverse
            // order, UrlDecode first, with each step reporting success.
            b.Pack();
            b.UrlEncode();
            StringData2x rb = new StringData2x(b.Buff);
            Assert.True(rb.UrlDecode());
            Assert.True(rb.Unpack());
            Assert.Equal(-5, rb.ReadInteger());
            Assert.Equal(9, rb.ReadInteger());
            Assert.Equal("中a", rb.ReadString());

            StringData6b c = new StringData6b("");
            c.AppendInteger(-5);
            c.AppendWord(0xBEEF);
            c.AppendString("中a");
            c.AppendLongString("xyz");
            // Passing true here and to UrlDecode turns on the check that
            // PackedTextRejectsTamperingAndBadInput uses to reject a changed first character.
            c.UrlEncode(true);
            StringData6b rc = new StringData6b(c.Buff);
            Assert.True(rc.UrlDecode(true));
            Assert.Equal(-5, rc.ReadInteger());
            Assert.Equal(0xBEEF, rc.ReadWord());
            Assert.Equal("中a", rc.ReadString());
            Assert.Equal("xyz", rc.ReadLongString());

            StringData6c d = new StringData6c();
            d.AppendInteger(7);
            d.AppendString("中a");
            d.AppendShortString("z");
            d.AppendLongString("xy");
            // With no mark set, inserts go to the front in call order, so reading starts with -5,
            // 0xBEEF and 200, before the appended 7.
            d.InsertInteger(-5);
            d.InsertWord(0xBEEF);
            d.InsertByte(200);
            d.UrlEncode(true);
            StringData6c rd = new StringData6c(d.GetBuff());
            Assert.True(rd.UrlDecode(true));
            Assert.Equal(-5, rd.ReadInteger());
            Assert.Equal(0xBEEF, rd.ReadWord());
            Assert.Equal(200, rd.ReadByte());
            Assert.Equal(7, rd.ReadInteger());
            Assert.Equal("中a", rd.ReadString());
            Assert.Equal("z", rd.ReadShortString());
            Assert.Equal("xy", rd.ReadLongString());
            StringData6c u = new StringData6c();
            // Each word is one UTF-16 char, so two words read back as a two-char string.
            u.AppendWord('中');
            u.AppendWord('a');
            Assert.Equal("中a", u.GetBuffUnicode());
        }

        [Fact]
        public void ByteArrayContainer2GrowsAndReadsBackInOrder()
        {
            // The starting size of 4 is far below the data, so the buffer must grow, and length
            // must still match the returned array's length.
            ByteArrayContainer2 c = new ByteArrayContainer2(4);
            c.appendByte(200);
            c.appendUInt16(0xBEEF);
            c.appendInt32(-5);
            c.appendString("中a");
            c.appendLongString("long");
            c.appendHugeString("huge");
            c.appendDouble(1.5);
            c.appendAscIIString("asc");
            // The mark sits at offset 1, after the first byte, so the UInt32 and the fixed string
            // read back between 200 and 0xBEEF.
            c.markInsertPos(1);
            c.insertUInt32(0xDEADBEEF);
            c.insertFixedString("fx");
            Assert.Equal(c.length, c.getBuff().Length);
            Assert.Equal(200, c.readByte());
            Assert.Equal(0xDEADBEEF, c.readUInt32());
            Assert.Equal("fx", c.readFixedString(2));
            Assert.Equal(0xBEEF, c.readUInt16());
            Assert.Equal(-5, c.readInt32());
            Assert.Equal("中a", c.readString());
            Assert.Equal("long", c.readLongString());
            Assert.Equal("huge", c.readHugeString());
            Assert.Equal(1.5, c.readDouble());
            Assert.Equal("asc", c.readAscIIString());

            byte[] bytes = c.getBuff();
            ByteArrayContainer2 d = new ByteArrayContainer2();
            // The string form round-trips the exact bytes, while "a-b" is not a valid string form
            // and is refused.
            Assert.True(d.setBuffAsString(c.getBuffAsString()));
            Assert.Equal(bytes, d.getBuff());
            Assert.False(d.setBuffAsString("a-b"));
        }

        [Fact]
        public void StreamPacketFramesAndResynchronises()
        {
            StreamPacket p = new StreamPacket();
            byte[] body = { 1, 2, 3, 250 };
            byte[] pkt = (byte[])body.Clone();
            // encodePacket replaces the array with the framed one. The 4 body bytes become 8, with
            // the small-packet header first.
            p.encodePacket(ref pkt);
            Assert.Equal(8, pkt.Length);
            Assert.Equal(p.headerSmallPacket, pkt[0]);

            // Two junk bytes come ahead of the header, and only the first 3 packet bytes arrive in
            // this push.
            byte[] first = { 0, 0x11, pkt[0], pkt[1], pkt[2] };
            Assert.True(p.pushStream(first));
            // An incomplete frame is not an error: popPacket returns true with an empty
            // packetReceive.
            Assert.True(p.popPacket());
            Assert.Empty(p.packetReceive);
            byte[] rest = new byte[pkt.Length - 3];
            Array.Copy(pkt, 3, rest, 0, rest.Length);
            // Once the remaining bytes arrive, popPacket yields the body. The call after that has
            // nothing to return and is again true and empty.
            p.pushStream(rest);
            Assert.True(p.popPacket());
            Assert.Equal(body, p.packetReceive);
            Assert.True(p.popPacket());
            Assert.Empty(p.packetReceive);
            // Skipping the junk leaves an error in the log whose text contains 2.
            Assert.True(p.log.pop());
            Assert.Equal(MemoryLog.LogTypeError, p.log.current.logType);
            Assert.Contains("2", p.log.current.logString);
        }

        [Fact]
        public void ConfigFileXmlReadsWritesFilesAndNodes()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cfg" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string f = Path.Combine(dir, "c.xml");
                Assert.True(ConfigFileXml.writeString(f, "a/b", "hi"));
                Assert.Equal("hi", ConfigFileXml.readString(f, "a/b", "x"));
                Assert.Equal("def", ConfigFileXml.readString(f, "a/c", "def"));
                // The first read of the missing a/c stored its default, so this read returns "def"
                // and not "other".
                Assert.Equal("def", ConfigFileXml.readString(f, "a/c", "other"));
                Assert.True(ConfigFileXml.writeInt32(f, "a/b", "n", 5));
                // The integer goes into attribute n of node a/b, and the node's text "hi" is still
                // read afterwards.
                Assert.Equal(5, ConfigFileXml.readInt32(f, "a/b", "n", 0));
                Assert.Equal(7, ConfigFileXml.readInt32(f, "a/b", "m", 7));
                Assert.Equal("hi", ConfigFileXml.readString(f, "a/b", "x"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }

            XmlDocument doc = new XmlDocument();
            XmlNode y = ConfigFileXml.create(doc, "/root/x/y");
            Assert.Equal("y", y.Name);
            // Leading and trailing slashes are ignored, so create returns the existing node
            // instead of adding a new one.
            Assert.Same(y, ConfigFileXml.create(doc, "root/x/y/"));
            // createPath reuses root/x and adds z under it.
            Assert.Equal("x", ConfigFileXml.createPath(doc, "/root/x/z").ParentNode.Name);
            ConfigFileXml.writeHex(y, "w", 255);
            // writeHex stores uppercase hex without a prefix, so 255 becomes FF.
            Assert.Equal("FF", ((XmlElement)y).GetAttribute("w"));
            Assert.Equal(255, ConfigFileXml.readHex(y, "w", 0));
            Assert.Equal("d", ConfigFileXml.readString(y, "missing", "d"));
            foreach (string s in new[] { "a&b", "<a&amp;b>" })
            {
                // getDDataTextAuto picks a form that keeps the text intact, and the loop covers
                // text with a bare & and text with markup.
                y.InnerXml = ConfigFileXml.getDDataTextAuto(s);
                Assert.Equal(s, ConfigFileXml.readString(y, ""));
            }
            // "]]>" cannot sit inside one CDATA section, so it is split across two: the first ends
            // with "]]" and the second starts with ">b".
            Assert.Equal("<![CDATA[a]]]]><![CDATA[>b]]>", ConfigFileXml.getCData("a]]>b"));
        }

        [Fact]
        public void PollingMutexWaitsForUnlockAndTimesOut()
        {
            PollingMutex m = new PollingMutex(0, 1);
            Assert.True(m.Lock());
            bool got = false;
            // The worker blocks in Lock until the main thread unlocks. It then holds the lock and
            // never releases it.
            Thread t = new Thread(() => { m.Lock(); got = true; });
            t.Start();
            Thread.Sleep(50);
            Assert.False(got);
            m.Unlock();
            Assert.True(t.Join(2000));
            Assert.True(got);

            m.LockTimeout = 30;
            // The worker still holds the lock, so once LockTimeout is set, Lock gives up and
            // returns false.
            Assert.False(m.Lock());
            // Unlock from this thread frees the lock the worker took, so the next Lock succeeds.
            m.Unlock();
            Assert.True(m.Lock());
        }

        [Fact]
        public void RandomIsRepeatableAndInRange()
        {
            BraverixRandom a = new BraverixRandom(42);
            BraverixRandom b = new BraverixRandom(42);
            for (int i = 0; i < 100; i++)
            {
                Assert.Equal(a.next(), b.next());
            }
            for (int i = 0; i < 100; i++)
            {
                // next(10, 20) excludes 20, and nextDouble stays below 1.
                Assert.InRange(a.next(10, 20), 10, 19);
                Assert.InRange(a.nextDouble(), 0.0, 0.9999999999);
                // percent(100) must hit on every draw and percent(0) on none.
                Assert.True(a.percent(100));
                Assert.False(a.percent(0));
            }
        }

        [Fact]
        public void BraverixStatusQueuesEachChange()
        {
            BraverixStatus s = new BraverixStatus(1);
            // Each assignment queues a change. getChange returns them oldest first, starting from
            // the value 1 given to the constructor, and then returns null.
            s.value = 1;
            s.value = 2;
            s.value = 3;
            BraverixStatusItem c = s.getChange();
            Assert.Equal(1f, c.oldValue);
            Assert.Equal(2f, c.newValue);
            Assert.Equal(3f, s.getChange().newValue);
            Assert.Null(s.getChange());
            Assert.InRange(s.lastChangeMS, 0, 5000);
        }

        [Fact]
        public void StringQueueKeepsItsSize()
        {
            StringQueue q = new StringQueue();
            // With size 2 the third push is refused and the count stays 2, and pop fails once the
            // queue is empty.
            q.size = 2;
            Assert.True(q.push());
            Assert.True(q.push());
            Assert.False(q.push());
            Assert.Equal(2, q.count);
            Assert.True(q.pop());
            Assert.True(q.pop());
            Assert.False(q.pop());
        }

        class TestLog : MemoryLogClass
        {
            /// <summary>
            /// Wraps the log writers so the test can call them from outside the subclass.
            /// </summary>
            public void common(string s) { writeLogCommon(s); }
            public void error(string s) { writeLogError(s); }
        }

        [Fact]
        public void MemoryLogClassPrefixesAndPopsInOrder()
        {
            TestLog l = new TestLog();
            l.alias = "[x]";
            l.common("a");
            l.error("b");
            // alias is put before every string, and popLog returns entries oldest first, then
            // null.
            MemoryLogClass.LogItem i = l.popLog();
            Assert.Equal(MemoryLog.LogTypeCommon, i.logType);
            Assert.Equal("[x]a", i.logString);
            i = l.popLog();
            Assert.Equal(MemoryLog.LogTypeError, i.logType);
            Assert.Equal("[x]b", i.logString);
            Assert.Null(l.popLog());
        }

        [Fact]
        public void HeapSortSortsAndSpeedSearchFinds()
        {
            Random r = new Random(1);
            ArrayList list = new ArrayList();
            // There are 41 values drawn from 0 to 19, so the list is certain to contain
            // duplicates.
            for (int i = 0; i < 41; i++) list.Add(r.Next(20));
            int[] expected = (int[])list.ToArray(typeof(int));
            Array.Sort(expected);
            HeapSort h = new HeapSort();
            h.buff = list;
            // onCompare reports whether x is greater than y. With it, sort leaves the list
            // ascending in place, which matches Array.Sort.
            h.onCompare = (x, y) => (int)x > (int)y;
            Assert.True(h.sort());
            Assert.Equal(expected, (int[])list.ToArray(typeof(int)));

            SpeedSearch s = new SpeedSearch();
            s.buff = new ArrayList { 1, 3, 5, 7 };
            s.onCompare = (x, y) => ((int)x).CompareTo((int)y);
            // A binary search over the sorted list finds 5 at index 2.
            Assert.True(s.search(5));
            Assert.Equal(2, s.pos);
            // On a miss, pos is where the value would go: 4 gives 2, 9 gives 4 (past the end) and
            // 0 gives 0.
            Assert.False(s.search(4));
            Assert.Equal(2, s.pos);
            Assert.False(s.search(9));
            Assert.Equal(4, s.pos);
            Assert.False(s.search(0));
            Assert.Equal(0, s.pos);
        }

        [Fact]
        public void PropertyListUpdatesInPlaceAndDeletesByCategory()
        {
            PropertyList list = new PropertyList();
            Assert.Null(list.findItem("a"));
            PropertyListItem a = list.getItem("a");
            a.category = "c1";
            list.getItem("b").category = "c1";
            list.getItem("c").category = "c2";
            Variant before = a.value;

            PropertyListItem n = new PropertyListItem();
            n.name = "a";
            n.category = "c1";
            n.value.asInt32 = 5;
            // Adding a property whose name already exists updates the existing item. The count
            // stays 3, and the same Variant object now holds 5.
            list.addProperty(n);
            Assert.Equal(3, list.items.Count);
            Assert.Same(before, list.findItem("a").value);
            Assert.Equal(5, list.findItem("a").value.asInt32);

            PropertyList copy = list.clone();
            // The clone has its own values, so changing one of them leaves the original reading 5.
            copy.findItem("a").value.asString = "z";
            Assert.Equal("5", a.value.asString);

            // Both c1 items are removed, which leaves only c.
            list.deleteCategory("c1");
            Assert.Single(list.items);
            Assert.Equal("c", list.items[0].name);
        }

        [Fact]
        public void ColourConvertsBetweenRgbAndHsi()
        {
            BraverixColor.HSI red = BraverixColor.rgb2Hsi(Color.FromArgb(255, 0, 0));
            // Pure red has hue 0, full saturation and intensity 1/3, the mean of 255, 0 and 0
            // divided by 255.
            Assert.Equal(0, red.Hue, 9);
            Assert.Equal(1, red.Saturation, 9);
            Assert.Equal(1 / 3.0, red.Intensity, 9);
            // Hue is a fraction of a full turn, and green sits a third of the way round.
            Assert.Equal(1 / 3.0, BraverixColor.rgb2Hsi(Color.FromArgb(0, 255, 0)).Hue, 9);
            BraverixColor.HSI white = BraverixColor.rgb2Hsi(Color.White);
            Assert.Equal(0, white.Saturation, 9);
            Assert.Equal(1, white.Intensity, 9);
            foreach (Color c in new[] { Color.FromArgb(0, 0, 255), Color.FromArgb(99, 99, 99) })
            {
                Assert.Equal(c.ToArgb(), BraverixColor.hsi2Rgb(BraverixColor.rgb2Hsi(c)).ToArgb());
            }
        }

        [Fact]
        public void HsiToRgbInvertsRgbToHsiForMixedColours()
        {
            // hsi2Rgb's green and blue rows are not the inverse of rgb2Hsi's rotation: (200,100,50) comes back as (200,96,35).
            Color c = Color.FromArgb(200, 100, 50);
            Assert.Equal(c.ToArgb(), BraverixColor.hsi2Rgb(BraverixColor.rgb2Hsi(c)).ToArgb());
        }

        // ---- rules and error paths the jobs rest on ----

        [Fact]
        public void ParamAnalyzerMergesMatchesCaseAndCombines()
        {
            StringFunc.StringParamAnalyzer a = new StringFunc.StringParamAnalyzer();
            a.rawString = "a=1;b=2;a=3";
            a.analyze();
            Assert.Equal("3", a.valueByName("A", 2));
            a.rawString = "A=9;e=5";
            // With both flags set, analyze adds to the existing list rather than replacing it. The
            // count goes from 3 to 4, and a now reads 9.
            a.analyze(true, true);
            Assert.Equal(4, a.count);
            Assert.Equal("9", a.valueByName("a"));
            a.caseSensitive = true;
            Assert.Equal("", a.valueByName("E"));
            a.appendParam("b", "2");
            a.appendParam("b", "7");
            // After two more b pairs are appended, combineSame reports a change and the count is
            // 5.
            Assert.True(a.combineSame());
            Assert.Equal(5, a.count);
            Assert.True(a.deleteItemByName("b"));
            // After deleteItemByName no b is left, so indexByName gives -1.
            Assert.Equal(-1, a.indexByName("b"));
        }

        [Fact]
        public void QueuedStringsAndUrlEncodedValuesComeBack()
        {
            StringQueue q = new StringQueue();
            q.current = "a";
            // push saves current, and pop puts the saved value back into current, replacing "b".
            q.push();
            q.current = "b";
            Assert.True(q.pop());
            Assert.Equal("a", q.current);

            StringFunc.StringParamAnalyzer a = new StringFunc.StringParamAnalyzer();
            // With urlEncoding on, a value holding spaces, Chinese text and a semicolon comes back
            // unchanged through encode and analyze.
            a.urlEncoding = true;
            a.setValueByName("n", "中 文;x");
            a.encode();
            a.analyze();
            Assert.Equal("中 文;x", a.valueByName("n"));
        }

        [Fact]
        public void TriggerIgnoresPastTimesAndLatePolls()
        {
            TimeFunc.SingleTimeTrigger past = new TimeFunc.SingleTimeTrigger();
            past.triggerTime = DateTime.Now.AddSeconds(-1);
            past.timefragment();
            Assert.False(past.isTriggered);

            TimeFunc.SingleTimeTrigger late = new TimeFunc.SingleTimeTrigger();
            // With triggerRangeSec at 0, a poll that comes 100 ms late misses the moment, so
            // nothing fires.
            late.triggerRangeSec = 0;
            late.triggerTime = DateTime.Now.AddMilliseconds(100);
            late.timefragment();
            Thread.Sleep(200);
            late.timefragment();
            Assert.False(late.isTriggered);

            TimeFunc.SingleTimeTrigger unset = new TimeFunc.SingleTimeTrigger();
            DateTime t0 = unset.triggerTime;
            // resetDelay leaves an unset trigger time as it was.
            unset.resetDelay();
            Assert.Equal(t0, unset.triggerTime);
        }

        [Fact]
        public void PackedTextRejectsTamperingAndBadInput()
        {
            StringData2x b = new StringData2x("");
            b.AppendInteger(123);
            b.Pack();
            char[] t = b.Buff.ToCharArray();
            // Flipping the lowest bit of the first char must make Unpack fail.
            t[0] ^= (char)1;
            Assert.False(new StringData2x(new string(t)).Unpack());
            Assert.False(new StringData2x("123").UrlDecode());

            StringData6b c = new StringData6b("");
            c.AppendInteger(123);
            c.UrlEncode(true);
            // Swapping the first char between '1' and '2' must fail the check that true turns on.
            Assert.False(new StringData6b((c.Buff[0] == '1' ? "2" : "1") + c.Buff.Substring(1)).UrlDecode(true));
            Assert.False(new StringData6b("a-b").UrlDecode(false));

            StringData6c d = new StringData6c();
            d.AppendInteger(123);
            d.UrlEncode(true);
            string e = d.GetBuff();
            Assert.False(new StringData6c((e[0] == '1' ? "2" : "1") + e.Substring(1)).UrlDecode(true));
            Assert.False(new StringData6c("a#b").UrlDecode(false));
            // Empty text fails decoding with the check on, while encoding an empty buffer without
            // the check yields "".
            Assert.False(new StringData6c("").UrlDecode(true));
            StringData6c empty = new StringData6c();
            empty.UrlEncode(false);
            Assert.Equal("", empty.GetBuff());
            StringData6b empty6b = new StringData6b();
            empty6b.UrlEncode(false);
            Assert.Equal("", empty6b.Buff);

            Etc.UrlParams p = new Etc.UrlParams();
            p.append("name");
            string enc = p.encode();
            Etc.UrlParams q = new Etc.UrlParams();
            // Dropping the last three chars still leaves the first name readable.
            q.decode(enc.Substring(0, enc.Length - 3));
            Assert.Equal("name", q.items[0].name);
            // Input that cannot be decoded leaves the existing item list as it was.
            q.decode("zz");
            Assert.Single(q.items);
        }

        [Fact]
        public void StreamPacketRejectsBadChecksumAndResyncsAfterBadLength()
        {
            StreamPacket p = new StreamPacket();
            byte[] body = new byte[300];
            for (int i = 0; i < body.Length; i++) body[i] = (byte)i;
            byte[] pkt = (byte[])body.Clone();
            p.encodePacket(ref pkt);
            Assert.Equal(p.headerNormalPacket, pkt[0]);
            // A 300-byte body gets the normal header and 5 bytes of framing, one more than the
            // small packet's 4.
            Assert.Equal(305, pkt.Length);
            p.pushStream(pkt);
            Assert.True(p.popPacket());
            Assert.Equal(body, p.packetReceive);

            pkt = (byte[])body.Clone();
            p.encodePacket(ref pkt);
            // One flipped bit inside the body must make popPacket return false.
            pkt[100] ^= 0x40;
            p.pushStream(pkt);
            Assert.False(p.popPacket());

            p.clear();
            byte[] small = { 9 };
            p.encodePacket(ref small);
            // A big-packet header with an all-ones length is pushed ahead of a valid small packet.
            p.pushStream(new byte[] { p.headerBigPacket, 0xFF, 0xFF, 0xFF, 0xFF, 0, 0 });
            p.pushStream(small);
            // The first pop reports the bad frame, and the second finds the small packet behind
            // it.
            Assert.False(p.popPacket());
            Assert.True(p.popPacket());
            Assert.Equal(new byte[] { 9 }, p.packetReceive);
        }

        [Fact]
        public void MemoryLogDropsOldestAndSkipsWritesWithoutFile()
        {
            MemoryLog log = new MemoryLog();
            // After 1001 writes the oldest entry is "1", so "0" was dropped.
            for (int i = 0; i < 1001; i++) log.writeLogString(MemoryLog.LogTypeCommon, i.ToString());
            Assert.True(log.pop());
            Assert.Equal("1", log.current.logString);

            TestLog l = new TestLog();
            // With no log file set, writing must not throw, and the test passes if the call
            // returns.
            l.logFile = null;
            l.common("a");
        }

        [Fact]
        public void HsiOutOfRangeIsClampedNotThrown()
        {
            // Saturation 5 and intensity 2 lie outside the usual range, and the result is clamped
            // to (255, 85, 85) instead of throwing.
            Color c = BraverixColor.hsi2Rgb(new BraverixColor.HSI(0, 5, 2));
            Assert.Equal(Color.FromArgb(255, 255, 85, 85).ToArgb(), c.ToArgb());
        }

        [Fact]
        public void DelphiStringShowsAllControlCharsAndTakesCharsAbove8000()
        {
            // Control characters are escaped even when the second digit is a letter, as with 0x1F,
            // and the space is kept as it is.
            Assert.Equal("$15$1F ", DelphiString.displayString("\u0015\u001F "));
            int p = 1;
            // getBlank stops at 龍 and leaves p on it, at position 3.
            Assert.Equal("  ", DelphiString.getBlank("  龍", ref p));
            Assert.Equal(3, p);
            p = 1;
            // A char above 0x8000, such as 龍, counts as part of the token.
            Assert.Equal(" 龍", DelphiString.getBlankAndToken(" 龍=1", ref p, "="));
        }

        [Fact]
        public void UrlEncodeWritesTwoDigitsPerByte()
        {
            // Bytes below 0x10 keep a leading zero, so a newline becomes %0a.
            Assert.Equal("%0a%61%d6%d0", StringFunc.urlEncode("\na中", "GBK"));
        }

        [Fact]
        public void RandomFollowsTheLcgInAllBits()
        {
            BraverixRandom r = new BraverixRandom(1);
            uint prev = 1;
            for (int i = 0; i < 8; i++)
            {
                uint v = r.nextUInt32();
                // Each value is the previous one times 1103515245 plus 12345, wrapping at 32 bits,
                // so from seed 1 the first value is 1103527590.
                Assert.Equal(unchecked(prev * 1103515245u + 12345u), v);
                prev = v;
            }
        }

        [Fact]
        public void InsertWithoutMarkGoesToTheFront()
        {
            StringData2x b = new StringData2x();
            b.AppendInteger(7);
            b.InsertInteger(1);
            b.InsertInteger(2);
            // Without a mark, both inserts go to the front in call order, ahead of the appended 7.
            Assert.Equal(new[] { 1, 2, 7 }, new[] { b.ReadInteger(), b.ReadInteger(), b.ReadInteger() });

            StringData6b c = new StringData6b();
            c.AppendInteger(7);
            c.InsertInteger(1);
            c.InsertInteger(2);
            Assert.Equal(new[] { 1, 2, 7 }, new[] { c.ReadInteger(), c.ReadInteger(), c.ReadInteger() });
        }

        [Fact]
        public void StringData2xUnpackRejectsShortBuffers()
        {
            Assert.False(new StringData2x("abc").Unpack());
        }

        [Fact]
        public void ShortStringsAreCutTo255()
        {
            string big = new string('x', 300);
            StringData6c d = new StringData6c();
            // Both append and insert cut a 300-char short string to 255.
            d.AppendShortString(big);
            d.AppendByte(9);
            d.InsertShortString(big);
            // The inserted items read first: the inserted string, then 8, then the appended string
            // and 9.
            d.InsertByte(8);
            Assert.Equal(255, d.ReadShortString().Length);
            Assert.Equal(8, d.ReadByte());
            Assert.Equal(big.Substring(0, 255), d.ReadShortString());
            Assert.Equal(9, d.ReadByte());
        }

        [Fact]
        public void ByteArrayContainer2SetBuffAndGetBuffAsStringKeepTheData()
        {
            ByteArrayContainer2 c = new ByteArrayContainer2();
            // setBuff takes the bytes as the content, so length is 3 and later appends follow
            // them.
            c.setBuff(new byte[] { 1, 2, 3 });
            Assert.Equal(3, c.length);
            c.appendByte(4);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, c.getBuff());
            Assert.Equal(1, c.readByte());

            string s1 = c.getBuffAsString();
            // getBuffAsString does not change the buffer: two calls agree and length stays 4.
            Assert.Equal(s1, c.getBuffAsString());
            Assert.Equal(4, c.length);
            ByteArrayContainer2 e = new ByteArrayContainer2();
            // An empty container's string form is accepted, and the length stays 0.
            Assert.True(e.setBuffAsString(e.getBuffAsString()));
            Assert.Equal(0, e.length);
        }
    }
}
