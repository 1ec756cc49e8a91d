/*
 * Keeps per-view layout settings as named configs, each a list of named item entries whose
 * m_Config text holds key=value data, and copies splitter distances and column widths between
 * these entries and WinForms controls. Item names are the parent name, a dot and the control name.
 * SetItemConfig restores a control and adds an empty entry when none exists yet, while
 * GetItemConfig only writes into existing entries, so a control must pass through SetItemConfig or
 * an Init helper before its layout can be stored. Custom item wrappers carry a serialize flag, and
 * reflection collects concrete custom item types from registered assemblies.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

using CommonUtils;
using Wrapper;

namespace Wrapper
{
    [Serializable()]
    public class DbSerializableConfig
    {
        /// <summary>
        /// A new instance starts with an empty item list rather than null.
        /// </summary>
        public DbSerializableConfig()
        {
            m_ItemsConfig = new List<DbSerializableItemConfig>();
        }

        public DbSerializableConfig(string name)
        {
            m_Name = name;
            m_ItemsConfig = new List<DbSerializableItemConfig>();
        }

        /// <summary>
        /// Returns the first entry whose name equals name exactly and case-sensitively, or null
        /// when none does.
        /// </summary>
        public DbSerializableItemConfig GetItemConfig(string name)
        {
            foreach (DbSerializableItemConfig config in m_ItemsConfig)
            {
                if (config.m_Name == name)
                    return config;
            }
            return null;
        }

        /// <summary>
        /// XmlSerializer writes this field as an attribute rather than a child element.
        /// </summary>
        [XmlAttribute]
        public string m_Name;
        public List<DbSerializableItemConfig> m_ItemsConfig;
    }

    /// <summary>
    /// Holds one control's settings; both strings start empty rather than null.
    /// </summary>
    [Serializable()]
    public class DbSerializableItemConfig
    {
        public DbSerializableItemConfig()
        {
            m_Name = "";
            m_Config = "";
        }

        public DbSerializableItemConfig(string name)
        {
            m_Name = name;
            m_Config = "";
        }

        [XmlAttribute]
        public string m_Name;
        [XmlAttribute]
        public string m_Config;
    }

    public class DbBasicViewConfigs : DbSerializableConfigs
    {
        /// <summary>
        /// Starts null, so it must be assigned before FindViewConfig is called.
        /// </summary>
        public static List<DbSerializableConfig> m_AllConfigs = null;

        /// <summary>
        /// Returns the first config whose name occurs anywhere in the name MakeViewName builds for
        /// the view, ignoring case. For example, a config named "orders" matches a view name
        /// "MainOrdersView". List order therefore decides between configs that both match.
        /// </summary>
        public static DbSerializableConfig FindViewConfig(DbBasicView view)
        {
            foreach (DbSerializableConfig config in DbBasicViewConfigs.m_AllConfigs)
            {
                if (DbBasicView.MakeViewName(view).ToLower().IndexOf(config.m_Name.ToLower()) > -1)
                {
                    return config;
                }
            }
            return null;
        }
    }

    public abstract class DbSerializableConfigs
    {
        /// <summary>
        /// Restores a splitter from the entry named parent_name.split.Name. A SplitterDistance
        /// value that is not a number, does not fit a 16-bit integer or is rejected by the control
        /// throws and is ignored, leaving the current distance. When no entry matches, an empty one
        /// is appended so GetItemConfig can later store into it.
        /// </summary>
        public static void SetItemConfig(string parent_name, DbSerializableConfig config, SplitContainer split)
        {
            if ((config != null) && (config.m_ItemsConfig != null))
            {
                foreach (DbSerializableItemConfig item in config.m_ItemsConfig)
                {
                    if (parent_name + "." + split.Name == item.m_Name)
                    {
                        var val = CommonUtils.Utils.GetKeyValue(item.m_Config, "SplitterDistance");
                        if (val != null)
                        {
                            try
                            {
                                split.SplitterDistance = Convert.ToInt16(val);
                            }
                            catch
                            {
                            }
                        }
                        // A matching entry ends the search even when it has no SplitterDistance
                        // key, so no second entry is added.
                        return;
                    }
                }
                config.m_ItemsConfig.Add(new DbSerializableItemConfig(parent_name + "." + split.Name));
            }
        }

        /// <summary>
        /// Applies the comma-separated widths to grid.Items in order, turning 0 into 100. For
        /// example, "120,0,80" gives 120, 100 and 80. If there are fewer values than columns or a
        /// value fails to parse, the exception stops the loop and earlier columns keep their new
        /// widths.
        /// </summary>
        public static void SetItemConfig(string parent_name, DbSerializableConfig config, FastDataGrid grid)
        {
            if ((config != null) && (config.m_ItemsConfig != null))
            {
                foreach (DbSerializableItemConfig item in config.m_ItemsConfig)
                {
                    if (parent_name + "." + grid.Name == item.m_Name)
                    {
                        var val = CommonUtils.Utils.GetKeyValue(item.m_Config, "ColumnsWidths");
                        if (val != null)
                        {
                            string[] widths = val.Split(',');
                            int i;
                            int width;
							try
							{
								i = 0;
								foreach (FastDataGridItem column in grid.Items)
								{
									width = int.Parse(widths[i++]);
									column.Width = (width == 0) ? 100 : width;
								}
							}
							catch
							{
							}
                        }
                        return;
                    }
                }
                config.m_ItemsConfig.Add(new DbSerializableItemConfig(parent_name + "." + grid.Name));
            }
        }

        /// <summary>
        /// Works like the grid overload, but widths are indexed by column position and used as
        /// stored, including 0.
        /// </summary>
        public static void SetItemConfig(string parent_name, DbSerializableConfig config, ListView list)
        {
            if ((config != null) && (config.m_ItemsConfig != null))
            {
                foreach (DbSerializableItemConfig item in config.m_ItemsConfig)
                {
                    if (parent_name + "." + list.Name == item.m_Name)
                    {
                        var val = CommonUtils.Utils.GetKeyValue(item.m_Config, "ColumnsWidths");
                        if (val != null)
                        {
                            string[] widths = val.Split(',');
                            int i;
							try
							{
								for (i = 0; i < list.Columns.Count; i++)
								{
									list.Columns[i].Width = int.Parse(widths[i]);
								}
							}
							catch
							{
							}
                        }
                        return;
                    }
                }
                config.m_ItemsConfig.Add(new DbSerializableItemConfig(parent_name + "." + list.Name));
            }
        }

        /// <summary>
        /// Overwrites the whole m_Config with the current distance, e.g. "SplitterDistance=250".
        /// Nothing happens when SetItemConfig has not yet created the entry.
        /// </summary>
        public static void GetItemConfig(string parent_name, DbSerializableConfig config, SplitContainer split)
        {
            if ((config != null) && (config.m_ItemsConfig != null))
            {
                foreach (DbSerializableItemConfig item in config.m_ItemsConfig)
                {
                    if (parent_name + "." + split.Name == item.m_Name)
                    {
                        item.m_Config = "SplitterDistance=" + split.SplitterDistance;
                        return;
                    }
                }
            }
        }

        public static void GetItemConfig(string parent_name, DbSerializableConfig config, FastDataGrid grid)
        {
            if ((config != null) && (config.m_ItemsConfig != null))
            {
                string columns;
                int i;
                foreach (DbSerializableItemConfig item in config.m_ItemsConfig)
                {
                    // Unlike the exact match used when restoring, this writes into the first entry
                    // whose name merely contains parent_name.grid.Name.
                    if (item.m_Name.IndexOf(parent_name + "." + grid.Name) > -1)
                    {
                        columns = "";
                        for (i = 0; i < grid.Items.Count; i++)
                        {
                            // Builds e.g. "120,100,80," for three columns; the trailing comma is
                            // cut below.
                            columns += grid.GetColumnWidth(i) + ",";
                        }
                        // With no columns the existing m_Config is left as it was.
                        if (columns.Length > 0)
                        {
                            columns = columns.Substring(0, columns.Length - 1);
                            item.m_Config = String.Format("ColumnsWidths={0}", columns);
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the ListView widths the same way: matched by containment and left unchanged when
        /// there are no columns.
        /// </summary>
        public static void GetItemConfig(string parent_name, DbSerializableConfig config, ListView list)
        {
            if ((config != null) && (config.m_ItemsConfig != null))
            {
                string columns;
                int i;
                foreach (DbSerializableItemConfig item in config.m_ItemsConfig)
                {
                    if (item.m_Name.IndexOf(parent_name + "." + list.Name) > -1)
                    {
                        columns = "";
                        for (i = 0; i < list.Columns.Count; i++)
                        {
                            columns += list.Columns[i].Width + ",";
                        }
                        if (columns.Length > 0)
                        {
                            columns = columns.Substring(0, columns.Length - 1);
                            item.m_Config = String.Format("ColumnsWidths={0}", columns);
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Saved widths are applied before subscribing, so width-change events raised while
        /// restoring do not reach the handler.
        /// </summary>
        public static void InitFastDataGrid(string parent_name, DbSerializableConfig config, FastDataGrid grid, ColumnWidthChangedEventHandler columns_width_changed_handler)
        {
            SetItemConfig(parent_name, config, grid);
            grid.ColumnWidthChanged += new ColumnWidthChangedEventHandler(columns_width_changed_handler);
        }

        public static void InitListView(string parent_name, DbSerializableConfig config, ListView list, ColumnWidthChangedEventHandler columns_width_changed_handler)
        {
            SetItemConfig(parent_name, config, list);
            list.ColumnWidthChanged += new ColumnWidthChangedEventHandler(columns_width_changed_handler);
        }

    }

    public abstract class DbCustomItem
    {
    }

    /// <summary>
    /// Wraps a custom item with a flag that decides which call of GetAllCustomItems returns it; the
    /// constructors without that argument set it to true.
    /// </summary>
    public class DbCustomConfig
    {
        public DbCustomConfig()
        {
            m_Serialize = true;
            m_Item = null;
        }

        public DbCustomConfig(DbCustomItem item)
        {
            m_Serialize = true;
            m_Item = item;
        }

        public DbCustomConfig(DbCustomItem item, bool serialize)
        {
            m_Item = item;
            m_Serialize = serialize;
        }

        public bool m_Serialize;
        public DbCustomItem m_Item;
    }

    public static class DbCustomConfigs
    {
        /// <summary>
        /// Returns, in list order, the items whose flag equals serializable, null items included.
        /// </summary>
        public static List<DbCustomItem> GetAllCustomItems(List<DbCustomConfig> configs, bool serializable)
        {
            List<DbCustomItem> result = new List<DbCustomItem>();
            foreach (DbCustomConfig config in configs)
            {
                if (config.m_Serialize == serializable)
                {
                    result.Add(config.m_Item);
                }
            }
            return result;
        }

        /// <summary>
        /// With erase the existing configs are dropped first; otherwise the new wrappers are
        /// appended, so adding the same items twice gives duplicates.
        /// </summary>
        public static void SetAllCustomConfigs(List<DbCustomConfig> configs, List<DbCustomItem> items, bool erase, bool serializable)
        {
            if (erase)
            {
                configs.Clear();
            }
            DbCustomConfig config;
            foreach (DbCustomItem item in items)
            {
                config = new DbCustomConfig(item, serializable);
                configs.Add(config);
            }
        }

        public static void ClearAllCustomConfigs()
        {
        }
    }

    public class DbSerializableCustomItems
    {
        /// <summary>
        /// Rebuilt from every registered assembly each time one is added; the static constructor
        /// fills it from this class's own assembly.
        /// </summary>
        public static Type[] m_CustomItemTypes;

        public List<DbCustomItem> m_DbCustomItems;

        private static List<Assembly> m_Assemblies = new List<Assembly>();

        static DbSerializableCustomItems()
        {
            m_Assemblies.Add(typeof(DbSerializableCustomItems).Assembly);
            m_CustomItemTypes = GetCustomItemTypes().ToArray();
        }

        public DbSerializableCustomItems()
        {
            m_DbCustomItems = new List<DbCustomItem>();
        }

        /// <summary>
        /// The assembly list is not checked for duplicates, so registering an assembly twice lists
        /// its types twice.
        /// </summary>
        public static void AddAssembly(Assembly asm)
        {
            m_Assemblies.Add(asm);
            m_CustomItemTypes = GetCustomItemTypes().ToArray();
        }

        /// <summary>
        /// Collects each concrete, non-interface type that derives from DbCustomItem or
        /// MultiselectTreeView.ExpansionItem.
        /// </summary>
        private static List<Type> GetCustomItemTypes()
        {
            List<Type> result = new List<Type>();
            Type dbCustomItemType;
            Type multiselectExpansionItemType;
            foreach (Assembly asm in m_Assemblies)
            {
                dbCustomItemType = typeof(DbCustomItem);
                multiselectExpansionItemType = typeof(CommonUtils.MultiselectTreeView.ExpansionItem);
                // The types that load are scanned even when some type of the assembly fails to load.
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types; }
                foreach (Type type in types)
                {
                    try
                    {
                        // Null entries come from types that failed to load in the
                        // ReflectionTypeLoadException case.
                        if ((type != null) && (!type.IsAbstract) && (!type.IsInterface))
                        {
                            if ((dbCustomItemType.IsAssignableFrom(type)) || (multiselectExpansionItemType.IsAssignableFrom(type)))
                            {
                                result.Add(type);
                            }
                        }
                    }
                    catch (TypeLoadException)
                    {
                        // a type whose base class fails to load is not scanned
                    }
                }
            }
            return result;
        }
    }
}
