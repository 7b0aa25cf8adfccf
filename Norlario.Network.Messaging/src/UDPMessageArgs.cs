/*
 * Carries a UDPMessage through EventHandler events; handlers cast the EventArgs to read it.
 */
using System;

namespace Norlario.Network.Messaging
{
    public class UDPMessageArgs: EventArgs
    {
        private UDPMessage message;
        public UDPMessageArgs(UDPMessage message) {
            this.message = message;
        }
        public UDPMessage getUDPMessage() { return message; }
    }
}
