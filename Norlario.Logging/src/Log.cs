/*
 * Forwards writes and file reads to a new TextLogger built on every call, so no logger state
 * carries over from one call to the next.
 */
namespace Norlario.Logging
{
    using System.IO;

    public static class Log
    {
        public delegate void SendLogMessage(LogMessage msg);

        public static StreamReader OpenReadStream(string Filename)
        {
            return GetLogger().LogReader(Filename);
        }

        public static bool WriteLog(LogMessage msg)
        {
            return GetLogger().LogWriter(msg);
        }

        public static ILogger GetLogger()
        {
            return new TextLogger();
        }
    }
}
