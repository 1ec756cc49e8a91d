using System.Reflection;

namespace NnlibVersionsNs
{
    /// <summary>Version of the release the program belongs to (the build stamps it into the assembly version).</summary>
    public static class NnlibVersions
    {
        public static string RelVersion
        {
            get
            {
                Assembly asm = Assembly.GetEntryAssembly() ?? typeof(NnlibVersions).Assembly;
                return asm.GetName().Version.ToString();
            }
        }
    }
}
