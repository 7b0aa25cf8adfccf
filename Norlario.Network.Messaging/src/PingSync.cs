/*
 * Sends one blocking ICMP echo to a PingTarget, trying its IP address before its domain, and
 * returns the reply; any failure, including a target with neither set, yields null instead of an
 * exception.
 */
using System;
using System.Text;
using System.Net.NetworkInformation;

namespace Norlario.Network.Messaging
{
    public class PingSync
    {
        public PingReply Ping(PingTarget target)
        {
            Ping ping = new Ping();
            PingOptions options = new PingOptions();
            // Fragmentation is disallowed and the payload is a single ASCII byte, so the request
            // stays small.
            options.DontFragment = true;
            string data = "a";
            byte[] buffer = Encoding.ASCII.GetBytes(data);

            try
            {
                if (target.IPAddress != null)
                    return ping.Send(target.IPAddress, target.Timeout, buffer, options);
                else if (target.Domain != null)
                    return ping.Send(target.Domain.ToString(), target.Timeout, buffer, options);
                else throw new Exception("Ping target has no IP address or URI");
            }
            catch (Exception) { return null; }
            finally { ping.Dispose(); }
        }
    }
}
