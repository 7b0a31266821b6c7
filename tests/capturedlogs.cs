/*
 * Collects log entries in memory for tests: the provider returns itself as the logger for every
 * category, so all messages land in one shared list.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

namespace VELTEVIK.Infrastructure.Accessibility.Tests
{
    /// <summary>
    /// A logger provider that keeps every entry, for tests that look at what was logged.
    /// </summary>
    internal sealed class CapturedLogs : ILoggerProvider, ILogger
    {
        public List<(LogLevel Level, EventId EventId, string Message)> Entries { get; } = new List<(LogLevel, EventId, string)>();

        public ILogger CreateLogger(string categoryName) => this;

        public IDisposable BeginScope<TState>(TState state) => null;

        /// <summary>
        /// Every level counts as enabled, so even Trace entries are captured.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel) => true;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // The list is locked because loggers may write from several threads.
            lock (Entries)
            {
                // The message is formatted when logged, so only rendered text is kept and the
                // exception object is not.
                Entries.Add((logLevel, eventId, formatter(state, exception)));
            }
        }

        public void Dispose()
        {
        }
    }
}
