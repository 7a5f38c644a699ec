/*
 * Runs the report step of a project verification. After a notice box, and only while still
 * connected, it shows the verify dialog. On confirmation it sends the station checksum as the
 * verified state and stores it in the shared VerifyData.
 */
using MeldaRo.Gui.Resources;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.ProjectConfiguration;
using System.Windows;

namespace MeldaRo.Gui.Communication
{
    internal static class CommunicationActivitiesUtil
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returns true only when the dialog was confirmed and the command was sent. After a
        /// disconnect or a cancel it returns false and leaves CrcTarget at the 0 set by
        /// DoActivityVerify.
        /// </summary>
        internal static bool GenerateReport(VerifyData verifyData)
        {
            MsgBox.Show(Resource.GuiVerifyReportMessageBox, Resource.GuiVerifyMessageBoxHeader, MessageBoxButton.OK, MessageBoxImage.Exclamation, "", MessageBoxResult.None, null, true);

            if (!GuiData.Instance.CurrentCommunication.IsConnected)
            {
                return false;
            }

            var verifyDialog = new VerifyDialog();
            var dialogResult = verifyDialog.ShowDialog();
            // A dialog closed without a result counts as a cancel.
            var doVerify = dialogResult.HasValue ? dialogResult.Value : false;

            if (doVerify)
            {
                var stationName = GuiData.Instance.Project.CurrentStation.TagName;
                var CrcTarget = verifyDialog.Report.GetStationChecksum(stationName);
                Logger.Info("Do verify, station-name = {0}, CRC-target = 0x{1:X08}.", stationName, CrcTarget);

                GuiData.Instance.Settings.TargetBusyIndicator.Show(Resource.GuiBusyTextTargetVerifyProject);
                GuiData.Instance.Project.CurrentStation.Communication.SetVerifiedState(true, CrcTarget);

                verifyData.CrcTarget = CrcTarget;
                return doVerify;
            }
            else
            {
                Logger.Info("Verify canceled");
                return doVerify;
            }
        }
    }
}
