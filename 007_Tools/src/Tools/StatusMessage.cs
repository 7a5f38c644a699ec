using System;
using System.ComponentModel;
using MeldaRo.Global.Contracts;

namespace MeldaRo.Tools
{
    /// <summary>
    /// A message for the status bar and the log, sent by the <see cref="StatusMessageDistributor"/>.
    /// Messages of an asynchronous operation carry an id from 0 up, the others -1.
    /// </summary>
    public sealed class StatusMessage : IStatusMessage
    {
        public StatusMessage(string message, StatusMessageSeverity severity, StatusMessageImportance importance, int id, bool isBlocking,
            TimeSpan minVisibleTime = default(TimeSpan))
        {
            Message = message;
            Severity = severity;
            Importance = importance;
            ID = id;
            IsBlocking = isBlocking;
            MinVisibleTime = minVisibleTime;
            Created = DateTime.Now;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsAsync => ID >= 0;

        public bool IsBlocking { get; }

        /// <summary>The name of the icon resource, after the severity.</summary>
        public string Icon => Severity.ToString();

        public string Message { get; }

        public TimeSpan MinVisibleTime { get; }

        public StatusMessageSeverity Severity { get; }

        public StatusMessageImportance Importance { get; }

        public DateTime Created { get; }

        public int ID { get; }
    }
}
