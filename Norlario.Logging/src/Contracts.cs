/*
 * Declares the logging contracts: a control interface for starting, stopping and receiving events,
 * a logger interface for writing and reading entries, and the level and severity enumerations
 * stored as numbers in each line.
 */
namespace Norlario.Logging
{
    using System;
    using System.IO;
    using System.Collections.Generic;

    public interface ILogControl
    {
        bool StartLogging();
        bool StopLogging();
        void ReceiveEvent(object sender, object data);
    }

    public interface ILogger
    {
        bool LogWriter(LogLevels LogLevel, LogSeverities LogSeverity, string LogMessage);
        bool LogWriter(LogMessage msg);
        StreamReader LogReader(DateTime LogDate);
        StreamReader LogReader(string FileName);
        Queue<LogMessage> ReadLog(string Filename);
    }

    public enum LogLevels
    {
        Message,
        Debug,
        Fatal
    }

    /// <summary>
    /// The explicit values order severities from Trace 0 up to Fatal 5, whatever the declaration
    /// order.
    /// </summary>
    public enum LogSeverities
    {
        Fatal = 5,
        Debug = 1,
        Trace = 0,
        Informational = 2,
        Warning = 3,
        Error = 4
    }
}
