using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Norlario.Network.Messaging
{
    public class UDPMulticastSender
    {
        public static int Port;
        /// <summary>
        /// Where each datagram goes; the broadcast address unless a caller points it elsewhere.
        /// </summary>
        public static IPAddress Address = IPAddress.Broadcast;
        static void Send(string message)
        {
            // Zero or negative falls back to UDP.GROUP_PORT, and the fallback is written back to
            // the shared field.
            Port = Port > 0 ? Port : UDP.GROUP_PORT;
           
            // create the socket
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                // Without the broadcast option, sending to the broadcast address fails.
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);

                // specify the message
                byte[] data = Encoding.ASCII.GetBytes(message);

                // spedify the endpoint - the address and the port to send to
                IPEndPoint ep = new IPEndPoint(Address, Port);

                // send the message
                socket.SendTo(data, ep);
            }
        }

        /// <summary>
        /// Sends each argument as its own datagram.
        /// </summary>
        public static int Main(string[] args)
        {
            // Send the message
            foreach(string arg in args)
                Send(arg);

            return 0;
        }
    }
}
