using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Components.UI.Publishing.Data;
using Framework.Publishing;
using Framework.Publishing.Descriptors;
using Xunit;

public class PublishingViewsTests
{
    static SMTPData Mail(string host, int port)
    {
        return new SMTPData { Host = host, Port = port, Sender = "a@example.com", Recipient = "b@example.com" };
    }

    [Fact]
    public void SmtpSettingsRoundTripThroughExportLocation()
    {
        SMTPData data = Mail("localhost", 25);
        data.UseAuthentication = data.EnableSSL = true;
        data.Username = "me";
        data.Password = "p%41ss";

        SMTPData read = SMTPData.FromExportLocation(data.GetExportLocation());

        Assert.Equal("localhost", read.Host);
        Assert.Equal(25, read.Port);
        Assert.True(read.UseAuthentication && read.EnableSSL);
        Assert.Equal("me", read.Username);
        Assert.Equal("p%41ss", read.Password);
        read.Recipient = "nomail";
        Assert.Equal("", read.GetExportLocation());
    }

    [Fact]
    public void SmtpProbeGivesUpOnASilentServer()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var probe = NetworkSocketManager.TestSMTP_Async(Mail("localhost", port));

            Assert.True(probe.Wait(TimeSpan.FromSeconds(15)));
            Assert.False(probe.Result);
        }
        finally
        {
            listener.Stop();
        }
    }

    [Fact]
    public void AccountChoiceIsCopiedToTheOtherSelectedItems()
    {
        Guid account = Guid.NewGuid();
        QueueItem first = new QueueItem(), second = new QueueItem(), other = new QueueItem();
        foreach (QueueItem item in new[] { first, second, other })
        {
            item.Accounts.Add(new AccountInfo { ID = account });
            QueueManager.QueueItems.Add(item);
        }

        QueueManager.ForceSelectedItems(new[] { first, second });
        first.Accounts[0].IsSelected = true;
        QueueManager.SetDestinations(first.Accounts[0]);

        Assert.True(second.Accounts[0].IsSelected);
        Assert.False(other.Accounts[0].IsSelected);
        QueueManager.ClearSelections();
        QueueManager.QueueItems.Clear();
    }

    [Fact]
    public void TogglePublishingShortcutTurnsProcessingOnAndOff()
    {
        ShortcutManager.Initialize();
        PublishingServices.AutoShutOff = false;
        var shortcuts = Components.UI.Shortcuts.Shortcuts.GetShortcuts();

        shortcuts.TriggerShortcut("toggle_publishing", true, false);
        Assert.True(PublishingServices.IsProcessing);

        shortcuts.TriggerShortcut("toggle_publishing", false, false);
        Assert.False(PublishingServices.IsProcessing);
    }

    [Fact]
    public void SmtpProbeAcceptsAServerThatGreetsAndRefusesABadRecipient()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Just enough SMTP: the greeting, then 250 to HELO.
            var server = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    var reply = Encoding.ASCII.GetBytes("220 test\r\n");
                    stream.Write(reply, 0, reply.Length);
                    var got = new byte[256];
                    int n = stream.Read(got, 0, got.Length);
                    reply = Encoding.ASCII.GetBytes("250 hello\r\n");
                    stream.Write(reply, 0, reply.Length);
                    stream.Read(new byte[256], 0, 256);
                    return Encoding.ASCII.GetString(got, 0, n);
                }
            });
            Assert.True(NetworkSocketManager.TestSMTP_Async(Mail("127.0.0.1", port)).Result);
            Assert.StartsWith("HELO ", server.Result);

            SMTPData bad = Mail("127.0.0.1", port);
            bad.Recipient = "nomail";
            Assert.False(NetworkSocketManager.TestSMTP_Async(bad).Result);
        }
        finally
        {
            listener.Stop();
        }
    }
}
