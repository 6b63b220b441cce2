using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using EvteRen.ApiServer;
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
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        [Fact]
        public void PlansAndConvertRecordsGoThroughUtilHelper()
        {
            string url = FreeLoopbackUrl();
            var server = new ApiServer.ApiServer(url);
            server.Start();
            try
            {
                UtilHelper.ApiUrl = url;
                var plans = JsonConvert.DeserializeObject<FeedBackResponse<List<ChargeInfo>>>(UtilHelper.Post("price", "", ""));
                Assert.True(plans.success);
                Assert.NotEmpty(plans.data);
                Assert.All(plans.data, x => Assert.True(x.price > 0 && x.price_id > 0));

                UtilHelper.DealResultUpdate(7, "1", "2", "转换成功");
                var record = server.Records.Single(x => x.Key == "stats/convert");
                Assert.Equal(7L, JsonConvert.DeserializeObject<Dictionary<string, object>>(record.Value)["id"]);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void PostAndGetAnswerEmptyWhenNothingListens()
        {
            string url = FreeLoopbackUrl();
            UtilHelper.ApiUrl = url;
            Assert.Equal("", UtilHelper.Post("price", "", ""));
            Assert.Equal("", UtilHelper.Get(url + "info/version"));
        }
    }
}
