/*
 * Checks that the browser layout of the web/layout test project matches what the desktop designer
 * computes. design loads page1 into a PageDesign whose PictureBox sits in a TabPage. boxes sizes
 * that parent, renders to a bitmap and writes every control's rectangle as JSON-like text in
 * pre-order. The frame page prints the same format from the browser, so the strings for 800*600
 * and 640*480 must be equal. The other tests read DOM dumps of page1 and funcs, each fetched once
 * through a Lazy field, and compare skin slices, client-area text, table cells and the text
 * written by page scripts.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using JalvaLia;
using Solution;
using Xunit;

namespace EBuilder.Tests
{
    // 浏览器端的布局：项目web/layout。page1用到停靠、比例、粘滞、最小尺寸、皮肤、表格、LayoutX/Y、RichEdit和隐藏的层；
    // frame在iframe中打开page1再改变大小；funcs的脚本调用布局、皮肤、表格和层的函数。
    [Collection("web")]
    public class WebLayoutTests
    {
        /// <summary>
        /// Lazy makes each dump happen at most once, and only when some test in the class first
        /// needs it.
        /// </summary>
        static readonly Lazy<string> page1 = new Lazy<string>(() => WebSite.dumpDom("ee.aspx?_L_=/layout/page1"));
        static readonly Lazy<string> funcs = new Lazy<string>(() => WebSite.dumpDom("ee.aspx?_L_=/layout/funcs"));

        // 设计器打开page1
        static PageDesign design()
        {
            Solution.Solution solution = new Solution.Solution();
            solution.loadProject(Path.Combine(WebSite.root, "tests/EBuilder.Tests/web/layout"));
            PageDesign page = new PageDesign();
            page.projectItem = Solution.Solution.getItem(solution.projects, "layout/page1/page.xml");
            page.loadFromFile(Solution.Solution.getDiskPath(page.projectItem) + "page.xml");
            page.pictureBox = new PictureBox();
            // The PictureBox needs a parent because boxes sets the size through Parent.
            new TabPage().Controls.Add(page.pictureBox);
            return page;
        }

        // 设计器在标签页和canvas一样大时画出页面，返回算出的各控件位置和大小，格式同frame页面写出的
        static string boxes(PageDesign page, Bitmap canvas)
        {
            // The parent is sized like the canvas first, so refreshCanvas lays the page out for
            // that window size while it draws.
            page.pictureBox.Parent.Size = canvas.Size;
            page.refreshCanvas(Graphics.FromImage(canvas));
            string s = "";
            for (Tree<Page.Control> c = page.divRoot.getFirst(); c != null; c = page.divRoot.getNext())
            {
                Rectangle r = Page.getRect(c);
                s += ",\"" + c.value.name + "\":[" + r.X + "," + r.Y + "," + r.Width + "," + r.Height + "]";
            }
            // Substring(1) removes the comma before the first entry, so
            // ,"divRoot":[0,0,700,500],... becomes {"divRoot":[0,0,700,500],...}.
            return "{" + s.Substring(1) + "}";
        }

        // 控件里文字的内容（eengine.js的文字为display:flex的div），按DOM的顺序
        static string[] texts(string dom)
        {
            // Captures the text right after a style attribute containing display: flex, up to the
            // next tag; the text may be empty.
            return Regex.Matches(dom, "display: flex[^\"]*\">([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        static string text(string dom, string first)
        {
            // First throws when no text starts with the prefix, which fails the test.
            return texts(dom).First(t => t.StartsWith(first));
        }

        [Fact]
        public void EveryControlSitsWhereTheDesignerPutsItAlsoAfterTheWindowIsResized()
        {
            PageDesign page = design();
            // Both sizes are laid out on the same PageDesign and joined into a JSON array, the
            // form the frame page writes after resizing its iframe.
            string expected = "[" + boxes(page, new Bitmap(800, 600)) + "," + boxes(page, new Bitmap(640, 480)) + "]";
            Assert.Contains("\"divRoot\":[0,0,700,500]", expected);     // 640*480时为最小尺寸

            // The frame page's output is the one flex text beginning with [{.
            Assert.Equal(expected, text(WebSite.dumpDom("ee.aspx?_L_=/layout/frame"), "[{"));
        }

        [Fact]
        public void DesignerDrawsSkinCornersAtTheirSizeAndStretchesTheEdges()
        {
            Bitmap canvas = new Bitmap(800, 600);
            boxes(design(), canvas);
            // header在10,10，780*40，皮肤panel.png为30*30：四角8*8红色，四边绿色，中间白色
            Assert.Equal(Color.Red.ToArgb(), canvas.GetPixel(12, 12).ToArgb());
            // The header ends at 790,50, so its bottom-right corner covers x 782 to 789 and y 42
            // to 49, and 786,46 lies inside it.
            Assert.Equal(Color.Red.ToArgb(), canvas.GetPixel(786, 46).ToArgb());
            // The mask drops alpha so only RGB is compared; 100,12 lies on the top edge, whose
            // rows are 10 to 17.
            Assert.Equal(0x00c000, canvas.GetPixel(100, 12).ToArgb() & 0xffffff);
            // 100,30 lies in the stretched middle.
            Assert.Equal(Color.White.ToArgb(), canvas.GetPixel(100, 30).ToArgb());
        }

        [Fact]
        public void SkinsKeepTheirCornersAndHoldTheTextInTheirClientArea()
        {
            // In the first check the top-right corner sits at 780 - 8 = 772, and position -22px
            // shows the image's last 8 columns (30 - 8).
            string dom = page1.Value;
            // Panel：panel.xml，30*30，中间和客户区都是8,8,14,14；header为780*40
            Assert.Contains("url(&quot;cache/layout/skins/panel.png&quot;); left: 772px; top: 0px; width: 8px; height: 8px; background-size: 30px 30px; background-position: -22px 0px;", dom);
            // The client area 8,8,14,14 leaves 8 on every side of 30*30, so the text box is 780 -
            // 16 = 764 wide and 40 - 16 = 24 high.
            Assert.Contains("left: 8px; top: 8px; width: 764px; height: 24px; display: flex; flex-direction: column; white-space: pre-wrap; align-items: center; justify-content: center; text-align: center;\">标题栏<", dom);
            // Button：button.xml，20*20，中间5,5,10,10，客户区4,4,12,12；button1为120*36
            Assert.Contains("url(&quot;cache/layout/skins/button.png&quot;); left: 115px; top: 31px; width: 5px; height: 5px; background-size: 20px 20px; background-position: -15px -15px;", dom);
            // The button's middle ends at 15, so its bottom-right corner is 5*5 at 115,31 (120 -
            // 5, 36 - 5), shown from -15,-15. The client area leaves 4 on each side: 112*28. In
            // the next check RichEdit leaves 3: 220 - 6 = 214, 80 - 6 = 74.
            Assert.Contains("left: 4px; top: 4px; width: 112px; height: 28px; display: flex; flex-direction: column; white-space: pre-wrap; align-items: center; justify-content: center; text-align: center;\">确定<", dom);
            // RichEdit总是用richedit皮肤（20*20，客户区3,3,14,14），文字可以编辑；rich为220*80
            Assert.Contains("<div contenteditable=\"true\" style=\"position: absolute; left: 3px; top: 3px; width: 214px; height: 74px;", dom);
        }

        [Fact]
        public void TableBodyIsFilledFromTheTaskSetsDataSet()
        {
            // 3列4行：数据库3行2列，填不满的格子为空
            string[] t = texts(page1.Value);
            // The slice starts at the header cell 名称, which skips the page's earlier flex texts.
            // The 16 cells are 4 rows of 3.
            Assert.Equal(new[] { "名称", "价格", "备注", "", "苹果", "3.50", "", "香蕉", "2.20", "", "樱桃", "12.00", "", "", "", "" },
                t.Skip(Array.IndexOf(t, "名称")).Take(16));
        }

        [Fact]
        public void PageScriptsSetRectsDocksBindsSkinsAndLayers()
        {
            // All these lines form one flex text written by the funcs scripts. HtmlDecode turns
            // the dump's quote entities back into quotes before comparing.
            Assert.Equal("setRect 10,20,200,100 0.25 0.5\n" +
                "setDivRect 30,40,50,60 getDivRect 30,40,50,60\n" +
                "setDock 760,565,40,30\n" +
                "setBind 210,250,60,100\n" +
                "processDock 210,300,60,150\n" +
                "setSkin 9 192,52,8,8 8,8,184,44\n" +
                "hover 1 url(\"cache/layout/skins/buttonhover.png\")\n" +
                "leave 9\n" +
                "addSkin 1 0,0,100,50 100px 50px\n" +
                "restretchImg 5,6,70,16 150px 60px -40px 0px\n" +
                "hideAllLayer none,none,,\n" +
                "getControl true", System.Net.WebUtility.HtmlDecode(text(funcs.Value, "setRect")));
        }

        [Fact]
        public void PageScriptsFillAndChangeTablesFromReadDataSet()
        {
            // This text is found by its first word in the same funcs dump. Its first line reads
            // the same three rows the table test shows.
            Assert.Equal("readDataSet [[\"苹果\",\"3.50\"],[\"香蕉\",\"2.20\"],[\"樱桃\",\"12.00\"]]\n" +
                "setTableData 香蕉/2.20,樱桃/12.00 onUpdate 2\n" +
                "setTableCellText 梨 true onUpdate 3 cell1=梨\n" +
                "tableAppendRow 梨/2.20,樱桃/12.00,/ 0,20,40\n" +
                "tableRemoveRow 樱桃/12.00,桃/\n" +
                "tableSetRowCount 樱桃/12.00 100,0,100,60\n" +
                "clearTableData /\n" +
                "initTableBody /,/,/\n" +
                "dynamicMode 0 none\n" +
                "dynamicMode 苹果 0,0,200,25,香蕉 0,25,200,25,樱桃 0,50,200,25 75", System.Net.WebUtility.HtmlDecode(text(funcs.Value, "readDataSet")));
        }
    }
}
