/*
 * Holds one read-only log entry, stamped with the current local time or a given date, and formats
 * it as the single text line that TextLogger appends and later parses back.
 */
namespace Norlario.Logging
{
    using System;

    // Do Not Seal this class.  As code written for messaging might require an override.  Example: Log Message 
    // To be sent over a webservice. 
    public class LogMessage
    {
        private DateTime _date;
        private LogLevels _lvl;
        private LogSeverities _severity;
        private string _msg;

        public LogMessage(LogLevels LogLevel, LogSeverities LogSeverity, string LogMessage)
        {
            _lvl = LogLevel;
            _severity = LogSeverity;
            // Copying through a char array gives the entry its own string; a null message throws
            // here.
            _msg = new string(LogMessage.ToCharArray());
            _date = DateTime.Now;
        }

        public LogMessage(DateTime Date, LogLevels LogLevel, LogSeverities LogSeverity,
            string LogMessage)
        {
            _lvl = LogLevel;
            _severity = LogSeverity;
            _msg = new string(LogMessage.ToCharArray());
            _date = Date;
        }

        public override string ToString()
        {
            // Fields are space-separated: short date, time of day, numeric level, numeric
            // severity, then the message, which may contain spaces because the reader takes the
            // rest of the line.
            return _date.ToShortDateString() + " " + _date.TimeOfDay.ToString()
                + " " + (int)_lvl + " " + (int)_severity + " " + _msg;
        }

        public DateTime Date { get { return _date; } }
        public LogLevels Level { get { return _lvl; } }
        public LogSeverities Severity { get { return _severity; } }
        public string Message { get { return _msg; } }
    }
}
