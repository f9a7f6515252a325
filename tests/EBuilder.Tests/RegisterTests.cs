/*
 * Drives the site's account registration wizard over HTTP and checks the outcome. A first sign-up
 * redirects to the local return address and sets the auth cookie. A repeated user name re-renders
 * the form with an error. Return addresses that point to another host are replaced by the site
 * root. The register helper reads the form's current input values with a GET, overwrites the
 * wizard fields and posts them back, so each call costs one GET and one POST.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace EBuilder.Tests
{
    // 通过README的启动命令（run-web.sh：fastcgi-mono-server4 + nginx）注册用户。
    [Collection("web")]
    public class RegisterTests
    {
        // 填写并提交注册向导；返回响应（不跟随跳转）。
        static HttpWebResponse register(string user, string returnUrl, out string body)
        {
            string path = "Account/Register.aspx?ReturnUrl=" + Uri.EscapeDataString(returnUrl);
            // Only input tags whose name attribute comes before value are picked up, and that is
            // how the hidden fields reach the post. ToDictionary throws on a repeated name. Values
            // are HTML-decoded because they are URL-encoded again below.
            var fields = Regex.Matches(WebSite.get(path), "<input[^>]*name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\"").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            // Password and ConfirmPassword get the same fixed password, and Email, Question and
            // Answer all get the user name plus the same mail suffix.
            foreach (string f in new[] { "UserName", "Password", "ConfirmPassword", "Email", "Question", "Answer" })
                fields["RegisterUser$ctl02$" + f] = f == "UserName" ? user : f.Contains("Password") ? "Pass!word123" : user + "@example.org";
            // Putting the wizard's next button in the post makes the server treat that button as
            // clicked.
            fields["RegisterUser$CustomNavigationTemplateContainerID0$StepNextButtonButton"] = "Create User";
            byte[] data = Encoding.UTF8.GetBytes(string.Join("&", fields.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value))));
            var request = (HttpWebRequest)WebRequest.Create(WebSite.url + path);
            request.Method = "POST";
            // Redirects are not followed, so the Location and Set-Cookie of the 302 itself can be
            // read.
            request.AllowAutoRedirect = false;
            request.ContentType = "application/x-www-form-urlencoded";
            using (Stream s = request.GetRequestStream()) s.Write(data, 0, data.Length);
            var response = (HttpWebResponse)request.GetResponse();
            body = new StreamReader(response.GetResponseStream()).ReadToEnd();
            // The body is read before Close, and the closed response is still returned because
            // only its status and headers are read afterwards.
            response.Close();
            return response;
        }

        [Fact]
        public void RegisteredUserIsSignedInAndSentOnlyToLocalAddresses()
        {
            // Twelve random hex characters keep repeated runs from clashing with users created
            // before.
            string user = "u" + Guid.NewGuid().ToString("N").Substring(0, 12), body;

            var created = register(user, "/ee.aspx?_L_=/demo/page2", out body);
            Assert.Equal(HttpStatusCode.Found, created.StatusCode);
            Assert.Equal("/ee.aspx?_L_=/demo/page2", created.Headers["Location"]);
            Assert.Contains(".MONOAUTH=", created.Headers["Set-Cookie"]);

            // The same name again stays on the form with 200 instead of redirecting.
            var again = register(user, "/ee.aspx", out body);
            Assert.Equal(HttpStatusCode.OK, again.StatusCode);
            Assert.Contains("Please enter a different user name.", body);

            foreach (string outside in new[] { "//evil.example/", "http://evil.example/" })
            {
                // Appending outside.Length, 15 or 20, gives each attempt a fresh name, so it
                // succeeds and redirects instead of failing as a duplicate.
                var dropped = register(user + outside.Length, outside, out body);
                Assert.Equal("/", dropped.Headers["Location"]);
            }
            // 网站根目录由ee.aspx回答
            Assert.Equal(WebSite.get("ee.aspx"), WebSite.get(""));
        }

        [Fact]
        public void SignUpPageTitleShowsInChinese()
        {
            // Whitespace is stripped first so line breaks around the title text don't matter.
            Assert.Contains("<title>注册</title>", Regex.Replace(WebSite.dumpDom("Account/Register.aspx"), "\\s", ""));
        }
    }
}
