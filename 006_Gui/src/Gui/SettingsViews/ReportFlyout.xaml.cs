/*
 * Keeps the report's logic option in step with whether the current user may view logic, and
 * rechecks this when the current user or the project changes.
 */
using System.Windows;

using MeldaRo.ProjectConfiguration;


namespace MeldaRo.Gui.SettingsViews {
    public sealed partial class ReportFlyout : DORTELIN.Flyout.Flyout
    {
        public ReportFlyout()
        {
            InitializeComponent();
            DataContext = GuiData.Instance.Report;
            GuiData.Instance.UserManagement
                   .AddPropertyChangedHandler("CurrentUser", CurrentUserChanged);
            // After a project change, the handler is attached again and the check runs at once, so
            // the checkbox matches the new project's user.
            GuiData.Instance.ProjectChanged += () =>
            {
                GuiData.Instance.UserManagement.AddPropertyChangedHandler("CurrentUser", CurrentUserChanged);
                CurrentUserChanged();
            };
        }

        private void CurrentUserChanged()
        {
            if (GuiData.Instance.UserManagement.CurrentUser.ViewLogic)
            {
                // Logic is switched on only when the checkbox goes from disabled to enabled, so an
                // enabled user's later choice is kept.
                if (!myLogicCheckBox.IsEnabled)
                {
                    myLogicCheckBox.IsEnabled = true;
                    GuiData.Instance.Report.Configuration.Logic = true;
                }
            }
            else
            {
                myLogicCheckBox.IsEnabled = false;
                GuiData.Instance.Report.Configuration.Logic = false;
            }
        }
    }
}
