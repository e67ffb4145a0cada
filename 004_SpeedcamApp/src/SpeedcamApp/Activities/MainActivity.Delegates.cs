/*
 * Callback signatures for choosing a dashboard and for a warning dialog appearing or disappearing.
 */
namespace SpeedcamApp.Activities
{
    public delegate void OnDashboardSelectedHandler(DashboardEnum dashboard);

    public delegate void OnWarningDialogGoneHandler();

    public delegate void OnWarningDialogVisibleHandler();
}
