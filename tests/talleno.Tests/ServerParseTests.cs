/*
 * Checks that ServerParse.Initialize picks the gateway, proxy and login URLs from the platform and
 * Session.Settings.IsQzone, and that reinitialising with the default settings gives back the same
 * gateway.
 */
using eltadex;
using GameBot;
using Xunit;

namespace talleno.Tests
{
    [Collection("game")]
    public class ServerParseTests
    {
        [Fact]
        public void InitializeChoosesTheGatewayByPlatformAndQzone()
        {
            Assert.False(Session.Settings.IsQzone);
            ServerParse.Initialize(Platform.朋友);
            string gateway = ServerParse.GateWayUrl;
            Assert.StartsWith("http://s2-cn.", gateway);
            Assert.StartsWith("http://s2-cn.", ServerParse.ProxyUrl);
            Assert.NotNull(ServerParse.LoginUrl);
            try
            {
                Session.Settings.IsQzone = true;
                ServerParse.Initialize(Platform.朋友);
                // With IsQzone set, the gateway begins with the literal %1 and the proxy moves
                // from s2 to s1; the 网易 platform gives the same gateway prefix.
                Assert.StartsWith("http://%1-cn.", ServerParse.GateWayUrl);
                Assert.StartsWith("http://s1-cn.", ServerParse.ProxyUrl);
                ServerParse.Initialize(Platform.网易);
                Assert.StartsWith("http://%1-cn.", ServerParse.GateWayUrl);
            }
            finally
            {
                // The settings and URLs are shared by the whole collection, so the default state
                // is rebuilt here, and the final assert shows it matches the first gateway.
                Session.Settings.IsQzone = false;
                ServerParse.Initialize(Platform.朋友);
            }
            Assert.Equal(gateway, ServerParse.GateWayUrl);
        }
    }
}
