using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using DRABEVIK.Param;
using DRABEVIK.Properties;
using DRABEVIK.Tool;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DRABEVIK.Tests
{
    /// <summary>
    /// 访问令牌与广告：有服务和连不上服务时
    /// </summary>
    public class ServerTests
    {
        const string Nobody = "http://127.0.0.1:9";

        public ServerTests()
        {
            StandIn.Start();
        }

        /// <summary>
        /// Points one Settings entry at Nobody for the length of call and puts the saved address
        /// back in finally, so a throwing call cannot leave the setting changed for the tests that
        /// follow.
        /// </summary>
        static T Without<T>(string setting, System.Func<T> call)
        {
            string address = (string)Settings.Default[setting];
            Settings.Default[setting] = Nobody;
            try
            {
                return call();
            }
            finally
            {
                Settings.Default[setting] = address;
            }
        }

        [Fact]
        public void Token_IsWrittenToTokenDatWithItsExpiry()
        {
            string token = Token.GetStrAccess();

            string[] lines = File.ReadAllLines("token.dat");
            Assert.NotEqual("", token);
            Assert.Equal(token, lines[0]);
            // MainWindow 用到期前的令牌
            Assert.True(int.Parse(lines[1]) > Audiodeal.CurrentTimeToSecond());
        }

        [Fact]
        public void Token_WithoutTheService_IsEmptyAndAlreadyExpired()
        {
            string token = Without("SpeechServer", Token.GetStrAccess);

            string[] lines = File.ReadAllLines("token.dat");
            Assert.Equal("", token);
            Assert.Equal("", lines[0]);
            // MainWindow 下次启动时重新获取
            Assert.True(int.Parse(lines[1]) <= Audiodeal.CurrentTimeToSecond());
        }

        [Fact]
        public async Task Ad_NamesAPictureThatCanBeFetchedAndAPage()
        {
            JObject ad = JObject.Parse(ADrequesr.GetStrAccess());

            using (HttpClient client = new HttpClient())
            {
                Assert.NotEmpty(await client.GetByteArrayAsync((string)ad["pic"]));
            }
            Assert.StartsWith("http", (string)ad["url"]);
        }

        [Fact]
        public void Ad_WithoutTheServer_IsZero()
        {
            // An unreachable ad server gives the string "0" instead of an exception.
            Assert.Equal("0", Without("AdServer", ADrequesr.GetStrAccess));
        }
    }
}
