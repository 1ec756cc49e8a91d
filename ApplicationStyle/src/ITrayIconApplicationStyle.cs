using CommonUtils;

namespace ApplicationStyle
{
    /// <summary>
    /// Extends the base style with names, folders and branding that a tray-icon application shows.
    /// </summary>
    public interface ITrayIconApplicationStyle : IApplicationStyle
    {
        string PanelName
        {
            get;
        }
        string PanelDirectory
        {
            get;
        }
        string ConsoleName
        {
            get;
        }
        string PlayerName
        {
            get;
        }
        string ServerFullName
        {
            get;
        }
        string ServerDirectory
        {
            get;
        }

        string Copyright
        {
            get;
        }
        /// <summary>
        /// A bitmap is disposable, so whoever disposes it must be agreed with the implementation.
        /// </summary>
        System.Drawing.Bitmap AboutDialogImage
        {
            get;
        }
    }
}
