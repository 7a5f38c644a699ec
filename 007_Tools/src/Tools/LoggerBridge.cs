/*
 * Forwards status messages to NLog, and tracks asynchronous operations between their start message
 * and their completion call. ShowMessage logs at the level that matches the severity and stores
 * any async message in a pending list. AsyncOperationCompleted finds a pending message by ID,
 * removes it, and logs its end at Info.
 */
namespace MeldaRo.Tools
{
    using MeldaRo.Global.Contracts;
    using NLog;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class LoggerBridge : IStatusMessageReceiver
    {
        public void AsyncOperationCompleted(int messageId)
        {
            // If several pending messages share an ID, only the first one is removed on each call;
            // an unknown ID is ignored and nothing is logged.
            IStatusMessage message = (from n in myAsyncList
                where n.ID.Equals(messageId)
                select n).FirstOrDefault<IStatusMessage>();
            if (message != null)
            {
                myAsyncList.Remove(message);
                var logger = LogManager.GetCurrentClassLogger();
                logger.Log(LogLevel.Info, "Async operation ends: " + message.Message);
            }
        }

        public void ShowMessage(IStatusMessage message)
        {
            var prefix = string.Empty;
            if (message.IsAsync)
            {
                // The message is stored before the severity switch, so it is tracked even when its
                // severity matches none of the cases and nothing is logged.
                myAsyncList.Add(message);
                prefix = "Async operation starts: ";
            }
            switch (message.Severity)
            {
                case StatusMessageSeverity.Info:
                {
                    var logger = LogManager.GetCurrentClassLogger();
                    logger.Log(LogLevel.Info, prefix + message.Message);
                    break;
                }
                case StatusMessageSeverity.Warning:
                {
                    var logger = LogManager.GetCurrentClassLogger();
                    logger.Log(LogLevel.Warn, prefix + message.Message);
                    break;
                }
                case StatusMessageSeverity.Error:
                {
                    var logger = LogManager.GetCurrentClassLogger();
                    logger.Log(LogLevel.Error, prefix + message.Message);
                    break;
                }
            }
        }
        private List<IStatusMessage> myAsyncList = new List<IStatusMessage>();
    }
}
