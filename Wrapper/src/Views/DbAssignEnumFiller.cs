using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CommonUtils;

namespace Wrapper
{
    /// <summary>
    /// One item of a DbAssignEnum list: the value written to the bound column, the text shown
    /// (a National key when m_Localized), the filler that made it and its source (a row for
    /// parameter fillers, the enum item for enum fillers).
    /// </summary>
    public class DbAssignEnumItem
    {
        public object m_Value;
        public string m_Text;
        public bool m_Localized;
        public DbAssignEnumFiller m_Filler;
        public object m_FillerData;

        public DbAssignEnumItem(object value, string text, bool localized, DbAssignEnumFiller filler, object filler_data)
        {
            m_Value = value;
            m_Text = text;
            m_Localized = localized;
            m_Filler = filler;
            m_FillerData = filler_data;
        }

        public DataRow GetRow()
        {
            return m_FillerData as DataRow;
        }

        public override string ToString()
        {
            if (m_Text == null)
                return "";
            return m_Localized ? National.GetText(m_Text) : m_Text;
        }
    }

    /// <summary>
    /// Source of items of a DbAssignEnum. Items can be hidden (EnableItem) or given another text
    /// (DefineItemText) by their value; the filler also gives the provided parameters of the item
    /// the user picks.
    /// </summary>
    public abstract class DbAssignEnumFiller
    {
        protected DbAssignEnum m_Parent;
        readonly Dictionary<string, bool> m_Enabled = new Dictionary<string, bool>();
        readonly Dictionary<string, KeyValuePair<string, bool>> m_Texts = new Dictionary<string, KeyValuePair<string, bool>>();

        protected DbAssignEnumFiller(DbAssignEnum parent)
        {
            m_Parent = parent;
        }

        /// <summary>
        /// Adds this filler's items to the list.
        /// </summary>
        public abstract void Fill(IList collection);

        /// <summary>
        /// Sets the provided parameters pars from the picked item; false when it cannot.
        /// </summary>
        public virtual bool SetProvidedPars(List<string> pars, DbAssignEnumItem item)
        {
            return false;
        }

        public void EnableItem(object value, bool enable)
        {
            m_Enabled[Convert.ToString(value)] = enable;
        }

        public void DefineItemText(object value, string text)
        {
            DefineItemText(value, text, true);
        }

        public void DefineItemText(object value, string text, bool localized)
        {
            m_Texts[Convert.ToString(value)] = new KeyValuePair<string, bool>(text, localized);
        }

        /// <summary>
        /// Adds an item unless its value was disabled; a text defined for the value replaces text.
        /// </summary>
        protected void AddItem(IList collection, object value, string text, bool localized, object filler_data)
        {
            string key = Convert.ToString(value);
            bool enabled;
            if (m_Enabled.TryGetValue(key, out enabled) && !enabled)
                return;
            KeyValuePair<string, bool> defined;
            if (m_Texts.TryGetValue(key, out defined))
            {
                text = defined.Key;
                localized = defined.Value;
            }
            collection.Add(new DbAssignEnumItem(value, text, localized, this, filler_data));
        }

        protected bool SetProvided(List<string> pars, object[] values)
        {
            if (pars == null || values == null || pars.Count != values.Length)
                return false;
            IDbCommonView view = m_Parent.GetView();
            view.ProvidedUpdateBegin();
            for (int i = 0; i < pars.Count; i++)
                view.SetProvidedPar(pars[i], values[i]);
            view.ProvidedUpdateEnd();
            return true;
        }
    }

    /// <summary>
    /// One fixed item.
    /// </summary>
    public class DbAssignEnumFillerConst : DbAssignEnumFiller
    {
        object m_Value;
        string m_Text;
        bool m_Localized;
        object[] m_Provided;

        public DbAssignEnumFillerConst(DbAssignEnum parent, object value, string text, bool localized, object[] provided)
            : base(parent)
        {
            parent.CheckProvidedParsCount(provided == null ? 0 : provided.Length);
            m_Value = value;
            m_Text = text;
            m_Localized = localized;
            m_Provided = provided;
        }

        public override void Fill(IList collection)
        {
            AddItem(collection, m_Value, m_Text, m_Localized, null);
        }

        public override bool SetProvidedPars(List<string> pars, DbAssignEnumItem item)
        {
            return SetProvided(pars, m_Provided);
        }
    }

    /// <summary>
    /// The items of an enum of the scheme: the named enum, or (for a null name) the enum of the
    /// bound column. The value is the item name, the text the prefix plus the name (localized).
    /// </summary>
    public class DbAssignEnumFillerEnum : DbAssignEnumFiller
    {
        /// <summary>
        /// What an item gives to a provided parameter: its name, its number or its shown text.
        /// </summary>
        public enum ProvType
        {
            Name,
            Value,
            Text
        }

        string m_EnumName;
        string m_Prefix;
        ProvType[] m_Provided;

