/*
 * Checks the network messaging classes on the loopback interface. The tests cover synchronous ping
 * by address and by domain name, the asynchronous pinger's static reply event, a ping target's
 * failure threshold and label name, and a round trip of datagrams from the static sender to the
 * static listener. Handlers on the static events are removed in finally blocks so they don't fire
 * during other tests.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using Norlario.Network.Messaging;
using Xunit;

namespace Norlario.Tests
{
    public class MessagingTests
    {
        [Fact]
        public void PingSyncAnswersByAddressAndByDomain()
        {
            PingSync pinger = new PingSync();

            Assert.Equal(IPStatus.Success, pinger.Ping(new PingTarget(IPAddress.Loopback, "loopback", 3, 1000)).Status);
            Assert.Equal(IPStatus.Success, pinger.Ping(new PingTarget(new WebDomain("localhost"), "localhost", 3, 1000)).Status);
            // A target with a null address gives a null reply rather than an exception.
            Assert.Null(pinger.Ping(new PingTarget((IPAddress)null, "nowhere", 3, 1000)));
        }

        [Fact]
        public void PingerAsyncRaisesReplyHandler()
        {
            PingReply reply = null;
            ManualResetEvent answered = new ManualResetEvent(false);
            // The reply arrives on another thread, so the handler stores it and signals, and the
            // test waits on that signal.
            EventHandler handler = (sender, e) => { reply = ((PingCompletedEventArgs)e).Reply; answered.Set(); };
            PingerAsync.ReplyHandler += handler;
            try
            {
                PingerAsync.Ping(new PingTarget(IPAddress.Loopback, "loopback", 3, 1000));
                Assert.True(answered.WaitOne(5000));
            }
            finally
            {
                PingerAsync.ReplyHandler -= handler;
            }

            Assert.Equal(IPStatus.Success, reply.Status);
            Assert.Equal(IPAddress.Loopback, reply.Address);
        }

        [Fact]
        public void TargetFailsAtTheAllowedCountAndNamesItsLabel()
        {
            // The third argument is the allowed failure count. At 2 failures the target has not
            // failed, and at 3 it has. The label "Main server" becomes "label_Main_server", with
            // the space replaced by an underscore.
            PingTarget target = new PingTarget(IPAddress.Loopback, "Main server", 3, 240);

            target.Failures = 2;
            Assert.False(target.Failed);
            target.Failures = 3;
            Assert.True(target.Failed);
            Assert.Equal("label_Main_server", target.LabelName);
        }

        [Fact]
        public void SenderDatagramsReachTheListenerUntilItStops()
        {
            // Binding port 0 lets the system pick a free port. The probe is closed so the listener
            // can take that port.
            UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            int port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            probe.Close();
            List<UDPMessage> received = new List<UDPMessage>();
            // The handler runs on the listener's thread while the test reads Count, so both sides
            // lock the list.
            EventHandler handler = (sender, e) => { lock (received) received.Add(((UDPMessageArgs)e).getUDPMessage()); };
            UDPMulticastListener.Handler += handler;
            try
            {
                UDPMulticastListener.Main(new[] { port.ToString() });
                // The listener needs time to bind before the send. Datagrams sent before that are
                // dropped, not queued.
                Thread.Sleep(500);
                UDPMulticastSender.Address = IPAddress.Loopback;
                UDPMulticastSender.Port = port;
                UDPMulticastSender.Main(new[] { "first", "second" });
                // Polls every 100 ms for up to 50 rounds, about five seconds, until both messages
                // arrive.
                for (int i = 0; i < 50 && received.Count < 2; i++)
                    Thread.Sleep(100);
            }
            finally
            {
                // Stopping happens in finally so the port is released even if sending throws.
                UDPMulticastListener.StopListener();
                UDPMulticastListener.Handler -= handler;
            }

            // Each argument arrives as its own message, in sending order, with the loopback
            // address as source.
            Assert.Equal(new[] { "first", "second" }, received.ConvertAll(m => m.getMessage()));
            Assert.All(received, m => Assert.Equal(IPAddress.Loopback, m.getSource().Address));
            // The stopped listener has let go of its port.
            new UdpClient(port).Close();
        }
    }
}
