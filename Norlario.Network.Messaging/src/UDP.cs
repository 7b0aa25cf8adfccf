namespace Norlario.Network.Messaging
{
    public static class UDP
    {
        /// <summary>
        /// Default listener port, and the sender's fallback.
        /// </summary>
        public const int GROUP_PORT = 11000;
    }
}
