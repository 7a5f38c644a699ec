using System.Collections.ObjectModel;
using System.Linq;
using MeldaRo.Communication.Interfaces;

namespace MeldaRo.ProjectConfiguration
{
    /// <summary>
    /// The diagnostic messages of a station as read from the controller (<see cref="Station.DiagnosticMessages"/>).
    /// The controller sends its whole message list on every read, so a message that is already in the list is not
    /// added again; the list is emptied when a user logs in at the controller.
    /// </summary>
    public sealed class DiagnosticMessages
    {
        public DiagnosticMessages()
        {
            Messages = new ObservableCollection<Message>();
        }

        public ObservableCollection<Message> Messages { get; private set; }

        public void AddMessage(DiagnosticMessageViewModel message)
        {
            if (!Messages.Any(existing => IsSameMessage(existing.Data, message)))
            {
                Messages.Add(new Message(message));
            }
        }

        public void Clear()
        {
            Messages.Clear();
        }

        private static bool IsSameMessage(DiagnosticMessageViewModel first, DiagnosticMessageViewModel second)
        {
            return first.Severity == second.Severity &&
                   first.TimeStamp == second.TimeStamp &&
                   first.LocalTime == second.LocalTime &&
                   first.Source == second.Source &&
                   first.CategoryId == second.CategoryId &&
                   first.Description == second.Description;
        }

        /// <summary>One row of the diagnosis list: the message as the controller sent it.</summary>
        public sealed class Message
        {
            public Message(DiagnosticMessageViewModel data)
            {
                Data = data;
            }

            public DiagnosticMessageViewModel Data { get; private set; }
        }
    }
}
