/*
 * Each test loads one page of the script project in headless Chromium through WebSite.dumpDom. It
 * then looks in the dumped DOM for the text that page's own scripts wrote into the log control,
 * and for inline styles they left on elements. The shared web collection fixture must already be
 * serving the site. The last test also fetches a generated offline page directly over HTTP instead
 * of through the browser.
 */
using Xunit;

namespace EBuilder.Tests
{
    // 页面脚本在浏览器端的动画、事件和函数：项目web/script的页面由run-web.sh托管，它们的脚本把看到的结果写进log控件，
    // 无头Chromium运行后看DOM。
    [Collection("web")]
    public class WebScriptTests
    {
        [Fact]
        public void AnimationsPlayFromPropertiesAndScripts()
        {
            // Log entries from delayed animations appear only if those delays finish inside
            // dumpDom's virtual time budget of 3000 ms.
            string dom = WebSite.dumpDom("ee.aspx?_L_=/script/ani");
            // fly：动画1自动播放（渐变出现+左侧飞入）；late：延迟300毫秒，延迟中停在第一帧（透明、在左侧外），ee.setRect移动后停在新位置的第一帧；two：动画2延迟1000毫秒后收缩消失并自动隐藏；box：ee.showAni(box,1)右侧飞出；
            // jumpy：eb.setAni原地跳跃后隐藏；log：ee.showPanel白色淡出，之后eb.setAlpha
            Assert.Contains(">插值0.5000,0.7500,0.2500,0.5000,0.7656;fly开始;白色2;延迟中true0;移动后true;fly中途truetrue;jumpy中途true;fly结束1,20;box结束true;jumpy结束none;白色后1;two开始;two结束none;<", dom);
            Assert.Contains("opacity: 0.75;", dom);
        }

        [Fact]
        public void SlidesImageLoadAndCellUpdateFireTheirEvents()
        {
            string dom = WebSite.dumpDom("ee.aspx?_L_=/script/events");
            // 触摸关闭时、太短的滑动没有事件；x,y为手指离开处。表格每一行（设计器保存的、新加的）的单元格都触发同列的onUpdate
            Assert.Contains(">格;格;左100;右;上;下200;更新价格价格;格;格d0;格d1;格d2;图片载入40;<", dom);
        }

        [Fact]
        public void PageScriptFunctionsDoWhatTheHelpSays()
        {
            // The extra p2=cde parameter supplies the cde that shows up in the log line.
            string dom = WebSite.dumpDom("ee.aspx?_L_=/script/funcs&p2=cde");
            // RichEdit里输入的新行（浏览器放进一个元素）在上一行下面
            Assert.Contains(">ee.aspx?_L_=/script,,ee.aspx?_L_=/script/ani,cde,null;输入原文;true,true,true,false;值;null;富文本4294967280;第二行在下true;回好;#linked;<", dom);
            // The [^\"]* parts keep each regex inside one style attribute while allowing other
            // declarations between the ones named.
            Assert.Matches("color: rgb\\(255, 0, 0\\);[^\"]*display: none;\"><div[^>]*>原文<", dom);
            Assert.Matches("title=\"标题\"[^>]*background-image: url\\(&quot;cache/script/events/dot.png&quot;\\);[^>]*background-size: 100% 100%;", dom);
            Assert.Contains("background-color: rgb(255, 0, 0);", dom);
            Assert.Contains("<img src=\"cache/script/events/dot.png\" style=\"position: absolute; left: 1px; top: 2px; width: 3px; height: 4px;\">", dom);
            Assert.Matches("left: 10px; top: 20px; width: 30px; height: 40px;[^\"]*background-color: rgb\\(0, 255, 0\\);[^\"]*cursor: pointer;", dom);
            Assert.Contains("font-family: 黑体; font-size: 12pt; color: rgb(0, 0, 255); font-weight: bold;\">文字<", dom);
            // 脱机页面的项目根目录
            Assert.Contains("ee.pageRoot=\"/cache/script\";ee.pageRootHtm=\"index.htm\";", WebSite.get("cache/script/funcs/index.htm"));
        }
    }
}
