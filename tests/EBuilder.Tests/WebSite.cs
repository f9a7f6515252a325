/*
 * Starts the test web site once for the web collection and stops it afterwards. It also gives
 * tests helpers to fetch a path over HTTP and to dump a page's DOM from headless Chromium. The
 * constructor finds the repository root, launches run-web.sh with the port and the test project
 * folder, and returns once ee.aspx answers. url and root are static, so test classes reach them
 * without holding the fixture.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using Xunit;

namespace EBuilder.Tests
{
    // 经过HTTP的测试共用的网站：README的启动命令run-web.sh在127.0.0.1:18090（或环境变量EB_TEST_PORT）上托管
    // tests/EBuilder.Tests/web中的项目。
    public class WebSite : IDisposable
    {
        public static readonly string port = Environment.GetEnvironmentVariable("EB_TEST_PORT") ?? "18090";
        public static readonly string url = "http://127.0.0.1:" + port + "/";
        /// <summary>
        /// Set only by the constructor, so it stays null until the fixture has been created.
        /// </summary>
        public static string root;
        Process host;

        public WebSite()
        {
            root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "002_JalvaLia/run-web.sh"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            host = Process.Start(new ProcessStartInfo("bash", "002_JalvaLia/run-web.sh " + port + " tests/EBuilder.Tests/web")
            {
                WorkingDirectory = root, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            });
            // The redirected output and error streams are read and discarded so the host never
            // blocks on a full pipe.
            host.OutputDataReceived += (s, e) => { };
            host.ErrorDataReceived += (s, e) => { };
            host.BeginOutputReadLine();
            host.BeginErrorReadLine();
            // Up to 240 tries 500 ms apart, about two minutes, until ee.aspx answers without a
            // WebException.
            for (int i = 0; i < 240; i++)
            {
                try { get("ee.aspx"); return; }
                catch (WebException) { System.Threading.Thread.Sleep(500); }
            }
        }

        public void Dispose()
        {
            // The SIGTERM goes to the bash process started above; the fixture then waits up to 10
            // seconds for it to exit.
            Process.Start("kill", "-TERM " + host.Id).WaitForExit();
            host.WaitForExit(10000);
        }

        public static string get(string path)
        {
            // A non-success status makes GetResponse throw WebException, which the startup loop
            // treats as not ready yet; bodies are always decoded as UTF-8.
            using (var r = (HttpWebResponse)WebRequest.Create(url + path).GetResponse())
                return new StreamReader(r.GetResponseStream(), Encoding.UTF8).ReadToEnd();
        }

        // 无头Chromium运行页面的脚本（和预算内的计时器）之后的DOM
        public static string dumpDom(string path, int width = 800, int height = 600)
        {
            // A fresh profile folder per call keeps Chromium runs from sharing cookies or cache;
            // it is deleted after the browser exits.
            string profile = Path.Combine(Path.GetTempPath(), "ebuilder-chromium-" + Guid.NewGuid().ToString("N"));
            var p = Process.Start(new ProcessStartInfo("chromium", "--headless --no-sandbox --disable-gpu --disable-quic --no-first-run"
                + " --disable-background-networking --disable-component-update --disable-sync --user-data-dir=" + profile
                + " --window-size=" + width + "," + height + " --virtual-time-budget=3000 --dump-dom \"" + url + path + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            });
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            // Standard output is read to the end before WaitForExit, so a large DOM cannot fill
            // the pipe and stall the browser.
            string dom = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Directory.Delete(profile, true);
            return dom;
        }
    }

    /// <summary>
    /// Classes marked [Collection("web")] share one WebSite instance, which is created before their
    /// first test and disposed after their last.
    /// </summary>
    [CollectionDefinition("web")]
    public class WebCollection : ICollectionFixture<WebSite> { }
}
