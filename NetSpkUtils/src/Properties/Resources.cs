/*
 * Reads the script sources and the splash image from resources embedded in this assembly, opening
 * the resource stream anew on every property access, so nothing is cached.
 */
using System.Drawing;
using System.IO;
using System.Reflection;

namespace NetSpkUtils.Properties
{
    /// <summary>Resources of NetSpkUtils: the script sources and the splash screen (embedded files of src\Resources).</summary>
    internal static class Resources
    {
        /// <summary>
        /// The resource name is the fixed prefix plus name; when no resource matches,
        /// GetManifestResourceStream returns null and the StreamReader constructor throws.
        /// </summary>
        private static string Text(string name)
        {
            using (Stream s = typeof(Resources).Assembly.GetManifestResourceStream("NetSpkUtils.Resources." + name))
            using (StreamReader r = new StreamReader(s))
                return r.ReadToEnd();
        }

        internal static string MainDbUtils { get { return Text("MainDbUtils.xml"); } }
        internal static string SessionsDbUtils { get { return Text("SessionsDbUtils.xml"); } }
        internal static string PlaylistDbUtils { get { return Text("PlaylistDbUtils.xml"); } }
        internal static string DestinationsDbUtils { get { return Text("DestinationsDbUtils.xml"); } }

        internal static Bitmap splash_screen
        {
            get
            {
                using (Stream s = typeof(Resources).Assembly.GetManifestResourceStream("NetSpkUtils.Resources.splash_screen.png"))
                    return new Bitmap(s);
            }
        }
    }
}
