namespace MeldaRo.ProjectConfiguration
{
    using System;

    using Tools;
    using Tools.Safe;
    using Tools.Safe.Serialization;

    using Resources;

    using ObjectRepository.Interfaces;

    /// <summary>
    /// ViewModel which describes visibility of log messages.
    /// </summary>
    [ConfigurationTag("LogGeneratorMessage")]
    public sealed class LogMessageViewModel : ConfigurationItemBase, ICloneable, IEquatable<LogMessageViewModel>, IUpdateable<LogMessageViewModel>
    {
        /// <summary>
        /// The maximum number of log entries.
        /// </summary>
        public const uint MaximumNumberOfLogMessage = 64;

        /// <summary>
        /// Counter shared by all instances; every constructor call raises it by one, so the first
        /// instance gets id 1.
        /// </summary>
        private static Int32 internalId;

        /// <summary>
        /// The internal id of this log view model.
        /// </summary>
        private Int32 myInternalId;

        /// <summary>
        /// The message of this log message view model.
        /// </summary>
        private String myMessage;

        /// <summary>
        /// The number of this log message view model.
        /// </summary>
        private UInt32 myNumber;

        /// <summary>
        /// The severity of this log message view model.
        /// </summary>
        private Severities mySeverity;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogMessageViewModel"/> class.
        /// </summary>
        public LogMessageViewModel()
        {
            internalId++;
            myInternalId = internalId;

            Severity = Severities.SystemInfo;
            // A new entry's number starts equal to its internal id, e.g. the third instance
            // created gets Number 3 until it is set otherwise.
            myNumber = (UInt32)myInternalId;
            myMessage = String.Empty;
            ElementType = "LogGeneratorMessage";
        }

        /// <summary>
        /// The severity of a log message.
        /// </summary>
        public enum Severities
        {
            /// <summary>
            /// Log message is a system information.
            /// </summary>
            SystemInfo = 1,

            /// <summary>
            /// Log message is a system warning.
            /// </summary>
            SystemWarning = 2,

            /// <summary>
            /// Log message is a system error.
            /// </summary>
            SystemError = 3
        }

        /// <summary>
        /// Gets or sets the message of this log message view model.
        /// </summary>
        public String Message
        {
            get { return myMessage; }
            set
            {
                // Equal values return early so that no change notification is raised.
                if (value == myMessage)
                {
                    return;
                }

                myMessage = value;
                OnPropertyChanged("Message");
            }
        }

        /// <summary>
        /// Gets or sets the messages base 64 string.
        /// </summary>
        [SerializationType]
        [UsedImplicitly]
        public String MessageBase64
        {
            // Message is persisted only through this Base64 form; Message itself carries no
            // serialization attribute.
            get { return Message.ToBase64(); }
            set { Message = value.FromBase64(); }
        }

        /// <summary>
        /// Gets or sets the number of this log message view model.
        /// </summary>
        [SerializationType]
        public UInt32 Number
        {
            get { return myNumber; }
            set
            {
                if (value == myNumber)
                {
                    return;
                }

                myNumber = value;
                OnPropertyChanged("Number");
            }
        }

        /// <summary>
        /// Gets or sets the severity of this log message view model.
        /// </summary>
        public Severities Severity
        {
            get { return mySeverity; }
            set
            {
                if (value == mySeverity)
                {
                    return;
                }

                mySeverity = value;
                OnPropertyChanged("Severity");
            }
        }

        /// <summary>
        /// Gets or sets the id of the severity of this log message view model.
        /// </summary>
        [SerializationType]
        public UInt32 SeverityId
        {
            get { return (UInt32)Severity; }
            // Any value is accepted here, including ones outside 1 to 3; such a severity is shown
            // as "Invalid" by ToString.
            set { Severity = (Severities)value; }
        }

        /// <summary>
        /// Copies all properties into an object and returns it.
        /// </summary>
        /// <returns>
        /// A new object which is the copy of this instance.
        /// </returns>
        public Object Clone()
        {
            LogMessageViewModel result = new LogMessageViewModel();

            result.Update(this);
            // The clone takes over the source's id so that Equals treats both as the same entry;
            // the id the constructor just drew for the clone is dropped.
            result.myInternalId = myInternalId;

            // The undo process has to maintain the same internal ID again
            internalId--;

            return result;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
        public Boolean Equals(LogMessageViewModel other)
        {
            // Equality depends only on the internal id, so two entries with different message,
            // number or severity still compare equal when they share an id.
            return other != null && myInternalId == other.myInternalId;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance and could be used for this log entry as text.
        /// </summary>
        /// <returns>
        /// The string representation of this log entry.
        /// </returns>
        public override String ToString()
        {
            String severity;
            
            switch (Severity)
            {
                case Severities.SystemInfo:
                    severity = Resource.ConfigurationSystemInfo;
                    break;
                case Severities.SystemWarning:
                    severity = Resource.ConfigurationSystemWarning;
                    break;
                case Severities.SystemError:
                    severity = Resource.ConfigurationSystemError;
                    break;
                // Reached when Severity holds a value outside the enum, e.g. after SeverityId = 0.
                default:
                    severity = "Invalid";
                    break;
            }

            // Yields text like "[3 - <system info text>] Disk full".
            return string.Format("[{0} - {1}] {2}", Number, severity, Message);
        }

        /// <summary>
        /// Updates this log message view model based on the given log message.
        /// </summary>
        /// <param name="fromLogMessage">From log message.</param>
        public void Update(LogMessageViewModel fromLogMessage)
        {
            // Copies go through the setters, so PropertyChanged is raised only for values that
            // actually differ.
            Message = fromLogMessage.Message;
            Number = fromLogMessage.Number;
            Severity = fromLogMessage.Severity;
        }
    }
}
