namespace MeldaRo.Tools.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ErrorMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ErrorMessages() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MeldaRo.Tools.Resources.ErrorMessages", typeof(ErrorMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ToolsCommunicationCommandNotProcessed {
            get {
                return ResourceManager.GetString("ToolsCommunicationCommandNotProcessed", resourceCulture);
            }
        }
        
        internal static string ToolsCommunicationErrorText {
            get {
                return ResourceManager.GetString("ToolsCommunicationErrorText", resourceCulture);
            }
        }
        
        internal static string ToolsConnectionCutDueToUserRights {
            get {
                return ResourceManager.GetString("ToolsConnectionCutDueToUserRights", resourceCulture);
            }
        }
        
        internal static string ToolsCorruptFrameHeader {
            get {
                return ResourceManager.GetString("ToolsCorruptFrameHeader", resourceCulture);
            }
        }
        
        internal static string ToolsCorruptSdo {
            get {
                return ResourceManager.GetString("ToolsCorruptSdo", resourceCulture);
            }
        }
        
        internal static string ToolsCpuIncompatibleFunctionBlock {
            get {
                return ResourceManager.GetString("ToolsCpuIncompatibleFunctionBlock", resourceCulture);
            }
        }
        
        internal static string ToolsCrc16Mismatch {
            get {
                return ResourceManager.GetString("ToolsCrc16Mismatch", resourceCulture);
            }
        }
        
        internal static string ToolsCRCCalculationFailed {
            get {
                return ResourceManager.GetString("ToolsCRCCalculationFailed", resourceCulture);
            }
        }
        
        internal static string ToolsDataLayerConnectionFailure {
            get {
                return ResourceManager.GetString("ToolsDataLayerConnectionFailure", resourceCulture);
            }
        }
        
        internal static string ToolsDummyModuleImportError {
            get {
                return ResourceManager.GetString("ToolsDummyModuleImportError", resourceCulture);
            }
        }
        
        internal static string ToolsErrorImportUsers {
            get {
                return ResourceManager.GetString("ToolsErrorImportUsers", resourceCulture);
            }
        }
        
        internal static string ToolsErrorText {
            get {
                return ResourceManager.GetString("ToolsErrorText", resourceCulture);
            }
        }
        
        internal static string ToolsForceModeError {
            get {
                return ResourceManager.GetString("ToolsForceModeError", resourceCulture);
            }
        }
        
        internal static string ToolsForceModeIsNotActive {
            get {
                return ResourceManager.GetString("ToolsForceModeIsNotActive", resourceCulture);
            }
        }
        
        internal static string ToolsGatewayTypeErrorText {
            get {
                return ResourceManager.GetString("ToolsGatewayTypeErrorText", resourceCulture);
            }
        }
        
        internal static string ToolsGroupingErrorText {
            get {
                return ResourceManager.GetString("ToolsGroupingErrorText", resourceCulture);
            }
        }
        
        internal static string ToolsGroupJumplabelCircularReference {
            get {
                return ResourceManager.GetString("ToolsGroupJumplabelCircularReference", resourceCulture);
            }
        }
        
        internal static string ToolsGroupLogicPageAddErrorText {
            get {
                return ResourceManager.GetString("ToolsGroupLogicPageAddErrorText", resourceCulture);
            }
        }
        
        internal static string ToolsGroupNeededFunctionblockMissing {
            get {
                return ResourceManager.GetString("ToolsGroupNeededFunctionblockMissing", resourceCulture);
            }
        }
        
        internal static string ToolsGroupNeededFunctionblockMissingJumpLabel {
            get {
                return ResourceManager.GetString("ToolsGroupNeededFunctionblockMissingJumpLabel", resourceCulture);
            }
        }
        
        internal static string ToolsGroupNoFunctionblockSelectedError {
            get {
                return ResourceManager.GetString("ToolsGroupNoFunctionblockSelectedError", resourceCulture);
            }
        }
        
        internal static string ToolsGroupTooManyInputConnectionsError {
            get {
                return ResourceManager.GetString("ToolsGroupTooManyInputConnectionsError", resourceCulture);
            }
        }
        
        internal static string ToolsGroupTooManyOutputConnectionsError {
            get {
                return ResourceManager.GetString("ToolsGroupTooManyOutputConnectionsError", resourceCulture);
            }
        }
        
        internal static string ToolsHashMismatch {
            get {
                return ResourceManager.GetString("ToolsHashMismatch", resourceCulture);
            }
        }
        
        internal static string ToolsHelpError {
            get {
                return ResourceManager.GetString("ToolsHelpError", resourceCulture);
            }
        }
        
        internal static string ToolsHtmlHelpNotFoundError {
            get {
                return ResourceManager.GetString("ToolsHtmlHelpNotFoundError", resourceCulture);
            }
        }
        
        internal static string ToolsImportError {
            get {
                return ResourceManager.GetString("ToolsImportError", resourceCulture);
            }
        }
        
        internal static string ToolsImportLibraryError {
            get {
                return ResourceManager.GetString("ToolsImportLibraryError", resourceCulture);
            }
        }
        
        internal static string ToolsInternalError {
            get {
                return ResourceManager.GetString("ToolsInternalError", resourceCulture);
            }
        }
        
        internal static string ToolsInvalidHeaderSize {
            get {
                return ResourceManager.GetString("ToolsInvalidHeaderSize", resourceCulture);
            }
        }
        
        internal static string ToolsInvalidPassword {
            get {
                return ResourceManager.GetString("ToolsInvalidPassword", resourceCulture);
            }
        }
        
        internal static string ToolsInvalidSdo {
            get {
                return ResourceManager.GetString("ToolsInvalidSdo", resourceCulture);
            }
        }
        
        internal static string ToolsInvalidTotalDataSize {
            get {
                return ResourceManager.GetString("ToolsInvalidTotalDataSize", resourceCulture);
            }
        }
        
        internal static string ToolsInvalidUserDataSize {
            get {
                return ResourceManager.GetString("ToolsInvalidUserDataSize", resourceCulture);
            }
        }
        
        internal static string ToolsLibraryFileLoadErrorText {
            get {
                return ResourceManager.GetString("ToolsLibraryFileLoadErrorText", resourceCulture);
            }
        }
        
        internal static string ToolsLogicAnalyzerError {
            get {
                return ResourceManager.GetString("ToolsLogicAnalyzerError", resourceCulture);
            }
        }
        
        internal static string ToolsLogicAnalyzerExportError {
            get {
                return ResourceManager.GetString("ToolsLogicAnalyzerExportError", resourceCulture);
            }
        }
        
        internal static string ToolsLogicAnalyzerImportError {
            get {
                return ResourceManager.GetString("ToolsLogicAnalyzerImportError", resourceCulture);
            }
        }
        
        internal static string ToolsLogicAnalyzerImportFactoryError {
            get {
                return ResourceManager.GetString("ToolsLogicAnalyzerImportFactoryError", resourceCulture);
            }
        }
        
        internal static string ToolsLogicPageError {
            get {
                return ResourceManager.GetString("ToolsLogicPageError", resourceCulture);
            }
        }
        
        internal static string ToolsLogicPageOutOfSpaceError {
            get {
                return ResourceManager.GetString("ToolsLogicPageOutOfSpaceError", resourceCulture);
            }
        }
        
        internal static string ToolsLogMessageError {
            get {
                return ResourceManager.GetString("ToolsLogMessageError", resourceCulture);
            }
        }
        
        internal static string ToolsLogMessageExportError {
            get {
                return ResourceManager.GetString("ToolsLogMessageExportError", resourceCulture);
            }
        }
        
        internal static string ToolsLogMessageImportError {
            get {
                return ResourceManager.GetString("ToolsLogMessageImportError", resourceCulture);
            }
        }
        
        internal static string ToolsLogMessageImportErrorTooMuchMessages {
            get {
                return ResourceManager.GetString("ToolsLogMessageImportErrorTooMuchMessages", resourceCulture);
            }
        }
        
        internal static string ToolsMaxForceCommandsReached {
            get {
                return ResourceManager.GetString("ToolsMaxForceCommandsReached", resourceCulture);
            }
        }
        
        internal static string ToolsMaximumFunctionBlocksErrorText {
            get {
                return ResourceManager.GetString("ToolsMaximumFunctionBlocksErrorText", resourceCulture);
            }
        }
        
        internal static string ToolsMaximumRemanentMemoryError {
            get {
                return ResourceManager.GetString("ToolsMaximumRemanentMemoryError", resourceCulture);
            }
        }
        
        internal static string ToolsMaximumRetryCountExceeded {
            get {
                return ResourceManager.GetString("ToolsMaximumRetryCountExceeded", resourceCulture);
            }
        }
        
        internal static string ToolsNoError {
            get {
                return ResourceManager.GetString("ToolsNoError", resourceCulture);
            }
        }
        
        internal static string ToolsNotAcknowledge {
            get {
                return ResourceManager.GetString("ToolsNotAcknowledge", resourceCulture);
            }
        }
        
        internal static string ToolsOnlyAllowedForGroupLogicPageError {
            get {
                return ResourceManager.GetString("ToolsOnlyAllowedForGroupLogicPageError", resourceCulture);
            }
        }
        
        internal static string ToolsProjectDownloadHardwareNotMatching {
            get {
                return ResourceManager.GetString("ToolsProjectDownloadHardwareNotMatching", resourceCulture);
            }
        }
        
        internal static string ToolsProjectDownloadInvalidProject {
            get {
                return ResourceManager.GetString("ToolsProjectDownloadInvalidProject", resourceCulture);
            }
        }
        
        internal static string ToolsProjectDownloadVerifyMismatch {
            get {
                return ResourceManager.GetString("ToolsProjectDownloadVerifyMismatch", resourceCulture);
            }
        }
        
        internal static string ToolsProjectFileCreateFromHardwareErrorHeader {
            get {
                return ResourceManager.GetString("ToolsProjectFileCreateFromHardwareErrorHeader", resourceCulture);
            }
        }
        
        internal static string ToolsProjectFileError {
            get {
                return ResourceManager.GetString("ToolsProjectFileError", resourceCulture);
            }
        }
        
        internal static string ToolsProjectFileLoadErrorText {
            get {
                return ResourceManager.GetString("ToolsProjectFileLoadErrorText", resourceCulture);
            }
        }
        
        internal static string ToolsProjectFileSaveErrorText {
            get {
                return ResourceManager.GetString("ToolsProjectFileSaveErrorText", resourceCulture);
            }
        }
        
        internal static string ToolsProjectFileVersionError {
            get {
                return ResourceManager.GetString("ToolsProjectFileVersionError", resourceCulture);
            }
        }
        
        internal static string ToolsProjectSyncFailed {
            get {
                return ResourceManager.GetString("ToolsProjectSyncFailed", resourceCulture);
            }
        }
        
        internal static string ToolsReportGenerationError {
            get {
                return ResourceManager.GetString("ToolsReportGenerationError", resourceCulture);
            }
        }
        
        internal static string ToolsSchemaValidationError {
            get {
                return ResourceManager.GetString("ToolsSchemaValidationError", resourceCulture);
            }
        }
        
        internal static string ToolsSdCardIsMissing {
            get {
                return ResourceManager.GetString("ToolsSdCardIsMissing", resourceCulture);
            }
        }
        
        internal static string ToolsSegmentedReadDataflowError {
            get {
                return ResourceManager.GetString("ToolsSegmentedReadDataflowError", resourceCulture);
            }
        }
        
        internal static string ToolsSignatureError {
            get {
                return ResourceManager.GetString("ToolsSignatureError", resourceCulture);
            }
        }
        
        internal static string ToolsTargetFailureText {
            get {
                return ResourceManager.GetString("ToolsTargetFailureText", resourceCulture);
            }
        }
        
        internal static string ToolsTargetLoginFailed {
            get {
                return ResourceManager.GetString("ToolsTargetLoginFailed", resourceCulture);
            }
        }
        
        internal static string ToolsTargetProjectIncorrect {
            get {
                return ResourceManager.GetString("ToolsTargetProjectIncorrect", resourceCulture);
            }
        }
        
        internal static string ToolsTargetResponseFrameDoesNotMatch {
            get {
                return ResourceManager.GetString("ToolsTargetResponseFrameDoesNotMatch", resourceCulture);
            }
        }
        
        internal static string ToolsTargetStateFailed {
            get {
                return ResourceManager.GetString("ToolsTargetStateFailed", resourceCulture);
            }
        }
        
        internal static string ToolsTestGapExceedsMaximumError {
            get {
                return ResourceManager.GetString("ToolsTestGapExceedsMaximumError", resourceCulture);
            }
        }
        
        internal static string ToolsTestGapExceedsTestPeriodError {
            get {
                return ResourceManager.GetString("ToolsTestGapExceedsTestPeriodError", resourceCulture);
            }
        }
        
        internal static string ToolsTestParameterError {
            get {
                return ResourceManager.GetString("ToolsTestParameterError", resourceCulture);
            }
        }
        
        internal static string ToolsTestPeriodExceedsMaximumError {
            get {
                return ResourceManager.GetString("ToolsTestPeriodExceedsMaximumError", resourceCulture);
            }
        }
        
        internal static string ToolsTimeoutPreparing {
            get {
                return ResourceManager.GetString("ToolsTimeoutPreparing", resourceCulture);
            }
        }
        
        internal static string ToolsTimeoutReceiveFrame {
            get {
                return ResourceManager.GetString("ToolsTimeoutReceiveFrame", resourceCulture);
            }
        }
        
        internal static string ToolsTimeoutSendFrame {
            get {
                return ResourceManager.GetString("ToolsTimeoutSendFrame", resourceCulture);
            }
        }
        
        internal static string ToolsUnkownError {
            get {
                return ResourceManager.GetString("ToolsUnkownError", resourceCulture);
            }
        }
        
        internal static string ToolsUpdateDialogFileError {
            get {
                return ResourceManager.GetString("ToolsUpdateDialogFileError", resourceCulture);
            }
        }
        
        internal static string ToolsUpdateDialogInternetAccessError {
            get {
                return ResourceManager.GetString("ToolsUpdateDialogInternetAccessError", resourceCulture);
            }
        }
        
        internal static string ToolsUpdateError {
            get {
                return ResourceManager.GetString("ToolsUpdateError", resourceCulture);
            }
        }
        
        internal static string ToolsUserManagerError {
            get {
                return ResourceManager.GetString("ToolsUserManagerError", resourceCulture);
            }
        }
        
        internal static string ToolsUserNameAlreadyUsedText {
            get {
                return ResourceManager.GetString("ToolsUserNameAlreadyUsedText", resourceCulture);
            }
        }
        
        internal static string ToolsUsersNotImportedDialog {
            get {
                return ResourceManager.GetString("ToolsUsersNotImportedDialog", resourceCulture);
            }
        }
        
        internal static string ToolsValidTestPeriodCouldNotBeFound {
            get {
                return ResourceManager.GetString("ToolsValidTestPeriodCouldNotBeFound", resourceCulture);
            }
        }
        
        internal static string ToolsVerifyAborted {
            get {
                return ResourceManager.GetString("ToolsVerifyAborted", resourceCulture);
            }
        }
        
        internal static string ToolsVerifyFailureReasonCrc {
            get {
                return ResourceManager.GetString("ToolsVerifyFailureReasonCrc", resourceCulture);
            }
        }
        
        internal static string ToolsVerifyFailureReasonTimeout {
            get {
                return ResourceManager.GetString("ToolsVerifyFailureReasonTimeout", resourceCulture);
            }
        }
        
        internal static string ToolsVerifyFailureReasonVerifyError {
            get {
                return ResourceManager.GetString("ToolsVerifyFailureReasonVerifyError", resourceCulture);
            }
        }
        
        internal static string ToolsWarningText {
            get {
                return ResourceManager.GetString("ToolsWarningText", resourceCulture);
            }
        }
    }
}
