/*
 * Declares an observable status message: text, icon, severity, importance, creation time, minimum
 * visible time, async and blocking flags, and an int ID, the same type that DistributeAsyncMessage
 * returns.
 */
using System;
using System.ComponentModel;

namespace MeldaRo.Global.Contracts
{
    public interface IStatusMessage : INotifyPropertyChanged
    {
        bool IsAsync { get; }

        bool IsBlocking { get; }

        string Icon { get; }

        string Message { get; }

        TimeSpan MinVisibleTime { get; }

        StatusMessageSeverity Severity { get; }

        StatusMessageImportance Importance { get; }

        DateTime Created { get; }

        int ID { get; }
    }
}
