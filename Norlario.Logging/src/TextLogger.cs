/*
 * Appends log entries as text lines to one file per day and reads such files back into messages. A
 * write checks the configured minimum level, creates a missing directory or day file and then
 * recurses, retries while the file is locked, and sends any failure to the Windows event log
 * instead of throwing. The nested LogFile class takes the folder from configuration and builds
 * file names from the process name and a month-day-year stamp, using the same rule for writing and
 * for reading by date.
 */
namespace Norlario.Logging
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;

    public class TextLogger : ILogger
    {
        private LogFile _logFile;
        /// <summary>
        /// Counts consecutive lock failures during one write; the retry raises it and sets it back
        /// to 0 once the retried call returns.
        /// </summary>
        private int Loops;

        public TextLogger()
        {
            _logFile = new LogFile();
            Loops = 0;
        }

        /// <summary>
        /// Returns true only when the line reached the file; a message below the minimum level, or
        /// any failure, gives false. A null message also ends in false, because the event-log path
        /// swallows the second error from formatting it.
        /// </summary>
        public bool LogWriter(LogMessage msg)
        {
            bool written = false;
            try
            {
                // The numeric level (Message 0, Debug 1, Fatal 2) is compared with the setting,
                // which is read on every call; with a minimum of 1, Message entries are dropped
                // silently.
                if ((int)msg.Level >= MinLogLevel())
                {
                    if (ValidateLogPath(_logFile.LogPath()))
                    {
                        if (ValidateLogFile(_logFile.CurrentLogFile()))
                        {
                            try
                            {
                                using (StreamWriter sw = File.AppendText(_logFile.CurrentLogFile()))
                                {
                                    sw.WriteLine(msg.ToString());
                                    sw.Flush();
                                    sw.Close();
                                }
                                written = true;
                            }
                            catch (IOException e)
                            {
                                // Only a sharing violation, recognised by this message text, is
                                // retried; other I/O errors are rethrown and end up in the event
                                // log.
                                if (e.Message.Contains("because it is being used by another process."))
                                {
                                    Thread.Sleep(10);
                                    Loops++;
                                    // Up to 20 attempts in all, each failure followed by a sleep
                                    // of at least 10 ms: the 20th consecutive failure sets Loops
                                    // to 20 and throws.
                                    if (Loops < 20)
                                    {
                                        // The innermost call catches its own throw and writes the
                                        // event log entry once, so the outer frames only pass its
                                        // false back.
                                        written = LogWriter(msg);
                                        Loops = 0;
                                    }
                                    else
                                    {
                                        throw new Exception("Lock has not been released");
                                    }
                                }
                                else
                                {
                                    throw new Exception("File is not locked", e);
                                }
                            }
                        }
                        else
                        {
                            // Create returns an open stream; closing it at once frees the empty
                            // file for the append in the recursive call.
                            File.Create(_logFile.CurrentLogFile()).Close();

                            if (ValidateLogFile(_logFile.CurrentLogFile()))
                            {
                                written = LogWriter(msg);
                            }
                            else
                            {
                                throw new Exception("Cannot Create File: " + _logFile.CurrentLogFile());
                            }
                        }
                    }
                    else
                    {
                        // CreateDirectory also creates missing parent folders; the recursive call
                        // then goes on to the file check.
                        Directory.CreateDirectory(_logFile.LogPath());

                        if (ValidateLogPath(_logFile.LogPath()))
                        {
                            written = LogWriter(msg);
                        }
                        else
                        {
                            throw new Exception("Cannot Create Directory: " + _logFile.LogPath());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure on the write path, including the exceptions thrown above, ends
                // here instead of reaching the caller.
                WriteToEventLog(msg, ex);
            }

            return written;
        }

        public bool LogWriter(LogLevels LogLevel, LogSeverities LogSeverity, string LogMessage)
        {
            return LogWriter(new LogMessage(LogLevel, LogSeverity, LogMessage));
        }

        public StreamReader LogReader(DateTime LogDate)
        {
            return LogReader(_logFile.LogByDate(LogDate));
        }

        /// <summary>
        /// Returns null when the file is missing or cannot be opened; otherwise the caller owns the
        /// reader and must close it.
        /// </summary>
        public StreamReader LogReader(string Filename)
        {
            try
            {
                if (ValidateLogFile(Filename))
                {
                    return new StreamReader(File.OpenRead(Filename));
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Accepts either a level name, matched case-sensitively, or a number: 'Debug' and '1' both
        /// give 1, while 'debug', an empty value or a missing key fall back to 0, which lets every
        /// level through.
        /// </summary>
        private int MinLogLevel()
        {
            int MinLevel = 0;

            string Setting = ConfigurationManager.AppSettings.Get("LogLevel");
            try
            {
                if (Enum.IsDefined(typeof(LogLevels), Setting))
                {
                    MinLevel = (int)Enum.Parse(typeof(LogLevels), Setting, false);
                }
                else
                {
                    MinLevel = Int32.Parse(Setting);
                }
            }
            catch (Exception)
            {
                MinLevel = 0;
            }

            return MinLevel;
        }

        private static bool ValidateLogPath(string LogPath)
        {
            return Directory.Exists(LogPath.EndsWith(@"\") ? LogPath : LogPath + @"\");
        }

        private static bool ValidateLogFile(string LogFile)
        {
            return File.Exists(LogFile);
        }

        /// <summary>
        /// Rebuilds the messages in file order; a missing file gives an empty queue.
        /// </summary>
        public Queue<LogMessage> ReadLog(string Filename)
        {
            StreamReader reader = LogReader(Filename);
            Queue<LogMessage> Messages = new Queue<LogMessage>();

            if (reader != null)
            {
                try
                {
                    while (true)
                    {
                        string line = reader.ReadLine();

                        if (line != null)
                        {
                            int levelStart;
                            int levelWidth;
                            int severityWidth;

                            // The search starts at index 11, inside the time field, so levelStart lands
                            // on the first character of the level; levelWidth counts the space after it.
                            levelStart = line.Substring(11).IndexOf(" ") + 12;
                            levelWidth = line.Substring(levelStart).IndexOf(" ") + 1;
                            // Example: after the time, the text '1 3 disk full' gives levelWidth 2
                            // (the digit and its space) and severityWidth 1, so the message starts
                            // three characters after levelStart.
                            severityWidth = line.Substring(levelWidth + levelStart).IndexOf(" ");

                            // DateTime.Parse uses the current culture, which matches
                            // ToShortDateString on the writing side when both run under the same
                            // culture; int.Parse accepts the trailing space in the level field.
                            LogMessage msg = new LogMessage(DateTime.Parse(line.Substring(0, levelStart).Trim()),
                                (LogLevels)int.Parse(line.Substring(levelStart, levelWidth)),
                                (LogSeverities)int.Parse(line.Substring(levelWidth + levelStart, severityWidth).Trim()),
                                line.Substring(severityWidth + levelWidth + levelStart).Trim());

                            Messages.Enqueue(msg);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }

                // A line that fails to parse ends the loop through the empty catch, so the queue
                // keeps only the entries before it; the reader is closed either way.
                reader.Close();
            }

            return Messages;
        }

        private void WriteToEventLog(LogMessage msg, Exception ex)
        {
            // The application name is used as the event source. Registering a missing source needs
            // elevation; when that fails too, the message is lost rather than thrown to the caller.
            try
            {
                EventLog.WriteEntry(_logFile.ApplicationName,
                    "Failed to Write to Log File, Write error was: \n" + ex.Message +
                    "\n Original Error Message was: \n" + msg.ToString());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fixes the log folder once, when the logger is constructed; file names are rebuilt from
        /// the clock on each call.
        /// </summary>
        private class LogFile
        {
            private string _path;

            public LogFile()
            {
                try
                {
                    string AppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    string LogPath = ConfigurationManager.AppSettings.Get("LogPath");

                    // A value containing a drive root such as 'D:\' is taken as absolute; anything
                    // else goes under the roaming application data folder.
                    if (LogPath.Contains(@":\"))
                    {
                        _path = LogPath;
                    }
                    else if (LogPath.Substring(0, 1).Equals(@"\"))
                    {
                        // A leading backslash already separates the two parts, so 'Logs' and
                        // '\Logs' end up in the same folder.
                        _path = AppDataFolder + LogPath;
                    }
                    else
                    {
                        _path = AppDataFolder + @"\" + LogPath;
                    }
                }
                catch (Exception)
                {
                    // A missing setting fails on Contains and an empty one on Substring; both land
                    // on this fixed folder.
                    _path = @"C:\Norlario\Logging\";
                }
            }

            public override string ToString()
            {
                return _path;
            }

            public string LogPath()
            {
                if (!ToString().EndsWith(@"\"))
                {
                    return ToString() + @"\";
                }
                else
                {
                    return ToString();
                }
            }

            /// <summary>
            /// Month and day are padded to two digits: month 3 and day 7 give "0307" before the
            /// four-digit year. This must match LogByDate so that today's file can be read by date.
            /// </summary>
            public string CurrentLogFile()
            {
                return LogPath() + ApplicationName + "-"
                    + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00") + DateTime.Now.Year.ToString() + ".log";
            }

            /// <summary>
            /// Only the date parts are used, so any time on a given day opens that day's file.
            /// </summary>
            public string LogByDate(DateTime LogDate)
            {
                return LogPath() + ApplicationName + "-" + LogDate.Month.ToString("00") + LogDate.Day.ToString("00") +
                    LogDate.Year.ToString() + ".log";
            }

            public string ApplicationName
            {
                get
                {
                    string s = "";
                    try
                    {
                        s = AppDomain.CurrentDomain.FriendlyName;
                        // Drops the last four characters, taken as the extension, then everything
                        // from the last dot onward: 'Service.Host.exe' gives 'Service'. With no
                        // second dot, as in 'Service.exe', LastIndexOf returns -1 and Substring
                        // throws.
                        return s.Substring(0, s.Substring(0, s.Length - 4).LastIndexOf('.'));
                    }
                    catch (Exception)
                    {
                        // The fallback keeps the full friendly name, so 'Service.exe' names its
                        // files 'Service.exe-' followed by the date stamp.
                        if (s.Length > 0)
                        {
                            return s;
                        }

                        // Reached only when the friendly name is empty or could not be read.
                        return "Unknown Norlario Application";
                    }
                }
            }
        }
    }
}
