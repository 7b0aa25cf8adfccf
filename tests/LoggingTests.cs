/*
 * Exercises the logger through the static WriteLog call and the object from GetLogger. The tests
 * check that writing creates the folder and today's file, that entries read back with level,
 * severity and time, that each date has its own file, and that messages below the configured level
 * are refused. They also check that a write which cannot reach the file returns false and lands in
 * the system event log. TodaysLogFile finds the current file through the reader, so no test builds
 * the path itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Norlario.Logging;
using Xunit;

namespace Norlario.Tests
{
    /// <summary>
    /// App.config sets LogPath to a folder under the application data folder and LogLevel to Debug.
    /// </summary>
    public class LoggingTests
    {
        private static string TodaysLogFile()
        {
            using (StreamReader reader = Log.GetLogger().LogReader(DateTime.Now))
            {
                // The path comes from the reader's underlying FileStream, and null means no file
                // exists for today. The using closes the reader so the file is not held open
                // during later writes.
                return reader == null ? null : ((FileStream)reader.BaseStream).Name;
            }
        }

        [Fact]
        public void WriteCreatesTheFolderAndFileAndReadsBack()
        {
            // The folder is deleted first so the write below must create it again.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NorlarioTestLogs");
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            // The Guid makes the text unique, so Single finds exactly this entry even when the
            // file holds entries from earlier runs.
            string text = "debug entry " + Guid.NewGuid();

            Assert.True(Log.WriteLog(new LogMessage(LogLevels.Debug, LogSeverities.Warning, text)));

            string file = TodaysLogFile();
            Assert.NotNull(file);
            LogMessage read = Log.GetLogger().ReadLog(file).Single(m => m.Message == text);
            Assert.Equal(LogLevels.Debug, read.Level);
            Assert.Equal(LogSeverities.Warning, read.Severity);
            Assert.Equal(DateTime.Today, read.Date.Date);
            // The stored time must be within a minute of now, and not merely the right day.
            Assert.True((DateTime.Now - read.Date).TotalMinutes < 1);

            // January 11 and November 1 each have their own file.
            string january = file.Substring(0, file.LastIndexOf('-') + 1) + "01112026.log";
            // The name keeps everything up to the last '-' and appends month, day and year. If
            // dates were read day first, the November 1 lookup below would find this file instead
            // of returning null.
            File.WriteAllText(january, "");
            using (StreamReader reader = Log.GetLogger().LogReader(new DateTime(2026, 1, 11)))
                Assert.NotNull(reader);
            Assert.Null(Log.GetLogger().LogReader(new DateTime(2026, 11, 1)));
            File.Delete(january);
        }

        [Fact]
        public void MessageBelowTheMinimumLevelIsNotWritten()
        {
            string text = "message entry " + Guid.NewGuid();

            // Message ranks below the configured Debug minimum, so LogWriter refuses it and
            // returns false.
            Assert.False(Log.GetLogger().LogWriter(LogLevels.Message, LogSeverities.Informational, text));

            string file = TodaysLogFile();
            // When no file exists for today nothing can have been written, so an empty queue
            // stands in for the file.
            Queue<LogMessage> messages = file == null ? new Queue<LogMessage>() : Log.GetLogger().ReadLog(file);
            Assert.DoesNotContain(messages, m => m.Message == text);
        }
    
        [Fact]
        public void FailedWriteGoesToTheEventLog()
        {
            // Mono keeps a local event log when asked to; its default one drops every entry.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local");
            // This write ensures today's file exists. It is then replaced by a directory of the
            // same name, so the next write cannot open it.
            Log.WriteLog(new LogMessage(LogLevels.Fatal, LogSeverities.Fatal, "before the failure"));
            string file = TodaysLogFile();
            File.Delete(file);
            Directory.CreateDirectory(file);
            string text = "lost entry " + Guid.NewGuid();
            try
            {
                Assert.False(Log.WriteLog(new LogMessage(LogLevels.Fatal, LogSeverities.Fatal, text)));

                // A store where the event source can't be registered, as without elevation.
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:/proc/NorlarioTests");
                // Even when the event source cannot be registered, the write reports false instead
                // of throwing.
                Assert.False(Log.WriteLog(new LogMessage(LogLevels.Fatal, LogSeverities.Fatal, "unregistered source")));
            }
            finally
            {
                // The local store is restored and the directory removed so that later tests can
                // create today's file again.
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local");
                Directory.Delete(file);
            }

            // This reads from the local store restored above, which should hold the first lost
            // entry.
            EventLog application = new EventLog("Application");
            Assert.Contains(application.Entries.Cast<EventLogEntry>(), e => e.Message.Contains(text));
        }
    }
}
