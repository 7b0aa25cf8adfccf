namespace Norlario.Network.Messaging
{
    public static class UDP
    {
        /// <summary>
        /// Default listener port; it must equal the sender's fallback of 11000.
        /// </summary>
        public const int GROUP_PORT = 11000;
    }
}
