using System.Collections.Generic;

namespace CommonUtils
{
    /// <summary>
    /// Branding of an application, implemented by a *Style.dll plug-in: its name and named
    /// settings (for example "ServiceName", "ServiceFilename").
    /// </summary>
    public interface IApplicationStyle
    {
        string ApplicationName
        {
            get;
        }

        IDictionary<string, object> Settings
        {
            get;
        }
    }
}
