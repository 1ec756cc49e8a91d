using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.XPath;

namespace Wrapper
{
    /// <summary>Folders AddDir loads script files from.</summary>
    public enum DbDirType
    {
        /// <summary>The folder of the application (the executable).</summary>
        APPLICATION,
        /// <summary>The folder of the assembly that asks (the GUI library).</summary>
        GUI,
    }

    /// <summary>
    /// Registry and runner of the XML scripts. A script source (resource text or file) holds
    /// functions, profiles and data tables:
    /// <code>
    /// &lt;Scripts&gt;
    ///   &lt;function Name="F" [In="a,b"] [Out="c"] [Debug="1"]&gt; commands &lt;/function&gt;
    ///   &lt;profile Name="P" Fill="a,b"&gt; &lt;item Text="..."|NationalText="..." [Exp="bool expression"] .../&gt; &lt;/profile&gt;
    ///   &lt;table Name="T" [ReadOnly="1"]&gt; &lt;column Name="C" [Type="string|decimal|bool"]/&gt;... &lt;row C="value" .../&gt;... &lt;/table&gt;
    ///   &lt;table Name="T" Fields="C,D" Default="'',0"&gt; &lt;rec Rec="'value',1"/&gt;... &lt;/table&gt; (the form a table export writes)
    /// &lt;/Scripts&gt;
    /// </code>
    /// A command is an element named after its DbXmlCmd class: the class name without the
    /// "DbXmlCmd" (or "DbXml") prefix, its words joined by '_' in lower case (DbXmlCmdXmlInsert is
    /// xml_insert, DbXmlCmdSet is set, DbXmlProgressInit is progress_init). Any other element calls
    /// the function of that name with its attributes as parameters.
    /// </summary>
    public static class DbXmlExecutor
    {
        public static bool m_Debug;
        public static bool m_OnlyDebugFunc;
        public static bool m_NoControlsHide;
        public static bool m_PostponeCleanup;
        public static Dictionary<string, DbXmlOptimizeHint> m_OptimizeHints;
        public static int m_TabSize = 2;
        public static string m_TabString = "  ";

        private static Dictionary<string, Type> s_Cmds;
        private static readonly Dictionary<string, DbXmlFunction> s_Funcs = new Dictionary<string, DbXmlFunction>();
        private static readonly Dictionary<string, DbXmlTable> s_Tables = new Dictionary<string, DbXmlTable>();
        private static readonly Dictionary<string, int> s_Loaded = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private static int s_LastLoadId;

        /// <summary>Debug output of scripts: on/off, only functions marked Debug, indent size, optimization hints.</summary>
        public static void SetDebug(bool debug, bool onlyDebugFunc, int tabSize, bool optimizeHints)
        {
            m_Debug = debug;
            m_OnlyDebugFunc = onlyDebugFunc;
            m_TabSize = Math.Max(tabSize, 0);
            m_TabString = new string(' ', m_TabSize);
            m_OptimizeHints = optimizeHints ? new Dictionary<string, DbXmlOptimizeHint>() : null;
        }

        #region Loading

        /// <summary>Registers the scripts of a resource text; returns their load id.</summary>
        public static int AddResource(string name, string xml)
        {
            using (StringReader reader = new StringReader(xml))
                return Load(name, new XPathDocument(reader), null);
        }

        /// <summary>Registers the scripts of a file; its tables are named "file name_table name".</summary>
        public static int AddFile(string path)
        {
            return Load(path, new XPathDocument(path), Path.GetFileName(path) + "_");
        }

        /// <summary>Registers the scripts and tables of a file; -1 for a file that is no XML or whose items do not load, as its import callers check.</summary>
        public static int AddFile(string dir, string name)
        {
            string path = Path.Combine(dir, name);
            try
            {
                return Load(path, new XPathDocument(path), null);
            }
            catch (XmlException)
            {
                return -1;
            }
            catch (DbXmlExc)
            {
                return -1;
            }
        }

        /// <summary>Registers every *.xml script file of a sub-folder; a file already registered is skipped.</summary>
        public static void AddDir(DbDirType type, string subDir)
        {
            string dir;
            if (type == DbDirType.APPLICATION)
                dir = AppDomain.CurrentDomain.BaseDirectory;
            else
                dir = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
            dir = Path.Combine(dir, subDir);
            if (!Directory.Exists(dir))
                return;
            string[] files = Directory.GetFiles(dir, "*.xml");
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                if (s_Loaded.ContainsKey(Path.GetFullPath(file)))
                    continue;
                try
                {
                    s_Loaded.Add(Path.GetFullPath(file), Load(file, new XPathDocument(file), null));
                }
                catch (Exception e)
                {
                    WrapperMain.OutDebug(WrapperOutputType.Error, e.Message);
                }
            }
        }

