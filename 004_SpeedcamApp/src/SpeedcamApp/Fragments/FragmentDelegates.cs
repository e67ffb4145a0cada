/*
 * Callback signatures fragments use for closing, confirm and dismiss clicks, report presses
 * carrying a button type, and route changes.
 */
using Model;
using SpeedcamApp.Widget;

namespace SpeedcamApp.Fragments
{
    public delegate void OnCloseHandler();

    public delegate void OnConfirmClickedHandler();

    public delegate void OnDismissClickedHandler();

    public delegate void OnReportClickedHandler(ReportButtonType type);

    public delegate void RouteChangedChangedDelegate(RouteInfo routeInfo);
}
