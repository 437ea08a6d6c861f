/*
 * Fetches the update server's version document and changelog over one shared HttpClient and stores
 * them in Utilities' static fields. Each call reads the UpdateServer setting afresh, so a changed
 * setting applies to the next request. Every error is caught and only printed to the console.
 */
using System.Net.Http;
using System.Text.Json;

namespace RaltaRo.Web
{
    /// <summary>
    /// Reads the newest versions and the changelog from the update server (setting UpdateServer):
    /// versions.json = {"version":"vX.Y.Z","stable":"vX.Y.Z","dev":"vX.Y.Z"} and changelog.txt.
    /// A failure leaves the values as they were.
    /// </summary>
    public static class GetWebData
    {
        /// <summary>
        /// One client serves every request, and the 3-second timeout bounds the wait on an
        /// unreachable server; the resulting exception is caught below.
        /// </summary>
        private static readonly HttpClient client = new() { Timeout = TimeSpan.FromSeconds(3) };

        public static async Task GetVersion()
        {
            try
            {
                string json = await client.GetStringAsync(new Uri(new Uri(RaltaRo.Properties.Settings.Default.UpdateServer), "versions.json"));
                using JsonDocument doc = JsonDocument.Parse(json);
                string version = doc.RootElement.GetProperty("version").GetString();
                string stable = doc.RootElement.GetProperty("stable").GetString();
                string dev = doc.RootElement.GetProperty("dev").GetString();
                // All three properties are read before any is stored, so a missing one throws from
                // GetProperty and leaves every field unchanged.
                Utilities.ServerVersion = version;
                Utilities.ServerStableVersion = stable;
                Utilities.ServerDevVersion = dev;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        public static async Task GetChangelog()
        {
            try
            {
                Utilities.Changelog = await client.GetStringAsync(new Uri(new Uri(RaltaRo.Properties.Settings.Default.UpdateServer), "changelog.txt"));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
