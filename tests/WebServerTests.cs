using System;
using System.Collections.Concurrent;
using System.Xml.Linq;
using Components.UI.DDR;
using Components.UI.DDR.Interfaces;
using Components.UI.Services.Interfaces.Services;
using Framework.UI.Video.WebServer;
using FrameWork.Communication3.CLR.Experimental;
using Xunit;

namespace FrontEnd.Tests
{
    public class WebServerTests
    {
        [Fact]
        public void DeckTimecodeReachesRegisteredClientOnceUntilItChanges()
        {
            string serverName = "test|tc_server:" + Guid.NewGuid(), clientName = "test|tc_client:" + Guid.NewGuid();
            var received = new BlockingCollection<string>();
            using (var client = new CommunicationsServer(clientName))
            using (var server = new TimecodeServer(serverName, null))
            {
                client.CommunicationsReceived += (s, e) => received.Add(e.Message);
                // The deck reaches the server the way DDRModel does: the service's ITimecodeServer cast.
                var deck = (ITimecodeServer)server as IDdrTimecodeServer;
                Assert.NotNull(deck);

                Assert.True(client.Send(new XElement("new_tc_client", new XAttribute("name", clientName)).ToString(), serverName));
                var update = new DdrTcUpdate { DdrName = "DDR1", ClipSecondsElapsed = 1.5 };
                string message = null;
                for (int i = 0; i < 50 && message == null; i++)
                {
                    deck.UpdateTimecode(new DdrTcUpdate { DdrName = "DDR1", ClipSecondsElapsed = 0.1 * i });
                    received.TryTake(out message, 100);
                }
                Assert.Equal("DDR1", (string)XElement.Parse(message).Element("DdrName"));

                deck.UpdateTimecode(update);
                Assert.True(received.TryTake(out message, 2000));
                Assert.Equal(1.5, (double)XElement.Parse(message).Element("ClipSecondsElapsed"));
                deck.UpdateTimecode(new DdrTcUpdate { DdrName = "DDR1", ClipSecondsElapsed = 1.5 });
                Assert.False(received.TryTake(out message, 300));
            }
        }
    }
}
