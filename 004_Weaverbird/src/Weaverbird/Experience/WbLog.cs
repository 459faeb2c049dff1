using System;
using System.Collections.Generic;
using Weaverbird.Experience.Exceptions;

namespace Weaverbird.Experience
{
    /// <summary>
    /// The core's log: entries are kept in memory, in order, and echoed to the console's error
    /// stream. ShowWindowAnyCase shows them in an HtmlVisualizer window.
    /// </summary>
    public sealed class WbLog
    {
        private static readonly WbLog instance = new WbLog();

        private readonly List<LogEntry> entries = new List<LogEntry>();

        private bool initialized;

        private WbLog()
        {
        }

        public static WbLog Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Opens the log with a first entry naming the core; later calls do nothing.
        /// </summary>
        public void Initialize()
        {
            lock (entries)
            {
                if (initialized)
                {
                    return;
                }
                initialized = true;
            }
            Add(new LogEntry("Weaverbird", "Core " + WbSystemProperties.WbVersion.ToString() + " on " + Environment.OSVersion.VersionString, LogLevel.Note, LogTarget.Developer));
        }

        /// <summary>
        /// Called by the operation classes as they load; the log is opened once.
        /// </summary>
        public void Register()
        {
            Initialize();
        }

        public void Add(string title, string message)
        {
            Add(new LogEntry(title, message));
        }

        /// <summary>
        /// Exceptions that carry a level and target keep them; others are logged as exceptions
        /// for the debugger.
        /// </summary>
        public void Add(Exception exception)
        {
            IWbException wbException = exception as IWbException;
            string title = string.IsNullOrEmpty(exception.Source) ? exception.GetType().Name : exception.Source + " - " + exception.GetType().Name;
            if (wbException != null)
            {
                Add(new LogEntry(title, exception.ToString(), wbException.LogLevel, wbException.LogTarget));
            }
            else
            {
                Add(new LogEntry(title, exception.ToString(), LogLevel.Exception, LogTarget.Debugger));
            }
        }

        public void Add(LogEntry entry)
        {
            lock (entries)
            {
                entries.Add(entry);
            }
            Console.Error.WriteLine("[Weaverbird {0}] {1}: {2}", entry.Level, entry.Title, entry.Message);
        }

        /// <summary>
        /// Shows every entry in a window, even when none is an error.
        /// </summary>
        public void ShowWindowAnyCase()
        {
            HtmlWriter writer = new HtmlWriter("Weaverbird Log", null, HtmlCss.Standard, null);
            writer.AddOpenTag("body", "scroll=\"auto\"");
            writer.AddClosedTag("h3", string.Empty, writer.Title);
            lock (entries)
            {
                foreach (LogEntry entry in entries)
                {
                    writer.AddClosedTag("div", "class=\"small\"", entry.Time.ToLongTimeString() + " - " + entry.Level.ToString());
                    writer.AddClosedTag("div", "class=\"medium\"", HtmlWriter.ParseTextIntoHtml(entry.Title));
                    writer.AddClosedTag("div", "class=\"mPale\"", HtmlWriter.ParseTextIntoHtml(entry.Message));
                    writer.AddClosedTag("hr");
                }
            }
            HtmlVisualizer visualizer = new HtmlVisualizer();
            visualizer.Show();
            visualizer.DocumentText = writer.ToString();
        }

        /// <summary>
        /// One message of the log, with the time it was made.
        /// </summary>
        public sealed class LogEntry
        {
            public LogEntry(string title, string message)
                : this(title, message, LogLevel.Information, LogTarget.User)
            {
            }

            public LogEntry(string title, string message, LogLevel level, LogTarget target)
            {
                Title = title;
                Message = message;
                Level = level;
                Target = target;
                Time = DateTime.Now;
            }

            public string Title { get; private set; }

            public string Message { get; private set; }

            public LogLevel Level { get; private set; }

            public LogTarget Target { get; private set; }

            public DateTime Time { get; private set; }
        }
    }
}
