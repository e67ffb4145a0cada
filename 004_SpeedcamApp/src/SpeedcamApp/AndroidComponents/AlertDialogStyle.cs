namespace SpeedcamApp.AndroidComponents
{
    /// <summary>
    /// Themes for AlertDialog.Builder(context, theme).
    /// </summary>
    public enum AlertDialogStyle
    {
        /// <summary>
        /// AlertDialog.THEME_DEVICE_DEFAULT_DARK
        /// </summary>
        CDDarkAlertDialogTheme = 4
    }
}
