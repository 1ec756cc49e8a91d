/*
 * Finds and creates a single IApplicationStyle implementation by scanning DLLs in the executing
 * assembly's directory. Whichever of Instance or getInstance runs first creates the shared
 * instance, and later calls ignore their argument. Style runs the scan on first access and caches
 * the result; a null result is not cached, so the scan runs again on the next access.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ApplicationStyle
{
    public class ApplicationStyleFactoryManager
    {
	    private static ApplicationStyleFactoryManager s_instance;
		private CommonUtils.IApplicationStyle m_style;
	    /// <summary>
	    /// File-name pattern searched before the default "*Style.dll" pattern; when null, that
	    /// first pass is skipped.
	    /// </summary>
	    string m_mask;

		public ApplicationStyleFactoryManager(string mask)
	    {
		    m_mask = mask;
	    }

        public static ApplicationStyleFactoryManager Instance
        {
            get 
            {
                if (s_instance == null)
                {
                    s_instance = new ApplicationStyleFactoryManager(null);
                }
                return s_instance;
            }
        }
	    /// <summary>
	    /// name becomes the mask only if no instance exists yet; otherwise it is ignored and the
	    /// existing instance is returned.
	    /// </summary>
	    public static ApplicationStyleFactoryManager getInstance(string name)
	    {
		    if( s_instance == null )
		    {
			    s_instance = new ApplicationStyleFactoryManager(name);
		    }
		    return s_instance;
	    }

		public CommonUtils.IApplicationStyle Style
		{
            get
            {
                if (m_style == null)
                {
                    m_style = GetStyle();
                }
                return m_style;
            }
		}

	    CommonUtils.IApplicationStyle GetStyle()
        {
            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string name = Process.GetCurrentProcess().ProcessName;

            CommonUtils.IApplicationStyle params_result = null;
            // Pass 0 uses m_mask and pass 1 uses "*Style.dll". The method returns on the first
            // match, so a mask match wins over the default pattern.
            for (int i = 0; i < 2; i++)
            {
                var s = typeof(CommonUtils.IApplicationStyle);

                IEnumerable<string> dlls;
                if (i == 0)
                {
                    if (m_mask == null)
                        continue;
                    dlls = Directory.EnumerateFiles(directory, m_mask);
                }
                else
                    dlls = Directory.EnumerateFiles(directory, "*Style.dll");

                foreach (string file in dlls)
                {
                    try
                    {
                        // Any load, reflection or construction failure is caught and skipped. A
                        // class with no public parameterless constructor makes GetConstructor
                        // return null, so Invoke throws and the file is passed over.
                        Type factoryType = Assembly.LoadFile(file).GetTypes().FirstOrDefault(child => child.IsClass && child.GetInterfaces().Contains(s));
                        if (factoryType != null)
                        {
                            params_result = factoryType.GetConstructor(new Type[] { }).Invoke(null) as CommonUtils.IApplicationStyle;
                            return params_result;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Still null here when no file in either pass yielded a style.
            return params_result;
        }
    }
}
