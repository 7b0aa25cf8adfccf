using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Norlario.Logging;

namespace Norlario.Network.Messaging
{
    public class UDPMulticastListener
    {
        public static event EventHandler Handler;
        /// <summary>
        /// Set by StopListener to end the receive loop; it is checked only between datagrams.
        /// </summary>
        static bool done = false;
        static Thread thread;
        /// <summary>
        /// Zero means unset, and StartListener then uses UDP.GROUP_PORT.
        /// </summary>
        static int port = 0;
        /// <summary>
        /// Returns null instead of throwing when the port cannot be bound, for example when it is
        /// already in use.
        /// </summary>
        static UdpClient getUdpClient(int port)
        {
            UdpClient client = null;

            try
            {
                client = new UdpClient(port);
                Log.GetLogger().LogWriter(LogLevels.Message, LogSeverities.Informational, "Successfully bound to port " + port);
            }
            catch (Exception ex)
            {
                Log.GetLogger().LogWriter(LogLevels.Debug, LogSeverities.Error, ex.Message + "\r\n" + ex.StackTrace);
                Log.GetLogger().LogWriter(LogLevels.Message, LogSeverities.Informational, "Could not bind to port " + port);
                // make sure client is still null if it failed to bind to port
                return null;
            }

            return client;
        }

        public static void StopListener()
        {
            done = true;
            // The loop sees done only after Receive returns, so a listener blocked waiting is
            // ended by Abort after this pause.
            Thread.Sleep(200);
            
            // close the thread
            try{ thread.Abort(); }
            catch (Exception ex)
            {
                Log.GetLogger().LogWriter(LogLevels.Debug, LogSeverities.Error, ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs on the listener thread. Any exception, including the abort, ends listening and is
        /// logged, and the client is closed in finally.
        /// </summary>
        static void StartListener()
        {
            if (port == 0) port = UDP.GROUP_PORT;
            UdpClient client = null;
            try
            {
                client = new UdpClient(port);

                // listening on any address (which is how we bind the client) 
                // 'groupEndPoint' simply captures the machine and port info of the message sender
                IPEndPoint groupEndPoint = new IPEndPoint(IPAddress.Any, port);

                // while we're not interrupting the loop ...
                while (!done)
                {
                    // receive the udp message sent to us
                    byte[] receiveBytes = client.Receive(ref groupEndPoint);

                    // convert the byte[] to a string
                    String returnData;
                    // Bytes are decoded as UTF-8; ASCII text from the sender decodes the same way.
                    UTF8Encoding encoding = new UTF8Encoding();
                    returnData = encoding.GetString(receiveBytes);

                    UDPMessage message = new UDPMessage(returnData, groupEndPoint);
                    UDPMessageArgs args = new UDPMessageArgs(message);

                    // Handlers run on the listener thread, one message at a time, so a slow
                    // handler delays the next Receive.
                    if (Handler != null)
                        Handler(null, args);
                }
            }
            catch (Exception ex)
            {
                Log.GetLogger().LogWriter(LogLevels.Message, LogSeverities.Debug, ex.ToString());
            }
            finally
            {
                if (client != null)
                    client.Close();
            }
        }

        /// <summary>
        /// Returns at once while listening continues on its own thread. A non-numeric first
        /// argument leaves port at zero, so the default is used.
        /// </summary>
        public static int Main(string[] args)
        {
            // if port is provided in args, assign it
            if (args != null && args.Length > 0)
                if (int.TryParse(args[0], out port))
                    Log.GetLogger().LogWriter(LogLevels.Message, LogSeverities.Debug, "Listening on port " + port);

            // start the thread and listen for updates
            thread = new Thread(new ThreadStart(StartListener));
            // This is a foreground thread, so it keeps the process alive until it ends.
            thread.Start();

            return 0;
        }
    }
}
