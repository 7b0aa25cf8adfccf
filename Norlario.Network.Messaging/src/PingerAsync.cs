/*
 * Starts a non-blocking ping for a PingTarget and, on completion, logs the status and raises the
 * static ReplyHandler event. The event passes the PingCompletedEventArgs as its arguments with a
 * null sender, so subscribers cast to get the reply.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Net;
using Norlario.Logging;

namespace Norlario.Network.Messaging
{
    public class PingerAsync
    {
        public static event EventHandler ReplyHandler;

        public static void Ping(PingTarget target)
        {
            AutoResetEvent pingDone = new AutoResetEvent(false);
            
            Ping sender = new Ping();
            sender.PingCompleted += new PingCompletedEventHandler(PingCompletedCallback);
            string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            // Allows 64 hops and disallows fragmentation.
            PingOptions pingOptions = new PingOptions(64, true);
            
            if (target.IPAddress != null)
                sender.SendAsync(target.IPAddress.ToString(), target.Timeout, buffer, pingOptions, pingDone);
            else if (target.Domain != null)
                sender.SendAsync(target.Domain.ToString(), target.Timeout, buffer, pingOptions, pingDone);
            else throw new Exception("Ping target has no IP address or URI");
        }
        private static void PingCompletedCallback(object sender, PingCompletedEventArgs e)
        {
            PingReply reply = e.Reply;
            // With no reply, only a log entry is written; subscribers aren't notified and the
            // user-state event is not set.
            if (reply == null)
            {
                Log.GetLogger().LogWriter(LogLevels.Message, LogSeverities.Informational, "Null reply at all");
                return;
            }
            Log.GetLogger().LogWriter(LogLevels.Message, LogSeverities.Informational, "Received " + reply.Status + " response from " + reply.Address);
            if (ReplyHandler != null)
                ReplyHandler(null, e);
            ((AutoResetEvent)e.UserState).Set();
        }
    }
}
