namespace MeldaRo.Tools
{
    using NLog;
    using MeldaRo.Tools.Resources;
    using System;
    using System.Windows;
    using MeldaRo.Localization;

    public class MeldaRoError : ApplicationException
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        // A delegate type of its own, not Func<…, MessageBoxResult>: a field of that type makes loading MeldaRoError load
        // PresentationFramework, which is missing where the model runs without the windows (Mono).
        public delegate MessageBoxResult ShowHandler(MeldaRoError error, string details);

        public static event ShowHandler ShowEvent;

        private MeldaRoError(Exception originalException, ErrorTypes type, object[] parameters) :
            base (string.Empty, originalException)
        {
            this.ErrorType = type;
            this.Category = GetErrorCategory(type);
            this.Description = string.Format(GetErrorDescription(type), parameters);
            this.Severity = GetServerity(type);
            Logger.Error(this.Description);
        }

        private string GetErrorCategory(ErrorTypes error)
        {
            string s = ErrorMessages.ResourceManager.GetString("Tools" + this.GetServerity(error) + "Text");
            int category = ((int) error) >> 16;
            string str2 = this.GetErrorCategory(category);
            return string.Format(s, (int) error, str2);
        }

        private string GetErrorCategory(int category)
        {
            switch (category)
            {
                case 0x1010:
                    return ErrorMessages.ToolsCommunicationErrorText;

                case 0x1020:
                case 0x1050:
                    return ErrorMessages.ToolsTargetFailureText;

                case 0x1030:
                    return ErrorMessages.ToolsLogicAnalyzerError;

                case 0x1040:
                    return ErrorMessages.ToolsLogMessageError;

                case 0x1060:
                    return ErrorMessages.ToolsUserManagerError;

                case 0x1070:
                    return ErrorMessages.ToolsProjectFileError;

                case 0x1080:
                    return ErrorMessages.ToolsForceModeError;

                case 0x1100:
                    return ErrorMessages.ToolsHelpError;

                case 0x1200:
                    return ErrorMessages.ToolsUpdateError;

                case 0x1400:
                    return ErrorMessages.ToolsLogicPageError;
            }
            return string.Empty;
        }

        private static string GetErrorDescription(ErrorTypes error)
        {
            return ErrorMessages.ResourceManager.GetString("Tools" + error, LocalizationManager.Culture);
        }

        private Severities GetServerity(ErrorTypes error)
        {
            switch (error)
            {
                case ErrorTypes.ConnectionCutDueToUserRights:
                case ErrorTypes.ProjectDownloadHardwareNotMatching:
                case ErrorTypes.LogMessageImportErrorTooMuchMessages:
                case ErrorTypes.UsersNotImportedDialog:
                case ErrorTypes.GroupingErrorText:
                case ErrorTypes.CpuIncompatibleFunctionBlock:
                    return Severities.Warning;
            }
            return Severities.Error;
        }

        public static MeldaRoError Create(Exception originalException, ErrorTypes type, params object[] parameters)
        {
            return new MeldaRoError(originalException, type, parameters);
        }

        public static MeldaRoError Create(ErrorTypes type, params object[] parameters)
        {
            return new MeldaRoError(null, type, parameters);
        }

        public static void Throw(Exception originalException, ErrorTypes type, params object[] parameters)
        {
            throw new MeldaRoError(originalException, type, parameters);
        }

        public static void Throw(ErrorTypes type, params object[] parameters)
        {
            throw new MeldaRoError(null, type, parameters);
        }

        public static implicit operator MeldaRoError(ErrorTypes e)
        {
            return Create(e);
        }

        public MessageBoxResult Show(string details=null)
        {
            if (ShowEvent == null)
            {
                return MessageBoxResult.None;
            }
            return ShowEvent(this, details);
        }

        public string Category { get; private set; }
        public string Description { get; private set; }
        public ErrorTypes ErrorType { get; private set; }

        public string ErrorMessage => $"{this.Category}:\n{this.Description}";

        public Severities Severity { get; private set; }

        public enum Severities
        {
            Warning,
            Error
        }
    }

    public static class ErrorExtensionMethods
    {
        public static void Show(this ErrorTypes e, string details = null)
        {
            MeldaRoError.Create(e).Show(details);
        }
    }
}
