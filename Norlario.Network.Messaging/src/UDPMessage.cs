/*
 * Pairs received text with its sender endpoint and stamps local time at construction, which the
 * listener uses as the time of receipt.
 */
using System;
using System.Net;

namespace Norlario.Network.Messaging
{
    public class UDPMessage
    {
        private DateTime dateTime;
        private string message;
        private IPEndPoint source;
        public UDPMessage(string message, IPEndPoint source)
        {
            this.message = message;
            this.source = source;
            dateTime = DateTime.Now;
        }

        public DateTime getDateTime(){ return dateTime; }
        public string getMessage() { return message; }
        public IPEndPoint getSource() { return source; }
    }
}
