/*
 * Each test instance sets all four Utilities values to "old", so a check can tell whether a fetch
 * wrote them. Dispose closes the listener and restores the UpdateServer setting captured at
 * construction. Serve points UpdateServer at a free loopback port and answers from documents, so a
 * test fills documents before calling it.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using RaltaRo.Web;
using Xunit;

namespace RaltaRo.Tests
{
    /// <summary>
    /// Runs GetWebData against a loopback HTTP listener serving the update server's documents.
    /// </summary>
    public class GetWebDataTests : IDisposable
    {
        /// <summary>
        /// Captured before any test overwrites the setting, so Dispose can put it back for later
        /// tests.
        /// </summary>
        private readonly string updateServer = Properties.Settings.Default.UpdateServer;
        private readonly HttpListener listener = new();
        private readonly Dictionary<string, string> documents = [];

        public GetWebDataTests()
        {
            Utilities.ServerVersion = "old";
            Utilities.ServerStableVersion = "old";
            Utilities.ServerDevVersion = "old";
            Utilities.Changelog = "old";
        }

        public void Dispose()
        {
            listener.Close();
            Properties.Settings.Default.UpdateServer = updateServer;
            GC.SuppressFinalize(this);
        }

        private static string FreeAddress()
        {
            // Port 0 lets the system pick an unused port. It is released at once so HttpListener
            // can bind it, or so that, without Serve, requests to it are refused.
            TcpListener tcp = new(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return $"http://127.0.0.1:{port}/";
        }

        /// <summary>
        /// Serves the documents, or 404 for any other path, at a free loopback address.
        /// </summary>
        private void Serve()
        {
            Properties.Settings.Default.UpdateServer = FreeAddress();
            // HttpListener prefixes must end in "/", which the address format returns.
            listener.Prefixes.Add(Properties.Settings.Default.UpdateServer);
            listener.Start();
            // The loop runs in the background for the test's lifetime; Dispose closes the
            // listener, which makes the pending GetContextAsync fail and ends it.
            Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext context = await listener.GetContextAsync();
                    // Keys are absolute paths such as "/versions.json"; any other path gets 404,
                    // which GetStringAsync reports as an exception that GetWebData catches.
                    if (documents.TryGetValue(context.Request.Url.AbsolutePath, out string body))
                    {
                        context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                    // Closing the response sends it; without this the client would wait until its
                    // timeout.
                    context.Response.Close();
                }
            });
        }

        private static void AssertUnchanged()
        {
            Assert.Equal("old", Utilities.ServerVersion);
            Assert.Equal("old", Utilities.ServerStableVersion);
            Assert.Equal("old", Utilities.ServerDevVersion);
            Assert.Equal("old", Utilities.Changelog);
        }

        [Fact]
        public async Task GetVersionAndChangelog_FillTheValuesFromTheServer()
        {
            // Each channel gets a distinct value, so a field filled from the wrong property fails.
            documents["/versions.json"] = "{\"version\":\"v0.9.1\",\"stable\":\"v0.9.0\",\"dev\":\"v0.9.2\"}";
            documents["/changelog.txt"] = "v0.9.1\n- Fixes";
            Serve();

            await GetWebData.GetVersion();
            await GetWebData.GetChangelog();

            Assert.Equal("v0.9.1", Utilities.ServerVersion);
            Assert.Equal("v0.9.0", Utilities.ServerStableVersion);
            Assert.Equal("v0.9.2", Utilities.ServerDevVersion);
            Assert.Equal("v0.9.1\n- Fixes", Utilities.Changelog);
        }

        [Fact]
        public async Task NoServerOrUnreadableAnswer_LeavesTheValues()
        {
            // Nothing listens at this fresh address, so both requests fail to connect.
            Properties.Settings.Default.UpdateServer = FreeAddress();
            await GetWebData.GetVersion();
            await GetWebData.GetChangelog();
            AssertUnchanged();

            // A versions document lacking a channel sets none of them; a missing changelog
            // (404) is no changelog.
            documents["/versions.json"] = "{\"version\":\"v1.0.0\",\"stable\":\"v1.0.0\"}";
            Serve();
            await GetWebData.GetVersion();
            await GetWebData.GetChangelog();
            AssertUnchanged();
        }
    }
}
