/*
 * Checks UtilHelper's HTTP calls against a stand-alone API double, EvteRen.ApiServer.exe, started
 * on a free loopback port. FreeLoopbackUrl picks the port and StartApiServer launches the server
 * on it. The server's first stdout line means it is ready; each later line records a request it
 * received, which is how the first test sees what DealResultUpdate sent. The second test aims at a
 * port with no listener and expects empty strings, not exceptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using EvteRen.UIModel;
using EvteRen.Util;
using Newtonsoft.Json;
using Xunit;

namespace EvteRen.Tests
{
    public class ApiTests
    {
        private static string FreeLoopbackUrl()
        {
            // Port 0 makes the OS assign an unused port, which is then read back from
            // LocalEndpoint.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            // The probe is released so the spawned server can bind the same port.
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        /// <summary>
        /// 接口替身在自己的进程里运行（Mono 卸载测试程序域时，域内还有监听套接字会崩溃）
        /// </summary>
        private static Process StartApiServer(string url)
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(ApiTests).Assembly.Location), "EvteRen.ApiServer.exe");
            bool onMono = Type.GetType("Mono.Runtime") != null;
            var server = Process.Start(new ProcessStartInfo(onMono ? "mono" : exe, (onMono ? "\"" + exe + "\" " : "") + url)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                StandardOutputEncoding = System.Text.Encoding.UTF8
            });
            // Blocks until the server prints its first line, so no request is sent before it
            // listens; the line itself is discarded.
            server.StandardOutput.ReadLine();
            return server;
        }

        [Fact]
        public void PlansAndConvertRecordsGoThroughUtilHelper()
        {
            string url = FreeLoopbackUrl();
            var server = StartApiServer(url);
            try
            {
                // ApiUrl is static, so it is set to this test's server before any call.
                UtilHelper.ApiUrl = url;
                var plans = JsonConvert.DeserializeObject<FeedBackResponse<List<ChargeInfo>>>(UtilHelper.Post("price", "", ""));
                Assert.True(plans.success);
                Assert.NotEmpty(plans.data);
                Assert.All(plans.data, x => Assert.True(x.price > 0 && x.price_id > 0));

                UtilHelper.DealResultUpdate(7, "1", "2", "转换成功");
                string record = server.StandardOutput.ReadLine();
                Assert.StartsWith("stats/convert ", record);
                // The server echoes "stats/convert " followed by the JSON body. Json.NET reads
                // whole numbers in a Dictionary<string, object> as long, hence 7L rather than 7.
                Assert.Equal(7L, JsonConvert.DeserializeObject<Dictionary<string, object>>(record.Substring("stats/convert ".Length))["id"]);
            }
            finally
            {
                // Kill runs in finally so the server process does not outlive a failed assertion.
                server.Kill();
            }
        }

        [Fact]
        public void PostAndGetAnswerEmptyWhenNothingListens()
        {
            string url = FreeLoopbackUrl();
            UtilHelper.ApiUrl = url;
            // Nothing was started on this freshly freed port, so both calls must turn the
            // connection failure into "".
            Assert.Equal("", UtilHelper.Post("price", "", ""));
            Assert.Equal("", UtilHelper.Get(url + "info/version"));
        }
    }
}