        /// <summary>Removes the functions and tables of one load.</summary>
        public static void DeleteItems(int loadId)
        {
            foreach (KeyValuePair<string, DbXmlFunction> f in new List<KeyValuePair<string, DbXmlFunction>>(s_Funcs))
                if (f.Value.m_LoadId == loadId)
                    s_Funcs.Remove(f.Key);
            foreach (KeyValuePair<string, DbXmlTable> t in new List<KeyValuePair<string, DbXmlTable>>(s_Tables))
                if (t.Value.m_LoadId == loadId)
                    s_Tables.Remove(t.Key);
            foreach (KeyValuePair<string, int> l in new List<KeyValuePair<string, int>>(s_Loaded))
                if (l.Value == loadId)
                    s_Loaded.Remove(l.Key);
        }

        private static int Load(string source, XPathDocument doc, string tablePrefix)
        {
            int loadId = ++s_LastLoadId;
            XPathNavigator nav = doc.CreateNavigator();
            nav.MoveToFirstChild();
            while (nav.NodeType != XPathNodeType.Element)
                if (!nav.MoveToNext())
                    DbXmlExc.Throw(source, nav, "No root element");

            List<DbXmlFunction> funcs = new List<DbXmlFunction>();
            List<DbXmlTable> tables = new List<DbXmlTable>();
            XPathNodeIterator it = nav.SelectChildren(XPathNodeType.Element);
            while (it.MoveNext())
            {
                XPathNavigator el = it.Current;
                switch (el.Name)
                {
                    case "function":
                    case "profile":
                        funcs.Add(LoadFunction(source, el, loadId));
                        break;
                    case "table":
                        tables.Add(LoadTable(source, el, loadId, tablePrefix));
                        break;
                    default:
                        DbXmlExc.Throw(source, el, "Unknown element '{0}'", el.Name);
                        break;
                }
            }
            foreach (DbXmlFunction f in funcs)
                s_Funcs[f.m_Name] = f;
            foreach (DbXmlTable t in tables)
                s_Tables[t.TableName] = t;
            return loadId;
        }

        private static DbXmlFunction LoadFunction(string source, XPathNavigator el, int loadId)
        {
            DbXmlFunction f = new DbXmlFunction();
            f.m_Name = el.GetAttribute("Name", "");
            if (f.m_Name.Length == 0)
                DbXmlExc.Throw(source, el, "Function without Name");
            f.m_Profile = el.Name == "profile";
            f.m_Source = source;
            f.m_Line = Line(el);
            f.m_LoadId = loadId;
            f.m_Debug = el.GetAttribute("Debug", "") == "1";
            f.m_Params.AddRange(Names(el.GetAttribute("In", "")));
            f.m_OutsFills.AddRange(Names(el.GetAttribute(f.m_Profile ? "Fill" : "Out", "")));
            f.m_Nodes = LoadNodes(source, el, loadId) ?? new List<DbXmlNode>();
            return f;
        }

        private static List<DbXmlNode> LoadNodes(string source, XPathNavigator el, int loadId)
        {
            List<DbXmlNode> nodes = null;
            XPathNodeIterator it = el.SelectChildren(XPathNodeType.Element);
            while (it.MoveNext())
            {
                XPathNavigator c = it.Current;
                DbXmlNode node = new DbXmlNode();
                node.m_Name = c.Name;
                node.m_Source = source;
                node.m_Line = Line(c);
                node.m_LoadId = loadId;
                XPathNavigator a = c.Clone();
                if (a.MoveToFirstAttribute())
                {
                    node.m_Attrs = new Dictionary<string, string>();
                    do
                        node.m_Attrs[a.Name] = a.Value;
                    while (a.MoveToNextAttribute());
                }
                node.m_Nodes = LoadNodes(source, c, loadId);
                if (nodes == null)
                    nodes = new List<DbXmlNode>();
                nodes.Add(node);
            }
            return nodes;
        }

