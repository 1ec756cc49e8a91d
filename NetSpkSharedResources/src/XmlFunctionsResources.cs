/*
 * Reads embedded script sources by file name from this assembly's manifest resources. Each
 * property read opens and reads the resource again.
 */
using System.IO;

namespace NetSpkSharedResources
{
    /// <summary>The script sources XmlFunctionsManager registers (embedded files of src\Resources).</summary>
    internal static class XmlFunctionsResources
    {
        /// <summary>
        /// If no resource has this name, GetManifestResourceStream returns null and the
        /// StreamReader constructor throws.
        /// </summary>
        private static string Text(string name)
        {
            using (Stream s = typeof(XmlFunctionsResources).Assembly.GetManifestResourceStream("NetSpkSharedResources.Resources." + name))
            using (StreamReader r = new StreamReader(s))
                return r.ReadToEnd();
        }

        internal static string Sessions { get { return Text("Sessions.xml"); } }
        internal static string Sources { get { return Text("Sources.xml"); } }
    }
}