        public DbAssignEnumFillerEnum(DbAssignEnum parent, string enum_name, string localized_prefix, ProvType[] provided)
            : base(parent)
        {
            parent.CheckProvidedParsCount(provided == null ? 0 : provided.Length);
            m_EnumName = enum_name;
            m_Prefix = localized_prefix ?? "";
            m_Provided = provided;
        }

        DbEnum GetEnum()
        {
            if (m_EnumName != null)
                return DbMain.GetEnumByName(m_EnumName);
            string column = m_Parent.GetColumn();
            DataView par = m_Parent.GetPar(0);
            if (column == null || par == null)
                return null;
            DbDataColumn col = par.Table.Columns[column] as DbDataColumn;
            return col == null ? null : col.GetEnum();
        }

        public override void Fill(IList collection)
        {
            DbEnum en = GetEnum();
            if (en == null)
                return;
            foreach (DbEnumItem item in en.Items)
                AddItem(collection, item.Name, m_Prefix + item.Name, true, item);
        }

        public override bool SetProvidedPars(List<string> pars, DbAssignEnumItem item)
        {
            DbEnumItem enItem = item.m_FillerData as DbEnumItem;
            if (enItem == null || m_Provided == null)
                return false;
            object[] values = new object[m_Provided.Length];
            for (int i = 0; i < values.Length; i++)
            {
                switch (m_Provided[i])
                {
                    case ProvType.Name: values[i] = enItem.Name; break;
                    case ProvType.Value: values[i] = (decimal)enItem.Value; break;
                    default: values[i] = item.ToString(); break;
                }
            }
            return SetProvided(pars, values);
        }
    }

    /// <summary>
    /// One item per row of a needed parameter: the value from column_value, the text from
    /// column_text; the provided parameters take the named columns of the picked row.
    /// </summary>
    public class DbAssignEnumFillerPar : DbAssignEnumFiller
    {
        protected int m_Par;
        protected string m_ColumnValue;
        protected string m_ColumnText;
        protected string[] m_Provided;

        public DbAssignEnumFillerPar(DbAssignEnum parent, int par, string column_value, string column_text, string[] provided)
            : this(parent, par, column_value, column_text, true, provided)
        {
        }

        /// <param name="check_type">the parameter counts only while its table has the value and text columns</param>
        public DbAssignEnumFillerPar(DbAssignEnum parent, int par, string column_value, string column_text, bool check_type, string[] provided)
            : base(parent)
        {
            parent.CheckProvidedParsCount(provided == null ? 0 : provided.Length);
            m_ColumnValue = column_value;
            m_ColumnText = column_text;
            m_Provided = provided;
            List<DbAssignColumn> columns = new List<DbAssignColumn>();
            if (check_type)
            {
                columns.Add(new DbAssignColumn(column_value, typeof(object)));
                foreach (string col in TextColumns())
                    columns.Add(new DbAssignColumn(col, typeof(object)));
            }
            m_Par = parent.AddPar(par, false, columns.ToArray());
        }

        protected virtual string[] TextColumns()
        {
            return new string[] { m_ColumnText };
        }

        public DataView GetPar()
        {
            return m_Parent.GetPar(m_Par);
        }

        protected virtual string GetText(DataRow row)
        {
            return Convert.ToString(row[m_ColumnText]);
        }

        public override void Fill(IList collection)
        {
            DataView par = GetPar();
            if (par == null)
                return;
            // Without a value column the row itself is the item's value.
            foreach (DataRowView rv in par)
                AddItem(collection, m_ColumnValue == null ? rv.Row : rv.Row[m_ColumnValue], GetText(rv.Row), false, rv.Row);
        }

        public override bool SetProvidedPars(List<string> pars, DbAssignEnumItem item)
        {
            DataRow row = item.GetRow();
            if (row == null || m_Provided == null || row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                return false;
            object[] values = new object[m_Provided.Length];
            for (int i = 0; i < values.Length; i++)
                values[i] = row[m_Provided[i]];
            return SetProvided(pars, values);
        }
    }

    /// <summary>
    /// Like DbAssignEnumFillerPar, with the text made of several columns ("A,B") by text_format.
    /// </summary>
    public class DbAssignEnumCombinedFillerPar : DbAssignEnumFillerPar
    {
        string m_Format;

        public DbAssignEnumCombinedFillerPar(DbAssignEnum parent, int par, string column_value, string columns_text, string text_format, bool check_type, string[] provided)
            : base(parent, par, column_value, columns_text, check_type, provided)
        {
            m_Format = text_format;
        }

        protected override string[] TextColumns()
        {
            string[] cols = m_ColumnText.Split(',');
            for (int i = 0; i < cols.Length; i++)
                cols[i] = cols[i].Trim();
            return cols;
        }

        protected override string GetText(DataRow row)
        {
            string[] cols = TextColumns();
            object[] values = new object[cols.Length];
            for (int i = 0; i < cols.Length; i++)
                values[i] = row[cols[i]];
            return string.Format(m_Format, values);
        }
    }
}