        private static DbXmlTable LoadTable(string source, XPathNavigator el, int loadId, string prefix)
        {
            DbXmlTable t = new DbXmlTable();
            t.TableName = (prefix ?? "") + el.GetAttribute("Name", "");
            t.m_Source = source;
            t.m_Line = Line(el);
            t.m_LoadId = loadId;
            t.m_ReadOnly = el.GetAttribute("ReadOnly", "") == "1";
            t.m_ExtLoadIds = new List<int>();
            // The defaults of a table export give the column types.
            t.m_Default = List(el.GetAttribute("Default", ""));
            string[] fields = el.GetAttribute("Fields", "").Split(',');
            for (int i = 0; i < t.m_Default.Length; i++)
                t.Columns.Add(fields[i], t.m_Default.Get(i).GetType());
            XPathNodeIterator it = el.SelectChildren(XPathNodeType.Element);
            while (it.MoveNext())
            {
                XPathNavigator c = it.Current;
                if (c.Name == "column")
                {
                    string type = c.GetAttribute("Type", "");
                    Type dt = type == "decimal" ? typeof(decimal) : type == "bool" ? typeof(bool) : typeof(string);
                    t.Columns.Add(c.GetAttribute("Name", ""), dt);
                }
                else if (c.Name == "row")
                {
                    System.Data.DataRow row = t.NewRow();
                    XPathNavigator a = c.Clone();
                    if (a.MoveToFirstAttribute())
                    {
                        do
                        {
                            int i = t.Columns.IndexOf(a.Name);
                            if (i < 0)
                                i = t.Columns.Add(a.Name, typeof(string)).Ordinal;
                            row[i] = Value(source, c, t.Columns[i].DataType, a.Value);
                        }
                        while (a.MoveToNextAttribute());
                    }
                    t.Rows.Add(row);
                }
                else if (c.Name == "rec")
                {
                    DbXmlArray rec = List(c.GetAttribute("Rec", ""));
                    System.Data.DataRow row = t.Rows.Add();
                    for (int i = 0; i < rec.Length; i++)
                        row[i] = rec.Get(i);
                }
                else
                    DbXmlExc.Throw(source, c, "Unknown element '{0}' in table '{1}'", c.Name, t.TableName);
            }
            t.AcceptChanges();
            return t;
        }

        private static object Value(string source, XPathNavigator nav, Type type, string text)
        {
            try
            {
                if (type == typeof(decimal))
                    return decimal.Parse(text, CultureInfo.InvariantCulture);
                if (type == typeof(bool))
                    return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
                return text;
            }
            catch (FormatException)
            {
                DbXmlExc.Throw(source, nav, "Value '{0}' is not {1}", text, type.Name);
                return null;
            }
        }

        /// <summary>A comma list of script literals ('text', 1, false, #d...#) as an array.</summary>
        private static DbXmlArray List(string values)
        {
            return values.Length == 0 ? new DbXmlArray() : (DbXmlArray)new DbXmlTask(null, null).GetExpression("{" + values + "}");
        }

        private static int Line(XPathNavigator nav)
        {
            IXmlLineInfo li = nav as IXmlLineInfo;
            return li != null ? li.LineNumber : 0;
        }

        private static IEnumerable<string> Names(string list)
        {
            foreach (string s in list.Split(','))
                if (s.Trim().Length > 0)
                    yield return s.Trim();
        }

        #endregion

        #region Lookup

        /// <summary>Command class of a script element name, null when the name is no command.</summary>
        public static Type GetCmd(string name)
        {
            if (s_Cmds == null)
            {
                s_Cmds = new Dictionary<string, Type>();
                Type[] types;
                try
                {
                    types = typeof(DbXmlCmd).Assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    // Types whose UI libraries are missing cannot load; the commands can.
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t == null || !t.Name.StartsWith("DbXml"))
                        continue;
                    try
                    {
                        if (t.IsAbstract || !t.IsSubclassOf(typeof(DbXmlCmd)))
                            continue;
                    }
                    catch (TypeLoadException)
                    {
                        continue;
                    }
                    s_Cmds[CmdName(t.Name)] = t;
                }
            }
            Type type;
            s_Cmds.TryGetValue(name, out type);
            return type;
        }

        /// <summary>"DbXmlCmdXmlInsert" gives "xml_insert".</summary>
        private static string CmdName(string className)
        {
            string n = className.StartsWith("DbXmlCmd") ? className.Substring(8) : className.StartsWith("DbXml") ? className.Substring(5) : className;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < n.Length; i++)
            {
                if (i > 0 && Char.IsUpper(n[i]))
                    sb.Append('_');
                sb.Append(Char.ToLowerInvariant(n[i]));
            }
            return sb.ToString();
        }

        public static DbXmlFunction GetFunc(string name)
        {
            DbXmlFunction f;
            s_Funcs.TryGetValue(name, out f);
            return f;
        }

        public static DbXmlTable GetTable(string name)
        {
            DbXmlTable t;
            s_Tables.TryGetValue(name, out t);
            return t;
        }

        #endregion

        /// <summary>
        /// Runs function name with the parameters; done gets the task at the end, or null when the
        /// script failed. A script that waits for data continues from the event loop.
        /// </summary>
        public static void Execute(string name, DbXmlTaskDone done, params object[] pars)
        {
            DbXmlFunction func = GetFunc(name);
            if (func == null || func.m_Profile)
            {
                WrapperMain.OutDebug(WrapperOutputType.Error, String.Format("Function '{0}' not defined", name));
                if (done != null)
                    done(null);
                return;
            }
            DbXmlTask task = new DbXmlTask(func, done);
            try
            {
                task.Run((DbXmlNode)null, pars ?? new object[0]);
            }
            catch (DbXmlExc e)
            {
                WrapperMain.OutDebug(WrapperOutputType.Error, e.Message);
                if (done != null)
                    done(null);
            }
        }
    }
}
