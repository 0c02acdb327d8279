/*
 * Builds ServerInfo entries from seven strings and checks the results. The country code and load
 * word become resource paths, the address passes through unchanged, and the load word selects the
 * tooltip text.
 */
using Xunit;

namespace VPN_Client_WPF.Tests
{
    public class ServerInfoTests
    {
        [Fact]
        public void EntryTakesItsIconsFromTheResourceFolders()
        {
            // The country code "NL" is expected as "include/flags/nl.png", so the flag path uses
            // the code in lower case.
            ServerInfo server = new ServerInfo("NL-1", "nl1.vpn.provider.example", "192.0.2.10", "Amsterdam", "Netherlands", "good", "NL");

            Assert.Equal("include/flags/nl.png", server.Flag);
            Assert.Equal("include/runtime/good.png", server.Load);
            Assert.Equal("192.0.2.10", server.IP);
            Assert.Equal("Plenty of room on this server!", server.LoadTooltip);
        }

        [Fact]
        public void BusyLoadGetsTheFasterServerTooltip()
        {
            ServerInfo server = new ServerInfo("DE-1", "de1.vpn.provider.example", "198.51.100.20", "Frankfurt", "Germany", "bad", "DE");

            Assert.Equal("You'll get faster speeds on diffrent server.", server.LoadTooltip);
            Assert.Equal("include/runtime/bad.png", server.Load);
        }
    }
}
