namespace MeldaRo.Communication.Interfaces
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    /// <summary>Threadsichere Nachrichtenwarteschlange: ein Thread sendet, ein anderer empfängt mit Zeitlimit.</summary>
    /// <typeparam name="T">Typ der Nachrichten.</typeparam>
    public sealed class MessageQ<T>
        where T : class
    {
        #region Fields

        /// <summary>Die wartenden Nachrichten.</summary>
        private readonly Queue<T> myMessages = new Queue<T>();

        #endregion Fields

        #region Public Properties

        /// <summary>Gets the Anzahl der wartenden Nachrichten.</summary>
        public int Count
        {
            get
            {
                lock (myMessages)
                {
                    return myMessages.Count;
                }
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>Prüft, ob eine Nachricht desselben Typs schon wartet.</summary>
        /// <param name="message">Nachricht.</param>
        /// <returns>Liefert Wahr, falls eine Nachricht desselben Typs wartet.</returns>
        public bool Contains(T message)
        {
            lock (myMessages)
            {
                return myMessages.Any(m => m.GetType() == message.GetType());
            }
        }

        /// <summary>Löscht alle wartenden Nachrichten.</summary>
        public void Delete()
        {
            lock (myMessages)
            {
                myMessages.Clear();
            }
        }

        /// <summary>Empfängt die älteste Nachricht und wartet dazu höchstens die angegebene Zeit.</summary>
        /// <param name="millisecondsTimeout">Wartezeit in ms.</param>
        /// <returns>Die Nachricht, oder NULL, falls in der Wartezeit keine kam.</returns>
        public T Receive(int millisecondsTimeout)
        {
            lock (myMessages)
            {
                if (myMessages.Count == 0)
                {
                    Monitor.Wait(myMessages, millisecondsTimeout);
                }

                return myMessages.Count > 0 ? myMessages.Dequeue() : null;
            }
        }

        /// <summary>Stellt eine Nachricht hinten an.</summary>
        /// <param name="message">Nachricht.</param>
        public void Send(T message)
        {
            lock (myMessages)
            {
                myMessages.Enqueue(message);
                Monitor.Pulse(myMessages);
            }
        }

        #endregion Public Methods
    }
}
